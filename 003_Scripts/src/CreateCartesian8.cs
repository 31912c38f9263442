/*
 * This builds a three-axis gantry model from child objects found by name, sized from
 * RobotSelector's three strokes and tool offsets. Awake caches the parts, subscribes CreateRobot
 * to ReqRonotInfoUpdate, and builds once. Each build flattens the hierarchy, scales the parts,
 * hangs the fixed X links and axis blocks under an offset origin, and then nests the moving parts.
 * The chain is pointDir1, then pointDir2, then pointDir3. pointDir1 carries linkY, pointDir2
 * carries toolA, and pointDir3 carries the vertical link, the tool parts and the tip. ToolOffsetZ
 * is drawn downward along -Y.
 */
using UnityEngine;

public class CreateCartesian8 : MonoBehaviour
{
    public RobotSelector robotSelector;
    float baseHeight, stroke1, stroke2, stroke3, armDirOffset, ax1Offset, ax2Offset, ax3Offset, ax4Offset,
    toolOffsetX, toolOffsetY, toolOffsetZ;
    Transform ofsOrigin, pointDir1, pointDir2, pointDir3, Ax1, Ax2, linkY, linkX1, linkX2, linkZ, toolXY, toolZ, toolA, point;
    void Awake()
    {
        ofsOrigin = transform.Find("ofsOrigin").gameObject.transform;
        pointDir1 = transform.Find("point_Dir1").gameObject.transform;
        pointDir2 = transform.Find("point_Dir2").gameObject.transform;
        pointDir3 = transform.Find("point_Dir3").gameObject.transform;
        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;
        linkY = transform.Find("LinkY").gameObject.transform;
        linkX1 = transform.Find("LinkX1").gameObject.transform;
        linkX2 = transform.Find("LinkX2").gameObject.transform;
        linkZ = transform.Find("LinkZ").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        toolA = transform.Find("ToolA").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    void CreateRobot()
    {
        // Every part, including ofsOrigin and its children, is returned to this transform first.
        // This keeps the parenting below from compounding across rebuilds.
        Initialize();
        //get robot data
        stroke1 = robotSelector.Stroke1;
        stroke2 = robotSelector.Stroke2;
        stroke3 = robotSelector.Stroke3;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;
        float axThickness = 10, linkThickness = 26, toolThickness = 30;
        //changing scale
        Ax1.localScale = new Vector3(linkThickness, axThickness, linkThickness);
        Ax2.localScale = Ax1.localScale;
        linkY.localScale = new Vector3(linkThickness, linkThickness, stroke1 + linkThickness);
        linkX1.localScale = new Vector3(stroke2 + linkThickness, linkThickness , linkThickness);
        linkX2.localScale = linkX1.localScale;
        linkZ.localScale = new Vector3(linkThickness, stroke3 + linkThickness , linkThickness);
        toolA.localScale = new Vector3(toolThickness, toolThickness, toolThickness);
        // The tool's vertical drop is exactly as tall as the Z offset's size, so an offset of 50
        // gives 50.
        float toolZsxY = Mathf.Abs(toolOffsetZ);
        toolZ.localScale = new Vector3(linkThickness, toolZsxY, linkThickness);
        // This uses half a link width (13) as the threshold. An offset of 40 gives 13+40=53; an
        // offset of 13 or less gives 26.
        float toolXYsxX = Mathf.Abs(toolOffsetX) <= linkThickness/2 ? linkThickness : linkThickness/2 + Mathf.Abs(toolOffsetX);
        float toolXYsxZ = Mathf.Abs(toolOffsetY) <= linkThickness/2 ? linkThickness : linkThickness/2 + Mathf.Abs(toolOffsetY);
        toolXY.localScale = new Vector3(toolXYsxX, 0.001f, toolXYsxZ);
        point.localScale = new Vector3(2, 0, 2);
        
        //changing position
        ofsOrigin.position = new Vector3( - (linkY.localScale.x + toolA.localScale.x)/2, 0, - (linkX1.localScale.z + toolA.localScale.z)/2);
        linkX1.SetParent(ofsOrigin);
        // With stroke2=200, linkX1 is 226 wide and centered at local x=100, so it spans -13..213
        // from ofsOrigin.
        linkX1.localPosition = new Vector3((linkX1.localScale.x - linkY.localScale.x)/2, linkX1.localScale.y/2, 0);
        linkX2.SetParent(ofsOrigin);
        // The second X link is placed one link width plus linkY's length further along Z:
        // 13+13+stroke1+26. With stroke1=300 that is 352.
        linkX2.localPosition = new Vector3((linkX2.localScale.x - linkY.localScale.x)/2, linkX2.localScale.y/2, linkX2.localScale.z/2 + linkX1.localScale.z/2 + linkY.localScale.z);
        Ax1.SetParent(ofsOrigin);
        // The block sits on top of its link at local y=26+10=36.
        Ax1.localPosition = new Vector3(0, linkX1.localScale.y + Ax1.localScale.y, 0);
        Ax2.SetParent(ofsOrigin);
        // Reading linkX2.localPosition.z keeps this block aligned with the link placed just above.
        Ax2.localPosition = new Vector3(0, linkX2.localScale.y + Ax2.localScale.y, linkX2.localPosition.z);


        //processing hierarchy
        pointDir1.position = new Vector3(0f, 0f, 0f);
        pointDir2.SetParent(pointDir1);
        pointDir2.localPosition = new Vector3(0f, 0f, 0f);
        linkY.SetParent(pointDir1);
        // The link is shifted one link width back on X. Its Z center (L-30)/2, where L=stroke1+26,
        // makes it start at z=-15.
        linkY.localPosition = new Vector3(- linkThickness, linkY.localScale.y/2, (linkY.localScale.z - toolThickness)/2);
        toolA.SetParent(pointDir2);
        // toolA sits one link width back on X, in line with linkY, and rests on the ground at half
        // its height.
        toolA.localPosition = new Vector3(-linkThickness, toolA.localScale.y/2, 0);
        pointDir3.SetParent(pointDir2);
        pointDir3.localPosition = new Vector3(0f, 0f, 0f);
        linkZ.SetParent(pointDir3);
        // The vertical link rises from pointDir3's origin, spanning y 0..stroke3+26.
        linkZ.localPosition = new Vector3(0, linkZ.localScale.y/2, 0);
        toolZ.SetParent(pointDir3);
        // Centering at -offset/2 makes the drop span 0..-offset. An offset of 50 gives a center of
        // -25 and a span of -50..0; a negative offset hangs it upward instead.
        float toolZpY = -toolOffsetZ/2;
        toolZ.localPosition = new Vector3(0, toolZpY, 0);
        toolXY.SetParent(pointDir3);
        // For offset 40 with width 53 this gives 40-26.5=13.5, spanning -13..40. The sign factor
        // mirrors this for negative offsets.
        float toolXYpX = Mathf.Abs(toolOffsetX) <= toolThickness/2 ? 0 : toolOffsetX - toolXY.localScale.x/2 * toolOffsetX/Mathf.Abs(toolOffsetX);
        // The flat plate is set at the lower end of the tool drop, lifted by half its 0.001
        // thickness.
        float toolXYpY = -toolOffsetZ + toolXY.localScale.y/2;
        float toolXYpZ = Mathf.Abs(toolOffsetY) <= toolThickness/2 ? 0 : toolOffsetY - toolXY.localScale.z/2 * toolOffsetY/Mathf.Abs(toolOffsetY);
        toolXY.localPosition = new Vector3(toolXYpX, toolXYpY, toolXYpZ);
        point.SetParent(pointDir3);
        // The tip marker sits at the full tool offset, for example (40, -50, 30) for offsets X=40,
        // Y=30 and Z=50.
        point.localPosition = new Vector3(toolOffsetX, - toolOffsetZ, toolOffsetY);;
    }
    
    /// <summary>
    /// This restores the flat hierarchy with world positions kept, so each rebuild starts from the
    /// same parenting.
    /// </summary>
    void Initialize()
    {
        ofsOrigin.SetParent(transform);
        pointDir1.SetParent(transform);
        pointDir2.SetParent(transform);
        pointDir3.SetParent(transform);
        Ax1.SetParent(transform);
        Ax2.SetParent(transform);
        linkY.SetParent(transform);
        linkX2.SetParent(transform);
        linkX1.SetParent(transform);
        linkZ.SetParent(transform);
        toolA.SetParent(transform);
        toolXY.SetParent(transform);
        toolZ.SetParent(transform);
        point.SetParent(transform);
    }
}
