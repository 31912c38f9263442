/*
 * Poses a five-joint arm from five text fields every frame. Start walks the nested Ax1 to Ax5
 * chain under this object and records each joint's world rotation. Update parses each field as an
 * angle in degrees and sets the matching joint's local rotation about a fixed axis. If any field
 * fails to parse, every joint returns to its recorded rotation instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm10Controller : MonoBehaviour
{
    #region Properties
    private GameObject Ax1;
    private GameObject Ax2;
    private GameObject Ax3;
    private GameObject Ax4;
    private GameObject Ax5;

    // Rotation Values for Initial State.
    private Quaternion ax1InitRotation;
    private Quaternion ax2InitRotation;
    private Quaternion ax3InitRotation;
    private Quaternion ax4InitRotation;
    private Quaternion ax5InitRotation;

    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;
    public InputField Ax5Input;
    #endregion


    #region Method
    void Start()
    {
        // Getting the Game Objects.
        Ax1 = transform.Find("Ax1").gameObject;
        // Each joint is found under the one before it, so the hierarchy must be nested Ax1 > Ax2 >
        // ... > Ax5; a missing name makes Find return null and the .gameObject access throws.
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;

        // Assigning Values to Initial Rotation.
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
        ax5InitRotation = Ax5.transform.rotation;
    }

    void Update()
    {
        float ax1Value;
        float ax2Value;
        float ax3Value;
        float ax4Value;
        float ax5Value;

        // The || stops at the first failure, and an empty or non-numeric field resets all five
        // joints, not just its own.
        if (!float.TryParse(Ax1Input.text, out ax1Value) ||
            !float.TryParse(Ax2Input.text, out ax2Value) ||
            !float.TryParse(Ax3Input.text, out ax3Value) ||
            !float.TryParse(Ax4Input.text, out ax4Value) ||
            !float.TryParse(Ax5Input.text, out ax5Value))
        {
            // Return to Initial State.
            Ax1.transform.rotation = ax1InitRotation;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            Ax5.transform.rotation = ax5InitRotation;
        }
        else
        {
            // Angles replace the local rotation each frame rather than adding to it; Ax5 turns
            // about local down, so 90 there equals -90 about up.
            Ax1.transform.localRotation = Quaternion.AngleAxis(ax1Value, new Vector3(0, 1, 0));
            Ax2.transform.localRotation = Quaternion.AngleAxis(ax2Value, new Vector3(1, 0, 0));
            Ax3.transform.localRotation = Quaternion.AngleAxis(ax3Value, new Vector3(1, 0, 0));
            Ax4.transform.localRotation = Quaternion.AngleAxis(ax4Value, new Vector3(1, 0, 0));
            Ax5.transform.localRotation = Quaternion.AngleAxis(ax5Value, new Vector3(0, -1, 0));
        }
    }
    #endregion
}
