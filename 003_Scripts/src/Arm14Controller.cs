/*
 * Sets six joint angles of a nested chain P0 to P6 from six text fields every frame. Start
 * resolves the chain, in which each P is a direct child of the previous one, and records each
 * joint's starting world rotation. Update applies all six angles as local rotations only when
 * every field parses. A single failure restores all six recorded rotations instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm14Controller : MonoBehaviour
{
    // Unity Inspector parameter
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;
    public InputField Ax5Input;
    public InputField Ax6Input;
    GameObject p0;
    GameObject p1;
    GameObject p2;
    GameObject p3;
    GameObject p4;
    GameObject p5;
    GameObject p6;

    Quaternion p1InitRotation;
    Quaternion p2InitRotation;
    Quaternion p3InitRotation;
    Quaternion p4InitRotation;
    Quaternion p5InitRotation;
    Quaternion p6InitRotation;

    // Start is called before the first frame update
    void Start()
    {
        p0 = transform.Find("P0").gameObject;
        p1 = p0.transform.Find("P1").gameObject;
        p2 = p1.transform.Find("P2").gameObject;
        p3 = p2.transform.Find("P3").gameObject;
        p4 = p3.transform.Find("P4").gameObject;
        p5 = p4.transform.Find("P5").gameObject;
        p6 = p5.transform.Find("P6").gameObject;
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
        float ax1, ax2, ax3, ax4, ax5, ax6;

        // The check short-circuits, so the first failing field skips the rest. The unset out
        // values are never used because the block returns.
        if(float.TryParse(Ax1Input.text, out ax1) == false || float.TryParse(Ax2Input.text, out ax2) == false ||
            float.TryParse(Ax3Input.text, out ax3) == false || float.TryParse(Ax4Input.text, out ax4) == false ||
            float.TryParse(Ax5Input.text, out ax5) == false || float.TryParse(Ax6Input.text, out ax6) == false)
        {
            p1.transform.rotation = p1InitRotation;
            p2.transform.rotation = p2InitRotation;
            p3.transform.rotation = p3InitRotation;
            p4.transform.rotation = p4InitRotation;
            p5.transform.rotation = p5InitRotation;
            p6.transform.rotation = p6InitRotation;
            return;
        }

        // These are local rotations, so each joint's angle also carries every P further down the
        // chain.
        p1.transform.localRotation = Quaternion.AngleAxis(ax1, new Vector3(0, 1, 0));
        p2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(1, 0, 0));
        p3.transform.localRotation = Quaternion.AngleAxis(ax3, new Vector3(1, 0, 0));
        // Offset by -90 degrees: an input of 90 gives zero local rotation, and an input of 0 gives
        // -90.
        p4.transform.localRotation = Quaternion.AngleAxis(ax4-90, new Vector3(1, 0, 0));
        // The axes here are negative, so a positive input turns P5 and P6 the opposite way to a
        // positive angle about +Y or +Z.
        p5.transform.localRotation = Quaternion.AngleAxis(ax5, new Vector3(0, -1, 0));
        p6.transform.localRotation = Quaternion.AngleAxis(ax6, new Vector3(0, 0, -1));
    }
}
