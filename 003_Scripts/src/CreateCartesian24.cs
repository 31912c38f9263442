/*
 * Builds the robot model's geometry from the sizes held by the RobotSelector. Awake finds the
 * child parts, subscribes CreateRobot to the selector's ReqRonotInfoUpdate event and runs it once,
 * so the model is rebuilt whenever that event fires. Each build first moves every part back under
 * this object and then sets scales and world positions. Only at the end does it nest the parts
 * into one chain from link1 down to point.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateCartesian24 : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseHeight;
    private float link1Length;
    private float link2Length;
    private float link3Length;
    private float armDirOffset;
    private float ax1Offset;
    private float ax2Offset;
    private float ax3Offset;
    private float ax4Offset;

    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;

    private Transform link1;
    private Transform link2;
    private Transform link3;

    private Transform toolZ;
    private Transform toolXY;

    private Transform point;

    private Transform ax4;

    void Awake()
    {
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;

        toolZ = transform.Find("ToolZ").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;

        point = transform.Find("Point").gameObject.transform;

        ax4 = transform.Find("Ax4").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    private void CreateRobot()
    {
        // Detaching first means the localScale values below are not combined with a scaled parent
        // left over from the previous build.
        Initialize();

        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;

        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        float scale_cm = 30f;

        link3.localScale = new Vector3(scale_cm, link3Length, scale_cm);
        // Sizes include neighbouring parts: link1 spans its length plus link3's 30 width, and
        // link2 on the next line adds twice link1's depth, so a link2Length of 500 gives 560.
        link1.localScale = new Vector3(link1Length + link3.localScale.x, scale_cm, scale_cm);
        link2.localScale = new Vector3(scale_cm, scale_cm, link2Length + link1.localScale.z * 2);

        float ofsY = Mathf.Abs(toolOffsetY) == 0 ? scale_cm : Mathf.Abs(toolOffsetY);
        float ofsZ = 1;
        // An offset of at most 15 keeps a 30-wide bar. A larger one, such as 50, gives 50 + 15 =
        // 65.
        float ofsX = Mathf.Abs(toolOffsetX) <= scale_cm / 2 ? scale_cm : Mathf.Abs(toolOffsetX) + scale_cm / 2;

        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(scale_cm, 0.001f, scale_cm) : new Vector3(scale_cm, toolOffsetZ, scale_cm);
        toolXY.localScale = new Vector3(ofsX, ofsZ, ofsY);

        point.localScale = new Vector3(2, 0f, 2f);

        ax4.localScale = new Vector3(scale_cm * 1.5f, 5f, scale_cm * 1.5f);

        link1.position = new Vector3(link1.localScale.x / 2 - link3.localScale.x / 2, link1.localScale.y / 2, (-link1.localScale.z - link3.localScale.z) / 2);
        link2.position = new Vector3(-link3.localScale.x, link2.localScale.y / 2 + link1.localScale.y, link2.localScale.z / 2 - link1.localScale.z * 2);
        link3.position = new Vector3(0, link3.localScale.y / 2, 0);

        float ofsY_pos = toolOffsetY / 2;
        float ofsZ_pos = toolOffsetZ == 0 ? toolZ.localScale.y / 2 : -toolOffsetZ / 2;
        // The sign term picks the side. With X = 50 the 65-wide bar is centred at 50 - 32.5 =
        // 17.5, so it spans -15 to 50. The division runs only when |X| > 15, so it never divides
        // by zero.
        float ofsX_pos = Mathf.Abs(toolOffsetX) <= scale_cm / 2 ? 0 : toolOffsetX - toolXY.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);

        toolZ.position = new Vector3(link3.position.x, ofsZ_pos, link3.position.z);
        toolXY.position = new Vector3(ofsX_pos, -toolOffsetZ + toolXY.localScale.y / 2, ofsY_pos);

        // The tool tip puts the Y offset on world Z and hangs the Z offset downward.
        point.position = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);

        ax4.position = new Vector3(0, ax4.localScale.y - toolOffsetZ, 0);

        // Parenting comes after placement, and SetParent keeps world poses by default, so the
        // positions set above survive and moving link1 later carries the whole chain.
        point.SetParent(toolXY);
        toolXY.SetParent(ax4);
        ax4.SetParent(toolZ);
        toolZ.SetParent(link3);
        link3.SetParent(link2);
        link2.SetParent(link1);
    }

    private void Initialize()
    {
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        link3.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        ax4.SetParent(this.transform);
        point.SetParent(this.transform);
    }
}
