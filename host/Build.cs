/*
 * Builds scene content in code: it creates GameObjects and components, then gives each component's
 * null serialized reference fields the values the editor would give them, so scene scripts never
 * find null strings, arrays, lists or event objects. Set and Get reach fields and properties by
 * name, including private and inherited ones, and Set converts the value to the member's type, so
 * builders can assign serialized fields such as "_actions" directly. Wire adds persistent
 * listeners and sends plain lambdas through Relay objects. The higher helpers are built from these
 * pieces. EnsureSceneController and BackButton search Engine.SceneObjects, so their result depends
 * on what the scene already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What the scene builders use: objects, components, serialized fields, assets, prefabs and wired events.
    /// </summary>
    public static class Build
    {
        /// <summary>
        /// DeclaredOnly makes each GetFields or GetField call see only the fields declared on that
        /// exact type, so Fill and Member walk BaseType themselves to reach inherited private
        /// fields.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Page-address names and the scenes they open.</summary>
        public static readonly string[,] SceneMap =
        {
            { "asteroids", "AsteroidsMenu" }, { "kessler", "KesslerSyndrome" }, { "gps", "GPS" }, { "boardgame", "BoardGame" },
            { "solar-game", "SolarAlignGame" }, { "solar-simulation", "SolarAlignSimulation" }, { "light-pollution", "LightPollution" },
            { "heat-island", "HeatIsland" }, { "thermal-comfort", "ThermalComfort" }, { "air-pollution", "AirPollution" }, { "quiz", "Quiz" }
        };

        /// <summary>
        /// Fill runs on every component the object starts with, including the transform, so
        /// components created here get the same defaults as those added later through Add.
        /// </summary>
        public static GameObject Go(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null)
            {
                // worldPositionStays false keeps the new object's identity local transform, so it
                // sits at the parent's origin instead of keeping its world placement.
                go.transform.SetParent(parent, false);
            }
            foreach (var c in go.GetComponents<Component>())
            {
                Fill(c, 0);
            }
            return go;
        }

        public static GameObject Ui(string name, Transform parent, params Type[] components)
        {
            // RectTransform is listed first, so the object is created with a RectTransform instead
            // of a plain Transform, whatever component types the caller passes.
            return Go(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        }

        public static T Add<T>(GameObject go) where T : Component
        {
            // Filling straight after AddComponent gives components added later the same
            // editor-style defaults as those created by Go.
            return Fill(go.AddComponent<T>(), 0);
        }

        /// <summary>Serialized fields left null get what the editor gives them: "", empty arrays and lists, new [Serializable] objects (events).</summary>
        static T Fill<T>(T obj, int depth)
        {
            // The walk stops at the first type that lives in the same assembly as Component, so
            // only script-defined levels of the hierarchy are filled and engine base types are
            // left untouched.
            for (var t = obj.GetType(); t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(All))
                {
                    var ft = f.FieldType;
                    // A field is skipped when it is NonSerialized, private without SerializeField,
                    // a value type (it already has a default), or already non-null. Because of the
                    // last test, Fill never overwrites an initializer or an earlier assignment.
                    if (f.IsDefined(typeof(NonSerializedAttribute)) || !f.IsPublic && !f.IsDefined(typeof(SerializeField)) || ft.IsValueType || f.GetValue(obj) != null)
                    {
                        continue;
                    }
                    if (ft == typeof(string))
                    {
                        f.SetValue(obj, "");
                    }
                    else if (ft.IsArray)
                    {
                        // A missing array becomes a zero-length array of the field's element type,
                        // e.g. a null SceneMapEntry[] becomes an empty SceneMapEntry[].
                        f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        // Only List<T> gets a new instance here; other generic collection types
                        // fall through to the [Serializable] branch or stay null.
                        f.SetValue(obj, Activator.CreateInstance(ft));
                    }
                    else if (depth < 3 && !ft.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        // Only concrete, non-UnityEngine.Object types with [Serializable] declared
                        // on the type and a public parameterless constructor are created, and each
                        // is filled in turn. depth < 3 stops a type that contains itself from
                        // nesting forever: the chain ends after three nested levels and deeper
                        // fields stay null.
                        f.SetValue(obj, Fill(Activator.CreateInstance(ft), depth + 1));
                    }
                }
            }
            return obj;
        }

        static MemberInfo Member(Type type, string name)
        {
            // Each level is checked for a field first and then a property, so a field shadows a
            // same-named property on the same type, and a derived type's member wins over a base
            // type's.
            for (var t = type; t != null; t = t.BaseType)
            {
                var m = (MemberInfo)t.GetField(name, All) ?? t.GetProperty(name, All);
                // A property without a setter is swapped for its auto-property backing field when
                // one exists, so Set can assign get-only auto-properties. Otherwise the read-only
                // property itself is returned.
                if (m is PropertyInfo p && !p.CanWrite)
                {
                    m = t.GetField("<" + name + ">k__BackingField", All) ?? m;
                }
                if (m != null)
                {
                    return m;
                }
            }
            // An unknown name throws, so a misspelt field name in a scene builder fails while the
            // scene is being built instead of leaving the field at its default.
            throw new ArgumentException("no member " + name + " on " + type.Name);
        }

        /// <summary>Sets a field or property, private or inherited; converts numbers, enums, arrays, lists and implicit conversions.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            var m = Member(target.GetType(), field);
            if (m is FieldInfo f)
            {
                // The value is converted to the declared member type before assignment, because
                // SetValue itself does no numeric or collection conversion.
                f.SetValue(target, To(value, f.FieldType));
            }
            else
            {
                ((PropertyInfo)m).SetValue(target, To(value, ((PropertyInfo)m).PropertyType));
            }
            // Returning the target allows chaining, as in Set(Set(asset, "Name", ...),
            // "Description", ...).
            return target;
        }

        public static object Get(object target, string field)
        {
            var m = Member(target.GetType(), field);
            // Reads use the same lookup as Set, so private fields, inherited fields and
            // auto-property backing fields are readable too. Program's get command chains this
            // call member by member.
            return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target);
        }

        static object To(object v, Type t)
        {
            // Null is passed through unchanged, and so is a value already assignable to the target
            // type, so passing a SceneMapEntry[] to a SceneMapEntry[] field keeps the same array.
            if (v == null || t.IsInstanceOfType(v))
            {
                return v;
            }
            // Any enumerable other than a string is rebuilt element by element into the target
            // array or generic list. Example: an object[] { 1, 2 } for a float[] field yields a
            // new float[2] holding 1 and 2, each element converted by a recursive call. The target
            // type must be an array or have a first generic argument.
            if (v is IEnumerable e && !(v is string))
            {
                var items = e.Cast<object>().ToList();
                var elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = t.IsArray ? (IList)Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    if (t.IsArray)
                    {
                        list[i] = To(items[i], elem);
                    }
                    else
                    {
                        list.Add(To(items[i], elem));
                    }
                }
                return list;
            }
            // Public static op_Implicit methods are searched on the target type first, then on the
            // value's type. A match must return exactly the target type and accept the value, so
            // user types with implicit operators convert the way they would in ordinary C#.
            var op = t.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(v.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == t && m.GetParameters()[0].ParameterType.IsInstanceOfType(v));
            if (op != null)
            {
                return op.Invoke(null, new[] { v });
            }
            // Enums take their underlying numeric value, e.g. 2 becomes the member whose value is
            // 2. Other types go through Convert.ChangeType with the invariant culture, so a string
            // "1.5" parses with a dot on any machine, and an int becomes a float.
            return t.IsEnum ? Enum.ToObject(t, v) : Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        /// <summary>Runs a wired lambda: a persistent listener needs an Object target.</summary>
        public class Relay : ScriptableObject
        {
            /// <summary>
            /// The stored delegate is the actual handler. It stays in memory only through this
            /// relay, which the event's persistent listener points at.
            /// </summary>
            public UnityAction call;

            /// <summary>
            /// This is the method registered as the persistent listener: invoking the event calls
            /// Run, and Run calls the stored lambda with no arguments.
            /// </summary>
            public void Run()
            {
                call();
            }
        }

        /// <summary>
        /// One-argument variant, used for events such as Slider.onValueChanged that pass a value to
        /// their listeners.
        /// </summary>
        public class Relay<T> : ScriptableObject
        {
            public UnityAction<T> call;

            public void Run(T value)
            {
                call(value);
            }
        }

        /// <summary>A persistent listener, as a scene holds; a lambda goes through a Relay.</summary>
        public static void Wire(UnityEventBase ev, UnityAction call)
        {
            // A delegate whose target is already a UnityEngine.Object (e.g. panel.Confirm,
            // card.Toggle) is registered as it is. A lambda, a static method or a method on a
            // plain object gets a new Relay instance of its own on every call.
            if (!(call.Target is UnityEngine.Object))
            {
                var relay = ScriptableObject.CreateInstance<Relay>();
                relay.call = call;
                call = relay.Run;
            }
            UnityEventTools.AddPersistentListener(ev, call);
        }

        public static void Wire<T>(UnityEvent<T> ev, UnityAction<T> call)
        {
            // Same rule as the parameterless Wire. The relay's Run(T) forwards the event's
            // argument unchanged to the wrapped delegate.
            if (!(call.Target is UnityEngine.Object))
            {
                var relay = ScriptableObject.CreateInstance<Relay<T>>();
                relay.call = call;
                call = relay.Run;
            }
            UnityEventTools.AddPersistentListener(ev, call);
        }

        public static GameObject Prefab(GameObject go)
        {
            // The marking is left to Engine.MarkPrefab. The same object is returned so calls can
            // be nested inline, as in Prefab(Ui(...)).
            Engine.MarkPrefab(go);
            return go;
        }

        public static T Asset<T>(string name) where T : ScriptableObject
        {
            var asset = ScriptableObject.CreateInstance<T>();
            asset.name = name;
            // The name is set before Fill, and Fill gives the new asset's serialized fields the
            // same defaults that components get.
            return Fill(asset, 0);
        }

        public static Sprite Sprite(string name)
        {
            return new Sprite(name);
        }

        public static Transform Canvas(string name = "Canvas")
        {
            // The canvas is a root object with no parent. The GraphicRaycaster is added alongside
            // it.
            return Ui(name, null, typeof(Canvas), typeof(GraphicRaycaster)).transform;
        }

        public static TextMeshProUGUI Text(string name, Transform parent, string text)
        {
            var t = Ui(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        public static TextMeshProUGUI LocalisedText(string name, Transform parent, string key)
        {
            // The text starts empty. The TextLocaliserUI added below gets a LocalisedString built
            // from the key, and the key is the only text source given here.
            var t = Text(name, parent, "");
            Set(Add<TextLocaliserUI>(t.gameObject), "_localisedString", new LocalisedString(key));
            return t;
        }

        /// <summary>The label is a localisation key; a text that is no key shows as itself.</summary>
        public static Button Button(string name, Transform parent, string label, UnityAction onClick = null)
        {
            return Button<Button>(name, parent, label, onClick);
        }

        internal static T Button<T>(string name, Transform parent, string label, UnityAction onClick) where T : Button
        {
            // The Image is listed before the button type, so both sit on one new RectTransform
            // object. The label is a child named "Label".
            var b = Ui(name, parent, typeof(Image), typeof(T)).GetComponent<T>();
            var text = LocalisedText("Label", b.transform, label).GetComponent<TextLocaliserUI>();
            if (b is CustomAnimatedButton)
            {
                // Only CustomAnimatedButton has a _buttonText field to point at the label's
                // localiser. Set would throw on a plain Button.
                Set(b, "_buttonText", text);
            }
            if (onClick != null)
            {
                Wire(b.onClick, onClick);
            }
            return b;
        }

        public static Slider Slider(string name, Transform parent, float min, float max, float value, UnityAction<float> onChanged = null)
        {
            var s = Ui(name, parent, typeof(Slider)).GetComponent<Slider>();
            // Both bounds are assigned before the value, so the value is set against the final
            // range rather than the slider's defaults.
            s.maxValue = max;
            s.minValue = min;
            s.value = value;
            if (onChanged != null)
            {
                Wire(s.onValueChanged, onChanged);
            }
            return s;
        }

        public static Camera MainCamera(float orthographicSize = 5)
        {
            var cam = Go("Main Camera", null, typeof(Camera)).GetComponent<Camera>();
            // The tag is what makes this camera Camera.main, which Program.MouseTo uses to turn
            // world points into screen points.
            cam.gameObject.tag = "MainCamera";
            // The camera sits at z = -10, so content at z = 0 is in front of it.
            cam.transform.position = new Vector3(0, 0, -10);
            cam.orthographicSize = orthographicSize;
            return cam;
        }

        public static SceneField SceneField(string sceneName)
        {
            // The scene name is written through Set because m_SceneName is reached by name and is
            // not set through a public member here.
            return Set(new SceneField(), "m_SceneName", sceneName);
        }

        /// <summary>The surviving SceneController, or a new one with the scene map when the scene was started directly.</summary>
        public static SceneController EnsureSceneController()
        {
            // An existing controller is reused, so only one SceneController per scene ends up
            // holding the map.
            var sc = Engine.SceneObjects.Select(g => g.GetComponent<SceneController>()).FirstOrDefault(c => c != null);
            if (sc != null)
            {
                return sc;
            }
            sc = Add<SceneController>(Go("SceneController"));
            // One entry per SceneMap row (11 rows give 11 entries), each pairing the address name
            // with a SceneField for its scene.
            var map = new SceneController.SceneMapEntry[SceneMap.GetLength(0)];
            for (int i = 0; i < map.Length; i++)
            {
                map[i] = new SceneController.SceneMapEntry { urlName = SceneMap[i, 0], scene = SceneField(SceneMap[i, 1]) };
            }
            Set(sc, "_sceneMap", map);
            return Set(sc, "_mainMenuScene", SceneField("MainMenu"));
        }

        /// <summary>UIController and its inactive ModalWindowPanel: header, vertical and horizontal content, three buttons, tweened window.</summary>
        public static ModalWindowPanel ModalWindow(Transform canvas)
        {
            var root = Ui("ModalWindow", canvas);
            var panel = Add<ModalWindowPanel>(root);
            var window = Ui("Window", root.transform, typeof(Image), typeof(TweenAppear)).transform;
            var header = Ui("Header", window).transform;
            var content = Ui("Content", window).transform;
            var vertical = Ui("Vertical", content).transform;
            var horizontal = Ui("Horizontal", content).transform;
            var footer = Ui("Footer", window).transform;
            // The vertical message is created once and kept because two panel fields refer to it:
            // _verticalText and _verticalTextLayoutElement.
            var message = LocalisedText("Message", vertical, "");
            Set(panel, "_headerArea", header);
            Set(panel, "_titleField", LocalisedText("Title", header, "").GetComponent<TextLocaliserUI>());
            Set(panel, "_contentArea", content);
            Set(panel, "_characterWrapLimit", 60);
            Set(panel, "_verticalLayoutArea", vertical);
            Set(panel, "_verticalImage", Ui("Image", Ui("ImageBox", vertical).transform, typeof(Image)).GetComponent<Image>());
            Set(panel, "_verticalText", message.GetComponent<TextLocaliserUI>());
            Set(panel, "_verticalTextLayoutElement", Add<LayoutElement>(message.gameObject));
            Set(panel, "_horizontalLayoutArea", horizontal);
            Set(panel, "_horizontalImage", Ui("Image", Ui("ImageBox", horizontal).transform, typeof(Image)).GetComponent<Image>());
            Set(panel, "_horizontalText", LocalisedText("Message", horizontal, "").GetComponent<TextLocaliserUI>());
            Set(panel, "_footerArea", footer);
            // The panel methods are wired directly because the panel is a component and needs no
            // Relay. The alternate button below gets an empty label.
            Set(panel, "_confirmButton", Button<CustomAnimatedButton>("Confirm", footer, "confirm_ui", panel.Confirm));
            Set(panel, "_declineButton", Button<CustomAnimatedButton>("Decline", footer, "cancel_ui", panel.Decline));
            Set(panel, "_alternateButton", Button<CustomAnimatedButton>("Alternate", footer, "", panel.Alternate));
            Set(panel, "_tweenTarget", window);
            Set(panel, "_ignoreTimeScale", true);
            // The root is deactivated only after all the wiring, so the panel starts hidden with
            // its references complete.
            root.SetActive(false);
            // The UIController is a sibling of the window under the canvas, so it stays active
            // while the panel is hidden.
            Set(Add<UIController>(Ui("UIController", canvas)), "modalWindow", panel);
            return panel;
        }

        /// <summary>"Back" asks through the modal window (made here if the scene has none) before returning to the main menu.</summary>
        public static void BackButton(Transform canvas)
        {
            // The controller is found or created first because its ReturnToMainMenu is wired
            // below.
            var sc = EnsureSceneController();
            // The search covers the whole scene, so at most one modal window is added however many
            // back buttons are built.
            if (!Engine.SceneObjects.Any(g => g.GetComponent<ModalWindowPanel>() != null))
            {
                ModalWindow(canvas);
            }
            var back = Button("Back", canvas, "menu_ui");
            var trigger = Add<ConfirmPromptWindowTrigger>(back.gameObject);
            Set(trigger, "title", "back_prompt_title");
            Set(trigger, "message", "back_prompt_message");
            // The click only opens the prompt. Returning to the main menu is wired to the
            // trigger's onConfirmEvent, which is read by name and cast to UnityEvent.
            Wire((UnityEvent)Get(trigger, "onConfirmEvent"), sc.ReturnToMainMenu);
            Wire(back.onClick, trigger.TriggerConfirmPrompt);
        }
    }
}
