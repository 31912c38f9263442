/*
 * Two-axis form of the mix used in Cartesian28Controller. point_Dir1 takes the half-sum of both
 * inputs on world x, and point_Dir2, its child, takes the half-difference on local z. Any field
 * that won't parse restores both points to the world positions saved in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian5Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;

    private GameObject pointDir1;
    private GameObject pointDir2;

    //オフセットオブジェクトの初期位置
    private Vector3 pDir1InitPos;
    private Vector3 pDir2InitPos;

    // Start is called before the first frame update
    void Start()
    {
        pointDir1 = transform.Find("point_Dir1").gameObject;
        pointDir2 = pointDir1.transform.Find("point_Dir2").gameObject;

        pDir1InitPos = pointDir1.transform.position;
        pDir2InitPos = pointDir2.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1Input;
        bool isFloatAx1 = float.TryParse(Ax1Input.text, out ax1Input);
        float ax2Input;
        bool isFloatAx2 = float.TryParse(Ax2Input.text, out ax2Input);

        if (!isFloatAx1 || !isFloatAx2)
        {
            pointDir1.transform.position = pDir1InitPos;
            pointDir2.transform.position = pDir2InitPos;
            return;
        }
        // Example: ax1 = 30 and ax2 = 50 give x = 40 and z = -10.
        float pDir1xOffset = (ax1Input + ax2Input) / 2;
        float pDir2zOffset = (ax1Input - ax2Input) / 2;

        pointDir1.transform.position = new Vector3(pDir1xOffset, 0, 0);
        pointDir2.transform.localPosition = new Vector3(0, 0, pDir2zOffset);
    }
}
