/*
 * Each frame, casts a ray from the main camera through the mouse position against the "Trajectory"
 * layer only. On a hit it shows a sphere tinted like the hit object, writes that object's position
 * to three decimals into a text label, and places the label's panel just above the cursor in
 * canvas space. With no hit it hides the sphere and moves the panel to x = -100.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts
{
    class TrajectoryCoordinatesDrawer : MonoBehaviour
    {
        [SerializeField]
        Camera MainCamera;
        [SerializeField]
        Camera UICamera;
        [SerializeField]
        Canvas canvas;
        [SerializeField]
        RectTransform canvasRect;
        [SerializeField]
        Transform textPanel;

        [SerializeField]
        Text text;

        [SerializeField]
        SphereCollider sphere;

        // Update is called once per frame
        void Update()
        {
            RaycastHit hit;

            //Rayツールの作成
            if (!Physics.Raycast(MainCamera.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, (1 << LayerMask.NameToLayer("Trajectory"))))
            {
                // On a miss the panel stays active and is only moved aside, while the sphere
                // object is disabled.
                textPanel.transform.position = new Vector3(-100, 0, 0);
                sphere.gameObject.SetActive(false);

                return;
            }

            sphere.gameObject.SetActive(true);
            // The sphere takes the hit object's current material colour, so it matches whichever
            // trajectory piece is under the cursor.
            sphere.gameObject.GetComponent<Renderer>().material.color = hit.collider.GetComponent<Renderer>().material.color;
            var pos = hit.collider.transform.position;

            // Shows the hit object's transform position, not the ray's contact point; for example,
            // (1.5, 0, -2) becomes "1.500,  0.000,  -2.000".
            text.text = pos.x.ToString("f3") + ",  " + pos.y.ToString("f3") + ",  " + pos.z.ToString("f3");

            //マウス位置をCanvas上の座標に変換
            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, Input.mousePosition, UICamera, out localPoint);
            // Raises the panel 16 canvas units above the cursor, in the rectangle's local space.
            localPoint.y += 16;
            textPanel.transform.localPosition = localPoint;

            // Centres the sphere on the hit object's transform rather than on hit.point, so it
            // snaps to the object while the cursor moves across it.
            sphere.transform.position = hit.transform.position;
        }
    }
}
