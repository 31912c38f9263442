/*
 * Drives a rail-mounted arm from text fields every frame. The first field slides Ax1 and Ax2 along
 * x, and the next two set the Ax3 and Ax4 rotations about world y. Start finds Ax1 and Ax2 under
 * this object and Ax3 and Ax4 nested under Ax1, and records the start poses that Update falls back
 * to.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalarController10 : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    private GameObject Ax1;

    private GameObject Ax2;

    private GameObject Ax3;
    private GameObject Ax4;

    private Vector3 ax2InitScale;

    private Vector3 ax1InitPos;
    private Vector3 ax2InitPos;
    private Vector3 ax3InitPos;

    private Quaternion ax3InitRotation;
    private Quaternion ax4InitRotation;

    void Start()
    {
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = transform.Find("Ax2").gameObject;
        Ax3 = Ax1.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;

        ax1InitPos = Ax1.transform.position;
        ax2InitPos = Ax2.transform.position;
        ax2InitScale = Ax2.transform.localScale;
        ax3InitPos = Ax3.transform.position;

        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
    }

    void Update()
    {
        float ax1Data;
        float ax2Data;
        float ax3Data;
        float ax4Data;
        // All four fields must parse. Otherwise Ax1 and Ax2 return to their start positions, Ax3
        // and Ax4 return to their start rotations, and the frame ends.
        if(float.TryParse(Ax1Input.text, out ax1Data) == false || float.TryParse(Ax2Input.text, out ax2Data) == false || float.TryParse(Ax3Input.text, out ax3Data) == false || float.TryParse(Ax4Input.text, out ax4Data) == false)
        {
            Ax1.transform.position = ax1InitPos;
            Ax2.transform.position = ax2InitPos;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;

            return;
        }
        
        // Ax1 travels along x to ax1Data. Ax2 follows to the same x at its start height, with its
        // y scale set to half its start value.
        Ax1.transform.position = new Vector3 (ax1Data, Ax1.transform.position.y, Ax1.transform.position.z);
        Ax2.transform.position = new Vector3 (ax1Data, ax2InitPos.y, Ax1.transform.position.z);
        Ax2.transform.localScale = new Vector3(Ax2.transform.localScale.x, ax2InitScale.y / 2, Ax2.transform.localScale.z);

        // Ax3 is held at its start height while it moves with Ax1. Since ax3Data is added to
        // ax2Data, it gives Ax4's angle relative to Ax3.
        Ax3.transform.position = new Vector3 (Ax3.transform.position.x, ax3InitPos.y, Ax3.transform.position.z);
        Ax3.transform.rotation = Quaternion.AngleAxis(ax2Data, new Vector3(0, 1, 0));
        Ax4.transform.rotation = Quaternion.AngleAxis(ax2Data + ax3Data,new Vector3(0, 1, 0));

    }
}
