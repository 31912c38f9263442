/*
 * Moves a two-axis gantry from two text fields. Link2 rises by the second value, and ToolZ, found
 * beneath it, also shifts along z by the first value, both measured from world positions saved in
 * Start. Input that won't parse leaves the last pose in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian3Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;

    private GameObject link2;
    private GameObject link3;
    private GameObject ToolZ;

    private Vector3 Link2InitPos;
    private Vector3 ToolZInitPos;

    // Start is called before the first frame update
    void Start()
    {
        link3 = transform.Find("Link3").gameObject;
        link2 = link3.transform.Find("Link2").gameObject;
        ToolZ = link2.transform.Find("ToolZ").gameObject;

        Link2InitPos = link2.transform.position;
        ToolZInitPos = ToolZ.transform.position;

    }

    // Update is called once per frame
    void Update()
    {
        float ax1Input;
        bool isFloatAx1 = float.TryParse(Ax1Input.text, out ax1Input);
        float ax2Input;
        bool isFloatAx2 = float.TryParse(Ax2Input.text, out ax2Input);

        if (!isFloatAx1 || !isFloatAx2)
        {
            return;
        }
        // Link2 is placed first because ToolZ is its child: setting ToolZ's world position
        // afterwards keeps it from being carried a second time.
        link2.transform.position = new Vector3(Link2InitPos.x, Link2InitPos.y + ax2Input, Link2InitPos.z);
        ToolZ.transform.position = new Vector3(ToolZInitPos.x, ToolZInitPos.y + ax2Input, ToolZInitPos.z + ax1Input);
    }
}
