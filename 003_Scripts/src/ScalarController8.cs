using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each frame, turns the three joints to the angles in degrees typed into the fields.
/// </summary>
public class ScalarController8 : MonoBehaviour
{
    public RobotSelector RobotSelector;
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    GameObject Link1;
    GameObject Link2;
    GameObject Ax1;
    GameObject Ax2;
    GameObject Ax3;

    Quaternion ax1InitRotation;
    Quaternion ax2InitRotation;
    Quaternion ax3InitRotation;

    float length1;
    float length2;

    // Start is called before the first frame update
    void Start()
    {
        Ax1         = transform.Find("Ax1").gameObject;
        Link1       = Ax1.transform.Find("Link1").gameObject;
        Ax2         = Ax1.transform.Find("Ax2").gameObject;
        Link2       = Ax2.transform.Find("Link2").gameObject;
        // Expects Ax3 under Ax2, the way CreateScalar8 nests it.
        Ax3         = Ax2.transform.Find("Ax3").gameObject;

        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;

        // Setting Length
        length1 = Link1.transform.lossyScale.z;
        length2 = Link2.transform.lossyScale.z;
    }

    // Update is called once per frame
    void Update()
    {
        // Any field with empty or non-numeric text skips the frame, which leaves all joints at
        // their last angles.
        if (!float.TryParse(Ax1Input.text, out float val0) ||
            !float.TryParse(Ax2Input.text, out float val1) ||
            !float.TryParse(Ax3Input.text, out float val2))
        {
            return;
        }
        
        // To change positoin of axes
        Ax1.transform.rotation = Quaternion.AngleAxis(val0, new Vector3(0, 1, 0));
        // The sum as a world angle makes val1 the angle relative to Ax1.
        Ax2.transform.rotation = Quaternion.AngleAxis(val0 + val1, new Vector3(0, 1, 0));
        // A local rotation makes val2 relative to Ax2 directly. Example: 30, 45 and 10 give Ax3 85
        // in world space.
        Ax3.transform.localRotation = Quaternion.AngleAxis(val2, new Vector3(0, 1, 0));
    }
}
