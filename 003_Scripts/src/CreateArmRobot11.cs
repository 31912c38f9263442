/*
 * Builds a sized robot arm from named child parts, using dimensions read from robotSelector, and
 * rebuilds it whenever robotSelector raises ReqRonotInfoUpdate. CreateRobot first calls Initialize
 * to move the parts back under this object and clear their rotations. It then scales each part and
 * chains the pivots P0 to P7 so that each pivot sits inside the one before it. It places each
 * pivot by link lengths and offsets and attaches the visible parts to the pivots. Both the part
 * scales and the pivot positions are rewritten on every rebuild.
 */
using UnityEngine;

public class CreateArmRobot11 : MonoBehaviour
{
  public RobotSelector robotSelector;

  private float baseHeight;
  private float link1Length;
  private float link2Length;
  private float link3Length;
  private float armDirOffset1;
  private float armDirOffset2;
  private float ax2Offset;
  private float ax3Offset;
  private float ax4Offset;
  private float toolOffsetX;
  private float toolOffsetY;
  private float toolOffsetZ;

  private float link20Length;
  private float link21Length;
  private float link22Length;

  private Transform p0;
  private Transform p1;
  private Transform p2;
  private Transform p3;
  private Transform p4;
  private Transform p5;
  private Transform p6;
  private Transform p7;
  private Transform ax1;
  private Transform ax2;
  private Transform ax3;
  private Transform ax4;
  private Transform ax5;
  private Transform ax6;
  private Transform bas;
  private Transform linkOfs1;
  private Transform linkOfs2;
  private Transform link1;
  private Transform link21;
  private Transform link22;
  private Transform link3;
  private Transform rzPlate;
  private Transform toolXY;
  private Transform toolZ;
  private Transform point;
  private Transform toolCX1;
  private Transform toolCX2;
  private Transform toolCY1;
  private Transform toolCY2;
  private Transform toolCZ1;
  private Transform toolCZ2;
  private Transform line_21;
  private Transform line_22;
  private Transform line_3;
  private Transform line_ax6;

  void Awake()
  {
    this.p0 = this.transform.Find("P0").gameObject.transform;
    this.p1 = this.transform.Find("P1").gameObject.transform;
    this.p2 = this.transform.Find("P2").gameObject.transform;
    this.p3 = this.transform.Find("P3").gameObject.transform;
    this.p4 = this.transform.Find("P4").gameObject.transform;
    this.p5 = this.transform.Find("P5").gameObject.transform;
    this.p6 = this.transform.Find("P6").gameObject.transform;
    this.p7 = this.transform.Find("P7").gameObject.transform;
    this.ax1 = this.transform.Find("Ax1").gameObject.transform;
    this.ax2 = this.transform.Find("Ax2").gameObject.transform;
    this.ax3 = this.transform.Find("Ax3").gameObject.transform;
    this.ax4 = this.transform.Find("Ax4").gameObject.transform;
    this.ax5 = this.transform.Find("Ax5").gameObject.transform;
    this.ax6 = this.transform.Find("Ax6").gameObject.transform;
    this.bas = this.transform.Find("Base").gameObject.transform;
    this.linkOfs1 = this.transform.Find("LinkOfs1").gameObject.transform;
    this.linkOfs2 = this.transform.Find("LinkOfs2").gameObject.transform;
    this.link1 = this.transform.Find("Link1").gameObject.transform;
    this.link21 = this.transform.Find("Link21").gameObject.transform;
    this.link22 = this.transform.Find("Link22").gameObject.transform;
    this.link3 = this.transform.Find("Link3").gameObject.transform;
    this.rzPlate = this.transform.Find("RzPlate").gameObject.transform;
    this.toolXY = this.transform.Find("ToolXY").gameObject.transform;
    this.toolZ = this.transform.Find("ToolZ").gameObject.transform;
    this.point = this.transform.Find("Point").gameObject.transform;
    this.toolCX1 = this.transform.Find("ToolCoX1").gameObject.transform;
    this.toolCX2 = this.transform.Find("ToolCoX2").gameObject.transform;
    this.toolCY1 = this.transform.Find("ToolCoY1").gameObject.transform;
    this.toolCY2 = this.transform.Find("ToolCoY2").gameObject.transform;
    this.toolCZ1 = this.transform.Find("ToolCoZ1").gameObject.transform;
    this.toolCZ2 = this.transform.Find("ToolCoZ2").gameObject.transform;
    this.line_21 = this.transform.Find("Line_Link21").gameObject.transform;
    this.line_22 = this.transform.Find("Line_Link22").gameObject.transform;
    this.line_3 = this.transform.Find("Line_Link3").gameObject.transform;
    this.line_ax6 = this.transform.Find("Line_Ax6").gameObject.transform;

    // Every ReqRonotInfoUpdate rebuilds the whole model; the direct call below builds it once at
    // startup.
    this.robotSelector.ReqRonotInfoUpdate += CreateRobot;

    CreateRobot();
  }

  private void CreateRobot()
  {
    // Initialize must run first. It clears the rotations applied by the Rotate calls below, so
    // repeated rebuilds do not stack those rotations on top of each other.
    Initialize();

    // get input value.
    this.baseHeight = this.robotSelector.BaseHeight;
    this.link1Length = this.robotSelector.Link1Length;
    this.link2Length = this.robotSelector.Link2Length;
    this.link3Length = this.robotSelector.Link3Length;
    this.armDirOffset1 = this.robotSelector.ArmDirOffset1;
    this.armDirOffset2 = this.robotSelector.ArmDirOffset2;
    this.ax2Offset = this.robotSelector.Ax2Offset;
    this.ax3Offset = this.robotSelector.Ax3Offset;
    this.ax4Offset = this.robotSelector.Ax4Offset;
    this.toolOffsetX = this.robotSelector.ToolOffsetX;
    this.toolOffsetY = this.robotSelector.ToolOffsetY;
    this.toolOffsetZ = this.robotSelector.ToolOffsetZ;

    // calcurate robot size
    link20Length = link2Length * 4f / 10f;
    link21Length = link2Length * 4f / 10f;
    link22Length = link2Length * 4f / 10f;

    // default size 
    float armW = 30f;
    // armW + axBuff
    float axBuff = 1;
    // With armW = 30, axW is 31 and axH is 7.75; every joint and base size below is derived from
    // these two values.
    float axW = armW + axBuff;
    float axH = axW / 4;

    // create robot
    // ax1s
    this.ax1.localScale = new Vector3(axW * 1.5f, axH, axW * 1.5f);
    // Ax2's y scale grows with the absolute ax2Offset; after the 90° turn below, that length lies
    // along x, across the offset between P1 and P2.
    this.ax2.localScale = new Vector3(axW, (axW + Mathf.Abs(this.ax2Offset)) / 2, axW);
    this.ax3.localScale = new Vector3(axW, axW / 2, axW);
    this.ax4.localScale = new Vector3(axW, this.link21Length / 2, axW);
    this.ax5.localScale = new Vector3(axW, axW / 2, axW);
    this.ax6.localScale = new Vector3(axW, axH, axW);

    // Base
    this.bas.localScale = new Vector3(armW * 1.5f, this.baseHeight - axH, armW * 1.5f);

    // arms
    this.linkOfs1.localScale = new Vector3(armW, axH * 2, Mathf.Abs(armDirOffset1));
    // LinkOfs2 is a tenth of link2Length thick and is deep enough to cover the absolute
    // armDirOffset2 plus one arm width.
    this.linkOfs2.localScale = new Vector3(armW, this.link2Length / 10, Mathf.Abs(this.armDirOffset2) + armW);
    this.link1.localScale = new Vector3(armW, this.link1Length, armW);
    this.link21.localScale = new Vector3(armW, this.link20Length, armW);
    this.link22.localScale = new Vector3(armW, this.link22Length, armW);
    this.link3.localScale = new Vector3(armW, this.link3Length - axH * 2, armW);
    this.rzPlate.localScale = new Vector3(armW, 0.001f, armW);

    // tool
    float toolZW = 10f;
    // A zero tool offset falls back to 0.001 rather than 0, so the scale is never zero; the same
    // trick flattens RzPlate and ToolXY.
    float headZ = this.toolOffsetZ != 0 ? Mathf.Abs(this.toolOffsetZ) : 0.001f;
    this.toolZ.localScale = new Vector3(toolZW, headZ, toolZW);

    // A tool offset widens the plate by its absolute value plus half the tool width; for example,
    // toolOffsetX 40 gives 45, and 0 gives 10.
    float headXW = this.toolOffsetX != 0 ? Mathf.Abs(this.toolOffsetX) + toolZW / 2 : toolZW;
    float headYW = this.toolOffsetY != 0 ? Mathf.Abs(this.toolOffsetY) + toolZW / 2 :toolZW;
    this.toolXY.localScale = new Vector3(headXW, 0.001f, headYW);

    // point
    this.point.localScale = new Vector3(2, 0, 2);

    float coordXYZW = 150;
    float coordXYZL = 20;
    float coordLineW = 1;
    // CX1, CY1 and CZ1 are thin bars 20 long along local z, and the rotations further down aim
    // each one along its axis; CX2, CY2 and CZ2 are scaled uniformly to 150.
    this.toolCX1.localScale = new Vector3(coordLineW, coordLineW, coordXYZL);
    this.toolCY1.localScale = new Vector3(coordLineW, coordLineW, coordXYZL);
    this.toolCZ1.localScale = new Vector3(coordLineW, coordLineW, coordXYZL);
    this.toolCX2.localScale = new Vector3(coordXYZW, coordXYZW, coordXYZW);
    this.toolCY2.localScale = new Vector3(coordXYZW, coordXYZW, coordXYZW);
    this.toolCZ2.localScale = new Vector3(coordXYZW, coordXYZW, coordXYZW);

    // line
    float lineW = 2;
    // Each guide line is half as tall as the part it marks.
    this.line_21.localScale = new Vector3(lineW * 3, this.link21.localScale.y / 2, lineW );
    this.line_22.localScale = new Vector3(lineW * 3, this.link22.localScale.y / 2, lineW );
    this.line_3.localScale = new Vector3(lineW * 3, this.link3.localScale.y / 2, lineW );
    this.line_ax6.localScale = new Vector3(lineW * 3, ax6.localScale.y, lineW);


    // Set parent child
    this.ax1.SetParent(this.p1);
    this.ax2.SetParent(this.p2);
    this.ax3.SetParent(this.p3);
    this.ax4.SetParent(this.p4);
    this.ax5.SetParent(this.p5);
    this.ax6.SetParent(this.p6);

    // Set Point
    this.ax1.localPosition = new Vector3(0, 0, 0);
    // P2 sits ax2Offset away in x, so this puts Ax2's centre halfway between P1 and P2; for
    // example, an offset of 40 gives x = 20 inside P2, which is 20 from P1.
    this.ax2.localPosition = new Vector3(-ax2Offset / 2, 0, 0);
    this.ax3.localPosition = new Vector3(0, 0, 0);
    this.ax4.localPosition = new Vector3(0, 0, 0);
    this.ax5.localPosition = new Vector3(0, 0, 0);
    // Ax6 hangs one joint height below P6.
    this.ax6.localPosition = new Vector3(0, -axH, 0);


    // rotate obj
    this.ax2.Rotate(0, 0, 90, Space.Self);
    this.ax3.Rotate(0, 0, 90, Space.Self);
    this.ax5.Rotate(0, 0, 90, Space.Self);

    // Set parent child
    this.point.SetParent(this.p7);
    this.p7.SetParent(this.p6);
    this.p6.SetParent(this.p5);
    this.p5.SetParent(this.p4);
    this.p4.SetParent(this.p3);
    this.p3.SetParent(this.p2);
    this.p2.SetParent(this.p1);
    this.p1.SetParent(this.p0);

    // Set Point
    this.p0.position = new Vector3(0, 0, 0);
    this.p1.localPosition = new Vector3(0, this.baseHeight, 0);
    this.p2.localPosition = new Vector3(this.ax2Offset, 0, this.armDirOffset1);
    this.p3.localPosition = new Vector3(0, this.link1Length, 0);
    // P4 and P5 each add half of link2Length. P4 also steps back by armDirOffset2 in z, and P5
    // inherits that shift.
    this.p4.localPosition = new Vector3(0, this.link2Length / 2, -this.armDirOffset2);
    this.p5.localPosition = new Vector3(0, this.link2Length / 2, 0);
    this.p6.localPosition = new Vector3(0, this.link3Length, 0);
    // The tool offsets map X to x, Z to height and Y to negative z; ToolXY's placement and the Y
    // axis marker below use the same sign convention.
    this.p7.localPosition = new Vector3(this.toolOffsetX, this.toolOffsetZ, -this.toolOffsetY);
    this.point.localPosition = new Vector3(0, 0, 0);

    // Set parent child
    this.linkOfs1.SetParent(this.p1);
    this.link1.SetParent(this.p2);
    this.link21.SetParent(this.p3);
    this.linkOfs2.SetParent(this.p3); // link21に対して座標原点がずれた場合はp4にSetParentすること
    this.link22.SetParent(this.p4);
    this.link3.SetParent(this.p5);
    this.rzPlate.SetParent(this.p6);
    this.toolXY.SetParent(this.p6);
    this.toolZ.SetParent(this.p6);
    this.toolCX1.SetParent(this.p7);
    this.toolCY1.SetParent(this.p7);
    this.toolCZ1.SetParent(this.p7);
    this.toolCX2.SetParent(this.p7);
    this.toolCY2.SetParent(this.p7);
    this.toolCZ2.SetParent(this.p7);

    // line
    this.line_21.SetParent(this.p3);
    this.line_22.SetParent(this.p4);
    this.line_3.SetParent(this.p5);
    this.line_ax6.SetParent(this.p6);

    // Set Point
    // Base
    this.bas.position = new Vector3(0, this.bas.localScale.y / 2, 0);
    // linkAx1
    float link1Z = armDirOffset1 == 0 ? 0 : (this.linkOfs1.localScale.z / 2 * (armDirOffset1 / Mathf.Abs(armDirOffset1)));
    this.linkOfs1.localPosition = new Vector3(0, 0, link1Z);
    // linkAx2
    this.link1.localPosition = new Vector3(0, this.link1.localScale.y / 2, 0);
    // linkAx3
    this.link21.localPosition = new Vector3(0, this.link21.localScale.y / 2, 0);
    // linkAx4
    this.link22.localPosition = new Vector3(0, link2Length * 3 / 10, 0);
    this.linkOfs2.localPosition = new Vector3(0, link2Length /10 * 3.5f, -this.armDirOffset2 / 2);
    // linkAx5
    this.link3.localPosition = new Vector3(0, this.link3.localScale.y / 2, 0);
    // linkAx6
    this.rzPlate.localPosition = new Vector3(0, -this.rzPlate.localScale.y / 2, 0);

    // tool
    float toolZZ = this.toolOffsetZ == 0 ? 0 : headZ * (this.toolOffsetZ / Mathf.Abs(this.toolOffsetZ));
    this.toolZ.localPosition = new Vector3(0, toolZZ / 2, 0);
    // This shifts the plate toward the offset by half its extra width; for example, toolOffsetX 40
    // gives headXW 45 and toolXX = 22.5 - 5 = 17.5.
    float toolXX = this.toolOffsetX == 0 ? 0 : ((headXW / 2 - toolZW / 2) * (this.toolOffsetX / Mathf.Abs(this.toolOffsetX)));
    float toolYY = this.toolOffsetY == 0 ? 0 : -((headYW / 2 - toolZW / 2) * (this.toolOffsetY / Mathf.Abs(this.toolOffsetY)));
    this.toolXY.localPosition = new Vector3(toolXX, toolZZ, toolYY);
    // coordinate
    this.toolCX1.Rotate(0, 90, 0, Space.World);
    this.toolCX2.Rotate(0, 90, 0, Space.World);
    this.toolCY1.Rotate(180, 0, 0, Space.World);
    this.toolCY2.Rotate(180, 0, 0, Space.World);
    this.toolCZ1.Rotate(-90, 0, 0, Space.World);
    this.toolCZ2.Rotate(-90, 0, 0, Space.World);
    // Each axis bar is centred at half its length along its axis, and the matching CX2, CY2 or CZ2
    // part sits at the tip; Y points along negative z, as for P7.
    this.toolCX1.localPosition = new Vector3(coordXYZL / 2, 0, 0);
    this.toolCX2.localPosition = new Vector3(coordXYZL, 0, 0);
    this.toolCY2.localPosition = new Vector3(0, 0, -coordXYZL);
    this.toolCY1.localPosition = new Vector3(0, 0, -coordXYZL / 2);
    this.toolCZ1.localPosition = new Vector3(0, coordXYZL / 2, 0);
    this.toolCZ2.localPosition = new Vector3(0, coordXYZL, 0);

    // line
    this.line_21.localPosition = new Vector3(0, this.link21.localPosition.y, -(this.link21.localScale.z / 2));
    this.line_22.localPosition = new Vector3(0, this.link22.localPosition.y, -(this.link22.localScale.z / 2));
    this.line_3.localPosition = new Vector3(0, this.link3.localPosition.y, -(this.link3.localScale.z / 2));
    this.line_ax6.localPosition = new Vector3(0, this.ax6.localPosition.y, -(this.ax6.localScale.z / 2));
  }

  /// <summary>
  /// Moves the parts and pivots back under this object and sets their world rotation to identity.
  /// Positions and scales are left as they are, because CreateRobot overwrites them.
  /// </summary>
  private void Initialize()
  {
    p0.SetParent(this.transform);
    p1.SetParent(this.transform);
    p2.SetParent(this.transform);
    p3.SetParent(this.transform);
    p4.SetParent(this.transform);
    p5.SetParent(this.transform);
    p6.SetParent(this.transform);
    ax1.SetParent(this.transform);
    ax2.SetParent(this.transform);
    ax3.SetParent(this.transform);
    ax4.SetParent(this.transform);
    ax5.SetParent(this.transform);
    ax6.SetParent(this.transform);
    bas.SetParent(this.transform);
    link1.SetParent(this.transform);
    link21.SetParent(this.transform);
    link22.SetParent(this.transform);
    link3.SetParent(this.transform);
    linkOfs1.SetParent(this.transform);
    linkOfs2.SetParent(this.transform);
    rzPlate.SetParent(this.transform);
    toolXY.SetParent(this.transform);
    toolZ.SetParent(this.transform);
    point.SetParent(this.transform);
    toolCX1.SetParent(this.transform);
    toolCY1.SetParent(this.transform);
    toolCZ1.SetParent(this.transform);
    toolCX2.SetParent(this.transform);
    toolCY2.SetParent(this.transform);
    toolCZ2.SetParent(this.transform);

    // Rotations are cleared after detaching, so each part gets an identity world rotation that no
    // longer depends on its former parents.
    p0.transform.rotation = Quaternion.identity;
    p1.transform.rotation = Quaternion.identity;
    p2.transform.rotation = Quaternion.identity;
    p3.transform.rotation = Quaternion.identity;
    p4.transform.rotation = Quaternion.identity;
    p5.transform.rotation = Quaternion.identity;
    p6.transform.rotation = Quaternion.identity;
    ax1.transform.rotation = Quaternion.identity;
    ax2.transform.rotation = Quaternion.identity;
    ax3.transform.rotation = Quaternion.identity;
    ax4.transform.rotation = Quaternion.identity;
    ax5.transform.rotation = Quaternion.identity;
    ax6.transform.rotation = Quaternion.identity;
    bas.transform.rotation = Quaternion.identity;
    link1.transform.rotation = Quaternion.identity;
    link21.transform.rotation = Quaternion.identity;
    link22.transform.rotation = Quaternion.identity;
    link3.transform.rotation = Quaternion.identity;
    linkOfs1.transform.rotation = Quaternion.identity;
    linkOfs2.transform.rotation = Quaternion.identity;
    rzPlate.transform.rotation = Quaternion.identity;
    toolXY.transform.rotation = Quaternion.identity;
    toolZ.transform.rotation = Quaternion.identity;
    point.transform.rotation = Quaternion.identity;
    toolCX1.transform.rotation = Quaternion.identity;
    toolCY1.transform.rotation = Quaternion.identity;
    toolCZ1.transform.rotation = Quaternion.identity;
    toolCX2.transform.rotation = Quaternion.identity;
    toolCY2.transform.rotation = Quaternion.identity;
    toolCZ2.transform.rotation = Quaternion.identity;
  }
}
