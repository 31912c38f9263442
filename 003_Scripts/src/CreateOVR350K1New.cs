/*
 * Builds the robot's joint and tool hierarchy from named children, sizing the tool pieces from the
 * offsets held by robotSelector. Awake caches the children, subscribes CreateRobot to
 * ReqRonotInfoUpdate and runs it once, so every later update rebuilds the tool from fresh offsets.
 */
using UnityEngine;
using UnityEngine.UI;
public class CreateOVR350K1New : MonoBehaviour
{
    public RobotSelector robotSelector;
    float toolOffsetX;
    float toolOffsetY;
    float toolOffsetZ;
    Transform ax1;
    Transform ax2;
    Transform ax3;
    Transform ax4;
    Transform ax5;
    Transform toolXY;
    Transform toolZ;
    Transform point;
    void Awake()
    {
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        ax4 = transform.Find("Ax4").gameObject.transform;
        ax5 = transform.Find("Ax5").gameObject.transform;
        toolXY = transform.Find("Tool_XY").gameObject.transform;
        toolZ = transform.Find("Tool_Z").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    void CreateRobot()
    {
        Initialize();
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;
        float toolSizeZ = 30;
        // Width grows past 30 once |toolOffsetY| exceeds 15, e.g. toolOffsetY = 40 gives 15 + 40 =
        // 55, while 10 gives 30.
        float toolSizeX = (Mathf.Abs(toolOffsetY) <= toolSizeZ / 2) ? toolSizeZ : (toolSizeZ / 2 + Mathf.Abs(toolOffsetY));
        float toolSizeY = 1;
        float toolSizeXY = (Mathf.Abs(toolOffsetX) <= toolSizeZ / 2) ? toolSizeZ : (toolSizeZ / 2 + Mathf.Abs(toolOffsetX));
        // A zero Z offset keeps a 0.001 height rather than a zero scale.
        toolZ.localScale = (toolOffsetZ == 0) ? new Vector3(toolSizeZ, 0.001f, toolSizeZ) : new Vector3(toolSizeZ, toolOffsetZ, toolSizeZ);
        // With both X and Y offsets zero the X and Z scales are 0, flattening this piece.
        toolXY.localScale = (toolOffsetX == 0 && toolOffsetY == 0) ? new Vector3(0, toolSizeY, 0) : new Vector3(toolSizeXY, toolSizeY, toolSizeX);
        point.localScale = new Vector3(2, 0, 2);
        // Parenting builds Ax1 > Ax2 > … > Ax5 > Tool_Z > Tool_XY so rotating any joint carries
        // everything after it, the nesting the controllers' Find calls rely on.
        point.SetParent(ax5);
        toolXY.SetParent(toolZ);
        toolZ.SetParent(ax5);
        ax5.SetParent(ax4);
        ax4.SetParent(ax3);
        ax3.SetParent(ax2);
        ax2.SetParent(ax1);
        toolZ.localPosition = new Vector3(0, toolOffsetZ / 2, 0);
        // Set after parenting, so it is relative to Ax5; the Y offset maps to local Z and the Z
        // offset to local Y.
        point.localPosition = new Vector3(toolOffsetX, toolOffsetZ, toolOffsetY);
    }

    void Initialize()
    {

    }
}
