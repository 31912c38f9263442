/*
 * Builds an adjustable-size visual model of a six-joint arm from the dimensions held by
 * robotSelector, and rebuilds it whenever that selector raises its update event. Empty pivots P0
 * to P6 form a parent chain, each offset from the one before by a link length or offset. The
 * visible blocks (joints, links, plates, tool pieces and tool-axis markers) are scaled from those
 * dimensions and hung under the pivot they move with. Every build first flattens all parts back
 * under this object with no rotation, then sets scales, parents and local positions in an order
 * the later steps depend on.
 */
using UnityEngine;

public class CreateArmRobot14 : MonoBehaviour
{
    /// <summary>
    /// Supplies every dimension read by CreateRobot and the ReqRonotInfoUpdate event that triggers
    /// rebuilds; it is dereferenced in Awake, so it must be assigned by then.
    /// </summary>
    public RobotSelector robotSelector;
    /// <summary>
    /// These are copied from robotSelector at the start of each CreateRobot call and read only
    /// during that build.
    /// </summary>
    private float baseHeight;
    private float link1Length;
    private float link2Length;
    private float link3Length;
    private float link4Length;
    private float armDirOffset1;
    private float ax2Offset;
    private float ax3Offset;
    private float ax4Offset;
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;

    // 各部品
    private Transform p0;
    /// <summary>
    /// CreateRobot nests P1 to P6 as a chain under P0, and every visible piece except Base is hung
    /// under one of these pivots or the TCP pivot, so it follows that pivot's rotation.
    /// </summary>
    private Transform p1;
    private Transform p2;
    private Transform p3;
    private Transform p4;
    private Transform p5;
    private Transform p6;
    private Transform p_tcpAllow;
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
    private Transform link4;
    private Transform linkOfs1;
    private Transform rzPlate;
    private Transform toolXY;
    private Transform toolZ;
    private Transform point;
    private Transform toolCX1;
    private Transform toolCX2;
    private Transform toolCY1;
    private Transform toolCY2;
    private Transform toolCZ1;
    private Transform toolCZ2;

    void Awake()
    {
        // transform.Find with a plain name searches only direct children, so every part must sit
        // directly under this object when Awake runs; a missing name makes the .gameObject access
        // throw.
        p0 = transform.Find("P0").gameObject.transform;
        p1 = transform.Find("P1").gameObject.transform;
        p2 = transform.Find("P2").gameObject.transform;
        p3 = transform.Find("P3").gameObject.transform;
        p4 = transform.Find("P4").gameObject.transform;
        p5 = transform.Find("P5").gameObject.transform;
        p6 = transform.Find("P6").gameObject.transform;
        p_tcpAllow = transform.Find("P_TCPAllow").gameObject.transform;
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
        link4 = transform.Find("Link4").gameObject.transform;
        linkOfs1 = transform.Find("LinkOfs1").gameObject.transform;
        rzPlate = transform.Find("RzPlate").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        toolCX1 = transform.Find("ToolCoX1").gameObject.transform;
        toolCX2 = transform.Find("ToolCoX2").gameObject.transform;
        toolCY1 = transform.Find("ToolCoY1").gameObject.transform;
        toolCY2 = transform.Find("ToolCoY2").gameObject.transform;
        toolCZ1 = transform.Find("ToolCoZ1").gameObject.transform;
        toolCZ2 = transform.Find("ToolCoZ2").gameObject.transform;

        // Each update event from the selector reruns the full build with the current dimensions;
        // the direct call below builds once at startup.
        this.robotSelector.ReqRonotInfoUpdate += () =>
        {
            CreateRobot();
        };
        CreateRobot();
    }

    private void CreateRobot()
    {
        // This must come first: it undoes the previous build's nesting and rotations. Otherwise
        // the relative Rotate calls below would stack another 90 degrees on each rebuild, and
        // SetParent would nest pieces under stale pivots.
        Initialize();
        baseHeight = this.robotSelector.BaseHeight;
        link1Length = this.robotSelector.Link1Length;
        link2Length = this.robotSelector.Link2Length;
        link3Length = this.robotSelector.ExtendOfs1; //座標逆
        // link4Length is the run from P5 to P6, which is laid along Z further down.
        link4Length = this.robotSelector.Link3Length;
        armDirOffset1 = this.robotSelector.ArmDirOffset1;
        ax2Offset = this.robotSelector.Ax2Offset;
        ax3Offset = this.robotSelector.Ax3Offset;
        ax4Offset = this.robotSelector.Ax4Offset;
        toolOffsetX = this.robotSelector.ToolOffsetX;
        toolOffsetY = this.robotSelector.ToolOffsetY;
        toolOffsetZ = this.robotSelector.ToolOffsetZ;

        //モデルのスケール，定数
        float robotWidth = 30;
        float axWidthDif = 1;
        // With these constants, axWidth = 31 and axHeight = 7.75, so joint blocks are one unit
        // wider than the 30-unit links.
        float axWidth = robotWidth + axWidthDif;
        float axHeight = axWidth / 4;

        //モデルの大きさ定義
        ax1.localScale = new Vector3(axWidth * 1.5f, axHeight, axWidth * 1.5f);
        // This length is the sideways ax2Offset plus one joint width, halved: ax2Offset = 20 gives
        // (31 + 20) / 2 = 25.5. The localPosition set later centres Ax2 between P1 and P2 along X.
        ax2.localScale = new Vector3(axWidth, (axWidth + Mathf.Abs(ax2Offset)) / 2, axWidth);
        // Uses the link widths, which are robotWidth: (30 + 30) / 2 + 1 = 31.
        ax3.localScale = new Vector3(axWidth, (robotWidth + robotWidth) / 2 + 1, axWidth);
        ax4.localScale = new Vector3(axWidth, (robotWidth + robotWidth) / 2 + 1, axWidth);
        ax5.localScale = new Vector3(axWidth, axWidth / 2, axWidth);
        ax6.localScale = new Vector3(axWidth, axHeight, axWidth);
        // Base is made axHeight shorter than baseHeight; for example, baseHeight 100 gives 92.25.
        bas.localScale = new Vector3(robotWidth * 1.5f, baseHeight - axHeight, robotWidth * 1.5f);
        link1.localScale = new Vector3(robotWidth, link1Length, robotWidth);
        link2.localScale = new Vector3(robotWidth, link2Length, robotWidth);
        // Link3 is shortened by two axHeights (15.5): link3Length 200 gives 184.5, which is
        // centred later at half that above P4.
        link3.localScale = new Vector3(robotWidth, link3Length - axHeight * 2, robotWidth);
        // Ax6 must already be scaled, because Link4 is shortened by its height (7.75). Ax6 is
        // later set back that same distance from P6, so Link4, centred at half its length, ends at
        // Ax6's centre, link4Length − 7.75 along Z from P5.
        link4.localScale = new Vector3(robotWidth, link4Length - ax6.localScale.y, robotWidth);
        // The depth uses only the magnitude of armDirOffset1; its sign is applied to the position
        // further down.
        linkOfs1.localScale = new Vector3(robotWidth, axHeight * 2, Mathf.Abs(armDirOffset1));
        rzPlate.localScale = new Vector3(robotWidth, 0.001f, robotWidth);

        //tool
        float toolWidth = 10;
        // A zero Z offset still gets a 0.001-thick block instead of a zero scale. Each XY side is
        // the offset's magnitude plus half the 10-unit tool width, or just 10 when there is no
        // offset, so toolOffsetX = -40 gives 45.
        float toolZHeight = toolOffsetZ != 0 ? Mathf.Abs(toolOffsetZ) : 0.001f;
        float toolXSide = toolOffsetX != 0 ? Mathf.Abs(toolOffsetX) + toolWidth / 2 : toolWidth;
        float toolYSide = toolOffsetY != 0 ? Mathf.Abs(toolOffsetY) + toolWidth / 2 : toolWidth;
        toolZ.localScale = new Vector3(toolWidth, toolZHeight, toolWidth);
        toolXY.localScale = new Vector3(toolXSide, 0.001f, toolYSide);
        point.localScale = new Vector3(2, 0, 2);

        //Local向きのモデル
        const float toolCoordLength = 150;
        const float axOffsetLineLength = 20;
        const float tickness = 1;
        // These are thin 1-unit bars, 20 long along their own Z; the 150-scale pieces are set at
        // each bar's far end.
        toolCX1.localScale = new Vector3(tickness, tickness, axOffsetLineLength);
        toolCY1.localScale = new Vector3(tickness, tickness, axOffsetLineLength);
        toolCZ1.localScale = new Vector3(tickness, tickness, axOffsetLineLength);
        toolCX2.localScale = new Vector3(toolCoordLength, toolCoordLength, toolCoordLength);
        toolCY2.localScale = new Vector3(toolCoordLength, toolCoordLength, toolCoordLength);
        toolCZ2.localScale = new Vector3(toolCoordLength, toolCoordLength, toolCoordLength);

        //モデルの回転定義
        link4.Rotate(90, 0, 0);

        //モデルの親たちを決める
        ax1.SetParent(p1);
        ax2.SetParent(p2);
        ax3.SetParent(p3);
        ax4.SetParent(p4);
        ax5.SetParent(p5);
        ax6.SetParent(p6);

        //モデルのパスたちを決める
        ax1.localPosition = new Vector3(0, 0, 0);
        // P2 sits ax2Offset along X from P1, so -ax2Offset/2 puts Ax2 halfway back toward P1. Ax3
        // and Ax4 are shifted half a link width (15) along X.
        ax2.localPosition = new Vector3(-ax2Offset / 2, 0, 0);
        ax3.localPosition = new Vector3(link1.localScale.x / 2, 0, 0);
        ax4.localPosition = new Vector3(link3.localScale.x / 2, 0, 0);
        ax5.localPosition = new Vector3(0, 0, 0);
        // Ax6 is set back by its own height from P6 along Z, toward P5.
        ax6.localPosition = new Vector3(0, 0, -ax6.localScale.y);

        //親が回転している場合
        ax2.Rotate(0, 0, 90, Space.Self);
        ax3.Rotate(0, 0, 90, Space.Self);
        ax4.Rotate(0, 0, 90, Space.Self);
        ax6.Rotate(90, 0, 0, Space.Self);


        point.SetParent(p6);
        //親たちを決める
        p6.SetParent(p5);
        p5.SetParent(p4);
        p4.SetParent(p3);
        p3.SetParent(p2);
        p2.SetParent(p1);
        p1.SetParent(p0);

        // P0 is placed at the world origin, not relative to this object.
        p0.position = new Vector3(0, 0, 0);
        p1.localPosition = new Vector3(0, baseHeight, 0);
        // P2 carries both sideways offsets, ax2Offset in X and armDirOffset1 in Z. P6 is placed
        // along Z by link4Length rather than up Y.
        p2.localPosition = new Vector3(ax2Offset, 0, armDirOffset1);
        p3.localPosition = new Vector3(0, link1Length, 0);
        p4.localPosition = new Vector3(0, link2Length, 0);
        p5.localPosition = new Vector3(0, link3Length, 0);
        p6.localPosition = new Vector3(0, 0, link4Length);
        point.localPosition = new Vector3(toolOffsetX, toolOffsetY, toolOffsetZ);

        //モデルの親たちを決める
        linkOfs1.SetParent(p1);
        link1.SetParent(p2);
        link2.SetParent(p3);
        link3.SetParent(p4);
        link4.SetParent(p5);
        rzPlate.SetParent(p6);
        toolXY.SetParent(p6);
        toolZ.SetParent(p6);

        // The plates are turned 90 degrees about X, so their thin local Y points along P6's Z,
        // toward the tool offset.
        rzPlate.transform.localRotation = Quaternion.AngleAxis(90, new Vector3(1, 0, 0));
        toolXY.transform.localRotation = Quaternion.AngleAxis(90, new Vector3(1, 0, 0));
        toolZ.transform.localRotation = Quaternion.AngleAxis(90, new Vector3(1, 0, 0));
        point.transform.localRotation = Quaternion.identity;

        // This is a world placement that puts Base's centre at half its scaled height.
        bas.position = new Vector3(0, bas.localScale.y / 2, 0);
        // This gives a signed half-depth, where the sign of armDirOffset1 picks the side. Zero is
        // handled apart because 0/|0| would give NaN. For example, armDirOffset1 = -40 gives -20,
        // so the block spans from P1 to P2.
        float linkOfs1Z = armDirOffset1 == 0 ? 0 : linkOfs1.localScale.z / 2 * (armDirOffset1 / Mathf.Abs(armDirOffset1));

        linkOfs1.localPosition = new Vector3(0, 0, linkOfs1Z);
        link1.localPosition = new Vector3(0, link1.localScale.y / 2, 0);
        // Link2 is shifted one link width (30) along X from P3, beside the line of Link1.
        link2.localPosition = new Vector3((link1.localScale.x + link2.localScale.x) / 2, link2.localScale.y / 2, 0);
        link3.localPosition = new Vector3(0, link3.localScale.y / 2, 0);
        // Link4 was rotated onto Z, so it is centred along Z by half of its scaled Y length.
        link4.localPosition = new Vector3(0, 0, link4.localScale.y / 2);
        rzPlate.localPosition = new Vector3(0, 0, rzPlate.localScale.y / 2);
        // For a non-zero toolOffsetZ this equals toolOffsetZ itself. ToolZ is centred halfway to
        // it and the XY plate sits at it.
        float toolZLocalZ = toolOffsetZ == 0 ? 0 : toolZHeight * (toolOffsetZ / Mathf.Abs(toolOffsetZ));
        toolZ.localPosition = new Vector3(0, 0, toolZLocalZ / 2);
        // The plate is shifted so one edge reaches the offset and the other passes the flange axis
        // by half the tool width. toolOffsetX = -40 gives side 45 and centre (22.5 - 5) × -1 =
        // -17.5, spanning -40 to 5. The Y side is stored in scale.z, which the 90-degree X
        // rotation lays along P6's Y.
        float toolXLocalX = toolOffsetX == 0 ? 0 : (toolXY.localScale.x / 2 - toolWidth / 2)
            * (toolOffsetX / Mathf.Abs(toolOffsetX));
        float toolXLocalY = toolOffsetY == 0 ? 0 : (toolXY.localScale.z / 2 - toolWidth / 2)
            * (toolOffsetY / Mathf.Abs(toolOffsetY));
        toolXY.localPosition = new Vector3(toolXLocalX, toolXLocalY, toolZLocalZ);

        //Point親たち決める．
        p_tcpAllow.SetParent(p6);
        // The TCP pivot shares Point's position; its 90-degree X rotation is what lines up the
        // markers below with P6's axes.
        p_tcpAllow.localPosition = new Vector3(toolOffsetX, toolOffsetY, toolOffsetZ);

        p_tcpAllow.transform.localRotation = Quaternion.AngleAxis(90, new Vector3(1, 0, 0));
        toolCX1.SetParent(p_tcpAllow);
        toolCX2.SetParent(p_tcpAllow);
        toolCY1.SetParent(p_tcpAllow);
        toolCY2.SetParent(p_tcpAllow);
        toolCZ1.SetParent(p_tcpAllow);
        toolCZ2.SetParent(p_tcpAllow);
        // Each bar's own Z is turned onto one of the TCP pivot's axes: 90 degrees about Y gives
        // +X, 180 about Y gives -Z, and -90 about X gives +Y. Through the pivot's own rotation, -Z
        // and +Y become P6's +Y and +Z, so the bars show P6's X, Y and Z at the tool point.
        toolCX1.transform.localRotation = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
        toolCX2.transform.localRotation = Quaternion.AngleAxis(90, new Vector3(0, 1, 0));
        toolCY1.transform.localRotation = Quaternion.AngleAxis(180, new Vector3(0, 1, 0));
        toolCY2.transform.localRotation = Quaternion.AngleAxis(180, new Vector3(0, 1, 0));
        toolCZ1.transform.localRotation = Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));
        toolCZ2.transform.localRotation = Quaternion.AngleAxis(-90, new Vector3(1, 0, 0));
        // Each bar is centred at 10, so it runs from the tool point out to 20, where the matching
        // 150-scale piece sits.
        toolCX1.localPosition = new Vector3(axOffsetLineLength / 2, 0, 0);
        toolCX2.localPosition = new Vector3(axOffsetLineLength, 0, 0);
        toolCY1.localPosition = new Vector3(0, 0, -axOffsetLineLength / 2);
        toolCY2.localPosition = new Vector3(0, 0, -axOffsetLineLength);
        toolCZ1.localPosition = new Vector3(0, axOffsetLineLength / 2, 0);
        toolCZ2.localPosition = new Vector3(0, axOffsetLineLength, 0);
    }

    /// <summary>
    /// This flattens every part back to a direct child of this object, then clears each world
    /// rotation. All reparenting happens before any reset, so resetting one part cannot move
    /// another. The default SetParent keeps world positions, and CreateRobot then overwrites every
    /// part's position.
    /// </summary>
    private void Initialize()
    {
        //親Object入れる
        p0.SetParent(this.transform);
        p1.SetParent(this.transform);
        p2.SetParent(this.transform);
        p3.SetParent(this.transform);
        p4.SetParent(this.transform);
        p5.SetParent(this.transform);
        p6.SetParent(this.transform);
        p_tcpAllow.SetParent(this.transform);
        ax1.SetParent(this.transform);
        ax2.SetParent(this.transform);
        ax3.SetParent(this.transform);
        ax4.SetParent(this.transform);
        ax5.SetParent(this.transform);
        ax6.SetParent(this.transform);
        bas.SetParent(this.transform);
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        link3.SetParent(this.transform);
        link4.SetParent(this.transform);
        linkOfs1.SetParent(this.transform);
        rzPlate.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        point.SetParent(this.transform);
        toolCX1.SetParent(this.transform);
        toolCY1.SetParent(this.transform);
        toolCZ1.SetParent(this.transform);
        toolCX2.SetParent(this.transform);
        toolCY2.SetParent(this.transform);
        toolCZ2.SetParent(this.transform);
        //親を回転させているとき用
        p0.transform.rotation = Quaternion.identity;
        p1.transform.rotation = Quaternion.identity;
        p2.transform.rotation = Quaternion.identity;
        p3.transform.rotation = Quaternion.identity;
        p4.transform.rotation = Quaternion.identity;
        p5.transform.rotation = Quaternion.identity;
        p6.transform.rotation = Quaternion.identity;
        p_tcpAllow.transform.rotation = Quaternion.identity;

        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        ax5.transform.rotation = Quaternion.identity;
        ax6.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        link4.transform.rotation = Quaternion.identity;
        linkOfs1.transform.rotation = Quaternion.identity;
        rzPlate.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
        toolCX1.transform.rotation = Quaternion.identity;
        toolCY1.transform.rotation = Quaternion.identity;
        toolCZ1.transform.rotation = Quaternion.identity;
        toolCX2.transform.rotation = Quaternion.identity;
        toolCY2.transform.rotation = Quaternion.identity;
        toolCZ2.transform.rotation = Quaternion.identity;
    }
}
