/*
 * Turns the tagged parts of a view cube into clickable parts and maps each clicked part's name to
 * a camera move. Start finds every child transform tagged "ViewCube", adds a ViewCubePart to it,
 * hands it the UI camera and subscribes to its Clicked event. The handler then calls the matching
 * CameraControll look method.
 */
using Assets.Scripts;
using System.Linq;
using UnityEngine;


public class ViewPointController : MonoBehaviour
{

    /// <summary>
    /// Passed to each part in Start; parts created later do not receive it and are not subscribed.
    /// </summary>
    [SerializeField]
    private Camera UICamera;

    /// <summary>
    /// Receives every look call made by the click handler.
    /// </summary>
    [SerializeField]
    private CameraControll CameraControll;


    // Use this for initialization
    void Start()
    {
        // 子オブジェクトのComponentを更新
        var transforms = this.gameObject.GetComponentsInChildren<Transform>();
        // GetComponentsInChildren also returns this object's own transform, so its tag is checked
        // too. Matching is by tag only, not by name.
        var viewCubeParts = from p in transforms
                            where p.tag == "ViewCube"
                            select p;
        foreach (var viewCuveParts in viewCubeParts)
        {
            // Start runs once, so each tagged part gets exactly one component added here.
            viewCuveParts.gameObject.AddComponent(typeof(ViewCubePart));
            // Fetches the component just added so its fields can be set.
            var viewCubePart = viewCuveParts.gameObject.GetComponent<ViewCubePart>();
            viewCubePart.UICamera = this.UICamera;
            // Each part raises Clicked with a name string, which the handler below matches.
            viewCubePart.Clicked += this.ViewCubePart_Clicked;
        }

    }

    private void ViewCubePart_Clicked(string partName)
    {
        // Names are matched exactly and case-sensitively. A name with no case, such as a renamed
        // part, is ignored and the camera does not change.
        switch (partName)
        {
            // Six names give a single direction: front, top, back, right, left and bottom.
            case "FrontCube":
                this.CameraControll.LookFront();
                break;

            case "TopCube":
                this.CameraControll.LookTop();
                break;
            case "BackCube":
                this.CameraControll.LookBack();
                break;
            case "RightCube":
                this.CameraControll.LookRight();
                break;
            case "LeftCube":
                this.CameraControll.LookLeft();
                break;
            case "BottomCube":
                this.CameraControll.LookBottom();
                break;
            // These twelve names each combine two directions.
            case "FrontLeftCube":
                this.CameraControll.LookFrontLeft();
                break;
            case "FrontRightCube":
                this.CameraControll.LookFrontRight();
                break;
            case "FrontBottomCube":
                this.CameraControll.LookFrontBottom();
                break;
            case "FrontTopCube":
                this.CameraControll.LookFrontTop();
                break;
            case "TopBackCube":
                this.CameraControll.LookTopBack();
                break;
            case "TopRightCube":
                this.CameraControll.LookTopRight();
                break;
            case "TopLeftCube":
                this.CameraControll.LookTopLeft();
                break;
            case "RightBottomCube":
                this.CameraControll.LookRightBottom();
                break;
            case "LeftBottomCube":
                this.CameraControll.LookLeftBottom();
                break;
            case "BackRightCube":
                this.CameraControll.LookBackRight();
                break;
            case "BackLeftCube":
                this.CameraControll.LookBackLeft();
                break;
            case "BackBottomCube":
                this.CameraControll.LookBackBottom();
                break;
            // These eight names each combine three directions.
            case "FrontBottomRightCube":
                this.CameraControll.LookFrontBottomRight();
                break;
            case "FrontBottomLeftCube":
                this.CameraControll.LookFrontBottomLeft();
                break;
            case "FrontTopRightCube":
                this.CameraControll.LookFrontTopRight();
                break;
            case "FrontTopLeftCube":
                this.CameraControll.LookFrontTopLeft();
                break;
            case "TopBackRightCube":
                this.CameraControll.LookTopBackRight();
                break;
            case "TopBackLeftCube":
                this.CameraControll.LookTopBackLeft();
                break;
            case "BackBottomLeftCube":
                this.CameraControll.LookBackBottomLeft();
                break;
            case "BackBottomRightCube":
                this.CameraControll.LookBackBottomRight();
                break;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
