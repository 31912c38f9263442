/*
 * Each frame this reads two axis values from the input fields and places two nested markers from
 * their half-difference and half-sum. pointDir2 is found under pointDir1, so it also moves
 * whenever pointDir1 moves. If either field fails to parse, both markers return to the world
 * positions captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian6Controller : MonoBehaviour
{
    public InputField Ax1Input, Ax2Input;
    GameObject pointDir1, pointDir2;
    Vector3 pDir1InitPos, pDir2InitPos;
    
    void Start()
    {
        pointDir1 = transform.Find("point_Dir1").gameObject;
        pointDir2 = pointDir1.transform.Find("point_Dir2").gameObject;
        pDir1InitPos = pointDir1.transform.position;
        pDir2InitPos = pointDir2.transform.position;
    }
    
    void Update()
    {
        //Check input box formats
        bool isAx1Input = float.TryParse(Ax1Input.text, out float ax1Num);
        bool isAx2Input = float.TryParse(Ax2Input.text, out float ax2Num);
        if(!isAx1Input || !isAx2Input)
        {
            pointDir1.transform.position = pDir1InitPos;
            pointDir2.transform.position = pDir2InitPos;
            return;
        }

        //processing move
        float moveX = (ax1Num - ax2Num)/2;
        float moveY = (ax1Num + ax2Num)/2;
        pointDir1.transform.position = new Vector3(0, moveX, 0);
        pointDir2.transform.localPosition = new Vector3(moveY, 0, 0);
    }
}
