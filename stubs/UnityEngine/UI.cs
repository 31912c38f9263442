// Stand-in for Unity's events, event system and UI widgets (UnityEngine.Events,
// UnityEngine.EventSystems, UnityEngine.UI): values are held and change events fire as in Unity;
// nothing is drawn and no pointer exists.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        event UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call) => listeners += call;
        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        public GameObject currentSelectedGameObject { get; set; }

        /// <summary>
        /// An empty body: the result list is left as it is. Unity's RaycastAll fills it with the
        /// hits under the pointer.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { }
    }

    public class PointerEventData
    {
        public enum InputButton { Left = 0, Right = 1 }

        public PointerEventData(EventSystem eventSystem) { }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        bool pressed;

        /// <summary>
        /// Nothing here sets pressed to true, so IsPressed always gives false in this stub. Unity's
        /// reflects the pointer state.
        /// </summary>
        protected bool IsPressed() => pressed;

        public virtual void OnPointerUp(PointerEventData eventData) => pressed = false;
    }

    public class Button : Selectable { }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float current;

        public SliderEvent onValueChanged { get; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;

        public float value
        {
            get => current;
            set
            {
                var v = value < minValue ? minValue : value > maxValue ? maxValue : value;
                if (current == v) return;
                current = v;
                onValueChanged.Invoke(current);
            }
        }
    }
}
