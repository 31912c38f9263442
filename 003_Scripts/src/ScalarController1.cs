/*
 * Drives a three-axis arm from three text fields every frame. The first two fields set rotations
 * about world y, and the third sets link3's height. Start caches the axes nested as Ax1, Ax2, Ax3,
 * each holding its own link.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScalarController1 : MonoBehaviour
{
    public RobotSelector RobotSelector;

    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;

    private GameObject Link1;
    private GameObject Link2;
    private GameObject Link3;

    private GameObject Ax1;
    private GameObject Ax2;
    private GameObject Ax3;

    private Quaternion ax1InitRotation;
    private Quaternion ax2InitRotation;

    private float length1;
    private float length2;
    private float length3;

    void Start()
    {
        Ax1 = transform.Find("Ax1").gameObject;
        Link1 = Ax1.transform.Find("Link1").gameObject;

        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Link2 = Ax2.transform.Find("Link2").gameObject;

        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Link3 = Ax3.transform.Find("Link3").gameObject;

        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;

        // Link lengths are read from world scales: z for the lying links and y for the upright
        // Link3.
        length1 = Link1.transform.lossyScale.z;
        length2 = Link2.transform.lossyScale.z;
        length3 = Link3.transform.lossyScale.y;
    }

    void Update()
    {
        // While any field holds empty or non-numeric text, the model keeps its last pose.
        if (!float.TryParse(Ax1Input.text, out float ax1Data) ||
            !float.TryParse(Ax2Input.text, out float ax2Data) ||
            !float.TryParse(Ax3Input.text, out float ax3Data))
            return;

        // 0-1 : 각도 적용
        Ax1.transform.rotation = Quaternion.AngleAxis(ax1Data, new Vector3(0, 1, 0));
        // World rotations are set directly, and Ax2's angle adds Ax1's, so ax2Data is Ax2's angle
        // relative to Ax1; inputs of 30 and 45 turn Ax2 to 75°.
        Ax2.transform.rotation = Quaternion.AngleAxis(ax1Data + ax2Data, new Vector3(0, 1, 0));

        // 0-2 : 포지션 적용
        Vector3 link3Pos = Link3.transform.position;
        // Only y changes, so Link3 keeps the x and z its rotated parents gave it, and its bottom
        // sits at BaseOffset + ax3Data.
        link3Pos.y = ax3Data + RobotSelector.BaseOffset + Link3.transform.localScale.y / 2;
        Link3.transform.position = link3Pos;
    }
}
