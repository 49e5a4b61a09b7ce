// Stand-in for the Unity engine (not Unity's code): objects, components and transforms, written
// from src/'s callers. A destroyed object compares equal to null, as the engine's objects do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj, float t = 0f) => Host.Destroy(obj, t);
        /// <summary>
        /// Unity keeps only root objects, and components on roots, and warns for a child. Given a
        /// child, this stub instead marks the child's root, keeping the whole tree.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).Root.kept = true;
        /// <summary>
        /// Unity clones a component's whole object and returns the copy's component. This stub
        /// casts the original to GameObject, so passing a component throws InvalidCastException.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)(Object)Host.Instantiate((GameObject)(Object)original, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject clone = Host.Instantiate((GameObject)(Object)original, t => { t.localPosition = position; t.localRotation = rotation; });
            return (T)(Object)clone;
        }
        /// <summary>
        /// Only components are searched here, so FindObjectsOfType&lt;GameObject&gt;() returns an
        /// empty array, where Unity returns the active objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Host.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, kept;
        bool active = true;
        public string tag = "Untagged";
        public int layer;

        /// <summary>
        /// Unity names an object made without a name "New Game Object"; this stub names it
        /// "GameObject".
        /// </summary>
        public GameObject(string name = "GameObject")
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Host.all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        internal GameObject Root => transform.parent ? transform.parent.gameObject.Root : this;
        internal bool IsLive => !destroyed && !Root.isAsset;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.RefreshTree(this);
        }

        public static GameObject Find(string name) => Host.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name);
        public static GameObject FindGameObjectWithTag(string tag) => Host.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent need in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(need.m_Type0.IsInstanceOfType)) AddComponent(need.m_Type0);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform t)
            {
                // A RectTransform takes the place of the plain Transform, keeping its place in the tree.
                Transform old = transform;
                (t.parentTransform, t.children, t.localPosition, t.localRotation, t.localScale) =
                    (old.parentTransform, old.children, old.localPosition, old.localRotation, old.localScale);
                t.children.ForEach(child => child.parentTransform = t);
                if (old.parentTransform) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = t;
                components[0] = t;
                return t;
            }
            components.Add(c);
            Host.FillSerializedFields(c);
            Host.RefreshTree(this);
            return c;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.GetComponent<T>() is T found) return found;
            return default;
        }
        internal Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (isEnabled == value) return; isEnabled = value; Host.RefreshTree(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, running;
        public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public Transform GetChild(int index) => children[index];
        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        public Vector3 position
        {
            get => parent ? parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition) : localPosition;
            set => localPosition = parent ? Vector3.Scale(Inverse(parent.lossyScale), Quaternion.Inverse(parent.rotation) * (value - parent.position)) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        static Vector3 Inverse(Vector3 s) => new Vector3(1 / s.x, 1 / s.y, 1 / s.z);

        // Keeps the world position and rotation, as the engine does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
            Host.RefreshTree(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal float resumeAt;
        internal int frame;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public sealed class MinAttribute : Attribute { public MinAttribute(float min) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
