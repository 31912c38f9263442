/*
 * Builds a rail-mounted arm model out of named child parts, with sizes taken from robotSelector.
 * Awake collects the parts, hooks CreateRobot to the selector's ReqRonotInfoUpdate event and
 * builds once. Each build first flattens every part back under this object with identity rotation.
 * It then sets scales and world positions from the selector's base offset, two link lengths and
 * three tool offsets. Last, it chains the parts into a parent hierarchy so that moving or turning
 * a joint carries everything beyond it. Positions must be set before the chaining, while no part
 * has a moved, turned or scaled parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateScalar12 : MonoBehaviour
{
    public RobotSelector robotSelector;

    /// <summary>
    /// Copies of the selector's dimensions, refreshed at the start of each build. Link lengths run
    /// along world z, while base offset and tool Z offset act along world y.
    /// </summary>
    float baseOffset, link1Length, link2Length, toolOffsetX, toolOffsetY, toolOffsetZ;

    Transform Ax1, Ax2, Ax3, Ax4, Bas0, Bas1;
    Transform Link1, Link2, Link3, ToolXY, ToolZ, Point;

    /// <summary>
    /// Transform.Find without a path searches only direct children, so each name must sit directly
    /// under this object; a missing one throws a NullReferenceException when .gameObject is read.
    /// </summary>
    void Awake()
    {
        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;
        Ax3 = transform.Find("Ax3").gameObject.transform;
        Ax4 = transform.Find("Ax4").gameObject.transform;
        Bas0 = transform.Find("Base0").gameObject.transform;
        Bas1 = transform.Find("Base1").gameObject.transform;
        Link1 = transform.Find("Link1").gameObject.transform;
        Link2 = transform.Find("Link2").gameObject.transform;
        Link3 = transform.Find("Link3").gameObject.transform;
        ToolXY = transform.Find("ToolXY").gameObject.transform;
        ToolZ = transform.Find("ToolZ").gameObject.transform;
        Point = transform.Find("Point").gameObject.transform;

        // Because the event is wired to CreateRobot, later selector updates rebuild these same
        // part objects in place.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        CreateRobot();
    }

    void CreateRobot()
    {
        // Needed for rebuilds after joints were moved or turned: without flattening, the new local
        // scales and positions would be combined with parent scales and rotations.
        Initialize();

        baseOffset = robotSelector.BaseOffset; link1Length = robotSelector.Link1Length; link2Length = robotSelector.Link2Length;
        toolOffsetX = robotSelector.ToolOffsetX; toolOffsetY = robotSelector.ToolOffsetY; toolOffsetZ = robotSelector.ToolOffsetZ;

        // Fixed drawing sizes: link width 30 and link height 10; joint pieces are 1 unit larger
        // than those.
        float thickness = 30, size = 10, axSize = thickness + 1, size2 = size + 1, size3 = 2;

        Ax1.localScale = new Vector3(1, 1, 1);
        Ax2.localScale = new Vector3(axSize * 1.4f, size3, axSize * 1.4f);
        Ax3.localScale = new Vector3(axSize, baseOffset + size2, axSize);
        Ax4.localScale = new Vector3(axSize, size2 / 2, axSize);
        Bas0.localScale = new Vector3(2000, 5, thickness * 1.5f);
        Bas1.localScale = new Vector3(thickness, 0.1f, thickness);
        Link1.localScale = new Vector3(thickness, size, link1Length);
        Link2.localScale = new Vector3(thickness, size, link2Length);
        Link3.localScale = new Vector3(thickness, size, thickness);

        // Tool bridge footprint: an offset within half a link width (15) keeps width 30; a larger
        // one grows it, e.g. toolOffsetX 50 gives 15 + 50 = 65.
        float emptyToolAreaX = Mathf.Abs(toolOffsetX) <= thickness / 2 ? thickness : thickness / 2 + Mathf.Abs(toolOffsetX);
        // A zero tool Z offset gets height 1 instead of 0 so the vertical piece keeps a nonzero
        // scale.
        float emptyToolAreaZ = Mathf.Abs(toolOffsetZ) == 0 ? 1 : Mathf.Abs(toolOffsetZ);
        // The tool Y offset is applied along world z (third scale component), like the link
        // lengths.
        float emptyToolAreaY = Mathf.Abs(toolOffsetY) <= thickness / 2 ? thickness : thickness / 2 + Mathf.Abs(toolOffsetY);

        ToolXY.localScale = new Vector3(emptyToolAreaX, 1, emptyToolAreaY);
        ToolZ.localScale = new Vector3(thickness, emptyToolAreaZ, thickness);
        Point.localScale = new Vector3(2, 0, 2);

        // The y value is half the rail's height scale (5 / 2 = 2.5); x 985 shifts the 2000-wide
        // rail along x.
        Bas0.position = new Vector3(985, Bas0.localScale.y / 2, 0);
        Bas1.position = new Vector3(0, size, 0);

        Ax1.position = new Vector3(0, size + Ax1.localScale.y, 0);
        Ax2.position = new Vector3(0, Bas0.localScale.y + Ax2.localScale.y, 0);
        Ax3.position = new Vector3(0, 0, 0);
        // Ax4 is the elbow, at the end of link 1 (z = link1Length) and at link height baseOffset +
        // 5.
        Ax4.position = new Vector3(0, baseOffset + Link1.localScale.y / 2, Ax3.position.z + link1Length);

        // Link1.localScale.y is 10, so links are centred 5 above baseOffset; each z puts a link's
        // centre half its length past its joint.
        Link1.position = new Vector3(0, baseOffset + Link1.localScale.y / 2, Ax3.position.z + Link1.localScale.z / 2);
        Link2.position = new Vector3(0, Ax4.position.y, Ax4.position.z + Link2.localScale.z / 2);
        Link3.position = new Vector3(0, Ax4.position.y, Ax4.position.z + link2Length);

        // The sign factor pulls the bridge back by half its width toward the link, e.g.
        // toolOffsetX 50 gives Link3.x + 50 - 32.5 = Link3.x + 17.5, spanning Link3.x - 15 to
        // Link3.x + 50. The division runs only when the offset exceeds 15, so it never divides by
        // zero.
        float emptyToolAreaPositionX =  Mathf.Abs(toolOffsetX) <= thickness / 2 ? Link3.position.x : Link3.position.x + toolOffsetX - ((ToolXY.localScale.x / 2) * (toolOffsetX / Mathf.Abs(toolOffsetX)));
        // The tool hangs below baseOffset by toolOffsetZ, e.g. 100 puts the 1-high plate at
        // baseOffset - 100 + 0.5; a zero offset puts it at baseOffset + 0.5.
        float emptyToolAreaPositionZ = Mathf.Abs(toolOffsetZ) == 0 ? baseOffset + emptyToolAreaZ / 2 : baseOffset - toolOffsetZ + ((ToolXY.localScale.y / 2) * (toolOffsetZ / Mathf.Abs(toolOffsetZ)));
        float emptyToolAreaPositionY = Mathf.Abs(toolOffsetY) <= thickness / 2 ? Link3.position.z : Link3.position.z + toolOffsetY - ((ToolXY.localScale.z / 2) * (toolOffsetY / Mathf.Abs(toolOffsetY)));

        ToolXY.position = new Vector3(emptyToolAreaPositionX, emptyToolAreaPositionZ, emptyToolAreaPositionY);

        // Example with toolOffsetZ 100: baseOffset - 99.5 + 50 = baseOffset - 49.5, halfway
        // between the plate and baseOffset + 0.5.
        float toolZPositionZ = toolOffsetZ == 0 ? emptyToolAreaPositionZ : emptyToolAreaPositionZ + (emptyToolAreaZ / 2) * (toolOffsetZ / Mathf.Abs(toolOffsetZ));

        ToolZ.position = new Vector3(Link3.position.x, toolZPositionZ, Link3.position.z);

        // Tool tip in world space: X offset on x, Y offset on z, Z offset downward on y.
        Point.position = new Vector3(Link3.position.x + toolOffsetX, baseOffset - toolOffsetZ, Link3.position.z + toolOffsetY);

        // SetParent keeps world placement by default, so the positions above survive. The chain
        // runs Point, tool pieces, Link3, Ax4, Ax2, so turning Ax2 swings both links and the tool.
        // Ax1 carries the column Ax3 and Bas1, and Bas0, Ax1 and Ax2 stay under this object.
        Point.SetParent(ToolXY);
        ToolXY.SetParent(ToolZ);
        ToolZ.SetParent(Link3);
        Link3.SetParent(Ax4);
        Ax4.SetParent(Ax2);
        Link2.SetParent(Ax4);
        Link1.SetParent(Ax2);
        Bas1.SetParent(Ax1);
        Ax3.SetParent(Ax1);
    }

    /// <summary>
    /// Detaches every part to this object while keeping world placement, then clears world
    /// rotation. Positions are left as they are for CreateRobot to overwrite.
    /// </summary>
    void Initialize()
    {
        Ax1.SetParent(transform); Ax2.SetParent(transform); Ax3.SetParent(transform); Ax4.SetParent(transform); Bas0.SetParent(transform); Bas1.SetParent(transform);
        Link1.SetParent(transform); Link2.SetParent(transform); Link3.SetParent(transform); ToolXY.SetParent(transform); ToolZ.SetParent(transform); Point.SetParent(transform);
        Ax1.transform.rotation = Quaternion.identity;
        Ax2.transform.rotation = Quaternion.identity;
        Ax3.transform.rotation = Quaternion.identity;
        Ax4.transform.rotation = Quaternion.identity;
        Bas0.transform.rotation = Quaternion.identity;
        Bas1.transform.rotation = Quaternion.identity;
        Link1.transform.rotation = Quaternion.identity;
        Link2.transform.rotation = Quaternion.identity;
        Link3.transform.rotation = Quaternion.identity;
        ToolXY.transform.rotation = Quaternion.identity;
        ToolZ.transform.rotation = Quaternion.identity;
        Point.transform.rotation = Quaternion.identity;
    }
}
