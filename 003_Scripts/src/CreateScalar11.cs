/*
 * Builds a rail-mounted arm with an upright link3 from robotSelector's dimensions, including
 * baseOffset and a tool Z offset. Awake caches twelve named children, subscribes CreateRobot to
 * ReqRonotInfoUpdate and builds once. Each build flattens and un-rotates the parts, sets their
 * scales, places them in world space, then parents them. The tool goes under link3 and link3 under
 * ax4; ax4 and link2 go under ax3; ax3 and link1 go under ax2; and bas1 goes under ax1. ax1, ax2
 * and bas0 remain direct children of this object.
 */
using UnityEngine;

public class CreateScalar11 : MonoBehaviour
{
    /// <summary>
    /// Supplies the dimensions and the rebuild event; it must be assigned before Awake.
    /// </summary>
    public RobotSelector robotSelector;

    // 0 : 인식된 로봇 크기 정보
    private float baseOffset;
    private float baseHeight;

    private float link1Length;
    private float link2Length;
    private float link3Length;

    private float toolOffsetX;
    private float toolOffsetY;
    private float toolOffsetZ;

    // 0 : Gameobject find
    private Transform ax1;
    private Transform ax2;
    private Transform ax3;
    private Transform ax4;

    private Transform bas0;
    private Transform bas1;

    private Transform link1;
    private Transform link2;
    private Transform link3;

    private Transform toolXY;
    private Transform toolZ;

    private Transform point;

    // 0 : 로봇 생성
    void Awake()
    {
        // 0-1 : 사용할 객체들 캐싱
        ax1 = this.transform.Find("Ax1").gameObject.transform;
        // Exact-name, direct-child lookups; a missing child throws on .gameObject.
        ax2 = this.transform.Find("Ax2").gameObject.transform;
        ax3 = this.transform.Find("Ax3").gameObject.transform;
        ax4 = this.transform.Find("Ax4").gameObject.transform;

        bas0 = this.transform.Find("Base0").gameObject.transform;
        bas1 = this.transform.Find("Base1").gameObject.transform;

        link1 = this.transform.Find("Link1").gameObject.transform;
        link2 = this.transform.Find("Link2").gameObject.transform;
        link3 = this.transform.Find("Link3").gameObject.transform;

        toolXY = this.transform.Find("ToolXY").gameObject.transform;
        toolZ = this.transform.Find("ToolZ").gameObject.transform;
        point = this.transform.Find("Point").gameObject.transform;

        // 0-2 : 이벤트 리스너 등록
        robotSelector.ReqRonotInfoUpdate += CreateRobot;
        CreateRobot();
    }

    // 0-3 : 로봇 생성 실제 로직
    private void CreateRobot()
    {
        // 0-3-1 : 생성 전 초기화
        Initialize();

        // 0-3-2 : 로봇 정보 받아와서 갱신
        baseOffset = robotSelector.BaseOffset;
        baseHeight = robotSelector.BaseHeight;

        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;
        link3Length = robotSelector.Link3Length;

        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        toolOffsetZ = robotSelector.ToolOffsetZ;

        // 0-3-3 : 사이즈 적용
        float length = 30f;
        float holderHeight = 10f;

        float size = length + 1f;
        float sizeY = holderHeight + 1f;

        // This is the collar height for ax1: baseHeight + 0.1, capped at 2.
        float holder2Height = baseHeight + 0.1f;
        holder2Height = holder2Height > 2 ? 2 : holder2Height;

        // ax1 is the wide collar, 43.4 across; ax2 to ax4 are discs 31 across and 5.5 thick.
        ax1.localScale = new Vector3(size * 1.4f, holder2Height, size * 1.4f);
        ax2.localScale = new Vector3(size, sizeY / 2, size);
        ax3.localScale = new Vector3(size, sizeY / 2, size);
        ax4.localScale = new Vector3(size, sizeY / 2, size);
        
        // The rail height subtracts the collar, so rail plus collar reach baseHeight + 0.001;
        // baseHeight 50 gives 48.001. Centred at x = 985, the 2000-long rail spans x = −15 to 1985
        // with its bottom on y = 0.
        bas0.localScale = new Vector3(2000, baseHeight + 0.001f - ax1.localScale.y, length * 1.5f);
        bas1.localScale = new Vector3(length, 0.1f, length);

        link1.localScale = new Vector3(length, holderHeight, link1Length);
        link2.localScale = new Vector3(length, holderHeight, link2Length);
        link3.localScale = new Vector3(length, link3Length, length);

        // The plate extents follow one rule per axis: 30 inside ±15, otherwise 15 + |offset|.
        // toolZSize is |toolOffsetZ|, or 1 when the offset is zero.
        float toolXSize = Mathf.Abs(toolOffsetX) <= length/2f ? length : length/2f + Mathf.Abs(toolOffsetX);
        float toolZSize = (Mathf.Abs(toolOffsetZ) == 0 ? 1 : Mathf.Abs(toolOffsetZ));
        float toolYSize = Mathf.Abs(toolOffsetY) <= length/2f ? length : length/2f + Mathf.Abs(toolOffsetY);

        toolXY.localScale = new Vector3(toolXSize, 1, toolYSize);
        toolZ.localScale = new Vector3(length, toolZSize, length);
        point.localScale = new Vector3(2, 0f, 2);

        // 0-3-4 : 위치 배정
        bas0.position = new Vector3(985, bas0.localScale.y / 2, 0);
        bas1.position = new Vector3(0, holderHeight, 0);

        // ax1's centre sits at the rail's top, at y equal to the rail height (48.001 in the
        // example above).
        ax1.position = new Vector3(0, bas0.localScale.y, 0);
        // ax2 is at baseHeight + 5.5 over the origin; ax3 is at baseHeight + 5 and z =
        // link1Length; ax4 is a further link2Length along z.
        ax2.position = new Vector3(0, baseHeight + ax2.localScale.y, 0);
        ax3.position = new Vector3(0, holderHeight / 2 + baseHeight, link1Length);
        ax4.position = new Vector3(0, ax3.position.y, ax3.position.z + link2Length);

        // link1 is centred midway between ax2 (at z = 0) and ax3, and link2 midway between ax3 and
        // ax4.
        link1.position = new Vector3(0, holderHeight / 2 + baseHeight, ax2.position.z + link1.localScale.z / 2);
        link2.position = new Vector3(0, ax3.position.y, ax3.position.z + link2.localScale.z / 2);
        // link3 is upright, with its length on y and its bottom at baseOffset, above ax4.
        link3.position = new Vector3(0, link3Length / 2 + baseOffset, ax4.position.z);

        // The X and Z centres move so the plate runs from link3's edge to the offset tip; an
        // offset of 40 with width 55 puts the centre 12.5 from link3.
        float toolPosX = Mathf.Abs(toolOffsetX) <= length/2f ? link3.position.x : link3.position.x + toolOffsetX - (toolXY.localScale.x / 2) * (toolOffsetX / Mathf.Abs(toolOffsetX));
        // A positive toolOffsetZ points down. With 20, the 1-thick plate's centre is baseOffset −
        // 19.5, so its bottom is at baseOffset − 20; with zero, the centre is baseOffset + 0.5.
        float toolPosY = Mathf.Abs(toolOffsetZ) == 0 ? baseOffset + toolZSize / 2 : baseOffset - toolOffsetZ + (toolXY.localScale.y / 2) * (toolOffsetZ / Mathf.Abs(toolOffsetZ));
        float toolPosZ = Mathf.Abs(toolOffsetY) <= length / 2f ? link3.position.z : link3.position.z + toolOffsetY - (toolXY.localScale.z / 2) * (toolOffsetY / Mathf.Abs(toolOffsetY));

        toolXY.position = new Vector3(toolPosX, toolPosY, toolPosZ);

        // toolZ's centre moves half its height in the offset's sign direction. With 20 it is
        // baseOffset − 9.5, so toolZ spans baseOffset − 19.5 to baseOffset + 0.5. At zero it
        // shares the plate's centre.
        float toolPosYOffset = toolOffsetZ != 0 ? toolPosY + (toolZSize / 2) * (toolOffsetZ / Mathf.Abs(toolOffsetZ)) : toolPosY;

        toolZ.position = new Vector3(link3.position.x, toolPosYOffset, link3.position.z);
        // The tip point is link3 plus the X and Y offsets, at height baseOffset − toolOffsetZ,
        // which is the plate's underside in the positive case.
        point.position = new Vector3 (link3.position.x + toolOffsetX, baseOffset - toolOffsetZ, link3.position.z + toolOffsetY);

        // 0-3-5 : 부모화
        point.SetParent(toolXY);
        // Parenting last keeps the world layout. Rotating ax2 then swings link1, ax3 and
        // everything beyond; rotating ax3 swings link2, ax4 and the tool.
        toolXY.SetParent(toolZ);
        toolZ.SetParent(link3);

        link3.SetParent(ax4);

        ax4.SetParent(ax3);
        link2.SetParent(ax3);

        link1.SetParent(ax2);
        bas1.SetParent(ax1);

        ax3.SetParent(ax2);
    }

    // 0-4 : 로봇 재 생성 시 초기화
    private void Initialize()
    {
        // Flattens and un-rotates before a rebuild. ax1 to ax4 are scaled and would skew the local
        // scales of parts still nested under them, and the world positions assume zero rotation.
        ax1.SetParent(this.transform);
        ax2.SetParent(this.transform);
        ax3.SetParent(this.transform);
        ax4.SetParent(this.transform);
        bas0.SetParent(this.transform);
        bas1.SetParent(this.transform);
        link1.SetParent(this.transform);
        link2.SetParent(this.transform);
        link3.SetParent(this.transform);
        toolXY.SetParent(this.transform);
        toolZ.SetParent(this.transform);
        point.SetParent(this.transform);

        ax1.transform.rotation = Quaternion.identity;
        ax2.transform.rotation = Quaternion.identity;
        ax3.transform.rotation = Quaternion.identity;
        ax4.transform.rotation = Quaternion.identity;
        bas0.transform.rotation = Quaternion.identity;
        bas1.transform.rotation = Quaternion.identity;
        link1.transform.rotation = Quaternion.identity;
        link2.transform.rotation = Quaternion.identity;
        link3.transform.rotation = Quaternion.identity;
        toolXY.transform.rotation = Quaternion.identity;
        toolZ.transform.rotation = Quaternion.identity;
        point.transform.rotation = Quaternion.identity;
    }
}
