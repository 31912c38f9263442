/*
 * Poses the rail arm each frame from four text fields. Axis 1 slides Ax1 and Ax2 along x; axis 3
 * raises Link1 and Ax4 and resizes the column Ax3. Axis 2 turns Ax2 about y, and axis 4 turns Ax4
 * relative to it. Strokes are added to values captured in Start, so they are absolute rather than
 * cumulative. If any field fails to parse, the positions of Ax1 and Ax2 and the rotations of Ax3
 * and Ax4 are restored.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalarController12 : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    GameObject Link1, Ax1, Ax2, Ax3, Ax4;

    Vector3 ax3InitScale, ax1InitPos, ax2InitPos, ax4InitPos, Link1InitPos;
    Quaternion ax3InitRotation, ax4InitRotation;

    void Start() {
      Ax1 = transform.Find("Ax1").gameObject;
      Ax2 = transform.Find("Ax2").gameObject;
      Link1 = Ax2.transform.Find("Link1").gameObject;
      Ax3 = Ax1.transform.Find("Ax3").gameObject;
      Ax4 = Ax2.transform.Find("Ax4").gameObject;

      ax1InitPos = Ax1.transform.position;
      ax2InitPos = Ax2.transform.position;
      ax4InitPos = Ax4.transform.position;

      ax3InitScale = Ax3.transform.localScale;
      Link1InitPos = Link1.transform.position;

      ax3InitRotation = Ax3.transform.rotation;
      ax4InitRotation = Ax4.transform.rotation;

    }

    void Update()
    {
      if (float.TryParse(Ax1Input.text, out float ax1) && float.TryParse(Ax2Input.text, out float ax2) &&
          float.TryParse(Ax3Input.text, out float ax3) && float.TryParse(Ax4Input.text, out float ax4))
      {
        Ax1.transform.position = new Vector3(ax1, Ax1.transform.position.y, Ax1.transform.position.z);
        Ax2.transform.position = new Vector3(ax1, ax2InitPos.y, Ax1.transform.position.z);
        Link1.transform.position = new Vector3(Link1.transform.position.x, Link1InitPos.y + ax3, Link1.transform.position.z);
        Ax4.transform.position = new Vector3(Ax4.transform.position.x, ax4InitPos.y + ax3, Ax4.transform.position.z);

        // Column scale follows the stroke at half rate, e.g. starting scale 211 and ax3 -50 give
        // 80.5. Once Link1 drops below y 0, it is shortened further by Ax4's world height.
        float scaleY = (ax3InitScale.y + ax3) / 2;
        scaleY = (Link1.transform.position.y < 0) ? scaleY - Ax4.transform.lossyScale.y : scaleY;
        Ax3.transform.localScale = new Vector3(Ax3.transform.localScale.x, scaleY, Ax3.transform.localScale.z);
        Ax2.transform.rotation = Quaternion.AngleAxis(ax2, new Vector3(0, 1, 0));
        Ax4.transform.rotation = Quaternion.AngleAxis(ax2 + ax4, new Vector3(0, 1, 0));

      }
      else {
          Ax1.transform.position = ax1InitPos;
          Ax2.transform.position = ax2InitPos;
          Ax3.transform.rotation = ax3InitRotation;
          Ax4.transform.rotation = ax4InitRotation;
      }
    }
}
