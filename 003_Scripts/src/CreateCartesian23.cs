/*
 * Builds a model with Link3 at the top of the chain and Link2 riding on it, sized from a
 * RobotSelector. Awake finds the parts, subscribes CreateRobot to ReqRonotInfoUpdate and builds
 * once. Each build detaches all parts, sets scales and world positions, then nests Point into
 * ToolXY, ToolXY and Ax3 into ToolZ, ToolZ into Link2 and Link2 into Link3, giving the
 * Link3/Link2/ToolZ/Ax3 name chain.
 */
using UnityEngine;

public class CreateCartesian23 : MonoBehaviour
{
    public RobotSelector robotSelector;
    private float baseHeight;
    private float link2Length, link3Length, armDirOffset, ax1Offset, ax2Offset, ax3Offset, ax4Offset;
    private float toolOffset, toolOffsetY, toolOffsetZ;
    private Transform link2, link3, toolZ, toolXY, point, ax3;

    private void Awake()
    {
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += new System.Action(CreateRobot);
        CreateRobot();
    }

    private void CreateRobot()
    {
        Initialize();
        // Link2 takes the selector's Link1Length and Link3 its Link2Length; ToolOffsetX is not
        // read.
        link2Length = robotSelector.Link1Length;
        link3Length = robotSelector.Link2Length;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        float squareBase = 30;
        float squareTool = 30;

        // Link2 is lengthened by the base and half the tool: a length of 200 gives 245.
        link2.localScale = new Vector3(squareBase, squareBase, link2Length + squareBase + squareTool / 2);
        link3.localScale = new Vector3(squareBase, link3Length, squareBase);
        ax3.localScale = new Vector3(squareBase * 1.5f, 5, squareBase * 1.5f);
        float toolScaleY = 10f - 0.1f;
        // ToolZ is 30 tall, plus toolOffsetZ when that offset is nonzero.
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(squareTool, squareBase, squareTool) : new Vector3(squareTool, squareBase + toolOffsetZ, squareTool);
        // Without a Y offset the plate is a 30 square; otherwise it is toolOffsetY deep, centred
        // at half of it, so it spans Z 0 to the offset.
        toolXY.localScale = toolOffsetY == 0 ? new Vector3(squareTool, toolScaleY, squareTool) : new Vector3(squareTool, toolScaleY, toolOffsetY);
        point.localScale = new Vector3(2, 0, 2);

        // With a scale of 245 the centre Z is (245 - 30) / 2 - 30 = 77.5, so Link2 spans Z -45 to
        // 200 and sits at X -30, beside Link3.
        link2.position = new Vector3((-link2.localScale.x - link3.localScale.x) / 2, link2.localScale.y / 2, (link2.localScale.z - squareTool) / 2 - link3.localScale.z);
        link3.position = new Vector3(0, link3.localScale.y / 2, (-link3.localScale.z - squareTool) / 2);
        float toolXYposZ = toolOffsetY / 2;
        float toolZPosY = toolOffsetZ == 0 ? 0 : -toolOffsetZ / 2;
        int toolZPosX = 0;
        // A zero offset puts ToolZ at Y 15, spanning 0 to 30; an offset of 50 gives a height of 80
        // centred at -10, spanning -50 to 30.
        toolZ.position = new Vector3(toolZPosX, toolZPosY + squareBase / 2, 0);
        toolXY.position = new Vector3(toolZPosX, -toolOffsetZ + toolXY.localScale.y / 2, toolXYposZ);
        // Ax3 and Point share Z toolOffsetY, with Point at the tool tip height -toolOffsetZ and
        // Ax3 centred 5 above it.
        ax3.position = new Vector3(0, ax3.localScale.y - toolOffsetZ, toolOffsetY);
        point.position = new Vector3(0, -toolOffsetZ, toolOffsetY);

        point.SetParent(toolXY);
        toolXY.SetParent(toolZ);
        ax3.SetParent(toolZ);
        toolZ.SetParent(link2);
        link2.SetParent(link3);
    }

    private void Initialize()
    {
        link2.SetParent(this.transform);
        link3.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        ax3.SetParent(this.transform);
        point.SetParent(this.transform);
    }

}
