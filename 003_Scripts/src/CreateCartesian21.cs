/*
 * Builds a two-axis gantry with a rotary disc from RobotSelector sizes. Awake finds the parts,
 * subscribes CreateRobot to ReqRonotInfoUpdate and builds once. Each build detaches all parts,
 * sets scales and world positions, then nests Point, ToolXY, Ax3, ToolZ, Link2 and Link1, giving
 * the Link1/Link2/ToolZ/Ax3 name chain. Because ToolXY and Point hang under Ax3, turning Ax3
 * swings the plate and point with it.
 */
using UnityEngine;

public class CreateCartesian21 : MonoBehaviour
{
    public RobotSelector robotSelector;
    private float baseHeight;
    private float link1Length, link2Length, armDirOffset, ax1Offset, ax2Offset, ax3Offset, ax4Offset;
    private float toolOffsetX, toolOffsetY;
    private Transform link1, link2, toolXY, ax3, toolZ, point;

    private void Awake()
    {
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += new System.Action(CreateRobot);
        CreateRobot();
    }

    private void CreateRobot()
    {
        // Detaching first keeps the previous build's nesting from scaling or offsetting the values
        // set below.
        Initialize();
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;

        float scaleBase = 30;
        // scaleRobot is an int, so scaleRobot / 2 is 15.
        int scaleRobot = 30;

        link1.localScale = new Vector3(link1Length + scaleBase, scaleBase, scaleBase);
        link2.localScale = new Vector3(scaleBase, scaleBase, link2Length);
        // Ax3 is a disc 45 wide and 5 high. Its Y of 5 below puts it between 2.5 and 7.5.
        ax3.localScale = new Vector3(scaleBase * 1.5f, 5, scaleBase * 1.5f);
        float toolScaleX = Mathf.Abs(toolOffsetX) <= (scaleRobot / 2) ? scaleRobot : (scaleRobot / 2) + Mathf.Abs(toolOffsetX);
        float toolScaleZ = Mathf.Abs(toolOffsetY) <= (scaleRobot / 2) ? scaleRobot : Mathf.Abs(toolOffsetY);
        toolXY.localScale = new Vector3(toolScaleX, 1, toolScaleZ);
        toolZ.localScale = new Vector3(scaleRobot, link1.localScale.y + link2.localScale.y, scaleRobot);
        point.localScale = new Vector3(2, 0, 2);

        // A Link1 length of 200 gives a width of 230 centred at 85, spanning X -30 to 200; Link2
        // sits on it at Y 45, and ToolZ stands 60 high from Y 0.
        link1.position = new Vector3(link1.localScale.x / 2 - scaleBase, link1.localScale.y / 2, -link1.localScale.z);
        link2.position = new Vector3((-link2.localScale.x - scaleRobot) / 2, link2.localScale.y / 2 + link1.localScale.y, link2.localScale.z / 2 - link1.localScale.z * 2);
        // The far edge meets the offset: 40 with a width of 55 gives a centre of 12.5, spanning
        // -15 to 40.
        float toolXYposX = Mathf.Abs(toolOffsetX) <= (scaleRobot / 2) ? 0 : toolOffsetX - ((toolXY.localScale.x / 2) * toolOffsetX) / Mathf.Abs(toolOffsetX);
        float toolXYposY = toolXY.localScale.y / 2;
        // Beyond 15 the plate runs from 0 to the offset on Z (40 gives a depth of 40 centred at
        // 20); within 15 its Z equals its own Y scale of 1.
        float toolXYposZ = Mathf.Abs(toolOffsetY) <= (scaleRobot / 2) ? toolXY.localScale.y : toolOffsetY - ((toolXY.localScale.z / 2) * toolOffsetY) / Mathf.Abs(toolOffsetY);
        toolXY.position = new Vector3(toolXYposX, toolXYposY, toolXYposZ);
        toolZ.position = new Vector3(0, toolZ.localScale.y / 2, 0);
        ax3.position = new Vector3(0, ax3.localScale.y, 0);

        point.position = new Vector3(toolOffsetX, 0, toolOffsetY);

        point.SetParent(toolXY);
        toolXY.SetParent(ax3);
        ax3.SetParent(toolZ);
        toolZ.SetParent(link2);
        link2.SetParent(link1);

    }

    private void Initialize()
    {
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        ax3.SetParent(this.transform);
        point.SetParent(this.transform);
    }
}
