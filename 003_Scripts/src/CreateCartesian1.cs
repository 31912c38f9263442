/*
 * Builds a two-axis gantry model from sizes held by a RobotSelector. Awake finds the parts,
 * subscribes CreateRobot to ReqRonotInfoUpdate and builds once. Each build detaches every part,
 * sets scales and world positions from the selector's link lengths and tool offsets, then nests
 * Point, ToolXY, ToolZ, Link2 and Link1, so moving a link carries everything below it.
 */
using UnityEngine;

public class CreateCartesian1 : MonoBehaviour
{
    public RobotSelector robotSelector;
    private float baseHeight;
    private float link1Length, link2Length, armDirOffset, ax1Offset, ax2Offset, ax3Offset, ax4Offset;
    private float toolOffsetX, toolOffsetY;
    private Transform link1, link2, toolXY, toolZ, point;

    private void Awake()
    {
        // Find searches direct children, so it works only here, before the first build nests the
        // parts; later rebuilds reuse these references.
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += new System.Action(CreateRobot);
        CreateRobot();
    }

    private void CreateRobot()
    {
        // Flattening first lets the scales and positions below be set without any parent from the
        // previous build; SetParent keeps world pose by default, so the final nesting preserves
        // them.
        Initialize();
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;

        float scaleBase = 30;
        int scaleRobot = 30;

        link1.localScale = new Vector3(link1Length + scaleBase, scaleBase, scaleBase);
        link2.localScale = new Vector3(scaleBase, scaleBase, link2Length);
        // scaleRobot is an int, so the threshold is 15. An offset within 15 gives a plate 30 wide,
        // and a larger one grows it: an offset of 40 gives 15 + 40 = 55.
        float toolScaleX = Mathf.Abs(toolOffsetX) <= (scaleRobot / 2) ? scaleRobot : (scaleRobot / 2) + Mathf.Abs(toolOffsetX);
        float toolScaleZ = Mathf.Abs(toolOffsetY) <= (scaleRobot / 2) ? scaleRobot : Mathf.Abs(toolOffsetY);
        toolXY.localScale = new Vector3(toolScaleX, 1, toolScaleZ);
        toolZ.localScale = new Vector3(scaleRobot, link1.localScale.y + link2.localScale.y, scaleRobot);
        point.localScale = new Vector3(2, 0, 2);

        // Link1 spans X from -30 to link1Length (a length of 200 gives a width of 230 and a centre
        // of 85) and rests on Y 0; Link2 sits on top of it at Y 45.
        link1.position = new Vector3(link1.localScale.x / 2 - scaleBase, link1.localScale.y / 2, -link1.localScale.z);
        link2.position = new Vector3((-link2.localScale.x - scaleRobot) / 2, link2.localScale.y / 2 + link1.localScale.y, link2.localScale.z / 2 - link1.localScale.z * 2);
        // The far edge of the plate meets the offset: 40 with a width of 55 gives 40 - 27.5 =
        // 12.5, spanning -15 to 40, and -40 gives -12.5, spanning -40 to 15.
        float toolXYposX = Mathf.Abs(toolOffsetX) <= (scaleRobot / 2) ? 0 : toolOffsetX - ((toolXY.localScale.x / 2) * toolOffsetX) / Mathf.Abs(toolOffsetX);
        float toolXYposY = toolXY.localScale.y / 2;
        float toolXYposZ = Mathf.Abs(toolOffsetY) <= (scaleRobot / 2) ? toolXY.localScale.y : toolOffsetY - ((toolXY.localScale.z / 2) * toolOffsetY) / Mathf.Abs(toolOffsetY);
        toolXY.position = new Vector3(toolXYposX, toolXYposY, toolXYposZ);
        toolZ.position = new Vector3(0, toolZ.localScale.y / 2, 0);

        point.position = new Vector3(toolOffsetX, 0, toolOffsetY);

        point.SetParent(toolXY);
        toolXY.SetParent(toolZ);
        toolZ.SetParent(link2);
        link2.SetParent(link1);

    }

    private void Initialize()
    {
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        point.SetParent(this.transform);
    }
}
