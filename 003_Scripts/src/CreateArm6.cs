/*
 * Builds a six-joint arm model from the dimensions held by robotSelector and rebuilds it each time
 * that object raises its update event. Every rebuild first flattens all parts under this object
 * and clears their rotations. It then sizes them, places them in world space along a vertical
 * column, and links them into a parent chain from tool to Ax1. Last, it shifts Ax2, Ax3 and Ax4
 * sideways so that each shift carries every part below that joint. The parts are found by name
 * directly under this object once, in Awake, and are reused on every rebuild.
 */
using UnityEngine;

public class CreateArm6 : MonoBehaviour
{
    //참조 변수
    public RobotSelector robotSelector;
    //로봇 형상 정보 변수
    private float baseHeight, link1Length, link2Length, link3Length, armDirOffset1, armDirOffset3;
    private float ax2Offset, ax3Offset, ax4Offset;
    private float toolOffsetX, toolOffsetY, toolOffsetZ;

    private Transform ax1, ax2, ax3, ax4, ax5, ax6;
    private Transform bas, link1, link2, link3, armDirOfs, armDirOfs3;
    private Transform toolXY, toolZ;
    private Transform point;

    /// <summary>
    /// Thickness of links and tool plates; joint pieces use the larger size below.
    /// </summary>
    private const float linkSize = 30;
    private const float axSize = 31;
    private const float ax1Height = 7.75f;
    private void Awake()
    {
        ax1 = this.transform.Find("Ax1").gameObject.transform;
        ax2 = this.transform.Find("Ax2").gameObject.transform;
        ax3 = this.transform.Find("Ax3").gameObject.transform;
        ax4 = this.transform.Find("Ax4").gameObject.transform;
        ax5 = this.transform.Find("Ax5").gameObject.transform;
        ax6 = this.transform.Find("Ax6").gameObject.transform;
        bas = this.transform.Find("Base").gameObject.transform;
        link1 = this.transform.Find("Link1").gameObject.transform;
        link2 = this.transform.Find("Link2").gameObject.transform;
        link3 = this.transform.Find("Link3").gameObject.transform;
        armDirOfs = this.transform.Find("ArmDirOffset").gameObject.transform;
        armDirOfs3 = this.transform.Find("ArmDirOffset3").gameObject.transform;
        toolZ = this.transform.Find("Tool_Z").gameObject.transform;
        toolXY = this.transform.Find("Tool_XY").gameObject.transform;
        point = this.transform.Find("Point").gameObject.transform;

        // Subscribing and then building at once means the model exists from the start and is
        // rebuilt on each later request.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    private void CreateRobot()
    {
        //로봇 정보 재등록
        Initialize();
        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;
        armDirOffset1 = robotSelector.ArmDirOffset1;
        // A zero offset becomes 0.001 so the offset piece keeps a nonzero scale.
        armDirOffset3 = (robotSelector.ArmDirOffset3 == 0) ? 0.001f : robotSelector.ArmDirOffset3;
        ax2Offset = robotSelector.Ax2Offset;
        ax3Offset = robotSelector.Ax3Offset;
        ax4Offset = robotSelector.Ax4Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;
        //값 입력
        ax1.GetChild(0).localScale = new Vector3(0, 0, 0);
        // The piece grows with the sideways offset, e.g. ax2Offset 40 gives a height scale of (40
        // + 31) / 2 = 35.5.
        ax2.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax2Offset) + axSize) / 2, axSize);
        ax3.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax3Offset) + axSize) / 2, axSize);
        ax4.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax4Offset) + axSize) / 2, axSize);
        ax5.GetChild(0).localScale = new Vector3(axSize, 8, axSize);
        // The base is scaled to baseHeight - 15.5 tall and placed at half that height below, so
        // its bottom sits at y = 0.
        bas.localScale = new Vector3(2000, baseHeight - 15.5f, 45);
        link1.localScale = new Vector3(linkSize, link1Length, linkSize);
        link2.localScale = new Vector3(linkSize, link2Length, linkSize);
        // Link3 is laid along Z by the 90-degree rotation set in Initialize. Its length is
        // shortened by twice Ax5's piece height of 8, e.g. link3Length 100 gives 100 + 15 - 16 =
        // 99.
        link3.localScale = new Vector3(linkSize, link3Length + 15f - ax5.GetChild(0).localScale.y * 2f, linkSize);
        armDirOfs.localScale = new Vector3(axSize, 0.5f, armDirOffset1);
        armDirOfs3.localScale = new Vector3(linkSize, armDirOffset3 + 15, linkSize);

        // A sideways tool offset within half a link width keeps the plate at link width. Beyond
        // that, the plate reaches the offset from the far edge, e.g. an offset of 40 gives 15 + 40
        // = 55.
        float toolXYz = Mathf.Abs(toolOffsetY) <= 15 ? linkSize : (15f + Mathf.Abs(toolOffsetY));
        float toolXYy = 1;
        float toolXYx = Mathf.Abs(toolOffsetX) <= 15 ? linkSize : (15f + Mathf.Abs(toolOffsetX));
        toolZ.localScale = (toolOffsetZ == 0) ? new Vector3(linkSize, linkSize, 0.001f) : new Vector3(linkSize, linkSize, toolOffsetZ);
        // With no X or Y offset, the plate is flattened to zero area; otherwise it takes the
        // widths computed above.
        toolXY.localScale = (toolOffsetX == 0 && toolOffsetY == 0) ? new Vector3(0, 0, toolXYy) : new Vector3(toolXYx, toolXYz, toolXYy);
        point.localScale = new Vector3(2f, 0, 2f);
        //Position 입력
        bas.position = new Vector3(985f, bas.localScale.y / 2f, 0);
        ax1.position = new Vector3(0, baseHeight - 19.375f, 0);
        ax2.position = new Vector3(0, baseHeight, 0);
        // Each joint piece is moved half the offset toward -X. After the joint is shifted by
        // +offset below, the piece ends up centred between the old column and the joint.
        ax2.GetChild(0).position = new Vector3(ax2.position.x - (ax2Offset / 2f), ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0, ax2.position.y + link1Length, 0);
        ax3.GetChild(0).position = new Vector3(ax3.position.x - (ax3Offset / 2f), ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(0, ax3.position.y + link2Length, 0);
        ax4.GetChild(0).position = new Vector3(ax4.position.x - (ax4Offset / 2f), ax4.position.y, ax4.position.z);
        ax5.position = new Vector3(0, ax4.position.y + armDirOffset3, 0);
        ax5.GetChild(0).position = new Vector3(ax5.position.x - (ax4Offset / 2f), ax5.position.y, ax5.position.z + link3Length - ax5.GetChild(0).localScale.y);
        ax6.position = new Vector3(0, ax5.position.y, ax5.position.z + link3Length);        
        link1.position = new Vector3(0, ax2.position.y + link1.localScale.y / 2, 0);
        link2.position = new Vector3(0, ax3.position.y + link2.localScale.y / 2, 0);
        armDirOfs.position = new Vector3(0, ax1.position.y + ax1Height, armDirOfs.localScale.z / 2);
        armDirOfs3.position = new Vector3(ax4.position.x, ax4.position.y + armDirOfs3.localScale.y / 2, ax4.position.z);
        link3.position = new Vector3(0, ax4.position.y + armDirOffset3, -link3.localScale.y / 2f + link3Length - ax5.GetChild(0).localScale.y * 2f);

        // This centres the widened plate so one edge stays at the link side. With X offset 40: (55
        // - 30) * 1 / 2 = 12.5, so the plate spans -15 to 40.
        float offsetY = (Mathf.Abs(toolOffsetY) <= 15) ? 0 : (toolXY.localScale.y - linkSize) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2f;
        float offsetX = (Mathf.Abs(toolOffsetX) <= 15) ? 0 : (toolXY.localScale.x - linkSize) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2f;
        toolZ.position = new Vector3(ax6.position.x, ax6.position.y, ax6.position.z + toolOffsetZ / 2f);
        toolXY.position = new Vector3(offsetX, ax6.position.y + offsetY, ax6.position.z + toolOffsetZ - toolXYy / 2f);
        float pointY = (toolOffsetY == 0) ? 0 : toolOffsetY;
        float pointX = (toolOffsetX == 0) ? 0 : toolOffsetX;
        // The point marks the tool tip on the front face of the plate, at Ax6 plus the X and Y
        // offsets.
        point.position = new Vector3(ax6.position.x + pointX, ax6.position.y + pointY, toolXY.position.z + toolXY.localScale.z / 2f);
        //Parent 설정
        point.SetParent(toolXY);
        toolXY.SetParent(toolZ);
        toolZ.SetParent(ax6);
        ax6.SetParent(ax5);
        link3.SetParent(ax4);
        ax5.SetParent(ax4);
        ax4.SetParent(ax3);
        link2.SetParent(ax3);
        ax3.SetParent(ax2);
        link1.SetParent(ax2);
        ax2.SetParent(ax1);
        armDirOfs.SetParent(ax1);
        armDirOfs3.SetParent(ax4);
        //Offset 적용
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset1);
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);
    }

    /// <summary>
    /// Rebuilds can run many times, so every part is lifted back to the root before its world
    /// rotation is reset.
    /// </summary>
    private void Initialize()
    {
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
        armDirOfs.SetParent(this.transform);
        armDirOfs3.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        point.SetParent(this.transform);

        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        ax5.transform.rotation = Quaternion.identity;
        ax6.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        // Link3 and the point are turned so that their Y scale runs along Z.
        link3.transform.rotation = Quaternion.Euler(90, 0, 0);
        armDirOfs.transform.rotation = Quaternion.identity;
        armDirOfs3.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.Euler(90, 0, 0);;
    }
}
