/*
 * Builds the Cartesian26 model from the RobotSelector's strokes and X/Z tool offsets, once in
 * Awake and again on each ReqRonotInfoUpdate. After Initialize moves every part back under this
 * object, CreateRobot sizes a horizontal link along X and two upright links. It places the upright
 * links and their axis blocks in world space. It then hangs linkX under pointDir1, the tool blocks
 * under pointDir2, and ax3, plate and point under pointDir3, which is the chain
 * Cartesian26Controller looks up. Each part is parented before its localPosition is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateCartesian26 : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseHeight;
    private float stroke1;
    private float stroke2;
    private float armDirOffset; //関節間距離のオフセット
    private float ax1Offset;
    private float ax2Offset;
    private float ax3Offset;
    private float ax4Offset;

    private float toolOffsetX;
    private float toolOffsetZ;

    private Transform pointDir1;
    private Transform pointDir2;
    private Transform pointDir3;

    private Transform Ax1;
    private Transform Ax2;

    private Transform linkX;
    private Transform linkZ2;
    private Transform linkZ1;

    private Transform toolXZ;

    private Transform ax3;

    private Transform plate;

    private Transform toolOfsZ;
    private Transform toolOfsX;

    private Transform point;

    void Awake()
    {
        //Cartesian26モデルの子オブジェクトを取得
        pointDir1 = transform.Find("point_Dir1").gameObject.transform;
        pointDir2 = transform.Find("point_Dir2").gameObject.transform;
        pointDir3 = transform.Find("point_Dir3").gameObject.transform;
        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;
        linkZ2 = transform.Find("LinkZ2").gameObject.transform;
        linkZ1 = transform.Find("LinkZ1").gameObject.transform;
        linkX = transform.Find("LinkX").gameObject.transform;
        toolXZ = transform.Find("ToolXZ").gameObject.transform;

        toolOfsZ = transform.Find("ToolOfsZ").gameObject.transform;
        toolOfsX = transform.Find("ToolOfsX").gameObject.transform;

        ax3 = transform.Find("Ax3").gameObject.transform;
        plate = transform.Find("Plate").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    private void CreateRobot()
    {
        Initialize();

        stroke1 = robotSelector.Stroke1;
        stroke2 = robotSelector.Stroke2;

        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        float ax1_height = 10f;
        float ax1_width = 26f;
        float scale_cm = 30f;

        Ax1.localScale = new Vector3(ax1_width, ax1_height, ax1_width);
        Ax2.localScale = Ax1.localScale;

        linkX.localScale = new Vector3(stroke1 + ax1_width, ax1_width, ax1_width);
        linkZ1.localScale = new Vector3(ax1_width, stroke2 + ax1_width, ax1_width);
        linkZ2.localScale = linkZ1.localScale;

        // Offsets up to 15 keep a width of 30, while X = 50 gives 15 + 50 = 65.
        float ofsX = Mathf.Abs(toolOffsetX) <= scale_cm / 2 ? scale_cm : scale_cm / 2 + Mathf.Abs(toolOffsetX);
        // A zero Z offset still gets a height of 0.001.
        float ofsZ = toolOffsetZ == 0 ? 0.001f : Mathf.Abs(toolOffsetZ);

        toolOfsX.localScale = new Vector3(ofsX, 0.001f, scale_cm);
        toolOfsZ.localScale = new Vector3(scale_cm, ofsZ, scale_cm);
        toolXZ.localScale = new Vector3(scale_cm, scale_cm, scale_cm);

        point.localScale = new Vector3(2, 0f, 2f);

        float ax3_height = 5f;
        float ax3_darge = scale_cm * 1.5f;

        ax3.localScale = new Vector3(ax3_darge, ax3_height, ax3_darge);
        plate.localScale = new Vector3(ax3_darge, 0.001f, ax3_darge);

        linkZ1.position = new Vector3(-ax1_width, linkZ1.localScale.y / 2, -scale_cm);
        // linkZ2 sits stroke1 + 52 to the right of linkZ1, at x = stroke1 + 26, which is 326 for a
        // stroke of 300.
        linkZ2.position = new Vector3(linkZ1.position.x + (stroke1 + ax1_width * 2), linkZ1.position.y, linkZ1.position.z);

        // Ax1's y is half its own depth, 26 / 2 = 13. Its z is -30 + 13 (half of linkZ1's depth) +
        // 10 = -7.
        Ax1.position = new Vector3(linkZ1.position.x, Ax1.localScale.z / 2, linkZ1.position.z + linkZ1.localScale.z / 2 + Ax1.localScale.y);
        Ax2.position = new Vector3(linkZ2.position.x, Ax1.position.y, Ax1.position.z);

        pointDir1.position = new Vector3(0f, 0f, 0f);
        pointDir2.SetParent(pointDir1);
        pointDir2.localPosition = new Vector3(0, 0, 0);

        linkX.SetParent(pointDir1);
        // linkX reuses linkZ1's world z of -30 as its local z.
        linkX.localPosition = new Vector3((linkX.localScale.x - ax1_width) / 2, linkX.localScale.y / 2, linkZ1.position.z);

        toolXZ.SetParent(pointDir2);
        toolXZ.localPosition = new Vector3(0, toolXZ.localScale.y / 2, linkZ1.position.z);

        toolOfsZ.SetParent(pointDir2);
        // This equals -toolOffsetZ / 2, so Z = 40 gives -20 and the 40-high block spans from 0
        // down to -40.
        float ofsZ_pos = toolOffsetZ == 0 ? 0 : -toolOfsZ.localScale.y / 2 * toolOffsetZ / Mathf.Abs(toolOffsetZ);
        toolOfsZ.localPosition = new Vector3(0, ofsZ_pos, linkZ1.position.z); //X軸方向のオフセットはToolOfsXで表現

        toolOfsX.SetParent(pointDir2);

        // The sign term picks the side. X = 50 gives (65 - 30) / 2 = 17.5, so the 65-wide plate
        // spans -15 to 50. It is evaluated only when |X| > 15, so it never divides by zero.
        float ofsX_pos = Mathf.Abs(toolOffsetX) <= scale_cm / 2 ? 0 : (toolOfsX.localScale.x - scale_cm) / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);
        // ofsZ_pos * 2 equals -toolOffsetZ, which puts the X plate at the bottom of the Z block,
        // raised by its own 0.001 thickness.
        toolOfsX.localPosition = new Vector3(ofsX_pos, ofsZ_pos * 2 + toolOfsX.localScale.y, 0);

        pointDir3.SetParent(pointDir2);
        // pointDir3 sits at the tool tip, so ax3, plate and point below it turn about the offset
        // point.
        pointDir3.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, 0);

        ax3.SetParent(pointDir3);
        ax3.localPosition = new Vector3(0, ax3.localScale.y, 0);

        plate.SetParent(pointDir3);
        plate.localPosition = new Vector3(0, plate.localScale.y, 0);

        point.SetParent(pointDir3);
        point.localPosition = new Vector3(0, 0, 0);
    }
    private void Initialize()
    {
        pointDir1.SetParent(this.transform);
        pointDir2.SetParent(this.transform);
        pointDir3.SetParent(this.transform);
        Ax1.SetParent(this.transform);
        Ax2.SetParent(this.transform);
        linkX.SetParent(this.transform);
        linkZ2.SetParent(this.transform);
        linkZ1.SetParent(this.transform);
        toolXZ.SetParent(this.transform);
        toolOfsZ.SetParent(this.transform);
        toolOfsX.SetParent(this.transform);
        ax3.SetParent(this.transform);
        plate.SetParent(this.transform);
        point.SetParent(this.transform);
    }
}
