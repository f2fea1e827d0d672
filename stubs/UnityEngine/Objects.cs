// A stand-in for the Unity engine, not Unity: objects, components, transforms, messages and the frame loop,
// written from what the game's scripts call, plus the little the host needs to build scenes and run frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;
        internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();

        // as in Unity, a destroyed object compares equal to null
        public static bool operator ==(Object a, Object b) => Alive(a) ? (object)a == b : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        static bool Alive(Object o) => o is not null && !o.destroyed;

        // takes effect at the frame's end
        public static void Destroy(Object o)
        {
            if (o is GameObject g && !g.destroyed)
            {
                doomed.Add(g);
            }
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Copy(original);
            copy.name += "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Host.Wake(copy);
            return copy;
        }

        static GameObject Copy(GameObject original)
        {
            GameObject g = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            g.transform.localPosition = original.transform.localPosition;
            g.transform.localScale = original.transform.localScale;
            g.transform.angle = original.transform.angle;
            foreach (Component c in original.components.Skip(1))
            {
                Component clone = (Component)c.MemberwiseClone();
                clone.gameObject = g;
                g.components.Add(clone);
            }
            foreach (Transform child in original.transform.children)
            {
                Copy(child.gameObject).transform.SetParent(g.transform, false);
            }
            return g;
        }

        public static T FindAnyObjectByType<T>() where T : Object => FindFirstObjectByType<T>();

        public static T FindFirstObjectByType<T>() where T : Object => Host.All<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        // joins the loaded scene
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            SceneManager.objects.Add(this);
        }

        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string t) => tag == t;

        /// <summary>
        /// Switching off sends no OnDisable here, unlike Unity; switching on wakes only behaviours
        /// never woken before, whereas Unity calls OnEnable each time one is enabled.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value && SceneManager.objects.Contains(this))
            {
                Host.Wake(this);
            }
        }

        public static GameObject FindGameObjectWithTag(string t) => Host.Active().FirstOrDefault(g => g.tag == t);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public bool CompareTag(string t) => gameObject.CompareTag(t);
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;
    }

    // world position follows the parent's position and z rotation
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal float angle;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        float parentAngle => parent is null ? 0 : parent.worldAngle;
        float worldAngle => parentAngle + angle;

        /// <summary>
        /// A parent's localScale never enters the world position here, whereas Unity scales a
        /// child's offset by it.
        /// </summary>
        public Vector3 position
        {
            get => parent is null ? localPosition : parent.position + Turn(localPosition, parent.worldAngle);
            set => localPosition = parent is null ? value : Turn(value - parent.position, -parent.worldAngle);
        }

        public Quaternion rotation
        {
            get => new Quaternion(0, 0, MathF.Sin(worldAngle * MathF.PI / 360), MathF.Cos(worldAngle * MathF.PI / 360));
            set => angle = MathF.Atan2(value.z, value.w) * 360 / MathF.PI - parentAngle;
        }

        public Vector3 up
        {
            get => Turn(new Vector3(0, 1), worldAngle);
            set => angle = MathF.Atan2(-value.x, value.y) * 180 / MathF.PI - parentAngle;
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            float turned = worldAngle;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = world;
                angle = turned - parentAngle;
            }
        }

        static Vector3 Turn(Vector3 v, float degrees)
        {
            float r = degrees * MathF.PI / 180, c = MathF.Cos(r), s = MathF.Sin(r);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }
    }

    // Stand-in only, not in Unity: what the host calls to run the engine.
    public static class Host
    {
        public const float Step = 0.02f;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> Active() => SceneManager.objects.Where(g => g.activeInHierarchy);

        internal static IEnumerable<T> All<T>() => Active().SelectMany(g => g.components).OfType<T>();

        static MonoBehaviour[] Behaviours(GameObject g) => g.components.OfType<MonoBehaviour>().ToArray();

        static MonoBehaviour[] Behaviours() => All<MonoBehaviour>().ToArray();

        // calls a message by name, private ones too; an exception is printed, as Unity's console does
        internal static void Send(GameObject g, string message, params object[] args)
        {
            foreach (MonoBehaviour m in Behaviours(g))
            {
                Send(m, message, args);
            }
        }

        static void Send(MonoBehaviour m, string message, params object[] args)
        {
            Type t = m.GetType();
            if (!methods.TryGetValue((t, message), out MethodInfo method))
            {
                methods[(t, message)] = method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                method?.Invoke(m, args);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        // Awake and OnEnable, once, for an active object and its children
        internal static void Wake(GameObject g)
        {
            if (!g.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour m in Behaviours(g).Where(m => !m.awake))
            {
                m.awake = true;
                Send(m, "Awake");
                Send(m, "OnEnable");
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                Wake(child.gameObject);
            }
        }

        // keeps an object and its children out of the scene: no messages, no Find
        public static GameObject MakePrefab(GameObject g)
        {
            SceneManager.objects.Remove(g);
            foreach (Transform child in g.transform.children)
            {
                MakePrefab(child.gameObject);
            }
            return g;
        }

        public static void Frame()
        {
            StartAll();
            if (Time.timeScale > 0)
            {
                foreach (MonoBehaviour m in Behaviours())
                {
                    Send(m, "FixedUpdate");
                }
                foreach (Rigidbody2D body in All<Rigidbody2D>())
                {
                    body.transform.position += body.linearVelocity * Time.deltaTime;
                }
                Physics2D.Simulate();
            }
            StartAll();
            foreach (MonoBehaviour m in Behaviours())
            {
                Send(m, "Update");
            }
            while (Object.doomed.Count > 0)
            {
                GameObject g = Object.doomed.First();
                Object.doomed.Remove(g);
                Kill(g);
            }
            Input.pressed.Clear();
            Input.mouseScrollDelta = default;
        }

        static void StartAll()
        {
            foreach (MonoBehaviour m in Behaviours().Where(m => !m.started))
            {
                m.started = true;
                Send(m, "Start");
            }
        }

        /// <summary>
        /// Sends OnDisable but no OnDestroy, which Unity calls on each destroyed behaviour.
        /// </summary>
        static void Kill(GameObject g)
        {
            if (g.destroyed)
            {
                return;
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            if (g.activeInHierarchy)
            {
                Send(g, "OnDisable");
            }
            g.destroyed = true;
            g.components.ForEach(c => c.destroyed = true);
            SceneManager.objects.Remove(g);
            g.transform.SetParent(null);
        }
    }
}
