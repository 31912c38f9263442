/*
 * Drives a four-axis model from four text fields every frame. When all four parse, axis 1 slides
 * Ax1 and Ax2 along x, axis 2 turns Ax2 about y, axis 3 turns Ax3 relative to Ax2, and axis 4
 * raises Ax4. Targets come from values captured in Start, so repeated frames do not accumulate. If
 * any field fails to parse, the positions of Ax1 and Ax2 and the rotations of Ax3 and Ax4 return
 * to those captured values.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalarController11 : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    GameObject Ax1, Ax2, Ax3, Ax4;

    Vector3 ax2InitScale, ax1InitPos, ax2InitPos, ax3InitPos, ax4InitPos;
    Quaternion ax3InitRotation, ax4InitRotation;

    void Start() {
      Ax1 = transform.Find("Ax1").gameObject;
      Ax2 = transform.Find("Ax2").gameObject;
      Ax3 = Ax2.transform.Find("Ax3").gameObject;
      Ax4 = Ax3.transform.Find("Ax4").gameObject;

      ax1InitPos = Ax1.transform.position;
      ax2InitPos = Ax2.transform.position;
      ax2InitScale = Ax2.transform.localScale;
      ax3InitPos = Ax3.transform.position;
      ax3InitRotation = Ax3.transform.rotation;
      ax4InitPos = Ax4.transform.position;
      ax4InitRotation = Ax4.transform.rotation;
    }

    void Update()
    {
      if (float.TryParse(Ax1Input.text, out float ax1) && float.TryParse(Ax2Input.text, out float ax2) &&
          float.TryParse(Ax3Input.text, out float ax3) && float.TryParse(Ax4Input.text, out float ax4))
      {
        Ax1.transform.position = new Vector3(ax1, Ax1.transform.position.y, Ax1.transform.position.z);
        Ax2.transform.position = new Vector3(ax1, ax2InitPos.y, Ax1.transform.position.z);

        Ax2.transform.rotation = Quaternion.AngleAxis(ax2, new Vector3(0, 1, 0));
        Ax3.transform.position = new Vector3(Ax3.transform.position.x, ax3InitPos.y, Ax3.transform.position.z);
        // The world angle is ax2 + ax3, so relative to its parent Ax2 the joint sits at ax3.
        Ax3.transform.rotation = Quaternion.AngleAxis(ax2 + ax3, new Vector3(0, 1, 0));
        Ax4.transform.position = new Vector3(Ax4.transform.position.x, ax4InitPos.y + ax4, Ax4.transform.position.z);
      }
      else {
          Ax1.transform.position = ax1InitPos;
          Ax2.transform.position = ax2InitPos;
          Ax3.transform.rotation = ax3InitRotation;
          Ax4.transform.rotation = ax4InitRotation;
      }
    }
}
