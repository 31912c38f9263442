/*
 * Poses the robot model built by CreateOVR3041K3H_UDTip on each frame from four input fields. The
 * first three turn the P1 to P3 pivots about their local vertical axis, in degrees. The fourth
 * moves P5 along its local Y as the vertical stroke.
 */
using UnityEngine;
using UnityEngine.UI;

public class OVR3041K3H_UDTipController : MonoBehaviour
{
    public RobotSelector RobotSelector;
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    GameObject bas;
    GameObject p0;
    GameObject p1;
    GameObject p2;
    GameObject p3;
    GameObject p4;
    GameObject p5;

    void Start()
    {
        bas = transform.Find("Base").gameObject;
        p0 = transform.Find("P0").gameObject;
        // Each pivot is searched for under the previous one, so this relies on the chain already
        // being nested, as the builder does in Awake.
        p1 = p0.transform.Find("P1").gameObject;
        p2 = p1.transform.Find("P2").gameObject;
        p3 = p2.transform.Find("P3").gameObject;
        p4 = p3.transform.Find("P4").gameObject;
        p5 = p4.transform.Find("P5").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // An empty or non-numeric field is read as zero, and the rest of that frame's
        // update still runs.
        float.TryParse(Ax1Input.text, out float ax1);
        float.TryParse(Ax2Input.text, out float ax2);
        float.TryParse(Ax3Input.text, out float ax3);
        float.TryParse(Ax4Input.text, out float ax4);

        p1.transform.localRotation = Quaternion.AngleAxis(ax1, new Vector3(0, 1, 0));
        p2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(0, 1, 0));
        p3.transform.localRotation = Quaternion.AngleAxis(ax3, new Vector3(0, 1, 0));
        p5.transform.localPosition = new Vector3(0, ax4, 0);

        // The base is hidden when the selected robot has a zero base height.
        if (RobotSelector.BaseHeight == 0)
            bas.gameObject.SetActive(false);
        else
            bas.gameObject.SetActive(true);

    }
}
