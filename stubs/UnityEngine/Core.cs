// Stand-in for the Unity engine (not the engine itself): the object and component model, the
// MonoBehaviour messages, coroutines and the host hooks (Engine) that the example and the tests
// drive in place of the engine's player loop. No physics, no rendering.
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

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// In this stub ToString returns the bare name; Unity's Object.ToString adds the type in
        /// parentheses after the name.
        /// </summary>
        public override string ToString() => name;

        /// <summary>
        /// This stub destroys at once, while Unity's Destroy waits until the end of the current
        /// frame, so there the object still answers during that frame. Unity also refuses to
        /// destroy a Transform, which is not checked here.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go && !go.destroyed)
                go.DestroyTree();
            else if (obj is Component c && c.gameObject.components.Remove(c))
                c.destroyed = true;
        }

        public static Object FindObjectOfType(Type type) =>
            Engine.Active().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.Active().SelectMany(g => g.components).OfType<T>().ToArray();

        public static GameObject Instantiate(GameObject original) =>
            Instantiate(original, original.transform.position, original.transform.localRotation);

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Clone(original, null);
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            copy.SetActive(original.activeSelf);
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            GameObject copy = Clone(original, parent);
            copy.SetActive(original.activeSelf);
            return copy;
        }

        // Builds the copy inactive, so no message runs before every public field is copied; fields
        // that point into the original's hierarchy point into the copy's.
        static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = Copy(original, parent, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Transform || !(pair.Key is Component))
                    continue;
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    // Every public instance field is copied, whatever its type. Unity copies
                    // serialized fields instead, which includes private ones marked SerializeField
                    // and leaves out types it cannot serialize.
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        if (value is Object o && map.TryGetValue(o, out Object mapped))
                            value = mapped;
                        f.SetValue(pair.Value, value);
                    }
                }
            }
            return copy;
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            go.activeSelf = map.Count > 0 && source.activeSelf;
            go.transform.Attach(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.ToArray())
            {
                if (!(c is Transform))
                    map[c] = go.AddComponent(c.GetType());
            }
            foreach (Transform child in source.transform.children.ToArray())
                Copy(child.gameObject, go.transform, map);
            return go;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        /// <summary>
        /// The tag takes any string here; in Unity, setting a tag not defined in the project
        /// throws.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy =>
            !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Find matches the whole name only; Unity's Find also takes a path with slashes, such as
        /// Canvas/MainMenu.
        /// </summary>
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
                HierarchyChanged(!was);
        }

        // Awake and OnEnable, or OnDisable, for this object and every child this change reaches.
        internal void HierarchyChanged(bool active)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (active)
                {
                    if (!behaviour.awoken)
                    {
                        behaviour.awoken = true;
                        Engine.Call(behaviour, "Awake");
                    }
                    if (behaviour.enabled)
                        Engine.Call(behaviour, "OnEnable");
                }
                else
                {
                    behaviour.coroutines.Clear();
                    if (behaviour.enabled)
                        Engine.Call(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.HierarchyChanged(active);
            }
        }

        internal void DestroyTree()
        {
            if (activeInHierarchy)
                HierarchyChanged(false);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.DestroyTree();
            foreach (Component c in components)
            {
                if (c is MonoBehaviour m && m.awoken)
                    Engine.Call(m, "OnDestroy");
                c.destroyed = true;
            }
            transform.Attach(null);
            destroyed = true;
            Engine.objects.Remove(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && c is MonoBehaviour m)
            {
                m.awoken = true;
                Engine.Call(m, "Awake");
                Engine.Call(m, "OnEnable");
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// A method name that no script answers is ignored here; Unity's SendMessage logs an error
        /// for it by default.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(behaviour, methodName, value);
        }

        public void BroadcastMessage(string methodName)
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                Engine.Call(behaviour, methodName);
            foreach (Transform child in transform.children.ToArray())
                child.gameObject.BroadcastMessage(methodName);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public void BroadcastMessage(string methodName) => gameObject.BroadcastMessage(methodName);
    }

    // A child's position follows its parent's position; rotation and scale stay local.
    public class Transform : Component
    {
        Transform mParent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Quaternion localRotation
        {
            get => Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z);
            set => localEulerAngles = value.eulerAngles;
        }

        public Vector3 position
        {
            get => mParent == null ? localPosition : mParent.position + localPosition;
            set => localPosition = mParent == null ? value : value - mParent.position;
        }

        public Transform parent
        {
            get => mParent;
            set
            {
                Vector3 world = position;
                bool was = gameObject.activeInHierarchy;
                Attach(value);
                position = world;
                if (was != gameObject.activeInHierarchy)
                    gameObject.HierarchyChanged(!was);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        internal void Attach(Transform newParent)
        {
            mParent?.children.Remove(this);
            mParent = newParent;
            mParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// enabled is a plain field here, so turning it off or on calls neither OnDisable nor
        /// OnEnable, as Unity's enabled property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// This stub starts a coroutine even on an inactive object; Unity refuses to start it there
        /// and logs an error.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            if (!coroutine.Step())
                coroutines.Remove(coroutine);
            return coroutine;
        }
    }

    public class YieldInstruction
    {
        internal float seconds;
        internal bool realtime;
    }

    public class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        public WaitForSecondsRealtime(float time) { seconds = time; realtime = true; }
    }

    // Runs to its next yield at most once a frame, never in the frame it yielded in.
    public sealed class Coroutine : YieldInstruction
    {
        readonly IEnumerator routine;
        int frame;
        double resumeAt;

        internal Coroutine(IEnumerator routine) { this.routine = routine; }

        internal bool Due => Time.frameCount > frame && (realtime ? Time.unscaledTime : Time.time) >= resumeAt - 1e-4;

        internal bool Step()
        {
            frame = Time.frameCount;
            if (!routine.MoveNext())
                return false;
            // A yielded Coroutine waits just one frame here; in Unity the caller waits until that
            // coroutine finishes.
            var wait = routine.Current as YieldInstruction;
            realtime = wait != null && wait.realtime;
            resumeAt = (realtime ? Time.unscaledTime : Time.time) + (wait?.seconds ?? 0f);
            return true;
        }
    }

    /// <summary>
    /// Host hooks: what the engine's player loop, input and physics would do, driven by the example
    /// and the tests.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static RenderTexture screenSource, screenTarget;

        /// <summary>The labels OnGUI drew in the last frame.</summary>
        public static readonly List<string> Labels = new List<string>();

        internal static IEnumerable<GameObject> Active() => objects.ToArray().Where(g => g.activeInHierarchy);

        static IEnumerable<MonoBehaviour> Behaviours() =>
            Active().SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
                .Where(b => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy);

        /// <summary>Destroys every object and sets the clock and input back, as a new scene.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                    Object.Destroy(go);
            }
            Time.Reset();
            Input.Reset();
            Labels.Clear();
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            Input.BeginFrame();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            // This stub never calls FixedUpdate or LateUpdate.
            foreach (MonoBehaviour b in Behaviours().Where(b => b.started))
                Call(b, "Update");
            foreach (MonoBehaviour b in Behaviours())
            {
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    if (b.coroutines.Contains(c) && c.Due && !c.Step())
                        b.coroutines.Remove(c);
                }
            }
            Labels.Clear();
            // OnGUI is called once a frame here; Unity calls it once per GUI event, several times
            // a frame.
            foreach (MonoBehaviour b in Behaviours())
                Call(b, "OnGUI");
            screenSource ??= new RenderTexture(Screen.width, Screen.height, 0);
            screenTarget ??= new RenderTexture(Screen.width, Screen.height, 0);
            foreach (MonoBehaviour b in Behaviours().Where(b => b.GetComponent<Camera>()?.enabled == true))
                Call(b, "OnRenderImage", screenSource, screenTarget);
        }

        /// <summary>Holds or lets go of mouse button 0; Input sees the change on the next frame.</summary>
        public static void SetMouseButton(bool held) => Input.Set(held);

        /// <summary>Two objects' colliders meet as triggers.</summary>
        public static void Trigger(GameObject a, GameObject b)
        {
            a.SendMessage("OnTriggerEnter2D", b.GetComponent<Collider2D>());
            b.SendMessage("OnTriggerEnter2D", a.GetComponent<Collider2D>());
        }

        /// <summary>Two objects collide; the normal is the contact normal as a sees it.</summary>
        public static void Collide(GameObject a, GameObject b, Vector2 normal)
        {
            a.SendMessage("OnCollisionEnter2D", new Collision2D(b, normal));
            b.SendMessage("OnCollisionEnter2D", new Collision2D(a, new Vector2(-normal.x, -normal.y)));
        }

        /// <summary>OnApplicationPause, OnApplicationFocus or OnApplicationQuit to every active script.</summary>
        public static void SendApplicationMessage(string message, params object[] args)
        {
            foreach (MonoBehaviour b in Behaviours())
                Call(b, message, args);
        }

        // Messages are found by name and argument count, whatever their access.
        internal static void Call(object target, string name, params object[] args)
        {
            var key = (target.GetType(), name, args.Length);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = key.Item1; method == null && t != null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                }
                methods[key] = method;
            }
            method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
