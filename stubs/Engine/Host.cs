// Stand-in for the game engine's player loop, the part that hosts the game: it loads scenes by
// name from content the host program registers, runs frames (Start, FixedUpdate with physics,
// Update, coroutines, LateUpdate, end of frame), and holds time and input. Also the engine's
// Time, Input, Screen, PlayerPrefs (in memory, or in a file the host names), Debug and
// SceneManager. An asynchronous scene load takes LoadTime seconds while the scene on screen runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<string> pendingLoads = new List<string>();
        internal static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        internal static bool suspended;
        internal static double time, levelLoadTime, fixedAccumulator;
        internal static int frame;
        internal static string activeScene = "";

        /// <summary>Builds the content of a scene by name; returns false for an unknown name.</summary>
        public static Func<string, bool> SceneContent;

        /// <summary>Real seconds of one frame.</summary>
        public const float FrameTime = 0.02f;

        /// <summary>Real seconds one asynchronous scene load takes; loads asked for together finish one after another.</summary>
        public static float LoadTime = 3.5f;

        public static IEnumerable<GameObject> Objects => objects.ToList();

        /// <summary>Forgets every object, as a fresh start of the program; PlayerPrefs stay.</summary>
        public static void Restart()
        {
            foreach (GameObject go in objects.ToList()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); colliders.Clear(); bodies.Clear();
            pendingDestroy.Clear(); coroutines.Clear(); invokes.Clear(); pendingLoads.Clear(); asyncLoads.Clear();
            Physics.contacts.Clear();
            Input.held.Clear(); Input.touches.Clear();
            time = levelLoadTime = fixedAccumulator = 0;
            Time.timeScale = 1;
            activeScene = "";
            Facebook.Unity.FB.Restart();
            Social.Active = null;
        }

        public static void LoadNow(string scene)
        {
            pendingLoads.Add(scene);
            ProcessLoads();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void Frame()
        {
            Input.BeginFrame();
            // Each frame here always advances FrameTime (0.02 s) scaled by timeScale, whereas
            // Unity's deltaTime follows the real length of each frame.
            float dt = FrameTime * Time.timeScale;
            RunStarts();
            fixedAccumulator += dt;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                RunStarts();
            }
            Time.deltaTime = dt;
            time += dt;
            Broadcast("Update");
            ResumeCoroutines();
            foreach (var inv in invokes.Where(i => i.at <= time + 1e-6).ToList())
            {
                invokes.Remove(inv);
                if (!inv.owner.destroyed) inv.owner.Call(inv.method);
            }
            Broadcast("LateUpdate");
            EndOfFrame();
            frame++;
        }

        static void RunStarts()
        {
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
                {
                    mb.started = true;
                    mb.Call("Start");
                }
            }
        }

        static void Broadcast(string method)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) mb.Call(method);
        }

        static void EndOfFrame()
        {
            ProcessDestroys();
            // An asynchronous load here always finishes after LoadTime worth of frames (3.5 s is
            // 175 frames, whatever timeScale is), whereas Unity takes as long as the loading
            // really does.
            if (asyncLoads.Count > 0 && ++asyncLoads[0].frames >= Math.Round(LoadTime / FrameTime))
            {
                pendingLoads.Add(asyncLoads[0].scene);
                asyncLoads.RemoveAt(0);
            }
            ProcessLoads();
            ProcessDestroys();
        }

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object o = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (o is GameObject go) DestroyNow(go);
                else if (o is Component c && !c.destroyed) DestroyComponent(c);
                else o.destroyed = true;
            }
        }

        static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                string scene = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keptOnLoad).ToList()) DestroyNow(go);
                int first = objects.Count;
                bool known;
                using (Suspend()) known = SceneContent != null && SceneContent(scene);
                if (!known)
                {
                    Debug.Log("Scene '" + scene + "' couldn't be loaded");
                    continue;
                }
                activeScene = scene;
                levelLoadTime = time;
                Debug.Log("[scene] " + scene);
                foreach (GameObject go in objects.Skip(first).ToList())
                    if (go.transform.parent == null) GameObject.Activate(go);
            }
        }

        internal static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
            if (go.activeInHierarchy) GameObject.Deactivate(go);
            foreach (Component c in go.components.ToList()) DestroyComponent(c);
            go.destroyed = true;
            go.transform.parent?.children.Remove(go.transform);
            objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableCalled) mb.Deactivate();
                StopCoroutines(mb, x => true);
                if (mb.awoken) mb.Call("OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (c is Collider col) colliders.Remove(col);
            if (c is Rigidbody rb) bodies.Remove(rb);
            if (!(c is Transform)) c.gameObject.components.Remove(c);
        }

        internal static void ActivityChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (before == after || suspended) return;
            if (after) GameObject.Activate(go); else GameObject.Deactivate(go);
        }

        // Lets objects be built and wired before any of their Awake runs.
        internal static IDisposable Suspend()
        {
            bool was = suspended;
            suspended = true;
            return new Resume(() => suspended = was);
        }

        sealed class Resume : IDisposable
        {
            readonly Action done;
            public Resume(Action done) { this.done = done; }
            public void Dispose() => done();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { owner = owner, routine = routine, methodName = name };
            // A coroutine on a destroyed or inactive object is returned already finished and
            // nothing is logged, whereas Unity logs an error for an inactive object.
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        static void ResumeCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done || frame < c.resumeFrame || time + 1e-6 < c.resumeAt) continue;
                if (c.waitingOn is Coroutine inner && !inner.done) continue;
                if (c.waitingOn is AsyncOperation op && !op.isDone) continue;
                Advance(c);
            }
        }

        static void Advance(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                c.done = true;
                coroutines.Remove(c);
                return;
            }
            object y = c.routine.Current;
            c.resumeFrame = frame + 1;
            c.resumeAt = y is WaitForSeconds w ? time + w.seconds : 0;
            c.waitingOn = y is IEnumerator nested ? StartCoroutine(c.owner, nested, null) : y;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Host.FrameTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static float time => (float)Host.time;
        public static float timeSinceLevelLoad => (float)(Host.time - Host.levelLoadTime);
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only these keys exist, numbered in order from None = 0, so their numeric values differ
        /// from Unity's KeyCode.
        /// </summary>
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, LeftArrow, RightArrow, Space, Escape, Return
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();
        static HashSet<KeyCode> heldBefore = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();

        /// <summary>Host-facing: holds or lets go of a key from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) held.Add(key); else held.Remove(key);
        }

        /// <summary>Host-facing: the touches of the coming frames.</summary>
        public static void SetTouches(params Touch[] current)
        {
            touches.Clear();
            touches.AddRange(current);
        }

        internal static void BeginFrame()
        {
            pressed = new HashSet<KeyCode>(held.Except(heldBefore));
            heldBefore = new HashSet<KeyCode>(held);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => pressed.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here and default to 1920 by 1080; in Unity they are
        /// read-only and report the real screen.
        /// </summary>
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        /// <summary>Host-facing: keeps the values in this file, as the device keeps them between runs: reads it now, writes each change.</summary>
        public static void KeepIn(string path)
        {
            file = path;
            values.Clear();
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (!File.Exists(path)) return;
            foreach (string[] p in File.ReadAllLines(path).Select(l => l.Split('\t', 3)))
                values[p[0]] = p[1] == "int" ? int.Parse(p[2], CultureInfo.InvariantCulture) : p[2];
        }

        static void Changed()
        {
            if (file == null) return;
            File.WriteAllLines(file, values.Select(v => v.Key + (v.Value is int i ? "\tint\t" + i.ToString(CultureInfo.InvariantCulture) : "\tstring\t" + v.Value)));
        }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        /// <summary>
        /// Each change is written to the file at once if KeepIn named one, and otherwise lives only
        /// in memory, whereas Unity keeps values on the device and writes them on Save or quit.
        /// </summary>
        public static void SetInt(string key, int value) { values[key] = value; Changed(); }
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { values[key] = value; Changed(); }
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { values.Remove(key); Changed(); }
        public static void DeleteAll() { values.Clear(); Changed(); }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; standard output unless the host points it elsewhere.</summary>
        public static Action<string> Output = Console.WriteLine;
        public static void Log(object message) => Output(message?.ToString() ?? "Null");
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        internal int frames;
        public bool isDone => !Host.asyncLoads.Contains(this);
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.pendingLoads.Add(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var load = new AsyncOperation { scene = sceneName };
            Host.asyncLoads.Add(load);
            return load;
        }

        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
    }
}
