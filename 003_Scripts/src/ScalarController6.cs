/*
 * Drives the arm built by CreateScalar6 from four input fields. Every frame the entered values set
 * the arm height, the angles of the three joints and the height of the base below the arm.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// スカラロボットの操作用スクリプト
/// </summary>
public class ScalarController6 : MonoBehaviour
{

    public RobotSelector RobotSelector; // ロボットのパラメータ（link1Lengthなど）は robotSelector から取得する
    public InputField Ax1Input;  //Ax1
    public InputField Ax2Input; //Ax2
    public InputField Ax3Input;//Ax3
    public InputField Ax4Input;//Ax4
    private GameObject Base;//Base
    private GameObject Link3; //Link3
    private GameObject Ax2; //Ax2
    private GameObject Ax3;//Ax3
    private GameObject Ax4;//Ax4
    private Vector3 ax1InitPos; // 初期位置の取得

    void Start()
    {
        // These nested lookups rely on the hierarchy CreateScalar6 builds in Awake, which runs
        // before Start.
        Base = transform.Find("Base").gameObject;
        Ax2 = transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Link3 = Ax4.transform.Find("Link3").gameObject; //link3の取得
        // Only the y of this captured position changes later, so x and z stay where the build left
        // them.
        ax1InitPos = Ax2.transform.position; // 位置情報の取得


    }

    void Update()
    {
        float ax1, ax2, ax3, ax4;
        // If any field is not a number, the pose stays unchanged for this frame.
        if (!float.TryParse(Ax1Input.text, out ax1)) return; // Zの長さ
        if (!float.TryParse(Ax2Input.text, out ax2)) return; // ax２の指定
        if (!float.TryParse(Ax3Input.text, out ax3)) return;// ax3の指定
        if (!float.TryParse(Ax4Input.text, out ax4)) return;// ax4の指定
        float baseOffset = RobotSelector.BaseOffset;


        // オブジェクトの回転
        Ax2.transform.rotation = Quaternion.AngleAxis(ax2, new Vector3(0, 1, 0));
        // Ax3 is a child of Ax2, so setting its world angle to ax2 + ax3 leaves ax3 as its angle
        // relative to Ax2.
        Ax3.transform.rotation = Quaternion.AngleAxis(ax2 + ax3, new Vector3(0, 1, 0));
        Ax4.transform.localRotation = Quaternion.AngleAxis(ax4, new Vector3(0, 1, 0));
        Vector3 newpos = ax1InitPos;
        // With baseOffset 100, ax1 20 and Link3 10 thick, the arm goes to y = 125 and Base's
        // height becomes 120.
        newpos.y = baseOffset + ax1 + Link3.transform.localScale.y / 2f;
        Ax2.transform.position = newpos;
        Vector3 objscale = Base.transform.localScale;
        objscale.y = baseOffset + ax1;
        Base.transform.localScale = objscale;

    }
}
