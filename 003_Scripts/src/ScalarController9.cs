using UnityEngine;
using UnityEngine.UI;

public class ScalarController9 : MonoBehaviour
{
    public RobotSelector RobotSelector;

    public InputField Ax1Input;

    public InputField Ax2Input;
    public InputField Ax3Input;

    private GameObject Ax1;
    private GameObject Ax2;
    private GameObject Ax3;

    // Start is called before the first frame update
    void Start()
    {
        // Ax2 and Ax3 are looked up nested, so this relies on the joints already being parented
        // into a chain.
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // float.TryParse uses the current culture; the frame is skipped on empty or non-numeric text.
        if (!float.TryParse(Ax1Input.text, out float ax1Input) ||
            !float.TryParse(Ax2Input.text, out float ax2Input) ||
            !float.TryParse(Ax3Input.text, out float ax3Input))
        {
            return;
        }

        Ax1.transform.rotation = Quaternion.AngleAxis(ax1Input, new Vector3(0, 1, 0));
        // Both turn about Y, so a world angle of ax1 + ax2 equals ax2 relative to Ax1. For
        // example, 30 and 20 give 50 degrees.
        Ax2.transform.rotation = Quaternion.AngleAxis(ax1Input + ax2Input, new Vector3(0, 1, 0));
        Ax3.transform.localRotation = Quaternion.AngleAxis(ax3Input, new Vector3(0, 1, 0));
    }
}
