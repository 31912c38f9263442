/*
 * Builds a variant arm model whose last link stands upright, topped by a tool column and plate,
 * with an extension plate pulling the wrist back. It runs once in Awake and again whenever its
 * RobotSelector raises its update event. A build returns all fifteen parts to the root, sizes them
 * from the selector's values and places them in world space. It then chains them into joints by
 * parenting and shifts Ax2 to Ax4 so their side offsets carry everything mounted after them.
 */
using UnityEngine;

public class CreateArm33 : MonoBehaviour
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
    private float extendOfs1;
    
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
    private Transform toolXY;
    private Transform toolZ;
    private Transform point;
    private Transform armDirOfs;
    private Transform extendOfs;
    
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

        // The link width of 30 sets the housing size of 31 and a flat disc height of 7.75. That
        // height is used for the Ax1 and Ax5 discs, the arm direction plate's height and the
        // spacing around the last link.
        float linkSize = 30;
        float axSize = linkSize + 1;
        float ax5Height = axSize / 4;
        
        ax1.GetChild(0).localScale = new Vector3(axSize * 1.5f, ax5Height, axSize * 1.5f);
        ax2.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax2Offset) + axSize) / 2, axSize);
        ax3.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax3Offset) + axSize) / 2, axSize);
        ax4.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax4Offset) + axSize) / 2, axSize);
        ax5.GetChild(0).localScale = new Vector3(axSize, ax5Height, axSize);
        // The base stops half of (housing size plus disc height) below Ax2: baseHeight 100 gives a
        // base 100 - 19.375 = 80.625 tall, with Ax1 at that height.
        bas.localScale = new Vector3(linkSize * 1.5f, baseHeight - (axSize + ax5Height) / 2, linkSize * 1.5f);
        link1.localScale = new Vector3(linkSize, link1Length, linkSize);
        link2.localScale = new Vector3(linkSize, link2Length, linkSize);
        // Link3 is shortened by two disc heights; with the disc added above it, link3Length 100
        // gives an 84.5 link and puts Ax5 92.25 above Ax4.
        link3.localScale = new Vector3(linkSize, link3Length - ax5Height * 2, linkSize);
        float toolSizeY = Mathf.Abs(toolOffsetY) <= linkSize / 2 ? linkSize : linkSize / 2 + Mathf.Abs(toolOffsetY);
        const float toolSizeZ = 1f;
        float toolSizeX = Mathf.Abs(toolOffsetX) <= linkSize / 2 ? linkSize : linkSize / 2 + Mathf.Abs(toolOffsetX);
        // A zero tool length becomes 0.001 so the column keeps a nonzero scale; the plate lies
        // flat, so its Y-offset side is sized along its z axis.
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(linkSize, 0.001f, linkSize) : new Vector3(linkSize, toolOffsetZ, linkSize);
        toolXY.localScale = toolOffsetX == 0 && toolOffsetY == 0 ? new Vector3(0, toolSizeZ, 0) : new Vector3(toolSizeX, toolSizeZ, toolSizeY);
        point.localScale = new Vector3(2, 0, 2);
        armDirOfs.localScale = new Vector3(axSize * 1.5f, 0.5f, armDirOffset1);
        extendOfs.localScale = new Vector3(linkSize, 0.5f, extendOfs1);

        bas.position = new Vector3(0, bas.localScale.y / 2, 0);
        ax1.position = new Vector3(0, baseHeight - (axSize + ax5Height) / 2, 0);
        ax2.position = new Vector3(0, baseHeight, 0);
        ax2.GetChild(0).position = new Vector3(ax2.position.x - ax2Offset / 2, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0, ax2.position.y + link1.localScale.y, 0);
        ax3.GetChild(0).position = new Vector3(ax3.position.x - ax3Offset / 2, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(0, ax3.position.y + link2.localScale.y, 0);
        ax4.GetChild(0).position = new Vector3(ax4.position.x - ax4Offset / 2, ax4.position.y, ax4.position.z);
        // Ax5 and Ax6 are pulled back to z = -extendOfs1; the extension plate, centred at half
        // that, spans from z = 0 to there, one disc height below Ax5.
        ax5.position = new Vector3(0, ax4.position.y + link3.localScale.y + ax5Height, -extendOfs1);
        ax6.position = new Vector3(0, ax5.position.y, ax5.position.z);
        link1.position = new Vector3(0, ax2.position.y + link1.localScale.y / 2, 0);
        link2.position = new Vector3(0, ax3.position.y + link2.localScale.y / 2, 0);
        link3.position = new Vector3(0, ax4.position.y + link3.localScale.y / 2, 0);
        // The Y offset maps onto negative z: with toolOffsetY = 40, the plate depth of 55 is
        // centred 12.5 behind Ax6 and spans from 15 in front to 40 behind, and the point ends at z
        // = -40 - extendOfs1.
        float posY = Mathf.Abs(toolOffsetY) <= linkSize / 2 ? 0 : -(toolXY.localScale.z - linkSize) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2;
        float posX = Mathf.Abs(toolOffsetX) <= linkSize / 2 ? 0 : (toolXY.localScale.x - linkSize) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2;
        // The tool column starts one disc height above Ax6 and rises by toolOffsetZ; the 1-unit
        // plate is centred half a unit below its top, and the point sits on the plate's top face.
        toolZ.position = new Vector3(ax6.position.x, ax6.position.y + toolOffsetZ / 2 + ax5Height, ax6.position.z);
        toolXY.position = new Vector3(posX, ax6.position.y + toolOffsetZ - toolSizeZ / 2 + ax5Height, ax6.position.z + posY);
        float ptPosY = toolOffsetY == 0 ? 0 : -toolOffsetY;
        float ptPosX = toolOffsetX == 0 ? 0 : toolOffsetX;
        point.position = new Vector3(ptPosX, toolXY.position.y + toolXY.localScale.y / 2, ptPosY - extendOfs1);
        armDirOfs.position = new Vector3(0, ax1.position.y + ax5Height, armDirOfs.localScale.z / 2);
        extendOfs.position = new Vector3(0, ax5.position.y - ax5Height, -extendOfs.localScale.z / 2);
        
        // SetParent keeps world poses by default, so the chain runs Point, Tool_XY, Tool_Z, Ax5,
        // Ax4, Ax3, Ax2, Ax1, with each link and offset plate riding on a joint.
        point.SetParent(toolXY);
        toolXY.SetParent(toolZ);
        toolZ.SetParent(ax5);
        extendOfs.SetParent(ax5);
        ax5.SetParent(ax4);
        link3.SetParent(ax4);
        ax4.SetParent(ax3);
        link2.SetParent(ax3);
        ax3.SetParent(ax2);
        link1.SetParent(ax2);
        ax2.SetParent(ax1);
        armDirOfs.SetParent(ax1);

        // Applied after parenting, the shifts accumulate down the chain, so Ax4 ends at x =
        // ax2Offset + ax3Offset + ax4Offset. Ax2 also moves forward by armDirOffset1, the depth of
        // the plate left on Ax1.
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset1);
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);
    }

    /// <summary>
    /// Flattening the hierarchy and zeroing every rotation first means each rebuild sets world
    /// poses on free parts, so earlier joint angles and offset shifts do not stack.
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
        toolXY.SetParent(transform);
        toolZ.SetParent(transform);
        point.SetParent(transform);
        armDirOfs.SetParent(transform);
        extendOfs.SetParent(transform);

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
