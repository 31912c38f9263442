/*
 * Poses a five-joint model from UI text every frame. Start walks the nested Ax1 to Ax5 chain and
 * records each joint's world rotation. Update parses five fields and applies them as angles in
 * degrees; if any one fails to parse, it restores the recorded world rotations and skips the
 * frame. Ax1 turns about local Y, Ax2 to Ax4 about local X, and Ax5 about local negative Y.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm20Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;
    public InputField Ax5Input;

    private GameObject Ax1; // 軸1のオブジェクト
    private GameObject Ax2; // 軸2のオブジェクト
    private GameObject Ax3; // 軸3のオブジェクト
    private GameObject Ax4; // 軸4のオブジェクト
    private GameObject Ax5; // 軸5のオブジェクト

    private Quaternion ax1InitRotation; // Ax1の初期回転
    private Quaternion ax2InitRotation; // Ax2の初期回転
    private Quaternion ax3InitRotation; // Ax3の初期回転
    private Quaternion ax4InitRotation; // Ax4の初期回転
    private Quaternion ax5InitRotation; // Ax5の初期回転

    private void Start()
    {
        // Each Find searches only the previous joint's direct children, so the chain must nest Ax1
        // through Ax5; a missing name makes the .gameObject access throw.
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;

        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
        ax5InitRotation = Ax5.transform.rotation;
    }

    private void Update()
    {
        // 入力フィールドからの値を取得
        if (!float.TryParse(Ax1Input.text, out float ax1) ||
            !float.TryParse(Ax2Input.text, out float ax2) ||
            !float.TryParse(Ax3Input.text, out float ax3) ||
            !float.TryParse(Ax4Input.text, out float ax4) ||
            !float.TryParse(Ax5Input.text, out float ax5))
        {
            // 無効な入力の場合、初期値にリセットして処理を終了
            Ax1.transform.rotation = ax1InitRotation;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            Ax5.transform.rotation = ax5InitRotation;
            return;
        }

        // 各軸の位置または回転を設定
        Ax1.transform.localRotation = Quaternion.AngleAxis(ax1, new Vector3(0, 1, 0));
        Ax2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(1, 0, 0));
        // Ax3 turns about the same axis as its parent Ax2, so ax2 cancels out: ax2 = 40 and ax3 =
        // 5 give 55 here, and 40 + 55 = 95 = 90 + ax3 relative to Ax1.
        Ax3.transform.localRotation = Quaternion.AngleAxis(90 - ax2 + ax3, new Vector3(1, 0, 0));
        Ax4.transform.localRotation = Quaternion.AngleAxis(ax4, new Vector3(1, 0, 0));
        // The negated axis makes a positive ax5 turn the opposite way to a positive ax1, as
        // AngleAxis(-ax5, up) would.
        Ax5.transform.localRotation = Quaternion.AngleAxis(ax5, new Vector3(0, -1, 0));
    }
}
