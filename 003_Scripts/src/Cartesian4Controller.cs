/*
 * Moves a three-axis gantry from three text fields. Start finds Link1, then Link2 under it and
 * Link3 under Link2, and saves the world positions of the two moving links. Update shifts Link2
 * along x by the first value and Link3 by the first, third and second values on x, y and z. Input
 * that won't parse leaves the last pose in place.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian4Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    private GameObject Link1;
    private GameObject Link2;
    private GameObject Link3;

    //オフセットオブジェクトの初期位置
    private Vector3 Link2InitPos;
    private Vector3 Link3InitPos;

    // Start is called before the first frame update
    void Start()
    {
        Link1 = transform.Find("Link1").gameObject;
        Link2 = Link1.transform.Find("Link2").gameObject;
        Link3 = Link2.transform.Find("Link3").gameObject;

        Link2InitPos = Link2.transform.position;
        Link3InitPos = Link3.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1Input;
        bool isFloatAx1 = float.TryParse(Ax1Input.text, out ax1Input);
        float ax2Input;
        bool isFloatAx2 = float.TryParse(Ax2Input.text, out ax2Input);
        float ax3Input;
        bool isFloatAx3 = float.TryParse(Ax3Input.text, out ax3Input);

        if (!isFloatAx1 || !isFloatAx2 || !isFloatAx3)
        {
            return;
        }

        // Link3 is Link2's child, so it is set after its parent moves and its full world offset
        // then holds wherever Link2 went.
        Link2.transform.position = new Vector3(Link2InitPos.x + ax1Input, Link2InitPos.y, Link2InitPos.z);
        Link3.transform.position = new Vector3(Link3InitPos.x + ax1Input, Link3InitPos.y + ax3Input, Link3InitPos.z + ax2Input);
    }
}
