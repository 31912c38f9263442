/*
 * Builds the three-axis model that Cartesian4Controller drives, and rebuilds it when robotSelector
 * raises ReqRonotInfoUpdate. CreateRobot flattens the parts under the root and sizes the three
 * rails and tool blocks from the link lengths and tool offsets. It sets every world position, then
 * nests point → ToolXY → ToolZ → Link3 → Link2 → Link1. Moving Link2 therefore carries Link3 and
 * the tool, while SetParent keeps each computed pose.
 */
using UnityEngine;

public class CreateCartesian4 : MonoBehaviour
{
    public RobotSelector robotSelector;

    //ベースの高さ
    private float baseHeight;
    //リンク1の長さ
    private float link1Length;
    //リンク2の長さ
    private float link2Length;
    //リンク3の長さ
    private float link3Length;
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

    //パーツ（ここから）
    //リニア1
    private Transform link1;
    //リニア2
    private Transform link2;
    //リニア3
    private Transform link3;
    //ツールZ
    private Transform toolZ;
    //ツールXY
    private Transform toolXY;
    //ハンド位置
    private Transform point;
    //パーツ（ここまで）

    private void Awake()
    {
        //パーツ格納（ここから）
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        //パーツ格納（ここまで）

        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        CreateRobot();
    }

    //ロボット生成メソッド
    private void CreateRobot()
    {
        // Flattening first lets the nesting below start from the root on every build.
        Initialize();

        //リンク長さ・オフセット格納
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        // Link1Length is the x rail's stroke, Link2Length the z rail's and Link3Length the
        // upright's height; the rails add 30 on x, or 60 on z, to cover their carriages.
        link3Length = robotSelector.Link3Length;

        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        //リニア径
        float x = 30f;
        //プレートサイズ
        float platewidth = 30f;

        //リニア3 幅*高さ*奥行(入力をセット↓)
        link3.localScale = new Vector3(x, link3Length, x);

        //リニア1 リンク1+リニア3幅*高さ*奥行(入力をセット↓)
        link1.localScale = new Vector3(link1Length + link3.localScale.x, x, x);

        //リニア2 高さ*幅*奥行(入力をセット↓)
        link2.localScale = new Vector3(x, x, link2Length + link1.localScale.z * 2);

        //ツールXZ 幅*高さ*奥行(入力をセット↓)
        float toolZsizex = (Mathf.Abs(toolOffsetY) == 0) ? x : Mathf.Abs(toolOffsetY);
        float platesizeY = 1f;

        // The plate's x size is 30 while |toolOffsetX| is 15 or less, and 15 plus the offset
        // beyond that, so 50 gives 65. Its z size is |toolOffsetY|, or 30 when that offset is
        // zero.
        float _toolZsizez = (Mathf.Abs(toolOffsetX) <= platewidth / 2) ? platewidth : (platewidth / 2) + Mathf.Abs(toolOffsetX);

        // A zero toolOffsetZ gives ToolZ a height of 0.001 instead of none.
        toolZ.localScale = (toolOffsetZ == 0) ? new Vector3(x, 0.001f, x) : new Vector3(x, toolOffsetZ, x);

        toolXY.localScale = new Vector3(_toolZsizez, platesizeY, toolZsizex);

        //ハンド「位置」のオブジェクト
        point.localScale = new Vector3(2, 0, 2);



        //原点
        link1.position = new Vector3(link1.localScale.x / 2 - link3.localScale.x / 2, link1.localScale.y / 2, (-link1.localScale.z - link3.localScale.z) / 2);

        //リニア2
        link2.position = new Vector3(-link3.localScale.x, link2.localScale.y / 2 + link1.localScale.y, link2.localScale.z / 2 - link1.localScale.z * 2);
        //リニア3
        link3.position = new Vector3(0, link3.localScale.y / 2, 0);

        //ツールXZオフセット設定(ここから)
        float YOffsetV = toolOffsetY / 2;

        //最小限の厚さを設定する
        float ofsZ = (toolOffsetZ == 0) ? toolZ.localScale.y / 2 : -toolOffsetZ / 2;


        // Past 15, the plate is shifted so its far edge meets the tool: toolOffsetX = 50 with size
        // 65 gives centre 17.5 and a span of -15 to 50.
        float toolXZOffsetZ = (Mathf.Abs(toolOffsetX) <= platewidth / 2) ? 0 : toolOffsetX - toolXY.localScale.x/2 * toolOffsetX / Mathf.Abs(toolOffsetX) ;

        //ツールXZのオフセット(ここから)
        toolZ.position = new Vector3(link3.position.x, ofsZ, link3.position.z);
        // ToolZ is centred halfway down to the hand plane; ToolXY rests on that plane, centred
        // halfway to the tool along z.
        toolXY.position = new Vector3(toolXZOffsetZ, -toolOffsetZ + (toolXY.localScale.y / 2), YOffsetV);
        //マーカーポジション
        point.position = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);

        //部品の親子構成(ここから)
        point.SetParent(toolXY);
        // Parenting after positioning keeps world poses; the chain matches the names
        // Cartesian4Controller finds.
        toolXY.SetParent(toolZ);
        toolZ.SetParent(link3);
        link3.SetParent(link2);
        link2.SetParent(link1);
        //部品の親子構成(ここまで)

        //部品位置管理(ここまで)
    }
    //初期化
    private void Initialize()
    {
        //パーツ初期化（ここから）
        link1.SetParent(transform);
        link2.SetParent(transform);
        link3.SetParent(transform);
        toolZ.SetParent(transform);
        toolXY.SetParent(transform);
        point.SetParent(transform);
        //パーツ初期化（ここまで）
    }
}
