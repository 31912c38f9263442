/*
 * Drives a robot arm model from three text fields each frame. The first value lengthens a vertical
 * link and lifts the P2 joint, the second turns P2 about its local Y axis, and the third lengthens
 * a horizontal link and moves ArmPoint along Z. Start must run first: it finds the P1–P5 chain and
 * records the starting rotation and link transforms. Update restores those values whenever a field
 * fails to parse.
 */
using UnityEngine;
using UnityEngine.UI;


public class Polar4Controller : MonoBehaviour
{
    public RobotSelector robotSelector;

    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    private Transform p1, p2, p3, p4, p5;
    private Transform armpoint;

    private Transform link_L;
    private Transform link_T;
    private Quaternion p2InitRotation;
    private Vector3 linkLInitScale;
    private Vector3 linkLInitPos;
    private Vector3 linkTInitScale;
    private Vector3 linkTInitPos;

    // Start is called before the first frame update
    void Start()
    {
        p1 = transform.Find("P1").gameObject.transform;
        p2 = p1.Find("P2").gameObject.transform;
        p3 = p2.Find("P3").gameObject.transform;
        p4 = p3.Find("P4").gameObject.transform;
        p5 = p4.Find("P5").gameObject.transform;
        armpoint = p5.Find("ArmPoint").gameObject.transform;

        link_L = p1.Find("Link_L").gameObject.transform;
        link_T = p5.Find("Link_T").gameObject.transform;

        p2InitRotation = p2.rotation;
        linkLInitScale = link_L.localScale;
        linkLInitPos = link_L.localPosition;
        linkTInitScale = link_T.localScale;
        linkTInitPos = link_T.localPosition;
    }

    // Update is called once per frame
    void Update()
    {

        // All three values must parse. If one field is bad, the links and the P2 rotation are
        // reset and nothing else moves.
        if(!float.TryParse(Ax1Input.text, out float Ax1Num) || !float.TryParse(Ax2Input.text, out float Ax2Num)
            || !float.TryParse(Ax3Input.text, out float Ax3Num))
        {
            p2.rotation = p2InitRotation;
            link_L.localScale = linkLInitScale;
            link_L.localPosition = linkLInitPos;
            link_T.localScale = linkTInitScale;
            link_T.localPosition = linkTInitPos;
            return;
        }

        // The scale uses the absolute length, while the position keeps the sign. For example, -4
        // gives a scale of 4 centred at -2. Zero becomes 0.1 so the link never collapses to zero
        // scale.
        float Ax1v = Ax1Num > 0 ? (Ax1Num) : ((-1) * Ax1Num);
        if(Ax1Num == 0) Ax1v = 0.1f;
        link_L.localScale = new Vector3(link_L.localScale.x, Ax1v, link_L.localScale.z);
        link_L.localPosition = new Vector3(0, Ax1Num / 2, 0);
        p2.localPosition = new Vector3(0, Ax1Num, 0);
        p2.localRotation = Quaternion.AngleAxis(Ax2Num, new Vector3(0, 1, 0));

        float Ax3v = Ax3Num > 0 ? (Ax3Num) : ((-1) * Ax3Num);
        if(Ax3Num == 0) Ax3v = 0.1f;
        link_T.localScale = new Vector3(link_T.localScale.x, link_T.localScale.y, Ax3v);
        // The Z offset is half of Ax3Num, so the link's centre sits midway between P5 and
        // ArmPoint.
        link_T.localPosition = new Vector3(0, link_T.localScale.y/2, Ax3Num/2);
        armpoint.localPosition = new Vector3(0, 0, Ax3Num);

    }
}
