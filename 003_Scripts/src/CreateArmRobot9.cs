/*
 * Builds a six-axis arm model on a long base slab from named child objects, using the dimensions
 * held by a RobotSelector. Awake caches the parts and hooks CreateRobot to the selector's update
 * request, so each request rebuilds the model. A build puts the parts back under this object with
 * zeroed rotations and places them in world space along a vertical column. It then chains them
 * from tool down to base, and finally shifts Ax2 to Ax4 by their offsets so the parts above each
 * joint move with it.
 */
using UnityEngine;

public class CreateArmRobot9 : MonoBehaviour
{
    public RobotSelector robotSelector;

    float baseHeight;
    float link1Length;
    float link2Length;
    float link3Length;
    float armDirOffset;
    float ax2Offset;
    float ax3Offset;
    float ax4Offset;
    float toolOffsetX;
    float toolOffsetY;
    float toolOffsetZ;

    Transform ax1, ax2, ax3, ax4, ax5, ax6;
    Transform bas, link1, link2, link3, toolXY, toolZ, point;
    Transform armDirOfs;

    // Use this for initialization
    void Awake()
    {
        // Each name must match a direct child. Ax1 to Ax4 also need a first child to act as the
        // joint block.
        ax1 = gameObject.transform.Find("Ax1").transform;
        ax2 = gameObject.transform.Find("Ax2").transform;
        ax3 = gameObject.transform.Find("Ax3").transform;
        ax4 = gameObject.transform.Find("Ax4").transform;
        ax5 = gameObject.transform.Find("Ax5").transform;
        ax6 = gameObject.transform.Find("Ax6").transform;
        bas = gameObject.transform.Find("Base").transform;
        link1 = gameObject.transform.Find("Link1").transform;
        link2 = gameObject.transform.Find("Link2").transform;
        link3 = gameObject.transform.Find("Link3").transform;
        toolXY = gameObject.transform.Find("Tool_XY").transform;
        toolZ = gameObject.transform.Find("Tool_Z").transform;
        point = gameObject.transform.Find("Point").transform;
        armDirOfs = gameObject.transform.Find("ArmDirOffset").transform;
        // Subscribing before the first build means each later request rebuilds the same parts.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }
    void CreateRobot()
    {
        Initialize();

        baseHeight = robotSelector.BaseHeight;

        link1Length = robotSelector.Link1Length;

        link2Length = robotSelector.Link2Length;

        link3Length = robotSelector.Link3Length;

        armDirOffset = robotSelector.ArmDirOffset1;

        ax2Offset = robotSelector.Ax2Offset;

        ax3Offset = robotSelector.Ax3Offset;

        ax4Offset = robotSelector.Ax4Offset;

        toolOffsetX = robotSelector.ToolOffsetX;

        toolOffsetY = robotSelector.ToolOffsetY;

        toolOffsetZ = robotSelector.ToolOffsetZ;

        float armWidth = 30f;
        float morgin = 1f;

        // With width 30 and margin 1 the joint blocks are 31 wide and ax1Height is 7.75. The Ax1
        // block is scaled to zero here, so it is not drawn.
        float ax1Height = (armWidth + morgin) / 4f;//基地を除いたベースの高さ
        ax1.GetChild(0).localScale = new Vector3(0, 0f, 0);//ax1の回転部
        ax2.GetChild(0).localScale = new Vector3((armWidth + morgin), (Mathf.Abs(ax2Offset) + (armWidth + morgin)) / 2F, (armWidth + morgin));//ax2の回転部
        ax3.GetChild(0).localScale = new Vector3((armWidth + morgin), (Mathf.Abs(ax3Offset) + (armWidth + morgin)) / 2F, (armWidth + morgin));//ax3の回転部
        ax4.GetChild(0).localScale = new Vector3((armWidth + morgin), (Mathf.Abs(ax4Offset) + (armWidth + morgin)) / 2F, (armWidth + morgin));//ax4の回転部
        // The base is 2000 long in X, and its height subtracts only 31 / 2 = 15.5. With baseHeight
        // 400 it is 384.5 tall, higher than Ax1's placement at 380.625.
        bas.localScale = new Vector3(2000f, baseHeight - ((armWidth + morgin) / 2f), armWidth * 1.5f);

        link1.localScale = new Vector3(armWidth, link1Length, armWidth);//アーム1
        link2.localScale = new Vector3(armWidth, link2Length, armWidth);//アーム2
        link3.localScale = new Vector3(armWidth, link3Length, armWidth);//アーム3

        // The marker is 31 wide and as deep as armDirOffset. It is placed later to run from z = 0
        // to z = armDirOffset.
        armDirOfs.localScale = new Vector3((armWidth + morgin), 0.5f, armDirOffset);//射出方向

        // Offsets within 15 keep a 30-wide plate, and larger ones widen it to 15 + |offset|: for
        // example, 40 gives 55.
        float tool_xZ = Mathf.Abs(toolOffsetY) <= armWidth / 2f ? armWidth : armWidth / 2f + Mathf.Abs(toolOffsetY);//aX6に取り付ける治具のスケール値を方向によって拡大したりしなかったりする
        float tool_y = 1f;
        float tool_x = Mathf.Abs(toolOffsetX) <= armWidth / 2f ? armWidth : armWidth / 2f + Mathf.Abs(toolOffsetX);//aX6に取り付ける治具のスケール値を方向によって拡大したりしなかったりする

        // A zero Z offset gets a thin 0.001 height. Zero X and Y offsets give the plate zero
        // width.
        toolZ.localScale = toolOffsetZ == 0f ? new Vector3(armWidth, 0.001f, armWidth) : new Vector3(armWidth, toolOffsetZ, armWidth);
        toolXY.localScale = toolOffsetX == 0f && toolOffsetY == 0f ? new Vector3(0, tool_y, 0) : new Vector3(tool_x, tool_y, tool_xZ);
        point.localScale = new Vector3(2f, 0f, 2f);

        // Centred at x = 985 with width 2000, the base spans x = -15 to 1985, starting at the
        // arm's edge and running along +X.
        bas.position = new Vector3(985, bas.localScale.y / 2F, 0);//ベース
        ax1.position = new Vector3(0, baseHeight - ((armWidth + morgin) + ax1Height) / 2f, 0);//ax1回転
        // The joints stack on Y: Ax2 at baseHeight, each following joint one link length higher,
        // and Ax6 level with Ax5.
        ax2.position = new Vector3(0, baseHeight, 0);//ax2回転
        // The block starts at -offset/2. After Ax2's shift by +offset below, it ends at +offset/2,
        // between the column and the joint.
        ax2.GetChild(0).position = new Vector3(ax2.position.x - ax2Offset / 2f, ax2.position.y, ax2.position.z);//ax2ズレ設定
        ax3.position = new Vector3(0, ax2.position.y + link1.localScale.y, 0);
        ax3.GetChild(0).position = new Vector3(ax3.position.x - ax3Offset / 2f, ax3.position.y, ax3.position.z);//ax3ズレ設定
        ax4.position = new Vector3(0, ax3.position.y + link2.localScale.y, 0);
        ax4.GetChild(0).position = new Vector3(ax4.position.x - ax4Offset / 2f, ax4.position.y, ax4.position.z);//ax4ズレ設定
        ax5.position = new Vector3(0, ax4.position.y + link3.localScale.y, 0);
        ax6.position = new Vector3(0, ax5.position.y, 0);

        link1.position = new Vector3(0, ax2.position.y + link1.localScale.y / 2f, 0);//アーム1位置
        link2.position = new Vector3(0, ax3.position.y + link2.localScale.y / 2f, 0);//アーム2位置
        link3.position = new Vector3(0, ax4.position.y + link3.localScale.y / 2f, 0);//アーム3位置

        // With Y offset 40 and width 55, the plate centre moves (55 - 30) / 2 = 12.5 away from the
        // column; the minus sign sends positive Y toward negative world Z, giving z = -12.5.
        float z_offset = Mathf.Abs(toolOffsetY) <= armWidth / 2f ? 0f : -(toolXY.localScale.z - armWidth) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2f;//aX6に取り付ける治具のセンター位置。方向によって数値が変わらない場合動かす
        float x_offset = Mathf.Abs(toolOffsetX) <= armWidth / 2f ? 0f : (toolXY.localScale.x - armWidth) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2f;//aX6に取り付ける治具のセンター位置。方向によって数値が変わらない場合動かす

        toolZ.position = new Vector3(ax6.position.x, ax6.position.y + toolOffsetZ / 2f, ax6.position.z);//z軸の治具
        // The plate's top is at ax6.y + toolOffsetZ, and the point sits on it at (toolOffsetX,
        // -toolOffsetY).
        toolXY.position = new Vector3(x_offset, ax6.position.y + toolOffsetZ - tool_y / 2f, z_offset);//x,y軸の治具のセンター位置

        float y1 = toolOffsetY == 0 ? 0 : -toolOffsetY;
        float x1 = toolOffsetX == 0 ? 0 : toolOffsetX;
        point.position = new Vector3(x1, toolXY.position.y + toolXY.localScale.y / 2f, y1);//射出口の座標位置

        armDirOfs.position = new Vector3(0, ax1.position.y + ax1Height, armDirOfs.localScale.z / 2f);//射出方向Objの実際の座標位置

        // World positions are kept through SetParent by default, so nesting does not move anything
        // until the shifts below.
        point.SetParent(toolXY);//point→tool.xy.
        toolXY.SetParent(toolZ);//tool.xy→tool.z
        toolZ.SetParent(ax6);//tool.z→ax6
        ax6.SetParent(ax5);//ax6→ax5
        ax5.SetParent(ax4);//ax5→ax4
        link3.SetParent(ax4);//link3→ax4
        ax4.SetParent(ax3);//ax4→ax3
        link2.SetParent(ax3);//link2→ax3
        ax3.SetParent(ax2);//ax3→ax2
        link1.SetParent(ax2);//link1→ax2
        ax2.SetParent(ax1);//ax2→ax1
        armDirOfs.SetParent(ax1);//射出方向→ax1

        // Each shift carries every part nested above it, so Ax4 ends at x = ax2Offset + ax3Offset
        // + ax4Offset. Ax2 also moves forward by armDirOffset.
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset);//ax2の位置を実際の高さのオフセット値の位置に設定
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);//ax3の位置を実際の高さのオフセット値の位置に設定
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);//ax4の位置を実際の高さのオフセット値の位置に設定
    }

    void Initialize()
    {
        // Every part is returned to this object with identity world rotation, so a rebuild does
        // not inherit earlier joint angles or nesting.
        ax1.SetParent(gameObject.transform);
        ax2.SetParent(gameObject.transform);
        ax3.SetParent(gameObject.transform);
        ax4.SetParent(gameObject.transform);
        ax5.SetParent(gameObject.transform);
        ax6.SetParent(gameObject.transform);
        bas.SetParent(gameObject.transform);
        link1.SetParent(gameObject.transform);
        link2.SetParent(gameObject.transform);
        link3.SetParent(gameObject.transform);
        toolXY.SetParent(gameObject.transform);
        toolZ.SetParent(gameObject.transform);
        point.SetParent(gameObject.transform);
        armDirOfs.SetParent(gameObject.transform);
        ax1.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        ax2.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        ax3.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        ax4.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        ax5.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        ax6.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        bas.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        link1.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        link2.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        link3.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        toolXY.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        toolZ.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        point.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
        armDirOfs.gameObject.transform.rotation = Quaternion.identity;//rotationをリセット
    }




}
