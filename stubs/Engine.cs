// Stand-in for the engine's player loop: frame order, messages, scenes, cloning, deferred destroys (written for this project, not Unity's code).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        const BindingFlags Decl = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<(Object o, double at)> doomed = new List<(Object, double)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> cos = new List<Coroutine>();
        static readonly List<Inv> invs = new List<Inv>();
        static readonly List<Behaviour> starts = new List<Behaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string scene = "", pending;
        internal static bool down;
        static int hold, exceptions;
        static bool press, stepping;
        static double fixedAcc;
        static Collider2D hover;

        sealed class Inv
        {
            public MonoBehaviour o;
            public MethodInfo m;
            public double at;
            public float rate;
            public int frame;
            public bool done;
        }

        public static Vector3 MousePosition { get; set; }
        public static int ExceptionCount => exceptions;
        public static IEnumerable<GameObject> SceneObjects => all.Where(g => !g.dead && !IsPrefab(g)).ToList();
        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static bool HasScene(string name) => scenes.ContainsKey(name);
        public static void MarkPrefab(GameObject go) => go.asset = true;
        public static void PressAction(string name) => Safe(() => PlayerInput.HostAction(name, true));
        public static void ReleaseAction(string name) => Safe(() => PlayerInput.HostAction(name, false));
        public static void Seed(int seed) => Random.InitState(seed);

        public static void MouseButton(bool down)
        {
            press |= down;
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetPlatform(RuntimePlatform p, string absoluteURL)
        {
            Application.platform = p;
            Application.absoluteURL = absoluteURL;
        }

        public static bool IsPrefab(GameObject go)
        {
            for (var t = go.transform; t is not null; t = t.p)
            {
                if (t.go.asset)
                {
                    return true;
                }
            }
            return false;
        }

        public static void ReportException(Exception e)
        {
            exceptions++;
            Console.Error.WriteLine("Exception: " + e);
        }

        static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                ReportException(e);
            }
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build))
            {
                throw new ArgumentException("No scene named " + name);
            }
            pending = null;
            foreach (var g in all.ToArray())
            {
                if (!g.dead && g.transform.p is null && !g.asset && !g.ddol)
                {
                    Kill(g);
                }
            }
            scene = name;
            // While hold is above zero, Sync returns at once, so no Awake or OnEnable runs until
            // the build has finished and set every field; Unity runs Awake as soon as code adds a
            // component.
            hold++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                ReportException(e);
            }
            finally
            {
                hold--;
            }
            Sync(all.ToList());
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Ceiling(seconds * 60 - 1e-4); i > 0; i--)
            {
                Step();
            }
        }

        // Host input between frames counts as part of the next frame's Update.
        static int Frame => Time.frameCount + (stepping ? 0 : 1);

        public static void Step()
        {
            stepping = true;
            Time.frameCount++;
            // Every frame lasts exactly 1/60 s of unscaled time, whereas Unity measures the real
            // time between frames.
            Time.unscaledDeltaTime = 1f / 60;
            float dt = Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale, fdt = Time.fixedDeltaTime;
            Time.T += dt;
            down = press;
            press = false;
            while (starts.Count > 0)
            {
                var s = starts.ToArray();
                starts.Clear();
                foreach (var b in s)
                {
                    if (b.on && !b.started)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
            }
            for (fixedAcc += dt; fdt > 0 && fixedAcc >= fdt - 1e-7; fixedAcc -= fdt)
            {
                Time.deltaTime = fdt;
                Each("FixedUpdate");
                Safe(() => Physics2D.Simulate(fdt));
                Safe(() => Physics.Simulate(fdt));
                Resume(3);
            }
            Time.deltaTime = dt;
            Mouse();
            // Only FixedUpdate and Update are sent each frame; LateUpdate, which Unity calls after
            // Update, is never called here.
            Each("Update");
            Resume(0);
            foreach (var i in invs.ToArray())
            {
                if (i.o == null)
                {
                    i.done = true;
                }
                else if (!i.done && i.frame < Time.frameCount && Time.T + 1e-6 >= i.at)
                {
                    i.done = i.rate <= 0;
                    i.at += i.rate;
                    Invoke(i.o, i.m, null);
                }
            }
            invs.RemoveAll(i => i.done);
            Safe(() => ParticleSystem.SimulateAll(Time.deltaTime));
            Safe(LeanTween.Tick);
            Safe(LayoutGroup.LayoutAll);
            Resume(2);
            for (var due = Due(); due.Count > 0; due = Due())
            {
                due.ForEach(d => Kill(d.o));
            }
            down = false;
            if (pending != null)
            {
                LoadScene(pending);
            }
            stepping = false;
        }

        static List<(Object o, double at)> Due()
        {
            var d = doomed.FindAll(x => x.at <= Time.T + 1e-6);
            doomed.RemoveAll(x => x.at <= Time.T + 1e-6);
            return d;
        }

        /// <summary>
        /// Hover and clicks are found with Physics2D.OverlapPoint alone, and only OnMouseEnter,
        /// OnMouseExit and OnMouseDown are sent; Unity also hits 3D colliders and sends
        /// OnMouseOver, OnMouseDrag and OnMouseUp.
        /// </summary>
        static void Mouse()
        {
            Collider2D h = null;
            var cam = Camera.main;
            if (cam != null)
            {
                var w = cam.ScreenToWorldPoint(MousePosition);
                Safe(() => h = Physics2D.OverlapPoint(new Vector2(w.x, w.y)));
            }
            if (!ReferenceEquals(h, hover))
            {
                if (hover != null)
                {
                    Send(hover.gameObject, "OnMouseExit", null);
                }
                hover = h;
                if (h is not null)
                {
                    Send(h.gameObject, "OnMouseEnter", null);
                }
            }
            if (down && h is not null)
            {
                Send(h.gameObject, "OnMouseDown", null);
            }
        }

        static void Each(string message)
        {
            foreach (var g in all.ToArray())
            {
                if (On(g))
                {
                    foreach (var c in g.comps.ToArray())
                    {
                        if (c is MonoBehaviour b && b.on && b.started)
                        {
                            Call(b, message);
                        }
                    }
                }
            }
        }

        internal static bool On(GameObject g) => !g.dead && g.activeInHierarchy && !IsPrefab(g);

        internal static List<T> Live<T>() where T : Component
        {
            var l = new List<T>();
            foreach (var g in all)
            {
                if (On(g))
                {
                    l.AddRange(g.comps.OfType<T>());
                }
            }
            return l;
        }

        internal static void Send(GameObject go, string message, object arg)
        {
            foreach (var c in go.comps.ToArray())
            {
                if (c is MonoBehaviour b && b.on)
                {
                    Call(b, message, arg);
                }
            }
        }

        static void Call(Component c, string message, object arg = null)
        {
            var m = c is MonoBehaviour ? Find(c.GetType(), message) : null;
            if (m != null)
            {
                Invoke(c, m, arg);
            }
        }

        static void Invoke(object o, MethodInfo m, object arg)
        {
            try
            {
                m.Invoke(o, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                ReportException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                ReportException(e);
            }
        }

        // The most derived class declaring the name wins, as the engine does.
        static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m))
            {
                return m;
            }
            for (var b = t; m == null && b != typeof(MonoBehaviour); b = b.BaseType)
            {
                m = b.GetMethods(Decl).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.ContainsGenericParameters);
            }
            return methods[(t, name)] = m;
        }

        internal static List<GameObject> Tree(GameObject g)
        {
            var l = new List<GameObject> { g };
            for (int i = 0; i < l.Count; i++)
            {
                l.InsertRange(i + 1, l[i].transform.kids.Select(k => k.go));
            }
            return l;
        }

        // Brings Awake/OnEnable/OnDisable of these objects in line with their state.
        internal static void Sync(List<GameObject> gs)
        {
            if (hold > 0)
            {
                return;
            }
            foreach (var g in gs)
            {
                foreach (var c in g.comps.ToArray())
                {
                    if (!c.awoken && On(g))
                    {
                        c.awoken = true;
                        Call(c, "Awake");
                    }
                }
            }
            foreach (var g in gs)
            {
                foreach (var b in g.comps.OfType<Behaviour>().ToArray())
                {
                    bool want = b.awoken && b.enabled && On(g);
                    if (want != b.on)
                    {
                        b.on = want;
                        if (want && !b.started)
                        {
                            starts.Add(b);
                        }
                        Call(b, want ? "OnEnable" : "OnDisable");
                    }
                }
            }
            var off = gs.Where(g => !On(g)).ToHashSet();
            cos.ForEach(c => c.done |= off.Contains(c.o.go));
        }

        static void Kill(Object o)
        {
            if (o.dead)
            {
                return;
            }
            // A Transform is skipped here and in the last branch, so destroying one does nothing;
            // Unity also refuses, but logs an error.
            if (o is Component c && c is not Transform)
            {
                if (c is Behaviour b && b.on)
                {
                    b.on = false;
                    Call(b, "OnDisable");
                }
                if (c.awoken)
                {
                    Call(c, "OnDestroy");
                }
                c.go.comps.Remove(c);
                c.dead = true;
            }
            else if (o is GameObject g)
            {
                var l = Tree(g);
                var cs = l.SelectMany(x => x.comps).ToList();
                foreach (var b in cs.OfType<Behaviour>().Where(b => b.on))
                {
                    b.on = false;
                    Call(b, "OnDisable");
                }
                cs.Where(x => x.awoken).ToList().ForEach(x => Call(x, "OnDestroy"));
                g.transform.p?.kids.Remove(g.transform);
                g.transform.p = null;
                l.ForEach(x => x.dead = true);
                cs.ForEach(x => x.dead = true);
                all.RemoveAll(x => x.dead);
            }
            else if (o is not Transform)
            {
                o.dead = true;
            }
        }

        internal static Coroutine StartCo(MonoBehaviour o, IEnumerator e)
        {
            if (!o.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + o.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { o = o };
            c.st.Push(e);
            cos.Add(c);
            Run(c);
            return c;
        }

        // Kinds: 0 next frame, 1 seconds, 2 end of frame, 3 fixed step.
        static void Run(Coroutine c)
        {
            while (c.st.Count > 0)
            {
                var e = c.st.Peek();
                try
                {
                    if (!e.MoveNext())
                    {
                        c.st.Pop();
                        continue;
                    }
                }
                catch (Exception x)
                {
                    ReportException(x);
                    break;
                }
                var y = e.Current;
                if (y is IEnumerator n)
                {
                    c.st.Push(n);
                    continue;
                }
                c.frame = Frame;
                c.kind = y is WaitForSeconds ? 1 : y is WaitForEndOfFrame ? 2 : y is WaitForFixedUpdate ? 3 : 0;
                c.until = Time.T + (y as WaitForSeconds)?.s ?? 0;
                return;
            }
            c.done = true;
        }

        static void Resume(int phase)
        {
            foreach (var c in cos.ToArray())
            {
                c.done |= c.o == null;
                if (!c.done && (phase == 0 ? c.kind < 2 && c.frame < Time.frameCount && Time.T + 1e-6 >= c.until : c.kind == phase))
                {
                    Run(c);
                }
            }
            cos.RemoveAll(c => c.done);
        }

        internal static void AddInvoke(MonoBehaviour o, string name, float time, float rate)
        {
            var m = Find(o.GetType(), name);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method " + o.GetType().Name + "." + name + " couldn't be called.");
                return;
            }
            invs.Add(new Inv { o = o, m = m, at = Time.T + time, rate = rate, frame = Frame });
        }

        internal static void RequestLoad(string name)
        {
            if (!HasScene(name))
            {
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            }
            pending = name;
        }

        internal static T Clone<T>(T original, Transform parent, bool place, Vector3 pos, Quaternion rot) where T : Object
        {
            // Only GameObjects and components can be cloned; any other Object, such as a
            // ScriptableObject, throws here, while Unity's Instantiate copies it.
            var src = original as GameObject ?? (original as Component)?.gameObject ?? throw new NotSupportedException("Instantiate of " + original);
            var map = new Dictionary<Object, Object>();
            GameObject root;
            hold++;
            try
            {
                root = Copy(src, null, map);
                root.n = src.n + "(Clone)";
                foreach (var kv in map)
                {
                    if (kv.Key is Component c)
                    {
                        Fields(c, (Component)kv.Value, map);
                    }
                }
                if (parent is not null)
                {
                    root.transform.SetParent(parent, false);
                }
                else if (place)
                {
                    root.transform.SetPositionAndRotation(pos, rot);
                }
                else
                {
                    root.transform.SetPositionAndRotation(src.transform.position, src.transform.rotation);
                }
            }
            finally
            {
                hold--;
            }
            Sync(Tree(root));
            return (T)map[original];
        }

        static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            var g = new GameObject(s.n, s.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes) { tag = s.tag, layer = s.layer };
            g.self = s.self;
            map[s] = g;
            map[s.transform] = g.transform;
            if (parent is not null)
            {
                g.transform.p = parent;
                parent.kids.Add(g.transform);
            }
            foreach (var c in s.comps.Skip(1))
            {
                map[c] = g.Raw(c.GetType());
            }
            foreach (var k in s.transform.kids)
            {
                Copy(k.go, g.transform, map);
            }
            return g;
        }

        // Script classes: serialized fields only; stand-in classes: all fields but [NonSerialized] and delegates.
        static void Fields(object s, object d, Dictionary<Object, Object> map)
        {
            for (var t = s.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool stub = s is Component && t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(Decl))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !Del(f.FieldType) && (stub || Ser(f)))
                    {
                        f.SetValue(d, Dup(f.GetValue(s), map));
                    }
                }
            }
        }

        static bool Del(Type t) =>
            typeof(Delegate).IsAssignableFrom(t) || t.HasElementType && Del(t.GetElementType()) || t.IsGenericType && t.GetGenericArguments().Any(Del);

        static bool Ser(FieldInfo f) => !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerT(f.FieldType);

        static bool SerT(Type t) =>
            Plain(t) || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
            (t.IsArray ? SerT(t.GetElementType()) : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? SerT(t.GetGenericArguments()[0]) :
                !t.IsAbstract && t.Namespace?.StartsWith("System") != true && t.IsDefined(typeof(SerializableAttribute), false));

        // Copied as a value: primitives, enums, stand-in structs ([Serializable] script structs are deep-copied).
        static bool Plain(Type t) => t.IsPrimitive || t.IsEnum || t.IsValueType && t.Assembly == typeof(Engine).Assembly;

        static object Dup(object v, Dictionary<Object, Object> map)
        {
            var t = v?.GetType();
            if (v is Object o)
            {
                return map.TryGetValue(o, out var c) ? c : o;
            }
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    n.SetValue(Dup(a.GetValue(i), map), i);
                }
                return n;
            }
            if (v is IList l && t.IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (var x in l)
                {
                    n.Add(Dup(x, map));
                }
                return n;
            }
            if (v is null or string || Plain(t) || !SerT(t))
            {
                return v;
            }
            var d = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            Fields(v, d, map);
            return d;
        }

        public static void Reset()
        {
            foreach (var g in all.ToArray())
            {
                if (!g.dead && g.transform.p is null)
                {
                    Kill(g);
                }
            }
            all.Clear();
            scenes.Clear();
            doomed.Clear();
            cos.Clear();
            invs.Clear();
            starts.Clear();
            PlayerPrefs.d.Clear();
            scene = "";
            pending = null;
            hold = 0;
            fixedAcc = Time.T = 0;
            Time.frameCount = 0;
            Time.timeScale = 1;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            SetScreen(1920, 1080);
            SetPlatform(RuntimePlatform.LinuxPlayer, "");
            Cursor.visible = true;
            MousePosition = Vector3.zero;
            press = down = stepping = false;
            hover = null;
            Safe(LeanTween.Reset);
            Safe(PlayerInput.Reset);
            exceptions = 0;
        }
    }
}
