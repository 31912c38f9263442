/*
 * Poses a jointed model from five UI text fields every frame. Start finds Ax1 to Ax5, each nested
 * under the one before it, and records the starting pose. Update parses all five fields as floats:
 * it slides Ax1 along its local x and turns Ax2 to Ax5 by that many degrees about fixed local
 * axes. If any field fails to parse, the whole chain returns to the recorded pose.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm12Controller : MonoBehaviour
{
  public InputField Ax1Input;
  public InputField Ax2Input;
  public InputField Ax3Input;
  public InputField Ax4Input;
  public InputField Ax5Input;

  private GameObject Arm1;
  private GameObject Arm2;
  private GameObject Arm3;
  private GameObject Tool;
  private GameObject Ax1;
  private GameObject Ax2;
  private GameObject Ax3;
  private GameObject Ax4;
  private GameObject Ax5;

  private double l1;
  private double l2;
  private double l3;
  private double a1;
  private double j1;
  private double j2;
  private double j3;

  private Vector3 ax1InitPosition;
  private Quaternion ax2InitRotation;
  private Quaternion ax3InitRotation;
  private Quaternion ax4InitRotation;
  private Quaternion ax5InitRotation;

  void Start()
  {
    this.Ax1 = this.transform.Find("Ax1").gameObject;
    // Each joint is looked up under the previous one, so turning Ax2 also carries Ax3 to Ax5 and
    // their links.
    this.Ax2 = Ax1.transform.Find("Ax2").gameObject;
    this.Ax3 = Ax2.transform.Find("Ax3").gameObject;
    this.Ax4 = Ax3.transform.Find("Ax4").gameObject;
    this.Ax5 = Ax4.transform.Find("Ax5").gameObject;
    this.Arm1 = Ax2.transform.Find("Link1").gameObject;
    this.Arm2 = Ax3.transform.Find("Link2").gameObject;
    this.Arm3 = Ax4.transform.Find("Link3").gameObject;

    this.a1 = Ax2.transform.position.z - Ax1.transform.position.x;
    this.l1 = Ax3.transform.position.y - Ax2.transform.position.y;
    this.l2 = Ax4.transform.position.y - Ax3.transform.position.y;
    this.l3 = Arm3.transform.lossyScale.y / 2 + Arm3.transform.position.y - Ax4.transform.position.y;
    this.j1 = Arm1.transform.position.x;
    this.j2 = Arm2.transform.position.x - Arm1.transform.position.x;
    this.j3 = Arm3.transform.position.x - Arm2.transform.position.x;

    // Ax1 keeps its local position, while the other joints keep their world rotation; the reset in
    // Update restores each in the same space it was saved in.
    this.ax1InitPosition = this.Ax1.transform.localPosition;
    this.ax2InitRotation = this.Ax2.transform.rotation;
    this.ax3InitRotation = this.Ax3.transform.rotation;
    this.ax4InitRotation = this.Ax4.transform.rotation;
    this.ax5InitRotation = this.Ax5.transform.rotation;
  }

  void Update()
  {
    float ax1, ax2, ax3, ax4, ax5;

    // The checks short-circuit, so the first field that fails (including an empty one) ends
    // parsing and skips the remaining fields.
    if (!float.TryParse(this.Ax1Input.text, out ax1) ||
        !float.TryParse(this.Ax2Input.text, out ax2) ||
        !float.TryParse(this.Ax3Input.text, out ax3) ||
        !float.TryParse(this.Ax4Input.text, out ax4) ||
        !float.TryParse(this.Ax5Input.text, out ax5))
    {
      // A single bad field resets every joint, not only the joint it belongs to.
      this.Ax1.transform.localPosition = this.ax1InitPosition;
      this.Ax2.transform.rotation = this.ax2InitRotation;
      this.Ax3.transform.rotation = this.ax3InitRotation;
      this.Ax4.transform.rotation = this.ax4InitRotation;
      this.Ax5.transform.rotation = this.ax5InitRotation;

      return;
    }

    // Only x comes from the input and y and z are kept; for example, "25" moves Ax1 to local x =
    // 25.
    this.Ax1.transform.localPosition = new Vector3(ax1, this.Ax1.transform.localPosition.y, this.Ax1.transform.localPosition.z);
    this.Ax2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(1, 0, 0));
    this.Ax3.transform.localRotation = Quaternion.AngleAxis(ax3, new Vector3(1, 0, 0));
    this.Ax4.transform.localRotation = Quaternion.AngleAxis(ax4, new Vector3(1, 0, 0));
    // Ax5 turns about negative local y, so a positive angle turns it the opposite way from a
    // rotation about +y.
    this.Ax5.transform.localRotation = Quaternion.AngleAxis(ax5, new Vector3(0, -1, 0));
  }
}
