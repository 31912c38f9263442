/*
 * Each frame, two input fields drive the pivot chain built by the polar model: Ax1 turns P1 about
 * its local Y axis in degrees, and Ax2 sets ArmPoint's distance along P3's Z, with Link stretched
 * to span that gap. Start finds P2 under P1, P3 under P2, and Link and ArmPoint under P3, the
 * nesting that CreateRobot produces.
 */
using UnityEngine;
using UnityEngine.UI;

public class Polar1Controller : MonoBehaviour
{
    //==== only Ax1, Ax2, Ax3(except tool axis) rotation value can change
    public InputField Ax1Input;
    public InputField Ax2Input;

    private Transform p1;
    private Transform p2;
    private Transform p3;
    private Transform armpoint;
    private Transform link;

    private Quaternion p1InitRotation;

    // Use this for initialization
    void Start ()
    {
        p1 = transform.Find("P1").gameObject.transform;
        p2 = p1.Find("P2").gameObject.transform;
        p3 = p2.Find("P3").gameObject.transform;
        link = p3.Find("Link").gameObject.transform;
        armpoint = p3.Find("ArmPoint").gameObject.transform;

        p1InitRotation = p1.rotation;
    }
	
	// Update is called once per frame
	void Update ()
    {
        float inputAngleAx1;
        float inputAngleAx2;

        // Unparsable text restores P1's rotation from Start and leaves Link and ArmPoint where
        // they were; Ax2 is not parsed at all when Ax1 fails.
        if (!float.TryParse(Ax1Input.text, out inputAngleAx1) || !float.TryParse(Ax2Input.text, out inputAngleAx2))
        {
            p1.rotation = p1InitRotation;
            return;
        }

        p1.localRotation = Quaternion.AngleAxis(inputAngleAx1, new Vector3(0, 1, 0));
        // The magnitude becomes Link's depth, and 0 is replaced by 0.1 to avoid a zero scale.
        float z = inputAngleAx2 > 0 ? inputAngleAx2 : -inputAngleAx2;

        if(inputAngleAx2 == 0)
        {
            z = 0.1f;
        }
        link.localScale = new Vector3(link.localScale.x, link.localScale.y, z);
        // Centering Link at half of Ax2 makes it span P3 to ArmPoint: Ax2 -40 gives depth 40
        // centered at -20, with ArmPoint at -40.
        link.localPosition = new Vector3(0 , link.localScale.y / 2, inputAngleAx2/ 2);
        armpoint.localPosition = new Vector3(0, 0, inputAngleAx2);
    }
}
