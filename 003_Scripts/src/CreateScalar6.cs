/*
 * Builds a jointed arm model from named child objects, once at Awake and again whenever
 * robotSelector raises ReqRonotInfoUpdate. CreateRobot first calls Initialize, which moves every
 * part back under this object and clears its rotation. It then reads the dimensions from
 * robotSelector, scales each part and places it in world space along +z. Finally it nests the
 * parts into the chain Ax2, Ax3, Ax4, Link4, ToolZ, Tool, Point. Several positions are computed
 * from scales set just before, so scaling must come before placing, and both must happen while the
 * parts are unparented.
 */
using UnityEngine;

/// <summary>
/// CreateScalarRobot6の作成
/// </summary>
public class CreateScalar6 : MonoBehaviour
{

    /// <summary>
    /// Must be assigned before Awake, which dereferences it both to subscribe and to read the
    /// dimensions.
    /// </summary>
    public RobotSelector robotSelector; // ロボットのパラメータ（link1Lengthなど）は robotSelector から取得する
    private float baseOffset;  // ベースオフセット
    private float link1Length;  // リンク長    
    private float link2Length;
    private float link3Length;
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;
    private Transform ax2;
    private Transform ax3;
    private Transform ax4;
    private Transform bas;
    private Transform link1;
    private Transform link2;
    private Transform link3;
    private Transform link4;
    private Transform toolZ;
    private Transform tool;
    private Transform point;

    private void Awake()
    {
        // Looked up once as direct children of this object; later rebuilds reuse these references
        // even though CreateRobot nests the parts.
        ax2 = transform.Find("Ax2");
        ax3 = transform.Find("Ax3");
        ax4 = transform.Find("Ax4");
        bas = transform.Find("Base");
        link1 = transform.Find("Link1");
        link2 = transform.Find("Link2");
        link3 = transform.Find("Link3");
        link4 = transform.Find("Link4");
        toolZ = transform.Find("ToolZ");
        tool = transform.Find("Tool");
        point = transform.Find("Point");
        // Each update request rebuilds the whole model from the current robotSelector values; the
        // direct call below builds it once at startup.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;// リストをタッチした際にcreateRobotを行う
        CreateRobot();
    }
    
    // CreateScalarRobotの作成
    void CreateRobot()
    {

        // Unparenting first keeps the localScale values set below from compounding with scaled
        // parents such as Link4, and clearing rotations lets positions be computed along fixed
        // world axes.
        Initialize();
        // ロボットのパラメータを更新

        baseOffset = robotSelector.BaseOffset;  // ベースオフセット
        link1Length = robotSelector.Link1Length;  // リンク長  
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        //オブジェクト作成

        float variablesize = 30f;  // variablesizeはリンクの太さ
        float Linkwidth = 10f;  // リンクの幅
        // Joint pieces are made 1 unit thicker and taller than the links they join so the seams
        // between them don't show.
        float idealsize = variablesize + 1f;  // 滑らかに繋がらないので、cylinder部分の太さを大きくする。
        float cylinderheight = Linkwidth + 1f;  // 同上
        ax2.transform.GetChild(0).localScale = new Vector3(idealsize, cylinderheight / 2, idealsize);
        ax3.transform.GetChild(0).localScale = new Vector3(idealsize, cylinderheight / 2, idealsize);
        ax4.transform.GetChild(0).localScale = new Vector3(idealsize, cylinderheight / 2, idealsize);
       

        // オブジェクトのサイズを設定
        bas.transform.localScale = new Vector3(variablesize * 1.5f, baseOffset, variablesize * 1.5f);  // ベース
        link1.transform.localScale = new Vector3(variablesize, Linkwidth, link1Length);  // link1
        link2.transform.localScale = new Vector3(variablesize, Linkwidth, link2Length);  // link2
        link3.transform.localScale = new Vector3(variablesize, Linkwidth, link3Length);  // link3
        link4.transform.localScale = new Vector3(variablesize, Linkwidth, variablesize);  // link4
        // An X offset beyond half the link thickness (15) widens the tool plate to reach it:
        // toolOffsetX = 20 gives 15 + 20 = 35, while smaller offsets keep the width at 30.
        float setwidthx;
        if (Mathf.Abs(toolOffsetX) > variablesize / 2)
            setwidthx = variablesize / 2 + Mathf.Abs(toolOffsetX);
        else
            setwidthx = variablesize;
        float setwidthy;
        if (Mathf.Abs(toolOffsetY) > variablesize / 2)
            setwidthy = variablesize / 2 + Mathf.Abs(toolOffsetY);
        else
            setwidthy = variablesize;
        // A zero Z offset still gives ToolZ a thickness of 1 instead of flattening it.
        float setHeightz;
        if (Mathf.Abs(toolOffsetZ) == 0)
            setHeightz = 1;
        else
            setHeightz = Mathf.Abs(toolOffsetZ);
        toolZ.transform.localScale = new Vector3(variablesize, setHeightz, variablesize);
        tool.transform.localScale = new Vector3(setwidthx, 1, setwidthy);  // tool(ツール)
        point.transform.localScale = new Vector3(2f, 0, 2f);  // point(ツールの位置を取るための点)

        // Sign of the Z offset, with zero counted as positive.
        int toolOffsetZindex;
        if (toolOffsetZ < 0)
            toolOffsetZindex = -1;
        else
            toolOffsetZindex = 1;

        // ポジションの設定

        bas.transform.position = new Vector3(0f, 0f, 0f);  // ベース
        // All joints share one height, half a link thickness above baseOffset, and are laid out
        // along +z: with link lengths 200 and 150, Ax3 sits at z = 200 and Ax4 at z = 350.
        ax2.transform.position = new Vector3(0f, Linkwidth / 2 + baseOffset, 0f);
        ax3.transform.position = new Vector3(0f, ax2.transform.position.y, ax2.transform.position.z + link1Length);
        ax3.transform.GetChild(0).position = new Vector3(ax3.transform.position.x, ax3.transform.position.y, ax3.transform.position.z);
        ax4.transform.position = new Vector3(0f, ax3.transform.position.y, ax3.transform.position.z + link2Length);
        // Each link is centred half its length beyond its joint, so it spans from that joint to
        // the next; Link4 sits at the far end of Link3.
        link1.transform.position = new Vector3(0f, ax2.transform.position.y, ax2.transform.position.z + link1.transform.localScale.z / 2);  // link1
        link2.transform.position = new Vector3(0f, ax3.transform.position.y, ax3.transform.position.z + link2.transform.localScale.z / 2);  // link2
        link3.transform.position = new Vector3(0f, ax4.transform.position.y, ax4.transform.position.z + link3.transform.localScale.z / 2);  // link3
        link4.transform.position = new Vector3(0f, ax4.transform.position.y, ax4.transform.position.z + link3Length);  // link4
        float setposx;
        // Shifts a widened plate so one edge stays over Link4 and the other reaches the offset:
        // with toolOffsetX = 20 and width 35, x = 20 - 17.5 = 2.5, spanning -15 to 20.
        if (Mathf.Abs(toolOffsetX) <= variablesize / 2)
            setposx = link4.transform.position.x;
        else
            setposx = link4.transform.position.x + toolOffsetX - tool.transform.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);
        // setposz is a world y value: ToolZ hangs below baseOffset for a positive Z offset and
        // rises above it for a negative one. Z = 40 puts its centre at baseOffset - 20, so it
        // spans down to baseOffset - 40.
        float setposz;
        if (Mathf.Abs(toolOffsetZ) == 0)
            setposz = baseOffset + setHeightz / 2;
        else
            setposz = baseOffset - toolOffsetZindex * toolZ.transform.localScale.y / 2;  // setposzはツールの深さ
        // setposy is a world z value, because the Y offset is measured along the arm's length; it
        // is worked out like X but uses the plate's z scale.
        float setposy;
        if (Mathf.Abs(toolOffsetY) <= variablesize / 2)
            setposy = link4.transform.position.z;
        else
            setposy = link4.transform.position.z + toolOffsetY - tool.transform.localScale.z / 2 * toolOffsetY / Mathf.Abs(toolOffsetY);
        toolZ.transform.position = new Vector3(link4.transform.position.x, setposz, link4.transform.position.z);
        // Moves the 1-unit-thick plate to the far end of ToolZ; with Z = 40 its centre is at
        // baseOffset - 39.5, and Point below lands at baseOffset - 40.
        tool.transform.position = new Vector3(setposx, setposz + toolOffsetZindex * (-toolZ.transform.localScale.y + tool.transform.localScale.y) / 2, setposy);  // tool(ツール)
        // Point sits at toolOffsetX and toolOffsetY from Link4, on the plate's lower face.
        point.transform.position = new Vector3(link4.transform.position.x + toolOffsetX, tool.transform.position.y - tool.transform.localScale.y / 2, link4.transform.position.z + toolOffsetY);  // point(ツールの位置を取るための点)

        // 親子付け

        point.transform.SetParent(tool.transform);// point(ツールの位置を取るための点)はツールに対して親子関係になるように設定
        tool.transform.SetParent(toolZ.transform);// tool(ツール)はToolZに対して親子関係になるように設定
        toolZ.transform.SetParent(link4.transform);
        link4.transform.SetParent(ax4.transform);// リンク4はAx4に対して親子関係になるように設定
        link3.transform.SetParent(ax4.transform);// リンク3はAx4に対して親子関係になるように設定
        ax4.transform.SetParent(ax3.transform);// Ax4はAx3に対して親子関係になるように設定
        link2.transform.SetParent(ax3.transform);// リンク2はAx3に対して親子関係になるように設定
        ax3.transform.SetParent(ax2.transform);// Ax3はAx2に対して親子関係になるように設定
        link1.transform.SetParent(ax2.transform);// リンク1はAx2に対して親子関係になるように設定

    }

    // CreateScalarRobotの初期化
    void Initialize()
    {
        // Returns every part to this object so a rebuild starts from a flat hierarchy, whatever
        // nesting the previous build left.
        ax2.transform.SetParent(this.transform);// Ax2はロボットに対して親子関係になるように設定
        ax3.transform.SetParent(this.transform);// Ax3はロボットに対して親子関係になるように設定
        ax4.transform.SetParent(this.transform);// Ax4はロボットに対して親子関係になるように設定
        bas.transform.SetParent(this.transform);//　ベースはロボットに対して親子関係になるように設定
        link1.transform.SetParent(this.transform);// リンク1はロボットに対して親子関係になるように設定
        link2.transform.SetParent(this.transform);// リンク2はロボットに対して親子関係になるように設定
        link3.transform.SetParent(this.transform);// リンク3はロボットに対して親子関係になるように設定
        link4.transform.SetParent(this.transform);// リンク4はロボットに対して親子関係になるように設定
        toolZ.transform.SetParent(this.transform);// ToolZはロボットに対して親子関係になるように設定
        tool.transform.SetParent(this.transform);// tool(ツール)はロボットに対して親子関係になるように設定
        point.transform.SetParent(this.transform);// point(ツールの位置を取るための点)はロボットに対して親子関係になるように設定


        // Resets world rotations, undoing any joint angles applied since the last build.
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        link4.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        tool.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
    }


}
