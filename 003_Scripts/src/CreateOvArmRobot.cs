/*
 * Builds the visible geometry of an articulated six-axis robot from dimensions read off a
 * RobotSelector, and rebuilds it each time the selector raises its update event. Awake looks up
 * the named parts once, subscribes CreateRobot and runs it. CreateRobot calls Initialize to
 * flatten the hierarchy and reset rotations, then sizes every part and places it in world space:
 * axes stack upward along Y and the last link runs forward along Z. It then nests the parts so
 * that rotating an axis carries everything after it, and applies the axis offsets last so they
 * move the nested parts too.
 */
using UnityEngine;

// 多関節型

public class CreateOvArmRobot : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Awake, which reads its dimensions and subscribes to its event
    /// straight away.
    /// </summary>
    public RobotSelector robotSelector;
    /// <summary>
    /// Copies of the selector's dimensions, refreshed at the start of every CreateRobot call and
    /// used for both scale and position.
    /// </summary>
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

    // ロボットの各パーツ
    private Transform ax1;
    private Transform ax2;
    private Transform ax3;
    private Transform ax4;
    private Transform ax5;
    private Transform ax6;
    private Transform bas;
    private Transform link1;
    private Transform link2;
    private Transform link3;
    private Transform armDirOfs;
    private Transform tool;
    private Transform point;


    // 大きさ
    private const float linkSize = 30f;
    private const float axSize = 31f;
    private const float ax1Height = 7f + 0.75f;


    private void Awake() {
        // 各パーツの取得
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        ax4 = transform.Find("Ax4").gameObject.transform;
        ax5 = transform.Find("Ax5").gameObject.transform;
        ax6 = transform.Find("Ax6").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        armDirOfs = transform.Find("ArmDirOfs").gameObject.transform;
        tool = transform.Find("Tool").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        // ロボットの仕様更新通知を登録
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    // ロボットの寸法から表示に使用するパーツの大きさと位置を算出
    private void CreateRobot() {
        Initialize();
        // ロボットの寸法と大きさと位置を設定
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
        // Only the first child of each axis is scaled, so the axis transform keeps unit scale and
        // does not stretch the parts later nested under it.
        ax1.GetChild(0).localScale = new Vector3(46.5f, ax1Height, 46.5f);
        // Axis body grows with the absolute offset, e.g. ax2Offset = -40 gives Y scale (40 + 31) /
        // 2 = 35.5.
        ax2.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax2Offset) + axSize) / 2f, axSize);
        ax3.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax3Offset) + axSize) / 2f, axSize);
        ax4.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax4Offset) + axSize) / 2f, axSize);
        ax5.GetChild(0).localScale = new Vector3(axSize, 31f / 2, axSize);
        // Base height leaves room for Ax1 on top, e.g. baseHeight 200 gives a 180.625 tall base
        // centred at 90.3125, with Ax1 placed at 180.625.
        bas.localScale = new Vector3(45f, baseHeight - 19.375f, 45f);
        link1.localScale = new Vector3(linkSize, link1Length, linkSize);
        link2.localScale = new Vector3(linkSize, link2Length, linkSize);
        // Includes toolOffsetZ so the link reaches Ax6, which sits at Z = link3Length +
        // toolOffsetZ.
        link3.localScale = new Vector3(linkSize, link3Length + toolOffsetZ, linkSize);
        armDirOfs.localScale = new Vector3(linkSize, armDirOffset, linkSize);
        // Offsets within ±15 keep the default width 30; larger ones use 15 + |offset|, e.g.
        // toolOffsetY = 40 gives 55.
        float toolScaleY = Mathf.Abs(toolOffsetY) <= 15 ? linkSize : 15 + Mathf.Abs(toolOffsetY);
        float toolScaleZ = 1f;
        float toolScaleX = Mathf.Abs(toolOffsetX) <= 15 ? linkSize : 15 + Mathf.Abs(toolOffsetX);
        // With no X or Y offset the plate gets zero X and Y scale and is not visible; its Z
        // thickness is always 1.
        tool.localScale = (toolOffsetX == 0 && toolOffsetY == 0) ? new Vector3(0, 0, toolScaleZ) : new Vector3(toolScaleX, toolScaleY, toolScaleZ);
        point.localScale = new Vector3(2, 0, 2);

        // ロボットの寸法から各パーツの位置情報を設定
        bas.position = new Vector3(0, bas.localScale.y / 2f, 0);
        ax1.position = new Vector3(0, baseHeight - 19.375f, 0);
        ax2.position = new Vector3(0, baseHeight, 0);
        // The body is shifted by half the offset the opposite way, so once the axis itself moves
        // by +offset after parenting, the body ends up centred halfway between the original and
        // the offset position.
        ax2.GetChild(0).position = new Vector3(ax2.position.x - ax2Offset / 2f, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0, ax2.position.y + link1Length, 0);
        ax3.GetChild(0).position = new Vector3(ax3.position.x - ax3Offset / 2f, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(0, ax3.position.y + link2Length, 0);
        ax4.GetChild(0).position = new Vector3(ax4.position.x - ax4Offset / 2f, ax4.position.y, ax4.position.z);
        ax5.position = new Vector3(0, ax4.position.y + armDirOffset, 0);
        ax5.GetChild(0).position = new Vector3(ax5.position.x - ax4Offset / 2f, ax5.position.y, ax5.position.z);
        // Ax6 stays at Ax5's height but moves forward along Z, because Link3 is laid along Z by
        // Initialize.
        ax6.position = new Vector3(0, ax5.position.y, link3Length + toolOffsetZ);
        link1.position = new Vector3(0, ax2.position.y + link1.localScale.y / 2f, 0);
        link2.position = new Vector3(0, ax3.position.y + link2.localScale.y / 2f, 0);
        armDirOfs.position = new Vector3(0, ax4.position.y + armDirOffset / 2, 0);
        link3.position = new Vector3(0, ax5.position.y, (link3Length + toolOffsetZ) / 2);
        // Shift is the sign of the offset times half the extra width, e.g. toolOffsetY = -40:
        // scale 55, toolY = (55 - 30) * -1 / 2 = -12.5, so the plate's far edge lands at -40.
        float toolY = Mathf.Abs(toolOffsetY) <= 15 ? 0 : (tool.localScale.y - linkSize) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2;
        float toolX = Mathf.Abs(toolOffsetX) <= 15 ? 0 : (tool.localScale.x - linkSize) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2;
        tool.position = new Vector3(toolX, ax6.position.y + toolY, ax6.position.z - toolScaleZ / 2f);
        float pointY = toolOffsetY == 0 ? 0 : toolOffsetY;
        float pointX = toolOffsetX == 0 ? 0 : toolOffsetX;
        // The point sits on the tool plate's front face, which is at ax6's Z, moved by the tool
        // offsets in X and Y.
        point.position = new Vector3(ax6.position.x + pointX, ax6.position.y + pointY, tool.position.z + tool.localScale.z/2f);

        // 親子関係を設定
        point.SetParent(tool);
        tool.SetParent(ax6);
        ax6.SetParent(ax5);
        link3.SetParent(ax5);
        ax5.SetParent(ax4);
        armDirOfs.SetParent(ax4);
        ax4.SetParent(ax3);
        link2.SetParent(ax3);
        ax3.SetParent(ax2);
        link1.SetParent(ax2);
        ax2.SetParent(ax1);

        // 各軸のオフセットを反映
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);
    }

    // 角度を初期化(回転していない状態にする)
    private void Initialize() {
        // モデルから初期化
        ax1.SetParent(transform);
        // Detaches every part back to a direct child of this object, undoing the previous chain so
        // a rebuild starts from fresh world positions.
        ax2.SetParent(transform);
        ax3.SetParent(transform);
        ax4.SetParent(transform);
        ax5.SetParent(transform);
        ax6.SetParent(transform);
        bas.SetParent(transform);
        link1.SetParent(transform);
        link2.SetParent(transform);
        link3.SetParent(transform);
        armDirOfs.SetParent(transform);
        tool.SetParent(transform);
        point.SetParent(transform);

        // Rotations are reset in world space; Link3 and the point are turned 90° about X so their
        // Y-scale length lies along Z.
        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        ax5.transform.rotation = Quaternion.identity;
        ax6.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.Euler(90, 0, 0);
        armDirOfs.transform.rotation = Quaternion.identity;
        tool.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.Euler(90, 0, 0);
    }
}
