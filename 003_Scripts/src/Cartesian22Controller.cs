/*
 * Positions a gantry whose Link3 moves in X and Y from three text fields. Start walks Link1,
 * Link3, ToolZ and Ax3 but stores only Link3's start world position, because ToolZ and Ax3 follow
 * Link3 as its descendants. Each frame Update parses all three fields and, only when every one
 * parses, places Link3 at its start plus (first, second, 0) and sets Ax3's rotation about local Y
 * to the third value in degrees.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian22Controller : MonoBehaviour
{
    [Header("Link2 Aixs")]
    public InputField Ax1Input;
    [Header("Link3 Aixs")]
    public InputField Ax2Input;
    [Header("ToolZ Aixs")]
    public InputField Ax3Input;

    private GameObject Link1;
    private GameObject Link3;
    private GameObject ax3;

    // Start is called before the first frame update
    void Start()
    {
        Link1 = transform.Find("Link1").gameObject;
        Link3 = Link1.transform.Find("Link3").gameObject;
        // ToolZ is only a step on the way to Ax3, so it stays a local.
        GameObject ToolZ = Link3.transform.Find("ToolZ").gameObject;
        ax3 = ToolZ.transform.Find("Ax3").gameObject;

        Link3InitPos = Link3.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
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

        Link3.transform.position = new Vector3(Link3InitPos.x + ax1, Link3InitPos.y + ax2, Link3InitPos.z);
        this.ax3.transform.localRotation = Quaternion.AngleAxis(ax3, new Vector3(0, 1, 0));
    }

    private Vector3 Link3InitPos;
}
