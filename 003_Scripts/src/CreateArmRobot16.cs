/*
 * Builds a three-joint arm model from robotSelector's dimensions and rebuilds it on each update
 * event. Joints, links and tool pieces are first placed in world coordinates as a straight
 * vertical stack, then parented into an Ax1 → Ax2 → Ax3 chain. Only after that are the sideways
 * joint offsets applied, so each offset carries everything above it. Each Ax transform is a pivot
 * whose first child is the visible joint block.
 */
using UnityEngine;

public class CreateArmRobot16 : MonoBehaviour
{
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

    // 各部品
    private Transform ax1;
    private Transform ax2;
    private Transform ax3;
    private Transform bas;
    private Transform link1;
    private Transform link2;
    private Transform link3;
    private Transform toolXY;
    private Transform toolZ;
    private Transform point;

    void Awake()
    {
        // Only direct children are searched, and Ax1 to Ax3 each need at least one child, which
        // CreateRobot scales as the visible joint block.
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        toolXY = transform.Find("Tool_XY").gameObject.transform;
        toolZ = transform.Find("Tool_Z").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        this.robotSelector.ReqRonotInfoUpdate += () =>
        {
            CreateRobot();
        };
        CreateRobot();
    }

    private void CreateRobot()
    {
        // The reset of parents and world rotations lets the positions below be written in world
        // space onto an unnested, unrotated stack.
        Initialize();
        baseHeight = this.robotSelector.BaseHeight;
        link1Length = this.robotSelector.Link1Length;
        link2Length = this.robotSelector.Link2Length;
        link3Length = this.robotSelector.Link3Length;
        armDirOffset = this.robotSelector.ArmDirOffset1;
        ax2Offset = this.robotSelector.Ax2Offset;
        ax3Offset = this.robotSelector.Ax3Offset;
        ax4Offset = this.robotSelector.Ax4Offset;
        toolOffsetX = this.robotSelector.ToolOffsetX;
        toolOffsetY = this.robotSelector.ToolOffsetY;
        toolOffsetZ = this.robotSelector.ToolOffsetZ;

        //モデルのスケール，定数
        float robotWidth = 30;
        float axWidthDif = 1;
        float axWidth = robotWidth + axWidthDif;
        float axHeight = axWidth / 4;

        //モデルの大きさ定義
        ax1.GetChild(0).localScale = new Vector3(axWidth, (Mathf.Abs(ax2Offset) + axWidth) / 2, axWidth);
        ax2.GetChild(0).localScale = new Vector3(axWidth, (Mathf.Abs(ax3Offset) + axWidth) / 2, axWidth);
        ax3.GetChild(0).localScale = new Vector3(axWidth, (Mathf.Abs(ax4Offset) + axWidth) / 2, axWidth);
        // Here Base is shortened by half a joint width, 15.5.
        bas.localScale = new Vector3(robotWidth * 1.5f, baseHeight - axWidth / 2, robotWidth * 1.5f);
        link1.localScale = new Vector3(robotWidth, link1Length, robotWidth);
        link2.localScale = new Vector3(robotWidth, link2Length, robotWidth);
        link3.localScale = new Vector3(robotWidth, link3Length, robotWidth);

        // The plate stays one link width (30) across until an offset passes 15, then grows to 15 +
        // |offset|, so toolOffsetY = 45 gives 60.
        float toolWidth = Mathf.Abs(toolOffsetY) <= robotWidth / 2 ? robotWidth : robotWidth / 2 + Mathf.Abs(toolOffsetY);
        float toolLength = 1;
        float toolWidthX = Mathf.Abs(toolOffsetX) <= robotWidth / 2 ? robotWidth : robotWidth / 2 + Mathf.Abs(toolOffsetX);
        // A zero Z offset gets a 0.001-thick block; a negative offset keeps its sign in the scale.
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(robotWidth, 0.001f, robotWidth) : new Vector3(robotWidth, toolOffsetZ, robotWidth);
        // With no XY offset, the plate collapses to zero size in X and Z.
        toolXY.localScale = toolOffsetX == 0 && toolOffsetY == 0 ? new Vector3(0, toolLength, 0) : new Vector3(toolWidthX, toolLength, toolWidth);
        
        point.localScale = new Vector3(2, 0, 2);
        bas.position = new Vector3(0, bas.localScale.y / 2, 0);

        // These are world coordinates, and each joint sits on top of the link below it. Each joint
        // block is moved half its offset toward -X, so the later shift by the full offset centres
        // it between the old and new X.
        ax1.position = new Vector3(0, baseHeight, 0);
        ax1.GetChild(0).position = new Vector3(ax1.position.x - ax2Offset / 2, ax1.position.y, ax1.position.z);
        ax2.position = new Vector3(0, ax1.position.y + link1.localScale.y, 0);
        ax2.GetChild(0).position = new Vector3(ax2.position.x - ax3Offset / 2, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0, ax2.position.y + link2.localScale.y, 0);
        ax3.GetChild(0).position = new Vector3(ax3.position.x - ax4Offset / 2, ax3.position.y, ax3.position.z);
        link1.position = new Vector3(0, ax1.position.y + link1.localScale.y / 2, 0);
        link2.position = new Vector3(0, ax2.position.y + link2.localScale.y / 2, 0);
        link3.position = new Vector3(0, ax3.position.y + link3.localScale.y / 2, 0);

        // Once an offset passes 15, the plate is shifted so one edge reaches it. toolOffsetY = 45
        // gives centre Z = -(60 - 30) / 2 = -15, spanning -45 to 15, so the Y offset maps to world
        // -Z, as it does for Point below.
        float toolZLocalZ =  Mathf.Abs(toolOffsetY) <= robotWidth / 2 ? 0 : -(toolXY.localScale.z - robotWidth) * toolOffsetY/ Mathf.Abs(toolOffsetY)/ 2;
        float toolXLocalX = Mathf.Abs(toolOffsetX) <= robotWidth / 2 ? 0 : (toolXY.localScale.x - robotWidth) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2;
        // The tool pieces sit on top of Link3: ToolZ is centred halfway up the Z offset, the
        // 1-thick plate sits just below the offset height, and Point sits on the plate's top at
        // that height.
        toolZ.position = new Vector3(0, ax3.position.y + link3.localScale.y + toolOffsetZ / 2, 0);
        toolXY.position = new Vector3(toolXLocalX, ax3.position.y + link3.localScale.y + toolOffsetZ - toolLength / 2, toolZLocalZ);

        float toolAxisZ = toolOffsetY == 0 ? 0 : -toolOffsetY;
        float toolAxisX = toolOffsetX == 0 ? 0 : toolOffsetX;
        point.position = new Vector3(toolAxisX, toolXY.position.y + toolXY.localScale.y / 2, toolAxisZ);
        //親たちを決める

        point.SetParent(toolXY);
        toolXY.SetParent(toolZ);
        toolZ.SetParent(ax3);
        link3.SetParent(ax3);
        ax3.SetParent(ax2);
        link2.SetParent(ax2);
        ax2.SetParent(ax1);
        link1.SetParent(ax1);

        // The offsets are applied after nesting, so they add up. With Ax2Offset 10, Ax3Offset 20
        // and Ax4Offset 0, Ax1 ends at X 10, and Ax2 and Ax3 at X 30, each carrying its links and
        // the tool. armDirOffset moves everything above Base along Z.
        ax1.position = new Vector3(ax1.position.x + ax2Offset, ax1.position.y, ax1.position.z + armDirOffset);
        ax2.position = new Vector3(ax2.position.x + ax3Offset, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(ax3.position.x + ax4Offset, ax3.position.y, ax3.position.z);
    }

    /// <summary>
    /// The parts are flattened under this object first and then have their world rotations cleared,
    /// so no rotation from a previous build or from joint movement survives.
    /// </summary>
    private void Initialize()
    {
        //親Object入れる
        ax1.SetParent(this.transform);
        ax2.SetParent(this.transform);
        ax3.SetParent(this.transform);
        bas.SetParent(this.transform);
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        link3.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        point.SetParent(this.transform);

        //親を回転させているとき用
        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;

    }
}
