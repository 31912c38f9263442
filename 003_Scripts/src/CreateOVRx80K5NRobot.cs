/*
 * Builds a four-axis parallel-link arm from child transforms of this object, picks link meshes by
 * length, and hangs tool markers off the last axis. Awake finds every piece, subscribes
 * CreateRobot to robotSelector's ReqRonotInfoUpdate, and runs it once. Later events rebuild with
 * the selector's current link lengths and tool offsets. CreateRobot reads those values and has
 * SetLinkObject show one mesh per link. It then nests the axes and places the pivots and tool
 * markers in their parents' frames. The matching controller looks up this nesting by name to turn
 * the joints.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateOVRx80K5NRobot : MonoBehaviour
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

    private const float linkSize = 30f;

    private Transform ax0; 
    private Transform ax1; 
    private Transform ax2_Fix;
    private Transform ax2_L1A;
    private Transform ax2_L1B;
    private Transform ax3_L2A;
    private Transform ax3_L2B;
    private Transform ax3_L2C;
    private Transform P1A;       
    private Transform P1B;
    private Transform p2;  
    private Transform ax4;       
    private Transform toolXY;
    private Transform toolZ;
    private Transform point;            // ツールP(任意)

    // リンク差込用
    private Transform L1_A_200;
    private Transform L1_A_300;
    private Transform L1_A_400;
    private Transform L1_B_200;
    private Transform L1_B_300;
    private Transform L1_B_400;

    private Transform L2_A_200;
    private Transform L2_A_300;
    private Transform L2_A_400;
    private Transform L2_B_200;
    private Transform L2_B_300;
    private Transform L2_B_400;
    private Transform L2_C_200;
    private Transform L2_C_300;
    private Transform L2_C_400;

    /// <summary>
    /// Most pieces are found among the direct children of this object, but P1B is found under P1A
    /// and each link mesh under the pivot that carries it, so those pairs must already be nested.
    /// </summary>
    void Awake()
    {
        ax0 = gameObject.transform.Find("Ax0").gameObject.transform;
        ax1 = gameObject.transform.Find("Ax1").gameObject.transform;
        ax2_Fix = gameObject.transform.Find("Ax2_Fix").gameObject.transform;
        ax2_L1A = gameObject.transform.Find("Ax2_L1A").gameObject.transform;
        ax2_L1B = gameObject.transform.Find("Ax2_L1B").gameObject.transform;
        ax3_L2A = gameObject.transform.Find("Ax3_L2A").gameObject.transform;
        ax3_L2B = gameObject.transform.Find("Ax3_L2B").gameObject.transform;
        ax3_L2C = gameObject.transform.Find("Ax3_L2C").gameObject.transform;
        P1A = gameObject.transform.Find("P1A").gameObject.transform;
        P1B = P1A.transform.Find("P1B").gameObject.transform;
        p2 = gameObject.transform.Find("P2").gameObject.transform;
        ax4 = gameObject.transform.Find("Ax4").gameObject.transform;
        toolXY = gameObject.transform.Find("ToolXY").gameObject.transform;
        toolZ = gameObject.transform.Find("ToolZ").gameObject.transform;
        point = gameObject.transform.Find("Point").gameObject.transform;

        L1_A_200 = ax2_L1A.transform.Find("L1_A_200").gameObject.transform;
        L1_A_300 = ax2_L1A.transform.Find("L1_A_300").gameObject.transform;
        L1_A_400 = ax2_L1A.transform.Find("L1_A_400").gameObject.transform;
        L1_B_200 = ax2_L1B.transform.Find("L1_B_200").gameObject.transform;
        L1_B_300 = ax2_L1B.transform.Find("L1_B_300").gameObject.transform;
        L1_B_400 = ax2_L1B.transform.Find("L1_B_400").gameObject.transform;

        L2_A_200 = ax3_L2B.transform.Find("L2_A_200").gameObject.transform;
        L2_A_300 = ax3_L2B.transform.Find("L2_A_300").gameObject.transform;
        L2_A_400 = ax3_L2B.transform.Find("L2_A_400").gameObject.transform;
        L2_B_200 = ax3_L2C.transform.Find("L2_B_200").gameObject.transform;
        L2_B_300 = ax3_L2C.transform.Find("L2_B_300").gameObject.transform;
        L2_B_400 = ax3_L2C.transform.Find("L2_B_400").gameObject.transform;
        L2_C_200 = P1B.transform.Find("L2_C_200").gameObject.transform;
        L2_C_300 = P1B.transform.Find("L2_C_300").gameObject.transform;
        L2_C_400 = P1B.transform.Find("L2_C_400").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    private void CreateRobot()
    {
        Initialize();

        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        // The same lengths set the mesh choice here and the pivot spacing below, so the visible
        // link matches the joint distance.
        SetLinkObject(link1Length, link2Length);

        // 寸法処理
        float ToolCubeSize = 10f;
        float toolHeight = toolOffsetZ != 0f ? Mathf.Abs(toolOffsetZ) : 0.001f;
        toolZ.localScale = new Vector3(ToolCubeSize, toolHeight, ToolCubeSize);
        float toolX = toolOffsetX != 0f ? Mathf.Abs(toolOffsetX) + ToolCubeSize / 2 : ToolCubeSize;
        float toolY = toolOffsetY != 0f ? Mathf.Abs(toolOffsetY) + ToolCubeSize / 2 : ToolCubeSize;
        toolXY.localScale = new Vector3(toolX, 0.001f, toolY);
        point.localScale = new Vector3(2f, 0f, 2f);

        // 親は先にセットを行う。
        ax4.SetParent(p2);
        p2.SetParent(ax3_L2C);
        ax3_L2B.SetParent(ax3_L2A);
        P1A.SetParent(ax2_L1A);
        ax3_L2C.SetParent(ax2_L1A);
        ax2_L1B.SetParent(ax2_Fix);
        ax3_L2A.SetParent(ax1);
        ax2_L1A.SetParent(ax1);
        ax2_Fix.SetParent(ax1);
        ax1.SetParent(ax0);

        // 原点を取得し、子から親を調整して更新する。
        ax0.position = new Vector3(0, 0, 0);

        // リンク座標線の更新
        ax1.localPosition = new Vector3(0f, 91, 0f);
        // The three drive pivots share one point 85 above Ax1, so axes 2 and 3 turn about the same
        // line. The follower Ax2_L1B sits 64 up and 70 back from Ax2_Fix.
        ax2_Fix.localPosition = new Vector3(0f, 85, 0f);
        ax2_L1A.localPosition = new Vector3(0f, 85, 0f);
        ax3_L2A.localPosition = new Vector3(0f, 85, 0f);
        ax2_L1B.localPosition = new Vector3(0f, 64f, -70f);

        // 長さを追従して調整する。
        ax3_L2B.localPosition = new Vector3(0f, 0f, -90);
        // For example, with link 1 = 300 and all joints at zero, Ax3_L2C sits 91 + 85 + 300 = 476
        // above Ax0; with link 2 = 400, P2 sits 400 ahead of it.
        ax3_L2C.localPosition = new Vector3(0f, link1Length, 0f);
        P1A.localPosition = new Vector3(0f, link1Length, 0f);
        p2.localPosition = new Vector3(0f, 0f, link2Length);

        // Ax4 hangs 34 below and 84 ahead of P2, so in that example it is at height 442 and 484
        // ahead.
        ax4.localPosition = new Vector3(0f, -34f, 84f);

        toolXY.SetParent(ax4);
        toolZ.SetParent(ax4);
        // Tool Z runs along -y under Ax4, e.g. Z = 30 gives Ztool = -30 and a 30-high box centred
        // 15 below Ax4.
        float Ztool = toolOffsetZ == 0 ? 0 : -toolHeight * (toolOffsetZ / Mathf.Abs(toolOffsetZ));
        toolZ.localPosition = new Vector3(0f, Ztool / 2, 0);
        float Xtool = toolOffsetX == 0 ? 0 : ((toolXY.localScale.x / 2) - ToolCubeSize / 2) * (toolOffsetX / Mathf.Abs(toolOffsetX));
        // Ytool keeps the offset's sign because tool Y maps to +z here, e.g. Y = 20 gives width 25
        // and centre 7.5, spanning -5 to 20.
        float Ytool = toolOffsetY == 0 ? 0 : ((toolXY.localScale.z / 2) - ToolCubeSize / 2) * (toolOffsetY / Mathf.Abs(toolOffsetY));
        toolXY.localPosition = new Vector3(Xtool, Ztool, Ytool);

        point.SetParent(ax4);
        // The point follows the same mapping, X to x, Z to -y and Y to z, e.g. (X 40, Y 20, Z 30)
        // gives (40, -30, 20) from Ax4.
        point.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);
    }

    private void Initialize()
    {
    }   

    /// <summary>
    /// Shows one length variant of each link and hides the other two. The first group also switches
    /// the L2_A meshes, so those follow length1 rather than length2.
    /// </summary>
    private void SetLinkObject(float length1, float length2)
    {
        var L1LinkObjects = new List<Transform>[]
        {
            new List<Transform>
            {
                L1_A_200, L1_A_300, L1_A_400
            },
            new List<Transform>
            {
                L1_B_200, L1_B_300, L1_B_400
            },
            new List<Transform>
            {
                L2_A_200, L2_A_300, L2_A_400
            }
        };

        // L1使用オブジェクト
        bool[] useLink;
        // Exact float matches pick 200 (index 0) or 400 (index 2); any other value, such as 300 or
        // 250, falls back to the mesh at index 1.
        if (length1 == 200f)
        {
            useLink = new bool[] { true, false, false };
        }
        else if (length1 == 400f)
        {
            useLink = new bool[] { false, false, true };
        }
        else
        {
            useLink = new bool[] { false, true, false };
        }
        // Index i is set the same way in every list, so each list must hold its 200, 300 and 400
        // meshes in that order, leaving exactly one active.
        for (int i = 0; i < useLink.Length; i++)
        {
            foreach (List<Transform> list in L1LinkObjects)
            {
                list[i].gameObject.SetActive(useLink[i]);
            }
        }

        // The L2_B and L2_C meshes follow length2 by the same rule, reusing the useLink array.
        var L2LinkObjects = new List<Transform>[]
        {
            new List<Transform>
            {
                L2_B_200, L2_B_300, L2_B_400
            },
            new List<Transform>
            {
                L2_C_200, L2_C_300, L2_C_400
            }
        };

        // L2使用オブジェクト
        if (length2 == 200f)
        {
            useLink = new bool[] { true, false, false };
        }
        else if (length2 == 400f)
        {
            useLink = new bool[] { false, false, true };
        }
        else
        {
            useLink = new bool[] { false, true, false };
        }
        for (int i = 0; i < useLink.Length; i++)
        {
            foreach (List<Transform> list in L2LinkObjects)
            {
                list[i].gameObject.SetActive(useLink[i]);
            }
        }
    }
}
