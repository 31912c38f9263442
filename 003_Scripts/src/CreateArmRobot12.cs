/*
 * Builds a gantry-style arm model from primitive child objects, using dimensions read from a
 * RobotSelector, and rebuilds it whenever the selector's ReqRonotInfoUpdate fires. Each build
 * first flattens the hierarchy and clears rotations, then sizes and places every part in world
 * space. It then parents the parts into a chain and shifts Ax2 to Ax4 by their offsets last, so
 * the parts below them follow. The tool is a vertical ToolZ block topped by a flat ToolXY plate
 * that ends at the Point marker.
 */
using UnityEngine;

public class CreateArmRobot12 : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseHeight;
    private float link1Length;
    private float link2Length;
    private float link3Length;
    private float armDirOffset1;
    private float ax2Offset;
    private float ax3Offset;
    private float ax4Offset;
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;
    private const float DefaultAxis5Height = 10f;
    private float extendOfs1;

    Transform ax1;
    Transform ax2;
    Transform ax3;
    Transform ax4;
    Transform ax5;
    Transform ax6;
    Transform bas;
    Transform link1;
    Transform link2;
    Transform link3;
    Transform toolXY;
    Transform toolZ;
    Transform point;
    Transform armDirOfs;
    Transform extendOfs;

    private void Awake()
    {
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
        toolXY = transform.Find("Tool_XY").gameObject.transform;
        toolZ = transform.Find("Tool_Z").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        armDirOfs = transform.Find("ArmDirOffset").gameObject.transform;
        extendOfs = transform.Find("ExtendOffset").gameObject.transform;
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    private void CreateRobot()
    {
        Initialize();

        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;
        armDirOffset1 = robotSelector.ArmDirOffset1;
        ax2Offset = robotSelector.Ax2Offset;
        ax3Offset = robotSelector.Ax3Offset;
        ax4Offset = robotSelector.Ax4Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;
        extendOfs1 = robotSelector.ExtendOfs1;

        float linkSize = 30f;
        float axSize = linkSize + 1f;
        // ax5Height is 31 / 4 = 7.75. It is taken off Link3 twice and added back when placing Ax5
        // and the tool.
        float ax5Height = axSize / 4;

        // Scaling
        ax1.GetChild(0).localScale = new Vector3(0f, 0f, 0f);
        ax2.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax2Offset) + axSize) / 2, axSize);
        ax3.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax3Offset) + axSize) / 2, axSize);
        ax4.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax4Offset) + axSize) / 2, axSize);
        ax5.GetChild(0).localScale = new Vector3(axSize, ax5Height, axSize);
        // The 2000-wide base is centred at x = 985, so it spans x from -15 to 1985, reaching
        // almost entirely toward +X.
        bas.localScale = new Vector3(2000f, baseHeight - (axSize / 2), linkSize * 1.5f);
        link1.localScale = new Vector3(linkSize, link1Length, linkSize);
        link2.localScale = new Vector3(linkSize, link2Length, linkSize);
        // With link3Length 300, Link3 is 284.5 long, and Ax5 ends up at ax4.y + 284.5 + 7.75 =
        // ax4.y + 292.25.
        link3.localScale = new Vector3(linkSize, link3Length - ax5Height * 2, linkSize);

        // Here toolOffsetY is laid out along world Z, so translateZ sizes the plate's depth. It
        // stays 30 up to an offset of 15 and becomes 15 + |offset| beyond that.
        float translateZ = Mathf.Abs(toolOffsetY) <= linkSize / 2 ? linkSize : linkSize / 2 + Mathf.Abs(toolOffsetY);
        float height = 1f;
        float translateX = Mathf.Abs(toolOffsetX) <= linkSize / 2 ? linkSize : linkSize / 2 + Mathf.Abs(toolOffsetX);
        // A zero Z offset leaves a 0.001 sliver instead of a zero scale. Only the scale changes;
        // the position below still uses 0.
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(linkSize, 0.001f, linkSize) : new Vector3(linkSize, toolOffsetZ, linkSize);
        toolXY.localScale = toolOffsetX == 0 && toolOffsetY == 0 ? new Vector3(0f, height, 0f) : new Vector3(translateX, height, translateZ);
        point.localScale = new Vector3(2f, 0f, 2f);
        armDirOfs.localScale = new Vector3(axSize, 0.5f, armDirOffset1);
        extendOfs.localScale = new Vector3(linkSize, 0.5f, extendOfs1);

        // Postion
        bas.position = new Vector3(985, bas.localScale.y / 2, 0);
        ax1.position = new Vector3(0f, baseHeight - (axSize + ax5Height) / 2, 0f);
        ax2.position = new Vector3(0f, baseHeight, 0f);
        ax2.GetChild(0).position = new Vector3(ax2.position.x - (ax2Offset / 2), ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0f, ax2.position.y + link1.localScale.y, 0f);
        ax3.GetChild(0).position = new Vector3(ax3.position.x - (ax3Offset / 2), ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(0f, ax3.position.y + link2.localScale.y, 0f);
        ax4.GetChild(0).position = new Vector3(ax4.position.x - (ax4Offset / 2), ax4.position.y, ax4.position.z);
        // Ax5 and Ax6 are pulled back to z = -extendOfs1, and the ExtendOffset plate fills the gap
        // from z = 0.
        ax5.position = new Vector3(0f, ax4.position.y + link3.localScale.y + ax5Height, -extendOfs1);
        ax6.position = new Vector3(0f, ax5.position.y, ax5.position.z);
        link1.position = new Vector3(0f, ax2.position.y + link1.localScale.y / 2, 0f);
        link2.position = new Vector3(0f, ax3.position.y + link2.localScale.y / 2, 0f);
        link3.position = new Vector3(0f, ax4.position.y + link3.localScale.y / 2, 0f);
        // The minus sign moves the plate toward -Z for a positive toolOffsetY. For example,
        // toolOffsetY 40 gives a depth of 55 and a shift of -12.5.
        float toolYOut = Mathf.Abs(toolOffsetY) <= linkSize / 2 ? 0 : -((toolXY.localScale.z - linkSize) * toolOffsetY / Mathf.Abs(toolOffsetY)) / 2;
        float toolXOut = Mathf.Abs(toolOffsetX) <= linkSize / 2 ? 0 : (toolXY.localScale.x - linkSize) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2;
        // ToolZ stands on Ax5's body, spanning from ax6.y + 7.75 up to ax6.y + 7.75 + toolOffsetZ.
        // The 1-high ToolXY plate has its top face at that upper height.
        toolZ.position = new Vector3(ax6.position.x, ax6.position.y + toolOffsetZ / 2 + ax5Height, ax6.position.z);
        toolXY.position = new Vector3(toolXOut, ax6.position.y + toolOffsetZ - height / 2 + ax5Height, ax6.position.z + toolYOut);
        float verticalOfs = toolOffsetY == 0 ? 0 : -toolOffsetY;
        float horizontalOfs = toolOffsetX == 0 ? 0 : toolOffsetX;
        // Point lands on the top face of ToolXY, at x = toolOffsetX and z = -toolOffsetY -
        // extendOfs1.
        point.position = new Vector3(horizontalOfs, toolXY.position.y + toolXY.localScale.y / 2, verticalOfs - extendOfs1);
        // ArmDirOffset lies on top of the base at y = baseHeight - 15.5 and reaches from z = 0 to
        // armDirOffset1.
        armDirOfs.position = new Vector3(0f, bas.localScale.y, armDirOfs.localScale.z / 2);
        extendOfs.position = new Vector3(0f, ax5.position.y - ax5Height, -extendOfs.localScale.z / 2);

        // Parenting
        point.SetParent(toolXY);
        toolXY.SetParent(toolZ);
        toolZ.SetParent(ax5);
        extendOfs.SetParent(link3);
        ax5.SetParent(ax4);
        link3.SetParent(ax4);
        ax4.SetParent(ax3);
        link2.SetParent(ax3);
        ax3.SetParent(ax2);
        link1.SetParent(ax2);
        ax2.SetParent(ax1);
        armDirOfs.SetParent(ax1);

        //Anlge initialization of movement axis
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset1);
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);
    }

    /// <summary>
    /// Detaches every part and sets each world rotation to identity, so a rebuild starts flat and
    /// unrotated whatever the previous joint angles were.
    /// </summary>
    private void Initialize()
    {
        // 부모 자식 관계 끊기       
        ax1.SetParent(transform);
        ax2.SetParent(transform);
        ax3.SetParent(transform);
        ax4.SetParent(transform);
        ax5.SetParent(transform);
        ax6.SetParent(transform);
        bas.SetParent(transform);
        link1.SetParent(transform);
        link2.SetParent(transform);
        link3.SetParent(transform);
        toolXY.SetParent(transform);
        toolZ.SetParent(transform);
        point.SetParent(transform);
        armDirOfs.SetParent(transform);
        extendOfs.SetParent(transform);

        //set rotation identity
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
        toolXY.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
        armDirOfs.transform.rotation = Quaternion.identity;
        extendOfs.transform.rotation = Quaternion.identity;
    }
}
