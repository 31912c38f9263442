/*
 * Builds a jointed arm model from dimensions held by a RobotSelector. Awake finds fifteen named
 * children directly under this object, subscribes CreateRobot to the selector's ReqRonotInfoUpdate
 * and builds once. Each build first flattens every part back under this object with identity
 * rotation. It then sizes and places every part in world space while they are flat, chains them
 * into a parent hierarchy, and only then shifts ax2 to ax4, so each shift carries everything below
 * it. That order lets the same method rebuild the arm whenever the selector's values change.
 */
using UnityEngine;

public class CreateArmRobot10 : MonoBehaviour
{
    #region Properties
    // Length Properties.
    private float baseHeight;
    private float link1Length;
    private float link2Length;
    private float link3Length;

    //  Offset Properties.
    private float armDirOffset1;
    private float ax2Offset;
    private float ax3Offset;
    private float ax4Offset;
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;
    private float extendOfs1;

    // Game Objects.
    private Transform ax1;
    private Transform ax2;
    private Transform ax3;
    private Transform ax4;
    private Transform ax5;
    private Transform ax6;
    private Transform bas;
    private Transform link1;
    private Transform link2;
    private Transform link3;
    private Transform toolXY;
    private Transform toolZ;
    private Transform point;
    private Transform armDirOfs;
    private Transform extendOfs;

    #region Public Region
    /// <summary>
    /// Must be assigned before Awake, which both subscribes to it and reads its values for the
    /// first build.
    /// </summary>
    public RobotSelector robotSelector;
    #endregion
    #endregion


    #region Method
    void Awake()
    {
        // Getting Axes of Robots.
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        ax4 = transform.Find("Ax4").gameObject.transform;
        ax5 = transform.Find("Ax5").gameObject.transform;
        ax6 = transform.Find("Ax6").gameObject.transform;

        // Getting Base.
        bas = transform.Find("Base").gameObject.transform;

        // Getting Links.
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;

        // Getting Tools & Point.
        toolXY = transform.Find("Tool_XY").gameObject.transform;
        toolZ = transform.Find("Tool_Z").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        // Getting Arm Direction Offset.
        armDirOfs = transform.Find("ArmDirOffset").gameObject.transform;

        // Getting Extend Offset.
        extendOfs = transform.Find("ExtendOffset").gameObject.transform;

        // Registering the Request Method.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        // Builds immediately, so the selector's values must already be usable when this object
        // wakes; later rebuilds arrive through the subscription above.
        CreateRobot();
    }

    // Robot Creation.
    void CreateRobot()
    {
        // Flattening first means every position below is set in world space on unparented parts,
        // and rotations left from an earlier pose cannot skew the rebuild.
        Initialize();

        // Getting Length Values.
        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;
        armDirOffset1 = robotSelector.ArmDirOffset1;

        // Getting Offset Values.
        ax2Offset = robotSelector.Ax2Offset;
        ax3Offset = robotSelector.Ax3Offset;
        ax4Offset = robotSelector.Ax4Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;
        extendOfs1 = robotSelector.ExtendOfs1;

        // Default Width and Height.
        float width = 30f;

        // Ax Heights.
        float axHalfHeight = (width + 1) / 4f;


        // Scale Component Setting.
        // Axes.
        ax1.GetChild(0).localScale = new Vector3(((width) + 1) * 1.5f, axHalfHeight, ((width) + 1) * 1.5f);
        // Each offset joint's child is stretched to cover its offset plus one width, e.g.
        // ax2Offset 50 gives a y scale of (50 + 31) / 2 = 40.5.
        ax2.GetChild(0).localScale = new Vector3((width) + 1, (Mathf.Abs(ax2Offset) + (width) + 1) / 2, (width) + 1);
        ax3.GetChild(0).localScale = new Vector3((width) + 1, (Mathf.Abs(ax3Offset) + (width) + 1) / 2, (width) + 1);
        ax4.GetChild(0).localScale = new Vector3((width) + 1, (Mathf.Abs(ax4Offset) + (width) + 1) / 2, (width) + 1);
        // With width 30 the half height is (30 + 1) / 4 = 7.75, and the base is baseHeight - (31 +
        // 7.75) / 2 tall, e.g. 300 - 19.375 = 280.625, which is also where ax1 is placed.
        ax5.GetChild(0).localScale = new Vector3((width) + 1, axHalfHeight, (width) + 1);

        // Base.
        bas.localScale = new Vector3(width * 1.5f, baseHeight - (((width) + 1) + axHalfHeight) / 2, width * 1.5f);

        // Links.
        link1.localScale = new Vector3(width, link1Length, width);
        link2.localScale = new Vector3(width, link2Length, width);
        // Link3 is shortened by two half heights, so with ax5 placed one half height above its
        // top, the tool base ends up exactly link3Length above ax4.
        link3.localScale = new Vector3(width, link3Length - axHalfHeight * 2, width);

        // Tools.
        var toolXYLengthY = Mathf.Abs(toolOffsetY) <= width / 2 ? width : width / 2 + Mathf.Abs(toolOffsetY);
        var toolXYHeight = 1f;
        var toolXYLengthX = Mathf.Abs(toolOffsetX) <= width / 2 ? width : width / 2 + Mathf.Abs(toolOffsetX);
        // A zero Z offset gives toolZ a 0.001 height instead of zero, and zero X and Y offsets
        // give the plate zero width and depth.
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(width, 0.001f, width) : new Vector3(width, toolOffsetZ, width);
        toolXY.localScale = toolOffsetX == 0 && toolOffsetY == 0 ? new Vector3(0, toolXYHeight, 0) : new Vector3(toolXYLengthX, toolXYHeight, toolXYLengthY);
        point.localScale = new Vector3(2, 0, 2);

        // Arm Direction Offset.
        armDirOfs.localScale = new Vector3(((width) + 1) * 1.5f, 0.5f, armDirOffset1);

        // Extend Offset.
        extendOfs.localScale = new Vector3(width, 0.5f, extendOfs1);


        // Position Setting.
        // Base.
        bas.position = new Vector3(0f, bas.localScale.y / 2, 0f);

        // These are world coordinates on still-unparented parts; ax1 sits on top of the base and
        // ax2 at baseHeight.
        ax1.position = new Vector3(0f, baseHeight - (((width) + 1) + axHalfHeight) / 2, 0f);
        ax2.position = new Vector3(0f, baseHeight, 0f);
        // The joint's child is moved back by half the offset here; the correction at the end moves
        // the joint by the full offset, leaving the child centred between x = 0 and the joint.
        ax2.GetChild(0).position = new Vector3(ax2.position.x - ax2Offset / 2, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0f, ax2.position.y + link1.localScale.y, 0f);
        ax3.GetChild(0).position = new Vector3(ax3.position.x - ax3Offset / 2, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(0f, ax3.position.y + link2.localScale.y, 0f);
        ax4.GetChild(0).position = new Vector3(ax4.position.x - ax4Offset / 2, ax4.position.y, ax4.position.z);
        // ax5 is pulled back to z = -extendOfs1, and the extend offset piece below spans from z =
        // 0 to there.
        ax5.position = new Vector3(0f, ax4.position.y + link3.localScale.y + axHalfHeight, -extendOfs1);
        ax6.position = new Vector3(0f, ax5.position.y, ax5.position.z);
        link1.position = new Vector3(0f, ax2.position.y + link1.localScale.y / 2, 0f);
        link2.position = new Vector3(0f, ax3.position.y + link2.localScale.y / 2, 0f);
        link3.position = new Vector3(0f, ax4.position.y + link3.localScale.y / 2, 0f);

        // For toolOffsetY 40 the plate is 55 deep and shifts by -(55 - 30) * 1 / 2 = -12.5 in z,
        // so it spans from 15 in front of the joint to -40, where the point sits; Y offsets map to
        // negative world Z.
        var toolXYOfsZ = Mathf.Abs(toolOffsetY) <= width / 2 ? 0 : -(toolXY.localScale.z - width) * (toolOffsetY / Mathf.Abs(toolOffsetY)) / 2;
        var toolXYOfsX = Mathf.Abs(toolOffsetX) <= width / 2 ? 0 : (toolXY.localScale.x - width) * (toolOffsetX / Mathf.Abs(toolOffsetX)) / 2;
        toolZ.position = new Vector3(ax6.position.x, ax6.position.y + toolOffsetZ / 2 + axHalfHeight, ax6.position.z);
        // The plate's top face ends up toolOffsetZ above the tool base, and the point is placed on
        // that face.
        toolXY.position = new Vector3(toolXYOfsX, ax6.position.y + toolOffsetZ - toolXYHeight / 2 + axHalfHeight, ax6.position.z + toolXYOfsZ);

        float pointOffsetZ = (toolOffsetY == 0 ? 0 : -toolOffsetY) + ax6.position.z;
        float pointOffsetX = toolOffsetX == 0 ? 0 : toolOffsetX;
        point.position = new Vector3(pointOffsetX, toolXY.position.y + toolXY.localScale.y / 2, pointOffsetZ);
        // The arm direction piece spans z = 0 to armDirOffset1, the same z shift that ax2 receives
        // in the correction.
        armDirOfs.position = new Vector3(0f, ax1.position.y + axHalfHeight, armDirOfs.localScale.z / 2);
        extendOfs.position = new Vector3(0f, ax5.position.y - axHalfHeight, -extendOfs.localScale.z / 2);


        // Parent Setting.
        point.SetParent(toolXY);
        // SetParent keeps world positions, so the layout above survives the chaining of tool to
        // ax5, ax5 and link3 to ax4, and so on up to ax1.
        toolXY.SetParent(toolZ);
        toolZ.SetParent(ax5);
        extendOfs.SetParent(link3);
        ax5.SetParent(ax4);
        link3.SetParent(ax4);
        ax4.SetParent(ax3);
        link2.SetParent(ax3);
        ax3.SetParent(ax2);
        link1.SetParent(ax2);
        ax2.SetParent(ax1);
        armDirOfs.SetParent(ax1);


        // Position Correction.
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset1);
        // These shifts run after parenting, so each moves every part below it and the offsets add
        // up: ax2Offset 50 and ax3Offset 20 leave ax3 at x = 70, and ax2's armDirOffset1 z shift
        // carries the rest of the arm with it.
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);
    }

    /// <summary>
    /// Makes every part a direct child of this object again with identity world rotation, undoing
    /// the previous build's hierarchy and pose; world positions are kept, but CreateRobot
    /// overwrites all fifteen of them.
    /// </summary>
    void Initialize()
    {
        // Parent Setting.
        ax1.SetParent(transform);
        ax2.SetParent(transform);
        ax3.SetParent(transform);
        ax4.SetParent(transform);
        ax5.SetParent(transform);
        ax6.SetParent(transform);
        bas.SetParent(transform);
        link1.SetParent(transform);
        link2.SetParent(transform);
        link3.SetParent(transform);
        toolXY.SetParent(transform);
        toolZ.SetParent(transform);
        point.SetParent(transform);
        armDirOfs.SetParent(transform);
        extendOfs.SetParent(transform);

        // Rotation Setting.
        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        ax5.transform.rotation = Quaternion.identity;
        ax6.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
        armDirOfs.transform.rotation = Quaternion.identity;
        extendOfs.transform.rotation = Quaternion.identity;
    }
    #endregion
}
