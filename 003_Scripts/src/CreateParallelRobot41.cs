/*
 * Builds and resizes the on-screen model of a three-arm parallel mechanism from the dimensions
 * held by a RobotSelector. Awake looks up the named parts once, subscribes CreateRobot to the
 * selector's ReqRonotInfoUpdate and builds the first pose; each later update rebuilds it the same
 * way. CreateRobot first calls Initialize to flatten the hierarchy and zero every world rotation,
 * then scales the parts, spreads the three arms 120 degrees apart and nests frames so that each
 * joint follows its parent. Parallel41Controller's nested Find calls depend on the hierarchy built
 * here, and Point0 is never positioned here, so that controller is free to move it.
 */
using UnityEngine;

public class CreateParallelRobot41 : MonoBehaviour {

    /// <summary>
    /// Source of every dimension and tool offset; it must be set before Awake runs, because Awake
    /// subscribes to it and builds the first pose from it at once.
    /// </summary>
    public RobotSelector robotSelector;

    private float baseHeight;   // 基準面と3612機能性並列機構の運動方向との距離
    private float link1Length;  // 第１リンクの長さ
    private float link2Length;  // 第２リンクの長さ

    private float baseLength;       // 基準面の正三角形の一辺の長さ
    private float toolBaseLength;   // 並進移動機構面の正三角形の一辺の長さ
    
    private float toolOffsetX;  // ツールのX座標
    private float toolOffsetY;  // ツールのY座標
    private float toolOffsetZ;  // ツールのZ座標

    /// <summary>
    /// These Transforms are filled by name in Awake and are re-nested on every rebuild, so they
    /// stay valid however the hierarchy is rearranged.
    /// </summary>
    Transform basePoint0;       // 平行機構の基準面の中心
    Transform basePoint1;       // 平行機構の基準面のA軸と原点の距離を表す空オブジェクト
    Transform basePoint2;       // 平行機構の基準面のA軸と原点の距離を表す空オブジェクト
    Transform basePoint3;       // 平行機構の基準面のA軸と原点の距離を表す空オブジェクト

    Transform triangle_base;    // 基準面の正三角形

    Transform triPointA1;       // 1組目のA1軸
    Transform triPointA2;       // 2組目のA軸
    Transform triPointA3;       // 3組目のA軸

    Transform ax1;              // 1組目のA1軸（動力軸）
    Transform ax2;              // 2組目のA軸
    Transform ax3;              // 3組目のA軸

    Transform linkA1;           // 1組目のリンクAB1
    Transform linkA2;           // 2組目のリンクAB2
    Transform linkA3;           // 3組目のリンクAB3

    Transform triPointB1;       // 1組目のAB軸
    Transform triPointB2;       // 2組目のAB軸
    Transform triPointB3;       // 3組目のAB軸

    Transform axAB1;            // 1組目のAB1軸
    Transform axAB2;            // 2組目のAB2軸
    Transform axAB3;            // 3組目のAB3軸

    Transform linkB1;           // 1組目のリンクB1C1
    Transform linkB2;           // 2組目のリンクB2C2
    Transform linkB3;           // 3組目のリンクB3C3

    Transform point0;           // ツール並進移動機構面の中心
    Transform toolBasePoint1;   // 平行機構のツール並進移動機構面のB軸と原点の距離を表す空オブジェクト
    Transform toolBasePoint2;   // 平行機構のツール並進移動機構面のB軸と原点の距離を表す空オブジェクト
    Transform toolBasePoint3;   // 平行機構のツール並進移動機構面のB軸と原点の距離を表す空オブジェクト

    Transform triangle_tool;    // ツール並進移動面の正三角形

    Transform triPointC1;       // 1組目のC1軸
    Transform triPointC2;       // 2組目のC2軸
    Transform triPointC3;       // 3組目のC3軸

    Transform axBC1;            // 1組目のBC1軸
    Transform axBC2;            // 2組目のBC2軸
    Transform axBC3;            // 3組目のBC3軸

    Transform pointT;           // ツール先端位置を表す空オブジェクト
    Transform toolXY;           // ツールのX, Y座標位置を表すオブジェクト
    Transform toolZ;            // ツールのZ座標位置を表すオブジェクト

    void Awake() {
        //指定したゲームオブジェクトを変数に読込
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
        toolXY = transform.Find("ToolXY").gameObject.transform;
        toolZ = transform.Find("ToolZ").gameObject.transform;

        //robotselector.csへの接続
        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        //最初のロボット姿勢を生成するためCreateRobotメソッドを呼び出す
        CreateRobot();

    }

    /// <summary>
    /// Runs from Awake and again whenever RobotSelector raises ReqRonotInfoUpdate. Rotate and
    /// SetParent act on the current state, so Initialize is called first to bring every part back
    /// to a flat, unrotated state; repeated calls then give the same pose instead of stacking
    /// rotations.
    /// </summary>
    void CreateRobot() {    // 各値の更新を行い、オブジェクトの姿勢を変更する

        //初期化
        Initialize();

        //寸法等の代入          
        baseHeight = robotSelector.BaseHeight;          // 基準面と3冠構造機構の運動平面との距離

        link1Length = robotSelector.Link1Length;        // 第１リンクの長さ
        link2Length = robotSelector.Link2Length;        // 第２リンクの長さ
        // ArmDirOffset1 and ArmDirOffset2 are taken as the side lengths of the base and tool
        // triangles.
        baseLength = robotSelector.ArmDirOffset1;       // 基準面の正三角形の一辺の長さ
        toolBaseLength = robotSelector.ArmDirOffset2;   // 並進移動機構面の正三角形の一辺の長さ

        toolOffsetX = robotSelector.ToolOffsetX;        // ツールのX座標
        toolOffsetY = robotSelector.ToolOffsetY;        // ツールのY座標
        toolOffsetZ = robotSelector.ToolOffsetZ;        // ツールのZ座標

        //拡大縮小
        float max1 = 5f;
        // The link cross-section is a twentieth of the two triangle sides added together, but
        // never below max1 = 5. Sides 100 and 60 give 160 / 20 = 8, so links are 8 thick, axis
        // parts 12 wide and motor length (8 + 1) / 2 = 4.5; sides 40 and 50 give 4.5, which is
        // lifted to 5, giving 5, 7.5 and 3.
        float baseMax = (baseLength + toolBaseLength) / 20.0f;
        float linkScaleXY = baseMax < max1 ? max1 : baseMax;
        float axScaleXY = linkScaleXY * 1.5f;
        float axScaleZ = (linkScaleXY + 1f) / 2.0f;
        // max2 = 10 is the default width of the tool markers, and half of it sets the ±5 band
        // within which a tool offset does not enlarge them.
        float max2 = 10f;

        //3612機能性並列機構のベース及びツール並進移動機構面の子オブジェクト生成時のキーポイント算出
        float rb = baseLength / Mathf.Sqrt(3);
        // rb and raa are the circumradii (side / √3) of the base and tool triangles, the distance
        // from a triangle's center to each corner; side 100 gives about 57.74. They place the A
        // and C joints.
        float raa = toolBaseLength / Mathf.Sqrt(3);

        // Both triangles are drawn as plates 0.001 thick; the base points and tool base points are
        // later lifted by half of this so they sit on the top face.
        float triZScale = 0.001f;
        //機構面底面の大きさ調整
        triangle_base.localScale = new Vector3(baseLength, baseLength, triZScale);
        //並進移動機構面大きさ調整
        triangle_tool.localScale = new Vector3(toolBaseLength, toolBaseLength, triZScale);

        //３組並列リンクの大きさ調整
        linkA1.localScale = new Vector3(linkScaleXY, linkScaleXY, link1Length);
        // The link length goes into local Z, the same axis the links are later pushed along by
        // half a length, so each link runs from its own joint toward the next one.
        linkA2.localScale = new Vector3(linkScaleXY, linkScaleXY, link1Length);
        linkA3.localScale = new Vector3(linkScaleXY, linkScaleXY, link1Length);
        linkB1.localScale = new Vector3(linkScaleXY, linkScaleXY, link2Length);
        linkB2.localScale = new Vector3(linkScaleXY, linkScaleXY, link2Length);
        linkB3.localScale = new Vector3(linkScaleXY, linkScaleXY, link2Length);

        //各軸の大きさ調整
        ax1.localScale = new Vector3(axScaleXY, axScaleZ, axScaleXY);
        // Motor axes use axScaleZ for their local Y. The A-row axis parts are later turned 90°
        // about Z, which carries that axis onto the frame's X, the axis Parallel41Controller
        // rotates the A joints about.
        ax2.localScale = new Vector3(axScaleXY, axScaleZ, axScaleXY);
        ax3.localScale = new Vector3(axScaleXY, axScaleZ, axScaleXY);
        axAB1.localScale = new Vector3(axScaleXY, axScaleXY, axScaleXY);
        axAB2.localScale = new Vector3(axScaleXY, axScaleXY, axScaleXY);
        axAB3.localScale = new Vector3(axScaleXY, axScaleXY, axScaleXY);
        axBC1.localScale = new Vector3(axScaleXY, axScaleXY, axScaleXY);
        axBC2.localScale = new Vector3(axScaleXY, axScaleXY, axScaleXY);
        axBC3.localScale = new Vector3(axScaleXY, axScaleXY, axScaleXY);

        //ツールの大きさ調整
        float maxs1 = Mathf.Abs(toolOffsetX) <= max2 / 2.0f ? max2 : max2 / 2.0f + Mathf.Abs(toolOffsetX);
        // Each plate side is 10 while the offset stays within ±5, otherwise 5 plus the size of the
        // offset, so the plate reaches from -5 to the offset: X = 12 gives 17. A zero Z offset
        // gets 1 for maxs3, but toolZ then uses a flat 0.001 height instead.
        float maxs2 = Mathf.Abs(toolOffsetY) <= max2 / 2.0f ? max2 : max2 / 2.0f + Mathf.Abs(toolOffsetY);
        float maxs3 = Mathf.Abs(toolOffsetZ) == 0 ? 1 : Mathf.Abs(toolOffsetZ);
        // With no X or Y offset the XY plate is scaled to zero width and so disappears.
        toolXY.localScale = toolOffsetX == 0 && toolOffsetY == 0 ? new Vector3(0, triZScale, 0) : new Vector3(maxs1, triZScale, maxs2);
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(max2, 0.001f, max2) : new Vector3(max2, maxs3, max2);


        //ツールポインター大きさ調整
        pointT.localScale = new Vector3(2, 0, 2);




        // BasePoint1 and BasePoint3 の回転処理
        // 120度ずつ配置し、3つの正三角形の重なりがないように調整
        // A1 - BasePoint1, A2 - BasePoint2, A3 - BasePoint3
        Vector3 basePoint1_rotation = new Vector3(0f, 180f, 0f); // A1 軸、初期位置180度
        // 180, -60 and 60 degrees are 120° apart. Initialize has set these world rotations to
        // identity, so the Space.World Rotate calls give exactly these headings. Using the same
        // headings on the tool side puts each C joint on the same heading as its A joint.
        Vector3 basePoint2_rotation = new Vector3(0f, -60f, 0f); // A2 軸、初期位置-60度
        Vector3 basePoint3_rotation = new Vector3(0f, 60f, 0f);  // A3 軸、初期位置60度

        // toolBasePoint1 and toolBasePoint3 の回転処理
        Vector3 toolBasePoint1_rotation = new Vector3(0f, 180f, 0f); // A1 軸、初期位置180度
        Vector3 toolBasePoint2_rotation = new Vector3(0f, -60f, 0f); // A2 軸、初期位置-60度
        Vector3 toolBasePoint3_rotation = new Vector3(0f, 60f, 0f);  // A3 軸、初期位置60度

        // Y軸を中心に回転
        basePoint1.Rotate(basePoint1_rotation, Space.World);
        basePoint2.Rotate(basePoint2_rotation, Space.World);
        basePoint3.Rotate(basePoint3_rotation, Space.World);

        toolBasePoint1.Rotate(toolBasePoint1_rotation, Space.World);
        toolBasePoint2.Rotate(toolBasePoint2_rotation, Space.World);
        toolBasePoint3.Rotate(toolBasePoint3_rotation, Space.World);

        //階層構造の設計に必要なPositionとRotationの調整とオブジェクトの配置
        //SetParentメソッドを利用した階層構造
        basePoint1.SetParent(basePoint0);   //basePoint1 の親をbasePoint0に変更
        // SetParent keeps the world pose by default, so the heading just applied survives; each
        // child's local offset set later is then measured in its parent's rotated frame.
        basePoint2.SetParent(basePoint0);   //basePoint2 の親をbasePoint0に変更
        basePoint3.SetParent(basePoint0);   //basePoint3 の親をbasePoint0に変更

        // A joints hang from the rotated base points and B joints from the A joints, so turning an
        // A joint swings its B joint and every part attached to it.
        triPointA1.SetParent(basePoint1);   //TriPointA1 の親をbasePoint1に変更
        triPointA2.SetParent(basePoint2);   //TriPointA2 の親をbasePoint2に変更
        triPointA3.SetParent(basePoint3);   //TriPointA3 の親をbasePoint3に変更

        triPointB1.SetParent(triPointA1);   //TriPointB1 の親をTriPointA1に変更
        triPointB2.SetParent(triPointA2);   //TriPointB2の親をTriPointA2に変更
        triPointB3.SetParent(triPointA3);   //TriPointB3の親をTriPointA3に変更

        // Tool-side frames are nested under Point0, so moving Point0 carries the tool triangle,
        // its C joints and the tip pointT with it.
        toolBasePoint1.SetParent(point0);   //toolBasePoint1 の親をpoint0に変更
        toolBasePoint2.SetParent(point0);   //toolBasePoint2 の親をpoint0に変更
        toolBasePoint3.SetParent(point0);   //toolBasePoint3 の親をpoint0に変更

        triPointC1.SetParent(toolBasePoint1);   //TriPointC1 の親をtoolBasePoint1に変更
        triPointC2.SetParent(toolBasePoint2);   //TriPointC2 の親をtoolBasePoint2に変更
        triPointC3.SetParent(toolBasePoint3);　 //TriPointC3 の親をtoolBasePoint3に変更
        pointT.SetParent(point0);               //pointT の親をpoint0に変更


        // The A and C joints still hold identity world rotation from Initialize. Clearing their
        // local rotation makes them take on their base point's heading, and the B joints nested
        // under the A joints turn with them.
        triPointA1.localRotation = Quaternion.identity;
        triPointA2.localRotation = Quaternion.identity;
        triPointA3.localRotation = Quaternion.identity;
        triPointC1.localRotation = Quaternion.identity;
        triPointC2.localRotation = Quaternion.identity;
        triPointC3.localRotation = Quaternion.identity;

        //生成するオブジェクトの位置を指定
        basePoint0.position = new Vector3(0, baseHeight, 0);
        basePoint1.localPosition = new Vector3(0, triZScale / 2f, 0);
        basePoint2.localPosition = new Vector3(0, triZScale / 2f, 0);
        basePoint3.localPosition = new Vector3(0, triZScale / 2f, 0);

        // Each A joint sits rb along its base point's rotated Z axis, so the three lie on a circle
        // of radius rb, 120° apart; with side 100 each is about 57.74 from the center.
        triPointA1.localPosition = new Vector3(0, 0, rb);
        triPointA2.localPosition = new Vector3(0, 0, rb);
        triPointA3.localPosition = new Vector3(0, 0, rb);

        // B joints sit one first-link length along the A joint's Z axis, the direction that swings
        // when Parallel41Controller rotates the A joint about X.
        triPointB1.localPosition = new Vector3(0, 0, link1Length);
        triPointB2.localPosition = new Vector3(0, 0, link1Length);
        triPointB3.localPosition = new Vector3(0, 0, link1Length);

        // C joints sit raa from Point0 on the same three headings, at the corners' distance for
        // the tool triangle.
        triPointC1.localPosition = new Vector3(0, 0, raa);
        triPointC2.localPosition = new Vector3(0, 0, raa);
        triPointC3.localPosition = new Vector3(0, 0, raa);

        toolBasePoint1.localPosition = new Vector3(0, triZScale / 2f, 0);
        toolBasePoint2.localPosition = new Vector3(0, triZScale / 2f, 0);
        toolBasePoint3.localPosition = new Vector3(0, triZScale / 2f, 0);

        // Tool offsets map onto Unity axes as X to X, Y to Z and Z to downward Y: offsets (3, 4,
        // 20) put the tip at (3, -20, 4) relative to Point0.
        pointT.localPosition = new Vector3(toolOffsetX, -toolOffsetZ, toolOffsetY);

        //SetParentメソッドを利用した階層構造
        triangle_base.SetParent(basePoint0);    //Triangle_base の親をbasePoint0に変更
        // The visible parts are attached only after their joint frames are posed. Their local
        // rotations and positions are then set explicitly, which replaces the offsets SetParent
        // kept from their earlier world poses.
        ax1.SetParent(triPointA1);              //Ax1 の親をTriPointA1に変更
        ax2.SetParent(triPointA2);              //Ax2 の親をTriPointA2に変更
        ax3.SetParent(triPointA3);              //Ax3 の親をTriPointA3に変更

        linkA1.SetParent(triPointA1);           //LinkA1 の親をTriPointA1に変更
        linkA2.SetParent(triPointA2);           //LinkA2 の親をTriPointA2に変更
        linkA3.SetParent(triPointA3);           //LinkA3 の親をTriPointA3に変更

        axAB1.SetParent(triPointB1);            //AxAB1 の親をTriPointB1に変更
        axAB2.SetParent(triPointB2);            //AxAB2 の親をTriPointB2に変更
        axAB3.SetParent(triPointB3);            //AxAB3 の親をTriPointB3に変更

        linkB1.SetParent(triPointB1);           //LinkB1 の親をTriPointB1に変更
        linkB2.SetParent(triPointB2);           //LinkB2 の親をTriPointB2に変更
        linkB3.SetParent(triPointB3);           //LinkB3 の親をTriPointB3に変更

        triangle_tool.SetParent(point0);        //Triangle_tool の親をPoint0に変更
        axBC1.SetParent(triPointC1);            //AxBC1 の親をTriPointC1に変更
        axBC2.SetParent(triPointC2);            //AxBC2 の親をTriPointC2に変更
        axBC3.SetParent(triPointC3);            //AxBC3 の親をTriPointC3に変更

        toolXY.SetParent(point0);               //ToolXY の親をPoint0に変更
        toolZ.SetParent(point0);                //ToolZ の親をPoint0に変更


        // Zeroing the local rotation lines each part up with its joint frame before the
        // part-specific turns that follow.
        ax1.localRotation = Quaternion.identity;
        ax2.localRotation = Quaternion.identity;
        ax3.localRotation = Quaternion.identity;

        linkA1.localRotation = Quaternion.identity;
        linkA2.localRotation = Quaternion.identity;
        linkA3.localRotation = Quaternion.identity;

        linkB1.localRotation = Quaternion.identity;
        linkB2.localRotation = Quaternion.identity;
        linkB3.localRotation = Quaternion.identity;

        // 各軸のローカル回転を+90°回転
        // 回転させないと z軸方向に伸ばされる
        // 各軸の回転 : A軸モーターのため回転
        ax1.Rotate(0f, 0f, 90f, Space.Self);
        ax2.Rotate(0f, 0f, 90f, Space.Self);
        ax3.Rotate(0f, 0f, 90f, Space.Self);

        // 基準面の回転 : -90°回転させモデルをXZ平面に倒す
        triangle_base.Rotate(-90f, 0f, 0f, Space.Self);

        // ツール並進機構面の回転 : -90°回転させモデルをXZ平面に倒す
        triangle_tool.Rotate(-90f, 0f, 0f, Space.Self);

        // 基準面の正三角形の位置調整
        triangle_base.localPosition = new Vector3(triangle_base.localScale.x / 2f, 0, (triangle_base.localScale.y / (2 * Mathf.Sqrt(3))));

        // 移動する子オブジェクトのローカル座標を設定
        ax1.localPosition = new Vector3(0f, 0f, 0f);
        // Axis parts sit exactly on their joint frames, overwriting the offset SetParent kept from
        // their previous world position.
        ax2.localPosition = new Vector3(0f, 0f, 0f);
        ax3.localPosition = new Vector3(0f, 0f, 0f);

        // 運動する中間リンクのローカル座標の設定
        // 接合部（球オブジェクト）からリンク１（立方体）の中点までの距離を制御
        linkA1.localPosition = new Vector3(0, 0f, link1Length / 2f);
        // Half a link along Z places the center of a link scaled to full length in Z between its
        // joint and the next; link1Length 30 puts the center at 15.
        linkA2.localPosition = new Vector3(0, 0f, link1Length / 2f);
        linkA3.localPosition = new Vector3(0, 0f, link1Length / 2f);

        // 並進機構面ユニバーサルジョイントの位置調整
        // 接続部（球オブジェクト）とモーター（円柱オブジェクト）の重心
        axAB1.localPosition = new Vector3(0f, 0f, 0f);
        axAB2.localPosition = new Vector3(0f, 0f, 0f);
        axAB3.localPosition = new Vector3(0f, 0f, 0f);

        // リンクB1のローカル座標を設定
        // 接合部（球オブジェクト）から立方体リンクの中点までの距離を制御
        linkB1.localPosition = new Vector3(0, 0f, link2Length / 2f);
        // Link B keeps the B joint's rotation. Parallel41Controller turns that joint with LookAt,
        // which aims its +Z, so this link points toward its C joint.
        linkB2.localPosition = new Vector3(0, 0f, link2Length / 2f);
        linkB3.localPosition = new Vector3(0, 0f, link2Length / 2f);

        // ツール並進機構面の正三角形の位置調整
        triangle_tool.localPosition = new Vector3(triangle_tool.localScale.x / 2f, 0, (triangle_tool.localScale.y / (2 * Mathf.Sqrt(3))));

        // ツール先端側ユニバーサルジョイントの位置調整
        axBC1.localPosition = new Vector3(0, 0f, 0);
        axBC2.localPosition = new Vector3(0, 0f, 0);
        axBC3.localPosition = new Vector3(0, 0f, 0);

        // ツールオブジェクトの位置調整
        // ツールのXY, Z座標のポジション算出と軸の補正
        float toolxypos;
        float toolcorrection;

        // The plate is shifted only when the X offset lies beyond ±5, by half of its extra width
        // in the offset's direction. X = 12 gives (17 - 10) / 2 = 3.5, so the 17-wide plate spans
        // -5 to 12. The division by the offset's size is reached only for non-zero offsets.
        toolxypos = Mathf.Abs(toolOffsetX) <= max2 / 2.0f ? 0 : (toolXY.localScale.x - (max2)) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2f;
        toolcorrection = Mathf.Abs(toolOffsetZ) >= 0 ? -toolOffsetZ : toolOffsetZ;
        // Y follows the same rule on local Z, and the plate sits at the tip's height,
        // -toolOffsetZ, matching pointT.
        toolXY.localPosition = new Vector3(toolxypos, toolcorrection, Mathf.Abs(toolOffsetY) <= max2 / 2.0f ? 0 : (toolXY.localScale.z - (max2)) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2f);
        // The vertical marker is placed at half the tip depth, Z = 20 giving -10, and its height
        // was scaled to |Z| earlier.
        toolZ.localPosition = new Vector3(0, toolcorrection / 2f, 0);


    }

    //各オブジェクトの生成、処理時に内部回転を行わないよう初期化を行うメソッド
    void Initialize() {

        // basePoint0 および他のオブジェクトの親を自身に再設定
        basePoint0.SetParent(transform);
        // Every part is moved back under this object first, so that resetting one world rotation
        // afterwards does not move or turn any other part.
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

        // Point0 keeps its world position through this, so the position last set by
        // Parallel41Controller stays in place across a rebuild.
        point0.SetParent(transform);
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
        toolXY.SetParent(transform);
        toolZ.SetParent(transform);





        // basePoint0 および他のオブジェクトのワールド回転を初期化
        basePoint0.transform.rotation = Quaternion.identity;
        // World rotations return to identity so that the Space.World Rotate calls in CreateRobot
        // start from zero each time, instead of adding 180 or ±60 degrees on top of the previous
        // rebuild.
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
        toolXY.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
    }


}
