/*
 * Poses the lifting arm every frame from four text fields: a displacement raises Ax1 and stretches
 * Base, two angles turn Ax1 and Ax2 about the vertical, and a last angle turns Ax4 relative to
 * Link3. Start reaches the pieces through a hierarchy with the shape CreateScalar4 builds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalarController4 : MonoBehaviour
{
    public RobotSelector RobotSelector;

    //各関節の回転動くの入力欄
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    //Link, Axについて
    private GameObject Link1, Link2, Link3;
    private GameObject Ax1, Ax2, Ax3, Ax4;
    private GameObject Base;

    //その他の変数たち
    private Vector3 ax1InitPos;
    private Quaternion ax1InitRotation, ax2InitRotation;
    private float length1, length2, length3;

    // Start is called before the first frame update
    void Start()
    {
        //Link, Axのセットアップ
        Base = transform.Find("Base").gameObject;
        Ax1 = transform.Find("Ax1").gameObject;
        Link1 = Ax1.transform.Find("Link1").gameObject;

        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Link2 = Ax2.transform.Find("Link2").gameObject;

        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Link3 = Ax3.transform.Find("Link3").gameObject;

        Ax4 = Link3.transform.Find("Ax4").gameObject;

        //他の変数のセットアップ
        ax1InitPos = Ax1.transform.position;
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;

        length1 = Link1.transform.lossyScale.z;
        length2 = Link2.transform.lossyScale.z;
        length3 = Link3.transform.lossyScale.y;
    }

    // Update is called once per frame
    void Update()
    {
        //入力欄から情報取得
        if (!float.TryParse(Ax1Input.text, out float joint1Displacement) ||
            !float.TryParse(Ax2Input.text, out float joint2Angle) ||
            !float.TryParse(Ax3Input.text, out float joint3Angle) ||
            !float.TryParse(Ax4Input.text, out float joint4Angle))
        {
            // A field that fails to parse skips the whole frame, leaving the pose unchanged.
            return;
        }
        // This is read each frame, so a changed baseOffset takes effect on the next frame.
        float baseOffset = RobotSelector.BaseOffset;

        //Link, Axに設定
        Ax1.transform.rotation = Quaternion.AngleAxis(joint2Angle, new Vector3(0, 1, 0));
        // The second field turns Ax1 and the third is added to it for Ax2, which is Ax1's child,
        // so 20 and 30 give Ax2 a 50° world yaw.
        Ax2.transform.rotation = Quaternion.AngleAxis(joint2Angle + joint3Angle, new Vector3(0, 1, 0));

        Vector3 ax1Pos = ax1InitPos;
        // X and Z come from Ax1's start position. The height is baseOffset plus the displacement
        // plus half of Link3's local y scale, e.g. 50 + 20 + 10 / 2 = 75.
        ax1Pos.y = baseOffset + joint1Displacement + Link3.transform.localScale.y / 2;
        Ax1.transform.position = ax1Pos;

        Vector3 basePos = Base.transform.localScale;
        // Base's y scale, not its position, follows the lift and replaces the build-time height:
        // 50 + 20 gives 70.
        basePos.y = baseOffset + joint1Displacement;
        Base.transform.localScale = basePos;

        //Axは自由に回転している
        Ax4.transform.localRotation = Quaternion.AngleAxis(joint4Angle, new Vector3(0, 1, 0));
    }
}
