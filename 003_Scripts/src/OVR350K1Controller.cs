/*
 * Drives five chained joints each frame from five text fields, turning each parsed number into a
 * rotation in degrees about that joint's fixed axis. Start expects Ax2 to sit under Ax1 and so on
 * down to Ax5, and records each joint's starting world rotation.
 */
using UnityEngine;
using UnityEngine.UI;
public class OVR350K1Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;
    public InputField Ax5Input;

    GameObject Ax1;
    GameObject Ax2;
    GameObject Ax3;
    GameObject Ax4;
    GameObject Ax5;

    Quaternion ax1InitRotation;
    Quaternion ax2InitRotation;
    Quaternion ax3InitRotation;
    Quaternion ax4InitRotation;
    Quaternion ax5InitRotation;

    // Use this for initialization
    void Start()
    {
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
        ax5InitRotation = Ax5.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        // The && chain stops at the first field that fails to parse, so one empty or non-numeric
        // field sends all five joints back to their start pose.
        if (float.TryParse(Ax1Input.text, out float ax1) &&
            float.TryParse(Ax2Input.text, out float ax2) &&
            float.TryParse(Ax3Input.text, out float ax3) &&
            float.TryParse(Ax4Input.text, out float ax4) &&
            float.TryParse(Ax5Input.text, out float ax5)
            )
        {
            // localRotation is replaced, not added to, so the same text yields the same pose every
            // frame; ax1 = 90 turns Ax1 90 degrees about its parent's Y axis.
            Ax1.transform.localRotation = Quaternion.AngleAxis(ax1, new Vector3(0, 1, 0));
            Ax2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(1, 0, 0));
            Ax3.transform.localRotation = Quaternion.AngleAxis(ax3, new Vector3(1, 0, 0));
            Ax4.transform.localRotation = Quaternion.AngleAxis(ax4, new Vector3(1, 0, 0));
            // The (0, -1, 0) axis makes a positive value turn opposite to Ax1.
            Ax5.transform.localRotation = Quaternion.AngleAxis(ax5, new Vector3(0, -1, 0));
        }
        else
        {
            // Restoring from parent to child matters: setting a parent's world rotation after its
            // child would move the child again.
            Ax1.transform.rotation = ax1InitRotation;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            Ax5.transform.rotation = ax5InitRotation;
        }
    }
}
