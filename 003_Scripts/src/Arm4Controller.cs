/*
 * Poses an arm from one sliding input and two rotary inputs. Start finds the Ax1 to Ax6 chain with
 * its links and tool, measures distances between them, and stores Ax1's local position and the
 * world rotations of Ax2 to Ax4. Each Update reads three fields. On success it slides Ax1 and
 * turns Ax2 to Ax4; otherwise it restores the stored pose.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm4Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    private GameObject Arm1;
    private GameObject Arm2;
    private GameObject Arm3;
    private GameObject Tool;
    private GameObject Ax1;
    private GameObject Ax2;
    private GameObject Ax3;
    private GameObject Ax4;
    private GameObject Ax5;
    private GameObject Ax6;

    private double l1;
    private double l2;
    private double l3;
    private double a1;
    private double j1;
    private double j2;
    private double j3;
    private double toolOffset;
    private double zOffset;
    
    private Vector3 ax1InitPosition;
    private Quaternion ax2InitRotation;
    private Quaternion ax3InitRotation;
    private Quaternion ax4InitRotation;

    private void Start()
    {
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;
        Ax5 = Ax4.transform.Find("Ax5").gameObject;
        Ax6 = Ax5.transform.Find("Ax6").gameObject;
        Arm1 = Ax2.transform.Find("Link1").gameObject;
        Arm2 = Ax3.transform.Find("Link2").gameObject;
        Arm3 = Ax5.transform.Find("Link3").gameObject;
        Tool = Ax6.transform.Find("Tool").gameObject;
        // These lengths are taken from world positions at Start, before any input moves the
        // joints; l3 adds half of Link3's world y scale to the height of Link3's centre above Ax4.
        a1 = Ax2.transform.position.z - Ax1.transform.position.x;
        l1 = Ax3.transform.position.y - Ax2.transform.position.y;
        l2 = Ax4.transform.position.y - Ax3.transform.position.y;
        l3 = Arm3.transform.lossyScale.y/2 + Arm3.transform.position.y - Ax4.transform.position.y;
        j1 = Arm1.transform.position.x;
        j2 = Arm2.transform.position.x - Arm1.transform.position.x;
        j3 = Arm3.transform.position.x - Arm2.transform.position.x;
        toolOffset = Tool.transform.lossyScale.z;
        zOffset = Ax2.transform.position.y;
        ax1InitPosition = Ax1.transform.localPosition;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
    }

    private void Update()
    {
        if (!(float.TryParse(Ax1Input.text, out float q1) && 
              float.TryParse(Ax2Input.text, out float q2) && 
              float.TryParse(Ax3Input.text, out float q3)))
        {
            Ax1.transform.localPosition = ax1InitPosition;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            return;
        }
        // q1 is a distance, not an angle: it replaces Ax1's local x and keeps its local y and z.
        Ax1.transform.localPosition = new Vector3(q1, Ax1.transform.localPosition.y, Ax1.transform.localPosition.z);
        Ax2.transform.localRotation = Quaternion.AngleAxis(q2, new Vector3(1, 0, 0)); 
        // All three joints turn about local X in a nested chain, so their angles add relative to
        // Ax1. Ax3's total is q2 + (90 - q2 + q3) = 90 + q3, whatever q2 is, and Ax4's total is
        // always 90. For example, q2 = 30 and q3 = 20 give Ax3 a local 80 and a total of 110, and
        // Ax4 a total of 90.
        Ax3.transform.localRotation = Quaternion.AngleAxis(90 - q2 + q3, new Vector3(1, 0, 0));
        Ax4.transform.localRotation = Quaternion.AngleAxis(-q3, new Vector3(1, 0, 0));
    }
}
