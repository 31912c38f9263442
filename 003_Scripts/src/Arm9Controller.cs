/*
 * Drives a four-part chain from four text fields every frame. The first value slides the first
 * object along its local X, and the other three turn their objects about the local X axis by that
 * many degrees. Start finds the chain by name, each object nested under the one before, and
 * records its starting pose. If any field fails to parse, the whole chain goes back to that pose
 * and the frame ends without applying the other values.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm9Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    GameObject Ax1, Ax2, Ax3, Ax4;

    /// <summary>
    /// Starting pose recorded in Start: Ax1 keeps a local position and the other three keep world
    /// rotations. The parse-failure branches restore these.
    /// </summary>
    Vector3 ax1InitPosition;
    Quaternion ax2InitRotation;
    Quaternion ax3InitRotation;
    Quaternion ax4InitRotation;

    // Start is called before the first frame update
    void Start()
    {
        // Each Find searches only the direct children of the previous object, so the hierarchy
        // must nest Ax1 > Ax2 > Ax3 > Ax4 or the lookup fails with a null reference.
        Ax1 = gameObject.transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        ax1InitPosition = Ax1.transform.localPosition;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1num;
        float ax2num;
        float ax3num;
        float ax4num;
        // The checks run in order and stop at the first field that is empty or not a number, so
        // one bad field resets every part instead of applying the valid ones.
        if (!float.TryParse(Ax1Input.text, out ax1num))
        {
            Ax1.transform.localPosition = ax1InitPosition;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            return;
        }
        if (!float.TryParse(Ax2Input.text, out ax2num))
        {
            Ax1.transform.localPosition = ax1InitPosition;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            return;
        }
        if (!float.TryParse(Ax3Input.text, out ax3num))
        {
            Ax1.transform.localPosition = ax1InitPosition;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            return;
        }
        if (!float.TryParse(Ax4Input.text, out ax4num))
        {
            Ax1.transform.localPosition = ax1InitPosition;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            return;
        }
        // Only X is replaced and Y and Z keep their current values, so typing 120 puts Ax1 at x =
        // 120 in its parent's space.
        Ax1.transform.localPosition = new Vector3(ax1num, Ax1.transform.localPosition.y, Ax1.transform.localPosition.z);
        // Angles are absolute and are not added up: entering 45 sets a 45-degree turn about local
        // X on every frame, whatever the previous value was.
        Ax2.transform.localRotation = Quaternion.AngleAxis(ax2num, new Vector3(1, 0, 0));
        Ax3.transform.localRotation = Quaternion.AngleAxis(ax3num, new Vector3(1, 0, 0));
        Ax4.transform.localRotation = Quaternion.AngleAxis(ax4num, new Vector3(1, 0, 0));
    }
}
