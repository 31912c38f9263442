/*
 * Builds the two-axis model that Cartesian3Controller drives, and rebuilds it when robotSelector
 * raises ReqRonotInfoUpdate. CreateRobot flattens the parts under the root and scales them from
 * the link lengths and tool offsets. It places every part in world space and only then nests point
 * → ToolXY → ToolZ → Link2 → Link3, so SetParent keeps the computed positions.
 */
using UnityEngine;

public class CreateCartesian3 : MonoBehaviour
{
    public RobotSelector robotSelector;

    //ベースの高さ
    private float baseHeight;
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
    //ツールのZ軸方向オフセット
    private float toolOffset;
    //ツールのy軸方向オフセット
    private float toolOffsetY;
    //ツールのz軸方向オフセット
    private float toolOffsetZ;

    //パーツ（ここから）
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
        Initialize();

        //リンク長さ・オフセット格納
        link2Length = robotSelector.Link1Length;
        // Link1Length becomes Link2's depth plus 45, and Link2Length becomes Link3's height.
        link3Length = robotSelector.Link2Length;

        toolOffsetY = robotSelector.ToolOffsetY;
        // The hand point ends toolOffsetZ below the plate and toolOffsetY along z.
        toolOffsetZ = robotSelector.ToolOffsetZ;

        //リニア径
        float x = 30f;
        //プレートサイズ
        float platewidth = 30f;

        //下ろのサイズ転入
        float toolXZsizeZ = 1f;

        //部品生成（ここから）
        //リニア2 高さ*幅*奥行(入力をセット↓)
        link2.localScale = new Vector3(x, x, link2Length + x + platewidth / 2);

        //リニア3 幅*高さ*奥行(入力をセット↓)
        link3.localScale = new Vector3(x, link3Length, x);

        //ツールXZ 幅*高さ*奥行(入力をセット↓)
        toolZ.localScale = (toolOffsetZ == 0) ? new Vector3(platewidth, x, platewidth) : new Vector3(platewidth, x + toolOffsetZ, platewidth);

        //ツールXY 幅*奥行*年底(入力をセット)
        toolXY.localScale = (toolOffsetY == 0) ? new Vector3(platewidth, 1, platewidth) : new Vector3(platewidth, toolXZsizeZ, toolOffsetY);

       

        //ハンド「位置」のオブジェクト
        point.localScale = new Vector3(2, 0, 2);
        //部品生成（ここまで）

        //部品位置決め（ここから）
        //原点
        link2.position = new Vector3((-link2.localScale.x - link3.localScale.x) / 2, link2.localScale.y / 2, (link2.localScale.z - platewidth)/ 2- link3.localScale.z);
        //リニア3
        link3.position = new Vector3(0, link3.localScale.y / 2, (-link3.localScale.z - platewidth) / 2);

        //ツールXZオフセット設定(ここから)
        float YOffsetV = (toolOffsetY) / 2;
        // With zero toolOffsetZ, ToolZ is a 30 cube centred at y = 15. Otherwise it is 30 + tz
        // tall, centred at 15 - tz/2, so tz = 20 gives height 50 at y = 5, spanning -20 to 30.
        float toolXZOffsetZ = (toolOffsetZ == 0) ? toolZ.localScale.y / 2 - platewidth / 2 : -toolOffsetZ / 2;

        // Held at 0, so ToolXY stays centred on x.
        int toolZ_xOffset = 0;

        //ツールXZのオフセット(ここから)
        toolZ.position = new Vector3(0, toolXZOffsetZ + platewidth / 2, 0);
        // ToolXY rests, 1 thick, on the hand plane and is centred halfway to the hand point along
        // z.
        toolXY.position = new Vector3(toolZ_xOffset, -toolOffsetZ + (toolXY.localScale.y / 2), YOffsetV);
        //マーカーポジション
        point.position = new Vector3(0, -toolOffsetZ, toolOffsetY);

        //部品の親子構成(ここから)
        point.SetParent(toolXY);
        // Parenting comes after positioning, so world poses stay put; the chain matches the names
        // Cartesian3Controller looks up.
        toolXY.SetParent(toolZ);
        toolZ.SetParent(link2);
        link2.SetParent(link3);
        //部品の親子構成(ここまで)

        //部品位置管理(ここまで)
    }

    //初期化
    private void Initialize()
    {
        //パーツ初期化（ここから）
        link2.SetParent(transform);
        link3.SetParent(transform);
        toolZ.SetParent(transform);
        toolXY.SetParent(transform);
        point.SetParent(transform);
        //パーツ初期化（ここまで）
    }
}
