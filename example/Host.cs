using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CnControls;
using PeldeLix.Libs.JSON;
using PeldeLix.Module.AdsCenter;
using PeldeLix.Module.AnalyticsModule;
using PeldeLix.Module.Cache;
using PeldeLix.Module.IAPModule;
using PeldeLix.Module.Notification;
using PeldeLix.Module.ShopLocal;
using PeldeLix.Tools.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The engine's part of the game: builds the assets, registers the scenes, loads the menu and
    /// runs frames at 60 per second between the commands (one a line):
    ///   call [Object/]Component.Method [args]   a UI button press (then the rest of its frame) or a clip event
    ///   stick X Y                                the joystick's Horizontal/Vertical axes
    ///   fire                                     the fire button pressed for one frame
    ///   touch A B / untouch A B                  the physics contact between objects A and B begins / ends
    ///   wait SECONDS                             runs frames for that much time
    ///   show [Object]                            the screen, or one object in detail
    ///   quit
    /// Lines starting with # are comments. Run returns what the command prints.
    /// </summary>
    public static class Host
    {
        const float FrameTime = 1f / 60f;

        /// <summary>
        /// Boots as a fresh process would: clean engine, the game's static caches forgotten, assets
        /// built, scenes registered, the menu loaded and one frame run. Repeatable in one process.
        /// </summary>
        public static void Start()
        {
            EngineHost.Reset();
            ForgetStatics();
            EngineHost.BuildAssets(Assets.Build);
            Scenes.Register();
            EngineHost.LoadFirstScene();
            EngineHost.Step(1, FrameTime);
        }

        /// <summary>
        /// Static state of the game and its framework that outlives the destroyed objects of a
        /// previous Start (it would outlive nothing in a new process): DataCache's caches, the
        /// achievements read, the notification subscribers, the ads and analytics centres and the ads
        /// SDK's events, the store, pending cache writes, the joystick.
        /// </summary>
        static void ForgetStatics()
        {
            Make.Set(typeof(DataCache), "_keysToRemove", null);
            Make.Set(typeof(DataCache), "_lists", null);
            Make.Set(typeof(DataCache), "_arrays", null);
            DataCache.IsInitiliazed = false;
            Make.Set(typeof(Achievement), "achievementsDone", new Dictionary<string, bool>());
            Make.Set(typeof(NotificationCenter), "_default", null);
            Make.Set(typeof(AdsCenter), "<Instance>k__BackingField", null);
            Make.Set(typeof(AnalyticsCenter), "provider", null);
            Make.Set(typeof(IAPManager), "instance", null);
            Make.Set(typeof(IAPManager), "m_StoreController", null);
            Make.Set(typeof(IAPManager), "m_StoreExtensionProvider", null);
            Make.Set(typeof(MainThreadExecutor), "fixedUpdateActions", new List<Action>());
            Make.Set(typeof(MainThreadExecutor), "updateActions", new List<Action>());
            // The ads SDK's event subscriptions (each start's ads provider adds its own).
            foreach (FieldInfo field in typeof(IronSourceEvents).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
                field.SetValue(null, null);
            // The joystick's axes and pressed buttons (a press is kept by frame number, which
            // restarts at 0).
            foreach (string field in new[] { "axes", "downFrames" })
                ((IDictionary)typeof(CnInputManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        }

        /// <summary>Runs one command line and returns what it prints (a show, or a one-line error).</summary>
        public static string Run(string commandLine)
        {
            var output = new StringWriter();
            string[] words = commandLine.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                return "";
            try
            {
                switch (words[0])
                {
                    case "call": Call(words); break;
                    case "stick":
                        Need(words, 3);
                        OnScreen(InGameUI()?.joystick, "the joystick");
                        CnInputManager.SetAxis("Horizontal", Number(words[1]));
                        CnInputManager.SetAxis("Vertical", Number(words[2]));
                        break;
                    case "fire":
                        OnScreen(InGameUI()?.fireButton, "the fire button");
                        CnInputManager.PressButton("FireCopter");
                        EngineHost.Step(1, FrameTime);
                        break;
                    case "touch":
                    case "untouch":
                        Need(words, 3);
                        GameObject a = Find(words[1]), b = Find(words[2]);
                        if (words[0] == "touch") EngineHost.BeginContact(a, b);
                        else EngineHost.EndContact(a, b);
                        break;
                    case "wait":
                        Need(words, 2);
                        EngineHost.RunFor(Number(words[1]), FrameTime);
                        break;
                    case "show":
                        if (words.Length > 1) ShowDetail(Find(words[1]), output);
                        else Show(output);
                        break;
                    case "quit":
                        // Lets the cache's pending writes reach PlayerPrefs (they run in FixedUpdate).
                        EngineHost.Step(3, FrameTime);
                        break;
                    default: throw new ArgumentException("unknown command '" + words[0] + "'");
                }
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                output.WriteLine("error: " + e.Message);
            }
            return output.ToString();
        }

        static void Need(string[] words, int count)
        {
            if (words.Length < count) throw new ArgumentException("'" + words[0] + "' needs " + (count - 1) + " argument(s)");
        }

        static InGameUIManager InGameUI() => UnityEngine.Object.FindObjectOfType<InGameUIManager>();

        /// <summary>An on-screen control can be used only while it is shown (hideButtons hides them).</summary>
        static void OnScreen(GameObject control, string name)
        {
            if (control == null || !control.activeInHierarchy) throw new ArgumentException(name + " is not on screen");
        }

        static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        // ---------------------------------------------------------------- objects

        /// <summary>Every live object, depth first in creation order.</summary>
        static IEnumerable<GameObject> AllObjects()
        {
            foreach (GameObject root in EngineHost.RootObjects.ToList())
                foreach (GameObject go in Tree(root))
                    yield return go;
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform)
                foreach (GameObject g in Tree(child.gameObject))
                    yield return g;
        }

        static IEnumerable<GameObject> SelfAndParents(GameObject go)
        {
            for (Transform t = go.transform; t != null; t = t.parent)
                yield return t.gameObject;
        }

        /// <summary>The first object of that name, an active one if there is one.</summary>
        static GameObject Find(string name)
        {
            var found = AllObjects().Where(go => go.name == name).ToList();
            GameObject match = found.FirstOrDefault(go => go.activeInHierarchy) ?? found.FirstOrDefault();
            if (match == null) throw new ArgumentException("no object named '" + name + "'");
            return match;
        }

        // ---------------------------------------------------------------- call

        static Dictionary<string, List<Type>> componentTypes;

        static List<Type> ComponentTypes(string name)
        {
            if (componentTypes == null)
            {
                componentTypes = new Dictionary<string, List<Type>>();
                foreach (Assembly assembly in new[] { typeof(GameManager).Assembly, typeof(GameObject).Assembly })
                    foreach (Type t in assembly.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t)))
                    {
                        if (!componentTypes.TryGetValue(t.Name, out List<Type> list))
                            componentTypes[t.Name] = list = new List<Type>();
                        list.Add(t);
                    }
            }
            if (!componentTypes.TryGetValue(name, out List<Type> types))
                throw new ArgumentException("no component type '" + name + "'");
            return types;
        }

        /// <summary>call [Object/]Component.Method [args]: args are parsed to fit the parameters.</summary>
        static void Call(string[] words)
        {
            Need(words, 2);
            string target = words[1];
            int slash = target.LastIndexOf('/'), dot = target.LastIndexOf('.');
            if (dot < slash + 2) throw new ArgumentException("expected [Object/]Component.Method");
            string typeName = target.Substring(slash + 1, dot - slash - 1), methodName = target.Substring(dot + 1);
            List<Type> types = ComponentTypes(typeName);

            // The named object is the control pressed: the component is on it or on a parent.
            Component component = null;
            GameObject named = slash < 0 ? null : Find(target.Substring(0, slash));
            var objects = slash < 0 ? AllObjects().Where(go => go.activeInHierarchy) : SelfAndParents(named);
            foreach (GameObject go in objects)
            {
                component = go.GetComponents<Component>().FirstOrDefault(c => types.Any(t => t.IsInstanceOfType(c)));
                if (component != null) break;
            }
            if (component == null)
                throw new ArgumentException("no " + (slash < 0 ? "active " : "") + typeName + (slash < 0 ? "" : " on " + named.name + " or its parents"));
            GameObject pressed = named ?? component.gameObject;
            if (!pressed.activeInHierarchy)
                throw new ArgumentException(pressed.name + " is not active");
            Button button = pressed.GetComponent<Button>();
            if (button != null && !button.interactable)
                throw new ArgumentException(pressed.name + " is not interactable");

            string[] args = words.Skip(2).ToArray();
            foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == methodName))
            {
                object[] values = Arguments(method.GetParameters(), args);
                if (values == null) continue;
                method.Invoke(component, values);
                // The rest of the frame the press came in runs (the screen it opens is drawn).
                EngineHost.Step(1, FrameTime);
                return;
            }
            throw new ArgumentException("no public " + typeName + "." + methodName + " taking " + args.Length + " argument(s) like those");
        }

        /// <summary>The arguments parsed as int/float/bool/enum/string to fit, or null if they don't.</summary>
        static object[] Arguments(ParameterInfo[] parameters, string[] args)
        {
            if (args.Length > parameters.Length || args.Length < parameters.Count(p => !p.IsOptional)) return null;
            var values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                if (i >= args.Length) { values[i] = parameters[i].DefaultValue; continue; }
                Type type = parameters[i].ParameterType;
                string arg = args[i];
                if (type == typeof(string)) values[i] = arg;
                else if (type == typeof(int) && int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n)) values[i] = n;
                else if (type == typeof(float) && float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[i] = f;
                else if (type == typeof(bool) && bool.TryParse(arg, out bool b)) values[i] = b;
                else if (type.IsEnum && Enum.GetNames(type).Contains(arg)) values[i] = Enum.Parse(type, arg);
                else return null;
            }
            return values;
        }

        // ---------------------------------------------------------------- show

        /// <summary>
        /// The screen: the active scene, the game status, time and music, then each active object
        /// that shows something (texts, images, buttons, animator triggers, sprites, touchable
        /// colliders), indented under its active parents.
        /// </summary>
        static void Show(TextWriter output)
        {
            var gm = GameManager.Instance;
            var music = Camera.main != null ? Camera.main.GetComponent<AudioSource>() : null;
            output.WriteLine("scene " + SceneManager.GetActiveScene().name
                + " | status " + (gm != null ? gm.status.ToString() : "-")
                + " | time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + "s x" + Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture)
                + " | music " + (music != null && music.isPlaying ? music.clip.name : "-")
                + (gm != null && gm.soundManager.jingleAudioSource.isPlaying ? " | jingle " + gm.soundManager.jingleAudioSource.clip.name : "")
                + (gm != null && gm.soundManager.masterGroup.audioMixer.currentSnapshot != null ? " | mix " + gm.soundManager.masterGroup.audioMixer.currentSnapshot.name : ""));
            foreach (GameObject root in EngineHost.RootObjects.ToList())
                if (root.activeInHierarchy)
                    ShowTree(root, 0, output);
        }

        /// <summary>Writes the object and its shown children; returns false if nothing was shown.</summary>
        static bool ShowTree(GameObject go, int depth, TextWriter output)
        {
            var below = new StringWriter();
            if (!Closed(go))
                foreach (Transform child in go.transform)
                    if (child.gameObject.activeSelf)
                        ShowTree(child.gameObject, depth + 1, below);
            string state = State(go);
            if (state.Length == 0 && below.ToString().Length == 0) return false;
            output.WriteLine(new string(' ', 2 * depth) + go.name + state);
            output.Write(below.ToString());
            return true;
        }

        /// <summary>
        /// An animated panel (popup, pause panel) stays closed until its animator is told to show:
        /// no trigger yet, or the last one closed it.
        /// </summary>
        static bool Closed(GameObject go)
        {
            var a = go.GetComponent<Animator>();
            if (a == null || a.boolParameters.Any(p => p.Value)) return false;
            return a.lastTrigger == null || a.lastTrigger == "Close" || a.lastTrigger == "ForceClose" || a.lastTrigger == "Unpause";
        }

        /// <summary>What an object shows, compactly; empty if nothing.</summary>
        static string State(GameObject go)
        {
            var parts = new List<string>();
            if (go.tag != "Untagged") parts.Add("[" + go.tag + "]");
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case Text t: parts.Add(Quote(t.text)); break;
                    case TMP_Text t: parts.Add(Quote(t.text)); break;
                    case Image i:
                        parts.Add("img=" + (i.sprite != null ? i.sprite.name : "-")
                            + (i.fillAmount < 1 ? " fill=" + i.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : "")
                            + Tint(i.color));
                        break;
                    case RawImage r: parts.Add("raw" + Tint(r.color)); break;
                    case Button b: parts.Add(b.interactable ? "button" : "button(off)"); break;
                    case SpriteRenderer s when s.enabled:
                        parts.Add("sprite=" + (s.sprite != null ? s.sprite.name : "-") + Tint(s.color) + (s.flipX ? " flipped" : "") + Place(go));
                        break;
                    case Animator a:
                        var shown = a.boolParameters.Where(p => p.Value).Select(p => p.Key).ToList();
                        if (a.lastTrigger != null) shown.Insert(0, a.lastTrigger);
                        if (shown.Count > 0 || !a.enabled) parts.Add("anim" + (a.enabled ? "" : "(off)") + "=" + (shown.Count > 0 ? string.Join(",", shown) : "-"));
                        break;
                    case Collider2D col when go.GetComponent<SpriteRenderer>() == null:
                        parts.Add((col.isTrigger ? "trigger" : "solid") + Place(go));
                        break;
                }
            }
            return parts.Count == 0 ? "" : " " + string.Join(" ", parts);
        }

        /// <summary>Where a world object is, its tilt and which way it faces.</summary>
        static string Place(GameObject go)
        {
            float angle = go.transform.rotation.eulerAngles.z;
            if (angle > 180) angle -= 360;
            return " @" + Vector(go.transform.position)
                + (Math.Abs(angle) >= 0.5f ? " tilt=" + angle.ToString("0", CultureInfo.InvariantCulture) : "")
                + (go.transform.localScale.x < 0 ? " facing-left" : "");
        }

        static string Quote(string text) => "\"" + (text ?? "").Replace("\n", " ") + "\"";

        static string Vector(Vector3 v) => "(" + v.x.ToString("0.#", CultureInfo.InvariantCulture) + "," + v.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";

        /// <summary>A colour other than opaque white, by name where the scenes use one.</summary>
        static string Tint(Color c)
        {
            if (c.Equals(Color.white)) return "";
            string alpha = c.a < 1 ? " a=" + c.a.ToString("0.##", CultureInfo.InvariantCulture) : "";
            var opaque = new Color(c.r, c.g, c.b, 1);
            foreach (var (name, named) in new[] { ("white", Color.white), ("yellow", Color.yellow), ("gray", Color.gray), ("red", Color.red) })
                if (opaque.Equals(named)) return (name == "white" ? "" : " " + name) + alpha;
            return " rgb(" + c.r.ToString("0.##", CultureInfo.InvariantCulture) + "," + c.g.ToString("0.##", CultureInfo.InvariantCulture) + "," + c.b.ToString("0.##", CultureInfo.InvariantCulture) + ")" + alpha;
        }

        /// <summary>One object in detail: place, tag, each component with its public fields, children.</summary>
        static void ShowDetail(GameObject go, TextWriter output)
        {
            output.WriteLine(go.name + (go.activeInHierarchy ? "" : " (inactive)") + " tag=" + go.tag + " @" + Vector(go.transform.position)
                + " parent=" + (go.transform.parent != null ? go.transform.parent.name : "-"));
            foreach (Component c in go.GetComponents<Component>())
            {
                if (c is Transform) continue;
                string state = c is Behaviour b && !b.enabled ? " (disabled)" : "";
                output.WriteLine("  " + c.GetType().Name + state + Fields(c));
            }
            var children = go.transform.Cast<Transform>().Select(t => t.name + (t.gameObject.activeSelf ? "" : "(inactive)")).ToList();
            if (children.Count > 0) output.WriteLine("  children: " + string.Join(", ", children));
        }

        /// <summary>The public fields and properties of the component's classes below MonoBehaviour.</summary>
        static string Fields(Component c)
        {
            var parts = new List<string>();
            for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (MemberInfo m in t.GetMembers(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    object value;
                    if (m is FieldInfo f) value = f.GetValue(c);
                    // Reading a renderer's material would give it its own copy, so it is left out.
                    else if (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0 && p.Name != "material") value = p.GetValue(c);
                    else continue;
                    parts.Add(m.Name + "=" + Value(value));
                }
            return parts.Count == 0 ? "" : " " + string.Join(" ", parts);
        }

        static string Value(object value)
        {
            switch (value)
            {
                case null: return "-";
                case UnityEngine.Object o: return o == null ? "-" : o.name;
                case string s: return Quote(s);
                case float f: return f.ToString("0.##", CultureInfo.InvariantCulture);
                case JSONNode j: return j.ToString();
                case ICollection list: return "[" + list.Count + "]";
                case IEnumerable items: return "[" + string.Join(",", items.Cast<object>().Select(Value)) + "]";
                default: return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }
    }
}
