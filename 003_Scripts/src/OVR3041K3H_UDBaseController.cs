using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Poses the lift-axis arm each frame. The first field is a lift distance; the other three are
/// rotations about local Y.
/// </summary>
public class OVR3041K3H_UDBaseController : MonoBehaviour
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
    public InputField Ax4Input;                 // Ax4 InputField
    

    /**
     * Private Property
     */
    // Axis Parts
    GameObject p0, p1, p2, p3;
    
    // Robot Base Part
    GameObject bas;

    /**
     * Unity Function
     */
    void Start()
    {
        // Part Setting
        p0 = this.transform.Find("P0").gameObject;
        p1 = p0.transform.Find("P1").gameObject;
        p2 = p1.transform.Find("P2").gameObject;
        p3 = p2.transform.Find("P3").gameObject;
        bas = this.transform.Find("Base").gameObject;   
    }

    void Update(){
        // Get Axis' angle, If not, parse to float.
        float ax1Angle, ax2Angle, ax3Angle, ax4Angle;
        if (!float.TryParse(Ax1Input.text, out ax1Angle) ||
            !float.TryParse(Ax2Input.text, out ax2Angle) ||
            !float.TryParse(Ax3Input.text, out ax3Angle) ||
            !float.TryParse(Ax4Input.text, out ax4Angle)) {
            return;
        }

        // Robot Base Offset
        float baseOffset = this.RobotSelector.BaseOffset;
        float interval1 = 91;

        // Rotation Setting
        p0.transform.position = new Vector3(0, baseOffset + ax1Angle,0);
        p1.transform.localRotation = Quaternion.AngleAxis(ax2Angle, new Vector3(0,1,0));
        p2.transform.localRotation = Quaternion.AngleAxis(ax3Angle, new Vector3(0,1,0));
        p3.transform.localRotation = Quaternion.AngleAxis(ax4Angle, new Vector3(0,1,0));

        // Robot Base Height
        Vector3 basScale = bas.transform.localScale;
        // Base height tracks the lift. Example: 300 - 91 + 50 = 259, centred at 129.5 so the
        // bottom stays at y = 0.
        float newY = baseOffset - interval1 + ax1Angle;
        bas.transform.localScale = new Vector3(basScale.x, newY, basScale.z); 
        bas.transform.position = new Vector3(0, bas.transform.localScale.y / 2, 0);

        // A height of zero or less hides the base, though the scale is still written before
        // hiding.
        if(newY <= 0){
            bas.gameObject.SetActive(false);
        }
        else {
            bas.gameObject.SetActive(true);
        }
    }
}
