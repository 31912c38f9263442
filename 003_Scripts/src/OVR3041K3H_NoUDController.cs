using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Turns P1 to P3 about their local Y each frame from three typed angles. Nesting makes each angle
/// add to the ones above it.
/// </summary>
public class OVR3041K3H_NoUDController : MonoBehaviour
{
    /**
     * Public Variable
     */

    // References from other scripts
    public RobotSelector RobotSelector;         // RobotSelector

    // Input Field
    public InputField Ax1Input;                 // Ax1 InputField
    public InputField Ax2Input;                 // Ax2 InputField
    public InputField Ax3Input;                 // Ax3 InputField

    /**
     * Private Property
     */
    GameObject bas;                         // Robot Base Part
    GameObject p0, p1, p2, p3;              // Axis Part

    /**
     * Unity Function
     */
    void Start()
    {
        // Part Setting
        bas = this.transform.Find("Base").gameObject;
        p0 = this.transform.Find("P0").gameObject;
        p1 = p0.transform.Find("P1").gameObject;
        p2 = p1.transform.Find("P2").gameObject;
        p3 = p2.transform.Find("P3").gameObject;
    }

    void Update(){
        // Get Axis' angle, If not, parse to float.
        float.TryParse(Ax1Input.text, out float ax1Angle);
        float.TryParse(Ax2Input.text, out float ax2Angle);
        float.TryParse(Ax3Input.text, out float ax3Angle);

        // Rotation Setting
        p1.transform.localRotation = Quaternion.AngleAxis(ax1Angle, new Vector3(0,1,0));
        p2.transform.localRotation = Quaternion.AngleAxis(ax2Angle, new Vector3(0,1,0));
        p3.transform.localRotation = Quaternion.AngleAxis(ax3Angle, new Vector3(0,1,0));

        // Robot Base Height
        if(this.RobotSelector.BaseHeight == 0){
            bas.gameObject.SetActive(false);
        }
        else{
            bas.gameObject.SetActive(true);
        }
    }
}
