// Stand-in for the Unity engine (UnityEngine), which no registry here serves: the objects,
// components, maths and player loop that the game's scripts call, run headless. It has no renderer
// and no speaker: Play prints the clip's name. Written from the scripts' calls, not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// True for any non-null reference; in Unity a destroyed object also tests false.
        /// </summary>
        public static implicit operator bool(Object exists) => exists is not null;
    }

    public class GameObject : Object
    {
        /// <summary>
        /// Any string can be set here; Unity throws when a tag is not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// This stub only sets the flag, so OnEnable or OnDisable run in the next Frame; Unity
        /// calls them during SetActive itself.
        /// </summary>
        public void SetActive(bool value) => active = value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Gives each UnityEvent field left null a new event, as Unity's serializer does.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            foreach (var field in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.FieldType == typeof(UnityEvent) && field.GetValue(component) == null)
                    field.SetValue(component, new UnityEvent());
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it calls nothing until the next Frame; in Unity, setting
        /// enabled calls OnEnable or OnDisable at once.
        /// </summary>
        public bool enabled = true;
        internal bool awoken, live, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add((this, methodName, Time.time + time));
        public void CancelInvoke() => PlayerLoop.invokes.RemoveAll(i => i.who == this);
        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Resume(this, routine);
    }

    /// <summary>
    /// A child keeps its offset from its parent, so its world position moves with the parent.
    /// </summary>
    public class Transform : Component
    {
        private Vector3 localPosition;
        private Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set { var world = position; parentTransform = value; position = world; }
        }

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 up => new Vector3(0, 1);
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);
        public static Color aquamarine => new Color(0.5f, 1, 0.83f);
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Round(float f) => (float)Math.Round(f);
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        /// <summary>
        /// NextDouble stays below 1, so the maximum is never returned, although Unity's float Range
        /// includes it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s here, unlike in Unity, where deltaTime follows real
        /// frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => frameCount * deltaTime;
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    /// <summary>
    /// A layer name gets its number the first time it is used.
    /// </summary>
    public struct LayerMask
    {
        private static List<string> layers = new List<string> { "Default" };
        public int value;

        /// <summary>
        /// Unity instead returns -1 for a name that is not set up in the project.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.Contains(layerName)) layers.Add(layerName);
            return layers.IndexOf(layerName);
        }

        /// <summary>
        /// A new name adds a layer here; Unity leaves names it doesn't know out of the mask.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// Orthographic, on a 1920 x 1080 screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => PlayerLoop.All<Camera>().FirstOrDefault(c => c.gameObject.activeInHierarchy);

        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + (position - new Vector3(960, 540)) * (orthographicSize / 540);
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host ends when it reads it.
        /// </summary>
        public static bool quit { get; private set; }

        public static void Quit() => quit = true;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        public void Play() => Console.WriteLine("sound: " + clip?.name);
    }

    public class SpriteRenderer : Behaviour
    {
        public bool flipX;
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
    }

    /// <summary>
    /// The host's side of the stand-in: each frame is one fixed step and one update of 0.02 s.
    /// </summary>
    public static class PlayerLoop
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour who, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        private static List<(MonoBehaviour who, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
        private static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<T> All<T>() => objects.SelectMany(o => o.components).OfType<T>().ToList();
        internal static bool Live(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        public static void Play(float seconds)
        {
            for (int frames = (int)Math.Round(seconds / Time.deltaTime); frames > 0; frames--)
                Frame();
        }

        public static void Frame()
        {
            Time.frameCount++;
            var behaviours = All<Behaviour>();
            foreach (var b in behaviours)
            {
                bool live = Live(b);
                if (live && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
                if (live != b.live && b.awoken) { b.live = live; Call(b, live ? "OnEnable" : "OnDisable"); }
            }
            foreach (var b in behaviours)
                if (!b.started && Live(b)) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours)
                if (b.started && Live(b)) Call(b, "FixedUpdate");
            Physics2D.Simulate();
            foreach (var b in behaviours)
                if (b.started && Live(b)) Call(b, "Update");
            for (int i; (i = invokes.FindIndex(x => x.due <= Time.time + 1e-4f)) >= 0;)
            {
                var due = invokes[i];
                invokes.RemoveAt(i);
                Call(due.who, due.method);
            }
            foreach (var due in routines.Where(r => r.due <= Time.time + 1e-4f).ToList())
            {
                routines.Remove(due);
                Resume(due.who, due.routine);
            }
            DOTween.Update(Time.deltaTime);
            SceneManager.Load();
        }

        internal static void Resume(MonoBehaviour who, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((who, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        /// <summary>
        /// Sends a message by name, private methods too, as Unity does; an exception is logged.
        /// </summary>
        internal static void Call(object target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var info))
                methods[key] = info = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try { info?.Invoke(target, args); }
            catch (TargetInvocationException e) { Console.WriteLine(e.InnerException); }
        }

        internal static void Unload()
        {
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            Physics2D.touching.Clear();
            DOTween.Clear();
        }
    }
}
