/*
 * Moves Link3, found under Link1, to its start world position plus the first field on X and the
 * second on Y, on every frame where both fields parse.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cartesian2Controller : MonoBehaviour
{
    public InputField Ax1Input;
    public InputField Ax2Input;

    private GameObject Link1;
    private GameObject Link3;

    private Vector3 Link3InitPos;

    void Start()
    {
        Link1 = transform.Find("Link1").gameObject;
        Link3 = Link1.transform.Find("Link3").gameObject;

        Link3InitPos = Link3.transform.position;
    }

    void Update()
    {
        float ax1, ax2;
        bool isValid = float.TryParse(Ax1Input.text, out ax1);
        // The non-short-circuit &= still runs the second parse, and a failure in either field
        // leaves Link3 where it was.
        isValid &= float.TryParse(Ax2Input.text, out ax2);

        if (!isValid)
            return;

        Link3.transform.position = new Vector3(Link3InitPos.x + ax1, Link3InitPos.y + ax2, Link3InitPos.z);
    }
}
