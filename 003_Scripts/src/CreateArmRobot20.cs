/*
 * Builds a vertical articulated arm out of named primitive children. Awake finds fifteen direct
 * children, subscribes CreateRobot to the selector's update event and builds once. Each build
 * first flattens the hierarchy and clears rotations, then copies dimensions from RobotSelector and
 * sets every part's scale. It then places all parts in world space while they are still flat,
 * nests them into a joint chain, and finally shifts joints 2 to 4 so everything beneath each joint
 * follows it.
 */
using UnityEngine;

/**
* @file	CreateArmRobot20.cs
* @brief	垂直多関節ロボットを生成するスクリプト
*/
public class CreateArmRobot20 : MonoBehaviour
{
    //ロボット情報選択クラス
    public RobotSelector robotSelector;

    // ロボットの機構パラメータ

    private float baseHeight;

    private float link1Length;

    private float link2Length;

    private float link3Length;

    private float armDirOffset1;    //第一関節方向オフセット

    private float ax2Offset;

    private float ax3Offset;

    private float ax4Offset;

    private float toolOffsetX;

    private float toolOffsetY;

    private float toolOffsetZ;

    private float extendOfs1;



    // 各要素オブジェクトのTransform情報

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



    /**
    * @fn	Awake
    * @brief	メッシュ情報の取得，ロボットを生成をする
    **/
    private void Awake()
    {
        // 子のオブジェクトのtransform情報取得
        ax1 = transform.Find("Ax1").gameObject.transform;
        // All parts must be direct children of this object when Awake runs, before any build nests
        // them. A missing name throws on .gameObject.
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
        extendOfs = transform.Find("ExtendOffset").gameObject.transform;

        // Once subscribed, every later selector update reruns the whole build on the same
        // Transforms.
        robotSelector.ReqRonotInfoUpdate += this.CreateRobot;

        //ロボット機構の生成
        CreateRobot();
    }      /* end of function Awake */



    /**
    * @fn	CreateRobot
    * @brief	垂直多関節ロボットの生成
    **/
    private void CreateRobot()
    {
        /// 初期化 ///

        Initialize();

        /// ロボットパラメータ代入 ///
        baseHeight = robotSelector.BaseHeight;

        link1Length = robotSelector.Link1Length;

        link2Length = robotSelector.Link2Length;

        link3Length = robotSelector.Link3Length;

        armDirOffset1 = robotSelector.ArmDirOffset1;    //第一関節方向オフセット

        ax2Offset = robotSelector.Ax2Offset;

        ax3Offset = robotSelector.Ax3Offset;

        ax4Offset = robotSelector.Ax4Offset;

        toolOffsetX = robotSelector.ToolOffsetX;

        toolOffsetY = robotSelector.ToolOffsetY;

        toolOffsetZ = robotSelector.ToolOffsetZ;

        extendOfs1 = robotSelector.ExtendOfs1;

        /// ロボットの生成 ///

        float armWidth = 30f;   //アームの太さ

        // With armWidth 30, the joint size is 31 and coneHigh is 7.75. Both feed the base height,
        // the joint 5 cone and link 3's length below.
        float sixCotoolOffset = armWidth + 1;

        float coneHigh = sixCotoolOffset / 4;   //後方ディテール

        //関節1~6,6の先端のジョイント表現
        ax1.GetChild(0).localScale = new Vector3(sixCotoolOffset * 1.5f, coneHigh, sixCotoolOffset * 1.5f);  //関節1基部
        // Markers 2 to 4 grow with their joint offset: Y scale is (|offset| + 31) / 2, so
        // ax2Offset 50 gives 40.5.
        ax2.GetChild(0).localScale = new Vector3(sixCotoolOffset, (Mathf.Abs(ax2Offset) + sixCotoolOffset) / 2, sixCotoolOffset);   //関節2
        ax3.GetChild(0).localScale = new Vector3(sixCotoolOffset, (Mathf.Abs(ax3Offset) + sixCotoolOffset) / 2, sixCotoolOffset);   //関節3
        ax4.GetChild(0).localScale = new Vector3(sixCotoolOffset, (Mathf.Abs(ax4Offset) + sixCotoolOffset) / 2, sixCotoolOffset);   //関節4
        ax5.GetChild(0).localScale = new Vector3(sixCotoolOffset, coneHigh, sixCotoolOffset);   //関節5

        //ロボット機構
        bas.localScale = new Vector3(armWidth * 1.5f, baseHeight - (sixCotoolOffset + coneHigh) / 2, armWidth * 1.5f);   //基部
        link1.localScale = new Vector3(armWidth, link1Length, armWidth);   // アーム1
        link2.localScale = new Vector3(armWidth, link2Length, armWidth);   // アーム2
        // Link 3 is shortened by two cone heights; link3Length 300 gives 284.5. Ax5 is later
        // placed one cone height above the link's end, so it lies link3Length - 7.75 above Ax4.
        link3.localScale = new Vector3(armWidth, link3Length - coneHigh * 2, armWidth);  // アーム3

        //6軸の先端の座標系
        float z_x = Mathf.Abs(toolOffsetY) <= armWidth / 2 ? armWidth : armWidth / 2 + Mathf.Abs(toolOffsetY);   //x方向長さ
        float z_z = 1f;         //z方向長さ
        float z_y = Mathf.Abs(toolOffsetX) <= armWidth / 2 ? armWidth : armWidth / 2 + Mathf.Abs(toolOffsetX);   //y方向長さ
        
        // A zero Z offset still gets a 0.001 thickness. When both X and Y offsets are zero, the XY
        // bar gets zero X and Z scale.
        toolZ.localScale = toolOffsetZ == 0 ? new Vector3(armWidth, 0.001f, armWidth) : new Vector3(armWidth, toolOffsetZ, armWidth);
        toolXY.localScale = toolOffsetX == 0 && toolOffsetY == 0 ? new Vector3(0f, z_z, 0f) : new Vector3(z_y, z_z, z_x);

        //第一関節方向ポインタ
        point.localScale = new Vector3(2f, 0f, 2f);

        //第一関節方向オフセット
        armDirOfs.localScale = new Vector3(sixCotoolOffset * 1.5f, 0.5f, armDirOffset1);

        //伸縮オフセットライン
        extendOfs.localScale = new Vector3(armWidth, 0.5f, extendOfs1);

        //各要素の位置合わせ
        bas.position = new Vector3(0, bas.localScale.y / 2, 0);     //基部位置
        // Ax1 sits at baseHeight - 19.375, the same as the base's Y scale, while Ax2 sits at
        // baseHeight. For 400 those are 380.625 and 400.
        ax1.position = new Vector3(0, baseHeight - (sixCotoolOffset + coneHigh) / 2, 0);    //関節1位置
        ax2.position = new Vector3(0, baseHeight, 0);   //関節2位置
        // Each marker starts half its offset on the negative side of its joint in X. Being the
        // joint's child, it moves with the joint's later shift and ends halfway between the axis
        // and the joint: ax2Offset 50 puts Ax2 at x 50 and its marker at 25.
        ax2.GetChild(0).position = new Vector3(ax2.position.x - ax2Offset / 2, ax2.position.y, ax2.position.z);   //関節2基部位置
        ax3.position = new Vector3(0, ax2.position.y + link1.localScale.y, 0);  //関節3位置
        ax3.GetChild(0).position = new Vector3(ax3.position.x - ax3Offset / 2, ax3.position.y, ax3.position.z);    //関節3基部位置
        ax4.position = new Vector3(0, ax3.position.y + link2.localScale.y, 0);  //関節4位置
        ax4.GetChild(0).position = new Vector3(ax4.position.x - ax4Offset / 2, ax4.position.y, ax4.position.z);    //関節4基部位置
        // Ax5 is set back on Z by extendOfs1, the same span the extend line covers from z 0 to
        // -extendOfs1.
        ax5.position = new Vector3(0, ax4.position.y + link3.localScale.y + coneHigh, -extendOfs1);     //関節5位置
        // Ax6 only supplies the reference position for the tool parts below.
        ax6.position = new Vector3(0, ax5.position.y, ax5.position.z);  //関節6位置
        link1.position = new Vector3(0, ax2.position.y + link1.localScale.y / 2, 0);    //アーム1位置
        link2.position = new Vector3(0, ax3.position.y + link2.localScale.y / 2, 0);    //アーム2位置
        link3.position = new Vector3(0, ax4.position.y + link3.localScale.y / 2, 0);    //アーム3位置

        //6軸の先端の位置
        float value = Mathf.Abs(toolOffsetY) <= armWidth / 2 ? 0f : -(toolXY.localScale.z - armWidth) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2;
        float offset = Mathf.Abs(toolOffsetX) <= armWidth / 2 ? 0f : (toolXY.localScale.x - armWidth) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2;
        toolZ.position = new Vector3(ax6.position.x, ax6.position.y + toolOffsetZ / 2 + coneHigh, ax6.position.z);
        toolXY.position = new Vector3(offset, ax6.position.y + toolOffsetZ - z_z / 2 + coneHigh, ax6.position.z + value);

        //6軸の先端座標系
        float z_ofsy = toolOffsetY == 0 ? 0f : -toolOffsetY;
        float z_ofsx = toolOffsetX == 0 ? 0f : toolOffsetX;
        // The pointer lands at x = toolOffsetX and z = -toolOffsetY - extendOfs1, on top of the XY
        // bar.
        point.position = new Vector3(z_ofsx, toolXY.position.y + toolXY.localScale.y / 2, z_ofsy - extendOfs1);

        //第一関節方向オフセット
        armDirOfs.position = new(0f, ax1.position.y + coneHigh, armDirOfs.localScale.z / 2);

        //伸縮オフセットライン
        extendOfs.position = new(0f, ax5.position.y - coneHigh, -extendOfs.localScale.z / 2);

        //各要素の親子関係における子供
        point.SetParent(toolZ);
        // SetParent keeps world poses by default, so the positions computed above survive the
        // nesting.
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

        //各要素の親子関係補正
        ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset1);    //関節2位置
        ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);    //関節3位置
        ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);    //関節4位置

    }      /* end of function CreateRobot */


    /**
    * @fn	Initialize
    * @brief	ロボットを生成する前の初期化処理
    **/
    private void Initialize()
    {
        // 各要素を自身の子オブジェクトに戻す
        ax1.SetParent(transform);
        // Returning every part to this object undoes the previous build's nesting, so each part
        // can be placed on its own again.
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
        // 各要素の回転角を0に
        ax1.transform.rotation = Quaternion.identity;
        // World rotations are zeroed after reparenting, so joint angles set elsewhere do not tilt
        // the next layout.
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
    }      /* end of function Initialize */
}       /* end of class CreateArmRobot20 */
