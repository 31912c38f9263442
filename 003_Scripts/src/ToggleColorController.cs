/*
 * Colours this object's Image with onColor or offColor to match the toggle, both at Start and on
 * every change.
 */
using UnityEngine;
using UnityEngine.UI;

// Toggleの背景色を切り替えるもの
public class ToggleColorController : MonoBehaviour
{
    [SerializeField] Color onColor = default;
    [SerializeField] Color offColor = default;
    [SerializeField] Toggle toggle = default;

    private Image image;

    // Start is called before the first frame update
    void Start()
    {
        toggle.onValueChanged.AddListener(OnToggleValueChanged);
        image = GetComponent<Image>();
        // Applies the current state at once, because the listener fires only on later changes.
        OnToggleValueChanged(toggle.isOn);
    }

    private void OnToggleValueChanged(bool isOn)
    {
        if (isOn)
            image.color = onColor;
        else
            image.color = offColor;
    }
}
