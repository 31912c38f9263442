/*
 * This builds a gantry model with a horizontal X link and two vertical Z columns from child
 * objects found by name, sized from RobotSelector data. Awake caches the parts, subscribes
 * CreateRobot to ReqRonotInfoUpdate, and builds once. Each build flattens the hierarchy, scales
 * the parts, places the fixed columns and axis blocks, and then nests the moving parts. pointDir1
 * carries linkX and pointDir2, and pointDir2 carries the tool blocks and the tip. ToolOffsetZ is
 * drawn downward along -Y.
 */
using UnityEngine;

public class CreateCartesian6 : MonoBehaviour
{
    public RobotSelector robotSelector;
    float baseHeight, stroke1, stroke2, armDirOffset, ax1Offset, ax2Offset, ax3Offset, ax4Offset, toolOffsetX, toolOffsetZ;
    Transform pointDir1, pointDir2, Ax1, Ax2, linkX, linkZ2, linkZ1, toolXZ, toolOfsZ, toolOfsX, point;
    void Awake()
    {
        pointDir1 = transform.Find("point_Dir1").gameObject.transform;
        pointDir2 = transform.Find("point_Dir2").gameObject.transform;
        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;
        linkZ2 = transform.Find("LinkZ2").gameObject.transform;
        linkZ1 = transform.Find("LinkZ1").gameObject.transform;
        linkX = transform.Find("LinkX").gameObject.transform;
        toolXZ = transform.Find("ToolXZ").gameObject.transform;
        toolOfsZ = transform.Find("ToolOfsZ").gameObject.transform;
        toolOfsX = transform.Find("ToolOfsX").gameObject.transform;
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
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetZ = robotSelector.ToolOffsetZ;
        float axThickness = 10, linkThickness = 26, toolThickness = 30;
        //changing scale
        Ax1.localScale = new Vector3(linkThickness, axThickness, linkThickness);
        Ax2.localScale = Ax1.localScale;
        linkX.localScale = new Vector3(stroke1 + linkThickness, linkThickness, linkThickness);
        linkZ1.localScale = new Vector3(linkThickness, stroke2 + linkThickness , linkThickness);
        linkZ2.localScale = linkZ1.localScale;
        // If the offset fits within half the block (15), the X plate is the block's width.
        // Otherwise it reaches the offset; for example, 40 gives 15+40=55.
        float toolOfsXsxX = Mathf.Abs(toolOffsetX) <= toolThickness/2 ? toolThickness : toolThickness/2 + Mathf.Abs(toolOffsetX);
        // A zero Z offset gets height 0.001 instead of a zero scale. Otherwise the height is the
        // size of the offset.
        float toolOfsXsxZ = toolOffsetZ == 0 ? 0.001f : Mathf.Abs(toolOffsetZ);
        toolOfsX.localScale = new Vector3(toolOfsXsxX, 0.001f, toolThickness);
        toolOfsZ.localScale = new Vector3(toolThickness, toolOfsXsxZ, toolThickness);
        toolXZ.localScale = new Vector3(toolThickness, toolThickness, toolThickness);
        point.localScale = new Vector3(2, 0, 2);
        //changing position
        linkZ1.position = new Vector3( - linkThickness, linkZ1.localScale.y/2, - toolThickness);
        // The second column is stroke1 plus two link widths further along X; with stroke1=300,
        // x=-26+352=326.
        linkZ2.position = new Vector3(linkZ1.position.x + stroke1 + linkThickness*2, linkZ1.position.y, linkZ1.position.z);
        // The block's Y uses its own Z scale (26), giving 13. Its Z is -30+13+10=-7, so it sits
        // just in front of the column.
        Ax1.position = new Vector3(linkZ1.position.x, Ax1.localScale.z/2, linkZ1.position.z + linkZ1.localScale.z/2 + Ax1.localScale.y);
        Ax2.position = new Vector3(linkZ2.position.x, Ax1.position.y, Ax1.position.z);


        //processing hierarchy
        pointDir1.position = new Vector3(0f, 0f, 0f);
        pointDir2.SetParent(pointDir1);
        pointDir2.localPosition = new Vector3(0f, 0f, 0f);
        linkX.SetParent(pointDir1);
        // The center at stroke1/2 spans -13..stroke1+13 along X. Z reuses linkZ1's world z (-30),
        // which is why the columns are placed before this line.
        linkX.localPosition = new Vector3((linkX.localScale.x - linkThickness)/2, linkX.localScale.y/2, linkZ1.position.z);
        toolXZ.SetParent(pointDir2);
        toolXZ.localPosition = new Vector3(0, toolXZ.localScale.y/2, linkZ1.position.z);
        toolOfsZ.SetParent(pointDir2);
        // This is half the Z plate's height, with the opposite sign to the offset. An offset of 40
        // gives -20, so the plate spans Y -40..0; an offset of 0 gives 0.
        float toolOfsFirstSegmentZ = toolOffsetZ == 0 ? 0 : -toolOfsZ.localScale.y/2 * toolOffsetZ/Mathf.Abs(toolOffsetZ);
        toolOfsZ.localPosition = new Vector3(0, toolOfsFirstSegmentZ, linkZ1.position.z);
        toolOfsX.SetParent(pointDir2);
        // For offset 40 and width 55 the center is 12.5, so the plate spans -15..40. The sign
        // factor mirrors this for negative offsets.
        float toolOfsXpX = Mathf.Abs(toolOffsetX) <= toolThickness/2 ? 0 : (toolOfsX.localScale.x-toolThickness)/2 * toolOffsetX/Mathf.Abs(toolOffsetX);
        // Doubling the segment center gives the far end of the vertical plate (-40 for offset 40).
        // This drops the flat plate to the bottom of the tool drop.
        toolOfsX.localPosition = new Vector3(toolOfsXpX, toolOfsFirstSegmentZ * 2 + toolOfsX.localScale.y, 0);
        point.SetParent(pointDir2);
        // The tip is drawn at the X offset and ToolOffsetZ below pointDir2, for example (40, -40,
        // 0).
        point.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, 0);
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
        linkX.SetParent(transform);
        linkZ1.SetParent(transform);
        linkZ2.SetParent(transform);
        toolXZ.SetParent(transform);
        toolOfsZ.SetParent(transform);
        toolOfsX.SetParent(transform);
        point.SetParent(transform);
    }
}
