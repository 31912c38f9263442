// Stand-in for Unity's input, time, physics and attributes (UnityEngine). There is no mouse, no
// screen and no collider: input reads as idle and raycasts find nothing.
using System;

namespace UnityEngine
{
    public static class Input
    {
        public static Vector3 mousePosition => new Vector3();
        public static Vector2 mouseScrollDelta => new Vector2();
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static float GetAxis(string axisName) => 0;
    }

    public static class Time
    {
        /// <summary>Set by whoever runs the frames.</summary>
        public static float deltaTime { get; set; }
    }

    /// <summary>Raycasts find nothing, so a ray carries nothing.</summary>
    public struct Ray { }

    public struct RaycastHit
    {
        public Collider collider { get; }
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            return false;
        }
    }

    public static class LayerMask
    {
        /// <summary>No layers are defined, so every name is unknown (-1).</summary>
        public static int NameToLayer(string layerName) => -1;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = default;
            return false;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, OneMinusSrcAlpha = 10 }

    public enum RenderQueue { Transparent = 3000 }
}
