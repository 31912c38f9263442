/*
 * Drives a chain of nested joints from text fields: each frame it parses five angles and applies
 * them as local axis rotations down the hierarchy, or restores the first four joints' saved world
 * rotations when any field fails to parse. Start must run first, since it finds the joints and
 * records their starting rotations.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm17Controller : MonoBehaviour
{
    public InputField Ax1Input, Ax2Input, Ax3Input, Ax4Input, Ax5Input, WristAngleInput;
    private GameObject Ax1, Ax2, Ax3, Ax4, Ax5;
    private Quaternion ax1InitRotation, ax2InitRotation, ax3InitRotation, ax4InitRotation;

    private void Start()
    {
        Ax1 = transform.Find("Ax1").gameObject;
        // Each joint is searched under the previous one, so Ax1 through Ax5 must be nested in that
        // order.
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;

        // Save initial rotations
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
    }

    private void Update()
    {
        float ax1Angle, ax2Angle, ax3Angle, ax4Angle, ax5Angle;

        // Validate input fields
        if (!float.TryParse(Ax1Input.text, out ax1Angle) ||
            !float.TryParse(Ax2Input.text, out ax2Angle) ||
            !float.TryParse(Ax3Input.text, out ax3Angle) ||
            !float.TryParse(Ax4Input.text, out ax4Angle) ||
            !float.TryParse(Ax5Input.text, out ax5Angle))
        {
            // Keep the original rotations
            Ax1.transform.rotation = ax1InitRotation;
            // Parents are restored before children; restoring a parent afterwards would move the
            // children's world rotations again.
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            return;
        }

        // Update rotations using local space and AngleAxis
        Ax1.transform.localRotation = Quaternion.AngleAxis(ax1Angle, new Vector3(0, 1, 0));
        Ax2.transform.localRotation = Quaternion.AngleAxis(ax2Angle, new Vector3(1, 0, 0));
        // Subtracting ax2 keeps Ax3's pitch relative to Ax1 at 90 plus ax3: with ax2 30 and ax3 0,
        // Ax3 gets 60, and 30 plus 60 gives 90.
        Ax3.transform.localRotation = Quaternion.AngleAxis(90 - ax2Angle + ax3Angle, new Vector3(1, 0, 0));
        Ax4.transform.localRotation = Quaternion.AngleAxis(ax4Angle, new Vector3(1, 0, 0));
    }
}
