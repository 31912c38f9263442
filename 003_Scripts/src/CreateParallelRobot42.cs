/*
 * Builds the scene model of a three-arm parallel robot from the dimensions held by robotSelector,
 * sizing, turning and nesting child transforms found by name under this object. Awake caches the
 * children, subscribes CreateRobot to ReqRonotInfoUpdate and runs it once, so the model is rebuilt
 * from scratch whenever that event is raised. Each rebuild first flattens the hierarchy and clears
 * rotations in Initialize. It then reads the dimensions, scales the parts, turns the three base
 * and three tool mount points 120° apart, nests the joints under them and places every part.
 * Parallel42Controller looks up the resulting hierarchy by path and drives it.
 */
using UnityEngine;

public class CreateParallelRobot42 : MonoBehaviour
{
    /// <summary>
    /// Must be assigned before Awake runs: it supplies every dimension read in CreateRobot and the
    /// ReqRonotInfoUpdate event that triggers a rebuild.
    /// </summary>
    public RobotSelector robotSelector;

    // 基座高さ
    private float baseHeight;

    // 動作平面アーム長さ
    private float link1Length;

    // アーム先端-動作平面アーム接続点距離
    private float link2Length;

    // 盤上動作平面アーム長さ
    private float baseLength;

    // 盤上シャフト動作平面アーム長さ
    private float toolBaseLength;

    // ツール位置(X)
    private float toolOffsetX;

    // ツール位置(Y)
    private float toolOffsetY;

    // ツール位置(Z)
    private float toolOffsetZ;

    // ロボット作成に使用する変数
    private Transform basePoint0;
    private Transform basePoint1;
    private Transform basePoint2;
    private Transform basePoint3;
    private Transform triangle_base;
    private Transform triPointA1;
    private Transform triPointA2;
    private Transform triPointA3;
    private Transform ax1;
    private Transform ax2;
    private Transform ax3;
    private Transform linkA1;
    private Transform linkA2;
    private Transform linkA3;
    private Transform triPointB1;
    private Transform triPointB2;
    private Transform triPointB3;
    private Transform axAB1;
    private Transform axAB2;
    private Transform axAB3;
    private Transform linkB1;
    private Transform linkB2;
    private Transform linkB3;
    private Transform point0;
    /// <summary>
    /// Tool mount at point0's origin; pointT and the four tool plates hang from it, so turning p4
    /// turns the whole tool assembly.
    /// </summary>
    private Transform p4;
    private Transform toolBasePoint1;
    private Transform toolBasePoint2;
    private Transform toolBasePoint3;
    private Transform triangle_tool;
    private Transform triPointC1;
    private Transform triPointC2;
    private Transform triPointC3;
    private Transform axBC1;
    private Transform axBC2;
    private Transform axBC3;
    private Transform pointT;
    private Transform rzPlate;
    private Transform toolXY;
    private Transform toolZu;
    private Transform toolZb;

    /// <summary>
    /// Transform.Find with a bare name searches direct children only, so every named part must sit
    /// directly under this object when Awake runs; a missing name returns null and the .gameObject
    /// call on it then throws.
    /// </summary>
    void Awake()
    {
        // 配置系
        basePoint0 = transform.Find("BasePoint0").gameObject.transform;
        basePoint1 = transform.Find("BasePoint1").gameObject.transform;
        basePoint2 = transform.Find("BasePoint2").gameObject.transform;
        basePoint3 = transform.Find("BasePoint3").gameObject.transform;
        triangle_base = transform.Find("triangle_base").gameObject.transform;
        triPointA1 = transform.Find("TriPointA1").gameObject.transform;
        triPointA2 = transform.Find("TriPointA2").gameObject.transform;
        triPointA3 = transform.Find("TriPointA3").gameObject.transform;
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        linkA1 = transform.Find("LinkA1").gameObject.transform;
        linkA2 = transform.Find("LinkA2").gameObject.transform;
        linkA3 = transform.Find("LinkA3").gameObject.transform;
        triPointB1 = transform.Find("TriPointB1").gameObject.transform;
        triPointB2 = transform.Find("TriPointB2").gameObject.transform;
        triPointB3 = transform.Find("TriPointB3").gameObject.transform;
        axAB1 = transform.Find("AxAB1").gameObject.transform;
        axAB2 = transform.Find("AxAB2").gameObject.transform;
        axAB3 = transform.Find("AxAB3").gameObject.transform;
        linkB1 = transform.Find("LinkB1").gameObject.transform;
        linkB2 = transform.Find("LinkB2").gameObject.transform;
        linkB3 = transform.Find("LinkB3").gameObject.transform;
        point0 = transform.Find("Point0").gameObject.transform;
        p4 = transform.Find("P4").gameObject.transform;
        toolBasePoint1 = transform.Find("ToolBasePoint1").gameObject.transform;
        toolBasePoint2 = transform.Find("ToolBasePoint2").gameObject.transform;
        toolBasePoint3 = transform.Find("ToolBasePoint3").gameObject.transform;
        triangle_tool = transform.Find("triangle_tool").gameObject.transform;
        triPointC1 = transform.Find("TriPointC1").gameObject.transform;
        triPointC2 = transform.Find("TriPointC2").gameObject.transform;
        triPointC3 = transform.Find("TriPointC3").gameObject.transform;
        axBC1 = transform.Find("AxBC1").gameObject.transform;
        axBC2 = transform.Find("AxBC2").gameObject.transform;
        axBC3 = transform.Find("AxBC3").gameObject.transform;
        pointT = transform.Find("Point").gameObject.transform;
        rzPlate = transform.Find("RzPlate").gameObject.transform;
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZu = transform.Find("ToolZu").gameObject.transform;
        toolZb = transform.Find("ToolZb").gameObject.transform;

        // Each raise of the event reruns the full build with the selector's current dimensions.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        // 初回に一度実行
        CreateRobot();
    }

    /// <summary>
    /// Rebuilds in a fixed order: reset, read sizes, scale, turn the mount points, nest the joints,
    /// position the joints, nest the visual parts, then rotate and position them. Local positions
    /// are assigned only after nesting, so each offset is measured along the already turned
    /// parent's axes.
    /// </summary>
    private void CreateRobot()
    {
        // Must run first: Rotate below is relative, so without the rotation reset every rebuild
        // would add another 180° or ±60° turn to the mount points.
        Initialize();

        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        baseLength = robotSelector.ArmDirOffset1;
        toolBaseLength = robotSelector.ArmDirOffset2;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;


        // 配置系
        // アームスケール調整
        float def = 5f;
        // Link thickness grows with the two triangle sides but never drops below def: sides 200
        // and 100 give 300 / 20 = 15, while sides 40 and 20 give 3, which is raised to 5.
        float porad = ((baseLength + toolBaseLength) / 20f < def) ? def : (baseLength + toolBaseLength) / 20f;
        float axSize = porad * 1.5f;
        // With porad 15, axSize is 22.5 and hunger is (15 + 1) / 2 = 8; with the minimum porad of
        // 5 they are 7.5 and 3.
        float hunger = (porad + 1f) / 2f; // motorに接続されている部分（ハンガー）
        float planeSize = 10f;

        // ベースの長さ調整
        float baseScale = baseLength / Mathf.Sqrt(3f);
        // Side over √3 is the distance from an equilateral triangle's centre to a corner, used as
        // each joint's reach from the centre: side 100 gives about 57.74.
        float toolBaseScale = toolBaseLength / Mathf.Sqrt(3f);

        // Thickness given to the flat triangles; the mount points are later lifted by half of it.
        float epsilon = 0.001f;

        // x and y carry the side length and z the thin thickness; the −90° turn about x below
        // stands that z axis up along world y.
        triangle_base.localScale = new Vector3(baseLength, baseLength, epsilon);
        triangle_tool.localScale = new Vector3(toolBaseLength, toolBaseLength, epsilon);

        // Local z holds the link length and x, y the thickness; each link is later centred halfway
        // along its joint's z axis so it spans the joint's whole reach.
        linkA1.localScale = new Vector3(porad, porad, link1Length);
        linkA2.localScale = new Vector3(porad, porad, link1Length);
        linkA3.localScale = new Vector3(porad, porad, link1Length);
        linkB1.localScale = new Vector3(porad, porad, link2Length);
        linkB2.localScale = new Vector3(porad, porad, link2Length);
        linkB3.localScale = new Vector3(porad, porad, link2Length);

        // The Ax parts take hunger on y, which the 90° turn about their own z below lays along the
        // arm joint's x axis, the axis the controller swings the arm about.
        ax1.localScale = new Vector3(axSize, hunger, axSize);
        ax2.localScale = new Vector3(axSize, hunger, axSize);
        ax3.localScale = new Vector3(axSize, hunger, axSize);
        // Elbow and platform joint parts are scaled uniformly by axSize.
        axAB1.localScale = new Vector3(axSize, axSize, axSize);
        axAB2.localScale = new Vector3(axSize, axSize, axSize);
        axAB3.localScale = new Vector3(axSize, axSize, axSize);
        axBC1.localScale = new Vector3(axSize, axSize, axSize);
        axBC2.localScale = new Vector3(axSize, axSize, axSize);
        axBC3.localScale = new Vector3(axSize, axSize, axSize);

        // ツールスケール調整
        float toolSizeX = Mathf.Abs(toolOffsetX) <= (planeSize / 2f) ? planeSize : planeSize / 2f + Mathf.Abs(toolOffsetX);
        // Plate extent along each tool axis stays planeSize while the offset is within half of it
        // and otherwise grows to reach the offset: toolOffsetX 12 gives 5 + 12 = 17. Robot Y is
        // sized on Unity z.
        float toolSizeZ = Mathf.Abs(toolOffsetY) <= (planeSize / 2f) ? planeSize : planeSize / 2f + Mathf.Abs(toolOffsetY);
        // Half the absolute Z offset, e.g. Z 30 gives 15; toolZb uses it as its height scale
        // below.
        float toolSizeY = Mathf.Abs(toolOffsetZ) / 2f;

        rzPlate.localScale = new Vector3(planeSize, 1f, planeSize);
        toolXY.localScale = new Vector3(toolSizeX, epsilon, toolSizeZ);
        toolZu.localScale = new Vector3(planeSize, 1f, planeSize);
        // A zero Z offset gets a thin 0.001 height instead of a zero scale.
        toolZb.localScale = (toolOffsetZ == 0f) ? new Vector3(planeSize, 0.001f, planeSize) : new Vector3(planeSize, toolSizeY, planeSize);
        // A zero y scale leaves pointT with no height, spreading 2 units in x and z.
        pointT.localScale = new Vector3(2f, 0f, 2f);

        // ベースポイント反転
        basePoint1.Rotate(0f, 180f, 0f, Space.World);
        // Headings of 180°, −60° and 60° about world y put the three mount points 120° apart; they
        // are turned while still unparented with identity rotation, and the tool mount points
        // below get the same headings.
        basePoint2.Rotate(0f, -60f, 0f, Space.World);
        basePoint3.Rotate(0f, 60f, 0f, Space.World);

        // ツールベースポイント反転
        toolBasePoint1.Rotate(0f, 180f, 0f, Space.World);
        toolBasePoint2.Rotate(0f, -60f, 0f, Space.World);
        toolBasePoint3.Rotate(0f, 60f, 0f, Space.World);

        // 親子付け
        // 三角ベース
        basePoint1.SetParent(basePoint0);
        // SetParent keeps the world pose by default, so each mount point keeps the heading just
        // given while becoming a child of basePoint0.
        basePoint2.SetParent(basePoint0);
        basePoint3.SetParent(basePoint0);

        // Chain per arm: mount point, then arm joint A, then elbow B, so turning A in the
        // controller carries B with it.
        triPointA1.SetParent(basePoint1);
        triPointA2.SetParent(basePoint2);
        triPointA3.SetParent(basePoint3);

        triPointB1.SetParent(triPointA1);
        triPointB2.SetParent(triPointA2);
        triPointB3.SetParent(triPointA3);

        // 三角ヘッド
        toolBasePoint1.SetParent(point0);
        // On the platform side the tool mount points, and through them the C joints, follow point0
        // wherever the controller moves it.
        toolBasePoint2.SetParent(point0);
        toolBasePoint3.SetParent(point0);

        triPointC1.SetParent(toolBasePoint1);
        triPointC2.SetParent(toolBasePoint2);
        triPointC3.SetParent(toolBasePoint3);

        // ツールポイント
        p4.SetParent(point0);
        pointT.SetParent(p4);

        // ポイント回転初期化
        triPointA1.localRotation = Quaternion.identity;
        // Nesting kept each joint's world identity rotation, which left a compensating local
        // rotation; clearing it makes each joint take its mount's heading, so the z offsets below
        // point outward along that arm.
        triPointA2.localRotation = Quaternion.identity;
        triPointA3.localRotation = Quaternion.identity;
        triPointC1.localRotation = Quaternion.identity;
        triPointC2.localRotation = Quaternion.identity;
        triPointC3.localRotation = Quaternion.identity;

        // ポイント位置調整(vector軸ごとのみの反映になるのでネストを利用)
        basePoint0.position = new Vector3(0f, baseHeight, 0f);
        // basePoint0 sits at baseHeight in world space; the three mounts stay at its centre,
        // lifted by half the triangle thickness.
        basePoint1.localPosition = new Vector3(0, epsilon / 2, 0);
        basePoint2.localPosition = new Vector3(0, epsilon / 2, 0);
        basePoint3.localPosition = new Vector3(0, epsilon / 2, 0);

        // Each arm joint sits one centre-to-corner distance along its mount's turned z, so the
        // three sit 120° apart around the centre.
        triPointA1.localPosition = new Vector3(0f, 0, baseScale);
        triPointA2.localPosition = new Vector3(0f, 0, baseScale);
        triPointA3.localPosition = new Vector3(0f, 0, baseScale);

        // Elbow B lies link1Length along the arm joint's z, which the controller's rotation of
        // that joint about x swings up and down.
        triPointB1.localPosition = new Vector3(0, 0, link1Length);
        triPointB2.localPosition = new Vector3(0, 0, link1Length);
        triPointB3.localPosition = new Vector3(0, 0, link1Length);

        // Platform joints use the tool triangle's centre-to-corner distance around point0.
        triPointC1.localPosition = new Vector3(0, 0, toolBaseScale);
        triPointC2.localPosition = new Vector3(0, 0, toolBaseScale);
        triPointC3.localPosition = new Vector3(0, 0, toolBaseScale);

        toolBasePoint1.localPosition = new Vector3(0, epsilon / 2, 0);
        toolBasePoint2.localPosition = new Vector3(0, epsilon / 2, 0);
        toolBasePoint3.localPosition = new Vector3(0, epsilon / 2, 0);

        p4.localPosition = new Vector3(0f, 0, 0f);
        // Tool offsets map robot X to Unity x, robot Y to Unity z and robot Z to downward Unity y:
        // offsets (10, 20, 30) give (10, −30, 20) under p4.
        pointT.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);

        // 親子付け
        // 三角ベース
        triangle_base.SetParent(basePoint0);
        // Visual parts are nested after the joints are placed, so they inherit each joint's pose
        // and are then positioned relative to it.
        ax1.SetParent(triPointA1);
        ax2.SetParent(triPointA2);
        ax3.SetParent(triPointA3);
        linkA1.SetParent(triPointA1);
        linkA2.SetParent(triPointA2);
        linkA3.SetParent(triPointA3);
        axAB1.SetParent(triPointB1);
        axAB2.SetParent(triPointB2);
        axAB3.SetParent(triPointB3);
        linkB1.SetParent(triPointB1);
        linkB2.SetParent(triPointB2);
        linkB3.SetParent(triPointB3);

        // 三角ヘッド
        triangle_tool.SetParent(point0);
        axBC1.SetParent(triPointC1);
        axBC2.SetParent(triPointC2);
        axBC3.SetParent(triPointC3);

        // ツールプレート
        rzPlate.SetParent(p4);
        toolXY.SetParent(p4);
        toolZu.SetParent(p4);
        toolZb.SetParent(p4);

        // 回転初期化
        ax1.localRotation = Quaternion.identity;
        // Clears the compensating local rotation that world-preserving nesting left, before the
        // relative turns below are applied.
        ax2.localRotation = Quaternion.identity;
        ax3.localRotation = Quaternion.identity;
        linkA1.localRotation = Quaternion.identity;
        linkA2.localRotation = Quaternion.identity;
        linkA3.localRotation = Quaternion.identity;
        linkB1.localRotation = Quaternion.identity;
        linkB2.localRotation = Quaternion.identity;
        linkB3.localRotation = Quaternion.identity;

        // 反転
        ax1.Rotate(0f, 0f, 90f, Space.Self);
        ax2.Rotate(0f, 0f, 90f, Space.Self);
        ax3.Rotate(0f, 0f, 90f, Space.Self);
        // Lays each triangle flat: −90° about x turns its thin local z up to world y.
        triangle_base.Rotate(-90f, 0f, 0f, Space.Self);
        triangle_tool.Rotate(-90f, 0f, 0f, Space.Self);

        // 要素位置調整(vector軸ごとのみの反映になるのでネストを利用)
        triangle_base.localPosition = new Vector3(triangle_base.localScale.x / 2f, 0f, triangle_base.localScale.y / (2f * Mathf.Sqrt(3f)));

        // Joint parts sit at their joint's origin, so they turn in place as the joint rotates.
        ax1.localPosition = new Vector3(0f, 0f, 0f);
        ax2.localPosition = new Vector3(0f, 0f, 0f);
        ax3.localPosition = new Vector3(0f, 0f, 0f);

        // Half the link length along z centres the link between arm joint A and elbow B, which
        // sits link1Length away.
        linkA1.localPosition = new Vector3(0f, 0f, link1Length / 2f);
        linkA2.localPosition = new Vector3(0f, 0f, link1Length / 2f);
        linkA3.localPosition = new Vector3(0f, 0f, link1Length / 2f);

        axAB1.localPosition = new Vector3(0f, 0f, 0f);
        axAB2.localPosition = new Vector3(0f, 0f, 0f);
        axAB3.localPosition = new Vector3(0f, 0f, 0f);

        // Likewise each lower link extends from its elbow along z, the axis the controller aims at
        // a platform joint with LookAt.
        linkB1.localPosition = new Vector3(0f, 0f, link2Length / 2f);
        linkB2.localPosition = new Vector3(0f, 0f, link2Length / 2f);
        linkB3.localPosition = new Vector3(0f, 0f, link2Length / 2f);

        // Both triangles are shifted by half the side in x and by s / (2√3), the centre-to-side
        // distance, in z: side 100 gives (50, 0, about 28.87).
        triangle_tool.localPosition = new Vector3(triangle_tool.localScale.x / 2f, 0f, triangle_tool.localScale.y / (2f * Mathf.Sqrt(3f)));

        axBC1.localPosition = new Vector3(0f, 0, 0f);
        axBC2.localPosition = new Vector3(0f, 0, 0f);
        axBC3.localPosition = new Vector3(0f, 0, 0f);

        // 基準プレート
        rzPlate.localPosition = new Vector3(0, rzPlate.localScale.y / 2, 0);
        // X軸移送距離による正負の判定
        float toolSizeX2 = Mathf.Abs(toolOffsetX) <= (planeSize / 2f) ? 0 : (toolXY.localScale.x - planeSize) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2f;
        // Centre shift that lets the plate run from −planeSize / 2 to the offset: offset 12 gives
        // size 17, shift (17 − 10) / 2 = 3.5 and span −5 to 12; offset −12 gives −3.5; offsets
        // within ±5 need no shift.
        float toolSizeZ2 = Mathf.Abs(toolOffsetY) <= (planeSize / 2f) ? 0 : (toolXY.localScale.z - planeSize) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2f;
        // Negated because robot Z points down along Unity y.
        float toolSizeY2 = -toolOffsetZ;

        // toolXY drops to the tool's height, level with pointT.
        toolXY.localPosition = new Vector3(toolSizeX2, toolSizeY2, toolSizeZ2);
        // Raised by its own y scale, which is 1.
        toolZu.localPosition = new Vector3(0, toolZu.localScale.y, 0);
        // Centred halfway between p4 and the tool height.
        toolZb.localPosition = new Vector3(0, toolSizeY2 / 2f, 0);
    }

    // 親子付けと回転の初期化
    private void Initialize()
    {
        // 親子付けを全て解除
        basePoint0.SetParent(transform);
        // Returns every part, including the two root joints basePoint0 and point0, to this object
        // so the next build starts from a flat hierarchy whatever the earlier nesting was.
        basePoint1.SetParent(transform);
        basePoint2.SetParent(transform);
        basePoint3.SetParent(transform);
        triangle_base.SetParent(transform);
        triPointA1.SetParent(transform);
        triPointA2.SetParent(transform);
        triPointA3.SetParent(transform);
        ax1.SetParent(transform);
        ax2.SetParent(transform);
        ax3.SetParent(transform);
        linkA1.SetParent(transform);
        linkA2.SetParent(transform);
        linkA3.SetParent(transform);
        axAB1.SetParent(transform);
        axAB2.SetParent(transform);
        axAB3.SetParent(transform);
        triPointB1.SetParent(transform);
        triPointB2.SetParent(transform);
        triPointB3.SetParent(transform);
        linkB1.SetParent(transform);
        linkB2.SetParent(transform);
        linkB3.SetParent(transform);
        point0.SetParent(transform);
        p4.SetParent(transform);
        toolBasePoint1.SetParent(transform);
        toolBasePoint2.SetParent(transform);
        toolBasePoint3.SetParent(transform);
        triangle_tool.SetParent(transform);
        triPointC1.SetParent(transform);
        triPointC2.SetParent(transform);
        triPointC3.SetParent(transform);
        axBC1.SetParent(transform);
        axBC2.SetParent(transform);
        axBC3.SetParent(transform);
        pointT.SetParent(transform);
        rzPlate.SetParent(transform);
        toolXY.SetParent(transform);
        toolZu.SetParent(transform);
        toolZb.SetParent(transform);

        // 回転初期化
        basePoint0.transform.rotation = Quaternion.identity;
        // Sets world rotations; with all parts now direct children of this object, each reset is
        // independent of the others.
        basePoint1.transform.rotation = Quaternion.identity;
        basePoint2.transform.rotation = Quaternion.identity;
        basePoint3.transform.rotation = Quaternion.identity;
        triangle_base.transform.rotation = Quaternion.identity;
        triPointA1.transform.rotation = Quaternion.identity;
        triPointA2.transform.rotation = Quaternion.identity;
        triPointA3.transform.rotation = Quaternion.identity;
        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        linkA1.transform.rotation = Quaternion.identity;
        linkA2.transform.rotation = Quaternion.identity;
        linkA3.transform.rotation = Quaternion.identity;
        axAB1.transform.rotation = Quaternion.identity;
        axAB2.transform.rotation = Quaternion.identity;
        axAB3.transform.rotation = Quaternion.identity;
        triPointB1.transform.rotation = Quaternion.identity;
        triPointB2.transform.rotation = Quaternion.identity;
        triPointB3.transform.rotation = Quaternion.identity;
        linkB1.transform.rotation = Quaternion.identity;
        linkB2.transform.rotation = Quaternion.identity;
        linkB3.transform.rotation = Quaternion.identity;
        point0.transform.rotation = Quaternion.identity;
        p4.transform.rotation = Quaternion.identity;
        toolBasePoint1.transform.rotation = Quaternion.identity;
        toolBasePoint2.transform.rotation = Quaternion.identity;
        toolBasePoint3.transform.rotation = Quaternion.identity;
        triangle_tool.transform.rotation = Quaternion.identity;
        triPointC1.transform.rotation = Quaternion.identity;
        triPointC2.transform.rotation = Quaternion.identity;
        triPointC3.transform.rotation = Quaternion.identity;
        axBC1.transform.rotation = Quaternion.identity;
        axBC2.transform.rotation = Quaternion.identity;
        axBC3.transform.rotation = Quaternion.identity;
        pointT.transform.rotation = Quaternion.identity;
        rzPlate.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        toolZu.transform.rotation = Quaternion.identity;
        toolZb.transform.rotation = Quaternion.identity;
    }
}
