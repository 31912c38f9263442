/*
 * Tints this object's material toward red by a 0–100 load value typed into an input field.
 */
using UnityEngine;
using UnityEngine.UI;

// ロボット駆動時の負荷を指定したモデルの色の変化で表す

public class LoadColorController : MonoBehaviour
{
    public InputField LoadInput;
    private Material material;
    private Color defaultColor;

    // Start is called before the first frame update
    void Start()
    {
        // Reading .material gives this renderer its own material instance, so the tint changes
        // only this object.
        material = GetComponent<Renderer>().material;
        defaultColor = material.color;
    }

    // Update is called once per frame
    void Update()
    {
        float load;
        // Non-numeric text leaves the last colour as it was.
        if (!float.TryParse(LoadInput.text, out load)) { return; }
        // At 100 red reaches 1 and green and blue halve, e.g. grey 0.5 at load 50 gives (0.75,
        // 0.375, 0.375).
        float redLoad = defaultColor.r + (1f - defaultColor.r) * load / 100;
        float greenLoad = defaultColor.g - defaultColor.g * load / 100 / 2f;
        float blueLoad = defaultColor.b - defaultColor.b * load / 100 / 2f;
        Color newColor = new Color(redLoad, greenLoad, blueLoad, material.color.a);
        material.SetColor("_Color", newColor);
    }
}
