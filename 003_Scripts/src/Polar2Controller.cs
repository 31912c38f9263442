/*
 * Each frame, three input fields drive the pivot chain of the polar model with the RzPlate. Ax1
 * turns P1 about its local Y axis in degrees. Ax2 places ArmPoint along P3's Z and stretches Link
 * over that gap. Ax3 turns ArmPoint about its own Y axis. Start expects P1 under this object, P2
 * under P1, P3 under P2, and Link and ArmPoint under P3.
 */
using UnityEngine;
using UnityEngine.UI;

public class Polar2Controller : MonoBehaviour
{
    //==== only Ax1, Ax2, Ax3(except tool axis) rotation value can change
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    private Transform p1;
    private Transform p2;
    private Transform p3;
    private Transform armpoint;
    private Transform link;

    private Quaternion p1InitRotation;
    private Quaternion p3InitRotation;
    private Quaternion armpointInitRotation;

    // Use this for initialization
    void Start ()
    {
        p1 = transform.Find("P1").gameObject.transform;
        p2 = p1.Find("P2").gameObject.transform;
        p3 = p2.Find("P3").gameObject.transform;
        link = p3.Find("Link").gameObject.transform;
        armpoint = p3.Find("ArmPoint").gameObject.transform;

        // These world rotations from Start are what Update falls back to when any field fails to
        // parse.
        p1InitRotation = p1.rotation;
        p3InitRotation = p3.rotation;
        armpointInitRotation = armpoint.rotation;
    }
	
	// Update is called once per frame
	void Update ()
    {
        float inputAngleAx1;
        float inputAngleAx2;
        float inputAngleAx3;

        // Parsing stops at the first failure. In that case the three saved rotations are restored,
        // and Link's size and ArmPoint's position keep their last values.
        if (!float.TryParse(Ax1Input.text, out inputAngleAx1) || !float.TryParse(Ax2Input.text, out inputAngleAx2) || !float.TryParse(Ax3Input.text, out inputAngleAx3))
        {
            p1.rotation = p1InitRotation;
            p3.rotation = p3InitRotation;
            armpoint.rotation = armpointInitRotation;
            return;
        }

        p1.localRotation = Quaternion.AngleAxis(inputAngleAx1, new Vector3(0, 1, 0));
        // Link's depth is the magnitude of Ax2, with 0 becoming 0.1 so the scale never reaches
        // zero.
        float z = inputAngleAx2 > 0 ? inputAngleAx2 : -inputAngleAx2;

        if(inputAngleAx2 == 0)
        {
            z = 0.1f;
        }
        link.localScale = new Vector3(link.localScale.x, link.localScale.y, z);
        // Link is centered at half of Ax2, spanning P3 to ArmPoint: Ax2 30 gives depth 30 centered
        // at 15, with ArmPoint at 30.
        link.localPosition = new Vector3(0 , link.localScale.y / 2, inputAngleAx2/ 2);
        armpoint.localPosition = new Vector3(0, 0, inputAngleAx2);

        // This rotation happens after ArmPoint is repositioned, so it spins ArmPoint, and anything
        // nested under it, in place at the link's end.
        armpoint.localRotation = Quaternion.AngleAxis(inputAngleAx3, new Vector3(0, 1, 0));
    }
}
