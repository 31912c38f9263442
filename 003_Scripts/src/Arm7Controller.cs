/*
 * Turns three typed numbers into joint angles every frame and sends all three joints back to their
 * starting world rotations whenever any field is not a number. The joints are looked up as a
 * nested path (Ax2 under Ax1, Ax3 under Ax2), so turning an upper joint also carries the ones
 * below it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm7Controller : MonoBehaviour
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

    private Quaternion ax1InitRotation;
    private Quaternion ax2InitRotation;
    private Quaternion ax3InitRotation;

    // Start is called before the first frame update
    void Start()
    {
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Arm1 = Ax1.transform.Find("Link1").gameObject;
        Arm2 = Ax2.transform.Find("Link2").gameObject;
        Arm3 = Ax3.transform.Find("Link3").gameObject;

        // The pose used whenever input cannot be parsed is saved here, before Update first runs.
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1Deg;
        float ax2Deg;
        float ax3Deg;

        // The && stops at the first field that fails to parse, such as an empty one, and the whole
        // set is reset.
        if(float.TryParse(Ax1Input.text, out ax1Deg) && float.TryParse(Ax2Input.text, out ax2Deg) && float.TryParse(Ax3Input.text, out ax3Deg))
        {
            // Each angle replaces the local rotation and does not add to it, so "45" means 45
            // degrees about local X from the parent, and "0" gives identity, which need not match
            // the saved pose.
            Ax1.transform.localRotation = Quaternion.AngleAxis(ax1Deg, new Vector3(1f, 0f, 0f));
            Ax2.transform.localRotation = Quaternion.AngleAxis(ax2Deg, new Vector3(1f, 0f, 0f));
            Ax3.transform.localRotation = Quaternion.AngleAxis(ax3Deg, new Vector3(1f, 0f, 0f));
        }
        else
        {
            // Parents are restored before children, because a child's world rotation is set
            // relative to where its parent is at that moment.
            Ax1.transform.rotation = ax1InitRotation;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
        }
    }
}
