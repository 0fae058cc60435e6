// Stand-in of the Unity engine (not the real one): the frame loop the host drives (Engine), time, input,
// scenes, prefabs, saved preferences, application and quality settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>The host side of the loop; not Unity API.</summary>
    public static class Engine
    {
        public const float FrameSeconds = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<Action> nextFrame = new List<Action>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static bool loading;
        internal static double time;
        static int frame;

        public static bool Quitting { get; internal set; }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && g.activeInHierarchy);
        internal static IEnumerable<T> Live<T>() => Live().SelectMany(g => g.components.OfType<T>()).ToList();

        /// <summary>A fresh launch: no objects, empty preferences and prefabs, time 0, seed 0.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            routines.Clear();
            Physics.contacts.Clear();
            Resources.prefabs.Clear();
            PlayerPrefs.DeleteAll();
            Input.down.Clear();
            time = 0;
            frame = 0;
            loading = false;
            Quitting = false;
            Time.timeScale = 1;
            Time.deltaTime = 0;
            Random.InitState(0);
            SceneManager.pending = -1;
            Application.platform = RuntimePlatform.Android;
            AndroidActivity.AdPolicy = 1;
            AndroidActivity.MoreGames = 1;
            AndroidActivity.Calls.Clear();
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameSeconds); i > 0 && !Quitting; i--)
                Frame();
        }

        public static void Frame()
        {
            frame++;
            Time.deltaTime = FrameSeconds * Time.timeScale;
            time += Time.deltaTime;
            Action[] messages = nextFrame.ToArray();
            nextFrame.Clear();
            foreach (Action message in messages)
                message();
            foreach (Behaviour b in Live<Behaviour>())
                if (!b.started && b.enabled && Alive(b))
                {
                    b.started = true;
                    b.Send("Start");
                }
            // FixedUpdate runs exactly once a frame, with the same step as Update; Unity runs it
            // on its own fixed timestep, zero or several times per rendered frame.
            Each("FixedUpdate");
            Physics.Step(Time.deltaTime);
            Each("Update");
            foreach (Coroutine r in routines.ToList())
            {
                if (r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy)
                    r.done = true;
                else if (r.wakeAt >= 0 ? time >= r.wakeAt - 1e-6 : frame > r.frame)
                    Advance(r);
            }
            routines.RemoveAll(r => r.done);
            foreach (NavMeshAgent agent in Live<NavMeshAgent>())
                if (agent.enabled)
                    agent.Step(Time.deltaTime);
            foreach (Animation animation in Live<Animation>())
                animation.Step(Time.deltaTime);
            var due = destroyQueue.Where(d => d.at <= time + 1e-6).ToList();
            destroyQueue.RemoveAll(due.Contains);
            DestroyNow(due.Select(d => d.obj));
            if (SceneManager.pending >= 0)
                LoadPending();
            Input.down.Clear();
        }

        static bool Alive(Behaviour b) => !b.destroyed && b.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (Behaviour b in Live<Behaviour>())
                if (b.started && b.enabled && Alive(b))
                    b.Send(message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Coroutine { owner = owner, routine = routine };
            routines.Add(r);
            Advance(r);
            return r;
        }

        static void Advance(Coroutine r)
        {
            r.done = !r.routine.MoveNext();
            // Any other yielded value, a nested IEnumerator or Coroutine included, only waits
            // until the next frame here; Unity would wait for a nested routine to finish.
            r.wakeAt = r.routine.Current is WaitForSeconds w ? time + w.seconds : -1;
            r.frame = frame;
        }

        /// <summary>OnDisable and OnDestroy for each object and its children, then gone.</summary>
        internal static void DestroyNow(IEnumerable<Object> targets)
        {
            var gone = targets.OfType<GameObject>().SelectMany(g => g.Subtree()).Distinct().Where(g => !g.destroyed).ToList();
            var wasActive = gone.Where(g => g.activeInHierarchy).ToHashSet();
            foreach (GameObject g in gone)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            foreach (GameObject g in gone)
                foreach (Behaviour b in g.components.OfType<Behaviour>())
                    if (b.awoken)
                    {
                        if (b.enabled && wasActive.Contains(g))
                            b.Send("OnDisable");
                        b.Send("OnDestroy");
                    }
            foreach (GameObject g in gone)
            {
                objects.Remove(g);
                g.transform.parent?.children.Remove(g.transform);
            }
        }

        static void LoadPending()
        {
            int index = SceneManager.pending;
            SceneManager.pending = -1;
            DestroyNow(objects.Where(g => !g.Kept).ToList());
            loading = true;
            try
            {
                // An index not in the build list throws here; Unity logs an error instead and
                // loads nothing.
                SceneManager.scenes[index]();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject g in objects.ToList())
                if (!g.destroyed && g.activeInHierarchy)
                    g.Wake(false);
        }

        /// <summary>Delivers a message from the Android side in the next frame, as Unity does.</summary>
        internal static void Post(Action message) => nextFrame.Add(message);

        /// <summary>Turns text into a value of the given type (int, float, bool, string, enums).</summary>
        public static object Convert(string text, Type type)
        {
            if (type == typeof(string) || text is null)
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Always FrameSeconds times timeScale, set by Engine.Frame; Unity's deltaTime follows the
        /// real time each frame took.
        /// </summary>
        public static float deltaTime { get; internal set; }
        public static float time => (float)Engine.time;
    }

    /// <summary>
    /// Only these two keys exist here; Unity's KeyCode gives them the same numbers but has many
    /// more members.
    /// </summary>
    public enum KeyCode { None = 0, Escape = 27 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>Host side: the key is down during the next frame.</summary>
        public static void Press(KeyCode key) => down.Add(key);
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11 }

    public static class Application
    {
        /// <summary>The game's build reports Android; settable for tests.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static int targetFrameRate;

        /// <summary>Sends OnApplicationQuit to every behaviour; the host then ends.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Engine.Live<MonoBehaviour>())
                b.Send("OnApplicationQuit");
            Engine.Quitting = true;
        }
    }

    public static class QualitySettings
    {
        static int level = 2;
        public static int vSyncCount, antiAliasing;
        /// <summary>
        /// Any index is clamped to 0..5 here, whatever levels exist; Unity's range comes from the
        /// project's list of quality levels.
        /// </summary>
        public static void SetQualityLevel(int index) => level = Math.Clamp(index, 0, 5);
        public static int GetQualityLevel() => level;
    }

    /// <summary>In memory only.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out object v) && v is float f ? f : 0;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Host side: keeps an object built out of the scene as the prefab at that path.</summary>
        public static void Add(string path, GameObject prefab)
        {
            foreach (GameObject g in prefab.Subtree())
            {
                g.prefab = true;
                Engine.objects.Remove(g);
            }
            prefabs[path] = prefab;
        }

        public static Object Load(string path) => prefabs.TryGetValue(path, out GameObject g) ? g : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The build list: the host fills it with actions that build each scene.</summary>
        public static readonly List<Action> scenes = new List<Action>();
        internal static int pending = -1;
        /// <summary>At the end of the frame, every object not kept is destroyed and the scene is built.</summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;
    }
}
