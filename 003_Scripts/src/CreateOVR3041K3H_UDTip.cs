/*
 * Builds a jointed robot model from dimensions held by a RobotSelector, and rebuilds it whenever
 * that selector's ReqRonotInfoUpdate delegate is invoked. Each build first moves every part back
 * under this object and clears its rotation. It then resizes the box parts, nests the P0 to P5
 * pivots into a chain, and hangs the visible parts on P3 and P5. Parts are found by name once, so
 * every rebuild reuses the same objects and references held elsewhere stay valid.
 */
using UnityEngine;

public class CreateOVR3041K3H_UDTip : MonoBehaviour
{
    public RobotSelector robotSelector;

    // Robot Parameter
    float baseHeight;
    float baseOffset;
    float link1Length;
    float link2Length;
    float link3Length;
    float extendOffset;
    float stroke4;
    float toolOffsetX;
    float toolOffsetY;
    float toolOffsetZ;

    // Axis & Link & Add Object
    Transform p0;
    Transform p1;
    Transform p2;
    Transform p3;
    Transform p4;
    Transform p5;
    Transform bas;
    Transform ax3;
    Transform link3;
    Transform link4;
    Transform toolZ;
    Transform toolXY;
    Transform point;

    void Awake()
    {
        // Each part must be a direct child of this object here, since Find with a plain name looks
        // only one level down; a missing name throws.
        p0 = transform.Find("P0").gameObject.transform;
        p1 = transform.Find("P1").gameObject.transform;
        p2 = transform.Find("P2").gameObject.transform;
        p3 = transform.Find("P3").gameObject.transform;
        p4 = transform.Find("P4").gameObject.transform;
        p5 = transform.Find("P5").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        link4 = transform.Find("Link4").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        // Later selector updates rebuild through the same path as this first build.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        CreateRobot();
    }

    void CreateRobot()
    {
        // Undoing the old nesting and rotations first keeps joint angles left by a controller from
        // skewing the new layout.
        Initialize();

        baseHeight = robotSelector.BaseHeight;
        baseOffset = robotSelector.BaseOffset;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;
        extendOffset = robotSelector.ExtendOfs1;
        stroke4 = robotSelector.Stroke4;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        float baseX = 130f;
        float linkX = 50f;
        float axis4Y = 10f;
        float axis3X = linkX + 1f;
        float axis3Y = axis4Y + 1f;

        // Scale
        bas.localScale = new Vector3(baseX, baseHeight, baseX);
        ax3.localScale = new Vector3(axis3X, axis3Y / 2, axis3X);
        link3.localScale = new Vector3(linkX, axis4Y, extendOffset);
        link4.localScale = new Vector3(linkX, stroke4, linkX);
        // Within half the link width the plate stays link-wide; beyond that it stretches from the
        // link's far edge to the offset, e.g. offset 100 gives 25 + 100 = 125.
        float toolXYScaleX = Mathf.Abs(toolOffsetX) <= linkX / 2 ? linkX : linkX / 2 + Mathf.Abs(toolOffsetX);
        // A zero Z offset becomes 0.001 so the scale never collapses.
        float toolZScaleY = (Mathf.Abs(toolOffsetZ) == 0) ? 0.001f : Mathf.Abs(toolOffsetZ);
        float toolXYScaleZ = Mathf.Abs(toolOffsetY) <= linkX / 2 ? linkX : linkX / 2 + Mathf.Abs(toolOffsetY);
        toolZ.localScale = new Vector3(linkX, toolZScaleY, linkX);
        toolXY.localScale = new Vector3(toolXYScaleX, 0.001f, toolXYScaleZ);
        point.localScale = new Vector3(2, 0, 2);

        // Link parent setting that automatically rotate axis
        p5.SetParent(p4);
        p4.SetParent(p3);
        p3.SetParent(p2);
        p2.SetParent(p1);
        p1.SetParent(p0);

        // Position
        float hand1PositionY = 91f;
        p0.position = new Vector3(0f, baseHeight + hand1PositionY, 0f);

        p1.localPosition = new Vector3(0f, 0f, 0f);
        p2.localPosition = new Vector3(0f, 0f, 230f);
        p3.localPosition = new Vector3(0f, 0f, 180f);
        // Uses P3's world height, set just above, so with unit-scale, unrotated pivots P4 lands at
        // world height baseOffset: baseHeight 200 and baseOffset 50 put P3 at 291 and give P4 a
        // local Y of -241.
        p4.localPosition = new Vector3(0f, baseOffset - p3.position.y, extendOffset);
        p5.localPosition = new Vector3(0f, 0f, 0f);

        ax3.SetParent(p3);
        link3.SetParent(p3);
        link4.SetParent(p5);
        point.SetParent(p5);
        toolXY.SetParent(p5);
        toolZ.SetParent(p5);

        // These half-size offsets make a part whose mesh is centered on its origin start at its
        // pivot: the base rests on y = 0, Link3 spans from P3 to P4, and Link4 stands on P5.
        bas.position = new Vector3(0f, bas.localScale.y / 2, 0f);
        ax3.localPosition = new Vector3(0f, ax3.localScale.y, 0f);
        link3.localPosition = new Vector3(0f, link3.localScale.y / 2, link3.localScale.z / 2);
        link4.localPosition = new Vector3(0f, link4.localScale.y / 2, 0f);

        // The sign factor shifts the plate toward the offset side: offset 100 with width 125 gives
        // 37.5, covering -25 to 100, and offset -100 gives -37.5, covering -100 to 25.
        float toolXYPositionX = Mathf.Abs(toolOffsetX) <= linkX / 2 ? 0 : toolOffsetX - toolXY.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);
        float toolZPositionY = -toolOffsetZ / 2f;
        float toolXYPositionZ = Mathf.Abs(toolOffsetY) <= linkX / 2 ? 0 : toolOffsetY - toolXY.localScale.z / 2 * toolOffsetY / Mathf.Abs(toolOffsetY);
        toolZ.localPosition = new Vector3(0f, toolZPositionY, 0f);
        toolXY.localPosition = new Vector3(toolXYPositionX, -toolOffsetZ, toolXYPositionZ);
        // Tool Y maps to the scene's Z axis, and the Z offset points downward.
        point.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);
    }

    /// <summary>
    /// Rotations are cleared in world space after unparenting, so each part starts unrotated before
    /// CreateRobot nests it again.
    /// </summary>
    void Initialize()
    {
        p0.SetParent(transform);
        p1.SetParent(transform);
        p2.SetParent(transform);
        p3.SetParent(transform);
        p4.SetParent(transform);
        p5.SetParent(transform);
        bas.SetParent(transform);
        ax3.SetParent(transform);
        link3.SetParent(transform);
        link4.SetParent(transform);
        toolZ.SetParent(transform);
        toolXY.SetParent(transform);
        point.SetParent(transform);

        p0.transform.rotation = Quaternion.identity;
        p1.transform.rotation = Quaternion.identity;
        p2.transform.rotation = Quaternion.identity;
        p3.transform.rotation = Quaternion.identity;
        p4.transform.rotation = Quaternion.identity;
        p5.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        link4.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
    }
}
