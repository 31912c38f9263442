/*
 * Keeps the tool settings toggles in step with user input. Any slider or toggle change inside the
 * panel turns mainToggle on. A mouse press that hits neither the panel nor this object turns
 * panelToggle off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Tool setting パネルを制御するもの
public class ToolPanelControl : MonoBehaviour
{
    [SerializeField] Toggle mainToggle;
    [SerializeField] GameObject panel;
    [SerializeField] Toggle panelToggle;

    void Awake()
    {
        // WebGLで画面外のUI状態を取得できないため、画面のあらゆる状態をアクティブにしておき、Startで非アクティブにする
        panel.gameObject.SetActive(true);
    }
    
    // Start is called before the first frame update
    void Start()
    {
        // The search includes inactive children, because the panel was hidden on the line above.
        panel.gameObject.SetActive(false);
        // SliderとToggleの値が変更されたときに、ToggleをOnにする
        foreach (Slider slider in panel.GetComponentsInChildren<Slider>(true))
        {
            slider.onValueChanged.AddListener((float val) => SetToggleStatus(true));
        }
        foreach (Toggle toggle in panel.GetComponentsInChildren<Toggle>(true))
        {
            toggle.onValueChanged.AddListener((bool val) => SetToggleStatus(true));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // 画面のアクティブ要素のクリック処理(OnFolderToggleValueChanged)が優先的に処理され、画面の外の状態を取得できない
        // 恐らくUnityのバグだが、回避策として毎フレームマウスが押されているかを判定し、ToggleをOffに強制している
        if (Input.GetMouseButton((int)PointerEventData.InputButton.Left) || Input.GetMouseButton((int)PointerEventData.InputButton.Right))
        {
            var eventData = new PointerEventData(EventSystem.current);
            eventData.position = Input.mousePosition;
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, raycastResults);
            // RaycastAll collects every UI element under the pointer. The check repeats on every
            // frame that either button is held, and the panel stays open only if the panel or this
            // object is hit.
            if (!raycastResults.Any(r => r.gameObject.Equals(panel) || r.gameObject.Equals(gameObject)))
            {
                panelToggle.isOn = false;
            }
        }
    }

    private void SetToggleStatus(bool isOn)
    {
        mainToggle.isOn = isOn;
    }
}
