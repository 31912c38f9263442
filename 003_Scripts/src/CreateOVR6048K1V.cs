/*
 * Builds the skeleton of a six-joint arm from child transforms of this object, and hangs tool
 * markers off the last joint. Awake finds every piece by name, subscribes CreateRobot to
 * robotSelector's ReqRonotInfoUpdate, and runs it once. Each later event rebuilds the layout from
 * the selector's current tool offsets. CreateRobot first calls Initialize to put every piece back
 * under this object with identity world rotation. It then sizes the tool boxes, nests and places
 * P1 to P6, and hangs the tool and axis markers.
 */
using UnityEngine;

public class CreateOVR6048K1V : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseHeight;           // パレットからアーム土台までの高さ
    private float link1Length;          // 第1リンクの長さ
    private float link2Length;          // 第2リンクの長さ
    private float link3Length;          // 第3リンクの長さ
    private float armDirOffset;         // 土台水平方向のロボットの左右オフセット
    private float ax2Offset;            // 中間リンク1の第1軸からの距離オフセット
    private float ax3Offset;            // 中間リンク2の第1軸からの距離オフセット
    private float ax4Offset;            // 中間リンク3の第1軸からの距離オフセット
    private float toolOffsetX;          // ツールPのX方向の距離オフセット
    private float toolOffsetY;          // ツールPのY方向の距離オフセット
    private float toolOffsetZ;          // ツールPのZ方向の距離オフセット

    private Transform p1;        
    private Transform p2;        
    private Transform p3;        
    private Transform p4;        
    private Transform p5;        
    private Transform p6;        
    private Transform point;
    private Transform bas;
    private Transform ax1;
    private Transform toolXY;
    private Transform toolZ;
    private Transform pAllow;
    private Transform toolCX1;
    private Transform toolCX2;
    private Transform toolCY1;
    private Transform toolCY2;
    private Transform toolCZ1;
    private Transform toolCZ2;

    /// <summary>
    /// Transform.Find with a plain name searches only the direct children of this object, so every
    /// named piece must sit directly under it when Awake runs; a missing name makes .gameObject
    /// throw.
    /// </summary>
    void Awake()
    {
        p1 = gameObject.transform.Find("P1").gameObject.transform;
        p2 = gameObject.transform.Find("P2").gameObject.transform;
        p3 = gameObject.transform.Find("P3").gameObject.transform;
        p4 = gameObject.transform.Find("P4").gameObject.transform;
        p5 = gameObject.transform.Find("P5").gameObject.transform;
        p6 = gameObject.transform.Find("P6").gameObject.transform;
        point = gameObject.transform.Find("Point").gameObject.transform;
        bas = gameObject.transform.Find("Base").gameObject.transform;
        ax1 = gameObject.transform.Find("Ax1").gameObject.transform;
        toolXY = gameObject.transform.Find("ToolXY").gameObject.transform;
        toolZ = gameObject.transform.Find("ToolZ").gameObject.transform;
        pAllow = gameObject.transform.Find("PAllow").gameObject.transform;
        toolCX1 = gameObject.transform.Find("ToolCoX1").gameObject.transform;
        toolCX2 = gameObject.transform.Find("ToolCoX2").gameObject.transform;
        toolCY1 = gameObject.transform.Find("ToolCoY1").gameObject.transform;
        toolCY2 = gameObject.transform.Find("ToolCoY2").gameObject.transform;
        toolCZ1 = gameObject.transform.Find("ToolCoZ1").gameObject.transform;
        toolCZ2 = gameObject.transform.Find("ToolCoZ2").gameObject.transform;

        // CreateRobot runs now and again on each event, so every step in it must give the same
        // result when run on an already built hierarchy.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    private void CreateRobot()
    {
        // Resetting first makes each rebuild start from the same flat state. The Rotate calls
        // below are relative, so without this reset each rebuild would add another turn to the
        // axis markers.
        Initialize();

        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        // 寸法処理
        float ToolCubeSize = 10f;
        float LC_Length = 50f;
        float LC_Radius = 3f;
        float LC_PSize = 400f;
        // A zero Z offset still gets a height of 0.001 so the box keeps a nonzero scale; otherwise
        // the height is the offset's size, e.g. Z = -30 gives 30.
        float toolHeight = toolOffsetZ != 0f ? Mathf.Abs(toolOffsetZ) : 0.001f;
        toolZ.localScale = new Vector3(ToolCubeSize, toolHeight, ToolCubeSize);
        // The width covers the offset plus half of the 10-unit cube, e.g. X = 40 gives 45; with no
        // offset the plate is just the cube width.
        float toolX = toolOffsetX != 0f ? Mathf.Abs(toolOffsetX) + ToolCubeSize / 2 : ToolCubeSize;
        float toolY = toolOffsetY != 0f ? Mathf.Abs(toolOffsetY) + ToolCubeSize / 2 : ToolCubeSize;
        toolXY.localScale = new Vector3(toolX, 0.001f, toolY);
        point.localScale = new Vector3(2f, 0f, 2f);

        // Each axis line is 3 thick and 50 long along its own local z, which the Rotate calls
        // below turn onto x, y or z; the paired object gets scale 400 and sits at the line's far
        // end.
        toolCX1.localScale = new Vector3(LC_Radius, LC_Radius, LC_Length);
        toolCY1.localScale = new Vector3(LC_Radius, LC_Radius, LC_Length);
        toolCZ1.localScale = new Vector3(LC_Radius, LC_Radius, LC_Length);
        toolCX2.localScale = new Vector3(LC_PSize, LC_PSize, LC_PSize);
        toolCY2.localScale = new Vector3(LC_PSize, LC_PSize, LC_PSize);
        toolCZ2.localScale = new Vector3(LC_PSize, LC_PSize, LC_PSize);

        // 親は先にセットを行う。
        p2.SetParent(p1);
        p3.SetParent(p2);
        p4.SetParent(p3);
        p5.SetParent(p4);
        p6.SetParent(p5);
        point.SetParent(p6);
        pAllow.SetParent(p6);

        // 原点を取得し、子から親を調整して更新する。
        p1.position = new Vector3(0, 0, 0);

        // Each offset is along the parent's y, so with every joint at zero the joints stack at
        // 167, 407, 597, 647 and 736 above P1.
        p2.localPosition = new Vector3(0f, 167, 0f);
        p3.localPosition = new Vector3(0f, 240f, 0f);
        p4.localPosition = new Vector3(0f, 190f, 0f);
        p5.localPosition = new Vector3(0f, 50f, 0f);
        p6.localPosition = new Vector3(0f, 89f, 0f);
        // Tool offsets map X to x, Z to y and Y to -z, e.g. (X 40, Y 20, Z -30) puts the point at
        // (40, -30, -20) from P6.
        point.localPosition = new Vector3(toolOffsetX, toolOffsetZ, -toolOffsetY);
        pAllow.localPosition = new Vector3(toolOffsetX, toolOffsetZ, -toolOffsetY);


        bas.position = new Vector3(0f, 0f, 0f);
        ax1.position = new Vector3(0f, 0f, 0f);

        // ツール座標線の位置を調整
        toolXY.SetParent(p6);
        toolZ.SetParent(p6);
        // Ztool carries the sign of the Z offset, and the box is centred at half of it so it
        // reaches from P6 to the tool height, e.g. Z = -30 gives a 30-high box centred at -15.
        float Ztool = toolOffsetZ == 0 ? 0 : toolHeight * (toolOffsetZ / Mathf.Abs(toolOffsetZ));
        toolZ.localPosition = new Vector3(0f, Ztool / 2, 0);
        // The plate centre moves by half its width less half the cube, toward the offset, so it
        // spans from 5 behind P6 to the tool point. For X = 40 the width is 45, the centre 17.5
        // and the span -5 to 40. Ytool is negated to match the Y to -z mapping.
        float Xtool = toolOffsetX == 0 ? 0 : ((toolXY.localScale.x / 2) - ToolCubeSize / 2) * (toolOffsetX / Mathf.Abs(toolOffsetX));
        float Ytool = toolOffsetY == 0 ? 0 : -((toolXY.localScale.z / 2) - ToolCubeSize / 2) * (toolOffsetY / Mathf.Abs(toolOffsetY));
        toolXY.localPosition = new Vector3(Xtool, Ztool, Ytool);

        //pAllow座標線の位置を調整
        toolCX1.SetParent(pAllow);
        toolCY1.SetParent(pAllow);
        toolCZ1.SetParent(pAllow);
        toolCX2.SetParent(pAllow);
        toolCY2.SetParent(pAllow);
        toolCZ2.SetParent(pAllow);

        // Starting from identity: 90° about y turns local z onto +x, 180° about x turns it onto -z
        // (tool +Y), and -90° about x turns it onto +y (tool +Z).
        toolCX1.Rotate(0f, 90f, 0f, Space.Self);
        toolCX2.Rotate(0f, 90f, 0f, Space.Self);
        toolCY1.Rotate(180f, 0f, 0f, Space.Self);
        toolCY2.Rotate(180f, 0f, 0f, Space.Self);
        toolCZ1.Rotate(-90f, 0f, 0f, Space.Self);
        toolCZ2.Rotate(-90f, 0f, 0f, Space.Self);

        // Each line is centred at half its length, so it runs from pAllow out to 50, with its end
        // object at 50.
        toolCX1.localPosition = new Vector3(LC_Length / 2, 0f, 0f);
        toolCX2.localPosition = new Vector3(LC_Length, 0f, 0f);

        toolCY2.localPosition = new Vector3(0f, 0f, -LC_Length);
        toolCY1.localPosition = new Vector3(0f, 0f, -LC_Length / 2);

        toolCZ1.localPosition = new Vector3(0f, LC_Length / 2, 0f);
        toolCZ2.localPosition = new Vector3(0f, LC_Length, 0f);

    }

    /// <summary>
    /// Every piece is detached before any rotation is cleared, so resetting one piece cannot swing
    /// pieces that were its children.
    /// </summary>
    private void Initialize()
    {
        bas.SetParent(transform);
        ax1.SetParent(transform);
        p1.SetParent(transform);
        p2.SetParent(transform);
        p3.SetParent(transform);
        p4.SetParent(transform);
        p5.SetParent(transform);
        p6.SetParent(transform);
        point.SetParent(transform);
        toolZ.SetParent(transform);
        toolXY.SetParent(transform);
        pAllow.SetParent(transform);

        toolCX1.SetParent(transform);
        toolCY1.SetParent(transform);
        toolCZ1.SetParent(transform);
        toolCX2.SetParent(transform);
        toolCY2.SetParent(transform);
        toolCZ2.SetParent(transform);

        bas.transform.rotation = Quaternion.identity;
        ax1.transform.rotation = Quaternion.identity;
        p1.transform.rotation = Quaternion.identity;
        p2.transform.rotation = Quaternion.identity;
        p3.transform.rotation = Quaternion.identity;
        p4.transform.rotation = Quaternion.identity;
        p5.transform.rotation = Quaternion.identity;
        p6.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        pAllow.transform.rotation = Quaternion.identity;
        toolCX1.transform.rotation = Quaternion.identity;
        toolCY1.transform.rotation = Quaternion.identity;
        toolCZ1.transform.rotation = Quaternion.identity;
        toolCX2.transform.rotation = Quaternion.identity;
        toolCY2.transform.rotation = Quaternion.identity;
        toolCZ2.transform.rotation = Quaternion.identity;
    }
}
