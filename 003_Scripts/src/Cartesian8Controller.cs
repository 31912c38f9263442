/*
 * Each frame this reads three axis values and drives a chain of three nested markers, each found
 * under the previous one. The first two values are mixed into a half-sum and a half-difference.
 * The third value is used unchanged as pointDir3's local height. If any field fails to parse, all
 * three markers return to the positions captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian8Controller : MonoBehaviour
{
    public InputField Ax1Input, Ax2Input, Ax3Input;
    GameObject pointDir1, pointDir2, pointDir3;
    Vector3 pDir1InitPos, pDir2InitPos, pDir3InitPos;
    
    void Start()
    {
        pointDir1 = transform.Find("point_Dir1").gameObject;
        pointDir2 = pointDir1.transform.Find("point_Dir2").gameObject;
        pointDir3 = pointDir2.transform.Find("point_Dir3").gameObject;
        pDir1InitPos = pointDir1.transform.position;
        pDir2InitPos = pointDir2.transform.position;
        pDir3InitPos = pointDir3.transform.position;
    }
    
    void Update()
    {
        //Check input box formats
        bool isAx1Input = float.TryParse(Ax1Input.text, out float ax1Num);
        bool isAx2Input = float.TryParse(Ax2Input.text, out float ax2Num);
        bool isAx3Input = float.TryParse(Ax3Input.text, out float ax3Num);
        // All three values must parse before anything moves, so a single bad field freezes the
        // whole chain at its start pose.
        if(!isAx1Input || !isAx2Input || !isAx3Input)
        {
            pointDir1.transform.position = pDir1InitPos;
            pointDir2.transform.position = pDir2InitPos;
            pointDir3.transform.position = pDir3InitPos;
            return;
        }

        //processing move
        float moveX = (ax1Num + ax2Num)/2, moveZ = (ax1Num - ax2Num)/2;
        pointDir1.transform.position = new Vector3(moveX, 0f, 0f);
        pointDir2.transform.localPosition = new Vector3(0f, 0f, moveZ);
        pointDir3.transform.localPosition = new Vector3(0, ax3Num, 0f);
    }
}
