/*
 * Builds a robot-arm model out of named child objects and rebuilds it whenever the selected
 * robot's data changes. Awake finds the children once, subscribes CreateRobot to the selector's
 * update event and then runs it once. CreateRobot reads the tool offsets from the selector and
 * sizes the tool pieces. It then nests the joints and links into a chain under Ax1 and places the
 * tool bar and tip point under Ax5.
 */
using UnityEngine;

/*
*　horizontalは連結主体の関節
*　verticalはアームに従う関節
*　　　
*　　　　|_ _ _vertical  
*　　　　　　| 
*　horizontal     
*　　A ______
*　    |  l1  |
*　    \ _ _
*　　 |  l2  |
*　　 \ _    
*　　　 |
*　　 \ _
*　　|  l3  |
*　　 \ _
*     　|
*　     \ _
*　　　　  |
* 　　
*    
*    | _先端
*    原点　 
*　　 |
*       　horizontal 法線ベクトル
*
*　　　○

・各リンク定義
	l1(r)	= link 1/r
	l2(r)	= link 2/r
	l3(r)	= link 3/r
・各関節定義
	基底			= axis 1/rev
	第二関節極方向	= axis 2/rev
	第三関節極方向	= axis 3/rev
	第四関節極方向	= axis 4/rev
	第四関節アーム直交	= axis 5/rev
* 各アーム直交		= arm direction offset/deg
・先端幅
	x	= x offset/mm
	y	= y offset/mm
	z	= z offset/mm


*/

/// <summary>
/// Create robot CADModel
/// </summary>
public class CreateOvArmCADRobot : MonoBehaviour
{
	/// <summary>
	/// Must be set in the inspector, because Awake uses it to subscribe and CreateRobot reads the
	/// tool offsets from it.
	/// </summary>
	[SerializeField]
	public RobotSelector robotSelector;
	private float baseHeight;
	private float link1Length;
	private float link2Length;
	private float link3Length;
	private float armDirOffset;
	private float ax2Offset;
	private float ax3Offset;
	private float ax4Offset;
	private float toolOffsetX;
	private float toolOffsetY;
	private float toolOffsetZ;
	private Transform ax1;
	private Transform ax2;
	private Transform ax3;
	private Transform ax4;
	private Transform ax5;
	private Transform link1_1;
	private Transform link1_2;
	private Transform link2_1;
	private Transform link3_1;
	private Transform toolXY;
	private Transform toolZ;
	private Transform point;
	private Transform linkPlate;

	void Awake()
	{
		// transform.Find searches only direct children by name, so a missing child gives null and
		// the .gameObject call then throws.
		ax1 = transform.Find("Ax1").gameObject.transform;
		ax2 = transform.Find("Ax2").gameObject.transform;
		ax3 = transform.Find("Ax3").gameObject.transform;
		ax4 = transform.Find("Ax4").gameObject.transform;
		ax5 = transform.Find("Ax5").gameObject.transform;
		link1_1 = transform.Find("Link1.1").gameObject.transform;
		link1_2 = transform.Find("Link1.2").gameObject.transform;
		link2_1 = transform.Find("Link2.1").gameObject.transform;
		link3_1 = transform.Find("Link3.1").gameObject.transform;
		linkPlate = transform.Find("LinkPlate").gameObject.transform;
		toolXY = transform.Find("ToolXY").gameObject.transform;
		toolZ = transform.Find("ToolZ").gameObject.transform;
		point = transform.Find("Point").gameObject.transform;


		// After this subscription, each later robot-info update rebuilds the model with the new
		// offsets.
		robotSelector.ReqRonotInfoUpdate += CreateRobot;
		CreateRobot();
	}

	void CreateRobot()
	{
		Initialize();
		toolOffsetX = robotSelector.ToolOffsetX;
		toolOffsetY = robotSelector.ToolOffsetY;
		toolOffsetZ = robotSelector.ToolOffsetZ;



		float armSize = 10;//toolサイズ
		// A zero Z offset becomes 0.001 so the block keeps a tiny height; an offset of -30 gives a
		// height of 30.
		float toolZ_ScaleY = toolOffsetZ == 0 ? 0.001f : Mathf.Abs(toolOffsetZ);
		toolZ.localScale = new Vector3(armSize, toolZ_ScaleY, armSize);

		// A nonzero offset adds half the arm width, so an offset of 40 gives 45; a zero offset
		// gives 10.
		float toolXY_ScaleX = toolOffsetX == 0 ? armSize : Mathf.Abs(toolOffsetX) + armSize / 2;
		float toolXY_ScaleY = toolOffsetY == 0 ? armSize : Mathf.Abs(toolOffsetY) + armSize / 2;
		toolXY.localScale = new Vector3(toolXY_ScaleX, 0.001f, toolXY_ScaleY);

		point.localScale = new Vector3(2, 0, 2);



		// Ax1 to Ax5 form a chain, so turning one joint moves every joint below it. The tool parts
		// sit under Ax5 to follow the last joint.
		ax5.SetParent(ax4);
		ax4.SetParent(ax3);
		ax3.SetParent(ax2);
		ax2.SetParent(ax1);
		link1_1.SetParent(ax1);
		link1_2.SetParent(link1_1);
		link3_1.SetParent(ax1);
		linkPlate.SetParent(ax1);
		link2_1.SetParent(linkPlate);
		toolXY.SetParent(ax5);
		toolZ.SetParent(ax5);

		// A positive Z offset puts the block below the joint. With an offset of 30 this gives -30,
		// so the block is centred at -15 and the bar sits at -30.
		float toolZ_PositionY = toolOffsetZ == 0 ? 0 : -toolZ_ScaleY * (toolOffsetZ / Mathf.Abs(toolOffsetZ));
		toolZ.localPosition = new Vector3(0, toolZ_PositionY / 2, 0);
		// This keeps one end of the bar over the axis. A scale of 45 gives 22.5 - 5 = 17.5, taking
		// the sign of the offset.
		float toolXY_PositionX = toolOffsetX == 0 ? 0 : (toolXY.localScale.x / 2 - armSize / 2) * (toolOffsetX / Mathf.Abs(toolOffsetX));
		float toolXY_PositionZ = toolOffsetY == 0 ? 0 : (toolXY.localScale.z / 2 - armSize / 2) * (toolOffsetY / Mathf.Abs(toolOffsetY));
		toolXY.localPosition = new Vector3(toolXY_PositionX, toolZ_PositionY, toolXY_PositionZ);//座標

		point.SetParent(ax5);
		// Maps the tool offsets onto the model axes: X stays X, Z is negated onto Y, and Y goes
		// onto Z.
		point.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);//座標
	}

	void Initialize()
	{
	}

}
