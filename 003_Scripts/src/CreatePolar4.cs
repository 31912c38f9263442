/*
 * Builds a model with five pivots from robotSelector values: a base offset, link and joint
 * offsets, and X, Y and Z tool offsets. CreateRobot runs from Awake and again on each
 * ReqRonotInfoUpdate. Each run detaches and un-rotates every part, sizes the parts (scaling the
 * footprint up for tall bases), and nests Point, ArmPoint, P5, P4, P3, P2 and P1. It then offsets
 * the pivots and hangs the visual parts on them. The Z tool offset drops Point and the tool boxes
 * below ArmPoint.
 */
using UnityEngine;

public class CreatePolar4 : MonoBehaviour
{
   //==== only P1,P2,P3(except ArmPoint) Z offset value can change
   public RobotSelector robotSelector;

   private float baseOffset;
   private float linkOffset;
   private float jointOffset;
   private float toolOffsetX;
   private float toolOffsetY;
   private float toolOffsetZ;

   private Transform p1;
   private Transform p2;
   private Transform p3;
   private Transform p4;
   private Transform p5;
   private Transform ax_S;
   private Transform axRz;
   private Transform bas;
   private Transform link_L;
   private Transform link_T;
   private Transform linkOfs;
   private Transform linkOfsPlate;
   private Transform toolXY;
   private Transform toolZ;
   private Transform point;
   private Transform armpoint;

	// Use this for initialization
	void Awake ()
    {
        // All sixteen names must be direct children of this object at Awake; if one is missing,
        // Find returns null and the chained access throws.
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
        axRz = transform.Find("AxRz").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;

        // Every later parameter update reruns CreateRobot in full, which is why it starts by
        // undoing the previous build.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        CreateRobot();
    }

    void CreateRobot()
    {
        // Removes prior nesting and rotation so that the scales and positions below are relative
        // to this object.
        Initialize();

        baseOffset = robotSelector.BaseOffset;
        linkOffset = robotSelector.ArmDirOffset1;
        jointOffset = robotSelector.Ax2Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        float _min = 30f;

        // Base offsets above 300 widen the footprint proportionally: 500 gives _min 50. At or
        // below 300 it stays 30, so the jump at the threshold goes from 30 to just over 30.
        if(baseOffset > 300)
        {
            _min = baseOffset / 10;
        }

        float ax_S_Y = 10f + 1;
        // Base height is the base offset minus the 11 taken by Ax_S, with a floor of 0.001: offset
        // 100 gives 89, and offset 11 or less gives 0.001.
        float tempVar = baseOffset > ax_S_Y ? baseOffset - ax_S_Y : 0.001f;

        //==== local scale
        bas.localScale = new Vector3(_min * 1.5f, tempVar, _min * 1.5f);
        // Link_L has zero Y scale, so it is a flat footprint under P1.
        link_L.localScale = new Vector3(_min, 0, _min);
        //====     ax_S
        ax_S.localScale = new Vector3(_min * 2, ax_S_Y / 2, _min * 2);
        // Depths key off 1.5 times Base's depth, 67.5 when _min is 30. The plate adds the link
        // offset's magnitude, while LinkOfs adds it only when positive: offset 50 gives 117.5 for
        // both, and -50 gives 117.5 and 67.5.
        linkOfsPlate.localScale = new Vector3(bas.localScale.x, 0.1f, bas.localScale.z * 1.5f + Mathf.Abs(linkOffset));
        float linkScaleZ = linkOffset > 0 ? linkOffset + bas.localScale.z * 1.5f : bas.localScale.z * 1.5f;
        linkOfs.localScale = new Vector3(bas.localScale.x + Mathf.Abs(jointOffset), _min, linkScaleZ);

        //====     transform.localScale = desired scale
        link_T.localScale = new Vector3(_min, _min, 0);
        //====     axRz, transform.localScale = (link.transform.x + 1, link.transform.y/2 + 1, link.transform.x + 1)
        axRz.localScale = new Vector3(link_T.localScale.x + 1, link_T.localScale.y / 2 + 1, link_T.localScale.x + 1);

        // A zero Z offset gives ToolZ a 0.001 height instead of zero; otherwise the height is the
        // offset's magnitude.
        float toolOffsetZAbs = toolOffsetZ != 0 ? Mathf.Abs(toolOffsetZ) : 0.001f;
        toolZ.localScale = new Vector3(2, toolOffsetZAbs, 2);

        // Nonzero X and Y offsets add ToolZ's 2-wide footprint, so toolOffsetX 10 gives a width of
        // 12. A zero offset falls back to 2.
        float toolOffsetXAbs = toolOffsetX != 0 ? Mathf.Abs(toolOffsetX) + toolZ.localScale.x : 2;
        float toolOffsetYAbs = toolOffsetY != 0 ? Mathf.Abs(toolOffsetY) + toolZ.localScale.z : 2;
        toolXY.localScale = new Vector3(toolOffsetXAbs, 1, toolOffsetYAbs);

        point.localScale = new Vector3(2f, 0, 2f);

        //==== set parent
        point.SetParent(armpoint);
        // P5 sits innermost among the pivots, so it carries ArmPoint and Point, and any motion of
        // P1 carries everything.
        armpoint.SetParent(p5);
        p5.SetParent(p4);
        p4.SetParent(p3);
        p3.SetParent(p2);
        p2.SetParent(p1);

        //==== offset
        p1.position = new Vector3(0, baseOffset - ax_S_Y, 0);
        p2.localPosition = new Vector3(0, 0, 0);
        p3.localPosition = new Vector3(0, ax_S_Y, 0);
        p4.localPosition = new Vector3(0, 0, linkOffset);
        p5.localPosition = new Vector3(jointOffset, 0, 0);

        armpoint.localPosition = new Vector3(0, 0, 0);
        // Point's Y is the negated Z offset, so toolOffsetZ 20 puts it 20 below ArmPoint.
        point.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);

        // Base is centered at half its height in world space and follows no pivot.
        bas.position = new Vector3(0, bas.localScale.y / 2, 0);

        //====     link_L, transform.position = p1.position + up * scale.y / 2
        link_L.SetParent(p1);
        link_L.localPosition = new Vector3(0, link_L.localScale.y / 2, 0);

        //====     ax_S, transform.position = p2.position + up * scale.y  
        ax_S.SetParent(p2);
        // Ax_S sits on P2, lifted by its Y scale of 5.5.
        ax_S.localPosition = new Vector3(0, ax_S.localScale.y, 0);

        //====     linkOfsPlate
        linkOfsPlate.SetParent(p3);

        // With offset 50 the 117.5-deep plate is centered at -8.75, spanning -67.5 to P4 at 50.
        // With -50 it is centered at -58.75, spanning -117.5 to 0.
        float tempVar2 = linkOffset > 0 ? linkOfsPlate.localScale.z / 2 - bas.localScale.z * 1.5f : - linkOfsPlate.localScale.z / 2;
        linkOfsPlate.localPosition = new Vector3(0, linkOfsPlate.localScale.y / 2, tempVar2);

        //====     linkOfs
        linkOfs.SetParent(p3);

        // For a positive offset LinkOfs is centered like the plate. For -50 its 67.5-deep box is
        // centered at -83.75, spanning -117.5 to -50. X sits halfway to P5 and Y at half its
        // height, 15.
        float tempVar3 = linkOffset > 0 ? linkOfs.localScale.z / 2 - bas.localScale.z * 1.5f : - (Mathf.Abs(linkOffset) + linkOfs.localScale.z / 2);
        linkOfs.localPosition = new Vector3(jointOffset / 2, linkOfs.localScale.y / 2, tempVar3);

        //====     link_T, transform.position = p5.position + up * scale.y / 2
        link_T.SetParent(p5);
        // Link_T's Z scale is 0, so its Z position is 0 as well, and it sits 15 above P5.
        link_T.localPosition = new Vector3(0, link_T.localScale.y / 2, link_T.localScale.z / 2);
       
        //====     axRz, transform.position = armpoint.position + up * scale.y
        axRz.SetParent(armpoint);
        // AxRz is lifted by its Y scale of 16, half of Link_T's 30 plus 1, above ArmPoint.
        axRz.localPosition = new Vector3(0, axRz.localScale.y, 0);

        //==== toolZ
        toolZ.SetParent(armpoint);
        // ToolZ hangs against the offset's sign: toolOffsetZ 20 gives height 20 centered at -10,
        // spanning 0 to -20 and reaching Point's level.
        float z =  toolOffsetZ == 0 ? 0 : - toolZ.localScale.y / 2 * toolOffsetZ / Mathf.Abs(toolOffsetZ);
        toolZ.localPosition = new Vector3(0, z, 0);

        //====     ToolXY
        toolXY.SetParent(armpoint);
        // Subtracting half of ToolZ's width shifts the box so one end overlaps ToolZ: toolOffsetX
        // 10 gives width 12 centered at 5, spanning -1 to 11.
        float x =  toolOffsetX == 0 ? 0 : (toolXY.localScale.x / 2 - toolZ.localScale.x / 2) * toolOffsetX / Mathf.Abs(toolOffsetX);
        float y =  toolOffsetY == 0 ? 0 : (toolXY.localScale.z / 2 - toolZ.localScale.z / 2) * toolOffsetY / Mathf.Abs(toolOffsetY);
        // ToolXY is dropped to Point's level by the negated Z offset.
        toolXY.localPosition = new Vector3(x, -toolOffsetZ, y);
    }

    void Initialize()
    {
        // Puts every part back directly under this object, keeping world positions that
        // CreateRobot then overwrites.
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
        axRz.SetParent(transform);
        toolXY.SetParent(transform);
        toolZ.SetParent(transform);

        // Rotations are cleared after all parts are detached, so clearing one leaves the others
        // untouched.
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
        axRz.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
}
}
