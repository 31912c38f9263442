/*
 * Drives a three-input model. Start resolves the nested Ax1 to Ax6 chain with its link and tool
 * objects, measures distances and stores the starting world rotations of Ax1 to Ax4. Update turns
 * the three text fields into joint angles each frame. If any field fails to parse, Ax1 to Ax4 go
 * back to the stored rotations; Update never moves Ax5 or Ax6.
 */
using UnityEngine;
using UnityEngine.UI;

/**
* @file	Arm3Controller.cs
* @brief	Arm3のロボットの角度を制御するスクリプト
*/
public class Arm3Controller : MonoBehaviour
{
    public InputField Ax1Input;   //軸1の角度を入力する
	
    public InputField Ax2Input;	//軸2の角度を入力する
    public InputField Ax3Input;	//軸3の角度を入力する

	private GameObject Arm1;	//アーム1のゲームオブジェクトを格納する
	private GameObject Arm2;	//アーム2のゲームオブジェクトを格納する
	private GameObject Arm3;	//アーム3のゲームオブジェクトを格納する
	private GameObject Tool;	//ツールのゲームオブジェクトを格納する
	
    private GameObject Ax1; //ベースのオブジェクト
    private GameObject Ax2; //アーム1のオブジェクト
    private GameObject Ax3; //アーム2のオブジェクト
    private GameObject Ax4; //アーム3のオブジェクト
    private GameObject Ax5;
    private GameObject Ax6; //ツールのオブジェクト

    private double l1;//アーム１の長さ
    private double l2;//アーム２の長さ
    private double l3;//アーム３の長さ
    private double a1;//アーム１と２のずれ
    private double j1;//アーム１の可動軸との差
    private double j2;//アーム２の可動軸との差
    private double j3;//アーム３の可動軸との差
    private double toolOffset;//ツールのオフセット
    private double zOffset;//z軸高さ

    private Quaternion ax1InitRotation;
    private Quaternion ax2InitRotation;
    private Quaternion ax3InitRotation;
    private Quaternion ax4InitRotation;

    /// <summary>
    /// ゲームオブジェクトの格納
    /// </summary>
    void Start()
	{
        // ゲームオブジェクトの格納
        Ax1 = transform.Find("Ax1").gameObject;
        // Lookups follow the nesting: Ax2 must sit under Ax1, Ax3 under Ax2 and so on. Link3 is
        // searched under Ax5 rather than Ax4, and Tool under Ax6.
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;
        Ax6 = Ax5.transform.Find("Ax6").gameObject;
        Arm1 = Ax2.transform.Find("Link1").gameObject;
		Arm2 = Ax3.transform.Find("Link2").gameObject;
		Arm3 = Ax5.transform.Find("Link3").gameObject;
		Tool = Ax6.transform.Find("Tool").gameObject;
		
		// 長さ = 関節の間隔
		a1 = Ax2.transform.position.z - Ax1.transform.position.x;  
        l1 = Ax3.transform.position.y - Ax2.transform.position.y;
		l2 = Ax4.transform.position.y - Ax3.transform.position.y;
        l3 = Arm3.transform.lossyScale.y / 2f + Arm3.transform.position.y - Ax4.transform.position.y;

		//軸のアームの長さ				
		j1 = Arm1.transform.position.x;
		j2 = Arm2.transform.position.x - Arm1.transform.position.x;
		j3 = Arm3.transform.position.x - Arm2.transform.position.x;

		//ツールオフセット位置
		toolOffset = Tool.transform.lossyScale.z;

		//Z軸方向の高さ
		zOffset = Ax2.transform.position.y;

        // These world rotations are the pose the reset branch of Update restores.
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;

	}	/* end of function Start */

    /// <summary>
    /// ロボットの各関節を動かす
    /// </summary>
    void Update()
	{
		//Inputの文字列をfloatに変えて格納する

		float ax1, ax2, ax3;

		// 入力値のパース失敗時は初期姿勢に戻す
		if (!float.TryParse(Ax1Input.text, out ax1) || !float.TryParse(Ax2Input.text, out ax2)
            || !float.TryParse(Ax3Input.text, out ax3))
		{
			// ロボットのパラメータに変更がされていない時は、ロボットを初期姿勢にする
			Ax1.transform.rotation = ax1InitRotation;
			// Rotations are restored from parent to child, so each child's own assignment
			// overrides the turn it inherited from the line before.
			Ax2.transform.rotation = ax2InitRotation;
			Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            return;
		}

		// パースできたらパラメータを使ってロボットを動かす
		{
			// Ax1 turns about its local Y; the other three joints turn about X.
			Ax1.transform.localRotation = Quaternion.AngleAxis(ax1, new Vector3(0f, 1f, 0f));
			Ax2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(1f, 0f, 0f));
			// Subtracting ax2 cancels the parent Ax2's turn when their X axes line up. With ax2 =
			// 30 and ax3 = 10 the local angle is 70, so Ax2 plus Ax3 total 100.
			Ax3.transform.localRotation = Quaternion.AngleAxis(90f - ax2 + ax3, new Vector3(1f, 0f, 0f));
            // Ax4 turns by -ax3, undoing Ax3's input. With aligned X axes, Ax2 to Ax4 always sum
            // to 90: for 30 and 10 that is 30 + 70 - 10.
            Ax4.transform.localRotation = Quaternion.AngleAxis(-ax3, new Vector3(1f, 0f, 0f));
        }
    }	/* end of function Update */


}	//***** end of class Arm3Controller *****
