/*
 * Each frame this gives this object's local rotation the camera rotation combined with a 90° X
 * tilt, without the inversion that CoordinateController applies.
 */
using UnityEngine;

public class CoordinateLabelController : MonoBehaviour
{
    public GameObject MainCamera;

    void Update()
    {
        Quaternion cameraRotation = MainCamera.transform.rotation;
        Quaternion mainCoordinate = Quaternion.Euler(90f, 0f, 0f);
        Vector3 eulerAngles = (cameraRotation * mainCoordinate).eulerAngles;
        transform.localEulerAngles = eulerAngles;
    }
}
