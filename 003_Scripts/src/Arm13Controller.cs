/*
 * Drives three joints of a nested arm from two text fields every frame. Start walks the fixed
 * child chain Ax1 to Ax6 and the links under it, reads dimensions from the scene, and stores the
 * starting world rotations of Ax2 to Ax4. Update reads both fields each frame. If either field
 * fails to parse, those stored rotations are put back; otherwise both angles are written as local
 * rotations about X.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm13Controller : MonoBehaviour
{
    // Unity Inspector parameter
    public InputField Ax1Input;
    public InputField Ax2Input;

    // Unity param
    GameObject Arm1;
    GameObject Arm2;
    GameObject Arm3;
    GameObject Tool;
    GameObject Ax1;
    GameObject Ax2;
    GameObject Ax3;
    GameObject Ax4;
    GameObject Ax5;
    GameObject Ax6;


    // DH param
    double l1;
    double l2;
    double l3;
    double a1;
    double j1;
    double j2;
    double j3;
    double toolOffset;
    double zOffset;

    Vector3 ax1InitPosition;
    Quaternion ax2InitRotation;
    Quaternion ax3InitRotation;
    Quaternion ax4InitRotation;

    // Start is called before the first frame update
    void Start()
    {
        // Each Find searches only the direct children of the transform it is called on, so the
        // names must nest as Ax1 > Ax2 > ... > Ax6. A missing name makes .gameObject throw here.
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

        // DH param
        a1 = Ax2.transform.position.z - Ax1.transform.position.x;
        l1 = Ax3.transform.position.y - Ax2.transform.position.y;
        l2 = Ax4.transform.position.y - Ax3.transform.position.y;
        l3 = (Arm3.transform.lossyScale.y / 2 + Arm3.transform.position.y) - Ax4.transform.position.y;
        j1 = Arm1.transform.position.x;
        j2 = Arm2.transform.position.x - Arm1.transform.position.x;
        j3 = Arm3.transform.position.x - Arm2.transform.position.x;
        toolOffset = Tool.transform.lossyScale.z;
        zOffset = Ax2.transform.position.y;

        //Ax1 ~ Ax6 Initial Position
        ax1InitPosition = Ax1.transform.localPosition;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        //ARM Control        
        float ax1Value;
        float ax2Value;
        if (float.TryParse(Ax1Input.text, out ax1Value) == false || float.TryParse(Ax2Input.text, out ax2Value) == false)
        {
            // An empty or non-numeric value in either box lands here, since both are required. The
            // rotations captured in Start are restored every frame until both parse.
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
            return;
        }

        // Ax3 is a child of Ax2 and Ax4 a child of Ax3, so the X angles add up. With ax1Value 30
        // and ax2Value 20, Ax2 is at 30, Ax3 adds 80 for 110, and Ax4 adds -20, which leaves Ax4
        // at 90 relative to Ax1 for any inputs.
        Ax2.transform.localRotation = Quaternion.AngleAxis(ax1Value, new Vector3(1, 0, 0));
        Ax3.transform.localRotation = Quaternion.AngleAxis(90 - ax1Value + ax2Value, new Vector3(1, 0, 0));
        Ax4.transform.localRotation = Quaternion.AngleAxis(-ax2Value, new Vector3(1, 0, 0));
    }
}
