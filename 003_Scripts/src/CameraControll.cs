/*
 * Moves an orthographic camera rig with the mouse and keeps a zoom slider in step with the
 * camera's orthographic size. The wheel zooms, the right button pans, and the left button rotates
 * unless the pointer is over UI. The Look methods snap the rig to fixed orientations without
 * moving it. The slider is inverted: its value is maxValue minus the size, so moving it toward max
 * zooms in, and OnScaleValueChanged maps it back the same way.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Linq;

public class CameraControll : MonoBehaviour
{
    public Slider ScaleSlider;
    /// <summary>
    /// Scales both the mouse rotation and the wheel zoom, so changing it also changes zoom speed.
    /// </summary>
    [SerializeField] private float rotateSpeed = 1f;
    [SerializeField] private GameObject player;
    [SerializeField] private Camera cam;
    [SerializeField] private Vector3 axisPos;
    [SerializeField] private float scroll;

    private Vector3 _startMousePos;
    private Vector3 _presentCamPos;

    void Start()
    {
        // Fixed starting pose and size. The slider is set from the size straight afterwards so the
        // two agree from the first frame.
        transform.position = new Vector3(37, 98, 126);
        transform.eulerAngles = new Vector3(-64, -161, 0);
        cam.orthographicSize = 525;
        ScaleSlider.value = ScaleSlider.maxValue - cam.orthographicSize;
    }

    void Update()
    {
        // Nothing is done unless a mouse button is held or the wheel moved this frame.
        if (!Input.GetMouseButton(0) && !Input.GetMouseButton(1) && Input.mouseScrollDelta.y == 0)
        {
            return;
        }

        //scroll
        scroll = Input.mouseScrollDelta.y;
        // Each wheel step changes the size by 15 times rotateSpeed, and wheel up makes it smaller:
        // size 525 with delta 1 and speed 1 gives 510. The result is clamped to the slider's
        // range, and the clamp also runs on frames where only a button is held.
        var scale = cam.orthographicSize + (scroll * rotateSpeed * -15f);
        if (scale < ScaleSlider.minValue)
        {
            scale = ScaleSlider.minValue;
        }
        else if (scale > ScaleSlider.maxValue)
        {
            scale = ScaleSlider.maxValue;
        }
        cam.orthographicSize = scale;
        ScaleSlider.value = ScaleSlider.maxValue - cam.orthographicSize;
        if (Input.GetMouseButton(1))
        {
            // Pan distance scales with size / 300 so the move looks about the same on screen at
            // any zoom: a mouse axis value of 1 moves 20 units at size 300 and 40 units at size
            // 600.
            Vector3 _shift = new Vector3(Input.GetAxis("Mouse X") * -20 * (cam.orthographicSize / 300),
                                         0,
                                         Input.GetAxis("Mouse Y") * -20 * (cam.orthographicSize / 300));

            // Rotating the offset by the rig's rotation makes the pan follow the current view
            // direction.
            transform.position += transform.rotation * _shift;
        }
        else if (Input.GetMouseButton(0))
        {
            // Left-drag is ignored when there is no event system, when a UI element is selected,
            // or when any raycast hit under the pointer is tagged UIObject. This keeps drags over
            // the interface from turning the view.
            EventSystem current = EventSystem.current;
            if (current == null)
            {
                return;
            }

            GameObject selectedUIObject = current.currentSelectedGameObject;
            if (selectedUIObject != null)
            {
                return;
            }

            PointerEventData pointer = new PointerEventData(EventSystem.current);
            pointer.position = Input.mousePosition;
            List<RaycastResult> result = new List<RaycastResult>();

            EventSystem.current.RaycastAll(pointer, result);
            if (result.Any(r => r.gameObject.tag == "UIObject"))
            {
                return;
            }


            //rotation
            Vector3 tangle = new Vector3(Input.GetAxis("Mouse X") * rotateSpeed, Input.GetAxis("Mouse Y") * -rotateSpeed, 0);

            // Both turns pivot on the rig's own position, so it rotates in place: yaw about world
            // up, then pitch about its own updated right axis.
            transform.RotateAround(transform.position, Vector3.up, tangle.x);
            transform.RotateAround(transform.position, transform.right, tangle.y);
        }
    }

    public void OnScaleValueChanged()
    {
        // Inverse of the mapping used in Start and Update: with max 1000 and value 400 the size
        // becomes 600.
        cam.orthographicSize = ScaleSlider.maxValue - ScaleSlider.value;
    }

    public void LookFront()
    {
        // Each preset sets only the euler angles; position and zoom stay as they are.
        transform.eulerAngles = new Vector3(-90, 180, 0);
    }
    public void LookBack()
    {
        transform.eulerAngles = new Vector3(-90, 0, 0);
    }
    public void LookTop()
    {
        transform.eulerAngles = new Vector3(0, 0, 0);
    }
    public void LookBottom()
    {
        transform.eulerAngles = new Vector3(-180, 180, 0);
    }
    public void LookRight()
    {
        transform.eulerAngles = new Vector3(-90, -90, 0);
    }
    public void LookLeft()
    {
        transform.eulerAngles = new Vector3(-90, 0, 90);
    }
    public void LookFrontLeft()
    {
        transform.eulerAngles = new Vector3(-90, 135, 0);
    }
    public void LookFrontRight()
    {
        transform.eulerAngles = new Vector3(-90, 135, 90);
    }
    public void LookFrontBottomRight()
    {
        transform.eulerAngles = new Vector3(-135, -135, 0);
    }
    public void LookFrontBottomLeft()
    {
        transform.eulerAngles = new Vector3(-135, 135, 0);
    }
    public void LookFrontBottom()
    {
        transform.eulerAngles = new Vector3(-45, 0, -180);
    }
    public void LookFrontTopRight()
    {
        transform.eulerAngles = new Vector3(315, 225, 0);
    }
    public void LookFrontTopLeft()
    {
        transform.eulerAngles = new Vector3(-45, 135, 0);
    }
    public void LookFrontTop()
    {
        transform.eulerAngles = new Vector3(315, 180, 0);
    }
    public void LookTopBackLeft()
    {
        transform.eulerAngles = new Vector3(315, 45, 0);
    }
    public void LookTopBackRight()
    {
        transform.eulerAngles = new Vector3(315, -45, 0);
    }
    public void LookTopBack()
    {
        transform.eulerAngles = new Vector3(315, 0, 0);
    }
    public void LookTopRight()
    {
        transform.eulerAngles = new Vector3(315, -90, 0);
    }
    public void LookTopLeft()
    {
        transform.eulerAngles = new Vector3(315, 90, 0);
    }
    public void LookRightBottom()
    {
        transform.eulerAngles = new Vector3(-135, -90, 0);
    }
    public void LookLeftBottom()
    {
        transform.eulerAngles = new Vector3(225, 90, 0);
    }
    public void LookBackRight()
    {
        transform.eulerAngles = new Vector3(-90, -45, 0);
    }
    public void LookBackLeft()
    {
        transform.eulerAngles = new Vector3(-90, 45, 0);
    }
    public void LookBackBottomRight()
    {
        transform.eulerAngles = new Vector3(-135, -45, 0);
    }
    public void LookBackBottomLeft()
    {
        transform.eulerAngles = new Vector3(-135, 45, 0);
    }
    public void LookBackBottom()
    {
        transform.eulerAngles = new Vector3(-135, 0, 0);
    }
}
