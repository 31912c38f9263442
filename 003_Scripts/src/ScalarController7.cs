using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each frame, turns the joints to the angles in degrees typed into the two fields.
/// </summary>
public class ScalarController7 : MonoBehaviour
{
    public RobotSelector RobotSelector;
    public InputField Ax1Input;
    public InputField Ax2Input;

    GameObject Link1;
    GameObject Link2;
    GameObject Ax1;
    GameObject Ax2;

    Quaternion ax1InitRotation;
    Quaternion ax2InitRotation;

    float length1;
    float length2;

    // Start is called before the first frame update
    void Start()
    {
        // The lookups expect the nesting that CreateScalar7 sets up in Awake, with Ax2 and Link1
        // under Ax1 and Link2 under Ax2.
        Ax1         = transform.Find("Ax1").gameObject;
        Link1       = Ax1.transform.Find("Link1").gameObject;
        Ax2         = Ax1.transform.Find("Ax2").gameObject;
        Link2       = Ax2.transform.Find("Link2").gameObject;
        
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;

        // Setting Length
        length1 = Link1.transform.lossyScale.z;
        length2 = Link2.transform.lossyScale.z;
    }

    // Update is called once per frame
    void Update()
    {
        // float.TryParse depends on the current culture's decimal separator. While a field holds
        // empty or non-numeric text, the frame is skipped and the joints keep their last angles.
        if (!float.TryParse(Ax1Input.text, out float val0) ||
            !float.TryParse(Ax2Input.text, out float val1))
        {
            return;
        }

        Ax1.transform.rotation = Quaternion.AngleAxis(val0, new Vector3(0, 1, 0));
        // Ax2 is a child of Ax1, so a world angle of val0 + val1 leaves val1 as its angle relative
        // to Ax1. Example: 30 and 45 give Ax2 75 in world space.
        Ax2.transform.rotation = Quaternion.AngleAxis(val0 + val1, new Vector3(0, 1, 0));
        
    }
}
