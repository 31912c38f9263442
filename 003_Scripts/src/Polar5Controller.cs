/*
 * Drives the built robot each frame from four input fields: a vertical stroke, a rotation, a
 * radial reach and a tool rotation. Start looks the pivots up through the nested chain that
 * CreatePolar5 builds in its Awake and records the starting pose. Update parses the fields and
 * either restores that pose or moves P2 and ArmPoint and stretches the two links to match.
 */
using UnityEngine;
using UnityEngine.UI;

public class Polar5Controller : MonoBehaviour
{
    public RobotSelector robotSelector;
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    Transform p1;
    Transform p2;
    Transform p3;
    Transform p4;
    Transform p5;
    Transform armpoint;
    Transform link_L;
    Transform link_T;

    Quaternion p2InitRotation;
    Quaternion armpointInitRotation;
    Vector3 linkLInitScale;
    Vector3 linkLInitPos;
    Vector3 linkTInitScale;
    Vector3 linkTInitPos;

    void Start()
    {
        // Each Find goes one level down, so this depends on the nesting left by the rebuild.
        p1 = transform.Find("P1").gameObject.transform;
        p2 = p1.Find("P2").gameObject.transform;
        p3 = p2.Find("P3").gameObject.transform;
        p4 = p3.Find("P4").gameObject.transform;
        p5 = p4.Find("P5").gameObject.transform;
        armpoint = p5.Find("ArmPoint").gameObject.transform;
        link_L = p1.Find("Link_L").gameObject.transform;
        link_T = p5.Find("Link_T").gameObject.transform;

        // These world rotations and link sizes are what Update falls back to when any field fails
        // to parse.
        p2InitRotation = p2.rotation;
        armpointInitRotation = armpoint.rotation;

        linkLInitScale = link_L.localScale;
        linkLInitPos = link_L.localPosition;
        linkTInitScale = link_T.localScale;
        linkTInitPos = link_T.localPosition;
    }

    void Update()
    {
        // Parsing stops at the first field that fails; the recorded pose is then restored and
        // nothing else changes this frame.
        if (!float.TryParse(Ax1Input.text, out var ax_1) || !float.TryParse(Ax2Input.text, out var ax_2) ||
            !float.TryParse(Ax3Input.text, out var ax_3) || !float.TryParse(Ax4Input.text, out var ax_4))
        {
            p2.rotation = p2InitRotation;
            armpoint.rotation = armpointInitRotation;

            link_L.localScale = linkLInitScale;
            link_L.localPosition = linkLInitPos;
            link_T.localScale = linkTInitScale;
            link_T.localPosition = linkTInitPos;
            return;
        }

        // Axis 1 is a vertical stroke: Link_L takes its absolute length, or 0.1 at zero, and is
        // centred halfway, so -40 gives height 40 centred at -20.
        float l_LScaleY = ax_1 > 0 ? ax_1 : -ax_1;
        if (ax_1 == 0)
            l_LScaleY = 0.1f;
        link_L.localScale = new Vector3(link_L.localScale.x, l_LScaleY, link_L.localScale.z);
        link_L.localPosition = new Vector3(0, ax_1/2, 0);

        // P2 moves to the end of the stroke and turns about its local y by axis 2 degrees.
        p2.localPosition = new Vector3(0, ax_1, 0);
        p2.localRotation = Quaternion.AngleAxis(ax_2, new Vector3(0, 1, 0));

        // Axis 3 is the reach along P5's z, handled the same way: Link_T spans from P5 to
        // ArmPoint, which moves to z = ax_3 and turns by axis 4 degrees.
        float l_TScaleZ = ax_3 > 0 ? ax_3 : -ax_3;
        if (ax_3 == 0)
            l_TScaleZ = 0.1f;

        link_T.localScale = new Vector3(link_T.localScale.x, link_T.localScale.y, l_TScaleZ);
        link_T.localPosition = new Vector3(0, link_T.localScale.y / 2, ax_3 / 2);

        armpoint.localPosition = new Vector3(0, 0, ax_3);
        armpoint.localRotation = Quaternion.AngleAxis(ax_4, new Vector3(0, 1, 0));
    }
}
