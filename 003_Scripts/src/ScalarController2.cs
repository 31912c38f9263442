/*
 * Poses the three-joint arm each frame from three text fields: axis 1 lifts the arm, axis 2 turns
 * Ax1 about y and axis 3 turns Ax2 relative to it, while the base is stretched to match. If any
 * field fails to parse, the frame is skipped and the last pose stays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalarController2 : MonoBehaviour
{
    public RobotSelector RobotSelector;

    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    GameObject Link1, Link2, Link3, Ax1, Ax2, Ax3, Base;

    Vector3 ax1InitPos;
    Quaternion ax1InitRotation, ax2InitRotation;

    //関節の長さ
    float length1, length2, length3;

    void Start() {
      Base = transform.Find("Base").gameObject;
      Ax1 = transform.Find("Ax1").gameObject;
      Link1 = Ax1.transform.Find("Link1").gameObject;
      Ax2 = Ax1.transform.Find("Ax2").gameObject;
      Link2 = Ax2.transform.Find("Link2").gameObject;
      Ax3 = Ax2.transform.Find("Ax3").gameObject;
      Link3 = Ax3.transform.Find("Link3").gameObject;

      ax1InitPos = Ax1.transform.position;
      ax1InitRotation = Ax1.transform.rotation;
      ax2InitRotation = Ax2.transform.rotation;

      length1 = Link1.transform.lossyScale.z;
      length2 = Link2.transform.lossyScale.z;
      length3 = Link3.transform.lossyScale.y;
    }

    void Update()
    {
      //入力された値に応じて可動域を決定
      float ax1, ax2, ax3;
      if (!float.TryParse(Ax1Input.text, out ax1)) return;
      if (!float.TryParse(Ax2Input.text, out ax2)) return;
      if (!float.TryParse(Ax3Input.text, out ax3)) return;

      float baseOffset = RobotSelector.BaseOffset;
      //値に応じて回転
      Ax1.transform.rotation = Quaternion.AngleAxis(ax2, new Vector3(0, 1, 0));
      Ax2.transform.rotation = Quaternion.AngleAxis(ax2 + ax3, new Vector3(0, 1, 0));

      //ベースをベース高に応じて生成
      Vector3 ax1Position = ax1InitPos;
      // Height is absolute: base offset, read from the selector each frame, plus the stroke plus
      // half of Link3's local height.
      ax1Position.y = baseOffset + ax1 + Link3.transform.localScale.y / 2;
      Ax1.transform.position = ax1Position;

      Vector3 baseScale = Base.transform.localScale;
      // For example, baseOffset 200 and ax1 50 give a base height scale of 250.
      baseScale.y = baseOffset + ax1;
      Base.transform.localScale = baseScale;

    }
}
