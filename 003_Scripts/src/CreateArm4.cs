/*
 * Builds an arm model from flat child objects, sized and placed from RobotSelector's parameters.
 * Awake finds the parts by name, subscribes CreateRobot to the selector's update event and builds
 * once. Each rebuild flattens the parts and clears their rotations, then sets scales and world
 * positions. It then parents the parts into an Ax1→Ax6 chain ending in the tool and point, and
 * last shifts Ax2–Ax4 by their offsets so that each shift carries everything below it.
 */
using UnityEngine;

public class CreateArm4 : MonoBehaviour {
	public RobotSelector robotSelector;
	const float linkSize = 30.0f;
	const float axSize = 31.0f;
	const float ax1Height = 7.75f;
	private float baseHeight, link1Length, link2Length, link3Length, armDirOffset1, armDirOffset3, ax2Offset, ax3Offset, ax4Offset, toolOffsetX, toolOffsetY, toolOffsetZ;
	Transform ax1, ax2, ax3, ax4, ax5, ax6, bas, link1, link2, link3, armDirOfs, armDirOfs3, tool, point;
	
	void Awake() {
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
		armDirOfs = transform.Find("ArmDirOffset").gameObject.transform;
		armDirOfs3 = transform.Find("ArmDirOffset3").gameObject.transform;
		tool = transform.Find("Tool").gameObject.transform;
		point = transform.Find("Point").gameObject.transform;
		robotSelector.ReqRonotInfoUpdate += CreateRobot;
		CreateRobot();
	}


	private void CreateRobot() {
		Initialize();
		baseHeight = robotSelector.BaseHeight;
		link1Length = robotSelector.Link1Length;
		link2Length = robotSelector.Link2Length;
		link3Length = robotSelector.Link3Length;
		armDirOffset1 = robotSelector.ArmDirOffset1;
		// A zero offset becomes 0.001, so Ax5 still sits a little above Ax4.
		armDirOffset3 = robotSelector.ArmDirOffset3 == 0.0f ? 0.001f : robotSelector.ArmDirOffset3;
		ax2Offset = robotSelector.Ax2Offset;
		ax3Offset = robotSelector.Ax3Offset;
		ax4Offset = robotSelector.Ax4Offset;
		toolOffsetX = robotSelector.ToolOffsetX;
		toolOffsetY = robotSelector.ToolOffsetY;
		toolOffsetZ = robotSelector.ToolOffsetZ;

		ax1.GetChild(0).localScale = new Vector3(0.0f, 0.0f, 0.0f);
		// The Y scale grows with the joint's sideways offset, e.g. Ax2Offset = 40 gives (40 + 31)
		// / 2 = 35.5.
		ax2.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax2Offset) + axSize) / 2.0f, axSize);
		ax3.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax3Offset) + axSize) / 2.0f, axSize);
		ax4.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax4Offset) + axSize) / 2.0f, axSize);
		ax5.GetChild(0).localScale = new Vector3(axSize, 15.5f, axSize);
		bas.localScale = new Vector3(2000.0f, baseHeight - 15.5f, 45.0f);
		link1.localScale = new Vector3(linkSize, link1Length, linkSize);
		link2.localScale = new Vector3(linkSize, link2Length, linkSize);
		// Link3 is turned 90 degrees about X in Initialize, so this Y length runs along world Z,
		// from Ax5 out to Ax6 at z = link3Length + toolOffsetZ.
		link3.localScale = new Vector3(linkSize, link3Length + toolOffsetZ, linkSize);
		// Width is twice the Ax2 piece's Y scale, i.e. |ax2Offset| + 31, and depth equals
		// ArmDirOffset1, the Z shift Ax2 gets at the end.
		armDirOfs.localScale = new Vector3(ax2.GetChild(0).localScale.y * 2.0f, 0.5f, armDirOffset1);
		armDirOfs3.localScale = new Vector3(linkSize, armDirOffset3 + 15.0f, linkSize);
		// Up to 15 either way the tool plate keeps the link width of 30; beyond that it grows,
		// e.g. toolOffsetY = 40 gives 55.
		float scaleY = Mathf.Abs(toolOffsetY) <= 15.0f ? linkSize : 15.0f + Mathf.Abs(toolOffsetY);
		float scaleZ = 1.0f;
		float scaleX = Mathf.Abs(toolOffsetX) <= 15.0f ? linkSize : 15.0f + Mathf.Abs(toolOffsetX);
		tool.localScale = toolOffsetX == 0.0f && toolOffsetY == 0.0f ? new Vector3(0.0f, 0.0f, scaleZ) : new Vector3(scaleX, scaleY, scaleZ);
		point.localScale = new Vector3(2.0f, 0.0f, 2.0f);
		
		bas.position = new Vector3(985.0f, bas.localScale.y / 2.0f, 0.0f);

		ax1.position = new Vector3(0.0f, baseHeight - 19.375f, 0.0f);
		ax2.position = new Vector3(0.0f, baseHeight, 0.0f);
		// Each axis piece sits at −offset/2 from its joint until the final shift moves the joint
		// by +offset, which leaves the piece midway between the joint's unshifted and shifted X.
		ax2.GetChild(0).position = new Vector3(ax2.position.x - ax2Offset / 2.0f, ax2.position.y, ax2.position.z);
		ax3.position = new Vector3(0.0f, ax2.position.y + link1Length, 0.0f);
		ax3.GetChild(0).position = new Vector3(ax3.position.x - ax3Offset / 2.0f, ax3.position.y, ax3.position.z);
		ax4.position = new Vector3(0.0f, ax3.position.y + link2Length, 0.0f);
		ax4.GetChild(0).position = new Vector3(ax4.position.x - ax4Offset / 2.0f, ax4.position.y, ax4.position.z);
		ax5.position = new Vector3(0.0f, ax4.position.y + armDirOffset3, 0.0f);
		ax5.GetChild(0).position = new Vector3(ax5.position.x - ax4Offset / 2.0f, ax5.position.y, ax5.position.z);
		ax6.position = new Vector3(0.0f, ax5.position.y, link3Length + toolOffsetZ);

		link1.position = new Vector3(0.0f, ax2.position.y + link1.localScale.y / 2.0f, 0.0f);
		link2.position = new Vector3(0.0f, ax3.position.y + link2.localScale.y / 2.0f, 0.0f);
		// Ax2's piece is at −ax2Offset/2 here, so this X is +ax2Offset/2, and the Z centre at
		// armDirOffset1/2 makes the plate span from the origin to where Ax2 ends up.
		armDirOfs.position = new Vector3(-ax2.GetChild(0).position.x, bas.localScale.y, armDirOfs.localScale.z / 2.0f);
		armDirOfs3.position = new Vector3(ax4.position.x, ax4.position.y + armDirOfs3.localScale.y / 2.0f, ax4.position.z);
		link3.position = new Vector3(0.0f, ax5.position.y, (link3Length + toolOffsetZ) / 2.0f);

		// Moves the enlarged plate towards the offset's sign by half its growth: toolOffsetY = 40
		// gives (55 − 30) / 2 = 12.5 upward.
		float toolOfsY = Mathf.Abs(toolOffsetY) <= 15.0f ? 0.0f : (tool.localScale.y - linkSize) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2.0f;
		float toolOfsX = Mathf.Abs(toolOffsetX) <= 15.0f ? 0.0f : (tool.localScale.x - linkSize) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2.0f;
		// Backing off half the plate's 1-unit depth puts its front face on Ax6's Z, where Point is
		// placed next.
		tool.position = new Vector3(toolOfsX, ax6.position.y + toolOfsY, ax6.position.z - scaleZ / 2.0f);
		float y = toolOffsetY == 0.0f ? 0.0f : toolOffsetY;
		float x = toolOffsetX == 0.0f ? 0.0f : toolOffsetX;
		point.position = new Vector3(ax6.position.x + x, ax6.position.y + y, tool.position.z + tool.localScale.z/2.0f);

		// SetParent keeps world poses by default, so the positions set above survive; Link3 hangs
		// from Ax5 and ArmDirOffset3 hangs from Ax4.
		point.SetParent(tool);
		tool.SetParent(ax6);
		ax6.SetParent(ax5);
		link3.SetParent(ax5);
		ax5.SetParent(ax4);
		ax4.SetParent(ax3);
		link2.SetParent(ax3);
		ax3.SetParent(ax2);
		link1.SetParent(ax2);
		ax2.SetParent(ax1);
		armDirOfs.SetParent(ax1);
		armDirOfs3.SetParent(ax4);

		// Shifting after parenting carries each joint's subtree: Ax2Offset = 10 then Ax3Offset = 5
		// leaves Ax3 at world x = 15. Ax2 also moves along Z by ArmDirOffset1.
		ax2.position = new Vector3(ax2.position.x + ax2Offset, ax2.position.y, ax2.position.z + armDirOffset1);
		ax3.position = new Vector3(ax3.position.x + ax3Offset, ax3.position.y, ax3.position.z);
		ax4.position = new Vector3(ax4.position.x + ax4Offset, ax4.position.y, ax4.position.z);

	}

	/// <summary>
	/// Returns every part to this object and resets world rotations, so each rebuild starts from
	/// the same flat, unrotated layout; Link3 and Point start turned 90 degrees about X.
	/// </summary>
	private void Initialize() {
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
		armDirOfs.SetParent(transform);
		armDirOfs3.SetParent(transform);
		tool.SetParent(transform);
		point.SetParent(transform);

		ax1.transform.rotation = Quaternion.identity;
		ax2.transform.rotation = Quaternion.identity;
		ax3.transform.rotation = Quaternion.identity;
		ax4.transform.rotation = Quaternion.identity;
		ax5.transform.rotation = Quaternion.identity;
		ax6.transform.rotation = Quaternion.identity;
		bas.transform.rotation = Quaternion.identity;
		link1.transform.rotation = Quaternion.identity;
		link2.transform.rotation = Quaternion.identity;
		link3.transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
		armDirOfs.transform.rotation = Quaternion.identity;
		armDirOfs3.transform.rotation = Quaternion.identity;
		tool.transform.rotation = Quaternion.identity;
		point.transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
	}
}
