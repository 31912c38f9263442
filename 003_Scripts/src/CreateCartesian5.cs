/*
 * This builds a two-axis gantry model from child objects found by name, sizing and placing them
 * from RobotSelector's strokes and tool offsets. Awake caches the parts, subscribes CreateRobot to
 * the selector's ReqRonotInfoUpdate, and builds once. Each build first flattens the hierarchy,
 * then sets scales, then derives positions from those scales, then nests the moving parts. Moving
 * pointDir1 carries linkY and pointDir2. Moving pointDir2 carries the tool blocks and the tip
 * point.
 */
using UnityEngine;

public class CreateCartesian5 : MonoBehaviour
{
    public RobotSelector robotSelector;
    float baseHeight, stroke1, stroke2, armDirOffset, ax1Offset, ax2Offset, ax3Offset, ax4Offset, toolOffsetX, toolOffsetY;
    Transform pointDir1, pointDir2, Ax1, Ax2, linkY, linkX1, linkX2, toolXY, toolZ, point;
    void Awake()
    {
        pointDir1 = transform.Find("point_Dir1").gameObject.transform;
        pointDir2 = transform.Find("point_Dir2").gameObject.transform;
        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;
        linkY = transform.Find("LinkY").gameObject.transform;
        linkX1 = transform.Find("LinkAx1").gameObject.transform;
        linkX2 = transform.Find("LinkAx2").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        // Because of this subscription, each later selector update rebuilds the model through the
        // same path as the first build.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    void CreateRobot()
    {
        // The parts are re-nested below on every build. Flattening them first keeps each new
        // localPosition from being measured against a parent left over from the previous build.
        Initialize();
        //get robot data
        stroke1 = robotSelector.Stroke1;
        stroke2 = robotSelector.Stroke2;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        // These are fixed model sizes in scene units. Each link is padded by linkThickness, so it
        // covers its stroke plus one block width.
        float axThickness = 10, linkThickness = 26, toolThickness = 30;
        //changing scale
        Ax1.localScale = new Vector3(linkThickness, axThickness, linkThickness);
        Ax2.localScale = Ax1.localScale;
        linkY.localScale = new Vector3(linkThickness, linkThickness, stroke1 + linkThickness);
        linkX1.localScale = new Vector3(stroke2 + linkThickness, linkThickness , linkThickness);
        linkX2.localScale = linkX1.localScale;
        // If the offset fits within half the tool block (15), the plate is the block's width.
        // Otherwise it reaches from the block's far edge to the offset; for example, an offset of
        // 40 gives 15+40=55.
        float toolXYsxX = Mathf.Abs(toolOffsetX) <= toolThickness/2 ? toolThickness : toolThickness/2 + Mathf.Abs(toolOffsetX);
        // The Z-facing size uses the bare offset instead, so an offset of 40 gives 40.
        float toolXYsxY = Mathf.Abs(toolOffsetY) <= toolThickness/2 ? toolThickness : Mathf.Abs(toolOffsetY);
        // A thickness of 0.001 makes the tool plate an almost flat sheet.
        toolXY.localScale = new Vector3(toolXYsxX, 0.001f, toolXYsxY);
        toolZ.localScale = new Vector3(toolThickness, toolThickness, toolThickness);
        point.localScale = new Vector3(2, 0, 2);

        //changing position
        linkX2.position = new Vector3((linkX2.localScale.x - linkY.localScale.x)/2, (linkX2.localScale.y)/2, (-linkX2.localScale.z - toolThickness)/2);
        // linkX1 is shifted along Z by stroke1 plus two link widths; with stroke1=300 that gives
        // z=-28+352=324.
        linkX1.position = new Vector3(linkX2.position.x, linkX2.position.y, linkX2.position.z + stroke1 + linkThickness*2);
        // The axis block sits above its link at y=26+10=36.
        Ax1.position = new Vector3(0, linkX1.localScale.y + Ax1.localScale.y, linkX1.position.z);
        Ax2.position = new Vector3(0, linkX2.localScale.y + Ax2.localScale.y, linkX2.position.z);

        //processing hierarchy
        pointDir1.position = new Vector3(0f, 0f, 0f);
        pointDir2.SetParent(pointDir1);
        pointDir2.localPosition = new Vector3(0f, 0f, 0f);
        linkY.SetParent(pointDir1);
        // This center puts the link's Z span at -15..stroke1+11, starting half a tool block behind
        // the origin.
        linkY.localPosition = new Vector3(0, linkY.localScale.y/2, (linkY.localScale.z - toolThickness)/2);
        toolZ.SetParent(pointDir2);
        toolZ.localPosition = new Vector3(0, toolZ.localScale.y/2, 0);
        toolXY.SetParent(pointDir2);
        // This shifts the plate so its outer edge lands on the offset. Offset 40 with width 55
        // gives center 12.5 and a span of -15..40. The sign factor mirrors the shift for negative
        // offsets.
        float toolXYpX = Mathf.Abs(toolOffsetX) <= toolThickness/2 ? 0 : toolOffsetX - toolXY.localScale.x/2 * toolOffsetX/Mathf.Abs(toolOffsetX);
        float toolXYpY = toolXY.localScale.y/2;
        // Offset 40 with depth 40 gives center 20, so the plate spans 0..40.
        float toolXYpZ = Mathf.Abs(toolOffsetY) <= toolThickness/2 ? 0 : toolOffsetY - toolXY.localScale.z/2 * toolOffsetY/Mathf.Abs(toolOffsetY);
        toolXY.localPosition = new Vector3(toolXYpX, toolXYpY, toolXYpZ);
        point.SetParent(pointDir2);
        // The tip marker sits at the tool offset, taking X from ToolOffsetX and Z from
        // ToolOffsetY.
        point.localPosition = new Vector3(toolOffsetX, 0, toolOffsetY);
    }

    /// <summary>
    /// This returns every part to this transform with its world position kept, undoing the nesting
    /// from the previous build.
    /// </summary>
    void Initialize()
    {
        pointDir1.SetParent(transform);
        pointDir2.SetParent(transform);
        Ax1.SetParent(transform);
        Ax2.SetParent(transform);
        linkY.SetParent(transform);
        linkX1.SetParent(transform);
        linkX2.SetParent(transform);
        toolZ.SetParent(transform);
        toolXY.SetParent(transform);
        point.SetParent(transform);

    }
}
