/*
 * Builds a three-joint vertical arm model from the dimensions in robotSelector and rebuilds it
 * whenever that object raises its update event. Each rebuild flattens all parts under this object
 * with identity rotation. It then sizes and places them in world space up a single Y column, and
 * chains them from tool to Ax1. Last, it applies the sideways joint offsets, which build on each
 * other because they are applied to parented joints.
 */
using UnityEngine;

public class CreateArmRobot7 : MonoBehaviour
{
    //참조 변수
    public RobotSelector robotSelector;
    //로봇 형상 정보 변수
    private float baseHeight, link1Length, link2Length, link3Length, armDirOffset;
    private float ax2Offset, ax3Offset, ax4Offset;
    private float toolOffsetX, toolOffsetY, toolOffsetZ;

    private Transform ax1, ax2, ax3;
    private Transform bas, link1, link2, link3;
    private Transform toolXY, toolZ;
    private Transform point;
    private Transform armDirOfs;

    private void Awake()
    {
        ax1 = this.transform.Find("Ax1").gameObject.transform;
        ax2 = this.transform.Find("Ax2").gameObject.transform;
        ax3 = this.transform.Find("Ax3").gameObject.transform;
        bas = this.transform.Find("Base").gameObject.transform;
        link1 = this.transform.Find("Link1").gameObject.transform;
        link2 = this.transform.Find("Link2").gameObject.transform;
        link3 = this.transform.Find("Link3").gameObject.transform;
        toolXY = this.transform.Find("Tool_XY").gameObject.transform;
        toolZ = this.transform.Find("Tool_Z").gameObject.transform;
        point = this.transform.Find("Point").gameObject.transform;
        armDirOfs = this.transform.Find("ArmDirOffset").gameObject.transform;

        // The model is built at once and again on every update request from the selector.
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
        armDirOffset = robotSelector.ArmDirOffset1;
        ax2Offset = robotSelector.Ax2Offset;
        ax3Offset = robotSelector.Ax3Offset;
        ax4Offset = robotSelector.Ax4Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        // 형상입력
        float width = 30;
        // Joint pieces are one unit thicker than links, so they show around the link ends.
        float height = (width + 1);
        // Each joint piece is sized by the offset of the next joint, e.g. ax2Offset 40 gives a
        // height scale of (40 + 31) / 2 = 35.5 for Ax1's piece.
        ax1.GetChild(0).localScale = new Vector3(height, (Mathf.Abs(ax2Offset) + height) / 2, height);
        ax2.GetChild(0).localScale = new Vector3(height, (Mathf.Abs(ax3Offset) + height) / 2, height);
        ax3.GetChild(0).localScale = new Vector3(height, (Mathf.Abs(ax4Offset) + height) / 2, height);
        // The base is baseHeight tall and centred at half that height, so it stands on y = 0 with
        // its top at Ax1.
        bas.localScale = new Vector3(width * 1.5f, baseHeight, width * 1.5f);
        link1.localScale = new Vector3(width, link1Length, width);
        link2.localScale = new Vector3(width, link2Length, width);
        link3.localScale = new Vector3(width, link3Length, width);
        float toolXYz = Mathf.Abs(toolOffsetY) <= width / 2f ? width : ((width / 2f) + Mathf.Abs(toolOffsetY));
        float toolXYy = 1;
        float toolXYx = Mathf.Abs(toolOffsetX) <= width / 2f ? width : ((width / 2f) + Mathf.Abs(toolOffsetX));
        // The tool stem rises along Y by toolOffsetZ. A zero offset becomes 0.001 so the scale is
        // not zero.
        toolZ.localScale = (toolOffsetZ == 0) ? new Vector3(width, 0.001f, width) : new Vector3(width, toolOffsetZ, width);
        // The plate spreads in X and Z. Offsets within 15 keep link width; a larger offset of 40
        // gives a width of 15 + 40 = 55. With no X or Y offset, the plate has zero area.
        toolXY.localScale = (toolOffsetX == 0 && toolOffsetY == 0) ? new Vector3(0, toolXYy, 0) : new Vector3(toolXYx, toolXYy, toolXYz);
        point.localScale = new Vector3(2f, 0, 2f);
        // 위치 입력
        bas.position = new Vector3(0, bas.localScale.y / 2f, 0);
        ax1.position = new Vector3(0, baseHeight, 0);
        ax1.GetChild(0).position = new Vector3(ax1.position.x - (ax2Offset / 2f), ax1.position.y, ax1.position.z);
        ax2.position = new Vector3(0, ax1.position.y + link1.localScale.y, 0);
        ax2.GetChild(0).position = new Vector3(ax2.position.x - (ax3Offset / 2f), ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0, ax2.position.y + link2.localScale.y, 0);
        ax3.GetChild(0).position = new Vector3(ax3.position.x - (ax4Offset / 2f), ax3.position.y, ax3.position.z);
        link1.position = new Vector3(0, ax1.position.y + link1.localScale.y / 2, 0);
        link2.position = new Vector3(0, ax2.position.y + link2.localScale.y / 2, 0);
        link3.position = new Vector3(0, ax3.position.y + link3.localScale.y / 2, 0);
        // The Y tool offset is laid along -Z. Offset 40 gives -(55 - 30) * 1 / 2 = -12.5, so the
        // plate spans 15 to -40 in Z.
        float offsetY = (Mathf.Abs(toolOffsetY) <= width / 2f ) ? 0 : -(toolXY.localScale.z - width) * toolOffsetY / Mathf.Abs(toolOffsetY)/ 2f;
        float offsetX = (Mathf.Abs(toolOffsetX) <= width / 2f) ? 0 : (toolXY.localScale.x - width) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2f;
        toolZ.position = new Vector3(0, ax3.position.y + link3.localScale.y + toolOffsetZ / 2f, 0);
        toolXY.position = new Vector3(offsetX, ax3.position.y + link3.localScale.y + toolOffsetZ - toolXYy / 2f, offsetY);
        // Matching the plate, the point sits at -toolOffsetY on Z and at the top face of the
        // plate.
        float pointY = (toolOffsetY == 0) ? 0 : -toolOffsetY;
        float pointX = (toolOffsetX == 0) ? 0 : toolOffsetX;
        point.position = new Vector3(pointX, toolXY.position.y + toolXY.localScale.y / 2f, pointY);
        
        // The piece runs along Z from the origin to armDirOffset, centred at half that length.
        armDirOfs.localScale = new Vector3(height * 1.5f, 0.5f, armDirOffset);
        armDirOfs.position = new Vector3(0, ax1.position.y, armDirOfs.localScale.z / 2f);
        //Parent 설정
        point.SetParent(toolXY);
        toolXY.SetParent(toolZ);
        toolZ.SetParent(ax3);
        link3.SetParent(ax3);
        ax3.SetParent(ax2);
        link2.SetParent(ax2);
        ax2.SetParent(ax1);
        link1.SetParent(ax1);
        // The offset spans from the origin to Ax1, so it stays out of the shift Ax1 takes below.
        armDirOfs.SetParent(this.transform);
        //Offse 적용
        ax1.position = new Vector3(ax1.position.x + ax2Offset, ax1.position.y, ax1.position.z + armDirOffset);
        ax2.position = new Vector3(ax2.position.x + ax3Offset, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(ax3.position.x + ax4Offset, ax3.position.y, ax3.position.z);
    }

    /// <summary>
    /// Every named part is lifted to the root and reset to identity rotation, so each rebuild
    /// starts from the same flat state.
    /// </summary>
    private void Initialize()
    {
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
        armDirOfs.SetParent(this.transform);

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
        armDirOfs.transform.rotation = Quaternion.identity;
    }
}
