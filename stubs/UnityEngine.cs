// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement).
// The engine is not rebuilt: this is a plain scene of objects, components and frames on a
// simulated clock, with only the members that the game's scripts call. Engine.Run is the one
// host-facing call: it runs frames of 1/60 s, each one Awake/OnEnable and Start for new
// components, physics, Update, due Invokes and coroutines, LateUpdate, then removal of the destroyed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    /// <summary>
    /// Models a Unity scene as lists on the static Engine. Constructing a GameObject registers it
    /// in Engine.objects, and adding a MonoBehaviour queues it in Engine.pending. Invoke,
    /// InvokeRepeating and StartCoroutine add timed tasks, and Engine.Frame works through all of
    /// these in order each frame. Destroy only marks an object, which is removed at the end of the
    /// frame, so it can still be found until then.
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;
        public virtual string name { get => objectName; set => objectName = value; }
        public static implicit operator bool(Object o) => o != null && !o.destroyed;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy(null);
            // The clone is always active here. Unity keeps the original's active state, so an
            // inactive template gives an inactive clone there.
            copy.activeSelf = true;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }
        /// <summary>
        /// Only a GameObject is destroyed here; a component passed in is ignored, whereas Unity
        /// removes that component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go) Engine.toDestroy.Add(go);
        }
        public static void DontDestroyOnLoad(Object obj)
        {
            if (obj is GameObject go) go.kept = true;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t) return t;
            return null;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public bool activeSelf { get; internal set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }
        public static GameObject Find(string name) =>
            Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        /// <summary>
        /// Only the flag changes: no OnEnable or OnDisable is sent, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }
        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Engine.pending.Add(mb);
        }
        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { activeSelf = activeSelf };
            Transform t = copy.transform;
            t.parent = parent;
            t.localPosition = transform.localPosition;
            t.localRotation = transform.localRotation;
            t.localScale = transform.localScale;
            foreach (Component c in components.Where(c => !(c is Transform)))
                copy.Attach(c.Clone());
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Copy(t);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        /// <summary>
        /// Fields that point into the copied hierarchy still point at the original's objects,
        /// whereas Unity's Instantiate redirects them to the copies.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)base.Clone();
            copy.started = false;
            return copy;
        }
        public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Task { owner = this, routine = routine });
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.tasks.Add(new Engine.Task
            {
                owner = this, action = () => Send(methodName), repeat = repeatRate,
                due = Engine.now + time, dueFrame = Engine.frame + 1
            });
        }
        internal object Send(string message, params object[] args)
        {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return m == null ? null : m.Invoke(this, m.GetParameters().Length == 0 ? null : args);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public void SetParent(Transform value)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
            position = p;
            rotation = r;
        }
        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Only direct children are matched by name; Unity also accepts a slash-separated path.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRotation = localRotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
        internal N.Vector3 N => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Vector2
    {
        public float x, y;
    }

    public struct Quaternion
    {
        N.Quaternion q;
        Quaternion(N.Quaternion q) { this.q = q; }
        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        const float Rad = MathF.PI / 180;

        // Unity's order: z, then x, then y.
        public static Quaternion Euler(Vector3 e) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * Rad, e.x * Rad, e.z * Rad));
        public Vector3 eulerAngles
        {
            get
            {
                float x = MathF.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
                float y = MathF.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                float z = MathF.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                static float Deg(float r) => (r / Rad % 360 + 360) % 360;
                return new Vector3(Deg(x), Deg(y), Deg(z));
            }
        }
        public static Quaternion LookRotation(Vector3 forward)
        {
            N.Vector3 f = forward.N;
            if (f.LengthSquared() < 1e-12f) return identity;
            f = N.Vector3.Normalize(f);
            N.Vector3 right = N.Vector3.Cross(N.Vector3.UnitY, f);
            right = right.LengthSquared() < 1e-12f ? N.Vector3.UnitX : N.Vector3.Normalize(right);
            N.Vector3 up = N.Vector3.Cross(f, right);
            N.Matrix4x4 m = new N.Matrix4x4(right.X, right.Y, right.Z, 0, up.X, up.Y, up.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1);
            return new Quaternion(N.Quaternion.CreateFromRotationMatrix(m));
        }
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));
        public static Quaternion Inverse(Quaternion r) => new Quaternion(N.Quaternion.Inverse(r.q));
        // Unity's a * b applies b first, then a.
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(N.Quaternion.Concatenate(b.q, a.q));
        public static Vector3 operator *(Quaternion r, Vector3 v) => Vector3.From(N.Vector3.Transform(v.N, r.q));
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
    }

    public class Shader : Object { }
    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
    }
    public class AudioClip : Object { }

    public class MeshRenderer : Component
    {
        public Material[] materials = new Material[0];
        /// <summary>
        /// Returns the shared array element itself, while Unity's material gives the renderer its
        /// own copy.
        /// </summary>
        public Material material => materials[0];
    }

    public class Collider : Behaviour { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        internal readonly HashSet<Collider> met = new HashSet<Collider>();
        internal override Component Clone()
        {
            Rigidbody copy = new Rigidbody { velocity = velocity };
            return copy;
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Collision(GameObject gameObject) { this.gameObject = gameObject; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume, pitch;
        public bool loop;
        /// <summary>
        /// Playback is only a console line in this stub.
        /// </summary>
        public void Play() => Console.WriteLine("[sound] play " + clip?.name);
        public void Stop() => Console.WriteLine("[sound] stop " + clip?.name);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime => Engine.FrameTime;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Kept as key=value lines in a file beside the program.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, int> Read() => File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();
        public static int GetInt(string key) => Read().TryGetValue(key, out int v) ? v : 0;
        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> all = Read();
            all[key] = value;
            File.WriteAllLines(file, all.Select(p => p.Key + "=" + p.Value));
        }
        public static void DeleteAll() => File.Delete(file);
    }

    public static class Resources
    {
        /// <summary>A placeholder file under Resources/ loads as an inactive template object.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (!File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab"))) return null;
            // The loaded object carries only a Transform, unlike Unity, which returns the saved
            // prefab with its components and children.
            return new GameObject(path) { activeSelf = false } as T;
        }
    }

    /// <summary>The host-facing side: the scene's objects, pending messages and the frame loop.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static readonly List<Task> tasks = new List<Task>();
        internal static readonly HashSet<GameObject> toDestroy = new HashSet<GameObject>();
        internal static double now;
        internal static int frame;

        internal class Task
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public Action action;
            public float repeat;
            public double due;
            public int dueFrame;
        }

        /// <summary>Runs whole frames for the given number of seconds.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / FrameTime); n > 0; n--) Frame();
        }

        public static void Frame()
        {
            frame++;
            now += 1.0 / 60;

            List<MonoBehaviour> ready = pending.Where(mb => mb.gameObject.activeInHierarchy).ToList();
            pending.RemoveAll(mb => mb.destroyed || ready.Contains(mb));
            foreach (MonoBehaviour mb in ready)
            {
                mb.Send("Awake");
                mb.Send("OnEnable");
            }
            foreach (MonoBehaviour mb in ready.Where(mb => mb.gameObject.activeInHierarchy && !toDestroy.Contains(mb.gameObject)))
            {
                mb.started = true;
                if (mb.Send("Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }

            // As if moving bodies shared a layer that ignores itself: bodies meet only still colliders.
            List<Collider> colliders = Live<Collider>().Where(c => c.GetComponent<Rigidbody>() == null).ToList();
            foreach (Rigidbody rb in Live<Rigidbody>().ToList())
            {
                Transform t = rb.transform;
                t.position = t.position + rb.velocity * FrameTime;
                Collider hit = colliders.FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy
                    && !rb.met.Contains(c) && Overlap(t, c.transform));
                if (hit == null) continue;
                rb.met.Add(hit);
                Send(rb.gameObject, "OnCollisionEnter", new Collision(hit.gameObject));
                Send(hit.gameObject, "OnCollisionEnter", new Collision(rb.gameObject));
            }

            foreach (MonoBehaviour mb in Started()) mb.Send("Update");

            foreach (Task task in tasks.ToList())
            {
                if (!tasks.Contains(task) || frame < task.dueFrame || now < task.due - 1e-6) continue;
                tasks.Remove(task);
                if (!task.owner) continue;
                if (task.routine != null) { Step(task); continue; }
                task.action();
                if (task.repeat > 0)
                {
                    task.due += task.repeat;
                    task.dueFrame = frame + 1;
                    tasks.Add(task);
                }
            }

            foreach (MonoBehaviour mb in Started()) mb.Send("LateUpdate");

            foreach (GameObject go in toDestroy.ToList()) Drop(go);
            toDestroy.Clear();
        }

        /// <summary>Runs a coroutine up to its next yield and schedules where it goes on.</summary>
        internal static void Step(Task task)
        {
            if (!task.owner.gameObject.activeInHierarchy || !task.routine.MoveNext()) return;
            task.due = now + (task.routine.Current is WaitForSeconds w ? w.seconds : 0);
            task.dueFrame = frame + 1;
            tasks.Add(task);
        }

        static IEnumerable<T> Live<T>() where T : Component =>
            objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>());

        static List<MonoBehaviour> Started() => Live<MonoBehaviour>().Where(mb => mb.started && mb.enabled).ToList();

        static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) mb.Send(message, arg);
        }

        static bool Overlap(Transform a, Transform b)
        {
            Vector3 d = a.position - b.position, s = (a.localScale + b.localScale) * 0.5f;
            return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
        }

        internal static void Drop(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) Drop(child.gameObject);
            go.transform.parent?.children.Remove(go.transform);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
            objects.Remove(go);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
    public class Image : Component { }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static Scene active;
        public static Scene GetActiveScene() => active;
        /// <summary>Drops every object that DontDestroyOnLoad did not keep.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            active = new Scene { buildIndex = sceneBuildIndex };
            foreach (GameObject go in Engine.objects.Where(go => go.transform.parent == null && !go.kept).ToList())
                Engine.Drop(go);
        }
    }
}
