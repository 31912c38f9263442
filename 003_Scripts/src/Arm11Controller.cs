/*
 * Poses a six-joint arm from six text fields every frame. Start finds the nested P0 to P6 chain
 * and records the world rotation of P1 to P6; P0 only anchors the lookup and is never rotated.
 * Update parses each field as degrees and sets the matching part's local rotation about a fixed
 * axis. If any field fails to parse, P1 to P6 return to their recorded rotations instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm11Controller : MonoBehaviour
{
    #region Properties
    private GameObject p0;
    private GameObject p1;
    private GameObject p2;
    private GameObject p3;
    private GameObject p4;
    private GameObject p5;
    private GameObject p6;

    // Rotation values for Initial state.
    private Quaternion p1InitRotation;
    private Quaternion p2InitRotation;
    private Quaternion p3InitRotation;
    private Quaternion p4InitRotation;
    private Quaternion p5InitRotation;
    private Quaternion p6InitRotation;

    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;
    public InputField Ax5Input;
    public InputField Ax6Input;
    #endregion


    #region Methods
    void Start()
    {
        // Getting the Game Objects.
        p0 = transform.Find("P0").gameObject;
        // Each part is looked up under the previous one, so the children must be nested P0 > P1 >
        // ... > P6; a missing name throws here.
        p1 = p0.transform.Find("P1").gameObject;
        p2 = p1.transform.Find("P2").gameObject;
        p3 = p2.transform.Find("P3").gameObject;
        p4 = p3.transform.Find("P4").gameObject;
        p5 = p4.transform.Find("P5").gameObject;
        p6 = p5.transform.Find("P6").gameObject;

        // Assigning Values to Initial Rotation.
        p1InitRotation = p1.transform.rotation;
        p2InitRotation = p2.transform.rotation;
        p3InitRotation = p3.transform.rotation;
        p4InitRotation = p4.transform.rotation;
        p5InitRotation = p5.transform.rotation;
        p6InitRotation = p6.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1Value;
        float ax2Value;
        float ax3Value;
        float ax4Value;
        float ax5Value;
        float ax6Value;

        // Parsing stops at the first field that fails, and any failure, including an empty field,
        // restores all six parts to the world rotations captured in Start, overriding every angle.
        if (!float.TryParse(Ax1Input.text, out ax1Value) ||
            !float.TryParse(Ax2Input.text, out ax2Value) ||
            !float.TryParse(Ax3Input.text, out ax3Value) ||
            !float.TryParse(Ax4Input.text, out ax4Value) ||
            !float.TryParse(Ax5Input.text, out ax5Value) ||
            !float.TryParse(Ax6Input.text, out ax6Value))
        {
            // Return to Initial State.
            p1.transform.rotation = p1InitRotation;
            p2.transform.rotation = p2InitRotation;
            p3.transform.rotation = p3InitRotation;
            p4.transform.rotation = p4InitRotation;
            p5.transform.rotation = p5InitRotation;
            p6.transform.rotation = p6InitRotation;
        }
        else
        {
            // Move Each Part.
            p1.transform.localRotation = Quaternion.AngleAxis(ax1Value, new Vector3(0, 1, 0));
            // Angles replace the local rotation rather than accumulating. P1 turns about local up,
            // P2, P3 and P5 about local X, and P4 and P6 about local down, so 30 in Ax4Input turns
            // P4 by -30 degrees about up.
            p2.transform.localRotation = Quaternion.AngleAxis(ax2Value, new Vector3(1, 0, 0));
            p3.transform.localRotation = Quaternion.AngleAxis(ax3Value, new Vector3(1, 0, 0));
            p4.transform.localRotation = Quaternion.AngleAxis(ax4Value, new Vector3(0, -1, 0));
            p5.transform.localRotation = Quaternion.AngleAxis(ax5Value, new Vector3(1, 0, 0));
            p6.transform.localRotation = Quaternion.AngleAxis(ax6Value, new Vector3(0, -1, 0));
        }
    }
    #endregion
}
