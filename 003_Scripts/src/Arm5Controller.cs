/*
 * Poses a nested five-joint chain each frame from four text fields, writing local rotations in
 * degrees; if any field fails to parse, Ax1–Ax4 go back to the world rotations recorded in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arm5Controller : MonoBehaviour {
	public InputField Ax1Input, Ax2Input, Ax3Input, Ax4Input;
	GameObject Ax1, Ax2, Ax3, Ax4, Ax5;
	Quaternion ax1InitRotation, ax2InitRotation, ax3InitRotation, ax4InitRotation;

	void Start() {
		Ax1 = transform.Find("Ax1").gameObject;
		Ax2 = Ax1.transform.Find("Ax2").gameObject;
		Ax3 = Ax2.transform.Find("Ax3").gameObject;
		Ax4 = Ax3.transform.Find("Ax4").gameObject;
		Ax5 = Ax4.transform.Find("Ax5").gameObject;

		ax1InitRotation = Ax1.transform.rotation;
		ax2InitRotation = Ax2.transform.rotation;
		ax3InitRotation = Ax3.transform.rotation;
		ax4InitRotation = Ax4.transform.rotation;
	}

	void Update() {
		float ax1, ax2, ax3, ax4;
		if (!float.TryParse(Ax1Input.text, out ax1) || !float.TryParse(Ax2Input.text, out ax2) || !float.TryParse(Ax3Input.text, out ax3) || !float.TryParse(Ax4Input.text, out ax4)) {
			Ax1.transform.rotation = ax1InitRotation;
			Ax2.transform.rotation = ax2InitRotation;
			Ax3.transform.rotation = ax3InitRotation;
			Ax4.transform.rotation = ax4InitRotation;
			return;
		}

		Ax1.transform.localRotation = Quaternion.AngleAxis(ax1, new Vector3(0, 1, 0));
		Ax2.transform.localRotation = Quaternion.AngleAxis(ax2, new Vector3(1, 0, 0));
		// Subtracting ax2 cancels Ax2's pitch, so Ax3 pitches 90 + ax3 relative to Ax1: ax2 = 30
		// and ax3 = 10 give 30 + 70 = 100.
		Ax3.transform.localRotation = Quaternion.AngleAxis(90.0f - ax2 + ax3, new Vector3(1, 0, 0));
		// Undoing ax3 holds Ax4 at 90 degrees relative to Ax1 (100 − 10 in the example above).
		Ax4.transform.localRotation = Quaternion.AngleAxis(- ax3, new Vector3(1, 0, 0));
		Ax5.transform.localRotation = Quaternion.AngleAxis(-ax4, new Vector3(0, 0, 1));
	}
}
