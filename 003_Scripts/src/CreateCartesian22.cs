/*
 * Builds a gantry whose Link3 column rides on Link1, with a rotary disc, from RobotSelector sizes.
 * Awake finds the parts, subscribes CreateRobot to ReqRonotInfoUpdate and builds once. Each build
 * detaches all parts, scales and places them in world space, then nests them under Link1, giving
 * the Link1/Link3/ToolZ/Ax3 name chain.
 */
using UnityEngine;

public class CreateCartesian22 : MonoBehaviour
{
    public RobotSelector robotSelector;
    private float baseHeight;
    private float link1Length, link3Length, armDirOffset, ax1Offset, ax2Offset, ax3Offset, ax4Offset;
    private float toolOffsetX, toolOffsetZ;
    private Transform link1, link3, toolZ, toolXY, point, ax3;

    private void Awake()
    {
        link1 = transform.Find("Link1").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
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
        // Ax3 is a disc 45 wide and 5 high.
        ax3.localScale = new Vector3(scaleRobot * 1.5f, 5, scaleRobot * 1.5f);
        float scaleToolX = Mathf.Abs(toolOffsetX) <= (scaleRobot / 2) ? scaleRobot : (scaleRobot / 2) + Mathf.Abs(toolOffsetX);
        float scaleToolY = 10f - 0.1f;
        // A zero Z offset becomes a height of 0.001, so ToolZ's Y scale is never zero; otherwise
        // ToolZ is toolOffsetZ tall.
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(scaleRobot, 0.001f, scaleRobot) : new Vector3(scaleRobot, toolOffsetZ, scaleRobot);
        toolXY.localScale = toolOffsetX == 0 ? new Vector3(scaleRobot, scaleToolY, scaleRobot) : new Vector3(scaleToolX, scaleToolY, scaleRobot);
        point.localScale = new Vector3(2, 0, 2);

        // Link1 spans X from 0 to link1Length at Z -30, and Link3 rises from Y 0 to link3Length.
        link1.position = new Vector3(link1.localScale.x / 2, link1.localScale.y / 2, (-link1.localScale.z - link3.localScale.z) / 2);
        link3.position = new Vector3(0, link3.localScale.y / 2, 0);
        // An offset of 50 centres ToolZ at -25, so it hangs from 0 down to -50.
        float toolZPosY = toolOffsetZ == 0 ? toolZ.localScale.y / 2 : -toolOffsetZ / 2;
        // toolXPosZ holds an X coordinate. An offset of 40 gives a width of 55 and (55 - 30) / 2 =
        // 12.5, spanning -15 to 40.
        float toolXPosZ = Mathf.Abs(toolOffsetX) <= (scaleRobot / 2) ? 0 : (toolXY.localScale.x - scaleRobot) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2;
        int toolYPosY = 0;

        toolZ.position = new Vector3(link3.position.x, toolZPosY, link3.position.z);
        // The plate is 9.9 thick with its bottom at -toolOffsetZ, level with Point.
        toolXY.position = new Vector3(toolXPosZ, -toolOffsetZ + toolXY.localScale.y / 2, toolYPosY);
        // Ax3 sits over Point, its centre 5 above the tool tip height.
        ax3.position = new Vector3(toolOffsetX, ax3.localScale.y - toolOffsetZ, 0);
        point.position = new Vector3(toolOffsetX, -toolOffsetZ, 0);

        point.SetParent(toolXY);
        // ToolXY and Point hang from Link3 directly, and Ax3 from ToolZ, so turning Ax3 does not
        // carry the plate or the point.
        toolXY.SetParent(link3);
        ax3.SetParent(toolZ);
        toolZ.SetParent(link3);
        link3.SetParent(link1);

    }

    private void Initialize()
    {
        link1.SetParent(this.transform);
        link3.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        ax3.SetParent(this.transform);
        point.SetParent(this.transform);
    }

}
