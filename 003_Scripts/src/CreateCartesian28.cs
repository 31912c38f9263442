/*
 * Builds the four-axis gantry model whose frames Cartesian28Controller looks up by the same names,
 * and rebuilds it when robotSelector raises ReqRonotInfoUpdate. CreateRobot flattens the hierarchy
 * and sizes every part from the strokes and tool offsets. It hangs the fixed rails and actuators
 * under ofsOrigin and stacks the moving parts on point_Dir1 → point_Dir2 → point_Dir3 →
 * point_Dir4. The hand point ends toolOffsetZ below point_Dir3, offset by toolOffsetX and
 * toolOffsetY from point_Dir4, where the rotating stage sits.
 */
using UnityEngine;

public class CreateCartesian28 : MonoBehaviour
{
    public RobotSelector robotSelector;

    //ベースの高さ
    private float baseHeight;
    //リンク1の長さ
    private float stroke1;
    //リンク2の長さ
    private float stroke2;
    //リンク3の長さ
    private float stroke3;
    //アーム方向オフセット
    private float armDirOffset;
    //アクチュエータ1のオフセット
    private float ax1Offset;
    //アクチュエータ2のオフセット
    private float ax2Offset;
    //アクチュエータ3のオフセット
    private float ax3Offset;
    //アクチュエータ4のオフセット
    private float ax4Offset;
    //ツールのx軸方向オフセット
    private float toolOffsetX;
    //ツールのy軸方向オフセット
    private float toolOffsetY;
    //ツールのz軸方向オフセット
    private float toolOffsetZ;
    //原点
    private Transform ofsOrigin;
    //point_Dir1の位置
    private Transform pointDir1;
    //point_Dir2の位置
    private Transform pointDir2;
    //point_Dir3の位置
    private Transform pointDir3;
    //point_Dir4の位置
    private Transform pointDir4;

    //パーツ（ここから）
    //Ax1
    private Transform Ax1;
    //Ax2
    private Transform Ax2;
    //LinkY
    private Transform linkY;
    //LinkX1
    private Transform linkX1;
    //LinkX2
    private Transform linkX2;
    //ToolA
    private Transform toolA;
    //リニア3
    private Transform linkZ;
    //ツールZ
    private Transform toolZ;
    //アクチュエータ3
    private Transform axRz;
    //ツールXY
    private Transform toolXY;
    //ハンド位置
    private Transform point;
    //パーツ（ここまで）

    private void Awake()
    {
        // Each object is found as a direct child; this runs once, before any build reparents them.
        ofsOrigin = transform.Find("ofsOrigin").gameObject.transform;
        pointDir1 = transform.Find("point_Dir1").gameObject.transform;
        pointDir2 = transform.Find("point_Dir2").gameObject.transform;
        pointDir3 = transform.Find("point_Dir3").gameObject.transform;
        pointDir4 = transform.Find("point_Dir4").gameObject.transform;

        //パーツ格納（ここから）
        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;
        linkY = transform.Find("LinkY").gameObject.transform;
        linkX1 = transform.Find("LinkX1").gameObject.transform;
        linkX2 = transform.Find("LinkX2").gameObject.transform;
        toolA = transform.Find("ToolA").gameObject.transform;
        linkZ = transform.Find("LinkZ").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        axRz = transform.Find("AxRz").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        //パーツ格納（ここまで）

        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        // First build; later builds come from the event.
        CreateRobot();
    }

    //ロボット生成メソッド
    private void CreateRobot()
    {
        // Flattening first lets each SetParent below rebuild the chain from the root on every
        // call.
        Initialize();

        //リンク長さ・オフセット格納
        stroke1 = robotSelector.Stroke1;
        stroke2 = robotSelector.Stroke2;
        // Stroke1 sets the z rail's length, Stroke2 the length of the two x rails and Stroke3 the
        // upright rail's height.
        stroke3 = robotSelector.Stroke3;

        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        //アーム幅
        float armWidth1 = 10f;
        //リニア断面サイズ
        float x = 26f;
        //サーボサイズ
        float servowidth = 30;
        //プレートサイズ
        float platewidth = servowidth;

        //アクチュエータ1 高さ*幅*奥行(入力をセット↓)
        Ax1.localScale = new Vector3(x, armWidth1, x);
        //port:5
        //アクチュエータ2 アクチュエータ1と同じサイズ
        Ax2.localScale = Ax1.localScale;
        //port:6

        //リニアY 幅*奥行*ストローク+奥行(入力をセット↓)
        linkY.localScale = new Vector3(x, x, stroke1 + x);
        //port:1
        //リニアX1 ストローク+幅*奥行*奥行(入力をセット↓)
        linkX1.localScale = new Vector3(stroke2 + x, x, x);
        //port:2
        //リニアX2 リニアX1と同じサイズ
        linkX2.localScale = linkX1.localScale;
        //port:3

        //ツールA 幅*奥行*年底(入力をセット↓)
        toolA.localScale = new Vector3(servowidth, servowidth, servowidth);
        //port:4

        //リニアZ ストローク+幅*奥行*奥行(入力をセット↓)
        linkZ.localScale = new Vector3(x, stroke3 + x, x);
        //port:2
        //アクチュエータRz アクチュエータZ2と高さ*奥行*幅
        axRz.localScale = new Vector3(platewidth * 1.5f, armWidth1 / 2, platewidth * 1.5f);
        //port:7

        //ツールZ (入力をセット)
        float toolOffsetZZeroFix = (toolOffsetZ == 0) ? 0.001f : Mathf.Abs(toolOffsetZ);
        // A zero toolOffsetZ gives the Z block a thickness of 0.001 instead of zero; otherwise it
        // takes the absolute value.
        toolZ.localScale = new Vector3(x, toolOffsetZZeroFix, x);

        //ツールXY 幅*奥行*年底(入力をセット)
        float toolOffsetX_ = (Mathf.Abs(toolOffsetX) <= (platewidth * 1.5f) / 2) ? platewidth * 1.5f : ((platewidth * 1.5f) / 2) + Mathf.Abs(toolOffsetX);
        // The XY plate is at least 1.5 plate widths (45) on each side; past an offset of 22.5 it
        // becomes 22.5 plus the offset, so toolOffsetX = 60 gives 82.5.
        float toolOffsetY_ = (Mathf.Abs(toolOffsetY) <= (platewidth * 1.5f) / 2) ? platewidth * 1.5f : ((platewidth * 1.5f) / 2) + Mathf.Abs(toolOffsetY);
        toolXY.localScale = new Vector3(toolOffsetX_, 0.001f, toolOffsetY_);

        //ハンド「位置」のオブジェクト
        point.localScale = new Vector3(2, 0, 2);

        //位置設定(ここから)
        //原点位置設定
        ofsOrigin.position = new Vector3(-linkY.localScale.x, 0, -linkX1.localScale.z);

        //リニアX1(ポイント-アーム方向)
        linkX1.SetParent(ofsOrigin);
        // ofsOrigin sits at (-26, 0, -26). X1 is centred at stroke2/2, so it spans -13 to stroke2
        // + 13 and rests on the floor.
        linkX1.localPosition = new Vector3(linkX1.localScale.x / 2 - linkY.localScale.x / 2, linkX1.localScale.y / 2, 0);

        //リニアX2(ポイント-アーム方向)
        linkX2.SetParent(ofsOrigin);
        // X2 runs parallel to X1 beyond the z rail: 13 + 13 + (stroke1 + 26), so stroke1 = 200
        // gives local z 252.
        linkX2.localPosition = new Vector3(linkX2.localScale.x/2 - linkY.localScale.x/2, linkX2.localScale.y/2, linkX2.localScale.z/2 + linkX1.localScale.z/2 + linkY.localScale.z);

        //アクチュエータ1
        Ax1.SetParent(ofsOrigin);
        // Rail height 26 plus the actuator's y scale of 10 puts the actuators at local y 36.
        Ax1.localPosition = new Vector3(0, linkX1.localScale.y + Ax1.localScale.y, 0);
        //アクチュエータ2
        Ax2.SetParent(ofsOrigin);
        Ax2.localPosition = new Vector3(0, linkX2.localScale.y + Ax2.localScale.y, linkX2.localPosition.z);

        //位置決め-Dir1
        //point_Dir1の位置をポイントに配置
        pointDir1.position = new Vector3(0, 0, 0);
        //pointDir2の親をpoint_Dir1に変更
        pointDir2.SetParent(pointDir1);
        //pointDir2の位置をpoint_Dir1の位置に合わせる
        pointDir2.localPosition = new Vector3(0, 0, 0);

        //リニアYの親をpoint_Dir1に
        linkY.SetParent(pointDir1);
        //リニアYの位置をpoint_Dir1を中心に配置
        linkY.localPosition = new Vector3(-x, linkY.localScale.y / 2, (linkY.localScale.z - x) / 2);


        //位置決め-Dir2
        //リニアA1の親をpoint_Dir2に
        toolA.SetParent(pointDir2);
        //リニアA1の位置をpoint_Dir1を中心に配置
        toolA.localPosition = new Vector3(-x, toolA.localScale.y / 2, 0);

        //位置決め-Dir3
        pointDir3.SetParent(pointDir2);
        // Starts on point_Dir2; the controller's third axis raises it, carrying the Z rail and
        // everything below.
        pointDir3.localPosition = new Vector3(0, 0, 0);
        //リニアZの親をpointDir3に
        linkZ.SetParent(pointDir3);
        //リニアZの位置をpoint_Dir3を中心に配置
        linkZ.localPosition = new Vector3(0, linkZ.localScale.y / 2, 0);
        //ツールZの親をpoint_Dir3に
        toolZ.SetParent(pointDir3);
        //ツールZの位置をpoint_Dir3を中心に配置
        float toolZset = -toolOffsetZ/2;
        // Centres the Z block halfway between point_Dir3 and point_Dir4, which sits toolOffsetZ
        // lower.
        toolZ.localPosition = new Vector3(0, toolZset, 0);


        //位置決め-Dir4
        pointDir4.SetParent(pointDir3);
        pointDir4.localPosition = new Vector3(0, -toolOffsetZ, 0);
        //アクチュエータRz
        axRz.SetParent(pointDir4);
        // The rotating stage is (45, 5, 45), raised by its own height of 5.
        axRz.localPosition = new Vector3(0, axRz.localScale.y, 0);
        //ツールXY
        toolXY.SetParent(pointDir4);
        // Past 15, the plate centre is pulled back from the tool by half its size so its far edge
        // meets the tool: toolOffsetX = 60 with size 82.5 gives centre 18.75 and a span of -22.5
        // to 60. The z coordinate does the same for toolOffsetY.
        float toolXYposX = (Mathf.Abs(toolOffsetX) <= platewidth / 2) ? 0 : toolOffsetX -toolXY.localScale.x/2 * toolOffsetX / Mathf.Abs(toolOffsetX);
        float toolXYposY = toolXY.localScale.y / 2;
        float toolXYposZ = (Mathf.Abs(toolOffsetY) <= platewidth / 2) ? 0 : toolOffsetY - toolXY.localScale.z / 2 * toolOffsetY / Mathf.Abs(toolOffsetY);
        toolXY.localPosition = new Vector3(toolXYposX, toolXYposY, toolXYposZ);

        //ハンド位置
        point.SetParent(pointDir4);
        // Placed in point_Dir4's frame, so the hand turns with the fourth axis.
        point.localPosition = new Vector3(toolOffsetX, 0, toolOffsetY);

        //位置設定(ここまで)
    }

    //初期化
    private void Initialize()
    {
        // Returns ofsOrigin, the frames and all parts to the root, keeping world poses, so each
        // build starts flat.
        ofsOrigin.SetParent(transform);

        pointDir1.SetParent(transform);
        pointDir2.SetParent(transform);
        pointDir3.SetParent(transform);
        pointDir4.SetParent(transform);

        //パーツ初期化（ここから）
        Ax1.SetParent(transform);
        Ax2.SetParent(transform);
        linkY.SetParent(transform);
        linkX1.SetParent(transform);
        linkX2.SetParent(transform);
        toolA.SetParent(transform);
        linkZ.SetParent(transform);
        toolZ.SetParent(transform);
        axRz.SetParent(transform);
        toolXY.SetParent(transform);
        point.SetParent(transform);
        //パーツ初期化（ここまで）
    }
}
