/*
 * Poses the four-link arm every frame from four text fields: three angles turn Ax1, Ax2 and Ax3
 * about the vertical, and a displacement moves Link4 up or down. Start reaches the pieces through
 * a nested hierarchy with the shape CreateScalar5 builds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalarController5 : MonoBehaviour
{
    //各関節の回転動くの入力欄
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    //Link, Axについて
    private GameObject Link1, Link2, Link3, Link4;
    private GameObject Ax1, Ax2, Ax3, Ax4;

    //その他の変数たち
    private Vector3 link4InitPos;
    private float length1, length2, length3;

    // Start is called before the first frame update
    void Start()
    {
        //Link, Axのセットアップ
        Ax1 = transform.Find("Ax1").gameObject;
        Link1 = Ax1.transform.Find("Link1").gameObject;

        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Link2 = Ax2.transform.Find("Link2").gameObject;

        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Link3 = Ax3.transform.Find("Link3").gameObject;

        // Ax4 is found under Ax3 and Link4 under Ax4. If that nesting differs, Find returns null
        // and the .gameObject access throws.
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Link4 = Ax4.transform.Find("Link4").gameObject;

        //他の変数のセットアップ
        link4InitPos = Link4.transform.position;

        length1 = Link1.transform.lossyScale.z;
        length2 = Link2.transform.lossyScale.z;
        length3 = Link3.transform.lossyScale.z;
    }

    // Update is called once per frame
    void Update()
    {
        //入力欄から情報取得
        float joint1Angle, joint2Angle, joint3Angle;
        float joint4Displacement;
        // Any field that fails to parse skips the frame, leaving the pose unchanged.
        if (!float.TryParse(Ax1Input.text, out joint1Angle) ||
            !float.TryParse(Ax2Input.text, out joint2Angle) ||
            !float.TryParse(Ax3Input.text, out joint3Angle) ||
            !float.TryParse(Ax4Input.text, out joint4Displacement))
        {
            return;
        }

        //Link, Axに設定
        Ax1.transform.rotation = Quaternion.AngleAxis(joint1Angle, new Vector3(0, 1, 0));
        Ax2.transform.rotation = Quaternion.AngleAxis(joint1Angle + joint2Angle, new Vector3(0, 1, 0));
        // Each axis is nested in the one before it, so world yaws accumulate: angles of 10, 20 and
        // 30 turn Ax3 to 60°.
        Ax3.transform.rotation = Quaternion.AngleAxis(joint1Angle + joint2Angle + joint3Angle, new Vector3(0, 1, 0));

        Vector3 link4Pos = Link4.transform.position;
        // The displacement is added to the height Link4 had in Start. X and Z are kept because
        // Link4 follows the turning axes.
        link4Pos.y = joint4Displacement + link4InitPos.y;
        Link4.transform.position = link4Pos;
    }
}
