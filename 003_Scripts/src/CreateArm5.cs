/*
 * Builds an arm model with a two-piece tool from RobotSelector's parameters. Awake finds the parts
 * by name, subscribes CreateRobot to the selector's update event and builds once. Each rebuild
 * flattens the parts, clears their rotations and places them in world space. It then parents them
 * into an Ax1→Ax6 chain ending in Tool_Z, Tool_XY and Point, and last shifts Ax2–Ax4 so that each
 * shift carries everything below it.
 */
using UnityEngine;

public class CreateArm5 : MonoBehaviour {
	public RobotSelector robotSelector;
	const float linkSize = 30.0f;
	const float axSize = 31.0f;
	const float ax1Height = 7.75f;
	Transform ax1, ax2, ax3, ax4, ax5, ax6, bas, link1, link2, link3, armDirOfs, armDirOfs3, toolXY, toolZ, point;
	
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
		toolZ = transform.Find("Tool_Z").gameObject.transform;
		toolXY = transform.Find("Tool_XY").gameObject.transform;
		point = transform.Find("Point").gameObject.transform;
		robotSelector.ReqRonotInfoUpdate += CreateRobot;
		CreateRobot();
	}


	private void CreateRobot() {
		Initialize();
		float baseHeight = robotSelector.BaseHeight;
		float link1Length = robotSelector.Link1Length;
		float link2Length = robotSelector.Link2Length;
		float link3Length = robotSelector.Link3Length;
		float armDirOffset1 = robotSelector.ArmDirOffset1;
		// A zero offset becomes 0.001, so ArmDirOffset3's Y scale and Ax5's rise above Ax4 are
		// never exactly zero.
		float armDirOffset3 = robotSelector.ArmDirOffset3 == 0.0f ? 0.001f : robotSelector.ArmDirOffset3;
		float ax2Offset = robotSelector.Ax2Offset;
		float ax3Offset = robotSelector.Ax3Offset;
		float ax4Offset = robotSelector.Ax4Offset;
		float toolOffsetX = robotSelector.ToolOffsetX;
		float toolOffsetY = robotSelector.ToolOffsetY;
		float toolOffsetZ = robotSelector.ToolOffsetZ;

		ax1.GetChild(0).localScale = new Vector3(46.5f, ax1Height, 46.5f);
		// The Y scale grows with the joint's sideways offset, e.g. Ax3Offset = 40 gives (40 + 31)
		// / 2 = 35.5.
		ax2.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax2Offset) + axSize) / 2.0f, axSize);
		ax3.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax3Offset) + axSize) / 2.0f, axSize);
		ax4.GetChild(0).localScale = new Vector3(axSize, (Mathf.Abs(ax4Offset) + axSize) / 2.0f, axSize);
		ax5.GetChild(0).localScale = new Vector3(axSize, 8.0f, axSize);
		bas.localScale = new Vector3(45.0f, baseHeight - 19.375f, 45.0f);
		link1.localScale = new Vector3(linkSize, link1Length, linkSize);
		link2.localScale = new Vector3(linkSize, link2Length, linkSize);
		armDirOfs.localScale = new Vector3(46.5f, 0.5f, armDirOffset1);
		armDirOfs3.localScale = new Vector3(linkSize, armDirOffset3, linkSize);
		// Link3 is turned 90 degrees about X in Initialize, so this Y length runs along world Z;
		// it is link3Length + 15 − 16, e.g. 99 for link3Length = 100.
		link3.localScale = new Vector3(linkSize, link3Length + 15.0f - ax5.GetChild(0).localScale.y * 2.0f, linkSize);
		float scaleY = Mathf.Abs(toolOffsetY) <= 15.0f ? linkSize : 15.0f + Mathf.Abs(toolOffsetY);
		float scaleZ = 1.0f;
		float scaleX = Mathf.Abs(toolOffsetX) <= 15.0f ? linkSize : 15.0f + Mathf.Abs(toolOffsetX);
		// A zero Z offset still gives Tool_Z a depth of 0.001; otherwise its depth is the offset
		// itself.
		toolZ.localScale = toolOffsetZ == 0.0f ? new Vector3(linkSize, linkSize, 0.001f) : new Vector3(linkSize, linkSize, toolOffsetZ);
		// Up to 15 either way the plate keeps the link width of 30; beyond that it grows, e.g.
		// toolOffsetX = 40 gives 55.
		toolXY.localScale = toolOffsetX == 0.0f && toolOffsetY == 0.0f ? new Vector3(0.0f, 0.0f, scaleZ) : new Vector3(scaleX, scaleY, scaleZ);
		point.localScale = new Vector3(2.0f, 0.0f, 2.0f);
		
		bas.position = new Vector3(0.0f, bas.localScale.y / 2.0f, 0.0f);
		ax1.position = new Vector3(0.0f, baseHeight - 19.375f, 0.0f);
		ax2.position = new Vector3(0.0f, baseHeight, 0.0f);
		// Each axis piece sits at −offset/2 from its joint until the final shift moves the joint
		// by +offset, which leaves the piece midway between the two X positions.
		ax2.GetChild(0).position = new Vector3(ax2.position.x - ax2Offset / 2.0f, ax2.position.y, ax2.position.z);
		ax3.position = new Vector3(0.0f, ax2.position.y + link1Length, 0.0f);
		ax3.GetChild(0).position = new Vector3(ax3.position.x - ax3Offset / 2.0f, ax3.position.y, ax3.position.z);
		ax4.position = new Vector3(0.0f, ax3.position.y + link2Length, 0.0f);
		ax4.GetChild(0).position = new Vector3(ax4.position.x - ax4Offset / 2.0f, ax4.position.y, ax4.position.z);
		ax5.position = new Vector3(0.0f, ax4.position.y + armDirOffset3, 0.0f);
		// Ax5 is still at z = 0 here, so its piece goes to z = link3Length − 8, near the far end
		// of Link3.
		ax5.GetChild(0).position = new Vector3(ax5.position.x - ax4Offset / 2.0f, ax5.position.y, ax5.position.z + link3Length - ax5.GetChild(0).localScale.y);
		ax6.position = new Vector3(0.0f, ax5.position.y, ax5.position.z + link3Length);

		link1.position = new Vector3(0.0f, ax2.position.y + link1.localScale.y / 2.0f, 0.0f);
		link2.position = new Vector3(0.0f, ax3.position.y + link2.localScale.y / 2.0f, 0.0f);
		// Placed ax1Height above Ax1; the Z centre at armDirOffset1/2 makes it span from the
		// origin to where Ax2 ends up.
		armDirOfs.position = new Vector3(0.0f, ax1.position.y + ax1Height, armDirOfs.localScale.z / 2.0f);
		// Centred halfway between Ax4 and Ax5, which matches its Y scale of armDirOffset3.
		armDirOfs3.position = new Vector3(ax4.position.x, ax4.position.y + armDirOffset3 / 2.0f, ax4.position.z);
		// With link3Length = 100 the centre lands at z = −49.5 + 100 − 16 = 34.5, so the link
		// spans z −15 to 84.
		link3.position = new Vector3(0.0f, ax4.position.y + armDirOffset3, -link3.localScale.y / 2.0f + link3Length - ax5.GetChild(0).localScale.y * 2.0f);

		// Moves the enlarged plate towards the offset's sign by half its growth: toolOffsetY = 40
		// gives (55 − 30) / 2 = 12.5.
		float toolOfsY = Mathf.Abs(toolOffsetY) <= 15.0f ? 0.0f : (toolXY.localScale.y - linkSize) * toolOffsetY / Mathf.Abs(toolOffsetY) / 2.0f;
		float toolOfsX = Mathf.Abs(toolOffsetX) <= 15.0f ? 0.0f : (toolXY.localScale.x - linkSize) * toolOffsetX / Mathf.Abs(toolOffsetX) / 2.0f;
		toolZ.position = new Vector3(ax6.position.x, ax6.position.y, ax6.position.z + toolOffsetZ / 2.0f);
		// Backing off half the plate's 1-unit depth puts its front face at the far end of Tool_Z,
		// ax6 z + toolOffsetZ.
		toolXY.position = new Vector3(toolOfsX, ax6.position.y + toolOfsY, ax6.position.z + toolOffsetZ - scaleZ / 2.0f);
		float y = toolOffsetY == 0.0f ? 0.0f : toolOffsetY;
		float x = toolOffsetX == 0.0f ? 0.0f : toolOffsetX;
		point.position = new Vector3(ax6.position.x + x, ax6.position.y + y, toolZ.position.z + toolZ.localScale.z / 2.0f);

		// SetParent keeps world poses by default, so the positions above survive; Link3 hangs from
		// Ax4 rather than Ax5.
		point.SetParent(toolXY);
		toolXY.SetParent(toolZ);
		toolZ.SetParent(ax6);
		ax6.SetParent(ax5);
		ax5.SetParent(ax4);
		armDirOfs3.SetParent(ax4);
		link3.SetParent(ax4);
		ax4.SetParent(ax3);
		link2.SetParent(ax3);
		ax3.SetParent(ax2);
		link1.SetParent(ax2);
		ax2.SetParent(ax1);
		armDirOfs.SetParent(ax1);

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
		toolXY.SetParent(transform);
		toolZ.SetParent(transform);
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
		toolXY.transform.rotation = Quaternion.identity;
		toolZ.transform.rotation = Quaternion.identity;
		point.transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
	}
}
