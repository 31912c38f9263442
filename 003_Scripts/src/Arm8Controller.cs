/*
 * Lets four joints be posed from four text fields each frame, and puts them back to the world
 * rotations saved in Start if any field fails to parse. The joints form a nested chain, Ax1 to
 * Ax4, so each angle is applied relative to the joint above it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm8Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;
    public InputField Ax3Input;
    public InputField Ax4Input;

    private GameObject Ax1;
    private GameObject Ax2;
    private GameObject Ax3;
    private GameObject Ax4;

    private Quaternion ax1InitRotation;
    private Quaternion ax2InitRotation;
    private Quaternion ax3InitRotation;
    private Quaternion ax4InitRotation;
    // Start is called before the first frame update
    void Start()
    {
        Ax1 = transform.Find("Ax1").gameObject;
        Ax2 = Ax1.transform.Find("Ax2").gameObject;
        Ax3 = Ax2.transform.Find("Ax3").gameObject;
        Ax4 = Ax3.transform.Find("Ax4").gameObject;

        // Saved after the lookups and before the first Update, as the fallback pose.
        ax1InitRotation = Ax1.transform.rotation;
        ax2InitRotation = Ax2.transform.rotation;
        ax3InitRotation = Ax3.transform.rotation;
        ax4InitRotation = Ax4.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        float ax1Deg;
        float ax2Deg;
        float ax3Deg;
        float ax4Deg;

        // The parses short-circuit, so one bad or empty field skips the rest and takes the reset
        // branch.
        if (float.TryParse(Ax1Input.text, out ax1Deg) && float.TryParse(Ax2Input.text, out ax2Deg) && float.TryParse(Ax3Input.text, out ax3Deg) && float.TryParse(Ax4Input.text, out ax4Deg))
        {
            // The first joint turns about local Y and the other three turn about local X, for
            // example "90" on Ax1 turns the whole chain a quarter turn about Y. Values set the
            // local rotation outright, so "0" means identity.
            Ax1.transform.localRotation = Quaternion.AngleAxis(ax1Deg, new Vector3(0f, 1f, 0f));
            Ax2.transform.localRotation = Quaternion.AngleAxis(ax2Deg, new Vector3(1f, 0f, 0f));
            Ax3.transform.localRotation = Quaternion.AngleAxis(ax3Deg, new Vector3(1f, 0f, 0f));
            Ax4.transform.localRotation = Quaternion.AngleAxis(ax4Deg, new Vector3(1f, 0f, 0f));
        }
        else
        {
            // The order runs from parent to child so that each saved world rotation is applied
            // after its parent is already back in place.
            Ax1.transform.rotation = ax1InitRotation;
            Ax2.transform.rotation = ax2InitRotation;
            Ax3.transform.rotation = ax3InitRotation;
            Ax4.transform.rotation = ax4InitRotation;
        }
    }
}
