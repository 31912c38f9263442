/*
 * This builds a gantry model with a Y link running along Z between two vertical columns, from
 * child objects found by name and sized from RobotSelector data. Awake caches the parts,
 * subscribes CreateRobot to ReqRonotInfoUpdate, and builds once. Each build flattens the
 * hierarchy, scales the parts, places the fixed columns and axis blocks, and then nests the moving
 * parts. pointDir1 carries linkY and pointDir2, and pointDir2 carries the tool blocks and the tip.
 * ToolOffsetZ is drawn downward along -Y.
 */
using UnityEngine;

public class CreateCartesian7 : MonoBehaviour
{
    public RobotSelector robotSelector;
    float baseHeight, stroke1, stroke2, armDirOffset, ax1Offset, ax2Offset, ax3Offset, ax4Offset,
    toolOffsetY, toolOffsetZ;
    Transform pointDir1, pointDir2, Ax1, Ax2, linkY, linkZ1, linkZ2, toolYZ, toolOfsZ, toolOfsY, point;
    void Awake()
    {
        pointDir1 = transform.Find("point_Dir1").gameObject.transform;
        pointDir2 = transform.Find("point_Dir2").gameObject.transform;
        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;
        linkZ1 = transform.Find("LinkZ1").gameObject.transform;
        linkZ2 = transform.Find("LinkZ2").gameObject.transform;
        linkY = transform.Find("LinkY").gameObject.transform;
        toolYZ = transform.Find("ToolYZ").gameObject.transform;
        toolOfsZ = transform.Find("ToolOfsZ").gameObject.transform;
        toolOfsY = transform.Find("ToolOfsY").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    void CreateRobot()
    {
        // Flattening first stops the parenting below from compounding across repeated rebuilds.
        Initialize();
        //get robot data
        stroke1 = robotSelector.Stroke1;
        stroke2 = robotSelector.Stroke2;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;
        float axThickness = 10, linkThickness = 26, toolThickness = 30;
        //changing scale
        Ax1.localScale = new Vector3(linkThickness, axThickness, linkThickness);
        Ax2.localScale = Ax1.localScale;
        linkY.localScale = new Vector3(linkThickness, linkThickness, stroke1 + linkThickness);
        linkZ1.localScale = new Vector3(linkThickness, stroke2 + linkThickness , linkThickness);
        linkZ2.localScale = linkZ1.localScale;
        // If the offset fits within half the block (15), the plate is the block's depth. Otherwise
        // it reaches the offset; for example, 40 gives 15+40=55.
        float toolOfsYsxY = Mathf.Abs(toolOffsetY) <= toolThickness/2 ? toolThickness : toolThickness/2 + Mathf.Abs(toolOffsetY);
        // A zero Z offset gets height 0.001 instead of a zero scale. Otherwise the height is the
        // size of the offset.
        float toolOfsYsxZ = toolOffsetZ == 0 ? 0.001f : Mathf.Abs(toolOffsetZ);
        toolOfsY.localScale = new Vector3(toolThickness, 0.001f, toolOfsYsxY);
        toolOfsZ.localScale = new Vector3(toolThickness, toolOfsYsxZ, toolThickness);
        toolYZ.localScale = new Vector3(toolThickness, toolThickness, toolThickness);
        point.localScale = new Vector3(2, 0, 2);
        //changing position
        linkZ1.position = new Vector3( - linkThickness, linkZ1.localScale.y/2, - linkThickness);
        // The second column is stroke1 plus two link widths further along Z; with stroke1=300,
        // z=-26+352=326.
        linkZ2.position = new Vector3(linkZ1.position.x, linkZ1.position.y, linkZ1.position.z + stroke1 + linkThickness*2);
        // The block is placed beside the column at x=-26+13+10=-3. Its height uses its own Z scale
        // (26), giving 13.
        Ax1.position = new Vector3(linkZ1.position.x + linkZ1.localScale.x/2 + Ax1.localScale.y, Ax1.localScale.z/2, linkZ1.position.z);
        Ax2.position = new Vector3(Ax1.position.x, Ax1.position.y, linkZ2.position.z);


        //processing hierarchy
        pointDir1.position = new Vector3(0f, 0f, 0f);
        pointDir2.SetParent(pointDir1);
        pointDir2.localPosition = new Vector3(0f, 0f, 0f);
        linkY.SetParent(pointDir1);
        // The center at stroke1/2 spans Z -13..stroke1+13. X reuses linkZ1's world x (-26), so the
        // columns must be positioned first.
        linkY.localPosition = new Vector3(linkZ1.position.x, linkY.localScale.y/2, (linkY.localScale.z - linkThickness)/2);
        toolYZ.SetParent(pointDir2);
        toolYZ.localPosition = new Vector3(linkZ1.position.x, toolYZ.localScale.y/2, 0);
        toolOfsZ.SetParent(pointDir2);
        // This is half the Z plate's height, with the opposite sign to the offset. An offset of 40
        // gives -20, so the plate spans Y -40..0; an offset of 0 gives 0.
        float toolOfsFirstSegmentZ = toolOffsetZ == 0 ? 0 : -toolOfsZ.localScale.y/2 * toolOffsetZ/Mathf.Abs(toolOffsetZ);
        toolOfsZ.localPosition = new Vector3(linkZ1.position.x, toolOfsFirstSegmentZ, 0);
        toolOfsY.SetParent(pointDir2);
        // For offset 40 and depth 55 the center is 12.5, so the plate spans -15..40 along Z. The
        // sign factor mirrors this for negative offsets.
        float toolOfsYpZ = Mathf.Abs(toolOffsetY) <= toolThickness/2 ? 0 : (toolOfsY.localScale.z-toolThickness)/2 * toolOffsetY/Mathf.Abs(toolOffsetY);
        // Doubling the segment center gives the bottom of the vertical plate, so the flat plate
        // sits at the end of the tool drop.
        toolOfsY.localPosition = new Vector3(0, toolOfsFirstSegmentZ * 2 + toolOfsY.localScale.y, toolOfsYpZ);
        point.SetParent(pointDir2);
        // The tip is drawn ToolOffsetZ below pointDir2 and at the Y offset along Z, for example
        // (0, -40, 40).
        point.localPosition = new Vector3(0, -toolOffsetZ, toolOffsetY);

    }
    
    /// <summary>
    /// This re-parents every part to this transform, keeping world positions, so the next build
    /// starts from a flat hierarchy.
    /// </summary>
    void Initialize()
    {
        pointDir1.SetParent(transform);
        pointDir2.SetParent(transform);
        Ax1.SetParent(transform);
        Ax2.SetParent(transform);
        linkY.SetParent(transform);
        linkZ1.SetParent(transform);
        linkZ2.SetParent(transform);
        toolYZ.SetParent(transform);
        toolOfsZ.SetParent(transform);
        toolOfsY.SetParent(transform);
        point.SetParent(transform);
    }
}
