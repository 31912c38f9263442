// Stand-in for Unity's object model (UnityEngine): game objects with their components, the
// transform hierarchy with world and local positions, rotations and scales, cameras, renderers
// and materials. Nothing is drawn; only what 003's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's scene objects in memory only: each game object keeps a component list whose
    /// first entry is its Transform, transforms keep parent and child links and compute world
    /// values from local ones, and a destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        bool destroyed;

        public virtual string name { get; set; }

        /// <summary>
        /// The copy keeps the original's name, whereas Unity appends "(Clone)" to the name of the
        /// instantiated object.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var component = original as Component;
            var copy = (component?.gameObject ?? (GameObject)(Object)original).Clone(parent);
            return component == null ? (T)(Object)copy : (T)(Object)copy.components[component.gameObject.components.IndexOf(component)];
        }

        /// <summary>
        /// Takes effect at once, detaching the object and flagging its whole hierarchy, whereas
        /// Unity delays the actual destruction until after the current update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null);
                foreach (var t in gameObject.GetComponentsInChildren<Transform>(true)) t.gameObject.destroyed = true;
            }
            else if (obj is Component component)
                component.gameObject.components.Remove(component);
            obj.destroyed = true;
        }

        internal Object Copy() => (Object)MemberwiseClone();

        /// <summary>As in Unity, a destroyed object equals null.</summary>
        public static bool operator ==(Object a, Object b) =>
            (a is null || a.destroyed) && (b is null || b.destroyed) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        internal bool activeSelf { get; private set; } = true;
        internal bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

        public void SetActive(bool value) => activeSelf = value;

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        /// <summary>This object's components and its children's, depth first; inactive ones only if asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return new T[0];
            return components.OfType<T>()
                .Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive)))
                .ToArray();
        }

        internal GameObject Clone(Transform parent)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            foreach (var component in components.Skip(1))
            {
                var c = (Component)component.Copy();
                c.gameObject = copy;
                copy.components.Add(c);
            }
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            copy.transform.localScale = transform.localScale;
            foreach (var child in transform.children) child.gameObject.Clone(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.Apply(localPosition);
            set => localPosition = parent == null ? value : parent.Unapply(Vector3.Minus(value, parent.position));
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        /// <summary>The world scale along this object's own axes, as Unity reads it from the matrix.</summary>
        public Vector3 lossyScale => Diagonal(Quaternion.Inverse(rotation), Apply);
        public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { set => localRotation = Quaternion.Euler(value); }
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        static Vector3 Inverse(Vector3 s) => new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);

        /// <summary>The rotation and scale of the local-to-world matrix applied to a vector, and its inverse.</summary>
        Vector3 Apply(Vector3 v) => parent == null ? localRotation * Vector3.Scale(localScale, v) : parent.Apply(localRotation * Vector3.Scale(localScale, v));
        Vector3 Unapply(Vector3 v) => Vector3.Scale(Inverse(localScale), Quaternion.Inverse(localRotation) * (parent == null ? v : parent.Unapply(v)));

        /// <summary>The diagonal of the matrix of r after map.</summary>
        static Vector3 Diagonal(Quaternion r, Func<Vector3, Vector3> map) =>
            new Vector3((r * map(new Vector3(1, 0, 0))).x, (r * map(new Vector3(0, 1, 0))).y, (r * map(new Vector3(0, 0, 1))).z);

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            var found = this;
            foreach (var part in n.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found == null) return null;
            }
            return found;
        }

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Keeps the world position, rotation and scale unless told otherwise, as Unity does.</summary>
        internal void SetParent(Transform p, bool worldPositionStays)
        {
            var (pos, rot, scale) = (position, rotation, lossyScale);
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (!worldPositionStays) return;
            position = pos;
            rotation = rot;
            localScale = p == null ? scale : Diagonal(Quaternion.Inverse(localRotation), v => p.Unapply(rot * Vector3.Scale(scale, v)));
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(float x, float y, float z, Space relativeTo) => Rotate(new Vector3(x, y, z), relativeTo);

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * Vector3.Minus(position, point);
            rotation = q * rotation;
        }

        public void LookAt(Vector3 worldPosition) => rotation = Quaternion.LookRotation(Vector3.Minus(worldPosition, position), Vector3.up);
    }

    public class RectTransform : Transform { }
    public class Collider : Component { }
    public class SphereCollider : Collider { }
    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5;
        public Color backgroundColor { get; set; }

        /// <summary>
        /// Always returns a default Ray whatever the position, unlike Unity, which casts from the
        /// camera through the screen point.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos) => new Ray();
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new Shader, unlike Unity, which returns null when no shader of that
        /// name is found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public Color color { get => properties.TryGetValue("_Color", out var c) ? (Color)c : new Color(1, 1, 1, 1); set => properties["_Color"] = value; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; }

        public void SetInt(string name, int value) => properties[name] = value;
        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetColor(string name, Color value) => properties[name] = value;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }

    public class Renderer : Component
    {
        Material shared;

        /// <summary>
        /// Hands back the one stored material itself, creating a blank one when none is set,
        /// whereas Unity's material getter gives this renderer its own copy of the shared material.
        /// </summary>
        public Material material { get => shared ?? (shared = new Material()); set => shared = value; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public float startWidth { get; set; }
        public float endWidth { get; set; }

        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }
}
