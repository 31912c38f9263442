/*
 * This is a button that sends itself a pointer-up when the application loses focus while it is
 * held, so it does not stay stuck pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CustomButton : UnityEngine.UI.Button
{
    public EventSystem EventSystem;

    void OnApplicationFocus(bool focus)
    {
        if(!focus && IsPressed())
        {
            OnPointerUp(new PointerEventData(EventSystem));
        }
    }
}
