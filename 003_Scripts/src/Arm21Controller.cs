/*
 * Drives a five-joint model from five UI text fields every frame. Start walks the nested Ax1 to
 * Ax5 hierarchy, keeps references to the links, measures distances and records the starting pose.
 * Update parses the fields and either applies them as joint values or restores that recorded pose.
 * Ax1 slides along its local X while Ax2 to Ax5 rotate, so Start must have run before Update
 * touches the stored transforms.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* @file	Arm21Controller.cs
* @brief	Arm21のロボットの角度を制御するスクリプト
*/
public class Arm21Controller : MonoBehaviour
{
    public InputField Ax1Input;   //軸1の位置を入力する
	
    public InputField Ax2Input;	//軸2の角度を入力する
    public InputField Ax3Input;	//軸3の角度を入力する
    public InputField Ax4Input;   //軸4の角度を入力する
    public InputField Ax5Input;   //軸5の角度を入力する

	private GameObject Arm1;	//アーム1のゲームオブジェクトを格納する
	private GameObject Arm2;	//アーム2のゲームオブジェクトを格納する
	private GameObject Arm3;	//アーム3のゲームオブジェクトを格納する
	private GameObject Tool;	//ツールのゲームオブジェクトを格納する
	
    private GameObject Ax1; //ベースのオブジェクト
    private GameObject Ax2; //アーム1のオブジェクト
    private GameObject Ax3; //アーム2のオブジェクト
    private GameObject Ax4; //アーム3のオブジェクト
    private GameObject Ax5; //ツールのオブジェクト

    private double l1;//アーム１の長さ
    private double l2;//アーム２の長さ
    private double l3;//アーム３の長さ
    private double a1;//アーム１と２のずれ
    private double j1;//アーム１の可動軸との差
    private double j2;//アーム２の可動軸との差
    private double j3;//アーム３の可動軸との差

    private Vector3 ax1InitPosition;// 各関節の初期姿勢
    private Quaternion ax2InitRotation;// 各関節の初期姿勢
    private Quaternion ax3InitRotation;
    private Quaternion ax4InitRotation;
    private Quaternion ax5InitRotation;

    /// <summary>
    /// ゲームオブジェクトの格納
    /// </summary>
    void Start()
	{
        // ゲームオブジェクトの格納
        Ax1 = transform.Find("Ax1").gameObject;
        // Each joint is looked up under the previous one, so the scene must nest Ax1 to Ax5 in
        // this order. A missing name makes Find return null, and the .gameObject access then
        // throws.
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;
        Arm1 = Ax2.transform.Find("Link1").gameObject;
		Arm2 = Ax3.transform.Find("Link2").gameObject;
		Arm3 = Ax4.transform.Find("Link3").gameObject;
		
		// 長さ = 関節の間隔
		a1 = Ax2.transform.position.z - Ax1.transform.position.x;  
        l1 = Ax3.transform.position.y - Ax2.transform.position.y;
		l2 = Ax4.transform.position.y - Ax3.transform.position.y;
        l3 = Arm3.transform.lossyScale.y / 2f + Arm3.transform.position.y - Ax4.transform.position.y;

		//軸のアームの長さ				
		j1 = Arm1.transform.position.x;
		j2 = Arm2.transform.position.x - Arm1.transform.position.x;
		j3 = Arm3.transform.position.x - Arm2.transform.position.x;

        // The pose is captured once, here. The reset branch of Update returns to these values, so
        // they are whatever pose the scene holds when Start runs.
        ax1InitPosition = Ax1.transform.localPosition;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
        ax5InitRotation = Ax5.transform.rotation;

	}	/* end of function Start */

    /// <summary>
    /// ロボットの各関節を動かす
    /// </summary>
    void Update()
	{
		//Inputの文字列をfloatに変えて格納する

		float ax1, ax2, ax3, ax4,ax5;

        // 入力値のパース失敗時は初期姿勢に戻す
        if (!float.TryParse(Ax1Input.text, out ax1) || !float.TryParse(Ax2Input.text, out ax2) || !float.TryParse(Ax3Input.text, out ax3) || !float.TryParse(Ax4Input.text, out ax4) || !float.TryParse(Ax5Input.text, out ax5))
        {
            // ロボットのパラメータに変更がされていない時は、ロボットを初期姿勢にする
            Ax1.transform.localPosition = ax1InitPosition;
            // World rotations are restored from parent to child. Setting Ax2 also turns its
            // children, and each later line overwrites that child's rotation, so every joint ends
            // at its recorded value.
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            Ax5.transform.rotation = ax5InitRotation;
            return;
        }

        // パースできたらパラメータを使ってロボットを動かす
        {
            // Only X of the local position changes: text "150" puts Ax1 at local x = 150 and keeps
            // y and z.
            Ax1.transform.localPosition = new Vector3(ax1, Ax1.transform.localPosition.y, Ax1.transform.localPosition.z);
            Ax2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(1f, 0f, 0f));
            // Ax3 is a child of Ax2, so subtracting ax2 cancels the parent's turn when their X
            // axes line up. With ax2 = 30 and ax3 = 10 the local angle is 70, and Ax2 plus Ax3
            // total 100, which is 90 + ax3.
            Ax3.transform.localRotation = Quaternion.AngleAxis(90f - ax2 + ax3, new Vector3(1f, 0f, 0f));
            Ax4.transform.localRotation = Quaternion.AngleAxis(ax4, new Vector3(1f, 0f, 0f));
            Ax5.transform.localRotation = Quaternion.AngleAxis(ax5, new Vector3(0f, -1f, 0f));
        }
    }	/* end of function Update */
}	//***** end of class Arm21Controller *****
