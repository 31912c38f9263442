/*
 * Builds a simplified robot model from primitive child parts, sized from the values in the
 * RobotSelector. Awake finds the axis pivots P0-P4 and the visible parts by name, subscribes
 * CreateRobot to the selector's update event, and builds once. Each build first flattens
 * everything back under this object with identity rotations. It then chains P0 through P4, places
 * each pivot a fixed or selector-given distance along its parent, and hangs the parts on P3 and
 * P4, offset according to their scales.
 */
using UnityEngine;

public class CreateOVR3041K3H_NoUD : MonoBehaviour
{
    /**
     * Public Property
     */
    public RobotSelector robotSelector;         // Robot Selector

    /**
     * Private Property
     */
    // RobotInfo
    float baseHeight;                           // RobotBase Height
    float link1Length;                          // Link1 Length?
    float link2Length;                          // Link2 Length?
    float link3Length;                          // Link3 Length?
    float extendOffset;                         // ExtendOffset

    // ToolInfo
    float toolOffsetX;                          // Tool Offset X
    float toolOffsetY;                          // Tool Offset Y
    float toolOffsetZ;                          // Tool Offset Z

    // Robot Parts
    Transform p0, p1, p2, p3, p4;   // Axis
    Transform bas;                  // Robot Base Parts
    Transform ax3;                  // Ax3 Parts
    Transform link3;                // Link3 Parts
    Transform link4;                // Link4 Parts
    Transform toolZ, toolXY;        // Tool Parts
    Transform point;                // Target Point Parts

    // On Awake
    void Awake(){
        p0 = this.transform.Find("P0").gameObject.transform;
        p1 = this.transform.Find("P1").gameObject.transform;
        p2 = this.transform.Find("P2").gameObject.transform;
        p3 = this.transform.Find("P3").gameObject.transform;
        p4 = this.transform.Find("P4").gameObject.transform;
        bas = this.transform.Find("Base").gameObject.transform;
        ax3 = this.transform.Find("Ax3").gameObject.transform;
        link3 = this.transform.Find("Link3").gameObject.transform;
        link4 = this.transform.Find("Link4").gameObject.transform;
        toolZ = this.transform.Find("ToolZ").gameObject.transform;
        toolXY = this.transform.Find("ToolXY").gameObject.transform;
        point = this.transform.Find("Point").gameObject.transform;
        // Every later update from the selector rebuilds the model; the first build runs right away
        // rather than waiting for that event.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        // On Start
        CreateRobot();
    }

    // CreateRobot
    void CreateRobot(){
        // Must run first: it undoes the previous build's parenting and rotations, so the positions
        // set below are measured along unrotated axes.
        Initialize();

        // RobotInfo
        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;
        extendOffset = robotSelector.ExtendOfs1;

        // ToolInfo
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        // RobotDefalut
        float len1 = 130, len2 = 50, len3 = 10;
        float ax3Radius = len2 + 1, ax3Height = len3 + 1;

        // Robot Part - Robot Base
        bas.localScale = new Vector3(len1, baseHeight, len1);

        // Robot Part - Ax3
        ax3.localScale = new Vector3(ax3Radius, ax3Height / 2, ax3Radius);

        // Robot Part - Link3
        link3.localScale = new Vector3(len2, len3, extendOffset);

        // Robot Part - Link4
        link4.localScale = new Vector3(len2, len3, len2);

        // Robot Part - Tool
        float toolXYscale1 = Mathf.Abs(toolOffsetX) <= len2 / 2 ? len2 : len2 / 2 + Mathf.Abs(toolOffsetX);
        // A zero Z offset would give the vertical tool piece zero height, so 0.001 is used
        // instead.
        float toolZscale1 = Mathf.Abs(toolOffsetZ) == 0 ? 0.001f : Mathf.Abs(toolOffsetZ);
        // Same rule for the tool Y offset, which becomes the plate's size along local Z.
        float toolXYscale2 = Mathf.Abs(toolOffsetY) <= len2 / 2 ? len2 : len2 / 2 + Mathf.Abs(toolOffsetY);

        toolZ.localScale = new Vector3(len2, toolZscale1, len2);
        toolXY.localScale = new Vector3(toolXYscale1, 0.001f, toolXYscale2);
        point.localScale = new Vector3(2, 0, 2);

        // Axis 계층 구조 형성
        p4.SetParent(p3);
        p3.SetParent(p2);
        p2.SetParent(p1);
        p1.SetParent(p0);

        // 각 축 간격 설정
        float interval1 = 91;
        // P0 is placed in world space at the base height. P1 sits 91 above it, and P2, P3 and P4
        // follow along the parent's Z at 230, 180 and extendOffset.
        p0.position = new Vector3(0, baseHeight, 0);
        p1.localPosition = new Vector3(0, interval1, 0);
        p2.localPosition = new Vector3(0,0,230);
        p3.localPosition = new Vector3(0,0,180);
        p4.localPosition = new Vector3(0,0,extendOffset);

        // Part 계층 구조 형성
        ax3.SetParent(p3);
        link3.SetParent(p3);
        link4.SetParent(p4);
        toolXY.SetParent(p4);
        toolZ.SetParent(p4);
        point.SetParent(p4);

        // Part 각 Scale에 따른 위치 적용
        bas.position = new Vector3(0, bas.localScale.y / 2, 0);
        ax3.localPosition = new Vector3(0, ax3.localScale.y, 0);
        // Centred halfway along Z, so Link3 spans from P3 to P4, which lies extendOffset ahead of
        // P3.
        link3.localPosition = new Vector3(0, link3.localScale.y / 2, link3.localScale.z / 2);
        link4.localPosition = new Vector3(0, link4.localScale.y / 2, 0);

        // Shifts the plate so one edge lands on the tool point. For X = 60 and width 85 the centre
        // is 60 - 42.5 = 17.5, spanning -25 to 60; for X = -60 the shift flips to -17.5. Within
        // +/-25 the 50-wide plate stays centred.
        float toolXYoffset1 = Mathf.Abs(toolOffsetX) <= len2 / 2 
            ? 0 
            : toolOffsetX - toolXY.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);
        // Half the Z offset, so the vertical piece runs from P4 to the plate at -toolOffsetZ,
        // whatever the sign of toolOffsetZ.
        float toolZoffset = -toolOffsetZ / 2;
        float toolXYoffset2 = Mathf.Abs(toolOffsetY) <= len2 / 2 
            ? 0 
            : toolOffsetY - toolXY.localScale.z / 2 * toolOffsetY / Mathf.Abs(toolOffsetY);
        toolZ.localPosition = new Vector3(0, toolZoffset, 0);
        toolXY.localPosition = new Vector3(toolXYoffset1, -toolOffsetZ, toolXYoffset2);
        // The tool Y offset maps to local Z here, matching the plate's axes.
        point.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);
    }

    // Initialize
    void Initialize(){
        // Reparenting everything to this object breaks the previous chain, so P0 can be moved
        // without dragging the rest along and no earlier parent rotation carries over.
        p0.SetParent(transform);
        p1.SetParent(transform);
        p2.SetParent(transform);
        p3.SetParent(transform);
        p4.SetParent(transform);
        bas.SetParent(transform);
        ax3.SetParent(transform);
        link3.SetParent(transform);
        link4.SetParent(transform);
        toolZ.SetParent(transform);
        toolXY.SetParent(transform);
        point.SetParent(transform);

        // World rotations are reset after the flattening, which clears any joint angles a
        // controller applied between builds.
        p0.transform.rotation = Quaternion.identity;
        p1.transform.rotation = Quaternion.identity;
        p2.transform.rotation = Quaternion.identity;
        p3.transform.rotation = Quaternion.identity;
        p4.transform.rotation = Quaternion.identity;

        bas.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        link4.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
    }
}
