// Stand-in for the Unity engine (UnityEngine): EngineHost, the stand-in's own entry points for the start
// (player) and tests: scenes, prefabs, Java classes, frames, input, reset. Also Time.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static int frame;
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        internal static readonly Dictionary<string, Type> javaClasses = new Dictionary<string, Type>();
        static readonly List<(Object obj, float at)> pendingDestroy = new List<(Object, float)>();
        static readonly Queue<Action> posted = new Queue<Action>();
        internal static string pendingScene;
        internal static string activeScene = "";
        static string resourcesPath;

        public static bool QuitRequested { get; set; }

        // Scene builders: SceneManager.LoadScene(name) runs the builder at the end of the frame.
        // While a builder runs, Awake/OnEnable wait until it returns (as a Unity scene load, all fields set first),
        // then run in the order the builder activated objects / added components.
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // Resources.Load<GameObject>(path) returns this prefab.
        public static void RegisterPrefab(string path, GameObject prefab) => prefabs[path] = prefab;

        // A GameObject that is not part of the scene (a prefab asset): never updated, never found by Find,
        // its components get no Awake; Instantiate copies it into the scene.
        public static GameObject CreatePrefabRoot(string name) => new GameObject(name, true);

        // new AndroidJavaClass(javaName).CallStatic(...) calls public static methods of type.
        public static void RegisterJavaClass(string javaName, Type type) => javaClasses[javaName] = type;

        // Folder of Resources.Load<TextAsset>: default "src/Resources" found by walking up from the program's
        // folder, then from the working folder, then from where this file was compiled (build output elsewhere).
        public static string ResourcesPath
        {
            get
            {
                if (resourcesPath != null) return resourcesPath;
                foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), SourceDir() })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                    {
                        string p = Path.Combine(d.FullName, "src", "Resources");
                        if (Directory.Exists(p)) return resourcesPath = p;
                    }
                return resourcesPath = Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
            }
            set => resourcesPath = value;
        }
        static string SourceDir([System.Runtime.CompilerServices.CallerFilePath] string file = "") => Path.GetDirectoryName(file) ?? "/";

        // Thread-safe: the action runs on the main thread at the start of the next Step.
        public static void Post(Action a) { lock (posted) posted.Enqueue(a); }

        // Loads a registered scene at once (outside a frame), as the first scene of the game.
        public static void LoadSceneNow(string name) { pendingScene = name; LoadPendingScene(); }

        // One frame.
        public static void Step(float deltaTime)
        {
            frame++;
            Time.frameCount = frame;
            Time.unscaledDeltaTime = deltaTime;
            Time.unscaledTime += deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            while (true)
            {
                Action a;
                lock (posted) { if (posted.Count == 0) break; a = posted.Dequeue(); }
                Lifecycle.Call(null, a);
            }
            List<MonoBehaviour> all = SceneGraph.Behaviours();
            foreach (MonoBehaviour b in all)
                if (!b.started && Live(b))
                {
                    if (!b.awoken) Lifecycle.RefreshComponent(b);
                    b.started = true;
                    Lifecycle.Message(b, "Start");
                }
            foreach (MonoBehaviour b in all)
                if (b.started && Live(b)) { Lifecycle.Message(b, "Update"); RunInvokes(b); }
            foreach (MonoBehaviour b in SceneGraph.Behaviours())
                foreach (Coroutine c in b.coroutines.ToArray())
                    if (!b.destroyed && b.gameObject.activeInHierarchy && c.Ready()) c.Advance();
            foreach (MonoBehaviour b in SceneGraph.Behaviours())
                if (b.started && Live(b)) Lifecycle.Message(b, "LateUpdate");
            EndOfFrame();
            Input.EndFrame();
        }

        static bool Live(MonoBehaviour b) => !b.destroyed && b.enabledFlag && b.gameObject.activeInHierarchy;

        static void RunInvokes(MonoBehaviour b)
        {
            if (b.invokes.Count == 0) return;
            foreach (var inv in b.invokes.ToArray())
            {
                if (inv.at > Time.time || !b.invokes.Remove(inv)) continue;
                if (inv.repeat >= 0) b.invokes.Add((inv.method, inv.at + Math.Max(inv.repeat, 0.0001f), inv.repeat));
                Lifecycle.Message(b, inv.method);
            }
        }

        internal static void ScheduleDestroy(Object obj, float at) => pendingDestroy.Add((obj, at));

        static void EndOfFrame()
        {
            foreach (var p in pendingDestroy.ToArray())
                if (p.at <= Time.time) { pendingDestroy.Remove(p); Lifecycle.DestroyNow(p.obj); }
            pendingDestroy.RemoveAll(p => !Object.Alive(p.obj));
            if (pendingScene != null) LoadPendingScene();
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Scene '" + name + "' is not registered."); return; }
            foreach (Transform r in SceneGraph.Roots())
                if (!r.gameObject.dontDestroy) Lifecycle.DestroyNow(r.gameObject);
            activeScene = name;
            var deferred = Lifecycle.deferred = new List<GameObject>();
            Lifecycle.suspended++;
            try { Lifecycle.Call(null, build); }
            finally { Lifecycle.suspended--; Lifecycle.deferred = null; }
            // Awake/OnEnable in the order the builder activated or added things, then anything left.
            foreach (GameObject go in deferred) Lifecycle.Refresh(go);
            foreach (Transform r in SceneGraph.Roots()) Lifecycle.Refresh(r.gameObject);
        }

        // Destroys every scene object (DontDestroyOnLoad ones too) and clears pending work, input and time.
        // Prefab assets and the scene, prefab and Java class registrations stay.
        public static void Reset()
        {
            foreach (Transform r in SceneGraph.Roots()) Lifecycle.DestroyNow(r.gameObject);
            pendingDestroy.Clear();
            lock (posted) posted.Clear();
            pendingScene = null;
            activeScene = "";
            QuitRequested = false;
            frame = 0;
            Time.ResetTime();
            Input.ResetInput();
            PlayerPrefs.Unload();
        }

        // Input for the coming frame.
        public static void SetMouse(Vector3 screenPos, bool held) => Input.Set(screenPos, held);
        public static void PressKey(KeyCode k) => Input.Press(k);
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad => time;
        internal static void ResetTime() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
    }
}
