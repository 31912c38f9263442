/*
 * Builds an articulated arm from flat child pieces sized by robotSelector's dimensions, and
 * rebuilds it on each ReqRonotInfoUpdate. Each build runs Initialize to unnest and unrotate
 * everything. It then sizes and places the pieces in world space up the Y axis, nests them into
 * the ax1 to point chain, and shifts the joints by their offsets. The base is a long rail reaching
 * out along X, the ax1 housing is hidden, and the arm-direction plate takes its width and X
 * position from the ax2 housing.
 */
using UnityEngine;

public class CreateArmRobot18 : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseHeight;
    private float link1Length;
    private float link2Length;
    private float link3Length;
    private float armDirOffset1;
    private float ax2Offset;
    private float ax3Offset;
    private float ax4Offset;
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;

    private Transform ax1;     // 軸1のトランスフォーム
    private Transform ax2;     // 軸2のトランスフォーム
    private Transform ax3;     // 軸3のトランスフォーム
    private Transform ax4;     // 軸4のトランスフォーム
    private Transform ax5;     // 軸5のトランスフォーム
    private Transform ax6;     // 軸6のトランスフォーム
    private Transform bas;     // ベースのトランスフォーム
    private Transform link1;   // リンク1のトランスフォーム
    private Transform link2;   // リンク2のトランスフォーム
    private Transform link3;   // リンク3のトランスフォーム
    private Transform toolXY;  // ツールXYのトランスフォーム
    private Transform toolZ;   // ツールZのトランスフォーム
    private Transform point;   // ツール先端点のトランスフォーム
    private Transform armDirOfs; // アーム方向のオフセット

    private void Awake()
    {
        // Without a path, Find checks only direct children, so these names must all sit directly
        // under this object when Awake runs; the kept references still reach the pieces once a
        // build has nested them.
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        ax4 = transform.Find("Ax4").gameObject.transform;
        ax5 = transform.Find("Ax5").gameObject.transform;
        ax6 = transform.Find("Ax6").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        toolXY = transform.Find("Tool_XY").gameObject.transform;
        toolZ = transform.Find("Tool_Z").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;
        armDirOfs = transform.Find("ArmDirOffset").gameObject.transform;

        // After this first build, every ReqRonotInfoUpdate redoes the whole layout from
        // robotSelector's current values.
        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        CreateRobot();
    }

    private void CreateRobot()
    {
        // Must run before any placement, which is computed in world space and assumes no piece is
        // still nested or turned.
        Initialize(); // オブジェクトの親子関係を解除し、回転を初期化

        baseHeight = robotSelector.BaseHeight;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;
        armDirOffset1 = robotSelector.ArmDirOffset1;
        ax2Offset = robotSelector.Ax2Offset;
        ax3Offset = robotSelector.Ax3Offset;
        ax4Offset = robotSelector.Ax4Offset;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        const float jointJunctionSiteX = 30f; // 関節連結部Xサイズ
        const float jointJunctionSiteY = jointJunctionSiteX + 1f; // 関節連結部Yサイズ
        const float azimuthalAxis = jointJunctionSiteY / 4f;  // 方位軸のy高さ
        // The 2000-long rail centered at x = 985 spans x from -15 to 1985, so its near end meets
        // the edge of the 30-wide column at x = 0.
        const float Rail_Size_x = 2000f;
        const float Rail_Position_x = 985f;

        ax1.GetChild(0).localScale = new Vector3(0, 0, 0); // 方位軸
        ax2.GetChild(0).localScale = new Vector3(jointJunctionSiteY, (Mathf.Abs(ax2Offset) + jointJunctionSiteY) / 2, jointJunctionSiteY); // 関節軸2
        ax3.GetChild(0).localScale = new Vector3(jointJunctionSiteY, (Mathf.Abs(ax3Offset) + jointJunctionSiteY) / 2, jointJunctionSiteY); // 関節軸3
        ax4.GetChild(0).localScale = new Vector3(jointJunctionSiteY, (Mathf.Abs(ax4Offset) + jointJunctionSiteY) / 2, jointJunctionSiteY); // 関節軸4
        // The rail is baseHeight - 15.5 tall and is placed with its bottom on y = 0, so baseHeight
        // = 300 puts its top at 284.5.
        bas.localScale = new Vector3(Rail_Size_x, baseHeight - jointJunctionSiteY / 2, jointJunctionSiteX * 1.5f); // 台
        link1.localScale = new Vector3(jointJunctionSiteX, link1Length, jointJunctionSiteX); // リンク1
        link2.localScale = new Vector3(jointJunctionSiteX, link2Length, jointJunctionSiteX); // リンク2
        link3.localScale = new Vector3(jointJunctionSiteX, link3Length, jointJunctionSiteX); // リンク3
        float toolXY_X_Offset = Mathf.Abs(toolOffsetY) <= jointJunctionSiteX / 2 ? jointJunctionSiteX : jointJunctionSiteX / 2 + Mathf.Abs(toolOffsetY); // ツールXY部のX調整オフセット(Y調整部突出)
        float toolXY_Z_Offset = 1f; // ツールXY部のZ調整オフセット(X調整部突出)
        float toolZ_X_Offset = Mathf.Abs(toolOffsetX) <= jointJunctionSiteX / 2 ? jointJunctionSiteX : jointJunctionSiteX / 2 + Mathf.Abs(toolOffsetX); // ツールZ部X調整オフセット(X調整部突出)
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(jointJunctionSiteX, 0.001f, jointJunctionSiteX) : new Vector3(jointJunctionSiteX, toolOffsetZ, jointJunctionSiteX);
        toolXY.localScale = (toolOffsetX == 0 && toolOffsetY == 0) ? new Vector3(0, toolXY_Z_Offset, 0) : new Vector3(toolZ_X_Offset, toolXY_Z_Offset, toolXY_X_Offset);
        point.localScale = new Vector3(2f, 0f, 2f); // ポイント
        // Takes twice the ax2 housing's Y scale, which is |ax2Offset| + 31, e.g. 131 for ax2Offset
        // = 100; the housing scale must already be set above.
        armDirOfs.localScale = new Vector3(ax2.GetChild(0).localScale.y * 2, 0.5f, armDirOffset1);

        bas.position = new Vector3(Rail_Position_x, bas.localScale.y / 2 , 0);
        ax1.position = new Vector3(0, baseHeight - (jointJunctionSiteY + azimuthalAxis) / 2, 0); // 軸1
        ax2.position = new Vector3(0, baseHeight, 0); // 軸2        
        // The housing goes to -ax2Offset / 2 now and ends at +ax2Offset / 2 once ax2 is shifted at
        // the end, halfway between the column and the joint.
        ax2.GetChild(0).position = new Vector3(ax2.position.x - (ax2Offset / 2), ax2.position.y, ax2.position.z); // 軸2
        ax3.position = new Vector3(0, ax2.position.y + link1.localScale.y, 0); // 軸3
        ax3.GetChild(0).position = new Vector3(ax3.position.x - (ax3Offset / 2), ax3.position.y, ax3.position.z); // 軸3
        // Each joint sits one link length above the previous one: baseHeight = 300, link1Length =
        // 250 and link2Length = 200 put ax3 at 550 and ax4 at 750.
        ax4.position = new Vector3(0, ax3.position.y + link2.localScale.y, 0); // 軸4
        ax4.GetChild(0).position = new Vector3(ax4.position.x - (ax4Offset / 2), ax4.position.y, ax4.position.z); // 軸4
        ax5.position = new Vector3(0, ax4.position.y + link3.localScale.y, 0); // 軸5
        ax6.position = new Vector3(0, ax5.position.y, 0); // 軸6
        
        link1.position = new Vector3(0, ax2.position.y + link1.localScale.y / 2, 0); // リンク1
        link2.position = new Vector3(0, ax3.position.y + link2.localScale.y / 2, 0); // リンク2
        link3.position = new Vector3(0, ax4.position.y + link3.localScale.y / 2, 0); // リンク3
        float toolXY_X_Move = Mathf.Abs(toolOffsetY) <= jointJunctionSiteX / 2 ? 0f : -(toolXY.localScale.z - jointJunctionSiteX) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2;
        // Along X the plate keeps one edge 15 behind the column and reaches the point on the other
        // side: toolOffsetX = 40 gives a width of 55 and a move of (55 - 30) / 2 = 12.5, so it
        // spans -15 to 40. Offsets within ±15 skip the sign division, so a zero offset never
        // reaches it.
        float toolXY_Z_Move = Mathf.Abs(toolOffsetX) <= jointJunctionSiteX / 2 ? 0f : (toolXY.localScale.x - jointJunctionSiteX) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2;
        toolZ.position = new Vector3(ax6.position.x, ax6.position.y + toolOffsetZ / 2, ax6.position.z); // ツールZ
        toolXY.position = new Vector3(toolXY_Z_Move, ax6.position.y + toolOffsetZ - toolXY_Z_Offset / 2, toolXY_X_Move); // ツールXY
        // toolOffsetY becomes negative world Z and toolOffsetX becomes world X, which is why
        // point_x is used as Z and point_z as X.
        float point_x = toolOffsetY == 0 ? 0 : -toolOffsetY;
        float point_z = toolOffsetX == 0 ? 0 : toolOffsetX;
        point.position = new Vector3(point_z, toolXY.position.y + toolXY.localScale.y / 2, point_x); // ポイント
        // Reads the ax2 housing while it is still at -ax2Offset / 2, so this must precede the
        // shifts below. The plate is centered at +ax2Offset / 2, in line with where that housing
        // ends up, and rests on top of the rail.
        armDirOfs.position = new Vector3(-ax2.GetChild(0).position.x, bas.localScale.y, armDirOfs.localScale.z / 2);
        
        // SetParent keeps world positions, so nesting does not disturb the layout; bas is left
        // under this object and stays put when the joints move.
        point.SetParent(toolXY); 
        toolXY.SetParent(toolZ); 
        toolZ.SetParent(ax6); 
        ax6.SetParent(ax5); 
        ax5.SetParent(ax4); 
        link3.SetParent(ax4); 
        ax4.SetParent(ax3); 
        link2.SetParent(ax3); 
        ax3.SetParent(ax2); 
        link1.SetParent(ax2); 
        ax2.SetParent(ax1); 
        armDirOfs.SetParent(ax1);

        // Shifts done after nesting carry all children, so they accumulate down the chain: ax4
        // ends at X = ax2Offset + ax3Offset + ax4Offset. Everything from ax2 down moves
        // armDirOffset1 in Z, while armDirOfs, which hangs on ax1, does not.
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset1); // 軸2
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z); // 軸3
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z); // 軸4
    }

    private void Initialize()
    {
        // Each piece returns to this object before its rotation is zeroed, so zeroing one cannot
        // swing another; the joint housings are not listed and stay with their joints.
        ax1.SetParent(this.transform);
        ax2.SetParent(this.transform);
        ax3.SetParent(this.transform);
        ax4.SetParent(this.transform);
        ax5.SetParent(this.transform);
        ax6.SetParent(this.transform);
        bas.SetParent(this.transform);
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        link3.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        point.SetParent(this.transform);
        armDirOfs.SetParent(this.transform);
        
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
    }
}
