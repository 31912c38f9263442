/*
 * Builds a three-joint horizontal arm on a vertical base from named child parts, with sizes from
 * robotSelector. Awake collects the parts, subscribes CreateRobot to the selector's
 * ReqRonotInfoUpdate event and builds once. Each build flattens all parts under this object, sets
 * scales and world positions, then chains them Ax1 → Ax2 → Ax3 so each joint carries the links and
 * tool beyond it. Because SetParent keeps world placement, all positions are computed as plain
 * world coordinates before the chaining.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateScalar2 : MonoBehaviour
{
    public RobotSelector robotSelector;

    //デフォルトデータ
    float baseOffset, link1Length, link2Length, toolOffsetX, toolOffsetY, toolOffsetZ;

    Transform Ax1, Ax2, Ax3, Bas, Link1, Link2, Link3, ToolXY, ToolZ, Point;

    void Awake()
    {
        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;
        Ax3 = transform.Find("Ax3").gameObject.transform;
        Bas = transform.Find("Base").gameObject.transform;
        Link1 = transform.Find("Link1").gameObject.transform;
        Link2 = transform.Find("Link2").gameObject.transform;
        Link3 = transform.Find("Link3").gameObject.transform;
        ToolXY = transform.Find("Tool_XY").gameObject.transform;
        ToolZ = transform.Find("Tool_Z").gameObject.transform;
        Point = transform.Find("Point").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        CreateRobot();
    }


    // ロボットアームの生成
    void CreateRobot()
    {

        // Resets the hierarchy and rotations first so the new scales and positions are not
        // combined with a previous pose.
        Initialize();

        baseOffset = robotSelector.BaseOffset; link1Length = robotSelector.Link1Length; link2Length = robotSelector.Link2Length;
        toolOffsetX = robotSelector.ToolOffsetX; toolOffsetY = robotSelector.ToolOffsetY; toolOffsetZ = robotSelector.ToolOffsetZ;

        // Fixed sizes: link width 30 and link height 10; joint pieces are 1 unit wider.
        float thickness = 30, size = 10, axSize = thickness + 1, size2 = size + 1;

        // Sizes go on each joint's first child, not on the joint transform itself, whose own scale
        // is left as it is.
        Ax1.GetChild(0).localScale = new Vector3(axSize, size2 / 2, axSize);
        Ax2.GetChild(0).localScale = new Vector3(axSize, size2 / 2, axSize);
        Ax3.GetChild(0).localScale = new Vector3(axSize, size2 / 2, axSize);
        // Base height grows with twice baseOffset and twice toolOffsetZ. For example, baseOffset
        // 200 and toolOffsetZ 0 give 410; half of that is 205, which matches Ax1's height of 5 +
        // 200.
        Bas.localScale = new Vector3(thickness * 1.5f, size + (baseOffset * 2) + (toolOffsetZ * 2), thickness * 1.5f);
        Link1.localScale = new Vector3(thickness, size, link1Length);
        Link2.localScale = new Vector3(thickness, size, link2Length);
        Link3.localScale = new Vector3(thickness, size, thickness);

        float emptyToolAreaX = Mathf.Abs(toolOffsetX) <= thickness / 2 ? thickness : thickness / 2 + Mathf.Abs(toolOffsetX);
        float emptyToolAreaZ = Mathf.Abs(toolOffsetZ) == 0 ? 1 : Mathf.Abs(toolOffsetZ);
        float emptyToolAreaY = Mathf.Abs(toolOffsetY) <= thickness / 2 ? thickness : thickness / 2 + Mathf.Abs(toolOffsetY);

        ToolXY.localScale = new Vector3(emptyToolAreaX, 1, emptyToolAreaY);
        ToolZ.localScale = new Vector3(thickness, emptyToolAreaZ, thickness);
        Point.localScale = new Vector3(2, 0, 2);


        Bas.position = new Vector3(0, 0, 0);
        // Ax1 is the shoulder at link mid-height; Ax2 and Ax3 follow along z at the ends of link 1
        // and link 2.
        Ax1.position = new Vector3(0, (size / 2) + baseOffset, 0);
        Ax2.position = new Vector3(0, Ax1.position.y, Ax1.position.z + link1Length);
        // Moving Ax2 also moved this child; this line re-centres it on the joint whatever local
        // offset it had.
        Ax2.GetChild(0).position = new Vector3(0, Ax2.position.y, Ax2.position.z);
        Ax3.position = new Vector3(0, Ax2.position.y, Ax2.position.z + link2Length);

        Link1.position = new Vector3(0, Ax1.position.y, Ax1.position.z + Link1.localScale.z / 2);
        Link2.position = new Vector3(0, Ax2.position.y, Ax2.position.z + Link2.localScale.z / 2);
        // Link3 is a short block centred on Ax3, the arm's tip.
        Link3.position = new Vector3(0, Ax3.position.y, Ax3.position.z);

        // The bridge is pulled back by half its width toward the link once the offset exceeds 15,
        // e.g. offset 50 gives width 65 centred 17.5 past the link. The sign division runs only in
        // that case.
        float emptyToolAreaPositionX =  Mathf.Abs(toolOffsetX) <= thickness / 2 ? Link3.position.x : Link3.position.x + toolOffsetX - ((ToolXY.localScale.x / 2) * (toolOffsetX / Mathf.Abs(toolOffsetX)));
        // Example with toolOffsetZ 100: the plate sits at baseOffset - 100 + 0.5. A zero offset
        // gives baseOffset + 0.5.
        float emptyToolAreaPositionZ = Mathf.Abs(toolOffsetZ) == 0 ? baseOffset + emptyToolAreaZ / 2 : baseOffset - toolOffsetZ + ((ToolXY.localScale.y / 2) * (toolOffsetZ / Mathf.Abs(toolOffsetZ)));
        float emptyToolAreaPositionY = Mathf.Abs(toolOffsetY) <= thickness / 2 ? Link3.position.z : Link3.position.z + toolOffsetY - ((ToolXY.localScale.z / 2) * (toolOffsetY / Mathf.Abs(toolOffsetY)));

        ToolXY.position = new Vector3(emptyToolAreaPositionX, emptyToolAreaPositionZ, emptyToolAreaPositionY);

        // Centres the vertical piece halfway along the tool height, e.g. toolOffsetZ 100 gives
        // baseOffset - 49.5.
        float toolZPositionZ = toolOffsetZ == 0 ? emptyToolAreaPositionZ : emptyToolAreaPositionZ + (emptyToolAreaZ / 2) * (toolOffsetZ / Mathf.Abs(toolOffsetZ));

        ToolZ.position = new Vector3(Link3.position.x, toolZPositionZ, Link3.position.z);

        // Tool tip: X offset on x, Y offset on z, Z offset downward on y.
        Point.position = new Vector3(Link3.position.x + toolOffsetX, baseOffset - toolOffsetZ, Link3.position.z + toolOffsetY);

        // Chain from the tip inward: Point, tool, Link3, Ax3, Ax2, Ax1. Each link hangs on the
        // joint at its inner end, so turning Ax1 swings the whole arm and turning Ax2 swings link
        // 2 onward. Bas stays under this object.
        Point.SetParent(ToolXY);
        ToolXY.SetParent(ToolZ);
        ToolZ.SetParent(Link3);
        Link3.SetParent(Ax3);
        Ax3.SetParent(Ax2);
        Link2.SetParent(Ax2);
        Ax2.SetParent(Ax1);
        Link1.SetParent(Ax1);
    }

    /// <summary>
    /// Detaches all parts to this object while keeping world placement and clears their world
    /// rotation.
    /// </summary>
    void Initialize()
    {
        Ax1.SetParent(transform); Ax2.SetParent(transform); Ax3.SetParent(transform); Bas.SetParent(transform); Link1.SetParent(transform); Link2.SetParent(transform); Link3.SetParent(transform); ToolXY.SetParent(transform); ToolZ.SetParent(transform); Point.SetParent(transform);
        Ax1.transform.rotation = Quaternion.identity;
        Ax2.transform.rotation = Quaternion.identity;
        Ax3.transform.rotation = Quaternion.identity;
        Bas.transform.rotation = Quaternion.identity;
        Link1.transform.rotation = Quaternion.identity;
        Link2.transform.rotation = Quaternion.identity;
        Link3.transform.rotation = Quaternion.identity;
        ToolXY.transform.rotation = Quaternion.identity;
        ToolZ.transform.rotation = Quaternion.identity;
        Point.transform.rotation = Quaternion.identity;
    }
}
