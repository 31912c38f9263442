/*
 * Positions a gantry with a rotary tool from three text fields. Start walks Link1, Link2, ToolZ
 * and Ax3 under this object and stores the start world positions of Link2 and ToolZ. Each frame
 * Update parses all three fields and, only if every one is a number, shifts Link2 along X, shifts
 * ToolZ along X and Z, and turns Ax3 about its local Y.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian21Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    private GameObject Link1;
    private GameObject Link2;
    private GameObject ToolZ;
    private GameObject ax3;

    void Start()
    {
        Link1 = transform.Find("Link1").gameObject;
        Link2 = Link1.transform.Find("Link2").gameObject;
        ToolZ = Link2.transform.Find("ToolZ").gameObject;
        ax3 = ToolZ.transform.Find("Ax3").gameObject;

        Link2InitPos = Link2.transform.position;
        ToolZInitPos = ToolZ.transform.position;
    }

    void Update()
    {
        // This local ax3 holds the parsed angle and hides the Ax3 object field, which is reached
        // as this.ax3 below.
        float ax1, ax2, ax3;
        bool isValid = float.TryParse(Ax1Input.text, out ax1);

        if (float.TryParse(Ax2Input.text, out ax2))
            isValid = isValid && true;
        else
            isValid = isValid && false;

        if (float.TryParse(Ax3Input.text, out ax3))
            isValid = isValid && true;
        else
            isValid = isValid && false;

        if (!isValid)
            return;

        Link2.transform.position = new Vector3(Link2InitPos.x + ax1, Link2InitPos.y, Link2InitPos.z);
        ToolZ.transform.position = new Vector3(ToolZInitPos.x + ax1, ToolZInitPos.y, ToolZInitPos.z + ax2);
        // Quaternion.AngleAxis takes degrees, and assigning localRotation rather than adding to it
        // means a value of 90 always gives 90 degrees from the parent's frame.
        this.ax3.transform.localRotation = Quaternion.AngleAxis(ax3, new Vector3(0, 1, 0));
    }

    private Vector3 Link2InitPos;

    private Vector3 ToolZInitPos;
}
