/*
 * Sizes and places the tool parts of a robot model from the tool offsets held by a RobotSelector,
 * rebuilding whenever its ReqRonotInfoUpdate delegate is invoked. Each build resizes the tool
 * stem, tool plate and point, then nests them and the Ax1 to Ax5 pivots so that turning an axis
 * carries every part beyond it.
 */
using UnityEngine;

public class CreateOVR350K1 : MonoBehaviour
{
    public RobotSelector robotSelector;

    // Robot Parameter
    float toolOffsetX;
    float toolOffsetY;
    float toolOffsetZ;

    // Axis & Link & Add Object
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

        float baseSize = 30f;
        // Offsets within half the 30-unit base keep the plate 30 wide; larger ones stretch it,
        // e.g. a Y offset of 40 gives 15 + 40 = 55.
        float toolXYScaleZ = Mathf.Abs(toolOffsetY) <= baseSize / 2 ? baseSize : baseSize / 2 + Mathf.Abs(toolOffsetY);
        float toolXYScaleY = 1f;
        float toolXYScaleX = Mathf.Abs(toolOffsetX) <= baseSize / 2 ? baseSize : baseSize / 2 + Mathf.Abs(toolOffsetX);
        // A zero Z offset becomes 0.001 so the stem keeps a nonzero scale; with both X and Y zero
        // the plate gets zero width and depth.
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(baseSize, 0.001f, baseSize) : new Vector3(baseSize, toolOffsetZ, baseSize);
        toolXY.localScale = (toolOffsetX == 0 && toolOffsetY == 0) ? new Vector3(0, toolXYScaleY, 0) : new Vector3(toolXYScaleX, toolXYScaleY, toolXYScaleZ);
        point.localScale = new Vector3(2, 0, 2);

        // Link parent setting that automatically rotate axis
        point.SetParent(ax5);
        toolXY.SetParent(toolZ);
        toolZ.SetParent(ax5);

        ax5.SetParent(ax4);
        ax4.SetParent(ax3);
        ax3.SetParent(ax2);
        ax2.SetParent(ax1);

        // The stem is centered halfway along the Z offset so it spans from Ax5 to the offset, and
        // the point sits at its end with tool Y on the scene's Z axis.
        toolZ.localPosition = new Vector3(0f, toolOffsetZ / 2, 0f);
        point.localPosition = new Vector3(toolOffsetX, toolOffsetZ, toolOffsetY);
    }

    void Initialize()
    {
        
    }
}
