/*
 * Drives the six joints P1 to P6 from six text fields each frame, setting each joint's local
 * rotation to the typed angle in degrees. Start finds the joints as a nested chain and saves their
 * world rotations. Update parses all six fields. If any parse fails, every joint goes back to its
 * saved rotation rather than taking a partial pose.
 */
using UnityEngine;
using UnityEngine.UI;

public class OVR6048K1VController : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;
    public InputField Ax5Input;
    public InputField Ax6Input;

    private GameObject P1;
    private GameObject P2;
    private GameObject P3;
    private GameObject P4;
    private GameObject P5;
    private GameObject P6;

    // 各軸初期回転状態の保持
    Quaternion ax1InitRotation;
    Quaternion ax2InitRotation;
    Quaternion ax3InitRotation;
    Quaternion ax4InitRotation;
    Quaternion ax5InitRotation;
    Quaternion ax6InitRotation;

    // 名称設定
    void Start()
    {
        // Each joint is found under the previous one, so the chain must already be nested, as the
        // builder's CreateRobot does in Awake before any Start runs.
        P1 = gameObject.transform.Find("P1").gameObject;
        P2 = P1.transform.Find("P2").gameObject;
        P3 = P2.transform.Find("P3").gameObject;
        P4 = P3.transform.Find("P4").gameObject;
        P5 = P4.transform.Find("P5").gameObject;
        P6 = P5.transform.Find("P6").gameObject;

        ax1InitRotation = P1.transform.rotation;
        ax2InitRotation = P2.transform.rotation;
        ax3InitRotation = P3.transform.rotation;
        ax4InitRotation = P4.transform.rotation;
        ax5InitRotation = P5.transform.rotation;
        ax6InitRotation = P6.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        bool isParseSuccess1 = float.TryParse(Ax1Input.text, out float angle1);
        bool isParseSuccess2 = float.TryParse(Ax2Input.text, out float angle2);
        bool isParseSuccess3 = float.TryParse(Ax3Input.text, out float angle3);
        bool isParseSuccess4 = float.TryParse(Ax4Input.text, out float angle4);
        bool isParseSuccess5 = float.TryParse(Ax5Input.text, out float angle5);
        bool isParseSuccess6 = float.TryParse(Ax6Input.text, out float angle6);

        // 入力値をパラメータへ適応
        if (!isParseSuccess1 || !isParseSuccess2 || !isParseSuccess3 || !isParseSuccess4 || !isParseSuccess5 || !isParseSuccess6)
        {
            // Parents are restored before their children, so each child's assignment lands on its
            // saved world rotation; one empty or non-numeric field is enough to trigger this.
            P1.transform.rotation = ax1InitRotation;
            P2.transform.rotation = ax2InitRotation;
            P3.transform.rotation = ax3InitRotation;
            P4.transform.rotation = ax4InitRotation;
            P5.transform.rotation = ax5InitRotation;
            P6.transform.rotation = ax6InitRotation;
            return;
        }

        // Each frame the angle replaces the local rotation rather than adding to it, so 30 always
        // means 30° from the unrotated pose. P4 and P6 turn about -y, so a positive value turns
        // them the opposite way to P1.
        P1.transform.localRotation = Quaternion.AngleAxis(angle1, new Vector3(0f, 1f, 0f));//原点から回転
        P2.transform.localRotation = Quaternion.AngleAxis(angle2, new Vector3(1f, 0f, 0f));//原点から回転
        P3.transform.localRotation = Quaternion.AngleAxis(angle3, new Vector3(1f, 0f, 0f));//原点から回転
        P4.transform.localRotation = Quaternion.AngleAxis(angle4, new Vector3(0f, -1f, 0f));//原点から回転
        P5.transform.localRotation = Quaternion.AngleAxis(angle5, new Vector3(1f, 0f, 0f));//原点から回転
        P6.transform.localRotation = Quaternion.AngleAxis(angle6, new Vector3(0f, -1f, 0f));//原点から回転
    }
}
