// Stand-in for the Unity engine's core (not Unity itself): objects, components, the frame loop,
// Invoke, coroutines, scenes, Resources, Time, Debug and the input device. Engine is what the
// host drives; the other types carry the members that the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static int frame;
        public static Action<string> Print = Console.WriteLine;
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        // The input device: "P:Action" to its value, this frame and the one before.
        public static Dictionary<string, float> held = new Dictionary<string, float>(), prev = held;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading, asset;
        internal static string pendingScene;
        static readonly List<(MonoBehaviour b, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        // A due time below 0 marks a coroutine that waits for the end of the frame.
        static readonly List<(MonoBehaviour b, IEnumerator e, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        internal static readonly List<(Object o, float due)> destroys = new List<(Object, float)>();

        public static void Emit(string text) => Print(FormattableString.Invariant($"{Time.time:F2} {text}"));

        public static void Hold(Dictionary<string, float> inputs)
        {
            prev = held;
            held = inputs;
        }

        public static List<T> Live<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToList();

        // Starts a program run: time from 0, no input, and the scene loaded at once.
        public static void Start(string scene)
        {
            frame = 0;
            held = prev = new Dictionary<string, float>();
            Load(scene);
        }

        public static void Frame()
        {
            foreach (var b in Live<MonoBehaviour>())
            {
                if (!b.started && b)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame here, while Unity runs it zero or more times
            // per frame on a fixed step.
            Each("FixedUpdate");
            Physics.Step();
            Each("Update");
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.b) Call(i.b, i.method);
            }
            Resume(r => r.due >= 0 && r.due <= Time.time);
            DG.Tweening.DOTween.Step();
            Resume(r => r.due < 0);
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.o);
            }
            if (pendingScene != null) Load(pendingScene);
        }

        static void Each(string method)
        {
            foreach (var b in Live<MonoBehaviour>())
            {
                if (b && b.started && b.gameObject.activeInHierarchy) Call(b, method);
            }
        }

        static void Load(string scene)
        {
            pendingScene = null;
            foreach (var g in objects.ToList()) DestroyNow(g);
            invokes.Clear();
            routines.Clear();
            destroys.Clear();
            Emit("scene " + scene);
            Build(() => { scenes[scene](); return null; }, false);
        }

        // Runs a builder as Unity's loading would: its objects get Awake and OnEnable once it returns.
        internal static GameObject Build(Func<GameObject> builder, bool asAsset)
        {
            int n = objects.Count;
            loading = true;
            asset = asAsset;
            var root = builder();
            loading = asset = false;
            foreach (var g in objects.Skip(n).Where(g => !g.transform.parent).ToList()) Wake(g);
            return root;
        }

        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy || g.destroyed) return;
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awake)
                {
                    b.awake = true;
                    Call(b, "Awake");
                }
                Call(b, "OnEnable");
            }
            foreach (var c in g.transform.children.ToList()) Wake(c.gameObject);
        }

        internal static void Call(MonoBehaviour b, string method, params object[] args) =>
            b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);

        internal static void Invoke(MonoBehaviour b, string method, float delay) => invokes.Add((b, method, Time.time + delay));

        // Runs a coroutine up to its next yield and queues it by what it waits for.
        internal static void Run(MonoBehaviour b, IEnumerator e)
        {
            // A coroutine here stops only when its behaviour is destroyed, while Unity also stops
            // coroutines when their object is deactivated.
            if (!b || !e.MoveNext()) return;
            float due = e.Current is WaitForSeconds w ? Time.time + w.seconds : e.Current is WaitForEndOfFrame ? -1 : Time.time + 0.001f;
            routines.Add((b, e, due));
        }

        static void Resume(Func<(MonoBehaviour b, IEnumerator e, float due), bool> due)
        {
            foreach (var r in routines.Where(due).ToList())
            {
                routines.Remove(r);
                Run(r.b, r.e);
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy is called here, unlike Unity.
        /// </summary>
        static void DestroyNow(Object o)
        {
            o.destroyed = true;
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
                return;
            }
            if (o is not GameObject g) return;
            foreach (var t in g.transform.children.ToList()) DestroyNow(t.gameObject);
            g.transform.parent?.children.Remove(g.transform);
            foreach (var k in g.components) k.destroyed = true;
            objects.Remove(g);
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        // Copies a prefab that Resources loaded, the only kind of object the scripts instantiate.
        public static T Instantiate<T>(T original) where T : Object
        {
            var copy = Resources.Copy(original as GameObject ?? (original as Component).gameObject);
            return copy as T ?? copy.GetComponent<T>();
        }

        public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));

        public static T FindObjectOfType<T>() where T : Object => Engine.Live<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public int layer;
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!Engine.asset) Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, unlike Unity's default, which skips components on
        /// inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class =>
            GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Deactivating calls no OnDisable here, unlike Unity.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy && !Engine.loading) Engine.Wake(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    // Parents neither rotate nor scale here: a child's world position is its parent's plus its own.
    public class Transform : Component
    {
        Transform _parent;
        public readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        public Quaternion rotation { get => localRotation; set => localRotation = value; }

        public Vector3 position
        {
            get => _parent ? _parent.position + localPosition : localPosition;
            set => localPosition = _parent ? value - _parent.position : value;
        }

        public Transform parent
        {
            get => _parent;
            set
            {
                var p = position;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = p;
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);

        /// <summary>
        /// Returns nothing here, while Unity's StartCoroutine returns a Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class WaitForEndOfFrame
    {
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s here, while Unity measures deltaTime frame by frame.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => Engine.frame * deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Emit("log " + message);
    }

    public static class Input
    {
        public static bool anyKey => Engine.held.Count > 0;
    }

    public struct LayerMask
    {
        public static readonly Dictionary<string, int> names = new Dictionary<string, int>();

        public static int NameToLayer(string layerName) => names.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    public static class Resources
    {
        public static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> _loaded = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object
        {
            // An unknown path throws KeyNotFoundException here, while Unity's Resources.Load
            // returns null.
            if (!_loaded.TryGetValue(path, out var root)) _loaded[path] = root = Engine.Build(prefabs[path], true);
            return root as T ?? root.GetComponent<T>();
        }

        // A copy is the prefab built again, live, and named as Unity names clones.
        internal static GameObject Copy(GameObject asset)
        {
            var copy = Engine.Build(prefabs[_loaded.First(p => p.Value == asset).Key], false);
            copy.name += "(Clone)";
            return copy;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
