/*
 * Drives a jointed model from UI text every frame. Start walks the nested Ax1 to Ax4 chain and
 * records its starting pose. Update parses four input fields and writes them as joint values; if
 * any field fails to parse, it puts the recorded pose back and skips the rest of the frame. Ax1
 * slides along its local X, while Ax2 to Ax4 turn about local X.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm18Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;
    public InputField Ax5Input;
    public InputField WristAngleInput;

    private GameObject Ax1; // 軸1のオブジェクト
    private GameObject Ax2; // 軸2のオブジェクト
    private GameObject Ax3; // 軸3のオブジェクト
    private GameObject Ax4; // 軸4のオブジェクト

    private Vector3 ax1InitPosition;    // Ax1の初期ポジション
    private Quaternion ax2InitRotation; // Ax2の初期回転
    private Quaternion ax3InitRotation; // Ax3の初期回転
    private Quaternion ax4InitRotation; // Ax4の初期回転

    private void Start()
    {
        // Each Find searches only the previous joint's direct children, so the objects must nest
        // Ax1 > Ax2 > Ax3 > Ax4; a missing name makes the .gameObject access throw.
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;

        ax1InitPosition = Ax1.transform.localPosition;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
    }

    private void Update()
    {
        // 入力フィールドからの値を取得
        if (!float.TryParse(Ax1Input.text, out float ax1) ||
            !float.TryParse(Ax2Input.text, out float ax2) ||
            !float.TryParse(Ax3Input.text, out float ax3) ||
            !float.TryParse(Ax4Input.text, out float ax4))
        {
            // 無効な入力の場合、初期値にリセットして処理を終了
            Ax1.transform.localPosition = ax1InitPosition;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            return;
        }

        // 各軸の位置または回転を設定
        Ax1.transform.localPosition = new Vector3(ax1, Ax1.transform.localPosition.y, Ax1.transform.localPosition.z);
        Ax2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(1, 0, 0));
        // Subtracting ax2 cancels the parent's turn: ax2 = 30 and ax3 = 10 give 70 here, so Ax3
        // ends at 100 = 90 + ax3 relative to Ax1.
        Ax3.transform.localRotation = Quaternion.AngleAxis(90 - ax2 + ax3, new Vector3(1, 0, 0));
        Ax4.transform.localRotation = Quaternion.AngleAxis(ax4, new Vector3(1, 0, 0));
    }
}
