/*
 * Builds the Cartesian25 model from the RobotSelector's strokes and tool offsets, once in Awake
 * and again on each ReqRonotInfoUpdate. Parts are first moved back under this object and then
 * sized. linkX1, linkX2, Ax1 and Ax2 are hung under ofsOrigin. The moving parts are hung under
 * point_Dir1, point_Dir2 and point_Dir3, nested in that order, which is the chain of names
 * Cartesian25Controller looks up and drives. Each part is parented before its localPosition is
 * set, so its position is measured from its new parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateCartesian25 : MonoBehaviour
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
    private float toolOffsetY;

    private Transform ofsOrigin;

    private Transform pointDir1;
    private Transform pointDir2;
    private Transform pointDir3;

    private Transform Ax1;
    private Transform Ax2;

    private Transform linkY;
    private Transform linkX1;
    private Transform linkX2;

    private Transform toolA;

    private Transform linkRz;
    private Transform axRz;
    private Transform toolXY;

    private Transform point;

    void Awake()
    {
        //Cartesian25モデルの子オブジェクトを取得
        ofsOrigin = transform.Find("ofsOrigin").gameObject.transform;

        pointDir1 = transform.Find("point_Dir1").gameObject.transform;
        pointDir2 = transform.Find("point_Dir2").gameObject.transform;
        pointDir3 = transform.Find("point_Dir3").gameObject.transform;

        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;

        linkY = transform.Find("LinkY").gameObject.transform;
        linkX2 = transform.Find("LinkX2").gameObject.transform;
        linkX1 = transform.Find("LinkX1").gameObject.transform;

        linkRz = transform.Find("LinkRz").gameObject.transform;
        axRz = transform.Find("AxRz").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;

        toolA = transform.Find("ToolA").gameObject.transform;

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
        toolOffsetY = robotSelector.ToolOffsetY;

        float ax1_height = 10f;
        float ax1_width = 26f;
        float scale_cm = 30f;

        float axRz_height = ax1_height / 2;
        float toolHeight = 0.001f;

        Ax1.localScale = new Vector3(ax1_width, ax1_height, ax1_width);
        Ax2.localScale = Ax1.localScale;

        linkY.localScale = new Vector3(ax1_width, ax1_width, stroke1 + ax1_width);
        linkX1.localScale = new Vector3(stroke2 + ax1_width, ax1_width, ax1_width);
        linkX2.localScale = linkX1.localScale;

        toolA.localScale = new Vector3(scale_cm, scale_cm, scale_cm);

        linkRz.localScale = new Vector3(scale_cm, scale_cm, scale_cm);
        axRz.localScale = new Vector3(scale_cm * 1.5f, axRz_height, scale_cm * 1.5f);

        // The tool bar is at least 45 wide (1.5 × 30). Beyond an offset of 22.5 it grows to 22.5 +
        // |offset|, so X = 50 gives 72.5.
        float ofsX = Mathf.Abs(toolOffsetX) <= scale_cm * 1.5f / 2 ? scale_cm * 1.5f : scale_cm * 1.5f / 2 + Mathf.Abs(toolOffsetX);
        float ofsY = Mathf.Abs(toolOffsetY) <= scale_cm * 1.5f / 2 ? scale_cm * 1.5f : scale_cm * 1.5f / 2 + Mathf.Abs(toolOffsetY);

        toolXY.localScale = new Vector3(ofsX, toolHeight, ofsY);

        point.localScale = new Vector3(2, 0f, 2f);

        //各オブジェクトの位置を決定
        ofsOrigin.position = new Vector3(-linkY.localScale.x, 0, -linkX1.localScale.z);

        linkX1.SetParent(ofsOrigin);
        linkX1.localPosition = new Vector3(linkX1.localScale.x / 2 - linkY.localScale.x / 2, linkX1.localScale.y / 2, 0);

        linkX2.SetParent(ofsOrigin);
        // The z offset is 13 + 13 + (stroke1 + 26), which is 352 for a stroke of 300.
        linkX2.localPosition = new Vector3(linkX2.localScale.x / 2 - linkY.localScale.x / 2, linkX2.localScale.y / 2, linkX2.localScale.z / 2 + linkX1.localScale.z / 2 + linkY.localScale.z);

        Ax1.SetParent(ofsOrigin);
        // Ax1 gets a local y of 26 + 10 = 36 above ofsOrigin.
        Ax1.localPosition = new Vector3(0, linkX1.localScale.y + Ax1.localScale.y, 0);

        Ax2.SetParent(ofsOrigin);
        Ax2.localPosition = new Vector3(0, linkX2.localScale.y + Ax2.localScale.y, linkX2.localPosition.z);

        // The three pivots coincide at the world origin, with zero local offsets between them.
        pointDir1.position = new Vector3(0, 0, 0);

        pointDir2.SetParent(pointDir1);
        pointDir2.localPosition = new Vector3(0, 0, 0);

        linkY.SetParent(pointDir1);
        // linkY's z is half of its length less 30, so stroke1 = 300 gives (326 - 30) / 2 = 148.
        linkY.localPosition = new Vector3(-ax1_width, linkY.localScale.y / 2, (linkY.localScale.z - scale_cm) / 2);

        toolA.SetParent(pointDir2);
        toolA.localPosition = new Vector3(-ax1_width, toolA.localScale.y / 2, 0);

        linkRz.SetParent(pointDir2);
        linkRz.localPosition = new Vector3(0f, linkRz.localScale.y / 2, 0);

        pointDir3.SetParent(pointDir2);
        pointDir3.localPosition = new Vector3(0, 0, 0);

        axRz.SetParent(pointDir3);
        axRz.localPosition = new Vector3(0, axRz.localScale.y, 0);

        toolXY.SetParent(pointDir3);

        // The sign term puts the bar on the offset's side. With X = 50 the 72.5-wide bar is
        // centred at 50 - 36.25 = 13.75, so it spans -22.5 to 50. The division runs only when |X|
        // > 15, so it never divides by zero.
        float ofsX_pos = Mathf.Abs(toolOffsetX) <= scale_cm / 2 ? 0 : toolOffsetX - (toolXY.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX));
        float ofsZ_Toolz = toolXY.localScale.y / 2;
        float ofsY_pos = Mathf.Abs(toolOffsetY) <= scale_cm / 2 ? 0 : toolOffsetY - (toolXY.localScale.z / 2 * toolOffsetY / Mathf.Abs(toolOffsetY));

        toolXY.localPosition = new Vector3(ofsX_pos, ofsZ_Toolz, ofsY_pos);

        point.SetParent(pointDir3);
        // point marks the tool tip in point_Dir3's frame, with the X offset on local X and the Y
        // offset on local Z, so turning point_Dir3 swings it around.
        point.localPosition = new Vector3(toolOffsetX, 0, toolOffsetY);
    }
    private void Initialize()
    {
        ofsOrigin.SetParent(this.transform);
        pointDir1.SetParent(this.transform);
        pointDir2.SetParent(this.transform);
        pointDir3.SetParent(this.transform);

        Ax1.SetParent(this.transform);
        Ax2.SetParent(this.transform);

        linkY.SetParent(this.transform);
        linkX2.SetParent(this.transform);
        linkX1.SetParent(this.transform);

        toolA.SetParent(this.transform);

        toolXY.SetParent(this.transform);

        point.SetParent(this.transform);
    }

}
