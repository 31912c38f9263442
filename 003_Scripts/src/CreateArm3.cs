/*
 * Builds an arm model from primitive parts, once in Awake and again whenever its RobotSelector
 * raises its update event. Each build first returns all fourteen parts to the root with reset
 * rotations. It then sizes and places them in world space as an upright column, parents them into
 * a joint chain from Ax1 to the tool point, and finally shifts Ax2, Ax3 and Ax4 sideways so that
 * everything mounted after each of them moves along.
 */
using UnityEngine;

public class CreateArm3 : MonoBehaviour
{ 
    public RobotSelector robotSelector;
    
    private float baseHeight;
    private float link1Length;
    private float link2Length;
    private float link3Length;
    private float armDirOffset1;
    private float armDirOffset3;
    private float ax2Offset;
    private float ax3Offset;
    private float ax4Offset;
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;
    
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
    private Transform armDirOfs3;
    private Transform tool;
    private Transform point;
    private const float linkSize = 30f;
    private const float axSize = 31f;
    private const float ax1Height = 7.75f;
    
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
        armDirOfs = transform.Find("ArmDirOffset").gameObject.transform;
        armDirOfs3 = transform.Find("ArmDirOffset3").gameObject.transform;
        tool = transform.Find("Tool").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        
        // After this subscription, every update from the selector rebuilds the same parts in
        // place; Initialize is what lets a rebuild start from a flat hierarchy.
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
        // A zero value becomes 0.001, so Ax5 sits slightly above Ax4 instead of at exactly its
        // height.
        armDirOffset3 = robotSelector.ArmDirOffset3 == 0 ? 0.001f : robotSelector.ArmDirOffset3;
        ax2Offset = robotSelector.Ax2Offset;
        ax3Offset = robotSelector.Ax3Offset;
        ax4Offset = robotSelector.Ax4Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;
        
        ax1.GetChild(0).localScale = new Vector3(axSize * 1.5f, ax1Height, axSize * 1.5f);
        // Housing size grows with the offset's magnitude, so negative and positive offsets give
        // the same size; with axSize 31 and an offset of 40, the y scale is (40 + 31) / 2 = 35.5.
        ax2.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax2Offset) + axSize) / 2, axSize);
        ax3.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax3Offset) + axSize) / 2, axSize);
        ax4.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax4Offset) + axSize) / 2, axSize);
        ax5.GetChild(0).localScale = new Vector3(axSize, axSize / 2, axSize);
        bas.localScale = new Vector3(linkSize * 1.5f, baseHeight - 19.375f, linkSize * 1.5f);
        link1.localScale = new Vector3(linkSize, link1Length, linkSize);
        link2.localScale = new Vector3(linkSize, link2Length, linkSize);
        link3.localScale = new Vector3(linkSize, link3Length + toolOffsetZ, linkSize);
        armDirOfs.localScale = new Vector3(axSize * 1.5f, 0.5f, armDirOffset1);
        armDirOfs3.localScale = new Vector3(linkSize, armDirOffset3 + 15, linkSize);
        // A tool plate side stays at the link width of 30 until its offset passes 15, then becomes
        // 15 plus the offset's magnitude; toolOffsetY = 40 gives 55.
        float toolSizeY = Mathf.Abs(toolOffsetY) <= 15 ? linkSize : 15 + Mathf.Abs(toolOffsetY);
        const float toolSizeZ = 1f;
        float toolSizeX = Mathf.Abs(toolOffsetX) <= 15 ? linkSize : 15 + Mathf.Abs(toolOffsetX);
        tool.localScale = toolOffsetX == 0 && toolOffsetY == 0 ? new Vector3(0, 0, toolSizeZ) : new Vector3(toolSizeX, toolSizeY, toolSizeZ);
        point.localScale = new Vector3(2, 0, 2);

        bas.position = new Vector3(0, bas.localScale.y / 2, 0);
        ax1.position = new Vector3(0, baseHeight - 19.375f, 0);
        ax2.position = new Vector3(0, baseHeight, 0);
        // The housing moves half the offset the other way; once the joint is shifted by the full
        // offset below, the housing centre lands midway, e.g. offset 40 puts the joint at x = 40
        // and the housing centre at 20.
        ax2.GetChild(0).position = new Vector3(ax2.position.x - ax2Offset / 2, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0, ax2.position.y + link1Length, 0);
        ax3.GetChild(0).position = new Vector3(ax3.position.x - ax3Offset / 2, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(0, ax3.position.y + link2Length, 0);
        ax4.GetChild(0).position = new Vector3(ax4.position.x - ax4Offset / 2, ax4.position.y, ax4.position.z);
        ax5.position = new Vector3(0, ax4.position.y + armDirOffset3, 0);
        ax5.GetChild(0).position = new Vector3(ax5.position.x - ax4Offset / 2, ax5.position.y, ax5.position.z);
        // Ax6 sits at Ax5's height, out along z by link plus tool length; Link3, tipped onto z in
        // Initialize, is centred halfway so it spans from z = 0 to Ax6.
        ax6.position = new Vector3(0, ax5.position.y, link3Length + toolOffsetZ);
        link1.position = new Vector3(0, ax2.position.y + link1.localScale.y / 2, 0);
        link2.position = new Vector3(0, ax3.position.y + link2.localScale.y / 2, 0);
        armDirOfs.position = new Vector3(0, ax1.position.y + ax1Height, armDirOfs.localScale.z / 2);
        armDirOfs3.position = new Vector3(ax4.position.x, ax4.position.y + armDirOfs3.localScale.y / 2, ax4.position.z);
        link3.position = new Vector3(0, ax5.position.y, (link3Length + toolOffsetZ) / 2);
        // Past 15, the plate moves toward the offset's sign by half its extra size: with
        // toolOffsetY = 40, the 55-wide plate is centred at 12.5 and spans -15 to 40, covering the
        // link's far edge and reaching the offset.
        float posY = Mathf.Abs(toolOffsetY) <= 15 ? 0 : (tool.localScale.y - linkSize) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2;
        float posX = Mathf.Abs(toolOffsetX) <= 15 ? 0 : (tool.localScale.x - linkSize) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2;
        // The plate, 1 unit deep, is centred half a unit behind Ax6, so its front face lies at
        // Ax6's z; the point is placed there at the X and Y offsets.
        tool.position = new Vector3(posX, ax6.position.y + posY, ax6.position.z - toolSizeZ / 2);
        float ptPosY = toolOffsetY == 0 ? 0 : toolOffsetY;
        float ptPosX = toolOffsetX == 0 ? 0 : toolOffsetX;
        point.position = new Vector3(ax6.position.x + ptPosX, ax6.position.y + ptPosY, tool.position.z + tool.localScale.z/2);
        
        // SetParent keeps world poses by default, so the layout above survives. The chain runs
        // Point, Tool, Ax6, Ax5, Ax4, Ax3, Ax2, Ax1, with each link and offset plate riding on a
        // joint.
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

        // Running after parenting makes the shifts add down the chain: ax2Offset 10 and ax3Offset
        // 5 leave Ax3 at x = 15. Ax2 also moves forward in z by armDirOffset1, the depth of the
        // plate on Ax1.
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset1);
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);
    }

    /// <summary>
    /// Without this reset, a rebuild would place parts still nested under the previous chain and
    /// inherit its angles and shifts. Link3 and Point are tipped 90 degrees about X so their y
    /// scale lies along world z.
    /// </summary>
    private void Initialize()
    {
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
        armDirOfs3.SetParent(transform);
        tool.SetParent(transform);
        point.SetParent(transform);

        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        ax5.transform.rotation = Quaternion.identity;
        ax6.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        armDirOfs.transform.rotation = Quaternion.identity;
        armDirOfs3.transform.rotation = Quaternion.identity;
        tool.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
    }
}
