/*
 * Drives a five-joint arm from five UI text fields. Start walks the nested Ax1 to Ax5 chain and
 * records each joint's world rotation. Every Update parses the fields as angles in degrees and
 * sets each joint's local rotation, falling back to the recorded pose when any field fails to
 * parse.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm33Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;
    public InputField Ax5Input;
    
    private GameObject Ax1;
    private GameObject Ax2;
    private GameObject Ax3;
    private GameObject Ax4;
    private GameObject Ax5;
    private Quaternion ax1InitRotation;
    private Quaternion ax2InitRotation;
    private Quaternion ax3InitRotation;
    private Quaternion ax4InitRotation;
    private Quaternion ax5InitRotation;

    private void Start()
    {
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
        ax5InitRotation = Ax5.transform.rotation;
    }

    private void Update()
    {
        // The parse chain short-circuits, so one empty or non-numeric field (parsed with the
        // current culture) sends all five joints back to their start pose.
        if (!(float.TryParse(Ax1Input.text, out float q1) && 
              float.TryParse(Ax2Input.text, out float q2) && 
              float.TryParse(Ax3Input.text, out float q3) && 
              float.TryParse(Ax5Input.text, out float q5) &&
              float.TryParse(Ax4Input.text, out float q4)))
        {
            // World rotations are restored parent first, because a child's world rotation is
            // stored relative to its parent's current pose; changing a parent afterwards would
            // move an already restored child.
            Ax1.transform.rotation = ax1InitRotation;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            Ax5.transform.rotation = ax5InitRotation;
            return;
        }
        Ax1.transform.localRotation = Quaternion.AngleAxis(q1, new Vector3(0, 1, 0));
        Ax2.transform.localRotation = Quaternion.AngleAxis(q2, new Vector3(1, 0, 0)); 
        Ax3.transform.localRotation = Quaternion.AngleAxis(q3, new Vector3(1, 0, 0)); 
        Ax4.transform.localRotation = Quaternion.AngleAxis(q4, new Vector3(1, 0, 0));
        // Ax5 turns about negative Y, so the same positive value spins it the opposite way from
        // Ax1.
        Ax5.transform.localRotation = Quaternion.AngleAxis(q5, new Vector3(0, -1, 0));
    }
}
