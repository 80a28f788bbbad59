// The stand-in's own frame loop, for the program that plays the scene (the example) and the tests:
// no engine here. It loads scenes through a registered builder, sends the lifecycle messages, runs
// coroutines, Invokes and tweens, takes key and mouse presses, and prints the text that shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using HedgehogTeam.EasyTouch;
using InControl;

namespace UnityEngine
{
    public static class Host
    {
        internal class PendingInvoke
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
        }

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        internal static int suspended;
        internal static int activeScene = -1;
        static int pendingScene = -1;
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseButtons = new HashSet<int>();
        static GameObject tapped;
        static readonly Dictionary<object, string> shownText = new Dictionary<object, string>();
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        /// <summary>
        /// Only these five messages are ever sent. Behaviours here never get LateUpdate,
        /// FixedUpdate, OnDestroy or the other messages Unity sends.
        /// </summary>
        static readonly string[] messageNames = { "Awake", "OnEnable", "OnDisable", "Start", "Update" };

        /// <summary>
        /// Every exception a script threw, in order; the engine logs them and plays on.
        /// </summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>
        /// Set by Application.Quit: the host's loop ends.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// When on, each frame ends with a line "object name: text" for each text that appeared or changed.
        /// </summary>
        public static bool TextRendererOn { get; set; }

        public static void RegisterScene(int buildIndex, Action builder)
        {
            sceneBuilders[buildIndex] = builder;
        }

        /// <summary>
        /// Takes the object out of the scene, as a prefab asset: it gets no messages and is only copied.
        /// </summary>
        public static T MakePrefab<T>(T component) where T : Component
        {
            component.gameObject.asset = true;
            roots.Remove(component.gameObject);
            return component;
        }

        public static void PressKey(KeyCode key)
        {
            keys.Add(key);
        }

        /// <summary>
        /// Presses the left mouse button for the next frame; with a target, EasyTouch reports a tap on it.
        /// </summary>
        public static void Click(GameObject target = null)
        {
            mouseButtons.Add(0);
            tapped = target;
        }

        public static void MoveMouse(Vector3 position)
        {
            Input.mousePosition = position;
        }

        public static void SetJoystickNames(params string[] names)
        {
            Input.joystickNames = names;
        }

        /// <summary>
        /// Runs one frame of the given length in game time.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            if (pendingScene >= 0)
            {
                LoadPendingScene();
            }
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.BeginFrame(keys, mouseButtons);
            keys.Clear();
            mouseButtons.Clear();
            foreach (Action action in nextFrame.ToArray())
            {
                nextFrame.Remove(action);
                Run(action);
            }
            if (tapped != null)
            {
                GameObject target = tapped;
                tapped = null;
                Run(() => EasyTouch.Tap(target));
            }

            List<MonoBehaviour> live = Behaviours().Where(b => b.isOn).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (MonoBehaviour b in live)
            {
                if (b.isOn)
                {
                    Send(b, "Update");
                }
            }
            foreach (PendingInvoke invoke in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(invoke);
                if (invoke.owner != null)
                {
                    // A name with no parameterless method gives null here, so the call throws a
                    // NullReferenceException that lands in Errors. Unity instead logs that the
                    // method couldn't be called.
                    Run(() => Method(invoke.owner.GetType(), invoke.method).Invoke(invoke.owner, null));
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (coroutine.owner == null || !coroutine.owner.gameObject.activeInHierarchy)
                {
                    coroutine.done = true;
                }
                if (coroutine.Ready)
                {
                    coroutine.Step();
                }
            }
            coroutines.RemoveAll(c => c.done);
            Go.Tick(deltaTime);
            InputManager.ActiveDevice = new InputDevice();
            if (TextRendererOn)
            {
                PrintText();
            }
        }

        /// <summary>
        /// Destroys everything, kept objects too, and forgets time and input: a fresh start for a test.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToArray())
            {
                go.DestroyTree();
            }
            coroutines.Clear();
            invokes.Clear();
            nextFrame.Clear();
            Errors.Clear();
            Go.Clear();
            shownText.Clear();
            keys.Clear();
            mouseButtons.Clear();
            tapped = null;
            pendingScene = -1;
            activeScene = -1;
            QuitRequested = false;
            Time.time = 0f;
            Input.mousePosition = Vector3.zero;
            Input.joystickNames = new string[0];
            InputManager.ActiveDevice = new InputDevice();
            GameJolt.API.Manager.Instance.CurrentUser = null;
            GameJolt.API.Scores.Sent.Clear();
            GameJolt.API.Trophies.Sent.Clear();
            GameJolt.API.DataStore.Sent.Clear();
        }

        internal static void Later(Action action)
        {
            nextFrame.Add(action);
        }

        internal static void RequestScene(int buildIndex)
        {
            pendingScene = buildIndex;
        }

        static void LoadPendingScene()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in roots.Where(r => !r.keptOnLoad).ToArray())
            {
                go.DestroyTree();
            }
            activeScene = index;
            suspended++;
            try
            {
                sceneBuilders[index]();
            }
            finally
            {
                suspended--;
            }
            foreach (GameObject go in roots.ToArray())
            {
                Refresh(go);
            }
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return roots.ToArray().SelectMany(r => r.transform.GetComponentsInChildren<MonoBehaviour>());
        }

        /// <summary>
        /// Brings each behaviour of the object and its children in line with whether it is active:
        /// Awake once, OnEnable and OnDisable on each change, and coroutines stopped when inactive.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            if (suspended > 0 || ReferenceEquals(go, null))
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c as MonoBehaviour);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Refresh(child.gameObject);
            }
        }

        internal static void Refresh(MonoBehaviour b)
        {
            if (suspended > 0 || ReferenceEquals(b, null))
            {
                return;
            }
            if (!b.destroyed && b.gameObject.activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            bool on = !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
            if (on != b.isOn)
            {
                b.isOn = on;
                Send(b, on ? "OnEnable" : "OnDisable");
            }
            if (b.destroyed || !b.gameObject.activeInHierarchy)
            {
                b.StopAllCoroutines();
            }
        }

        static void Send(MonoBehaviour b, string message)
        {
            if (!messages.ContainsKey(b.GetType()))
            {
                messages[b.GetType()] = messageNames.Select(n => Method(b.GetType(), n)).ToArray();
            }
            MethodInfo method = messages[b.GetType()][Array.IndexOf(messageNames, message)];
            if (method != null)
            {
                // A message method that returns IEnumerator, such as a coroutine Start, is called
                // but its enumerator is dropped, so none of its body runs. Unity starts such a
                // method as a coroutine.
                Run(() => method.Invoke(b, null));
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    return method;
                }
            }
            return null;
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e);
        }

        static void PrintText()
        {
            foreach (Component c in roots.ToArray().SelectMany(r => r.transform.GetComponentsInChildren<Component>()))
            {
                IShownText shown = c as IShownText;
                if (shown == null)
                {
                    continue;
                }
                string text = c.gameObject.activeInHierarchy ? Regex.Replace(Regex.Replace(shown.text ?? string.Empty, "<[^>]*>", string.Empty), @"\s*\n\s*", " ").Trim() : string.Empty;
                string before;
                shownText.TryGetValue(c, out before);
                if (text.Length > 0 && text != before)
                {
                    Console.WriteLine(c.name + ": " + text);
                }
                shownText[c] = text;
            }
        }
    }

    /// <summary>
    /// A text that the text renderer prints: TextMesh and TextMeshPro.
    /// </summary>
    internal interface IShownText
    {
        string text { get; }
    }
}
