/*
 * Holds the robot's model type and geometry values and shows the child of the robots container
 * whose name matches the type. Start reads the initial values directly from the process command
 * line. Afterwards, RecieveCommand pushes per-frame values through ChangeRobotInfo, which
 * overwrites the properties and raises ReqRonotInfoUpdate only when the geometry list or the model
 * type differs from what is stored. Listeners are expected to read the updated properties when
 * that event fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RobotSelector : MonoBehaviour
{
    public GameObject robots;

    /// <summary>
    /// Last geometry list ChangeRobotInfo compared against; element order matters because
    /// SequenceEqual compares position by position.
    /// </summary>
    List<float> robotMechaInfoArray = new List<float>();

    /// <summary>
    /// Raised at most once per ChangeRobotInfo call, after all properties are written.
    /// </summary>
    public event Action ReqRonotInfoUpdate;

    public string RobotType { get; private set; }

    public float BaseHeight { get; private set; }
    public float BaseOffset { get; private set; }
    public float Link1Length { get; private set; }
    public float Link2Length { get; private set; }
    public float Link3Length { get; private set; }

    public float Stroke1 { get; private set; }
    public float Stroke2 { get; private set; }
    public float Stroke3 { get; private set; }
    public float Stroke4 { get; private set; }
    public float Stroke5 { get; private set; }
    public float Stroke6 { get; private set; }

    public float ArmDirOffset1 { get; private set; }
    public float ArmDirOffset2 { get; private set; }
    public float ArmDirOffset3 { get; private set; }
    public float Ax2Offset { get; private set; }
    public float Ax3Offset { get; private set; }
    public float Ax4Offset { get; private set; }
    public float ToolOffsetX { get; private set; }
    public float ToolOffsetY { get; private set; }
    public float ToolOffsetZ { get; private set; }
    public float ExtendOfs1 { get; private set; }

    public GameObject CurrentRobotObj { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        // Each option below is found with IndexOf, and a missing option gives -1 + 1 = 0. That is
        // why index 0 is treated as "absent" and yields 0f.
        var cmds = new List<string>(Environment.GetCommandLineArgs());

        // "-type" has no absent check: without it, index 0 reads the program path, which will not
        // match a child name, so no robot is activated.
        var index = cmds.IndexOf("-type") + 1;
        RobotType = cmds[index];

        // height
        var baseHeightIndex = cmds.IndexOf("-baseheight") + 1;
        // float.Parse throws on non-numeric text, unlike the TryParse used in RecieveCommand, so a
        // malformed value aborts Start.
        BaseHeight = baseHeightIndex == 0 ? 0f : float.Parse(cmds[baseHeightIndex]);
        var baseOffsetIndex = cmds.IndexOf("-baseoffset") + 1;
        BaseOffset = baseOffsetIndex == 0 ? 0f : float.Parse(cmds[baseOffsetIndex]);

        // link
        var link1Index = cmds.IndexOf("-link") + 1;
        Link1Length = link1Index == 0 ? 0f : float.Parse(cmds[link1Index]);
        // All values of a multi-value option share the first index's absent check; "-link 300 250
        // 80" gives Link1Length 300, Link2Length 250 and Link3Length 80.
        var link2Index = cmds.IndexOf("-link") + 2;
        Link2Length = link1Index == 0 ? 0f : float.Parse(cmds[link2Index]);
        var link3Index = cmds.IndexOf("-link") + 3;
        Link3Length = link1Index == 0 ? 0f : float.Parse(cmds[link3Index]);

        // stroke
        var stroke1Index = cmds.IndexOf("-stroke") + 1;
        Stroke1 = stroke1Index == 0 ? 0f : float.Parse(cmds[stroke1Index]);
        var stroke2Index = cmds.IndexOf("-stroke") + 2;
        Stroke2 = stroke1Index == 0 ? 0f : float.Parse(cmds[stroke2Index]);
        var stroke3Index = cmds.IndexOf("-stroke") + 3;
        Stroke3 = stroke1Index == 0 ? 0f : float.Parse(cmds[stroke3Index]);
        var stroke4Index = cmds.IndexOf("-stroke") + 4;
        Stroke4 = stroke1Index == 0 ? 0f : float.Parse(cmds[stroke4Index]);
        var stroke5Index = cmds.IndexOf("-stroke") + 5;
        Stroke5 = stroke1Index == 0 ? 0f : float.Parse(cmds[stroke5Index]);
        var stroke6Index = cmds.IndexOf("-stroke") + 6;
        Stroke6 = stroke1Index == 0 ? 0f : float.Parse(cmds[stroke6Index]);

        // dirofs
        var armDirOffset1Index = cmds.IndexOf("-linkofs") + 1;
        ArmDirOffset1 = armDirOffset1Index == 0 ? 0f : float.Parse(cmds[armDirOffset1Index]);
        var armDirOffset2Index = cmds.IndexOf("-linkofs") + 2;
        ArmDirOffset2 = armDirOffset1Index == 0 ? 0f : float.Parse(cmds[armDirOffset2Index]);
        var armDirOffset3Index = cmds.IndexOf("-linkofs") + 3;
        ArmDirOffset3 = armDirOffset1Index == 0 ? 0f : float.Parse(cmds[armDirOffset3Index]);

        // jointofs
        var ax2OffsetIndex = cmds.IndexOf("-jointofs") + 1;
        Ax2Offset = ax2OffsetIndex == 0 ? 0f : float.Parse(cmds[ax2OffsetIndex]);
        var ax3OffsetIndex = cmds.IndexOf("-jointofs") + 2;
        Ax3Offset = ax2OffsetIndex == 0 ? 0f : float.Parse(cmds[ax3OffsetIndex]);
        var ax4OffsetIndex = cmds.IndexOf("-jointofs") + 3;
        Ax4Offset = ax2OffsetIndex == 0 ? 0f : float.Parse(cmds[ax4OffsetIndex]);

        // toolofs
        var toolOffsetXIndex = cmds.IndexOf("-toolofs") + 1;
        ToolOffsetX = toolOffsetXIndex == 0 ? 0f : float.Parse(cmds[toolOffsetXIndex]);
        var toolOffsetYIndex = cmds.IndexOf("-toolofs") + 2;
        ToolOffsetY = toolOffsetXIndex == 0 ? 0f : float.Parse(cmds[toolOffsetYIndex]);
        var toolOffsetZIndex = cmds.IndexOf("-toolofs") + 3;
        ToolOffsetZ = toolOffsetXIndex == 0 ? 0f : float.Parse(cmds[toolOffsetZIndex]);

        // Seeds the comparison list with the startup values.
        robotMechaInfoArray = new List<float>
        {
            BaseHeight,
            BaseOffset,
            Link1Length,
            Link2Length,
            Link3Length,
            Stroke1,
            ArmDirOffset1,
            Ax2Offset,
            ToolOffsetX,
            ToolOffsetY,
            ToolOffsetZ
        };

        // Find matches a child by name or path, so the "-type" value must equal a child's name
        // under robots.
        CurrentRobotObj = robots.transform.Find(RobotType)?.gameObject;
        if (CurrentRobotObj == null)
            return;

        CurrentRobotObj.SetActive(true);
    }


    /// <summary>
    /// strokes must hold at least six entries, since strokes[0] to strokes[5] are read.
    /// </summary>
    public void ChangeRobotInfo(string robotType, float baseHeight, float baseOffset, float link1Len, float link2Len, float link3Len, float[] strokes,
                                float armDirOfs1, float armDirOfs2, float armDirOfs3, float jointOfs1, float toolOfsX, float toolOfsY, float toolOfsZ, float extendOfs1)
    {
        var robInfoIsUpdate = false;
        // Built in this order with the strokes appended at the end, giving 19 values for the
        // comparison.
        var receiveRobInfoArray = new List<float>
        {
            baseHeight,
            baseOffset,
            link1Len,
            link2Len,
            link3Len,
            armDirOfs1,
            armDirOfs2,
            armDirOfs3,
            jointOfs1,
            toolOfsX,
            toolOfsY,
            toolOfsZ,
            extendOfs1
        };
        receiveRobInfoArray.AddRange(strokes);

        // 値が更新されていたら、構造体全体を更新する
        if (!robotMechaInfoArray.SequenceEqual(receiveRobInfoArray))
        {
            BaseHeight = baseHeight;
            BaseOffset = baseOffset;
            Link1Length = link1Len;
            Link2Length = link2Len;
            Link3Length = link3Len;
            Stroke1 = strokes[0];
            Stroke2 = strokes[1];
            Stroke3 = strokes[2];
            Stroke4 = strokes[3];
            Stroke5 = strokes[4];
            Stroke6 = strokes[5];
            ArmDirOffset1 = armDirOfs1;
            ArmDirOffset2 = armDirOfs2;
            ArmDirOffset3 = armDirOfs3;
            // Only one joint offset arrives here, so Ax3Offset and Ax4Offset keep their Start
            // values.
            Ax2Offset = jointOfs1;
            ToolOffsetX = toolOfsX;
            ToolOffsetY = toolOfsY;
            ToolOffsetZ = toolOfsZ;
            ExtendOfs1 = extendOfs1;

            // Viewerに通知する
            // ロボットを再構築する
            robotMechaInfoArray = receiveRobInfoArray;
            robInfoIsUpdate = true;
        }

        // ロボット種別が更新されていたら、表示処理を切り替える
        if (RobotType != robotType)
        {
            // RobotType is stored before the lookup, so a name with no matching child is not
            // retried on later calls with that same name. In that case, the previous robot stays
            // hidden and CurrentRobotObj still refers to it.
            RobotType = robotType;
            CurrentRobotObj?.SetActive(false);

            var robot = robots.transform.Find(RobotType)?.gameObject;
            // Excludes the container itself, so only a child can become the active robot.
            if (robot != null && robot != robots)
            {
                CurrentRobotObj = robot;
                CurrentRobotObj?.SetActive(true);
                robInfoIsUpdate = true;
            }
        }

        // One notification covers both a geometry change and a model switch.
        if (robInfoIsUpdate)
            ReqRonotInfoUpdate?.Invoke();
    }
}
