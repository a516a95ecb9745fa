// The host side of the plain stand-in for Unity (not the engine): what the example and the tests
// drive in Unity's place. It keeps the scene, loads it, runs the frames, feeds keys and pointer
// events, and prints what a player would see and hear on its screen writer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        private const float FrameTime = 1f / 60;
        private const float FixedTime = 0.02f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
        internal static bool loading = true;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static HashSet<Renderer> visible = new HashSet<Renderer>();
        private static Dictionary<TextMeshProUGUI, string> shown = new Dictionary<TextMeshProUGUI, string>();
        private static float fixedLeft;
        private static int frameCount;

        /// <summary>
        /// Where sounds, warnings, texts and looks are printed: standard output unless a test takes it.
        /// </summary>
        public static TextWriter Screen = Console.Out;

        /// <summary>
        /// True once the game has called Application.Quit.
        /// </summary>
        public static bool HasQuit { get; internal set; }

        internal class Routine
        {
            public IEnumerator body;
            public Func<bool> waiting;
            public int frame;
        }

        /// <summary>
        /// Empties the world: a new scene can be built.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            destroyed.Clear();
            visible.Clear();
            shown.Clear();
            Input.held.Clear();
            Input.down.Clear();
            LayerMask.names.Clear();
            Physics.Reset();
            loading = true;
            HasQuit = false;
            fixedLeft = 0;
            Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
            Screen = Console.Out;
        }

        /// <summary>
        /// Names a layer, as Unity's project settings do.
        /// </summary>
        public static void NameLayer(int layer, string name) => LayerMask.names[name] = layer;

        /// <summary>
        /// Takes the object and its children out of the scene: a template that Instantiate copies in.
        /// </summary>
        public static void Prefab(GameObject go)
        {
            foreach (GameObject g in Subtree(go))
            {
                g.prefab = true;
                objects.Remove(g);
            }
        }

        /// <summary>
        /// Sets a field by name, private and serialized ones included, as Unity's scene loading does.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }

        /// <summary>
        /// Ends the scene's load: every object active in the hierarchy gets Awake then OnEnable, in the order built.
        /// </summary>
        public static void FinishLoading()
        {
            loading = false;
            foreach (GameObject go in objects.ToList())
            {
                if (go.activeInHierarchy)
                {
                    AwakenObject(go);
                }
            }
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds * 60) && !HasQuit; i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// One frame: Start, the fixed steps with physics, Update, coroutines, the render step, then
        /// destroyed objects leave and key-downs clear.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            float step = FrameTime * Time.timeScale;
            Time.realtimeSinceStartup += FrameTime;
            foreach (MonoBehaviour m in Live().Where(m => !m.started).ToList())
            {
                if (Runs(m) && !m.started)
                {
                    m.started = true;
                    Call(m, "Start");
                }
            }
            float frameEnd = Time.time + step;
            fixedLeft += step;
            while (fixedLeft >= FixedTime - 1e-6f)
            {
                fixedLeft -= FixedTime;
                Time.time = Math.Min(frameEnd, Time.time + FixedTime);
                Time.deltaTime = FixedTime;
                Broadcast("FixedUpdate", true);
                Physics.Simulate();
            }
            Time.time = frameEnd;
            Time.deltaTime = step;
            Broadcast("Update", true);
            foreach (MonoBehaviour m in Live().Where(m => m.routines.Count > 0).ToList())
            {
                foreach (Routine r in m.routines.ToList())
                {
                    if (m.routines.Contains(r) && r.frame != frameCount && (r.waiting == null || !r.waiting()))
                    {
                        Step(m, r);
                    }
                }
            }
            Render();
            foreach (GameObject go in destroyed.ToList())
            {
                go.transform.SetParent(null);
                foreach (GameObject g in Subtree(go))
                {
                    objects.Remove(g);
                }
            }
            destroyed.Clear();
            Input.down.Clear();
        }

        public static void Hold(KeyCode key)
        {
            if (Input.held.Add(key))
            {
                Input.down.Add(key);
            }
        }

        public static void Release(KeyCode key) => Input.held.Remove(key);

        public static bool PointerEnter(string name) => Pointer<IPointerEnterHandler>(name, h => h.OnPointerEnter(new PointerEventData()));

        public static bool PointerExit(string name) => Pointer<IPointerExitHandler>(name, h => h.OnPointerExit(new PointerEventData()));

        public static bool Click(string name) => Pointer<IPointerClickHandler>(name, h => h.OnPointerClick(new PointerEventData()));

        /// <summary>
        /// Prints every visible renderer and every shown text.
        /// </summary>
        public static void Look()
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            foreach (Renderer r in Renderers().Where(IsVisible))
            {
                Vector3 p = r.transform.position;
                Vector3 s = r.transform.localScale;
                Screen.WriteLine(string.Format(c, "{0} at ({1:0.##}, {2:0.##}) size ({3:0.##}, {4:0.##}) {5}", r.name, p.x, p.y, s.x, s.y, r.material.color));
            }
            foreach (TextMeshProUGUI t in Texts().Where(IsShown))
            {
                string style = (t.fontStyle.HasFlag(FontStyles.Bold) ? " bold" : "") + (t.fontStyle.HasFlag(FontStyles.Underline) ? " underline" : "");
                Screen.WriteLine($"{t.name} \"{t.text}\" {t.color}{style}");
            }
        }

        internal static IEnumerable<GameObject> Subtree(GameObject go) =>
            new[] { go }.Concat(go.transform.children.ToList().SelectMany(t => Subtree(t.gameObject)));

        /// <summary>
        /// Calls the message on every active behaviour of the object that has it, private ones included.
        /// </summary>
        internal static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (go.activeInHierarchy)
                {
                    Call(m, message, args);
                }
            }
        }

        internal static void Broadcast(string message, bool enabledOnly = false)
        {
            foreach (MonoBehaviour m in Live().ToList())
            {
                if (enabledOnly ? Runs(m) : m.gameObject.activeInHierarchy)
                {
                    Call(m, message);
                }
            }
        }

        /// <summary>
        /// Awake then OnEnable for the behaviours of an object that has just become active, and its children.
        /// </summary>
        internal static void Activate(GameObject go)
        {
            foreach (GameObject g in Subtree(go).Where(g => g.activeInHierarchy && !g.prefab))
            {
                AwakenObject(g);
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour m in Subtree(go).SelectMany(g => g.components.OfType<MonoBehaviour>()))
            {
                m.routines.Clear();
                if (m.awoken && m.enabled)
                {
                    Call(m, "OnDisable");
                }
            }
        }

        internal static void Awaken(MonoBehaviour m)
        {
            if (!m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
            }
            if (m.enabled && m.gameObject.activeInHierarchy)
            {
                Call(m, "OnEnable");
            }
        }

        /// <summary>
        /// Runs the routine to its next yield and keeps what it waits for.
        /// </summary>
        internal static void Step(MonoBehaviour m, Routine r)
        {
            r.frame = frameCount;
            if (!r.body.MoveNext())
            {
                m.routines.Remove(r);
                return;
            }
            float since = Time.time;
            float sinceReal = Time.realtimeSinceStartup;
            switch (r.body.Current)
            {
                case WaitForSeconds w:
                    r.waiting = () => Time.time < since + w.seconds - 1e-4f;
                    break;
                case WaitForSecondsRealtime w:
                    r.waiting = () => Time.realtimeSinceStartup < sinceReal + w.seconds - 1e-4f;
                    break;
                default:
                    r.waiting = null;
                    break;
            }
        }

        private static void AwakenObject(GameObject go)
        {
            foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (go.activeInHierarchy)
                {
                    Awaken(m);
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Live() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>());

        private static bool Runs(MonoBehaviour m) => m.enabled && m.awoken && m.gameObject.activeInHierarchy;

        private static void Call(MonoBehaviour m, string message, params object[] args)
        {
            Type type = m.GetType();
            if (!methods.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length == args.Length);
                }
                methods[(type, message)] = method;
            }
            try
            {
                method?.Invoke(m, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static IEnumerable<Renderer> Renderers() => objects.SelectMany(g => g.components.OfType<Renderer>());

        private static IEnumerable<TextMeshProUGUI> Texts() => objects.SelectMany(g => g.components.OfType<TextMeshProUGUI>());

        private static bool IsVisible(Renderer r) => r.enabled && r.gameObject.activeInHierarchy;

        private static bool IsShown(TextMeshProUGUI t) => t.enabled && t.gameObject.activeInHierarchy;

        /// <summary>
        /// A renderer seen at the last render and no longer, on an object still active, gets
        /// OnBecameInvisible; a text that appears, or changes while shown, is printed.
        /// </summary>
        private static void Render()
        {
            HashSet<Renderer> now = new HashSet<Renderer>(Renderers().Where(IsVisible));
            foreach (Renderer r in visible.Where(r => !now.Contains(r) && r.gameObject.activeInHierarchy && objects.Contains(r.gameObject)).ToList())
            {
                Send(r.gameObject, "OnBecameInvisible");
            }
            visible = now;
            Dictionary<TextMeshProUGUI, string> texts = Texts().Where(IsShown).ToDictionary(t => t, t => t.text);
            foreach (KeyValuePair<TextMeshProUGUI, string> t in texts)
            {
                bool appeared = !shown.TryGetValue(t.Key, out string before);
                if ((appeared && t.Value != "") || (!appeared && before != t.Value))
                {
                    Screen.WriteLine(t.Key.name + ": " + t.Value);
                }
            }
            shown = texts;
        }

        private static bool Pointer<T>(string name, Action<T> send)
        {
            GameObject go = objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
            foreach (T handler in go?.components.OfType<T>().ToList() ?? new List<T>())
            {
                send(handler);
            }
            return go != null;
        }
    }
}
