/*
 * Builds a three-joint arm by the same steps: find the parts, subscribe to rebuild requests, then
 * flatten, scale, place and parent them. An extra joint, ax3, sits at the far end of link2 and
 * carries the tool. Link2 is lengthened by half a link width so that it covers ax3. The tool
 * blocks are centred on ax3, and toolZ is parented to ax3, so rotating that joint turns toolZ,
 * toolXY and point about it while link2 stays with ax2.
 */
using UnityEngine;

public class CreateScalar8 : MonoBehaviour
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
    Transform ax3;
    Transform bas;
    Transform link1;
    Transform link2;
    Transform toolXY;
    Transform toolZ;
    Transform point;

    private void Awake()
    {
        // Find searches only direct children and returns null for a missing name, so a misnamed
        // part makes Awake throw.
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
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

        // Operational sampling
        float linkWidth = 30;
        float linkHeight = 10;

        float axWidth = linkWidth + 1;
        float axHeight = linkHeight + 1;

        // Setting variables
        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;

        // Setting scales
        float toolXYWidth = Mathf.Abs(toolOffsetX) <= linkWidth / 2 ?
            linkWidth :
            linkWidth / 2 + Mathf.Abs(toolOffsetX);

        float toolZDepth = Mathf.Abs(toolOffsetZ) == 0.0f ?
            0.0001f :
            Mathf.Abs(toolOffsetZ);

        // Unlike the flat-depth rule of the two-joint build, depth follows the same rule as width.
        // It is 30 while |toolOffsetY| is at most 15, otherwise 15 + |toolOffsetY|.
        float toolXYDepth = Mathf.Abs(toolOffsetY) <= linkWidth / 2 ?
            linkWidth :
            linkWidth / 2 + Mathf.Abs(toolOffsetY);
        
        ax1.GetChild(0).localScale  = new Vector3(axWidth, axHeight / 2, axWidth);
        ax2.GetChild(0).localScale  = new Vector3(axWidth, axHeight / 2, axWidth);
        ax3.GetChild(0).localScale  = new Vector3(axWidth, axHeight / 2, axWidth);
        bas.localScale              = new Vector3(linkWidth * 1.5f, baseHeight, linkWidth * 1.5f);
        link1.localScale            = new Vector3(linkWidth, linkHeight, link1Length);
        // The extra half width runs past ax3. With ax2 at z 200 and length 150, the depth is 165,
        // so the link spans 200 to 365, covering ax3 at 350.
        link2.localScale            = new Vector3(linkWidth, linkHeight, link2Length + linkWidth / 2);
        toolZ.localScale            = new Vector3(linkWidth, toolZDepth, linkWidth);
        toolXY.localScale           = new Vector3(toolXYWidth, 1, toolXYDepth);
        point.localScale            = new Vector3(2, 0, 2);


        // Setting positions
        bas.position    = new Vector3(0, bas.localScale.y / 2, 0);
        ax1.position    = new Vector3(0, baseHeight + link1.localScale.y / 2, 0);
        ax2.position    = new Vector3(0, ax1.position.y, ax1.position.z + link1Length);
        ax2.GetChild(0).position    = new Vector3(ax2.position.x, ax2.position.y, ax2.position.z);
        // ax3 is placed from the unlengthened link2Length, so it lands where link2 would have
        // ended.
        ax3.position    = new Vector3(0, ax2.position.y, ax2.position.z + link2Length);

        link1.position  = new Vector3(0, ax1.position.y, ax1.position.z + link1.localScale.z / 2);
        link2.position  = new Vector3(0, ax2.position.y, ax2.position.z + link2.localScale.z / 2);

        float toolXYPositionX   = Mathf.Abs(toolOffsetX) <= linkWidth / 2 ?
            link2.position.x :
            link2.position.x + toolOffsetX - toolXY.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);

        float toolZPositionY    = baseHeight - toolOffsetZ;

        // A wide block keeps one edge 15 behind ax3 and the other at the offset. With ax3 at 350
        // and offset 40, the depth is 55 and the centre is 350 + 40 - 27.5 = 362.5, spanning 335
        // to 390.
        float toolXYPositionZ   = Mathf.Abs(toolOffsetY) <= linkWidth / 2 ?
            ax3.position.z :
            ax3.position.z + toolOffsetY - toolXY.localScale.z / 2 * toolOffsetY / Mathf.Abs(toolOffsetY);

        toolXY.position = new Vector3(toolXYPositionX, baseHeight + toolXY.localScale.y / 2, toolXYPositionZ);
        // For a nonzero offset, the centre works out to baseHeight - toolOffsetZ / 2. With a base
        // height of 100 and offset 20: 80 + 10 = 90, so the block hangs from 100 down to 80.
        toolZ.position  = new Vector3(link2.position.x, 
            toolOffsetZ != 0.0f? 
            toolZPositionY + toolZDepth / 2 * toolOffsetZ / Mathf.Abs(toolOffsetZ): toolZPositionY, 
            ax3.position.z);
        // Subtracting the half width cancels link2's overhang, giving ax3's z plus toolOffsetY.
        point.position  = new Vector3(toolZ.position.x + toolOffsetX, baseHeight, 
            link2.position.z + link2.localScale.z / 2 + toolOffsetY- linkWidth / 2);

        // Setting parents
        point.SetParent(toolXY);
        toolXY.SetParent(toolZ);
        // link2 and ax3 are both children of ax2, so the third joint can turn the tool without
        // moving link2.
        toolZ.SetParent(ax3);
        ax3.SetParent(ax2);
        link2.SetParent(ax2);
        ax2.SetParent(ax1);
        link1.SetParent(ax1);
    }

    void Initialize()
    {
        // Reparenting to the root and clearing world rotations removes the previous chain and any
        // joint angles before world positions are recomputed.
        ax1.SetParent(transform);
        ax2.SetParent(transform);
        ax3.SetParent(transform);
        bas.SetParent(transform);
        link1.SetParent(transform);
        link2.SetParent(transform);
        toolXY.SetParent(transform);
        toolZ.SetParent(transform);
        point.SetParent(transform);
        
        ax1.transform.rotation      = Quaternion.identity;
        ax2.transform.rotation      = Quaternion.identity;
        ax3.transform.rotation      = Quaternion.identity;
        bas.transform.rotation      = Quaternion.identity;
        link1.transform.rotation    = Quaternion.identity;
        link2.transform.rotation    = Quaternion.identity;
        toolXY.transform.rotation   = Quaternion.identity;
        toolZ.transform.rotation    = Quaternion.identity;
        point.transform.rotation    = Quaternion.identity;
    }
}
