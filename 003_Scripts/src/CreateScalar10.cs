/*
 * Builds a model whose arm rides on a long rail, from dimensions read from robotSelector, by
 * scaling and placing named children and then linking them into a hierarchy. Awake caches the
 * twelve children, subscribes CreateRobot to ReqRonotInfoUpdate and builds once. Each build
 * flattens the parts under this object, sizes them, places them in world space with zero rotation,
 * and parents them last. The Z tool offset is fixed at zero here instead of being read from the
 * selector. In the resulting chain, ax3, all three links and the tool hang under ax1, while ax2
 * and the rail bas0 stay separate children of this object.
 */
using UnityEngine;

public class CreateScalar10 : MonoBehaviour
{
    /// <summary>
    /// Supplies the dimensions and the rebuild event; it must be assigned before Awake dereferences
    /// it.
    /// </summary>
    public RobotSelector robotSelector;

    // 0 : 인식된 로봇 높이
    private float baseHeight;

    // 0 : 인식된 로봇 각 길이 정보
    private float link1Length;
    private float link2Length;

    // 0 : 인식된 로봇 툴 옵셋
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
        // These are direct-child lookups by exact name; any missing name throws when .gameObject
        // is read.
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
        baseHeight = robotSelector.BaseHeight;

        link1Length = robotSelector.Link1Length;
        link2Length = robotSelector.Link2Length;

        toolOffsetX = robotSelector.ToolOffsetX;
        toolOffsetY = robotSelector.ToolOffsetY;
        // The tool Z offset is forced to zero, so every toolOffsetZ choice below takes its zero
        // case.
        toolOffsetZ = 0f;

        // 0-3-3 : 사이즈 적용
        float length = 30f;
        float holderHeight = 10f;

        float size = length + 1f;
        float sizeY = holderHeight + 1f;

        // This is the height of the ax2 collar: baseHeight + 0.1, capped at 2. baseHeight 0.5
        // gives 0.6, and baseHeight 50 gives 2.
        float holder2Height = baseHeight + 0.1f;
        holder2Height = holder2Height > 2 ? 2 : holder2Height;

        // The axis transforms are scaled directly: the discs are 31 across and 5.5 thick, and ax2
        // is 1.4 times wider, at 43.4.
        ax1.localScale = new Vector3 (size, sizeY / 2, size);
        ax2.localScale = new Vector3 (size * 1.4f, holder2Height, size * 1.4f);
        ax3.localScale = new Vector3 (size, sizeY / 2, size);
        ax4.localScale = new Vector3 (size, sizeY / 2, size);

        // bas0 is a slab 2000 long, 45 deep and baseHeight + 0.001 tall. Centred at x = 985, it
        // spans x = −15 to 1985, starting at the edge of the 30-wide arm footprint, and half its
        // height puts its bottom on y = 0.
        bas0.localScale = new Vector3(2000, baseHeight + 0.001f, length * 1.5f);
        bas1.localScale = new Vector3(length, 0.1f, length);

        link1.localScale = new Vector3(length, holderHeight, link1Length);
        link2.localScale = new Vector3(length, holderHeight, link2Length);
        link3.localScale = new Vector3(length, holderHeight, length);

        // Each plate extent is 30 while its offset stays within ±15, and 15 + |offset| beyond
        // that; toolOffsetY −25 gives 40. With the zero Z offset, toolZSize is 1.
        float toolXSize = Mathf.Abs(toolOffsetX) <= length/2f ? length : length/2f +  Mathf.Abs(toolOffsetX);
        float toolZSize = (Mathf.Abs(toolOffsetZ) == 0 ? 1 : Mathf.Abs(toolOffsetZ));
        float toolYSize = Mathf.Abs(toolOffsetY) <= length/2f ? length : length/2f +  Mathf.Abs(toolOffsetY);

        toolXY.localScale = new Vector3(toolXSize, 1, toolYSize);
        toolZ.localScale = new Vector3(length, toolZSize, length);
        point.localScale = new Vector3(2, 0f, 2);

        // 0-3-4 : 위치 배정
        bas0.position = new Vector3(985, bas0.localScale.y / 2, 0);
        // bas1 is a 30 × 30 plate, 0.1 thick, raised to holderHeight 10.
        bas1.position = new Vector3(0, holderHeight, 0);

        // ax1's centre is at 10 + 5.5 = 15.5. ax2 sits on bas0's top, at the rail height plus its
        // own collar height.
        ax1.position = new Vector3(0, holderHeight + ax1.localScale.y, 0);
        ax2.position = new Vector3(0, bas0.localScale.y + ax2.localScale.y, 0);
        // The arm joints sit at height baseHeight + 5: ax3 over the origin, and ax4 link1Length
        // further along z.
        ax3.position = new Vector3(0, holderHeight / 2 + baseHeight, 0);
        ax4.position = new Vector3(0, ax3.position.y, ax3.position.z + link1Length);

        link1.position = new Vector3(0, ax3.position.y, ax3.position.z + link1.localScale.z / 2);
        link2.position = new Vector3(0, ax4.position.y, ax4.position.z + link2.localScale.z / 2);
        // link3 is a 30 × 10 × 30 block at the far end of link2, level with ax4; the tool hangs
        // from it.
        link3.position = new Vector3(0, ax4.position.y, ax4.position.z + link2Length);

        // The X and Y plate centres move toward the offset side, so the plate runs from link3's
        // edge to the tip; an offset of 40 with width 55 gives a centre 12.5 from link3. The
        // division only happens when the offset is outside ±15.
        float toolPosX = Mathf.Abs(toolOffsetX) <= length/2f ? link3.position.x : link3.position.x + toolOffsetX - (toolXY.localScale.x / 2) * (toolOffsetX / Mathf.Abs(toolOffsetX));
        // With the zero Z offset, the plate centre is baseHeight + 0.5, half the 1-unit toolZSize
        // above baseHeight.
        float toolPosY = Mathf.Abs(toolOffsetZ) == 0 ? baseHeight + toolZSize / 2 : baseHeight - toolOffsetZ + (toolXY.localScale.y / 2) * (toolOffsetZ / Mathf.Abs(toolOffsetZ));
        float toolPosZ = Mathf.Abs(toolOffsetY) <= length / 2f ? link3.position.z : link3.position.z + toolOffsetY - (toolXY.localScale.z / 2) * (toolOffsetY / Mathf.Abs(toolOffsetY));

        toolXY.position = new Vector3(toolPosX, toolPosY, toolPosZ);

        // A nonzero offset would move toolZ half its height in the offset's direction; at zero,
        // toolZ shares the plate's height.
        float toolPosYOffset = toolOffsetZ != 0 ? toolPosY + (toolZSize / 2) * (toolOffsetZ / Mathf.Abs(toolOffsetZ)) : toolPosY;

        toolZ.position = new Vector3(link3.position.x, toolPosYOffset, link3.position.z);
        // The tip point is link3 plus the X and Y offsets, at baseHeight lowered by toolOffsetZ.
        point.position = new Vector3 (link3.position.x + toolOffsetX, baseHeight - toolOffsetZ, link3.position.z + toolOffsetY);

        // 0-3-5 : 부모화
        point.SetParent(toolXY);
        // Parenting after placement keeps the world layout. The tool goes under link3, and link3
        // under ax4. ax4 and link1 turn with ax3, link2 turns with ax4, and ax3 plus bas1 follow
        // ax1.
        toolXY.SetParent(toolZ);
        toolZ.SetParent(link3);

        link3.SetParent(ax4);

        ax4.SetParent(ax3);
        link2.SetParent(ax4);

        link1.SetParent(ax3);
        bas1.SetParent(ax1);

        ax3.SetParent(ax1);
    }

    // 0-4 : 로봇 재 생성 시 초기화
    private void Initialize()
    {
        // Flattens and un-rotates the parts before a rebuild. ax1, ax3 and ax4 carry scales, so
        // parts left under them would get distorted local scales, and the world positions assume
        // zero rotation.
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
