/*
 * Builds a two-joint arm model by scaling and placing child objects. Awake finds the named parts,
 * subscribes CreateRobot to robotSelector's ReqRonotInfoUpdate and builds once. Each build first
 * calls Initialize to flatten the hierarchy and clear rotations. It then reads the dimensions from
 * robotSelector, sets every part's scale and world position, and chains the parts so that turning
 * ax1 or ax2 carries everything beyond it. Positions are world values computed for an unrotated
 * layout, so Initialize must run before any placement on every rebuild.
 */
using UnityEngine;

public class CreateScalar7 : MonoBehaviour
{
    public RobotSelector robotSelector;

    float baseHeight;
    float link1Length;
    float link2Length;
    float toolOffsetX;
    float toolOffsetY;
    float toolOffsetZ;

    Transform ax1;
    Transform ax2;
    Transform bas;
    Transform link1;
    Transform link2;
    Transform toolXY;
    Transform toolZ;
    Transform point;

    private void Awake()
    {
        // Find searches only direct children and returns null for a missing name, which makes the
        // .gameObject access throw. Awake runs before any reparenting, so all parts are still
        // direct children here.
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        // Initialize base position
        CreateRobot();
    }

    void CreateRobot()
    {
        // Initialize scalar
        Initialize();

        // Setting variables
        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;

        // Operational sampling
        float linkWidth = 30;
        float linkHeight = 10;

        float axWidth = linkWidth + 1;
        float axHeight = linkHeight + 1;


        // Setting scales
        float toolXYWidth = Mathf.Abs(toolOffsetX) <= linkWidth / 2 ?
            linkWidth :
            linkWidth / 2 + Mathf.Abs(toolOffsetX);
        
        // Above, toolXYWidth stays at one link width (30) while |toolOffsetX| fits within half a
        // link. Otherwise it grows to 15 + |toolOffsetX|, so -40 gives 55. A zero offset gives a
        // 0.0001 depth here rather than a zero scale.
        float toolZDepth = Mathf.Abs(toolOffsetZ) == 0.0f ?
            0.0001f :
            Mathf.Abs(toolOffsetZ);

        float toolXYDepth = Mathf.Abs(toolOffsetY) == 0.0f ? 
            0.0001f :
            Mathf.Abs(toolOffsetY);

        ax1.GetChild(0).localScale = new Vector3(axWidth, axHeight / 2, axWidth);
        ax2.GetChild(0).localScale = new Vector3(axWidth, axHeight / 2, axWidth);
        bas.localScale      = new Vector3(linkWidth * 1.5f, baseHeight, linkWidth * 1.5f);
        link1.localScale    = new Vector3(linkWidth, linkHeight, link1Length);
        link2.localScale    = new Vector3(linkWidth, linkHeight, link2Length);
        toolZ.localScale    = new Vector3(linkWidth, toolZDepth, linkWidth);
        toolXY.localScale   = new Vector3(toolXYWidth, 1, toolXYDepth);
        point.localScale    = new Vector3(2, 0, 2);


        // Setting positions
        bas.position    = new Vector3(0, bas.localScale.y / 2, 0);
        // Link1's height is 10, so the joints sit 5 above the top of the base, whose bottom rests
        // at y = 0.
        ax1.position    = new Vector3(0, baseHeight + link1.localScale.y / 2, 0);
        ax2.position    = new Vector3(0, ax1.position.y, ax1.position.z + link1Length);
        ax2.GetChild(0).position    = new Vector3(ax2.position.x, ax2.position.y, ax2.position.z);
        
        // Centring each link half its length ahead of its joint makes link1 span from ax1 to ax2.
        // For example, ax1 at z 0 with length 200 gives a centre at z 100.
        link1.position  = new Vector3(0, ax1.position.y, ax1.position.z + link1.localScale.z / 2);
        link2.position  = new Vector3(0, ax2.position.y, ax2.position.z + link2.localScale.z / 2);

        // A wide block is shifted so that one edge sits at the offset and the other at the link's
        // far side. With offset -40 and width 55, the centre is 0 - 40 + 27.5 = -12.5, so the
        // block spans -40 to 15.
        float toolXYPositionX   = Mathf.Abs(toolOffsetX) <= linkWidth / 2 ?
            link2.position.x                : 
            link2.position.x + toolOffsetX - toolXY.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);

        float toolZPositionY   = baseHeight - toolOffsetZ / 2;

        // Both branches put the centre at link2's far end plus half the offset. With ax2 at z 200,
        // link2 length 150 and offset 20: 275 + 85 = 360, so the block spans 350 to 370.
        float toolXYPositionZ   = Mathf.Abs(toolOffsetY) <= linkWidth / 2 ?
            link2.position.z + (link2.localScale.z + toolOffsetY) / 2       :
            link2.position.z + (link2.localScale.z + (toolOffsetY / Mathf.Abs(toolOffsetY) * toolXYDepth)) / 2;

        // toolZ is 30 deep in z, so subtracting that depth insets its centre by 15 and keeps its
        // far face flush with link2's end.
        toolZ.position  = new Vector3(link2.position.x, toolZPositionY, link2.position.z + (link2.localScale.z - toolZ.localScale.z) / 2);
        toolXY.position = new Vector3(toolXYPositionX, baseHeight + toolXY.localScale.y / 2, toolXYPositionZ);
        // The point marks the tool tip: link2's far end shifted by the X and Y offsets, at base
        // height.
        point.position  = new Vector3(toolZ.position.x + toolOffsetX, baseHeight, link2.position.z + link2.localScale.z / 2 + toolOffsetY);

        // Setting parents
        point.SetParent(toolXY);
        // SetParent keeps world placement by default, so the computed layout survives. Base stays
        // under the root and does not move with the joints.
        toolXY.SetParent(toolZ);
        toolZ.SetParent(link2);
        link2.SetParent(ax2);
        ax2.SetParent(ax1);
        link1.SetParent(ax1);
    }

    void Initialize()
    {
        // Reparenting to the root and clearing world rotations undoes the previous build's chain
        // and any joint angles. Without this, new world positions would be applied inside rotated
        // parents.
        ax1.SetParent(transform);
        ax2.SetParent(transform);
        bas.SetParent(transform);
        link1.SetParent(transform);
        link2.SetParent(transform);
        toolXY.SetParent(transform);
        toolZ.SetParent(transform);
        point.SetParent(transform);
        
        ax1.transform.rotation      = Quaternion.identity;
        ax2.transform.rotation      = Quaternion.identity;
        bas.transform.rotation      = Quaternion.identity;
        link1.transform.rotation    = Quaternion.identity;
        link2.transform.rotation    = Quaternion.identity;
        toolXY.transform.rotation   = Quaternion.identity;
        toolZ.transform.rotation    = Quaternion.identity;
        point.transform.rotation    = Quaternion.identity;
    }
}
