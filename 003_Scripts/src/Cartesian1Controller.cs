/*
 * Moves a two-axis gantry model from two text fields. Start finds the Link1, Link2 and ToolZ chain
 * under this object and stores the start world positions of Link2 and ToolZ. Each frame Update
 * parses both fields and, only if both are numbers, places Link2 and ToolZ at their start position
 * plus the typed values.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian1Controller : MonoBehaviour
{
    [Header("Link2 Aixs")]
    public InputField Ax1Input;
    [Header("ToolZ Aixs")]
    public InputField Ax2Input;

    private GameObject Link1;
    private GameObject Link2;
    private GameObject ToolZ;

    private Vector3 Link2InitPos;
    private Vector3 ToolZInitPos;

    // Start is called before the first frame update
    void Start()
    {
        Link1 = transform.Find("Link1").gameObject;
        Link2 = Link1.transform.Find("Link2").gameObject;
        ToolZ = Link2.transform.Find("ToolZ").gameObject;

        Link2InitPos = Link2.transform.position;
        ToolZInitPos = ToolZ.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1, ax2;
        // An empty or non-numeric field turns the frame into a no-op, so the model keeps its last
        // valid pose.
        bool isValid = float.TryParse(Ax1Input.text, out ax1);

        if (float.TryParse(Ax2Input.text, out ax2))
            isValid = isValid && true;
        else
            isValid = isValid && false;

        if (!isValid)
            return;

        // Offsets are added to the stored start, not to the current position, so a value of 5 on a
        // start x of 10 gives x 15 on every frame. Link2 is set first because moving it also drags
        // its child ToolZ, whose absolute position is then set.
        Link2.transform.position = new Vector3(Link2InitPos.x + ax1, Link2InitPos.y, Link2InitPos.z);
        ToolZ.transform.position = new Vector3(ToolZInitPos.x + ax1, ToolZInitPos.y, ToolZInitPos.z + ax2);
    }
}
