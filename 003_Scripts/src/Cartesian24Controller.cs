/*
 * Positions three linear axes and a rotary tool from four text fields. Start walks Link1, Link2,
 * Link3, ToolZ and Ax4 and stores the start world positions of Link2 and Link3, since ToolZ and
 * Ax4 ride along as Link3's descendants. Each frame Update parses all four fields and, only when
 * every one is a number, moves Link2 and Link3, then turns Ax4 about its local Y.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian24Controller : MonoBehaviour
{
    [Header("Link1 Aixs")]
    public InputField Ax1Input;
    [Header("Link2 Aixs")]
    public InputField Ax2Input;
    [Header("Link3 Aixs")]
    public InputField Ax3Input;
    [Header("ToolZ Aixs")]
    public InputField Ax4Input;

    private GameObject Link1;
    private GameObject Link2;
    private GameObject Link3;
    private GameObject ax4;

    // Start is called before the first frame update
    void Start()
    {
        Link1 = transform.Find("Link1").gameObject;
        Link2 = Link1.transform.Find("Link2").gameObject;
        Link3 = Link2.transform.Find("Link3").gameObject;
        GameObject ToolZ = Link3.transform.Find("ToolZ").gameObject;
        ax4 = ToolZ.transform.Find("Ax4").gameObject;

        Link2InitPos = Link2.transform.position;
        Link3InitPos = Link3.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1, ax2, ax3, ax4;
        bool isValid = float.TryParse(Ax1Input.text, out ax1);

        if (float.TryParse(Ax2Input.text, out ax2))
            isValid = isValid && true;
        else
            isValid = isValid && false;

        if (float.TryParse(Ax3Input.text, out ax3))
            isValid = isValid && true;
        else
            isValid = isValid && false;

        if (float.TryParse(Ax4Input.text, out ax4))
            isValid = isValid && true;
        else
            isValid = isValid && false;

        if (!isValid)
            return;

        Link2.transform.position = new Vector3(Link2InitPos.x + ax1, Link2InitPos.y, Link2InitPos.z);
        // Link3 repeats the first value on X to stay with its parent Link2, takes the second on Z
        // and the third on Y: a start of (0,0,0) with fields 10, 20 and 30 gives (10, 30, 20).
        // Link2 is placed first because moving it also carries Link3.
        Link3.transform.position = new Vector3(Link3InitPos.x + ax1, Link3InitPos.y + ax3, Link3InitPos.z + ax2);
        this.ax4.transform.localRotation = Quaternion.AngleAxis(ax4, new Vector3(0, 1, 0));
    }

    private Vector3 Link2InitPos;
    private Vector3 Link3InitPos;
}
