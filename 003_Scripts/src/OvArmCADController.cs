/*
 * Poses a jointed arm model each frame from four angle fields. Start finds the joint chain Ax1-Ax5
 * and the link pieces by name and stores the world rotations of Ax1-Ax4. When all fields parse,
 * Update turns Ax1 and Ax5 about Y and Ax2-Ax4 about X with compensating angles. It also turns the
 * links so their net angles follow Ax2 and Ax3, then moves LinkPlate onto Ax3. If any field fails
 * to parse, Ax1-Ax4 return to their stored rotations.
 */
using UnityEngine;
using UnityEngine.UI;

public class OvArmCADController : MonoBehaviour
{
    /* --- Inspector --- */
    // Input Field
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    /* --- Private --- */
    GameObject Link1_1, Link1_2;
    GameObject Link2_1;
    GameObject Link3_1;
    GameObject Arm3;
    GameObject Ax1, Ax2, Ax3, Ax4, Ax5;
    GameObject LinkPlate;

    // Link Length
    double l1, l2, l3;
    double a1;
    double j1, j2, j3;

    // Offset
    double toolOffset;
    double zOffset;

    // Initial Rotation Parameter
    Quaternion ax1InitRotation, ax2InitRotation, ax3InitRotation, ax4InitRotation;

    /* --- Unity Function --- */
    void Start()
    {
        // Find GameObject
        Ax1 = this.transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;

        // Link
        Link1_1 = Ax1.transform.Find("Link1.1").gameObject;
        Link1_2 = Link1_1.transform.Find("Link1.2").gameObject;
        Link3_1 = Ax1.transform.Find("Link3.1").gameObject;
        LinkPlate = Ax1.transform.Find("LinkPlate").gameObject;
        Link2_1 = LinkPlate.transform.Find("Link2.1").gameObject;

        // Init Rotation
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
    }

    void Update()
    {
        // Get Axis Angle
        float ax1Angle, ax2Angle, ax3Angle, ax4Angle;
        // All four fields must parse. && stops at the first failure, so an empty or partial field
        // goes to the else branch.
        if (float.TryParse(Ax1Input.text, out ax1Angle)
            && float.TryParse(Ax2Input.text, out ax2Angle)
            && float.TryParse(Ax3Input.text, out ax3Angle)
            && float.TryParse(Ax4Input.text, out ax4Angle)){
            
            // Rotation Setting
            Ax1.transform.localRotation = Quaternion.AngleAxis(ax1Angle, new Vector3(0, 1, 0));
            // Each child subtracts the previous angle, so about X Ax3 ends at ax3Angle relative to
            // Ax1 and Ax4 returns to Ax1's orientation. For example, ax2 = 30 and ax3 = 50 give
            // local angles 30, 20 and -50, with nets of 30, 50 and 0.
            Ax2.transform.localRotation = Quaternion.AngleAxis(ax2Angle, new Vector3(1, 0, 0));
            Ax3.transform.localRotation = Quaternion.AngleAxis(-ax2Angle + ax3Angle, new Vector3(1, 0, 0));
            Ax4.transform.localRotation = Quaternion.AngleAxis(-ax3Angle, new Vector3(1, 0, 0));
            Ax5.transform.localRotation = Quaternion.AngleAxis(ax4Angle, new Vector3(0, 1, 0));

            // Rotation Setting - Link
            float LinkBaseAngle = ax3Angle;
            // Link1_2 is a child of Link1_1, so adding ax2 - ax3 on top of ax3 leaves it at
            // ax2Angle.
            Link1_1.transform.localRotation = Quaternion.AngleAxis(LinkBaseAngle, new Vector3(1, 0, 0));
            Link1_2.transform.localRotation = Quaternion.AngleAxis(ax2Angle - LinkBaseAngle, new Vector3(1, 0, 0));
            Link2_1.transform.localRotation = Quaternion.AngleAxis(ax3Angle, new Vector3(1, 0, 0));
            Link3_1.transform.localRotation = Quaternion.AngleAxis(ax2Angle, new Vector3(1, 0, 0));

            // LinkPlate hangs from Ax1, not Ax3, so it is moved to Ax3's world position every
            // frame to follow the arm.
            LinkPlate.transform.position = Ax3.transform.position;
        }
        else{
            // Rotation Initialize
            Ax1.transform.rotation = ax1InitRotation;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
        }
    }
}
