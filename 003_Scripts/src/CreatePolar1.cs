/*
 * Builds a polar robot model with two pivot offsets from values on robotSelector, and builds it
 * again each time that selector raises ReqRonotInfoUpdate. Awake caches the named children once,
 * subscribes CreateRobot, then runs it for the first build. Each CreateRobot call first flattens
 * every cached part back under this object. It then sizes the visual parts, chains the pivots
 * Point, ArmPoint, P3, P2, P1, places the pivots from the offsets, and hangs each visual part on
 * its pivot.
 */
using UnityEngine;

public class CreatePolar1 : MonoBehaviour
{
   //==== only P1,P2,P3(except ArmPoint) Z offset value can change
   public RobotSelector robotSelector;

   private float baseHeight;
   private float linkOffset;
   private float jointOffset;
   private float toolOffsetX;
   private float toolOffsetY;

   private Transform p1;
   private Transform p2;
   private Transform p3;
   private Transform axis1;
   private Transform axRz;
   private Transform bas;
   private Transform link;
   private Transform linkOfs;
   private Transform linkOfsPlate;
   private Transform toolXY;
   private Transform point;
   private Transform armpoint;

	// Use this for initialization
	void Awake ()
    {
        // Each lookup expects a direct child with that name; if one is missing, Find returns null
        // and the chained access throws, so all twelve children must exist before Awake.
        p1 = transform.Find("P1").gameObject.transform;
        p2 = transform.Find("P2").gameObject.transform;
        p3 = transform.Find("P3").gameObject.transform;
        armpoint = transform.Find("ArmPoint").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        axis1 = transform.Find("Ax1").gameObject.transform;
        linkOfs = transform.Find("LinkOfs").gameObject.transform;
        linkOfsPlate = transform.Find("LinkOfsPlate").gameObject.transform;
        link = transform.Find("Link").gameObject.transform;
        axRz = transform.Find("AxRz").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;

        // Because of this subscription, every parameter change reruns the whole of CreateRobot, so
        // that method must work from whatever state the previous build left.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        CreateRobot();
    }

    void CreateRobot()
    {
        // Runs first so the scales and positions below are not distorted by nesting or rotation
        // left over from an earlier build.
        Initialize();

        baseHeight = robotSelector.BaseHeight;
        linkOffset = robotSelector.ArmDirOffset1;
        jointOffset = robotSelector.Ax2Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;

        // _min is the footprint unit that the part widths derive from; axis1ScaleY is the height
        // of LinkOfs and Link, and half of lowerArmY gives Ax1 a Y scale of 8.
        float _min = 30f;
        float axis1ScaleY = 10f;
        float lowerArmY = axis1ScaleY + 6f;
        
        //==== local scale
        //====     connect joint offset to base, transform.localScale = (baseWidth * 3, baseHeight, baseWidth * 3)
        float baseScaleY = baseHeight == 0 ? 0.01f: baseHeight;
        // A zero base height becomes 0.01 so Base never gets a zero Y scale; baseHeight 0 gives
        // (90, 0.01, 90).
        bas.localScale = new Vector3(_min * 3, baseScaleY, _min * 3);

        //====     axis1
        axis1.localScale = new Vector3(_min * 2, lowerArmY / 2, _min * 2);

        float tempVar = _min;
        // The plate depth is 30 plus the magnitude of the link offset, so offsets of 50 and -50
        // both give a depth of 80.
        linkOfsPlate.localScale = new Vector3(_min * 1.5f, 0.1f, tempVar + Mathf.Abs(linkOffset));

        // LinkOfs only gets deeper for a positive offset: 50 gives 80, while 0 or -50 leave it at
        // 30. Its width is 45 plus the magnitude of the joint offset.
        float linkScaleZ = linkOffset > 0 ? linkOffset + tempVar : tempVar;
        linkOfs.localScale = new Vector3(_min * 1.5f + Mathf.Abs(jointOffset), axis1ScaleY, linkScaleZ);

        //====     transform.localScale = desired scale
        link.localScale = new Vector3(_min, axis1ScaleY, 0);

        //====     axRz, transform.localScale = (link.transform.x + 1, link.transform.y/2 + 1, link.transform.x + 1)
        axRz.localScale = new Vector3(link.localScale.x + 1, link.localScale.y / 2 + 1, link.localScale.x + 1);

        // A zero tool offset gives a nominal width of 2 instead of a zero scale; otherwise the
        // width is the offset's magnitude, so -10 gives 10.
        float toolOffsetXAbs = toolOffsetX != 0 ? Mathf.Abs(toolOffsetX) : 2;
        float toolOffsetYAbs = toolOffsetY != 0 ? Mathf.Abs(toolOffsetY) : 2;
        toolXY.localScale = new Vector3(toolOffsetXAbs, 1, toolOffsetYAbs);

        point.localScale = new Vector3(2f, 0, 2f);

        //==== set parent
        point.SetParent(armpoint);
        // The chain runs outward from Point, so moving or rotating P1 carries P2, P3, ArmPoint and
        // Point with it.
        armpoint.SetParent(p3);
        p3.SetParent(p2);
        p2.SetParent(p1);

        //==== offset
        p1.position = new Vector3(0, baseHeight, 0);
        // With identity rotations and unit pivot scales, Point ends at (jointOffset + toolOffsetX,
        // baseHeight, linkOffset + toolOffsetY).
        p2.localPosition = new Vector3(jointOffset, 0, 0);

        p3.localPosition = new Vector3(0, 0, linkOffset);
        armpoint.localPosition = new Vector3(0, 0, 0);
        point.localPosition = new Vector3(toolOffsetX, 0, toolOffsetY);

        // Base is placed in world space, centered at half its Y scale, and does not follow any
        // pivot.
        bas.position = new Vector3(0, bas.localScale.y / 2, 0);

        //====     axis1, transform.position = p1.position + up * scale.y  
        axis1.SetParent(p1);
        axis1.localPosition = new Vector3(0, axis1.localScale.y, 0);

        //====     linkOfsPlate
        linkOfsPlate.SetParent(p1);
        // For a positive offset the plate reaches P3: offset 50 gives depth 80 centered at 10,
        // spanning -30 to 50. Otherwise it lies behind P1: offset -50 gives a center of -40,
        // spanning -80 to 0.
        float tempVar2 = linkOffset > 0 ? linkOfsPlate.localScale.z / 2 - _min : - linkOfsPlate.localScale.z / 2;
        linkOfsPlate.localPosition = new Vector3(0, linkOfsPlate.localScale.y / 2, tempVar2);

        //====     linkOfs
        linkOfs.SetParent(p1);
        // For a positive offset LinkOfs shares the plate's center. Otherwise its 30-deep box sits
        // beyond the offset, so -50 gives a center of -65, spanning -80 to -50. In X it sits
        // halfway to P2.
        float tempVar3 = linkOffset > 0 ? linkOfsPlate.localPosition.z : - (Mathf.Abs(linkOffset) + linkOfs.localScale.z / 2);
        linkOfs.localPosition = new Vector3(jointOffset / 2, linkOfs.localScale.y / 2, tempVar3);

        //====     link, transform.position = p3.position + up * scale.y / 2
        link.SetParent(p3);
        // Link hangs from P3 with a Z scale of 0, so the stretch along P3's Z toward ArmPoint is
        // left to later code.
        link.localPosition = new Vector3(0, link.localScale.y / 2, 0);
       
        //====     axRz, transform.position = armpoint.position + up * scale.y
        axRz.SetParent(armpoint);
        // AxRz follows ArmPoint, raised by its Y scale of 6, which is half of Link's 10 plus 1.
        axRz.localPosition = new Vector3(0, axRz.localScale.y, 0);

        //====     toolXY
        toolXY.SetParent(armpoint);
        // The offset's sign picks the side, so ToolXY spans ArmPoint to Point: toolOffsetX -10
        // gives a center of -5, spanning 0 to -10. A zero offset centers the 2-wide box on
        // ArmPoint.
        float x =  toolOffsetX == 0 ? 0 : toolXY.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);
        float y =  toolOffsetY == 0 ? 0 : toolXY.localScale.z / 2 * toolOffsetY / Mathf.Abs(toolOffsetY);
        toolXY.localPosition = new Vector3(x, 0, y);
    }

    void Initialize()
    {
        // Returns every part to this object; SetParent keeps world positions here, and CreateRobot
        // sets all positions again afterward.
        p1.SetParent(transform);
        p2.SetParent(transform);
        p3.SetParent(transform);
        armpoint.SetParent(transform);
        point.SetParent(transform);
        bas.SetParent(transform);
        axis1.SetParent(transform);
        linkOfsPlate.SetParent(transform);
        linkOfs.SetParent(transform);
        link.SetParent(transform);
        axRz.SetParent(transform);
        toolXY.SetParent(transform);

        // World rotations are reset only after every part is detached, so resetting one part no
        // longer turns another.
        p1.transform.rotation = Quaternion.identity;
        p2.transform.rotation = Quaternion.identity;
        p3.transform.rotation = Quaternion.identity;
        armpoint.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        axis1.transform.rotation = Quaternion.identity;
        linkOfsPlate.transform.rotation = Quaternion.identity;
        linkOfs.transform.rotation = Quaternion.identity;
        link.transform.rotation = Quaternion.identity;
        axRz.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
}
}
