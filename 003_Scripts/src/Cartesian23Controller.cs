/*
 * Positions a three-axis model from three text fields, with Link3 as the unmoved top of the chain
 * Link3, Link2, ToolZ, Ax3. Start stores the start world positions of Link2 and ToolZ. Each frame
 * Update parses every field and, only when all of them parse, raises Link2 and ToolZ by the second
 * value, moves ToolZ along Z by the first, and turns Ax3 about its local Y by the third in
 * degrees.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian23Controller : MonoBehaviour
{
    [Header("Link2 Aixs")]
    public InputField Ax1Input;
    [Header("Link3 Aixs")]
    public InputField Ax2Input;
    [Header("ToolZ Aixs")]
    public InputField Ax3Input;

    private GameObject Link2;
    private GameObject Link3;
    private GameObject ToolZ;
    private GameObject ax3;

    // Start is called before the first frame update
    void Start()
    {
        Link3 = transform.Find("Link3").gameObject;
        Link2 = Link3.transform.Find("Link2").gameObject;
        ToolZ = Link2.transform.Find("ToolZ").gameObject;
        ax3 = ToolZ.transform.Find("Ax3").gameObject;

        Link2InitPos = Link2.transform.position;
        ToolZInitPos = ToolZ.transform.position;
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

        // The first value acts only on ToolZ's Z and never on Link2. Link2 is set before its child
        // ToolZ, so the parent's move does not shift ToolZ after ToolZ's absolute placement.
        Link2.transform.position = new Vector3(Link2InitPos.x, Link2InitPos.y + ax2, Link2InitPos.z);
        ToolZ.transform.position = new Vector3(ToolZInitPos.x, ToolZInitPos.y + ax2, ToolZInitPos.z + ax1);
        this.ax3.transform.localRotation = Quaternion.AngleAxis(ax3, new Vector3(0, 1, 0));
    }

    private Vector3 Link2InitPos;
    private Vector3 ToolZInitPos;
}
