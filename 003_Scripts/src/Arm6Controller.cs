/*
 * Poses a nested five-part chain each frame from four text fields: the first value slides Ax1
 * along its local X and the rest set rotations in degrees. If any field fails to parse, Ax1's
 * start position and the start world rotations of Ax2–Ax4 are put back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm6Controller : MonoBehaviour {
	public InputField Ax1Input, Ax2Input, Ax3Input, Ax4Input;
	GameObject Ax1, Ax2, Ax3, Ax4, Ax5;
	Vector3 ax1InitPosition;
	Quaternion ax2InitRotation, ax3InitRotation, ax4InitRotation;

	void Start() {
		Ax1 = transform.Find("Ax1").gameObject;
		Ax2 = Ax1.transform.Find("Ax2").gameObject;
		Ax3 = Ax2.transform.Find("Ax3").gameObject;
		Ax4 = Ax3.transform.Find("Ax4").gameObject;
		Ax5 = Ax4.transform.Find("Ax5").gameObject;

		ax1InitPosition = Ax1.transform.localPosition;
		ax2InitRotation = Ax2.transform.rotation;
		ax3InitRotation = Ax3.transform.rotation;
		ax4InitRotation = Ax4.transform.rotation;
	}

	void Update() {
		float ax1, ax2, ax3, ax4;
		if (!float.TryParse(Ax1Input.text, out ax1) || !float.TryParse(Ax2Input.text, out ax2) || !float.TryParse(Ax3Input.text, out ax3) || !float.TryParse(Ax4Input.text, out ax4)) {
			Ax1.transform.localPosition = ax1InitPosition;
			Ax2.transform.rotation = ax2InitRotation;
			Ax3.transform.rotation = ax3InitRotation;
			Ax4.transform.rotation = ax4InitRotation;
			return;
		}

		// Only X follows the input; Y and Z keep their current local values.
		Ax1.transform.localPosition = new Vector3(ax1, Ax1.transform.localPosition.y, Ax1.transform.localPosition.z);
		Ax2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(1, 0, 0));
		// The −ax2 term cancels Ax2's pitch, so Ax3 pitches 90 + ax3 relative to Ax1, and Ax4's
		// −ax3 brings the chain back to 90.
		Ax3.transform.localRotation = Quaternion.AngleAxis(90.0f - ax2 + ax3, new Vector3(1, 0, 0));
		Ax4.transform.localRotation = Quaternion.AngleAxis(- ax3, new Vector3(1, 0, 0));
		Ax5.transform.localRotation = Quaternion.AngleAxis(-ax4, new Vector3(0, 0, 1));
	}
}
