// Stand-in for the engine's player loop and scene loading; the static class Engine is the host's handle on it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 60f;
        public static double RealTime;
        public static event Action Frame;
        public static event Action<string> SceneLoaded;
        public static string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-data");
        public static SystemLanguage Language = SystemLanguage.English;
        public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
        public static bool QuitRequested;
        public static Action<string> Output = Console.WriteLine;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        /// <summary>Every live object, in creation order.</summary>
        public static IReadOnlyList<GameObject> Objects => objects;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<AsyncOperation> pendingLoads = new List<AsyncOperation>();
        internal static string activeScene = "";
        internal static bool building;
        static readonly List<Component> toAwake = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Puts the engine back to its first frame, for a new run in the same process.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) g.DestroyTree();
            objects.Clear(); coroutines.Clear(); pendingLoads.Clear(); scenes.Clear();
            Frame = null; SceneLoaded = null; activeScene = ""; RealTime = 0; QuitRequested = false;
            Time.Reset(); Input.Reset(); AudioSource.playing.Clear(); AudioListener.volume = 1;
            Random.rng = new System.Random(64); PlayerPrefs.Load();
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) throw new ArgumentException("No scene named " + name);
            foreach (GameObject g in objects.Where(o => !o.persistent && o.transform.parent == null).ToList()) g.DestroyTree();
            activeScene = name;
            Debug.Log("scene loaded: " + name);
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (Component c in toAwake.ToList()) if (c.gameObject.activeInHierarchy && !c.awoken) AwakeComponent(c);
            toAwake.Clear();
            SceneLoaded?.Invoke(name);
        }

        public static void Run(float seconds)
        {
            double end = RealTime + seconds - FrameTime / 2;
            while (RealTime < end && !QuitRequested) Step();
        }

        public static void Step()
        {
            RealTime += FrameTime;
            Time.Advance(FrameTime);
            Input.NextFrame();
            AudioSource.Advance(FrameTime);
            // Coroutines started during this frame's Start and Update resume on the next frame.
            List<Coroutine> waiting = coroutines.ToList();

            List<Behaviour> live = Behaviours().ToList();
            foreach (Behaviour b in live)
                if (!b.started && Eligible(b)) { b.started = true; Call(b, "Start"); }
            foreach (Behaviour b in live)
                if (b.started && Eligible(b)) Call(b, "Update");

            foreach (Coroutine c in waiting)
            {
                if (c.done) continue;
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.Ready()) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Behaviour b in live) if (b.started && Eligible(b)) Call(b, "LateUpdate");

            Frame?.Invoke();

            AsyncOperation next = pendingLoads.FirstOrDefault();
            if (next != null && next.allowSceneActivation && next.requestedAt < Time.frameCount)
            {
                pendingLoads.Remove(next);
                LoadScene(next.sceneName);
                next.isDone = true;
            }
        }

        static bool Eligible(Behaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy && b.awoken;
        static IEnumerable<Behaviour> Behaviours() => objects.ToList().SelectMany(g => g.components.OfType<Behaviour>());

        internal static void OnComponentAdded(Component c)
        {
            // While a scene's build runs, Awake and OnEnable wait until the build returns, so a
            // script that adds a component there can't rely on its Awake having run. Unity calls
            // Awake inside AddComponent.
            if (building) { toAwake.Add(c); return; }
            if (c.gameObject.activeInHierarchy) AwakeComponent(c);
        }

        static void AwakeComponent(Component c)
        {
            c.awoken = true;
            Call(c, "Awake");
            if (c is Behaviour b && b.enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        internal static void Activate(GameObject g)
        {
            if (building) { toAwake.AddRange(g.GetComponentsInChildren<Component>()); return; }
            foreach (Component c in g.GetComponentsInChildren<Component>())
            {
                if (!c.awoken) AwakeComponent(c);
                else if (c is Behaviour b && b.enabled) Call(c, "OnEnable");
            }
        }

        internal static void Deactivate(GameObject g)
        {
            foreach (Component c in g.GetComponentsInChildren<Component>(true))
            {
                StopCoroutinesOf(c);
                if (c.awoken && c is Behaviour b && b.enabled) Call(c, "OnDisable");
            }
        }

        internal static void StopCoroutinesOf(Component c)
        {
            foreach (Coroutine co in coroutines) if (ReferenceEquals(co.owner, c)) co.done = true;
        }

        /// <summary>Calls a message method of a script; an exception is printed and the run goes on, as the engine does.</summary>
        internal static void Call(Component c, string name)
        {
            Type t = c.GetType();
            if (!methods.TryGetValue((t, name), out MethodInfo m))
            {
                m = null;
                for (Type k = t; k != null && m == null && k != typeof(MonoBehaviour); k = k.BaseType)
                    m = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(t, name)] = m;
            }
            if (m == null) return;
            Safe(() =>
            {
                object r = m.Invoke(c, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }, c);
        }

        internal static void Safe(Action a, Object context)
        {
            try { a(); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e, context); }
            catch (Exception e) { Report(e, context); }
        }

        internal static void Report(Exception e, Object context)
        {
            string where = context is Component c && !ReferenceEquals(c.gameObject, null) ? " (" + c.GetType().Name + " on " + c.gameObject.name + ")" : "";
            string frame = (e.StackTrace ?? "").Split('\n').FirstOrDefault()?.Trim() ?? "";
            Debug.LogError(e.GetType().Name + ": " + e.Message + where + " " + frame);
        }

        // ----- input for the host -----
        public static void PressKey(KeyCode k) => Input.pendingKeys.Add(k);
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
        public static void Tap(Vector2 screenPosition) => Input.pendingTouches.Add(screenPosition);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }
        public Scene(string name) { this.name = name; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        /// <summary>The switch happens on a later frame, never inside this call, and waits while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { sceneName = sceneName, requestedAt = Time.frameCount };
            // An unknown scene gives an operation that is never queued, so its isDone stays false
            // for good. Unity's LoadSceneAsync returns null in that case.
            if (!Engine.scenes.ContainsKey(sceneName)) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded"); return op; }
            Engine.pendingLoads.Add(op);
            return op;
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Has no progress value and no completed event, unlike Unity's. isDone turns true only when
    /// Engine.Step carries out the load.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal int requestedAt;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }
}
