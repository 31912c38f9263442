/*
 * Builds a gantry whose Link3 column rides on Link1, sized from a RobotSelector. Awake finds the
 * parts, subscribes CreateRobot to ReqRonotInfoUpdate and builds once. Each build first detaches
 * every part to this object, then scales and places it in world space, and finally nests Point,
 * ToolXY, ToolZ, Link3 and Link1, so moving Link1 or Link3 carries the tool and point.
 */
using UnityEngine;

public class CreateCartesian2 : MonoBehaviour
{
    public RobotSelector robotSelector;
    private float baseHeight;
    private float link1Length, link3Length, armDirOffset, ax1Offset, ax2Offset, ax3Offset, ax4Offset;
    private float toolOffsetX, toolOffsetZ;
    private Transform link1, link3, toolZ, toolXY, point;

    private void Awake()
    {
        // These finds only reach direct children, so they run once here; each rebuild reuses the
        // stored references.
        link1 = transform.Find("Link1").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += new System.Action(CreateRobot);
        CreateRobot();
    }

    private void CreateRobot()
    {
        Initialize();
        link1Length = robotSelector.Link1Length;
        // The column's height comes from the selector's Link2Length.
        link3Length = robotSelector.Link2Length;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        float scaleRobot = 30;

        link1.localScale = new Vector3(link1Length, scaleRobot, scaleRobot);
        link3.localScale = new Vector3(scaleRobot, link3Length, scaleRobot);
        float scaleToolX = Mathf.Abs(toolOffsetX) <= (scaleRobot / 2) ? scaleRobot : (scaleRobot / 2) + Mathf.Abs(toolOffsetX);
        float scaleToolY = 1f;
        // A zero Z offset becomes a height of 0.001, so ToolZ's Y scale is never zero.
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(scaleRobot, 0.001f, scaleRobot) : new Vector3(scaleRobot, toolOffsetZ, scaleRobot);
        toolXY.localScale = toolOffsetX == 0 ? new Vector3(scaleRobot, scaleToolY, scaleRobot) : new Vector3(scaleToolX, scaleToolY, scaleRobot);
        point.localScale = new Vector3(2, 0, 2);

        // Link1 spans X from 0 to link1Length and sits behind the column at Z -30, while Link3
        // rises from Y 0 to link3Length.
        link1.position = new Vector3(link1.localScale.x / 2, link1.localScale.y / 2, (-link1.localScale.z - link3.localScale.z) / 2);
        link3.position = new Vector3(0, link3.localScale.y / 2, 0);
        // ToolZ hangs below Y 0: an offset of 50 gives a height of 50 centred at -25, spanning -50
        // to 0.
        float toolZPosY = toolOffsetZ == 0 ? toolZ.localScale.y / 2 : -toolOffsetZ / 2;
        // The far edge meets the offset: an offset of 40 gives a width of 55 and (55 - 30) / 2 =
        // 12.5, so the plate spans X -15 to 40.
        float toolXPosX = Mathf.Abs(toolOffsetX) <= (scaleRobot / 2) ? 0 : (toolXY.localScale.x - scaleRobot) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2;

        toolZ.position = new Vector3(link3.position.x, toolZPosY, link3.position.z);
        // The plate's bottom face lies at -toolOffsetZ, level with Point.
        toolXY.position = new Vector3(toolXPosX, -toolOffsetZ + toolXY.localScale.y / 2, 0);
        point.position = new Vector3(toolOffsetX, -toolOffsetZ, 0);

        point.SetParent(toolXY);
        toolXY.SetParent(toolZ);
        toolZ.SetParent(link3);
        link3.SetParent(link1);
    }

    private void Initialize()
    {
        link1.SetParent(this.transform);
        link3.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        point.SetParent(this.transform);
    }
}
