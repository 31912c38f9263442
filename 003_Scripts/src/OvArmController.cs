/*
 * Poses the articulated robot every frame from four joint angles typed into input fields. Start
 * finds the nested Ax1 to Ax6 chain and the links, measures link lengths and offsets from the
 * unrotated pose, and saves the first four axes' rotations. Update parses the angles and sets
 * local rotations down the chain, or puts back the saved rotations if any field is not a number.
 * Calc is an inverse-kinematics routine that turns a tool point and wrist angle into four joint
 * angles in degrees, using the lengths measured in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

// 多関節型

public class OvArmController : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;
    public InputField WristAngleInput;
    private GameObject Arm1;
    private GameObject Arm2;
    private GameObject Arm3;
    private GameObject Tool;

    private GameObject Ax1;
    private GameObject Ax2;
    private GameObject Ax3;
    private GameObject Ax4;
    private GameObject Ax5;
    private GameObject Ax6;
    private double l1;
    private double l2;
    private double l3;
    private double a1;
    private double j1;
    private double j2;
    private double j3;
    private double toolOffset;
    private double zOffset;
    private Quaternion ax1InitRotation;
    private Quaternion ax2InitRotation;
    private Quaternion ax3InitRotation;
    private Quaternion ax4InitRotation;

    // Start is called before the first frame update
    private void Start()
    {
        // Each Find searches only the previous axis's direct children, so the parts must already
        // be nested in this order.
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;
        Ax6 = Ax5.transform.Find("Ax6").gameObject;

        Arm1 = Ax2.transform.Find("Link1").gameObject;
        Arm2 = Ax3.transform.Find("Link2").gameObject;
        Arm3 = Ax5.transform.Find("Link3").gameObject;
        Tool = Ax6.transform.Find("Tool").gameObject;

        // 座標
        a1 = Ax2.transform.position.z - Ax1.transform.position.x;
        // l1 and l2 are vertical distances between axes; l3 runs from Ax4 to the far end of Link3,
        // using half its world Y scale.
        l1 = Ax3.transform.position.y - Ax2.transform.position.y;
        l2 = Ax4.transform.position.y - Ax3.transform.position.y;
        l3 = Arm3.transform.lossyScale.y / 2 + Arm3.transform.position.y - Ax4.transform.position.y;
        // Sideways X positions of the links, added together in Calc as the total lateral offset.
        j1 = Arm1.transform.position.x;
        j2 = Arm2.transform.position.x - Arm1.transform.position.x;
        j3 = Arm3.transform.position.x - Arm2.transform.position.x;
        toolOffset = Tool.transform.lossyScale.z;
        zOffset = Ax2.transform.position.y;

        // World rotations restored whenever input fails to parse.
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
    }

    // Update is called once per frame
    private void Update()
    {
        // 入力された角度を各モデルの回転に反映

        // 入力チェック
        float ax1Angle;
        float ax2Angle;
        float ax3Angle;
        float ax4Angle;
        // Fields parse in order, and the first failure triggers the restore.
        if (!float.TryParse(Ax1Input.text, out ax1Angle)
            || !float.TryParse(Ax2Input.text, out ax2Angle)
            || !float.TryParse(Ax3Input.text, out ax3Angle)
            || !float.TryParse(Ax4Input.text, out ax4Angle)) {
                // どれか不正なら初期状態に戻す
                Ax1.transform.rotation = ax1InitRotation;
                Ax2.transform.rotation = ax2InitRotation;
                Ax3.transform.rotation = ax3InitRotation;
                Ax4.transform.rotation = ax4InitRotation;
                return;
            }
        // 各軸の角度を反映
        Ax1.transform.localRotation = Quaternion.AngleAxis(ax1Angle, new Vector3(0, 1, 0));
        Ax2.transform.localRotation = Quaternion.AngleAxis(ax2Angle, new Vector3(1, 0, 0));
        // E.g. ax2 30, ax3 10 gives a local 70°, so Ax3's pitch relative to Ax1 is 100°, which is
        // 90 + ax3.
        Ax3.transform.localRotation = Quaternion.AngleAxis(90.0f - ax2Angle + ax3Angle, new Vector3(1, 0, 0));
        // Cancels ax3, so Ax4's pitch relative to Ax1 is always 30 + 70 - 10 = 90° whatever the
        // inputs.
        Ax4.transform.localRotation = Quaternion.AngleAxis(-ax3Angle, new Vector3(1, 0, 0));
        Ax5.transform.localRotation = Quaternion.AngleAxis(-ax4Angle, new Vector3(0, 0, 1));

    }

    /// <summary>TCPの座標から各軸の角度を計算する </summary>
    // x: TCPのx座標(mm), y: TCPのy座標(mm), z: TCPのz座標(mm), wristAngle: リスト軸のなす角度(度)
    /// <returns>4軸の回転角度(度) / x, yがともに0ならすべてNaN</returns>
    private (float, float, float, float) Calc(double x, double y, double z, double wristAngle) {

        // 0除算を防ぐため除外
        if (x == 0 && y == 0) { return (float.NaN, float.NaN, float.NaN, float.NaN);}

        // リスト軸のなす角をラジアンに変更
        var gamma = wristAngle * Math.PI / 180;
        // 各リンクの横方向オフセットの和
        var sumOfRadius = j1 + j2 + j3;
        // (逆運動学による)回転軸1の回転角θ1
        var ax1Angle = Math.PI / 2 - Math.Atan2(y, x) - Math.Atan2(sumOfRadius, Math.Sqrt(x * x + y * y - Math.Pow(sumOfRadius, 2)));
        // AX4とAx5と共通部分から伸び、x-y平面に直行するベクトルの終端の位置
        var bx = x - sumOfRadius * Math.Cos(ax1Angle) - (l3 * Math.Sin(Math.PI - gamma) + toolOffset * Math.Cos(gamma) + a1) * Math.Sin(ax1Angle);
        // bx and by step back from the tool point to the wrist centre by removing the lateral
        // offset and the reach made of l3, toolOffset and a1 projected through the wrist angle; bz
        // does the same vertically.
        var by = y + sumOfRadius * Math.Sin(ax1Angle) - (l3 * Math.Sin(Math.PI - gamma) + toolOffset * Math.Cos(gamma) + a1) * Math.Cos(ax1Angle);
        var bz = z + l3 * Math.Cos(gamma) - toolOffset * Math.Sin(gamma);

        //全体の足し算のまとめ
        var bx2 = Math.Pow(bx, 2);
        // Squared terms shared by the law-of-cosines expressions below.
        var by2 = Math.Pow(by, 2);
        var bz2 = Math.Pow(bz, 2);
        var l1_2 = Math.Pow(l1, 2);
        var l2_2 = Math.Pow(l2, 2);

        // 逆運動学による回転軸2と回転軸3の角度
        double ax2Angle;
        // When the wrist centre is on the opposite side from the tool point in both X and Y, the
        // horizontal distance is used as negative, which flips the elevation angle.
        if (x * bx <= 0 && y*by <= 0) {
            // Shoulder angle from vertical: π/2 minus the wrist centre's elevation minus the angle
            // at Ax2 in the triangle with sides l1, l2 and the distance to the wrist centre.
            ax2Angle = Math.PI / 2 - Math.Atan2(bz, -Math.Sqrt(bx2 + by2)) - Math.Acos((l1_2 - l2_2 + bx2 + by2 + bz2) / (2 * l1 * Math.Sqrt(bx2 + by2 + bz2)));
        }
        else {
            ax2Angle = Math.PI / 2 - Math.Atan2(bz, Math.Sqrt(bx2 + by2)) - Math.Acos((l1_2 - l2_2 + bx2 + by2 + bz2) / (2 * l1 * Math.Sqrt(bx2 + by2 + bz2)));
        }
        // π minus the angle between l1 and l2, so 0 when straight; an unreachable point gives
        // Math.Acos an argument outside [-1, 1] and the result is NaN.
        var ax3Angle = Math.PI - Math.Acos((l1_2 + l2_2 - bx2 - by2 - bz2) / (2 * l1 * l2));

        // 回転軸4の角度(回転軸2と回転軸3、リスト軸と回転軸4はどちらも並行)
        var ax4Angle = Math.PI - gamma - ((ax2Angle) + (ax3Angle));

        // ラジアン to 度
        var ax1_deg = ax1Angle * 180 / Math.PI;
        // ax4Angle makes the pitches add up to π - gamma, keeping the tool at the requested wrist
        // angle.
        var ax2_deg = ax2Angle * 180 / Math.PI;
        var ax3_deg = ax3Angle * 180 / Math.PI;
        var ax4_deg = ax4Angle * 180 / Math.PI;

        // Any NaN from an unreachable point is passed through to the caller.
        return ((float)ax1_deg, (float)ax2_deg, (float)ax3_deg, (float)ax4_deg);
    }
}
