/*
 * Each frame this sets CoordinateObject to the inverse of the camera rotation combined with a 90°
 * X tilt, so the object counter-rotates against the camera view.
 */
using UnityEngine;

public class CoordinateController : MonoBehaviour
{
    public GameObject MainCam, CoordinateObject;

    void Awake()
    {
    }

    void Update()
    {
        Quaternion mainCoordinate = Quaternion.Euler(90f, 0f, 0f);
        Quaternion cameraRotation = MainCam.transform.rotation;
        Quaternion invertedCameraRotation = Quaternion.Inverse(cameraRotation * mainCoordinate);
        CoordinateObject.transform.eulerAngles = invertedCameraRotation.eulerAngles;
    }
}
