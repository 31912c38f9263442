/*
 * Builds a polar robot model at run time by sizing and placing child primitives from offsets read
 * from a RobotSelector, and by nesting pivot transforms P1 to P5 into a chain. Awake caches the
 * children by name, subscribes the rebuild to the selector's update event and runs it once. Each
 * rebuild first flattens every part back under this object and clears its rotation. It then reads
 * the offsets, sizes the parts, nests the pivots, sets their positions and hangs each visible part
 * on the pivot that carries it.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreatePolar5 : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Awake, which reads its offsets and subscribes to its event.
    /// </summary>
    public RobotSelector robotSelector;
    
    //=== float ===========================================================================
    float baseOffset;
    /// <summary>
    /// With baseOffset above, these hold the selector's offsets, copied on each rebuild: P3 to P4
    /// along z, P4 to P5 along x, and the tool point from ArmPoint.
    /// </summary>
    float linkOffset;
    float jointOffset;
    float toolOffsetX;
    float toolOffsetY;
    float toolOffsetZ;

    //=== Object ===========================================================================
    Transform p1;
    /// <summary>
    /// With p1 above, these are the pivots of the chain; after a rebuild each is nested in the one
    /// before it, down to ArmPoint and Point.
    /// </summary>
    Transform p2;
    Transform p3;
    Transform p4;
    Transform p5;

    /// <summary>
    /// Visible parts, sized through localScale and hung on the pivots.
    /// </summary>
    Transform ax_S;
    Transform axRz;
    Transform RzPlate;
    Transform bas;
    Transform link_L;
    Transform link_T;
    Transform linkOfs;
    Transform linkOfsPlate;
    Transform toolXY;
    Transform toolZ;
    Transform point;
    Transform armpoint;

    //--------------------------------------------------------------------------------
    void Awake()
    {
        // Find without a path searches only direct children, so every named part must sit directly
        // under this object; a missing name throws when .gameObject is read from null.
        p1 = transform.Find("P1").gameObject.transform;
        p2 = transform.Find("P2").gameObject.transform;
        p3 = transform.Find("P3").gameObject.transform;
        p4 = transform.Find("P4").gameObject.transform;
        p5 = transform.Find("P5").gameObject.transform;
        armpoint = transform.Find("ArmPoint").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        ax_S = transform.Find("Ax_S").gameObject.transform;
        linkOfs = transform.Find("LinkOfs").gameObject.transform;
        linkOfsPlate = transform.Find("LinkOfsPlate").gameObject.transform;
        link_L = transform.Find("Link_L").gameObject.transform;
        link_T = transform.Find("Link_T").gameObject.transform;
        RzPlate = transform.Find("RzPlate").gameObject.transform;
        axRz = transform.Find("AxRz").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;

        // Rebuilds whenever the selector raises its update event, then once now so the chain
        // exists before any Start runs.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    private void CreateRobot()
    {
        // Flattening first keeps each rebuild independent of the nesting and rotations left by the
        // previous one or by the controller.
        Initialize();
        
        baseOffset = robotSelector.BaseOffset;
        linkOffset = robotSelector.ArmDirOffset1;
        jointOffset = robotSelector.Ax2Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        // a is the part thickness: 30 by default, or a tenth of the base height above 300 (500
        // gives 50). b is the step from P1 up to P3. c is the base column height below it, floored
        // at 0.001 so the scale is never zero or negative (baseOffset 200 gives c 189).
        float a = 30.0f;
        if (baseOffset > 300)
        {
            a = baseOffset / 10.0f;
        }
        float b = 10.0f + 1.0f;
        float c = baseOffset > b ? baseOffset - b : 0.001f;

        bas.localScale = new Vector3(a * 1.5f, c, a * 1.5f);
        // Zero height here; the controller stretches Link_L to the first-axis stroke.
        link_L.localScale = new Vector3(a, 0.0f, a);
        ax_S.localScale = new Vector3(a * 2.0f, b / 2.0f, a * 2.0f);

        // The plate reaches 1.5 times the base depth behind P3 plus the whole link offset; with a
        // 30 and linkOffset 100 its depth is 67.5 + 100 = 167.5.
        linkOfsPlate.localScale = new Vector3(bas.localScale.x, 0.1f, bas.localScale.z * 1.5f + Mathf.Abs(linkOffset));
        // The block reaches forward only when linkOffset is positive, and its width grows by the
        // joint offset so it spans from P3 to P5 along x.
        float tempZ = linkOffset > 0 ? linkOffset + bas.localScale.z * 1.5f : bas.localScale.z * 1.5f;
        linkOfs.localScale = new Vector3(bas.localScale.x + Mathf.Abs(jointOffset), a, tempZ);
        // Zero length; the controller stretches Link_T along z to the third-axis reach.
        link_T.localScale = new Vector3(a, a, 0.0f);
                
        axRz.localScale = new Vector3(link_T.localScale.x+1.0f, link_T.localScale.y/2.0f+1.0f, link_T.localScale.x+1.0f);
        RzPlate.localScale = new Vector3(axRz.localScale.x, 0.01f, axRz.localScale.z);

        // The vertical tool stub is as long as the z offset, or 0.001 when that is zero.
        float d = toolOffsetZ != 0 ? Mathf.Abs(toolOffsetZ) : 0.001f;
        toolZ.localScale = new Vector3(2.0f, d, 2.0f);

        // Each horizontal bar is the offset plus the stub width; the tool Y offset maps to local
        // z.
        float tXScale = toolOffsetX != 0 ? Mathf.Abs(toolOffsetX) + toolZ.localScale.x : 2.0f;
        float tZScale = toolOffsetY != 0 ? Mathf.Abs(toolOffsetY) + toolZ.localScale.z : 2.0f;
        toolXY.localScale = new Vector3(tXScale, 1.0f, tZScale);

        point.localScale = new Vector3(2.0f, 0.0f, 2.0f);

        // The chain is nested before positions are set so the local positions below are relative
        // to each parent, and moving P1 carries all of it.
        point.SetParent(armpoint);
        armpoint.SetParent(p5);
        p5.SetParent(p4);
        p4.SetParent(p3);
        p3.SetParent(p2);
        p2.SetParent(p1);

        // P1 is set in world coordinates to baseOffset - b (200 gives 189).
        p1.position = new Vector3(0.0f, baseOffset - b, 0.0f);
        p2.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        p3.localPosition = new Vector3(0.0f, b, 0.0f);
        // The link offset moves P4 along z, and the joint offset moves P5 along x from it.
        p4.localPosition = new Vector3(0.0f, 0.0f, linkOffset);
        p5.localPosition = new Vector3(jointOffset, 0.0f, 0.0f);
        armpoint.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        // Tool X maps to x, tool Z downward to -y, and tool Y to z.
        point.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);

        // Set in world coordinates at half its height so the column starts at zero height.
        bas.position = new Vector3(0.0f, bas.localScale.y / 2.0f, 0.0f);
        link_L.SetParent(p1);
        link_L.localPosition = new Vector3(0.0f, link_L.localScale.y / 2.0f, 0.0f);
        ax_S.SetParent(p2);
        ax_S.localPosition = new Vector3(0.0f, ax_S.localScale.y, 0.0f);

        linkOfsPlate.SetParent(p3);
        // With a 30 and linkOffset 100: depth 167.5, centre 83.75 - 67.5 = 16.25, spanning -67.5
        // to 100. With linkOffset -100 the centre is -83.75 and it spans -167.5 to 0.
        float linkOfsPlatePosZ = linkOffset > 0 ? linkOfsPlate.localScale.z / 2 - bas.localScale.z * 1.5f : -linkOfsPlate.localScale.z / 2;
        linkOfsPlate.localPosition = new Vector3(0.0f, linkOfsPlate.localScale.y / 2, linkOfsPlatePosZ);

        linkOfs.SetParent(p3);        
        // With linkOffset -100 and a 30 the block is 67.5 deep, centred at -133.75, so it spans
        // -167.5 to -100, wholly behind P4. Its x centre is halfway to P5.
        float linkOfsPosZ = linkOffset > 0 ? linkOfs.localScale.z / 2 - bas.localScale.z * 1.5f : -(Mathf.Abs(linkOffset) + linkOfs.localScale.z / 2);
        linkOfs.localPosition = new Vector3(jointOffset / 2.0f, linkOfs.localScale.y / 2, linkOfsPosZ);
        link_T.SetParent(p5);
        link_T.localPosition = new Vector3(0.0f, link_T.localScale.y/2.0f, link_T.localScale.z/2.0f);

        axRz.SetParent(armpoint);
        axRz.localPosition = new Vector3(0.0f, axRz.localScale.y, 0.0f);
        RzPlate.SetParent(armpoint);
        RzPlate.localPosition = new Vector3(0.0f, RzPlate.localScale.y / 2.0f, 0.0f);
        toolZ.SetParent(armpoint);
        // The stub hangs from ArmPoint toward the tool point: toolOffsetZ 20 puts its centre at
        // -10, spanning 0 to -20; a negative offset flips it upward.
        float tZPosY = toolOffsetZ == 0 ? 0 : -toolZ.localScale.y / 2.0f * (toolOffsetZ/Mathf.Abs(toolOffsetZ));
        toolZ.localPosition = new Vector3(0.0f, tZPosY, 0.0f);
        toolXY.SetParent(armpoint);
        // The centre works out to half the signed offset: toolOffsetX 10 gives scale 12 and centre
        // 6 - 1 = 5, spanning -1 to 11.
        float posX = toolOffsetX == 0 ? 0 : (toolXY.localScale.x / 2.0f - toolZ.localScale.x / 2.0f) * (toolOffsetX/Mathf.Abs(toolOffsetX));
        float posY = toolOffsetY == 0 ? 0 : (toolXY.localScale.z / 2.0f - toolZ.localScale.z / 2.0f) * (toolOffsetY / Mathf.Abs(toolOffsetY));
        // The bars sit at the tool point's height, -toolOffsetZ.
        toolXY.localPosition = new Vector3(posX, -toolOffsetZ, posY);
    }

    /// <summary>
    /// Makes every cached part a direct child of this object again and clears its world rotation.
    /// SetParent keeps the world pose by default, so positions hold until CreateRobot overwrites
    /// them.
    /// </summary>
    private void Initialize()
    {
        p1.SetParent(transform);
        p2.SetParent(transform);
        p3.SetParent(transform);
        p4.SetParent(transform);
        p5.SetParent(transform);
        armpoint.SetParent(transform);
        point.SetParent(transform);
        bas.SetParent(transform);
        ax_S.SetParent(transform);
        linkOfsPlate.SetParent(transform);
        linkOfs.SetParent(transform);
        link_L.SetParent(transform);
        link_T.SetParent(transform);
        RzPlate.SetParent(transform);
        axRz.SetParent(transform);
        toolXY.SetParent(transform);
        toolZ.SetParent(transform);

        p1.transform.rotation = Quaternion.identity;
        p2.transform.rotation = Quaternion.identity;
        p3.transform.rotation = Quaternion.identity;
        p4.transform.rotation = Quaternion.identity;
        p5.transform.rotation = Quaternion.identity;
        armpoint.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        ax_S.transform.rotation = Quaternion.identity;
        linkOfsPlate.transform.rotation = Quaternion.identity;
        linkOfs.transform.rotation = Quaternion.identity;
        link_L.transform.rotation = Quaternion.identity;
        link_T.transform.rotation = Quaternion.identity;
        RzPlate.transform.rotation = Quaternion.identity;
        axRz.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
    }
}
