/*
 * Runs scenes from typed commands. Boot finds the scene builder classes, registers them with
 * Engine and loads the starting scene. Do runs one command, advances one frame, and returns
 * whatever the command wrote into a shared buffer. Commands find objects by hierarchy path. UI
 * objects get event-system calls sent to their handlers directly; world objects with 2D colliders
 * get mouse movement and button presses spread over frames. Errors, counts of exceptions reported
 * to Engine during the command, and the readouts of show, tree and get all appear in the returned
 * text, formatted by Fmt.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The player: registers the scenes of Host.Scenes, loads the first one and runs typed commands, one frame after each.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// A drag takes this many frames to move from the object to the target and then holds at
        /// the target for the same number.
        /// </summary>
        const int DragFrames = 10;
        /// <summary>
        /// The buffer is shared by every command. Do clears it at the start and returns its text,
        /// so output never carries over between commands.
        /// </summary>
        readonly StringBuilder o = new StringBuilder();
        /// <summary>
        /// The output of the starting scene command, which Main prints before it reads any input.
        /// </summary>
        string boot;

        public static int Main(string[] args)
        {
            var p = Boot(args);
            Console.Write(p.boot);
            string line;
            // Reading stops at end of input or at a line that trims to "quit"; each other line's
            // output is printed as it comes.
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(p.Do(line));
            }
            return 0;
        }

        public static Program Boot(params string[] args)
        {
            // The reset comes first, so a second Boot starts with no scenes or objects left over
            // from an earlier one.
            Engine.Reset();
            foreach (var t in typeof(Program).Assembly.GetTypes())
            {
                var f = t.GetField("Name");
                var m = t.GetMethod("Build", Type.EmptyTypes);
                // A scene builder is a static class in Host.Scenes (static classes are abstract
                // and sealed to reflection) with a const string Name and a parameterless Build.
                // AirPollutionScene, for example, registers as "AirPollution".
                if (t.Namespace == "Host.Scenes" && t.IsAbstract && t.IsSealed && f != null && f.IsLiteral && m != null)
                {
                    Engine.RegisterScene((string)f.GetRawConstantValue(), (Action)m.CreateDelegate(typeof(Action)));
                }
            }
            string scene = "MainMenu";
            // A plain argument names the starting scene, and the last one wins. "--url VALUE"
            // switches the platform to WebGL with that value, forces MainMenu and ends parsing, so
            // "Quiz --url x" starts in MainMenu.
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--url" && i + 1 < args.Length)
                {
                    Engine.SetPlatform(RuntimePlatform.WebGLPlayer, args[++i]);
                    scene = "MainMenu";
                    break;
                }
                scene = args[i];
            }
            var p = new Program();
            // The starting scene loads through Do, so an unknown name produces the "no scene"
            // message in the boot output instead of an exception.
            p.boot = p.Do("scene " + scene);
            return p;
        }

        public string Run(params string[] commandLines)
        {
            return string.Concat(commandLines.Select(Do));
        }

        public string Do(string commandLine)
        {
            o.Clear();
            var line = commandLine.Trim();
            if (line == "" || line == "quit")
            {
                return "";
            }
            // Handler exceptions are reported to Engine instead of thrown, so the count before and
            // after shows how many arose during this command.
            int before = Engine.ExceptionCount;
            try
            {
                Exec(line);
                // The frame advances only when the command succeeded. A failing command leaves
                // time where it was.
                Engine.Step();
            }
            catch (Exception e)
            {
                // HostError messages are meant for the user and printed as they are; any other
                // exception, such as a bad number, gets the "error: " prefix.
                Say(e is HostError ? e.Message : "error: " + e.Message);
            }
            if (Engine.ExceptionCount > before)
            {
                // e.g. a count of 5 before and 7 after prints "2 exceptions", after any other
                // output.
                Say(Engine.ExceptionCount - before + " exceptions");
            }
            return o.ToString();
        }

        /// <summary>
        /// Marks usage and lookup errors whose message alone is the reply.
        /// </summary>
        class HostError : Exception
        {
            public HostError(string message) : base(message)
            {
            }
        }

        void Say(string s)
        {
            o.Append(s).Append('\n');
        }

        void Exec(string line)
        {
            // Empty entries are removed so repeated spaces do not create empty words. Do has
            // already returned for a blank line, so a[0] always exists.
            var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string c = a[0];
            // argument words: the path is everything between the command and its trailing values
            string Path(int trailing) => a.Length - trailing > 1 ? string.Join(" ", a.Skip(1).Take(a.Length - 1 - trailing)) : throw new HostError("usage: " + c + " PATH");
            // F(1) is the last word and F(2) the one before it. Parsing uses the invariant
            // culture, so decimals use a dot; a non-number throws and reaches Do as "error: ...".
            float F(int fromEnd) => float.Parse(a[a.Length - fromEnd], CultureInfo.InvariantCulture);
            switch (c)
            {
                case "scene":
                    // Every word after "scene" is joined back together, so scene names may contain
                    // spaces.
                    if (!Engine.HasScene(Path(0)))
                    {
                        throw new HostError("no scene " + Path(0));
                    }
                    Engine.LoadScene(Path(0));
                    Say("scene " + Path(0));
                    break;
                case "wait":
                    // The last word's number is passed to Engine.Run as it is.
                    Engine.Run(F(1));
                    break;
                case "click":
                    Click(Find(Path(0)));
                    break;
                case "hover":
                case "leave":
                    Hover(Find(Path(0)), c == "hover");
                    break;
                case "select":
                case "deselect":
                    var go = Find(Path(0));
                    var data = new BaseEventData { selectedObject = go };
                    // Select and deselect go to the nearest object, this one or a parent, that
                    // implements the handler. Need prints a note when nothing takes it.
                    Need(c == "select" ? Send<ISelectHandler>(go, h => h.OnSelect(data)) : Send<IDeselectHandler>(go, h => h.OnDeselect(data)), go);
                    break;
                case "drag":
                    // The last two words are the target x and y in world coordinates, and the path
                    // is everything before them, e.g. "drag Cards/Card A 3 4".
                    Drag(Find(Path(2)), new Vector3(F(2), F(1)));
                    break;
                case "slide":
                    var slider = Find(Path(1)).GetComponent<Slider>() ?? throw new HostError("no slider " + Path(1));
                    if (!slider.interactable)
                    {
                        throw new HostError(Path(1) + " is not interactable");
                    }
                    // The printed value is read back from the slider after assignment, so any
                    // clamping by the slider shows in the output.
                    slider.value = F(1);
                    Say(Path(1) + " = " + Fmt(slider.value));
                    break;
                case "key":
                    if (a.Length != 3 || a[2] != "down" && a[2] != "up")
                    {
                        throw new HostError("usage: key ACTION down|up");
                    }
                    if (a[2] == "down")
                    {
                        Engine.PressAction(a[1]);
                    }
                    else
                    {
                        Engine.ReleaseAction(a[1]);
                    }
                    break;
                case "mouse":
                    // "mouse X Y" only moves the pointer; "mouse X Y click" also presses, which
                    // shifts the coordinates one word left, so they are read with F(n + 1) and
                    // F(n).
                    bool press = a[a.Length - 1] == "click";
                    int n = press ? 2 : 1;
                    MouseTo(new Vector3(F(n + 1), F(n)));
                    if (press)
                    {
                        // A frame passes with the pointer at the new spot before the button goes
                        // down, so scripts see the position before the press.
                        Engine.Step();
                        Press();
                    }
                    break;
                case "show":
                    Show();
                    break;
                case "tree":
                    // A path prints that one subtree, inactive roots included. Without one, every
                    // root object in the scene is printed.
                    foreach (var root in a.Length > 1 ? new[] { Find(Path(0), true) } : Engine.SceneObjects.Where(g => g.transform.parent == null).ToArray())
                    {
                        Tree(root, 0);
                    }
                    break;
                case "get":
                    // The last word is the member spec and the words before it form the path.
                    // Inactive objects are searched too, so hidden state can be read.
                    Say(Fmt(Get(Find(Path(1), true), a[a.Length - 1])));
                    break;
                default:
                    throw new HostError("unknown command " + c);
            }
        }

        /// <summary>Object by name or slash path (a path's tail is enough); NAME#N is the N-th match; active objects first.</summary>
        static GameObject Find(string path, bool inactiveToo = false)
        {
            // A "#N" suffix counts only when something comes before the '#' and the rest parses as
            // an integer. Otherwise the whole text, '#' included, is searched as a name.
            int n = 1, hash = path.LastIndexOf('#');
            if (hash > 0 && int.TryParse(path.Substring(hash + 1), out n))
            {
                path = path.Substring(0, hash);
            }
            else
            {
                // TryParse sets n to 0 when it fails, so n is put back to 1 here for plain names.
                n = 1;
            }
            // A match is either the full path or a tail that starts right after a slash, so
            // "Label" matches "Canvas/Back/Label" but not "Canvas/BackLabel".
            var all = Engine.SceneObjects.Where(g => PathOf(g) == path || PathOf(g).EndsWith("/" + path)).ToList();
            // Active matches come first in scene order. Inactive ones are added after them only
            // when asked, so "Label#2" counts active objects first.
            var hits = all.Where(g => g.activeInHierarchy).Concat(inactiveToo ? all.Where(g => !g.activeInHierarchy) : new GameObject[0]).ToList();
            // A missing name and an N outside 1..count both give the same "no object" error.
            return n >= 1 && n <= hits.Count ? hits[n - 1] : throw new HostError("no object " + path);
        }

        static string PathOf(GameObject go)
        {
            var parent = go.transform.parent;
            // Built recursively from the root down, with parts joined by '/'. Names that contain
            // '/' can make two paths look the same.
            return parent == null ? go.name : PathOf(parent.gameObject) + "/" + go.name;
        }

        static void MouseTo(Vector3 world)
        {
            var cam = Camera.main;
            // Points go through the main camera into screen space. Without a main camera the value
            // is used as a screen position as it is.
            Engine.MousePosition = cam != null ? cam.WorldToScreenPoint(world) : world;
        }

        static void Press()
        {
            // One full frame runs with the button held. Do advances another frame after the
            // release.
            Engine.MouseButton(true);
            Engine.Step();
            Engine.MouseButton(false);
        }

        static bool IsWorld(GameObject go)
        {
            // Only non-UI objects with a 2D collider are driven through the simulated mouse;
            // everything else gets its event calls sent directly.
            return !(go.transform is RectTransform) && go.GetComponent<Collider2D>() != null;
        }

        static Vector3 ColliderPoint(GameObject go)
        {
            // The collider's centre in world space, e.g. position (2, 1, 0) with offset (0.5, 0)
            // gives (2.5, 1, 0).
            return go.transform.position + (Vector3)go.GetComponent<Collider2D>().offset;
        }

        /// <summary>Calls the handler on the object, or on its nearest parent that has one (with all, on every parent), as the event system does.</summary>
        static bool Send<T>(GameObject go, Action<T> call, bool all = false) where T : class
        {
            bool sent = false;
            for (var g = go; g != null; g = g.transform.parent != null ? g.transform.parent.gameObject : null)
            {
                // Disabled behaviours are left out, as are components that do not implement T.
                var handlers = g.GetComponents<Component>().Where(k => k is T && !(k is Behaviour b && !b.enabled)).ToList();
                foreach (var h in handlers)
                {
                    try
                    {
                        call(h as T);
                    }
                    catch (Exception e)
                    {
                        // A throwing handler is reported to Engine instead of stopping the walk,
                        // so later handlers still run and Do counts the failure.
                        Engine.ReportException(e);
                    }
                }
                sent |= handlers.Count > 0;
                // Without all, the walk stops at the first object that had any handler, even when
                // every one of them threw.
                if (sent && !all)
                {
                    return true;
                }
            }
            return sent;
        }

        void Need(bool handled, GameObject go)
        {
            if (!handled)
            {
                Say("nothing on " + PathOf(go) + " takes that");
            }
        }

        void Click(GameObject go)
        {
            // A world object is clicked through the mouse: move to the collider, let one frame see
            // the pointer there, then press and release.
            if (IsWorld(go))
            {
                MouseTo(ColliderPoint(go));
                Engine.Step();
                Press();
                return;
            }
            MouseTo(go.transform.position);
            // UI clicks send pointer down while the button is held, let one frame pass, then send
            // up and click after the release.
            var e = new PointerEventData { selectedObject = go, position = Engine.MousePosition };
            Engine.MouseButton(true);
            bool handled = Send<IPointerDownHandler>(go, h => h.OnPointerDown(e));
            Engine.Step();
            Engine.MouseButton(false);
            handled |= Send<IPointerUpHandler>(go, h => h.OnPointerUp(e));
            // The note appears only when none of down, up or click found a handler.
            Need(Send<IPointerClickHandler>(go, h => h.OnPointerClick(e)) | handled, go);
        }

        void Hover(GameObject go, bool enter)
        {
            if (IsWorld(go))
            {
                if (enter)
                {
                    MouseTo(ColliderPoint(go));
                }
                else
                {
                    // Leaving a world object moves the pointer far outside any collider, to
                    // (-100000, -100000).
                    Engine.MousePosition = new Vector3(-100000, -100000);
                }
                return;
            }
            // The event's position is taken before the pointer moves to the object.
            var e = new PointerEventData { position = Engine.MousePosition };
            if (enter)
            {
                MouseTo(go.transform.position);
            }
            // Enter and exit go to every object up the parent chain that has a handler, not only
            // the nearest one.
            Need(enter ? Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(e), true) : Send<IPointerExitHandler>(go, h => h.OnPointerExit(e), true), go);
        }

        /// <summary>Begin drag at the object, move the mouse to the target in a few frames, hold there as long, let go.</summary>
        void Drag(GameObject go, Vector3 target)
        {
            // The drag starts from the object's position and sends begin-drag with the pointer
            // already placed there.
            var start = go.transform.position;
            MouseTo(start);
            var e = new PointerEventData { selectedObject = go, position = Engine.MousePosition };
            Need(Send<IBeginDragHandler>(go, h => h.OnBeginDrag(e)), go);
            for (int i = 1; i <= 2 * DragFrames; i++)
            {
                // The blend factor is min(1, i / 10): i = 5 is halfway, i = 10 reaches the target,
                // and i = 11 to 20 stay there.
                MouseTo(Vector3.Lerp(start, target, Mathf.Min(1f, i / (float)DragFrames)));
                e.position = Engine.MousePosition;
                Send<IDragHandler>(go, h => h.OnDrag(e));
                Engine.Step();
            }
            // End-drag is sent after the last frame, carrying the target position from the final
            // move.
            Send<IEndDragHandler>(go, h => h.OnEndDrag(e));
        }

        void Show()
        {
            Say("scene " + SceneManager.GetActiveScene().name);
            // Only objects active in the hierarchy are listed, in scene order.
            var live = Engine.SceneObjects.Where(g => g.activeInHierarchy).ToList();
            foreach (var go in live)
            {
                var t = go.GetComponent<TMP_Text>();
                if (t != null && t.enabled && !string.IsNullOrEmpty(t.text))
                {
                    // Newlines are written as \n, so each text stays on one output line.
                    Say(PathOf(go) + ": " + t.text.Replace("\n", "\\n"));
                }
            }
            // The enabled virtual camera with the highest Priority is named; the sort is stable,
            // so on a tie the one earliest in scene order wins.
            var cam = live.Select(g => g.GetComponent<CinemachineVirtualCameraBase>()).Where(v => v != null && v.enabled).OrderByDescending(v => v.Priority).FirstOrDefault();
            if (cam != null)
            {
                Say("camera " + PathOf(cam.gameObject));
            }
            foreach (var go in live.Where(g => g.GetComponent<ModalWindowPanel>() != null))
            {
                Say("window " + PathOf(go));
            }
        }

        void Tree(GameObject go, int depth)
        {
            var t = go.transform;
            // Each line shows the world position and the local scale, indented two spaces per
            // level.
            Say(new string(' ', 2 * depth) + go.name + " " + Fmt(t.position) + " scale " + Fmt(t.localScale) + (go.activeSelf ? "" : " inactive"));
            // The children of an inactive object are not printed; the object is only marked "
            // inactive".
            if (go.activeSelf)
            {
                foreach (Transform child in t)
                {
                    Tree(child.gameObject, depth + 1);
                }
            }
        }

        /// <summary>"Component.member[.member...]"; the component matches its class or a base class name; GameObject is the object.</summary>
        static object Get(GameObject go, string spec)
        {
            var parts = spec.Split('.');
            // The first component whose class or any base class has the given name is used, so a
            // base class name picks whichever matching component comes first.
            object v = parts[0] == "GameObject" ? go : go.GetComponents<Component>().FirstOrDefault(k => Named(k.GetType(), parts[0]));
            if (v == null || parts.Length < 2)
            {
                throw new HostError(parts.Length < 2 ? "usage: get PATH Component.member" : "no " + parts[0] + " on " + PathOf(go));
            }
            foreach (var member in parts.Skip(1))
            {
                // Each member is read from the previous value, so "Slider.value" reads a property
                // and deeper chains reach private fields of nested objects.
                v = Build.Get(v, member);
            }
            return v;
        }

        static bool Named(Type t, string name)
        {
            // The chain ends when BaseType becomes null after object.
            return t != null && (t.Name == name || Named(t.BaseType, name));
        }

        public static string Fmt(object v)
        {
            switch (v)
            {
                case null:
                    return "null";
                case string s:
                    return s;
                case float f:
                    // At most three decimals, with trailing zeros dropped: 1.23456f gives "1.235"
                    // and 2f gives "2".
                    return f.ToString("0.###", CultureInfo.InvariantCulture);
                case double d:
                    return d.ToString("0.###", CultureInfo.InvariantCulture);
                case Vector2 a:
                    return "(" + Fmt(a.x) + ", " + Fmt(a.y) + ")";
                case Vector3 a:
                    return "(" + Fmt(a.x) + ", " + Fmt(a.y) + ", " + Fmt(a.z) + ")";
                case Color a:
                    return "RGBA(" + Fmt(a.r) + ", " + Fmt(a.g) + ", " + Fmt(a.b) + ", " + Fmt(a.a) + ")";
                case UnityEngine.Object u:
                    // A destroyed object equals null through UnityEngine.Object's equality, so it
                    // prints "null" instead of its name.
                    return u == null ? "null" : u.name;
                case IEnumerable e:
                    // Strings and UnityEngine.Objects are handled before this case, so a string is
                    // not split into characters and a Transform prints its name instead of its
                    // children.
                    return "[" + string.Join(", ", e.Cast<object>().Select(Fmt)) + "]";
            }
            var text = Convert.ToString(v, CultureInfo.InvariantCulture);
            // When ToString returns only the type name, the value is printed as its public fields
            // and non-indexed properties instead.
            if (text != v.GetType().ToString())
            {
                return text;
            }
            var fields = v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
            var props = v.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.GetIndexParameters().Length == 0);
            return "{" + string.Join(", ", fields.Select(f => f.Name + "=" + Fmt(f.GetValue(v))).Concat(props.Select(p => p.Name + "=" + Fmt(p.GetValue(v))))) + "}";
        }
    }
}
