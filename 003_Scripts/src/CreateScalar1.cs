/*
 * Builds a model of an arm from the dimensions held by robotSelector, by scaling named child
 * transforms, placing them in world space and then chaining them into a parent hierarchy. Awake
 * caches the children, subscribes CreateRobot to the selector's ReqRonotInfoUpdate event and
 * builds once. Each build first flattens the parts back under this object with zero rotation, then
 * sets every scale, then every world position for an unrotated pose, and parents the parts only at
 * the end. After a build, rotating ax1 carries both links and the tool, while the base stays a
 * direct child of this object.
 */
using UnityEngine;

public class CreateScalar1 : MonoBehaviour
{
    /// <summary>
    /// Supplies every dimension and the rebuild event; Awake dereferences it, so it must be
    /// assigned before Awake runs.
    /// </summary>
    public RobotSelector robotSelector;

    // 0 : 인식된 로봇 높이
    private float baseHeight;

    // 0 : 인식된 로봇 옵셋
    private float baseOffset;

    // 0 : 인식된 로봇 길이 정보
    private float link1Length;
    private float link2Length;
    private float link3Length;

    // 0 : 인식된 로봇 툴 옵셋
    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;

    // 0 : Gameobject find
    private Transform ax1;
    private Transform ax2;
    private Transform ax3;

    private Transform bas;

    private Transform link1;
    private Transform link2;
    private Transform link3;

    private Transform toolZ;
    private Transform tool;
    
    private Transform point;

    // 0 : 로봇 생성
    void Awake()
    {
        // 0-1 : 사용할 객체들 캐싱
        ax1 = this.transform.Find("Ax1").gameObject.transform;
        // Transform.Find searches only direct children, by exact name; a missing child throws when
        // .gameObject is read, so all ten names must exist before Awake.
        ax2 = this.transform.Find("Ax2").gameObject.transform;
        ax3 = this.transform.Find("Ax3").gameObject.transform;
        bas = this.transform.Find("Base").gameObject.transform;
        link1 = this.transform.Find("Link1").gameObject.transform;
        link2 = this.transform.Find("Link2").gameObject.transform;
        link3 = this.transform.Find("Link3").gameObject.transform;
        toolZ = this.transform.Find("ToolZ").gameObject.transform;
        tool = this.transform.Find("Tool").gameObject.transform;
        point = this.transform.Find("Point").gameObject.transform;

        // 0-2 : 이벤트 리스너 등록
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        // Builds once immediately; the subscription just made re-runs this same build each time
        // the selector raises ReqRonotInfoUpdate.
        CreateRobot();
    }

    // 0-3 : 로봇 생성 실제 로직
    private void CreateRobot()
    {
        // 0-3-1 : 생성 전 초기화
        Initialize();

        // 0-3-2 : 로봇 정보 받아와서 갱신
        baseHeight = robotSelector.BaseHeight;
        baseOffset = robotSelector.BaseOffset;
        
        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;

        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        // 0-3-3 : 사이즈 적용
        float length = 30f;
        float holderHeight = 10f;

        // With length 30 and holderHeight 10, size is 31 and sizeY is 11, so each axis disc is 31
        // across and 5.5 thick.
        float size = length + 1f;
        float sizeY = holderHeight + 1f;

        // Only the first child of each axis is scaled, so parts parented under the axis later are
        // not stretched by this size.
        ax1.GetChild(0).localScale = new Vector3 (size, sizeY/2, size);
        ax2.GetChild(0).localScale = new Vector3 (size, sizeY/2, size);
        ax3.GetChild(0).localScale = new Vector3(size, sizeY / 2, size);

        // The base is 45 by 45 in plan and baseHeight tall.
        bas.localScale = new Vector3(length * 1.5f, baseHeight, length * 1.5f);

        link1.localScale = new Vector3(length, holderHeight, link1Length);
        link2.localScale = new Vector3(length, holderHeight, link2Length);
        // Link3 stands upright with its length on y, while link1 and link2 lie along z.
        link3.localScale = new Vector3(length, link3Length, length);

        // The plate is 30 wide while the X offset stays within half the link width (±15), and 15 +
        // |offset| beyond that, so it reaches from link3's edge to the offset point; toolOffsetX
        // 40 gives 55. The Y offset sets the plate's z extent the same way.
        float toolXSize = Mathf.Abs(toolOffsetX) <= length/2f ? length : length/2f + Mathf.Abs(toolOffsetX);
        float toolZSize = Mathf.Abs(toolOffsetY) <= length/2f ? length : length/2f + Mathf.Abs(toolOffsetY);

        // A zero Z offset gets a 0.001 height instead of zero, so toolZ keeps a thin, non-flat
        // scale; otherwise its height equals toolOffsetZ.
        toolZ.localScale = toolZ.localScale = toolOffsetZ == 0 ? new Vector3(length, 0.001f, length) : new Vector3(length, toolOffsetZ, length);
        tool.localScale = new Vector3(toolXSize, 1, toolZSize);
        point.localScale = new Vector3(2, 0f, 2);

        // 0-3-4 : 위치 배정
        bas.position = new Vector3(0, bas.localScale.y / 2, 0);

        // The base, centred at half its height, spans y = 0 to baseHeight, so ax1 sits on its top.
        // ax2 and ax3 follow along +z at link1Length and link1Length + link2Length.
        ax1.position = new Vector3(0, baseHeight, 0);
        ax2.position = new Vector3(0, ax1.position.y, ax1.position.z + link1Length);
        // Moves ax2's disc onto the ax2 pivot.
        ax2.GetChild(0).position = new Vector3(ax2.position.x, ax2.position.y, ax2.position.z);
        ax3.position = new Vector3(0, ax2.position.y, ax2.position.z + link2Length);

        // Each lying link is centred halfway between its two joints; link1Length 200 puts link1's
        // centre at z = 100.
        link1.position = new Vector3(0, ax1.position.y, ax1.position.z + link1.localScale.z / 2);
        link2.position = new Vector3(0, ax2.position.y, ax2.position.z + link2.localScale.z / 2);
        // A centre at link3Length / 2 + baseOffset puts link3's bottom at height baseOffset,
        // directly over ax3.
        link3.position = new Vector3(0, link3Length / 2 + baseOffset, ax3.position.z);

        // Outside the ±15 band, the plate centre shifts by the offset minus half the plate width,
        // taking the offset's sign. toolOffsetX 40 gives 40 − 27.5 = 12.5, spanning −15 to +40
        // about link3, and −40 spans −40 to +15. Inside the band, where zero falls, the plate
        // stays centred and the division is skipped.
        float toolPosX = Mathf.Abs(toolOffsetX) <= length / 2f ?  link3.position.x : link3.position.x + toolOffsetX - (tool.localScale.x / 2) * (toolOffsetX / Mathf.Abs(toolOffsetX));
        // toolZ's centre is half its height below baseOffset, so its top meets link3's bottom.
        float toolPosY = baseOffset - (toolZ.localScale.y / 2);
        float toolPosZ = Mathf.Abs(toolOffsetY) <= length / 2f ? link3.position.z : link3.position.z + toolOffsetY - (tool.localScale.z / 2) * (toolOffsetY / Mathf.Abs(toolOffsetY));

        toolZ.position = new Vector3(link3.position.x, toolPosY, link3.position.z);
        // The 1-thick plate's centre comes to baseOffset − toolZ height + 0.5, which lines the
        // plate's bottom up with toolZ's bottom; with toolOffsetZ 20, both bottoms are at
        // baseOffset − 20.
        tool.position = new Vector3 (toolPosX, toolPosY + (-toolZ.localScale.y + tool.localScale.y) / 2, toolPosZ);
        // The point marks the tool tip: link3 shifted by the X and Y offsets, at the plate's
        // underside.
        point.position = new Vector3 (link3.position.x + toolOffsetX, tool.position.y - tool.localScale.y / 2, link3.position.z + toolOffsetY);

        // 0-3-5 : 부모화
        point.SetParent(tool);
        // Parenting comes after all world placement, and SetParent keeps world poses by default,
        // so the chain keeps the placed layout. The point goes under the tool, then toolZ, link3,
        // ax3, ax2 and ax1 in turn, with link2 on ax2 and link1 on ax1.
        tool.SetParent(toolZ);
        toolZ.SetParent(link3);

        link3.SetParent(ax3);

        ax3.SetParent(ax2);
        link2.SetParent(ax2);

        ax2.SetParent(ax1);
        link1.SetParent(ax1);
    }

    // 0-4 : 로봇 재 생성 시 초기화
    private void Initialize()
    {
        // Puts every part back under this object and clears any rotation left on it. The rebuild
        // needs this because its local scales would otherwise be relative to parents left from an
        // earlier build, and its world positions assume zero rotation.
        ax1.SetParent(this.transform);
        ax2.SetParent(this.transform);
        ax3.SetParent(this.transform);
        bas.SetParent(this.transform);
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        link3.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        tool.SetParent(this.transform);
        point.SetParent(this.transform);

        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        bas.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;     
        tool.transform.rotation = Quaternion.identity;     
        point.transform.rotation = Quaternion.identity;     
    }
}
