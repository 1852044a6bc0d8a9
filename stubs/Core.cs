// Stand-in for the engine's object model: objects, components, transforms, attributes (written for this project, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal string n = "";
        internal bool dead;

        public virtual string name
        {
            get => n;
            set => n = value;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.dead, bn = b is null || b.dead;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            Engine.Clone(original, null, true, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => Engine.all.Where(Engine.On).SelectMany(g => g.comps).OfType<T>().FirstOrDefault();

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                Engine.doomed.Add((obj, Time.T + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var g = target as GameObject ?? (target as Component)?.gameObject;
            if (g is not null)
            {
                // For a child object this marks its root, while Unity accepts only root objects
                // and warns for others.
                g.transform.root.gameObject.ddol = true;
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, asset, ddol;
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            n = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.go = this;
            comps.Add(transform);
            Engine.all.Add(this);
            foreach (var t in components)
            {
                AddComponent(t);
            }
        }

        public Transform transform { get; private set; }
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.p is null || transform.p.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self != value)
            {
                self = value;
                Engine.Sync(Engine.Tree(this));
            }
        }

        public bool CompareTag(string t) => tag == t;
        /// <summary>
        /// A tag that is not defined gives null here, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.all.FirstOrDefault(g => g.tag == tag && Engine.On(g));
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var q in r.types)
                {
                    if (!comps.Any(q.IsInstanceOfType))
                    {
                        AddComponent(q);
                    }
                }
            }
            if (typeof(Transform).IsAssignableFrom(t))
            {
                if (t == typeof(RectTransform) && transform is not RectTransform)
                {
                    var o = transform;
                    var r = new RectTransform { go = this, p = o.p, kids = o.kids, lp = o.lp, lr = o.lr, ls = o.ls };
                    if (o.p is not null)
                    {
                        o.p.kids[o.p.kids.IndexOf(o)] = r;
                    }
                    r.kids.ForEach(k => k.p = r);
                    comps[0] = transform = r;
                }
                return transform;
            }
            var c = Raw(t);
            Engine.Sync(new List<GameObject> { this });
            return c;
        }

        internal Component Raw(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in comps)
            {
                if (c is T x)
                {
                    return x;
                }
            }
            return default;
        }

        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(transform, l, includeInactive);
            return l.ToArray();
        }

        static void Collect<T>(Transform t, List<T> l, bool all)
        {
            if (all || t.go.activeInHierarchy)
            {
                l.AddRange(t.go.comps.OfType<T>());
                foreach (var k in t.kids)
                {
                    Collect(k, l, all);
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.p)
            {
                var c = t.go.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, on;

        public GameObject gameObject => go;
        public Transform transform => go.transform;

        public override string name
        {
            get => go.name;
            set => go.name = value;
        }

        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public bool TryGetComponent<T>(out T component) => go.TryGetComponent(out component);
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled != value)
                {
                    m_Enabled = value;
                    Engine.Sync(new List<GameObject> { go });
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCo(this, routine);
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object; Unity's CreateInstance also calls Awake and OnEnable on the
        /// new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform p;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();
        internal Vector3 lp, ls = Vector3.one;
        internal Quaternion lr = Quaternion.identity;

        public Transform parent
        {
            get => p;
            set => SetParent(value);
        }

        internal Transform root => p is null ? this : p.root;
        public int childCount => kids.Count;
        public Transform GetChild(int index) => kids[index];
        public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
        /// <summary>
        /// A root transform always reports index 0 here, and SetSiblingIndex leaves it in place;
        /// Unity orders root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() => p is null ? 0 : p.kids.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (p is not null)
            {
                p.kids.Remove(this);
                p.kids.Insert(Math.Clamp(index, 0, p.kids.Count), this);
            }
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            p?.kids.Remove(this);
            p = parent;
            parent?.kids.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                var s = p is null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(ws.x, s.x), Div(ws.y, s.y), Div(ws.z, s.z));
            }
            Engine.Sync(Engine.Tree(go));
        }

        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 localPosition
        {
            get => lp;
            set => lp = value;
        }

        public Quaternion localRotation
        {
            get => lr;
            set => lr = value;
        }

        public Vector3 localScale
        {
            get => ls;
            set => ls = value;
        }

        public Vector3 position
        {
            get => p is null ? lp : p.TransformPoint(lp);
            set => lp = p is null ? value : p.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => p is null ? lr : p.rotation * lr;
            set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 localEulerAngles
        {
            get => lr.eulerAngles;
            set => lr = Quaternion.Euler(value.x, value.y, value.z);
        }

        public Vector3 lossyScale
        {
            get
            {
                var s = p is null ? Vector3.one : p.lossyScale;
                return new Vector3(s.x * ls.x, s.y * ls.y, s.z * ls.z);
            }
        }

        public Vector3 up
        {
            get => rotation * Vector3.up;
            set => rotation = Quaternion.FromToRotation(Vector3.up, value);
        }

        public Vector3 forward => rotation * Vector3.forward;
        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            var w = lp + lr * new Vector3(ls.x * point.x, ls.y * point.y, ls.z * point.z);
            return p is null ? w : p.TransformPoint(w);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var v = Quaternion.Inverse(lr) * ((p is null ? point : p.InverseTransformPoint(point)) - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// The rect is always centred, as if the pivot were (0.5, 0.5), and sizeDelta is taken as
        /// the full size; Unity offsets the rect by the actual pivot and adds the anchors' span to
        /// the size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour o;
        internal readonly Stack<IEnumerator> st = new Stack<IEnumerator>();
        internal int kind, frame;
        internal double until;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal float s;

        public WaitForSeconds(float seconds)
        {
            s = seconds;
        }
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForFixedUpdate
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SpaceAttribute : Attribute
    {
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Drops min and max; Unity's attribute keeps them in public fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class MinAttribute : Attribute
    {
        public MinAttribute(float min)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        internal Type[] types;

        public RequireComponent(Type requiredComponent)
        {
            types = new[] { requiredComponent };
        }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            types = new[] { requiredComponent, requiredComponent2 };
        }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }

    public class ExecuteInEditMode : Attribute
    {
    }
}
