/*
 * Builds a parametric arm model out of primitive child objects, using dimensions read from a
 * RobotSelector. Awake resolves the parts, adds CreateRobot to the selector's ReqRonotInfoUpdate
 * and builds once. Each build runs in a fixed order. Initialize flattens the hierarchy and resets
 * rotations, each part is scaled and placed in world coordinates, the parts are parented into a
 * joint chain, and finally Ax2 to Ax4 are shifted by their offsets so that everything under them
 * moves along.
 */
using UnityEngine;

public class CreateArm13 : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseHeight;
    private float link1Length;
    private float link2Length;
    private float link3Length;
    private float armDirOffset;
    private float armDirOffset3;
    private float ax2Offset;
    private float ax3Offset;
    private float ax4Offset;

    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;
    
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
    Transform armDirOfs;    
    Transform armDirOfs3;    
    Transform tool;    
    Transform point; 
    const float linkSize = 30f;
    const float axSize = linkSize + 1f;
    const float ax1Height = 7.75f;
    private void Awake()
    {
        // These Finds run before any parenting, so every part must be a direct child of this
        // object. After the first build the parts move into the chain, and only these stored
        // references are used.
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
        tool = transform.Find("Tool").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        armDirOfs = transform.Find("ArmDirOffset").gameObject.transform;
        armDirOfs3 = transform.Find("ArmDirOffset3").gameObject.transform;
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    private void CreateRobot()
    {
        // Initialize must come first. A rebuild starts from the chain and angles of the previous
        // build, while the world positions below assume no parent and no rotation.
        Initialize();

        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;
        armDirOffset = robotSelector.ArmDirOffset1;
        // A zero ArmDirOffset3 becomes 0.001; any other value, negatives included, passes through
        // unchanged.
        armDirOffset3 = robotSelector.ArmDirOffset3==0?0.001f:robotSelector.ArmDirOffset3;
        ax2Offset = robotSelector.Ax2Offset;
        ax3Offset = robotSelector.Ax3Offset;
        ax4Offset = robotSelector.Ax4Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        // Scaling
        ax1.GetChild(0).localScale = new Vector3(0f, 0f, 0f);
        // The offset bodies get a Y scale of (|offset| + 31) / 2; for example, an offset of 20
        // gives 25.5.
        ax2.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax2Offset)+axSize)/2, axSize);
        ax3.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax3Offset)+axSize)/2, axSize);
        ax4.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax4Offset)+axSize)/2, axSize);
        ax5.GetChild(0).localScale = new Vector3(axSize, 15.5f, axSize);
        bas.localScale = new Vector3(45f, baseHeight-15.5f, 45f);
        link1.localScale = new Vector3(linkSize, link1Length, linkSize);
        link2.localScale = new Vector3(linkSize, link2Length, linkSize);
        // Link3 is turned 90 degrees about X in Initialize, so this Y scale runs along world Z and
        // also covers the tool's Z offset.
        link3.localScale = new Vector3(linkSize, link3Length+ toolOffsetZ, linkSize);

        // A tool offset of up to 15 fits inside the 30-wide link. Beyond that the plate grows to
        // 15 + |offset|, so toolOffsetY 40 gives a height of 55. With no X and no Y offset the
        // plate is collapsed below.
        float height = Mathf.Abs(toolOffsetY) <= 15f ? linkSize : 15 + Mathf.Abs(toolOffsetY);
        float depth = 1f;
        float width = Mathf.Abs(toolOffsetX) <= 15f ? linkSize : 15 + Mathf.Abs(toolOffsetX);
        tool.localScale = toolOffsetX == 0 && toolOffsetY == 0 ? new Vector3(0f, 0f, depth) : new Vector3(width, height, depth);
        point.localScale = new Vector3(2f, 0f, 2f);
        // arm direction offset visible
        armDirOfs.localScale = new Vector3(axSize+linkSize/2, .5f, armDirOffset);
        // arm directiony offset visible
        armDirOfs3.localScale = new Vector3(linkSize, armDirOffset3+15, linkSize);
         
        // Postion
        bas.position = new Vector3(0f,bas.localScale.y / 2,0 );
        ax1.position = new Vector3(0f, baseHeight - (axSize+ ax1Height) / 2, 0f);
        ax2.position = new Vector3(0f, baseHeight, 0f);
        // The axis body is placed half the offset back. After the final shift moves Ax2 by the
        // full offset, the body sits halfway between x = 0 and the offset.
        ax2.GetChild(0).position = new Vector3(ax2.position.x - (ax2Offset / 2), ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0f, ax2.position.y + link1Length, 0f);        
        ax3.GetChild(0).position = new Vector3(ax3.position.x - (ax3Offset / 2), ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(0f, ax3.position.y + link2Length, 0f);        
        ax4.GetChild(0).position = new Vector3(ax4.position.x - (ax4Offset / 2), ax4.position.y, ax4.position.z);
        ax5.position = new Vector3(0f, ax4.position.y+armDirOffset3, 0f);
        ax5.GetChild(0).position = new Vector3(ax5.position.x-(ax4Offset/2), ax5.position.y, ax5.position.z);
        // Ax6 sits straight out along Z at link3Length + toolOffsetZ, and Link3 is centred halfway
        // to it.
        ax6.position = new Vector3(0f, ax5.position.y, link3Length + toolOffsetZ);
        link1.position = new Vector3(0f, ax2.position.y+ link1.localScale.y/2, 0f);
        link2.position = new Vector3(0f, ax3.position.y + link2.localScale.y / 2, 0f);
        armDirOfs.position = new Vector3(0f, baseHeight, armDirOfs.localScale.z/2);
        armDirOfs3.position = new Vector3(ax4.position.x, ax4.position.y + armDirOfs3.localScale.y / 2, ax4.position.z);
        link3.position = new Vector3(0f, ax5.position.y, (link3Length + toolOffsetZ) / 2);
        // The enlarged plate is pushed toward the offset's sign. With toolOffsetY 40 the height is
        // 55 and the shift is (55 - 30) / 2 = 12.5, so the plate spans from 15 below Ax6 to 40
        // above it.
        float toolYOut = Mathf.Abs(toolOffsetY) <= 15? 0 : ((tool.localScale.y - linkSize) * toolOffsetY/Mathf.Abs(toolOffsetY))/2;
        float toolXOut = Mathf.Abs(toolOffsetX) <= 15 ? 0 :  ((tool.localScale.x - linkSize) * toolOffsetX / Mathf.Abs(toolOffsetX)) / 2;
        tool.position = new Vector3(toolXOut, ax6.position.y+ toolYOut, ax6.position.z- depth / 2);
        float verticalOfs = toolOffsetY == 0 ? 0 : toolOffsetY;
        float horizontalOfs = toolOffsetX == 0 ? 0 : toolOffsetX;
        // The plate has depth 1 and sits half a unit back, which puts the point's Z back on Ax6's
        // Z. Its X and Y are Ax6 plus the tool offsets.
        point.position = new Vector3(ax6.position.x + horizontalOfs, ax6.position.y +verticalOfs, tool.position.z+tool.localScale.z/2);

        // Parenting
        point.SetParent(tool);
        tool.SetParent(ax6);
        ax6.SetParent(ax5);
        link3.SetParent(ax5);
        ax5.SetParent(ax4);
        ax4.SetParent(ax3);
        link2.SetParent(ax3);
        ax3.SetParent(ax2);
        link1.SetParent(ax2);
        ax2.SetParent(ax1);
        armDirOfs.SetParent(ax1);
        armDirOfs3.SetParent(ax4);

        //Anlge initialization of movement axis
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset);
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);
    }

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
        armDirOfs.SetParent(transform);
        tool.SetParent(transform);
        point.SetParent(transform);
        armDirOfs3.SetParent(transform);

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
        // Link3 and Point are reset to 90 degrees about X; every other part is reset to identity.
        link3.transform.rotation = Quaternion.Euler(90,0,0);
        armDirOfs.transform.rotation = Quaternion.identity;
        tool.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.Euler(90, 0, 0); ;
        armDirOfs3.transform.rotation = Quaternion.identity;
    }
}
