/*
 * Builds an arm model whose links all lie flat at Ax1's height over a Base centred on the origin,
 * sizing and placing named child transforms from RobotSelector values. Awake caches the pieces,
 * hooks CreateRobot to ReqRonotInfoUpdate and builds once. Each build resets parents and
 * rotations, places the pieces in world space, then chains them so that Ax1 carries the arm and
 * the tool is chained to Ax4.
 */
using UnityEngine;

public class CreateScalar4 : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseOffset;
    private float link1Length;
    private float link2Length;
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;
    private Transform ax1, ax2, ax3, ax4, bas, link1, link2, link3, toolXY, toolZ, point;

    void Awake()
    {
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        ax4 = transform.Find("Ax4").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;

        toolXY = transform.Find("Tool_XY").gameObject.transform;
        toolZ = transform.Find("Tool_Z").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        CreateRobot();
    }

    private void CreateRobot()
    {
        Initialize();

        baseOffset = robotSelector.BaseOffset;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        float armWidth = 30f;
        float jointHeight = 10f;

        //Jointの大きさの設定
        float prjHeight = jointHeight + 1f;
        float prjXZ = armWidth + 1f;
        ax1.GetChild(0).localScale = new Vector3(prjXZ, prjHeight / 2, prjXZ);
        ax2.GetChild(0).localScale = new Vector3(prjXZ, prjHeight / 2, prjXZ);
        ax3.GetChild(0).localScale = new Vector3(prjXZ, prjHeight / 2, prjXZ);
        ax4.GetChild(0).localScale = new Vector3(prjXZ, prjHeight / 2, prjXZ);

        //Baseの大きさの設定
        bas.localScale = new Vector3(armWidth * 1.5f, jointHeight + baseOffset * 2 + toolOffsetZ * 2, armWidth * 1.5f);

        //Linkの大きさ、位置情報を設定
        link1.localScale = new Vector3(armWidth, jointHeight, link1Length);
        link2.localScale = new Vector3(armWidth, jointHeight, link2Length);
        // Link3 is only a joint-sized block that marks Ax3; it does not represent a length.
        link3.localScale = new Vector3(armWidth, jointHeight, armWidth);
        
        //ツールの大きさを設定
        float toolX = Mathf.Abs(toolOffsetX) <= armWidth / 2 ? armWidth : (armWidth / 2) + Mathf.Abs(toolOffsetX);
        // The Z block's height is the offset's magnitude, or 1 when the offset is zero, so a
        // negative offset still gets a positive scale: -20 gives 20.
        float toolZroY = Mathf.Abs(toolOffsetZ) == 0 ? 1f : Mathf.Abs(toolOffsetZ);
        float toolY = Mathf.Abs(toolOffsetY) <= armWidth / 2 ? armWidth : (armWidth / 2) + Mathf.Abs(toolOffsetY);
        toolXY.localScale = new Vector3(toolX, 1f, toolY);
        toolZ.localScale = new Vector3(armWidth, toolZroY, armWidth);
        
        point.localScale = new Vector3(2f, 0f, 2f);

        //位置情報を決める
        bas.position = new Vector3(0f, 0f, 0f);
        // Base stays centred on the origin with a height of 10 + 2 × baseOffset + 2 × toolOffsetZ.
        // The arm plane sits half a joint height above baseOffset, with Ax2 at link1Length and Ax3
        // a further link2Length along +Z.
        ax1.position = new Vector3(0f, (jointHeight / 2) + baseOffset, 0);
        ax2.position = new Vector3(0f, ax1.position.y, ax1.position.z + link1Length);
        ax2.GetChild(0).position = new Vector3(0f, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0f, ax2.position.y, ax2.position.z + link2Length);
        ax4.position = new Vector3(0f, baseOffset + (prjHeight / 2), ax2.position.z + link2Length);

        link1.position = new Vector3(0f, ax1.position.y, ax1.position.z + link1.localScale.z / 2f);
        link2.position = new Vector3(0f, ax2.position.y, ax2.position.z + link2.localScale.z / 2f);
        link3.position = new Vector3(0f, ax3.position.y, ax3.position.z);

        // The same half-width rule as in sizing applies: past 15, the plate centre is pulled back
        // toward the arm by half its width.
        float toolXX = Mathf.Abs(toolOffsetX) <= armWidth / 2 ? link3.position.x : (link3.position.x + toolOffsetX) - toolXY.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);
        // With no Z offset, the plate centre sits half the Z block above baseOffset (50.5 for
        // baseOffset 50). Otherwise it sits at baseOffset - toolOffsetZ, moved 0.5 (half the
        // plate) in the offset's direction, so 20 gives 30.5 and -20 gives 69.5. The sign division
        // only runs for a non-zero offset.
        float toolYY = Mathf.Abs(toolOffsetZ) == 0 ? baseOffset + toolZroY / 2 : baseOffset - toolOffsetZ + toolXY.localScale.y / 2 * toolOffsetZ / Mathf.Abs(toolOffsetZ);
        float toolZZ = Mathf.Abs(toolOffsetY) <= armWidth / 2 ? link3.position.z : (link3.position.z + toolOffsetY) - toolXY.localScale.z / 2 * toolOffsetY / Mathf.Abs(toolOffsetY);
        
        toolXY.position = new Vector3(toolXX, toolYY, toolZZ);
        // The Z block centre is the plate centre moved half the block's height in the offset's
        // direction: 30.5 + 10 = 40.5 for 20, and 69.5 - 10 = 59.5 for -20. A zero offset leaves
        // it on the plate centre.
        float toolYYYY = toolOffsetZ != 0 ? (toolYY + (toolZroY / 2) * toolOffsetZ / Mathf.Abs(toolOffsetZ)) : toolYY;
        toolZ.position = new Vector3(link3.position.x, toolYYYY, link3.position.z);
        // The point sits at baseOffset - toolOffsetZ, which is half a plate height below the plate
        // centre for offset 20 and above it for -20.
        point.position = new Vector3(link3.position.x + toolOffsetX, baseOffset - toolOffsetZ, link3.position.z + toolOffsetY);

        //親子付をする
        point.SetParent(toolXY);
        // SetParent keeps world placement by default. Base is not chained, so it stays put when
        // Ax1, which carries every other piece, moves.
        toolXY.SetParent(toolZ);
        toolZ.SetParent(ax4);
        ax4.SetParent(link3);
        link3.SetParent(ax3);
        ax3.SetParent(ax2);
        link2.SetParent(ax2);
        ax2.SetParent(ax1);
        link1.SetParent(ax1);
    }

    //親子付を外し、回転角度を外で設定したものにする
    private void Initialize()
    {
        // This runs before every build so that CreateRobot's world placement starts from
        // unparented pieces with identity rotation, not from the previous pose.
        ax1.SetParent(this.transform);
        ax2.SetParent(this.transform);
        ax3.SetParent(this.transform);
        ax4.SetParent(this.transform);
        bas.SetParent(this.transform);
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        link3.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        point.SetParent(this.transform);

        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
    }
}
