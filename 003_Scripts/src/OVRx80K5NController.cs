/*
 * Drives a four-axis parallel-link arm from four text fields each frame. Start finds the linkage
 * as the builder nests it and saves the starting rotations. Update parses all four angles and
 * restores the saved rotations if any parse fails. Otherwise it sets axes 1 and 4 as turns about y
 * and axes 2 and 3 as tilts about x. The follower links get angles derived from angle2 and angle3,
 * which keeps the parallelograms closed and P1A and P2 level.
 */
using UnityEngine;
using UnityEngine.UI;

public class OVRx80K5NController : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    private GameObject Ax0;
    private GameObject Ax1;
    private GameObject Ax2_Fix;
    private GameObject Ax2_L1A;
    private GameObject Ax2_L1B;
    private GameObject Ax3_L2A;
    private GameObject Ax3_L2B;
    private GameObject Ax3_L2C;
    private GameObject P1A;
    private GameObject P1B;
    private GameObject P2;
    private GameObject Ax4;

    // 各軸初期回転状態の保持
    Quaternion ax1InitRotation;
    Quaternion ax2InitRotation;
    Quaternion ax3InitRotation;
    Quaternion ax4InitRotation;
    Quaternion l1bInitRotation;
    Quaternion l2bInitRotation;
    Quaternion l2cInitRotation;
    Quaternion p1aInitRotation;
    Quaternion p1bInitRotation;
    Quaternion p2InitRotation;

    void Start()
    {
        // These lookups follow the nesting built by CreateOVRx80K5NRobot, e.g. P2 under Ax3_L2C
        // and Ax4 under P2, so the builder's Awake must already have run.
        Ax0 = gameObject.transform.Find("Ax0").gameObject;
        Ax1 = Ax0.transform.Find("Ax1").gameObject;
        Ax2_Fix = Ax1.transform.Find("Ax2_Fix").gameObject;
        Ax2_L1A = Ax1.transform.Find("Ax2_L1A").gameObject;
        Ax2_L1B = Ax2_Fix.transform.Find("Ax2_L1B").gameObject;
        Ax3_L2A = Ax1.transform.Find("Ax3_L2A").gameObject;
        Ax3_L2B = Ax3_L2A.transform.Find("Ax3_L2B").gameObject;
        Ax3_L2C = Ax2_L1A.transform.Find("Ax3_L2C").gameObject;
        P1A = Ax2_L1A.transform.Find("P1A").gameObject;
        P1B = P1A.transform.Find("P1B").gameObject;
        P2 = Ax3_L2C.transform.Find("P2").gameObject;
        Ax4 = P2.transform.Find("Ax4").gameObject;

        // The four driven joints and the follower links are saved so the whole linkage is restored
        // when input fails.
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2_L1A.transform.rotation;
        ax3InitRotation = Ax3_L2A.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
        l1bInitRotation = Ax2_L1B.transform.localRotation;
        l2bInitRotation = Ax3_L2B.transform.localRotation;
        l2cInitRotation = Ax3_L2C.transform.localRotation;
        p1aInitRotation = P1A.transform.localRotation;
        p1bInitRotation = P1B.transform.localRotation;
        p2InitRotation = P2.transform.localRotation;
    }

    void Update()
    {
        // float.TryParse reads each field with the current culture; one empty or non-numeric field
        // sends the whole linkage back to the saved pose.
        bool isParseSuccess1 = float.TryParse(Ax1Input.text, out float angle1);
        bool isParseSuccess2 = float.TryParse(Ax2Input.text, out float angle2);
        bool isParseSuccess3 = float.TryParse(Ax3Input.text, out float angle3);
        bool isParseSuccess4 = float.TryParse(Ax4Input.text, out float angle4);

        // 入力値をパラメータへ適応
        if (!isParseSuccess1 || !isParseSuccess2 || !isParseSuccess3 || !isParseSuccess4)
        {
            Ax1.transform.rotation = ax1InitRotation;
            Ax2_L1A.transform.rotation = ax2InitRotation;
            Ax3_L2A.transform.rotation = ax3InitRotation;
            Ax2_L1B.transform.localRotation = l1bInitRotation;
            Ax3_L2B.transform.localRotation = l2bInitRotation;
            Ax3_L2C.transform.localRotation = l2cInitRotation;
            P1A.transform.localRotation = p1aInitRotation;
            P1B.transform.localRotation = p1bInitRotation;
            P2.transform.localRotation = p2InitRotation;
            // Ax4 hangs under Ax3_L2C and P2, so its world rotation is restored after them.
            Ax4.transform.rotation = ax4InitRotation;
            return;
        }

        // ２次リンク機構の動作
        Ax1.transform.localRotation = Quaternion.AngleAxis(angle1, new Vector3(0f, 1f, 0f));
        // Ax2_L1B turns by the same angle2 as Ax2_L1A, so the second link of axis 2 stays parallel
        // to the first.
        Ax2_L1A.transform.localRotation = Quaternion.AngleAxis(angle2, new Vector3(1f, 0f, 0f));
        Ax2_L1B.transform.localRotation = Quaternion.AngleAxis(angle2, new Vector3(1f, 0f, 0f));
        Ax3_L2A.transform.localRotation = Quaternion.AngleAxis(angle3, new Vector3(1f, 0f, 0f));
        // Tilts about x add along the chain. Ax3_L2B's world tilt is angle3 + (angle2 - angle3) =
        // angle2, Ax3_L2C's is angle2 + (angle3 - angle2) = angle3, and P1A's is angle2 - angle2 =
        // 0. With angle2 = 20 and angle3 = -10, the local angles 30, -30 and -20 give world tilts
        // 20, -10 and 0.
        Ax3_L2B.transform.localRotation = Quaternion.AngleAxis(angle2 - angle3, new Vector3(1f, 0f, 0f));
        Ax3_L2C.transform.localRotation = Quaternion.AngleAxis(angle3 - angle2, new Vector3(1f, 0f, 0f));
        P1A.transform.localRotation = Quaternion.AngleAxis(-angle2, new Vector3(1f, 0f, 0f));
        // P1B ends at world tilt angle3 under the level P1A. P2 ends at angle3 - angle3 = 0 under
        // Ax3_L2C, so P2 and Ax4 stay level in every pose, and Ax4's turn by angle4 stays about
        // the vertical axis.
        P1B.transform.localRotation = Quaternion.AngleAxis(angle3, new Vector3(1f, 0f, 0f));
        P2.transform.localRotation = Quaternion.AngleAxis(-angle3, new Vector3(1f, 0f, 0f));

        // 旋回部
        Ax4.transform.localRotation = Quaternion.AngleAxis(angle4, new Vector3(0f, 1f, 0f));
    }
}
