/*
 * Poses the three-link arm every frame from four text fields: two angles turn Ax1 and Ax2 about
 * the vertical, a displacement lifts Link3, and a last angle turns Ax4 relative to Link3. Start
 * reaches the pieces through a nested hierarchy with the shape CreateScalar3 builds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalarController3 : MonoBehaviour
{
    //各関節の回転動くの入力欄
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    //Link, Axについて
    private GameObject Link1, Link2, Link3;
    private GameObject Ax1, Ax2, Ax3, Ax4;

    //その他の変数たち
    private Vector3 link3InitPos;
    private float length1, length2, length3;

    // Start is called before the first frame update
    void Start()
    {
        //Link, Axのセットアップ
        Ax1 = transform.Find("Ax1").gameObject;
        // Each lookup follows that nesting, so if a name or parent differs, Find returns null and
        // the .gameObject access throws.
        Link1 = Ax1.transform.Find("Link1").gameObject;

        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Link2 = Ax2.transform.Find("Link2").gameObject;

        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Link3 = Ax3.transform.Find("Link3").gameObject;

        Ax4 = Link3.transform.Find("Ax4").gameObject;

        //他の変数のセットアップ
        link3InitPos = Link3.transform.position;

        length1 = Link1.transform.lossyScale.z;
        length2 = Link2.transform.lossyScale.z;
        length3 = Link3.transform.lossyScale.z;
    }

    // Update is called once per frame
    void Update()
    {
        //入力欄から情報取得
        float joint1Angle, joint2Angle, joint3Displacement, joint4Angle;
        // Any field that fails to parse, such as an empty one or a lone minus sign, skips the
        // frame and leaves the pose as it was.
        if (!float.TryParse(Ax1Input.text, out joint1Angle) ||
            !float.TryParse(Ax2Input.text, out joint2Angle) ||
            !float.TryParse(Ax3Input.text, out joint3Displacement) ||
            !float.TryParse(Ax4Input.text, out joint4Angle))
        {
            return;
        }

        //Link, Axに設定
        Ax1.transform.rotation = Quaternion.AngleAxis(joint1Angle, new Vector3(0, 1, 0));
        // Ax2 is Ax1's child, so its world yaw is set to the sum: angles of 30 and 45 give 75°,
        // which is 45° relative to Ax1.
        Ax2.transform.rotation = Quaternion.AngleAxis(joint1Angle + joint2Angle, new Vector3(0, 1, 0));

        Vector3 link3Pos = Link3.transform.position;
        // The displacement is added to the height Link3 had in Start. X and Z are kept because
        // Link3 follows the joints above it.
        link3Pos.y = joint3Displacement + link3InitPos.y;
        Link3.transform.position = link3Pos;

        //Axは自由に回転している
        Ax4.transform.localRotation = Quaternion.AngleAxis(joint4Angle, new Vector3(0, 1, 0));
    }
}
