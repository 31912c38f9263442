/*
 * Builds a simple block model of a three-axis arm from the dimensions in robotSelector, and
 * rebuilds it each time robotSelector raises ReqRonotInfoUpdate. A rebuild first makes every part
 * a direct child of this object with identity rotation. It then sets each scale and world position
 * along +Z. Only then does it nest the parts as Ax1 → Ax2 → Ax3 → Link4 → ToolZ → Tool → Point,
 * the chain that ScalarController9 looks up and rotates.
 */
using UnityEngine;

// ロボットキネマティクスのデータから、mold estimator legacyのロボット形状を表示する
public class CreateScalar9 : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseHeight;
    private float link1Length;
    private float link2Length;
    private float link3Length;

    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;

    private Transform ax1;
    private Transform ax2;
    private Transform ax3;
    private Transform bas;
    private Transform link1;
    private Transform link2;
    private Transform link3;
    private Transform link4;
    private Transform toolZ;
    private Transform tool;
    private Transform point;

    /// <summary>
    /// Transform.Find does not search below direct children, so all eleven parts must sit directly
    /// under this object when Awake runs, before the first rebuild nests them.
    /// </summary>
    void Awake()
    {
        // オブジェクト参照
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        link4 = transform.Find("Link4").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        tool = transform.Find("Tool").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        // スケールシステムを反映する
        CreateRobot();
    }

    /// <summary>
    /// Sizing and placing happen while the parts are still siblings, so no parent scale or rotation
    /// distorts them.
    /// </summary>
    private void CreateRobot()
    {
        // 初期化
        Initialize();

        // econtrollerのデータからロボット見た目のデータ生成
        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;

        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;


        // グローバル定数の定義
        float W = 30f; // ロボットの幅
        float H = 10f; // ロボットの高さ(orthogonalViewで使われる)

        // Plane(Cylinder?)のスケール
        float Ax1Ax2D = W + 1;
        // Axis parts are one unit wider than the arm (31), and their Y scale is half of H + 1,
        // which gives 5.5.
        float Ax1Ax2H = H + 1;
        ax1.GetChild(0).localScale = new Vector3(Ax1Ax2D, Ax1Ax2H / 2f, Ax1Ax2D);
        ax2.GetChild(0).localScale = new Vector3(Ax1Ax2D, Ax1Ax2H / 2f, Ax1Ax2D);
        ax3.GetChild(0).localScale = new Vector3(Ax1Ax2D, Ax1Ax2H / 2f, Ax1Ax2D);

        // base
        bas.localScale = new Vector3(W * 1.5f, baseHeight, W * 1.5f);

        // link
        link1.localScale = new Vector3(W, H, link1Length);
        link2.localScale = new Vector3(W, H, link2Length);
        link3.localScale = new Vector3(W, H, link3Length);
        link4.localScale = new Vector3(W, H, W);

        // toolの要素
        // X軸方向のオフセット値が0或いはオフセット値がロボットの幅(スケール)の半分より小さい時,Toolのスケールは小さめ指定する
        float defaultWidth = Mathf.Abs(toolOffsetX) <= W / 2 ? W : W / 2 + Mathf.Abs(toolOffsetX);
        // An offset within half the width (15) keeps the width at 30; a larger one widens the tool
        // to 15 + |offset|, so an X offset of 40 gives 55. A Z offset of 0 gives a height of 1.
        float defaultHeight = Mathf.Abs(toolOffsetZ) == 0 ? 1 : Mathf.Abs(toolOffsetZ);
        float defaultDepth = Mathf.Abs(toolOffsetY) <= W / 2 ? W : W / 2 + Mathf.Abs(toolOffsetY);

        toolZ.localScale = new Vector3(W, defaultHeight, W);
        tool.localScale = new Vector3(defaultWidth, 1, defaultDepth);

        // point
        point.localScale = new Vector3(2, 0, 2);

        // 親子関係を無視した絶対位置で配置する
        // base
        bas.position = new Vector3(0, 0, 0);

        // ax1, ax2, ax3
        ax1.position = new Vector3(0, (H / 2) + baseHeight, 0);
        // Ax1 sits H/2 above baseHeight, and each later axis is one link length further along +Z,
        // so a link1Length of 200 puts Ax2 at z 200.
        ax2.position = new Vector3(0, ax1.position.y, ax1.position.z + link1Length);
        // Zeroes the local offset of ax2's first child, so that it sits exactly on the Ax2 pivot.
        ax2.GetChild(0).position = new Vector3(ax2.position.x, ax2.position.y, ax2.position.z);// Importantです
        ax3.position = new Vector3(0, ax2.position.y, ax2.position.z + link2Length);

        // link
        link1.position = new Vector3(0, ax1.position.y, ax1.position.z + link1.localScale.z / 2);
        // Each link is centred half its length past its axis, so it spans exactly from one axis to
        // the next.
        link2.position = new Vector3(0, ax2.position.y, ax2.position.z + link2.localScale.z / 2);
        link3.position = new Vector3(0, ax3.position.y, ax3.position.z + link3.localScale.z / 2);
        link4.position = new Vector3(0, ax3.position.y, ax3.position.z + link3Length);

        // tool
        // オフセット値が正負どちらかによって、Toolのスケールのの位置も替える必要がある
        float toolX = Mathf.Abs(toolOffsetX) <= W / 2 ? link4.position.x : link4.position.x + toolOffsetX - (tool.localScale.x / 2) * toolOffsetX / Mathf.Abs(toolOffsetX);
        // Past half the width, the tool is pulled back toward the arm by half its width, on the
        // side given by the offset's sign. An X offset of 40 with width 55 centres it at 12.5, so
        // it spans -15 to 40 from link4. With a Z offset of 0, toolY is baseHeight + 0.5.
        float toolY = Mathf.Abs(toolOffsetZ) == 0 ? baseHeight + (defaultHeight / 2) : baseHeight - toolOffsetZ + (tool.localScale.y / 2) * toolOffsetZ / Mathf.Abs(toolOffsetZ);
        float toolPosZ = Mathf.Abs(toolOffsetY) <= W / 2 ? link4.position.z : link4.position.z + toolOffsetY - (tool.localScale.z / 2) * toolOffsetY / Mathf.Abs(toolOffsetY);

        this.toolZ.position = new Vector3(link4.position.x, toolY, link4.position.z);
        // Lines up the bottom of tool with the bottom of toolZ: with toolZ height h, the tool's
        // centre sits at toolY - (h - 1) / 2.
        tool.position = new Vector3(toolX, toolY + ((-this.toolZ.localScale.y + tool.localScale.y) / 2), toolPosZ);

        // point
        point.position = new Vector3(link4.position.x + toolOffsetX, tool.position.y - tool.localScale.y / 2, link4.position.z + toolOffsetY);

        // 親子関係で配置場所を共有する
        // ロボットの各部品標準は一般的な軸指定を適用する
        // 親子関係の設定
        point.SetParent(tool);
        // SetParent keeps world pose and scale, so the layout above survives and local scales are
        // recomputed against the scaled parents. Turning Ax1 then carries every later part along,
        // including Point at the offset tip on the tool's bottom face.
        tool.SetParent(this.toolZ);
        this.toolZ.SetParent(link4);
        link4.SetParent(ax3);  // tcp
        link3.SetParent(ax3);  // ax3
        ax3.SetParent(ax2);
        link2.SetParent(ax2);  // ax2
        ax2.SetParent(ax1);
        link1.SetParent(ax1);  // ax1
    }

    /// <summary>
    /// Undoes the previous nesting and any axis angles set by ScalarController9, so new scales are
    /// not multiplied by old parent scales.
    /// </summary>
    private void Initialize()
    {
        // Axis
        ax1.SetParent(transform);
        ax2.SetParent(transform);
        ax3.SetParent(transform);

        // Base
        bas.SetParent(transform);

        // Link
        link1.SetParent(transform);
        link2.SetParent(transform);
        link3.SetParent(transform);
        link4.SetParent(transform);

        // ToolZ
        toolZ.SetParent(transform);

        // Tool
        tool.SetParent(transform);

        // Point
        point.SetParent(transform);

        // 回転の初期化
        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;

        bas.transform.rotation = Quaternion.identity;

        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        link4.transform.rotation = Quaternion.identity;

        toolZ.transform.rotation = Quaternion.identity;
        tool.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
    }
}
