/*
 * Drives the nested Ax1 → Ax2 → Ax3 joints found under this object from three text fields. It
 * re-reads the fields every frame and turns each joint about its local X axis, and unparsable
 * input snaps the joints back to the rotations captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm16Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    private GameObject Arm1;
    private GameObject Arm2;
    private GameObject Arm3;
    private GameObject Tool;

    private GameObject Ax1;
    private GameObject Ax2;
    private GameObject Ax3;

    private Quaternion ax1InitRotation;
    private Quaternion ax2InitRotation;
    private Quaternion ax3InitRotation;

    void Start()
    {
        // Ax2 and Ax3 are looked up inside their parent joint, so the nesting must already exist
        // when Start runs.
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;

        Arm1 = Ax1.transform.Find("Link1").gameObject;
        Arm2 = Ax2.transform.Find("Link2").gameObject;
        Arm3 = Ax3.transform.Find("Link3").gameObject;
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1, ax2, ax3;

        // Parsing stops at the first field that fails, such as one with empty text.
        if (!float.TryParse(Ax1Input.text, out ax1) ||
            !float.TryParse(Ax2Input.text, out ax2) ||
            !float.TryParse(Ax3Input.text, out ax3))
        {
            Ax1.transform.rotation = ax1InitRotation;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            return;
        }

        Ax1.transform.localRotation = Quaternion.AngleAxis(ax1, new Vector3(1, 0, 0));
        // Subtracting ax1 cancels Ax1's turn, so Ax2's angle relative to Ax1's parent is 90 + ax2
        // whatever ax1 is: ax1 30 and ax2 10 give local 70 and combined 100.
        Ax2.transform.localRotation = Quaternion.AngleAxis(90 - ax1 + ax2, new Vector3(1, 0, 0));
        Ax3.transform.localRotation = Quaternion.AngleAxis(ax3, new Vector3(1, 0, 0));
    }
}
