/*
 * Builds a four-axis arm model from RobotSelector dimensions by scaling and placing named child
 * transforms, then chaining them into a hierarchy. Awake caches the pieces, hooks CreateRobot to
 * the ReqRonotInfoUpdate event and builds once, so each raised event rebuilds the model from
 * current values. Each build first moves every piece back under the root with no rotation, then
 * sets sizes and world positions, and only then re-parents them so that moving or turning a parent
 * carries its children.
 */
using UnityEngine;

public class CreateScalar3 : MonoBehaviour
{
    public RobotSelector robotSelector;

    private float baseHeight;
    private float baseOffset;
    private float link1Length;
    private float link2Length;
    private float link3Length;
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;
    private Transform ax1, ax2, ax3, ax4, bas, link1, link2, link3, toolZ, tool, point;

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
        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        float armWidth = 30f;
        float jointHeight = 10f;

        //Jointの大きさの設定
        float prjHeight = jointHeight + 1f;
        // Joint markers are one unit larger than the arm each way: 31 wide and 11 tall, and half
        // of that height, 5.5, becomes the y scale.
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
        // The vertical link is shortened by two marker heights, so a link3Length of 150 gives a y
        // scale of 150 - 22 = 128.
        link3.localScale = new Vector3(armWidth, link3Length - (prjHeight * 2), armWidth);
        
        //ツールの大きさを設定
        float toolX = Mathf.Abs(toolOffsetX) <= armWidth / 2 ? armWidth : (armWidth / 2) + Mathf.Abs(toolOffsetX);
        // A tool side stays at arm width while its offset is within 15, half the arm. Beyond that
        // it reaches from the arm's far edge to the offset, so an offset of 40 gives 15 + 40 = 55.
        float toolY = Mathf.Abs(toolOffsetY) <= armWidth / 2 ? armWidth : (armWidth / 2) + Mathf.Abs(toolOffsetY);
        // A zero Z offset gets a 0.001 height so the y scale is never zero; any other offset is
        // used as given.
        toolZ.localScale = toolZ.localScale = toolOffsetZ == 0 ? new Vector3(armWidth, 0.001f, armWidth) : new Vector3(armWidth, toolOffsetZ, armWidth);
        tool.localScale = new Vector3(toolX, 1f, toolY);
        
        point.localScale = new Vector3(2f, 0f, 2f);

        //位置情報を決める
        bas.position = new Vector3(0f, bas.localScale.y / 2, 0f);
        // These are world positions, valid because Initialize left every piece directly under the
        // root. Ax1 sits at baseHeight, and links 1 and 2 run along +Z at that height.
        ax1.position = new Vector3(0f, baseHeight, 0);
        ax2.position = new Vector3(0f, ax1.position.y, ax1.position.z + link1Length);
        ax2.GetChild(0).position = new Vector3(ax2.position.x, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0f, ax2.position.y, ax2.position.z + link2Length);
        ax4.position = new Vector3(0f, baseOffset + (prjHeight / 2), ax2.position.z + link2Length);

        link1.position = new Vector3(0f, ax1.position.y, ax1.position.z + link1.localScale.z / 2f);
        link2.position = new Vector3(0f, ax2.position.y, ax2.position.z + link2.localScale.z / 2f);
        link3.position = new Vector3(0f, (link3Length / 2) + baseOffset, ax3.position.z); //初期値

        // Past 15, the plate centre is pulled back toward the arm by half its width: offset 40
        // with width 55 gives 40 - 27.5 = 12.5, spanning -15 to 40 in scale units. The division
        // only supplies the offset's sign and runs only past 15.
        float toolXX = Mathf.Abs(toolOffsetX) <= armWidth / 2 ? link3.position.x : (link3.position.x + toolOffsetX) - tool.localScale.x / 2 * toolOffsetX / Mathf.Abs(toolOffsetX);
        float tempY = baseOffset - toolZ.localScale.y / 2;
        float toolYY = Mathf.Abs(toolOffsetY) <= armWidth / 2 ? link3.position.z : (link3.position.z + toolOffsetY) - tool.localScale.z / 2 * toolOffsetY / Mathf.Abs(toolOffsetY);
        
        toolZ.position = new Vector3(ax4.position.x, tempY, ax4.position.z);
        // This aligns the plate's bottom with toolZ's bottom. With baseOffset 50 and toolOffsetZ
        // 20, tempY is 40 and the plate centre is 40 + (-19) / 2 = 30.5. The point then lands at
        // 30, which equals baseOffset - toolOffsetZ.
        tool.position = new Vector3(toolXX, (tempY + ((-toolZ.localScale.y + tool.localScale.y) / 2)), toolYY);
        point.position = new Vector3(link3.position.x + toolOffsetX, tool.position.y - tool.localScale.y / 2, link3.position.z + toolOffsetY);

        //親子付をする
        point.SetParent(tool);
        // SetParent keeps world placement by default, so the layout above survives. Ax1 then
        // carries every piece except Base, and Link3 carries Ax4 and the tool, so moving Link3
        // moves the tool point.
        tool.SetParent(toolZ);
        toolZ.SetParent(ax4);
        ax4.SetParent(link3);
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
        toolZ.SetParent(this.transform);
        tool.SetParent(this.transform);
        point.SetParent(this.transform);

        // Scales act along each piece's own axes, so a piece left turned from an earlier pose
        // would be rebuilt skewed.
        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        tool.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
    }
}
