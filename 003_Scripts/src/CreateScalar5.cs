/*
 * Builds an arm model with three horizontal links and an upright fourth link from RobotSelector
 * values, by scaling and placing named child transforms and then chaining them. Awake caches the
 * pieces, hooks CreateRobot to ReqRonotInfoUpdate and builds once, so each raised event rebuilds
 * the model. Each build resets parents and rotations, sets sizes and world positions, then
 * re-parents so that Ax1 carries the arm and Ax4 carries the upright link and tool.
 */
using UnityEngine;

public class CreateScalar5 : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseHeight;
    private float baseOffset;
    private float link1Length;
    private float link2Length;
    private float link3Length;
    private float link4Length;
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;
    private Transform ax1, ax2, ax3, ax4, bas, link1, link2, link3, link4, toolZ, tool, point;

    void Awake()
    {
        ax1 = transform.Find("Ax1").gameObject.transform;
        ax2 = transform.Find("Ax2").gameObject.transform;
        ax3 = transform.Find("Ax3").gameObject.transform;
        ax4 = transform.Find("Ax4").gameObject.transform;
        bas = transform.Find("Base").gameObject.transform;
        link1 = transform.Find("Link1").gameObject.transform;
        link2 = transform.Find("Link2").gameObject.transform;
        link3 = transform.Find("Link3").gameObject.transform;
        link4 = transform.Find("Link4").gameObject.transform;

        toolZ = transform.Find("ToolZ").gameObject.transform;
        tool = transform.Find("Tool").gameObject.transform;
        point = transform.Find("Point").gameObject.transform;

        robotSelector.ReqRonotInfoUpdate += CreateRobot;

        CreateRobot();
    }

    private void CreateRobot()
    {
        Initialize();

        baseHeight = robotSelector.BaseHeight;
        baseOffset = robotSelector.BaseOffset;
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;
        // The upright link's length is taken from the selector's Stroke4 value.
        link4Length = robotSelector.Stroke4;
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        float armWidth = 30f;
        float jointHeight = 10f;

        //Jointの大きさの設定
        float prjHeight = jointHeight + 1f;
        float prjXZ = armWidth + 1f;
        ax1.GetChild(0).localScale = new Vector3(prjXZ, prjHeight / 2, prjXZ);
        ax2.GetChild(0).localScale = new Vector3(prjXZ, prjHeight / 2, prjXZ);
        ax3.GetChild(0).localScale = new Vector3(prjXZ, prjHeight / 2, prjXZ);
        ax4.GetChild(0).localScale = new Vector3(prjXZ, prjHeight / 2, prjXZ);

        //Baseの大きさの設定
        bas.localScale = new Vector3(armWidth * 1.5f, baseHeight, armWidth * 1.5f);

        //Linkの大きさ、位置情報を設定
        link1.localScale = new Vector3(armWidth, jointHeight, link1Length);
        link2.localScale = new Vector3(armWidth, jointHeight, link2Length);
        link3.localScale = new Vector3(armWidth, jointHeight, link3Length);
        // Link4 is the only upright piece, so its length goes on y while the other links use z.
        link4.localScale = new Vector3(armWidth, link4Length, armWidth);
        
        //ツールの大きさを設定
        float toolX = Mathf.Abs(toolOffsetX) <= armWidth / 2 ? armWidth : (armWidth / 2) + Mathf.Abs(toolOffsetX);
        // A tool side stays at arm width up to an offset of 15. Past that it runs from the arm's
        // far edge to the offset, so -40 gives 55.
        float toolY = Mathf.Abs(toolOffsetY) <= armWidth / 2 ? armWidth : (armWidth / 2) + Mathf.Abs(toolOffsetY);
        // A zero Z offset gets a 0.001 height so the y scale is never zero.
        toolZ.localScale = toolZ.localScale = toolOffsetZ == 0 ? new Vector3(armWidth, 0.001f, armWidth) : new Vector3(armWidth, toolOffsetZ, armWidth);
        tool.localScale = new Vector3(toolX, 1f, toolY);
        
        point.localScale = new Vector3(2f, 0f, 2f);

        //位置情報を決める
        bas.position = new Vector3(0f, bas.localScale.y / 2, 0f);
        // These are world positions, valid because Initialize left every piece under the root.
        // With links of 100, 80 and 60, Ax2, Ax3 and Ax4 land at z 100, 180 and 240.
        ax1.position = new Vector3(0f, baseHeight + (prjHeight / 2), 0);
        ax2.position = new Vector3(0f, ax1.position.y, ax1.position.z + link1Length);
        ax2.GetChild(0).position = new Vector3(ax2.position.x, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0f, ax2.position.y, ax2.position.z + link2Length);
        ax4.position = new Vector3(0f, ax3.position.y, ax3.position.z + link3Length);

        link1.position = new Vector3(0f, ax1.position.y, ax1.position.z + link1.localScale.z / 2f);
        link2.position = new Vector3(0f, ax2.position.y, ax2.position.z + link2.localScale.z / 2f);
        link3.position = new Vector3(0f, ax3.position.y, ax3.position.z + link3.localScale.z / 2f);
        // Placing Link4's centre at half its length above baseOffset puts it between baseOffset
        // and baseOffset + link4Length in scale units, directly under Ax4.
        link4.position = new Vector3(0f, (link4Length / 2) + baseOffset, ax4.position.z); //初期値

        // Past 15, the plate centre is pulled back toward the arm by half its width: offset -40
        // with width 55 gives -40 + 27.5 = -12.5, spanning -40 to 15. The sign division runs only
        // past 15.
        float toolXX = Mathf.Abs(toolOffsetX) <= armWidth / 2 ? link4.position.x : (link4.position.x + toolOffsetX) - tool.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);
        float toolYY = baseOffset - toolZ.localScale.y / 2;
        float toolZZ = Mathf.Abs(toolOffsetY) <= armWidth / 2 ? link4.position.z : (link4.position.z + toolOffsetY) - tool.localScale.z / 2 * toolOffsetY/ Mathf.Abs(toolOffsetY);
        
        toolZ.position = new Vector3(ax4.position.x, toolYY, ax4.position.z);
        // This aligns the plate's bottom with toolZ's bottom. With baseOffset 30 and toolOffsetZ
        // 10, toolYY is 25 and the plate centre is 25 + (-9) / 2 = 20.5. The point lands at 20,
        // which equals baseOffset - toolOffsetZ.
        tool.position = new Vector3(toolXX, (toolYY + ((-toolZ.localScale.y + tool.localScale.y) / 2)), toolZZ);
        point.position = new Vector3(link4.position.x + toolOffsetX, tool.position.y - tool.localScale.y / 2, link4.position.z + toolOffsetY);

        //親子付をする
        point.SetParent(tool);
        // SetParent keeps world placement by default. Link4 is a child of Ax4 and toolZ is a child
        // of Link4, so moving Link4 moves the tool and point, while Base stays under the root.
        tool.SetParent(toolZ);
        toolZ.SetParent(link4);
        link4.SetParent(ax4);
        ax4.SetParent(ax3);
        link3.SetParent(ax3);
        ax3.SetParent(ax2);
        link2.SetParent(ax2);
        ax2.SetParent(ax1);
        link1.SetParent(ax1);
    }

    //親子付を外し、回転角度を外で設定したものにする
    private void Initialize()
    {
        // This runs before every build so that CreateRobot's world placement is not composed with
        // the old hierarchy or with joint motion applied to it.
        ax1.SetParent(this.transform);
        ax2.SetParent(this.transform);
        ax3.SetParent(this.transform);
        ax4.SetParent(this.transform);
        bas.SetParent(this.transform);
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        link3.SetParent(this.transform);
        link4.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        tool.SetParent(this.transform);
        point.SetParent(this.transform);

        // Scales act along each piece's own axes, so a piece left turned would be rebuilt skewed.
        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        link4.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        tool.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
    }
}
