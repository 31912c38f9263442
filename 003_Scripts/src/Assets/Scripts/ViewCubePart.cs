/*
 * Makes one part of a view cube react to the mouse each frame. If any UI element tagged "UIObject"
 * is under the cursor, the frame is skipped. Otherwise a ray from UICamera against the "ViewCube"
 * layer decides whether this part is the nearest hit. A hovered part turns opaque grey and, on a
 * left-button press, raises Clicked with the object's name. Any other part gets back the colour
 * saved in Start with a semi-transparent shader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Scripts
{
    // キューブの各パーツを処理するコンポーネント
    public class ViewCubePart : MonoBehaviour
    {
        /// <summary>
        /// Used to build the view-cube ray; it must be assigned before the first Update.
        /// </summary>
        public Camera UICamera;

        /// <summary>キューブのパーツがクリックされたときに、クリックされたパーツの名前を引数に発火する</summary>
        public event Action<string> Clicked;

        /// <summary>パーツの通常色</summary>
        Color color;

        void Start()
        {
            // Captured once at start; SetLeaveColor writes it back on every frame the part is not
            // hovered.
            color = transform.gameObject.GetComponent<Renderer>().material.color;
        }

        void Update()
        {
            // 後ろにUIがあるかの判定
            PointerEventData pointerEventData = new PointerEventData(EventSystem.current);
            pointerEventData.position = Input.mousePosition;
            List<RaycastResult> result = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointerEventData, result);
            // When UI is under the cursor, the frame ends before either colour setter runs, so the
            // part keeps its last look, hovered or not.
            if (result.Any(r => r.gameObject.tag == "UIObject"))
            {
                return;
            }

            // viewCubeのパーツへのRayツールの作成
            if (!Physics.Raycast(UICamera.ScreenPointToRay(Input.mousePosition), out var hit, Mathf.Infinity, 1 << LayerMask.NameToLayer("ViewCube"))
                || hit.collider?.gameObject != gameObject)
            {
                // Reached when nothing on the ViewCube layer is hit, or when the nearest hit
                // belongs to another part, because Raycast reports only the closest collider.
                SetLeaveColor();

                return;
            }

            SetEnterColor();

            // 左クリックされたら
            if (Input.GetMouseButtonDown(0))
            {
                // Fires only on the frame the button goes down, so holding the button does not
                // repeat the event.
                Clicked?.Invoke(name);
            }
        }

        /// <summary>ViewCubePartから離れたときの色の設定</summary>
        void SetLeaveColor()
        {
            // Both colour setters run again on every frame that reaches them, reassigning the
            // shader and colour even when nothing has changed.
            gameObject.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/SemiTransparent");
            gameObject.GetComponent<Renderer>().material.color = color;
        }



        /// <summary>ViewCubePartにカーソルが触れたときの色の設定</summary>
        void SetEnterColor()
        {
            gameObject.GetComponent<Renderer>().material.shader = Shader.Find("Unlit/Color");
            gameObject.GetComponent<Renderer>().material.color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }

    }
}
