// A plain stand-in for the Unity engine, not Unity itself: only what the scripts in src/ and
// their host call, done in plain C#. Nothing is drawn, no physics runs, and a scene is built in
// code by the host, which runs the frames with Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Purchasing { }
namespace UnityEngine.Advertisements { }
namespace UnityEngine.SceneManagement { }

namespace UnityEngine.UI
{
    public class Text : Component { public string text; }
    public class Slider : Component { public float value; }
    public class Image : Component { public Sprite sprite; }
}

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
        /// <summary>Moves at most maxDistanceDelta toward target and lands exactly on it once it is within reach.</summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float d = Distance(current, target);
            return d <= maxDistanceDelta || d == 0 ? target : current + (target - current) * (maxDistanceDelta / d);
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static float Distance(Vector2 a, Vector2 b) => Vector3.Distance(a, b);
        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta) => Vector3.MoveTowards(current, target, maxDistanceDelta);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Quaternion { public static Quaternion identity => new Quaternion(); }
    public struct Color { }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static int Abs(int value) => Math.Abs(value);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>An int from min to max, max excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Time { public static float time, deltaTime, fixedDeltaTime = 0.02f, timeScale = 1; }
    public static class Screen { public static int width = 540, height = 960; }

    public enum TouchPhase { Began, Moved, Stationary, Ended }
    public struct Touch { public TouchPhase phase; }

    /// <summary>The host sets where the finger is, how many fingers touch and whether the first one is held.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static int touchCount;
        public static bool held;
        internal static bool wasHeld;
        internal static Vector3 lastPosition;
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonDown(int button) => held && !wasHeld;
        public static bool GetMouseButtonUp(int button) => !held && wasHeld;
        public static Touch GetTouch(int index) => index >= touchCount ? throw new ArgumentException("Index out of bounds.") : new Touch
        {
            phase = GetMouseButtonDown(0) ? TouchPhase.Began : !held ? TouchPhase.Ended
                : mousePosition.Equals(lastPosition) ? TouchPhase.Stationary : TouchPhase.Moved
        };
    }

    public class Object
    {
        public string name;

        /// <summary>An active copy of a GameObject with its children, placed at position; its MonoBehaviours wake as on SetActive.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)(Object)Copy((GameObject)(Object)original, null, position, true);

        static GameObject Copy(GameObject original, Transform parent, Vector3 localPosition, bool active)
        {
            GameObject copy = new GameObject(original.name) { activeSelf = false };
            copy.transform.SetParent(parent);
            copy.transform.localPosition = localPosition;
            foreach (Component c in original.components)
                if (!(c is Transform))
                    copy.components.Add(c.Clone(copy));
            foreach (Transform child in original.transform.children)
                Copy(child.gameObject, copy.transform, child.localPosition, child.gameObject.activeSelf);
            copy.SetActive(active);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool enabled = true;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

        internal Component Clone(GameObject owner)
        {
            Component c = (Component)MemberwiseClone();
            c.gameObject = owner;
            if (c is MonoBehaviour m)
                m.awoken = m.started = false;
            return c;
        }
    }

    /// <summary>Positions only: no rotation or scale.</summary>
    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>Keeps the world position.</summary>
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            position = world;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => all.Find(g => g.activeSelf && g.name == name);

        /// <summary>On an active object Awake and OnEnable run at once; on an inactive one when it turns on.</summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            if (activeSelf && c is MonoBehaviour m)
                m.Enable();
            return c;
        }

        public T GetComponent<T>() where T : class => components.Find(c => c is T) as T;

        public void SetActive(bool value)
        {
            if (activeSelf == value)
                return;
            activeSelf = value;
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToList())
            {
                if (value)
                    m.Enable();
                else
                {
                    Engine.Send(m, "OnDisable");
                    m.StopAllCoroutines();
                }
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        internal void Enable()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            Engine.Send(this, "OnEnable");
        }

        /// <summary>Runs the routine up to its first yield at once; the frames run the rest.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            Engine.routines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
                routine.stopped = true;
        }

        public void StopCoroutine(IEnumerator routine) => Engine.routines.FindAll(c => c.owner == this && c.root == routine).ForEach(c => c.stopped = true);
        public void StopAllCoroutines() => Engine.routines.FindAll(c => c.owner == this).ForEach(c => c.stopped = true);

        /// <summary>Calls the method, private too, once that much scaled time has passed.</summary>
        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.clock + time));
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool stopped, endOfFrame;
        internal int resumeFrame;
        internal double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            this.owner = owner;
            this.root = root;
            stack.Push(root);
        }

        /// <summary>
        /// Runs on to the next yield: a yielded IEnumerator runs nested and its caller goes on when
        /// it ends; WaitForSeconds waits scaled time, WaitForEndOfFrame the frame's end, anything else a frame.
        /// </summary>
        internal void Step()
        {
            while (!stopped)
            {
                if (!stack.Peek().MoveNext())
                {
                    stack.Pop();
                    stopped = stack.Count == 0;
                    continue;
                }
                object yielded = stack.Peek().Current;
                if (yielded is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                resumeFrame = Engine.frame + 1;
                resumeAt = yielded is WaitForSeconds w ? Engine.clock + w.seconds : 0;
                endOfFrame = yielded is WaitForEndOfFrame;
                return;
            }
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5;

        /// <summary>The first camera added.</summary>
        public static Camera main => GameObject.all.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>Screen pixels to the world, for an orthographic camera at its transform's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3(
            (p.x / Screen.width * 2 - 1) * orthographicSize * Screen.width / Screen.height,
            (p.y / Screen.height * 2 - 1) * orthographicSize, p.z);
    }

    public struct AnimatorStateInfo { public float normalizedTime; }

    /// <summary>No animation plays here.</summary>
    public class Animator : Component
    {
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo();
    }

    public class MeshRenderer : Component { }
    public class Collider2D : Component { }
    public class CapsuleCollider2D : Collider2D { }
    public class ParticleSystem : Component { }
    public class Sprite : Object { }

    /// <summary>Only holds its points: GetPosition reads what would be drawn.</summary>
    public class LineRenderer : Component
    {
        Vector3[] points = new Vector3[0];
        public float widthMultiplier = 1;
        public int positionCount { get => points.Length; set => Array.Resize(ref points, value); }
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }

    /// <summary>The host's side: it runs the frames and forgets the scene between runs.</summary>
    public static class Engine
    {
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static int frame;
        internal static double clock;

        /// <summary>
        /// One frame of fixedDeltaTime x timeScale on the active objects: Start where not yet run,
        /// FixedUpdate (while time runs), Update, the due invokes and routines, then the end of the frame.
        /// What the host does between frames belongs to the next frame, as input does.
        /// </summary>
        public static void Frame()
        {
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            clock += Time.deltaTime;
            Time.time = (float)clock;
            Each("Start", m => !m.started && (m.started = true));
            if (Time.timeScale > 0)
                Each("FixedUpdate", m => true);
            Each("Update", m => true);
            foreach (var due in invokes.FindAll(i => Due(i.at)))
            {
                invokes.Remove(due);
                Send(due.owner, due.method);
            }
            foreach (Coroutine c in routines.ToArray())
                if (!c.stopped && !c.endOfFrame && frame >= c.resumeFrame && Due(c.resumeAt))
                    c.Step();
            foreach (Coroutine c in routines.ToArray())
                if (!c.stopped && c.endOfFrame)
                {
                    c.endOfFrame = false;
                    c.Step();
                }
            routines.RemoveAll(c => c.stopped);
            Input.wasHeld = Input.held;
            Input.lastPosition = Input.mousePosition;
            frame++;
        }

        public static void Reset()
        {
            GameObject.all.Clear();
            routines.Clear();
            invokes.Clear();
            frame = 0;
            clock = Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.mousePosition = Input.lastPosition = Vector3.zero;
            Input.touchCount = 0;
            Input.held = Input.wasHeld = false;
        }

        /// <summary>Within a hair of the clock, so that 0.1 s is five frames of 0.02 s.</summary>
        static bool Due(double at) => clock + 1e-4 >= at;

        static void Each(string message, Func<MonoBehaviour, bool> when)
        {
            foreach (GameObject g in GameObject.all.ToArray())
                foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray())
                    if (g.activeSelf && when(m))
                        Send(m, message);
        }

        internal static void Send(MonoBehaviour m, string message) => m.GetType()
            .GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
            ?.Invoke(m, null);
    }
}
