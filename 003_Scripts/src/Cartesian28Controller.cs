/*
 * Drives a four-axis pose from four text fields every frame. Start finds point_Dir1 through
 * point_Dir4, each among the previous one's direct children, and records their starting world
 * poses. Update parses all four fields. If any field fails, the chain snaps back to those poses.
 * Otherwise axes 1 and 2 are mixed into the first two offsets, axis 3 raises the third point and
 * axis 4 turns the fourth about y.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian28Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    private GameObject pointDir1;
    private GameObject pointDir2;
    private GameObject pointDir3;
    private GameObject pointDir4;

    //オフセットオブジェクトの初期位置
    private Vector3 pDir1InitPos;
    private Vector3 pDir2InitPos;
    private Vector3 pDir3InitPos;
    private Quaternion pDir4InitRotation;

    // Start is called before the first frame update
    void Start()
    {
        pointDir1 = transform.Find("point_Dir1").gameObject;
        // Transform.Find searches only direct children, so this lookup works only when each point
        // is nested under the previous one, as CreateCartesian28.CreateRobot arranges.
        pointDir2 = pointDir1.transform.Find("point_Dir2").gameObject;
        pointDir3 = pointDir2.transform.Find("point_Dir3").gameObject;
        pointDir4 = pointDir3.transform.Find("point_Dir4").gameObject;

        pDir1InitPos = pointDir1.transform.position;
        pDir2InitPos = pointDir2.transform.position;
        pDir3InitPos = pointDir3.transform.position;
        pDir4InitRotation = pointDir4.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1Input;
        bool isFloatAx1 = float.TryParse(Ax1Input.text, out ax1Input);
        float ax2Input;
        bool isFloatAx2 = float.TryParse(Ax2Input.text, out ax2Input);
        float ax3Input;
        bool isFloatAx3 = float.TryParse(Ax3Input.text, out ax3Input);
        float ax4Input;
        bool isFloatAx4 = float.TryParse(Ax4Input.text, out ax4Input);

        if (!isFloatAx1 || !isFloatAx2 || !isFloatAx3 || !isFloatAx4)
        {
            // Parents are restored before their children, so each child ends on its own saved
            // world position.
            pointDir1.transform.position = pDir1InitPos;
            pointDir2.transform.position = pDir2InitPos;
            pointDir3.transform.position = pDir3InitPos;
            pointDir4.transform.rotation = pDir4InitRotation;
            return;
        }
        // Half-sum and half-difference mix: ax1 = 100 and ax2 = 40 give x = 70 and z = 30, while
        // equal inputs move only along x.
        float pDir1xOffset = (ax1Input + ax2Input) / 2;
        float pDir2zOffset = (ax1Input - ax2Input) / 2;

        pointDir1.transform.position = new Vector3(pDir1xOffset, 0, 0);
        pointDir2.transform.localPosition = new Vector3(0, 0, pDir2zOffset);
        pointDir3.transform.localPosition = new Vector3(0, ax3Input, 0);
        pointDir4.transform.localRotation = Quaternion.AngleAxis(ax4Input, new Vector3(0, 1, 0));
    }
}
