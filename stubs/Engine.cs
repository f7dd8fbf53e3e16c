// Stand-in for the Unity engine's object model: objects, components, transforms, messages,
// coroutines, time and input, and the Engine class that does the host's part (running frames,
// pressing keys, resetting). Plain work only; there is no rendering, sound or scene file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

        public static GameObject Instantiate(GameObject original) => Copy(original, null);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original, null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        // Copies the object, its components' fields and its children into the scene.
        static GameObject Copy(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(parent == null ? original.name + "(Clone)" : original.name) { tag = original.tag, layer = original.layer, isStatic = original.isStatic };
            copy.SetActive(original.activeSelf);
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                // A shallow copy: references to the original's own children or components, and any
                // lists, stay shared, whereas Unity's Instantiate points such references at the
                // copies.
                Component clone = (Component)c.MemberwiseClone();
                if (clone is MonoBehaviour b)
                    b.awoken = false;
                // Awake and Start of the copy wait for the next Frame here; Unity calls Awake
                // inside Instantiate for an active object.
                copy.Attach(clone);
            }
            foreach (Transform child in original.transform)
                Copy(child.gameObject, copy.transform);
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;
        internal bool inScene = true;
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => inScene && !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; Unity also sends OnEnable or OnDisable to the object's scripts,
        /// which nothing here does.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            // Awake waits for the next Frame here; Unity calls it inside AddComponent when the
            // object is active.
            if (c is MonoBehaviour b)
                Engine.pending.Add(b);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Matches the whole name only; Unity's Find also takes a path with slashes.
        /// </summary>
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.Active().FirstOrDefault(g => g.tag == tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        // The object first, then its active descendants, depth first.
        public T GetComponentInChildren<T>()
        {
            if (!gameObject.activeInHierarchy)
                return default;
            T found = GetComponent<T>();
            foreach (Transform child in transform)
                if (found == null)
                    found = child.GetComponentInChildren<T>();
            return found;
        }

        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found == null && transform.parent != null ? transform.parent.GetComponentInParent<T>() : found;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, so changing it sends no OnEnable or OnDisable as Unity's property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName) =>
            StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName, 0).Invoke(this, null));

        public void StopCoroutine(Coroutine routine) => routine.done = true;

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Engine.coroutines.Where(c => c.owner == this))
                c.done = true;
        }

        /// <summary>
        /// Runs as a coroutine, so StopAllCoroutines cancels it here; in Unity only CancelInvoke
        /// does.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Engine.Send(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent { get; private set; }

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

        public Vector3 localEulerAngles => localRotation.eulerAngles;
        public Vector3 forward => rotation * new Vector3(0, 0, 1);
        public Vector3 right => rotation * new Vector3(1, 0, 0);
        public Vector3 up => rotation * new Vector3(0, 1, 0);

        // Keeps the world pose under the new parent.
        public void SetParent(Transform newParent)
        {
            Vector3 p = position;
            Quaternion r = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = p;
            rotation = r;
        }

        /// <summary>
        /// Looks among direct children by name only; Unity's Find also takes a path with slashes.
        /// </summary>
        public Transform Find(string childName) => children.FirstOrDefault(c => c.name == childName);

        public void LookAt(Vector3 target)
        {
            Vector3 f = (target - position).normalized;
            rotation = Quaternion.Euler(-(float)Math.Asin(f.y) * Mathf.Rad2Deg, (float)Math.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public class RectTransform : Transform
    {
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal float resumeAt;
        internal int steppedFrame = -1;

        // Runs to the next yield: null waits a frame, WaitForSeconds that much scaled time.
        internal void Step()
        {
            steppedFrame = Engine.frameCount;
            try
            {
                done |= !routine.MoveNext();
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogError(e);
            }
            // Any other yielded value, such as a nested coroutine, waits just one frame here;
            // Unity waits for a nested coroutine to finish.
            resumeAt = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        internal static float frameDelta;
        internal static bool inFixedStep;
        public static float time { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
    }

    public enum KeyCode { None, A, D, E, S, W, LeftShift, Mouse0 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static int touchCount { get; internal set; }
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// An axis never set reads 0 here; Unity throws for an axis not defined in its input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName ?? "", out float v) ? v : 0;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Ignored: Unity adds the required component along with the script, while this stub adds
        /// nothing.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    // The host's part: runs frames over the scene, keeps prefabs, presses keys and resets between runs.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> pending = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static float fixedTime;
        static string sceneToLoad;
        internal static int frameCount;
        // The level the host builds in code stands for the first scene.
        internal static string activeScene = "Level_1";

        internal static IEnumerable<GameObject> Active() => objects.Where(g => g.activeInHierarchy).ToList();

        static IEnumerable<MonoBehaviour> Running() =>
            Active().SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled && !pending.Contains(b)).ToList();

        internal static MethodInfo Method(Type type, string name, int args)
        {
            for (; type != null; type = type.BaseType)
            {
                MethodInfo m = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (m != null)
                    return m;
            }
            return null;
        }

        // Calls a message by name, public or private; an exception is logged and the frame goes on.
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            try
            {
                Method(b.GetType(), message, args.Length)?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        public static void Frame(float seconds = 1 / 60f)
        {
            frameCount++;
            Time.frameDelta = seconds * Time.timeScale;
            Time.time += Time.frameDelta;
            List<MonoBehaviour> ready = pending.Where(b => b.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour b in ready.Where(b => !b.awoken))
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (MonoBehaviour b in ready.Where(b => b.enabled))
            {
                pending.Remove(b);
                Send(b, "Start");
            }

            Time.inFixedStep = true;
            for (fixedTime += Time.frameDelta; fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
            {
                foreach (MonoBehaviour b in Running())
                    Send(b, "FixedUpdate");
                CheckTriggers();
            }
            Time.inFixedStep = false;

            // No LateUpdate message is ever sent, unlike Unity, which calls it after Update each
            // frame.
            foreach (MonoBehaviour b in Running())
                Send(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner.gameObject.activeInHierarchy || c.owner.destroyed)
                    c.done = true;
                else if (!c.done && c.steppedFrame < frameCount && Time.time >= c.resumeAt)
                    c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in Running())
                Send(b, "OnGUI");

            foreach (Object o in destroyQueue.ToList())
                Remove(o);
            destroyQueue.Clear();
            pending.RemoveAll(b => b.destroyed);
            if (sceneToLoad != null)
            {
                objects.ToList().ForEach(Remove);
                activeScene = sceneToLoad;
                sceneToLoad = null;
            }
            Input.down.Clear();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += 1 / 60f)
                Frame();
        }

        static void Remove(Object o)
        {
            o.destroyed = true;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform)
                    Remove(child.gameObject);
                g.components.ForEach(c => c.destroyed = true);
                g.transform.parent?.children.Remove(g.transform);
                objects.Remove(g);
            }
            else if (o is Component c)
                c.gameObject.components.Remove(c);
        }

        // Sends OnTriggerEnter / OnTriggerExit to both objects when a trigger starts or stops
        // overlapping another collider.
        static void CheckTriggers()
        {
            List<Collider> cols = Active().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if ((cols[i].isTrigger || cols[j].isTrigger) && cols[i].Overlaps(cols[j]))
                        now.Add((cols[i], cols[j]));
            foreach ((Collider a, Collider b) in now.Except(touching))
                Notify(a, b, "OnTriggerEnter");
            foreach ((Collider a, Collider b) in touching.Except(now))
                Notify(a, b, "OnTriggerExit");
            touching = now;
        }

        static void Notify(Collider a, Collider b, string message)
        {
            foreach (MonoBehaviour s in a.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(s, message, b);
            foreach (MonoBehaviour s in b.gameObject.components.OfType<MonoBehaviour>().ToList())
                Send(s, message, a);
        }

        internal static void LoadScene(string sceneName) => sceneToLoad = sceneName;

        // Keeps the object and its children out of the scene, for Instantiate to copy.
        public static GameObject Prefab(GameObject go)
        {
            go.inScene = false;
            objects.Remove(go);
            foreach (Transform child in go.transform)
                Prefab(child.gameObject);
            return go;
        }

        public static void Press(KeyCode key)
        {
            Input.held.Add(key);
            Input.down.Add(key);
        }

        public static void Release(KeyCode key) => Input.held.Remove(key);
        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;
        public static void SetTouchCount(int count) => Input.touchCount = count;

        public static void Reset()
        {
            objects.Clear();
            pending.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            touching.Clear();
            Graphics.drawn.Clear();
            PlayerPrefs.ints.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.axes.Clear();
            Input.touchCount = 0;
            Time.time = fixedTime = 0;
            Time.timeScale = 1;
            QualitySettings.level = 0;
            Shader.globalMaximumLOD = int.MaxValue;
            activeScene = "Level_1";
            sceneToLoad = null;
            admob.Admob.instance = null;
        }
    }
}
