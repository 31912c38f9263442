/*
 * Builds a box model of a gantry from the dimensions on robotSelector and rebuilds it whenever
 * that selector raises ReqRonotInfoUpdate. Awake caches the named direct children once, before any
 * reparenting. Each CreateRobot call returns every part to the root, scales the parts and places
 * the fixed rails and actuators in world space. It then hangs the moving parts on the chain
 * point_Dir1 → point_Dir2 → point_Dir3, so moving a point carries its parts. The tool offsets set
 * the lengths, signs and positions of the offset blocks and of point_Dir3.
 */
using UnityEngine;

public class CreateCartesian27 : MonoBehaviour
{
    /// <summary>
    /// Supplies the strokes and tool offsets, and its ReqRonotInfoUpdate event triggers a rebuild.
    /// </summary>
    public RobotSelector robotSelector;

    //ベースの高さ
    private float baseHeight;
    //リンク1の長さ
    private float stroke1;
    //リンク2の長さ
    private float stroke2;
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
    //ツールのy軸方向オフセット
    private float toolOffsetY;
    //ツールのz軸方向オフセット
    private float toolOffsetZ;
    /// <summary>
    /// Movable frames: CreateRobot chains them Dir1 → Dir2 → Dir3 and hangs the parts on them.
    /// </summary>
    private Transform pointDir1;
    private Transform pointDir2;
    private Transform pointDir3;

    //パーツ（ここから）
    //アクチュエータ1
    private Transform Ax1;
    //アクチュエータ2
    private Transform Ax2;
    //リニア1
    private Transform linkY;
    //リニア2
    private Transform linkZ1;
    //リニア3
    private Transform linkZ2;
    //ツールXY
    private Transform toolYZ;
    //ツールOfset Z
    private Transform toolOfsZ;
    //ツールOfset Y
    private Transform toolOfsY;
    //アクチュエータ3
    private Transform ax3;
    //プレート
    private Transform plate;
    //ハンド位置
    private Transform point;
    //パーツ（ここまで）

    private void Awake()
    {
        // Every lookup expects a direct child, which holds only before the first CreateRobot
        // reparents things.
        pointDir1 = transform.Find("point_Dir1").gameObject.transform;
        pointDir2 = transform.Find("point_Dir2").gameObject.transform;
        pointDir3 = transform.Find("point_Dir3").gameObject.transform;

        //パーツ格納（ここから）
        Ax1 = transform.Find("Ax1").gameObject.transform;
        Ax2 = transform.Find("Ax2").gameObject.transform;
        linkZ1 = transform.Find("LinkZ1").gameObject.transform;
        linkZ2 = transform.Find("LinkZ2").gameObject.transform;
        linkY = transform.Find("LinkY").gameObject.transform;
        toolYZ = transform.Find("ToolYZ").gameObject.transform;
        toolOfsZ = transform.Find("ToolOfsZ").gameObject.transform;
        toolOfsY = transform.Find("ToolOfsY").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        plate = transform.Find("Plate").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        //パーツ格納（ここまで）

        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        // Builds once at startup; later builds come through the event handler.
        CreateRobot();
    }

    //ロボット生成メソッド
    private void CreateRobot()
    {
        // Flattening the hierarchy first means every SetParent below starts from the root, so the
        // chain is rebuilt the same way on each call.
        Initialize();

        //リンク長さ・オフセット格納
        stroke1 = robotSelector.Stroke1;
        // Stroke1 sets the z rail's length and the spacing of the two upright rails; Stroke2 sets
        // the uprights' height.
        stroke2 = robotSelector.Stroke2;

        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        //アーム幅
        float armWidth1 = 10f;
        //リニア断面サイズ
        float x = 26f;
        //プレート/サーボサイズ
        float servowidth = 30f;

        //部品生成（ここから）
        //アクチュエータ1 高さ*幅*奥行(入力をセット↓)
        Ax1.localScale = new Vector3(x, armWidth1, x);
        //アクチュエータ2 アクチュエータ1と同じサイズ
        Ax2.localScale = Ax1.localScale;

        //リニア1 幅*奥行*ストローク+奥行(入力をセット↓)
        linkY.localScale = new Vector3(x, x, stroke1 + x);
        //リニア2 ストローク+幅*奥行*奥行(入力をセット↓)
        linkZ1.localScale = new Vector3(x, stroke2 + x, x);
        //リニア3 リニア2と同じサイズ
        linkZ2.localScale = linkZ1.localScale;

        //ツールOffsetY 長さ(入力をセット↓)
        float toolOfsYlengthY = (Mathf.Abs(toolOffsetY) <= servowidth / 2) ? servowidth : (servowidth / 2) + Mathf.Abs(toolOffsetY);

        //ツールOffsetZ 幅*奥行*高(入力をセット↓)
        float toolOfslengthZ = (toolOffsetZ == 0) ? 0.001f : Mathf.Abs(toolOffsetZ);

        //ツールOffsetY・ツールOffsetZ(入力をセット↓)
        toolOfsY.localScale = new Vector3(servowidth, 0.001f, toolOfsYlengthY);
        // The Y block is the servo width, 30, while |toolOffsetY| is 15 or less, and otherwise 15
        // plus the offset, so 40 gives 55. A zero toolOffsetZ gives the Z block a thickness of
        // 0.001 instead of zero.
        toolOfsZ.localScale = new Vector3(servowidth, toolOfslengthZ, servowidth);

        //ツールXY 幅*奥行*年底(入力をセット↓)
        toolYZ.localScale = new Vector3(servowidth, servowidth, servowidth);

        //ハンド「位置」のオブジェクト
        point.localScale = new Vector3(2, 0, 2);
        //部品生成（ここまで）


        //部品位置決め（ここから）
        //原点のみポイントから直接オフセット
        //id:0

        //リニア2(ポイント-アーム方向)
        linkZ1.position = new Vector3(-x, linkZ1.localScale.y / 2, -x);
        //リニア3(ポイント-アーム方向)
        linkZ2.position = new Vector3(linkZ1.position.x, linkZ1.position.y, linkZ1.position.z + stroke1 + x * 2);
        //アクチュエータ1
        Ax1.position = new Vector3(linkZ1.position.x + linkZ1.localScale.x / 2 + Ax1.localScale.y, Ax1.localScale.z / 2, linkZ1.position.z);
        //アクチュエータ2
        Ax2.position = new Vector3(Ax1.position.x, Ax1.position.y, linkZ2.position.z);

        //位置決め-Dir1
        //point_Dir1の位置をポイントに配置
        pointDir1.position = new Vector3(0, 0, 0);
        //pointDir2の親をpoint_Dir1に変更
        pointDir2.SetParent(pointDir1);
        //pointDir2の位置をpoint_Dir1の位置に合わせる
        pointDir2.localPosition = new Vector3(0, 0, 0);

        //リニア1の親をpoint_Dir1に
        linkY.SetParent(pointDir1);
        //リニア1の位置をpoint_Dir1を中心に配置
        linkY.localPosition = new Vector3(linkZ1.position.x, linkY.localScale.y / 2, (linkY.localScale.z - x) / 2);

        ////位置決め-Dir2
        //ツールXYの親をpointDir2に
        toolYZ.SetParent(pointDir2);
        //ツールXYの位置をpoint_Dir1を中心に配置
        toolYZ.localPosition = new Vector3(linkZ1.position.x, toolYZ.localScale.y / 2, 0);

        //ツールOffsetZの親をpoint_Dir2に
        toolOfsZ.SetParent(pointDir2);
        //益ｚオフセット時+-
        float toolZset = (toolOffsetZ == 0) ? 0 : -(toolOfsZ.localScale.y / 2) * toolOffsetZ / Mathf.Abs(toolOffsetZ);
        //ツールOffsetZの位置をpoint_Dir2を中心に配置
        toolOfsZ.localPosition = new Vector3(linkZ1.position.x, toolZset, 0);

        //ツールOffsetYの親をpoint_Dir2に
        toolOfsY.SetParent(pointDir2);
        //益ｚオフセット時+-
        float toolXset = (Mathf.Abs(toolOffsetY) <= servowidth / 2) ? 0 : (toolOfsY.localScale.z - servowidth) / 2 * toolOffsetY / Mathf.Abs(toolOffsetY);
        //ツールOffsetYの位置をpoint_Dir2を中心に配置
        toolOfsY.localPosition = new Vector3(0, toolZset * 2 + toolOfsY.localScale.y, toolXset);

        //位置決め-Dir3
        //point_Dir3の位置
        pointDir3.SetParent(pointDir2);
        // The hand frame sits toolOffsetZ below point_Dir2 and toolOffsetY along z. The Z block is
        // centred halfway down with the offset's sign, so 20 gives -10 and -20 gives +10. The Y
        // block is pushed toward the tool by (|toolOffsetY| - 15)/2: 40 gives 12.5, a span of -15
        // to 40. Its y of twice that centre puts it level with the hand.
        pointDir3.localPosition = new Vector3(0, -toolOffsetZ, toolOffsetY);
        //アクチュエータ3の親をDir3に
        ax3.SetParent(pointDir3);
        //アクチュエータ3の位置を原点に配置
        ax3.localPosition = new Vector3(0, ax3.localScale.y, 0);
        //plateのオブジェクトの親をDir3に
        plate.SetParent(pointDir3);
        //plateの位置を原点に配置
        plate.localPosition = new Vector3(0, plate.localScale.y, 0);
        //pointのオブジェクトの親をDir3に
        point.SetParent(pointDir3);
        //pointの位置を原点に配置
        point.localPosition = new Vector3(0, 0, 0);

        //部品位置決め（ここまで）
    }

    //初期化
    private void Initialize()
    {
        // Puts every cached transform back under this object, keeping world poses, so the next
        // build starts flat.
        pointDir1.SetParent(transform);
        pointDir2.SetParent(transform);
        pointDir3.SetParent(transform);

        //パーツ初期化（ここから）
        Ax1.SetParent(transform);
        Ax2.SetParent(transform);
        linkY.SetParent(transform);
        linkZ1.SetParent(transform);
        linkZ2.SetParent(transform);
        toolYZ.SetParent(transform);
        toolOfsZ.SetParent(transform);
        toolOfsY.SetParent(transform);
        ax3.SetParent(transform);
        plate.SetParent(transform);
        point.SetParent(transform);
        //パーツ初期化（ここまで）
    }
}
