// Stand-in for the Unity engine, which no registry serves: the objects, components, messages,
// prefab cloning, time, input, triggers and player loop that the game's scripts call, with no
// rendering, physics or sound device. The host (the example or the tests) drives it a frame at a
// time with PlayerLoop.RunFrame, holds input axes with Input.SetAxisRaw and gives each level's
// building code to Application.RegisterLevel in place of the scene files.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;

        /// <summary>
        /// The object goes at the end of the frame, as in Unity.
        /// </summary>
        public static void Destroy(Object obj)
        {
            PlayerLoop.s_Doomed.Add(obj);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return PlayerLoop.Live<T>().ToArray();
        }

        /// <summary>
        /// A destroyed object compares equal to null, as in Unity.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return (object)obj != null && !obj.m_Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return a ? (object)a == b : !b;
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }
    }

    public sealed class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        private bool m_Active = true;
        internal readonly List<Component> m_Components = new List<Component>();

        /// <summary>
        /// Created into the current level, with its Transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            PlayerLoop.s_Objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        public bool activeSelf
        {
            get { return m_Active; }
        }

        public bool activeInHierarchy
        {
            get { return m_Active && (!transform.parent || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // This stub only sets the flag. Unity also sends OnDisable or OnEnable to the
            // behaviours on the object.
            m_Active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!m_Components.Any(require.m_Type.IsInstanceOfType))
                {
                    AddComponent(require.m_Type);
                }
            }
            // Here the new component gets no Awake or OnEnable, now or later. Unity calls both
            // when a component is added to an active object.
            return Attach((Component)Activator.CreateInstance(type));
        }

        internal Component Attach(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return m_Components.OfType<T>().ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>
        /// Calls the method of that name, private too, on every component of the object.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (var component in m_Components.ToArray())
            {
                // A component without the method is skipped silently. Unity's SendMessage logs an
                // error when no component on the object has it.
                PlayerLoop.Call(component, methodName, value);
            }
        }

        public static GameObject Find(string name)
        {
            // The name must equal the object's name. A name with slashes is not read as a path,
            // unlike Unity.
            return PlayerLoop.s_Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // Any string is accepted and may give an empty array. Unity throws for a tag that is
            // not defined.
            return PlayerLoop.s_Objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        /// <summary>
        /// Called on a clone once its fields are copied, for state that must not be shared.
        /// </summary>
        internal virtual void Cloned()
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Started;
    }

    /// <summary>
    /// Position only: no rotation or scale.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        [NonSerialized] private Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if ((object)m_Parent != null)
                {
                    m_Parent.m_Children.Remove(this);
                }
                // Unity's parent setter keeps the world position and changes localPosition. This
                // stub keeps localPosition, so local (10, 0) under a parent at (100, 0) ends up at
                // world (110, 0).
                m_Parent = value;
                if ((object)value != null)
                {
                    value.m_Children.Add(this);
                }
            }
        }

        public Vector3 position
        {
            get { return parent ? parent.position + localPosition : localPosition; }
            set { localPosition = parent ? value - parent.position : value; }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f); }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(x * x + y * y + z * z); }
        }

        public void Normalize()
        {
            this = Normalize(this);
        }

        public static Vector3 Normalize(Vector3 value)
        {
            var length = value.magnitude;
            return length > 1e-5f ? value * (1f / length) : zero;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return a * d;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f); }
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f); }
        }

        public static Color green
        {
            get { return new Color(0f, 1f, 0f); }
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public static bool operator ==(Rect a, Rect b)
        {
            return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
        }

        public static bool operator !=(Rect a, Rect b)
        {
            return !(a == b);
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 min
        {
            get { return center - size * 0.5f; }
        }

        /// <summary>
        /// max is private in this stub but public in Unity.
        /// </summary>
        private Vector3 max
        {
            get { return center + size * 0.5f; }
        }

        public bool Contains(Vector3 point)
        {
            return min.x <= point.x && point.x <= max.x && min.y <= point.y && point.y <= max.y
                && min.z <= point.z && point.z <= max.z;
        }

        public bool Intersects(Bounds other)
        {
            return min.x <= other.max.x && other.min.x <= max.x && min.y <= other.max.y
                && other.min.y <= max.y && min.z <= other.max.z && other.min.z <= max.z;
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        public static float value
        {
            // NextDouble never returns 1, while Unity's Random.value can be 1.
            get { return (float)s_Random.NextDouble(); }
        }

        /// <summary>
        /// The maximum is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return min < max ? s_Random.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return min + value * (max - min);
        }
    }

    /// <summary>
    /// A fixed stand-in window.
    /// </summary>
    public static class Screen
    {
        public static int width
        {
            get { return 1024; }
        }

        public static int height
        {
            get { return 768; }
        }
    }

    public static class Time
    {
        public static float timeScale = 1f;
        internal static double s_Time;
        internal static double s_Unscaled;

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime
        {
            get { return PlayerLoop.FrameTime * timeScale; }
        }
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();

        public static float GetAxisRaw(string axisName)
        {
            float value;
            // An axis that was never set reads 0. Unity throws for an axis missing from its input
            // settings.
            s_Axes.TryGetValue(axisName, out value);
            return value;
        }

        /// <summary>
        /// Host entry: holds an axis at a value, as a held key would.
        /// </summary>
        public static void SetAxisRaw(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }
    }

    public static class Application
    {
        internal static readonly Dictionary<string, Action> s_Levels = new Dictionary<string, Action>();
        internal static string s_Loading;

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }

        /// <summary>
        /// The level loads at the end of the frame.
        /// </summary>
        public static void LoadLevel(string name)
        {
            s_Loading = name;
        }

        /// <summary>
        /// Host entry: the code that builds a level, in place of its scene file.
        /// </summary>
        public static void RegisterLevel(string name, Action build)
        {
            s_Levels[name] = build;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        public abstract Bounds bounds { get; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        public override Bounds bounds
        {
            get { return new Bounds(transform.position + center, size); }
        }
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
        }

        /// <summary>
        /// For an orthographic camera: its view is 2 * orthographicSize world units high.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var offset = position - transform.position;
            float width = rect.width * Screen.width, height = rect.height * Screen.height;
            float pixelsPerUnit = height / (2f * orthographicSize);
            return new Vector3(rect.x * Screen.width + width / 2f + offset.x * pixelsPerUnit,
                rect.y * Screen.height + height / 2f + offset.y * pixelsPerUnit, offset.z);
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    /// <summary>
    /// Stand-in for the sound device: records the plays asked of it, and plays for the clip's
    /// stand-in length in real time.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public float length = 0.5f;
        public int playCount;
        [NonSerialized] private double m_End;
        [NonSerialized] private double m_Left = -1;

        public bool isPlaying
        {
            get { return m_Left < 0 && Time.s_Unscaled < m_End; }
        }

        public void Play()
        {
            // This plays even when the source or its object is disabled. Unity refuses with a
            // warning then.
            playCount++;
            m_Left = -1;
            m_End = Time.s_Unscaled + length;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                m_Left = m_End - Time.s_Unscaled;
            }
        }

        public void UnPause()
        {
            if (m_Left >= 0)
            {
                m_End = Time.s_Unscaled + m_Left;
                m_Left = -1;
            }
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public abstract class StateMachineBehaviour
    {
        internal StateMachineBehaviour Copy()
        {
            return (StateMachineBehaviour)MemberwiseClone();
        }

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        private List<KeyValuePair<string, StateMachineBehaviour[]>> m_States = new List<KeyValuePair<string, StateMachineBehaviour[]>>();
        [NonSerialized] private int m_Current = -1;
        [NonSerialized] private string m_Trigger;

        /// <summary>
        /// Stands in for the controller asset: a named state with its behaviours. The first state
        /// added is entered when the Animator first runs.
        /// </summary>
        public void AddState(string name, params StateMachineBehaviour[] behaviours)
        {
            m_States.Add(new KeyValuePair<string, StateMachineBehaviour[]>(name, behaviours));
        }

        /// <summary>
        /// Enters the state of that name on the Animator's next step.
        /// </summary>
        public void SetTrigger(string name)
        {
            m_Trigger = name;
        }

        internal override void Cloned()
        {
            m_States = m_States.Select(s => new KeyValuePair<string, StateMachineBehaviour[]>(
                s.Key, s.Value.Select(b => b.Copy()).ToArray())).ToList();
        }

        internal void Step()
        {
            if (m_Current < 0 && m_States.Count > 0)
            {
                Enter(0);
            }
            if (m_Trigger != null)
            {
                var index = m_States.FindIndex(s => s.Key == m_Trigger);
                m_Trigger = null;
                if (index >= 0 && index != m_Current)
                {
                    Enter(index);
                }
            }
            if (m_Current >= 0)
            {
                foreach (var behaviour in m_States[m_Current].Value)
                {
                    behaviour.OnStateUpdate(this, new AnimatorStateInfo(), 0);
                }
            }
        }

        private void Enter(int index)
        {
            m_Current = index;
            foreach (var behaviour in m_States[m_Current].Value)
            {
                behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    public sealed class ExecuteInEditMode : Attribute
    {
    }

    public sealed class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    /// <summary>
    /// The engine's frame loop, which the host drives: frames of a fixed 1/60 s.
    /// </summary>
    public static class PlayerLoop
    {
        internal const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_Doomed = new List<Object>();
        private static HashSet<Tuple<Collider, Collider>> s_Contacts = new HashSet<Tuple<Collider, Collider>>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> s_Methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

        /// <summary>
        /// Host entry: one frame. Triggers, Start, Update, tweens, LateUpdate, Animators, then
        /// destruction and any level load.
        /// </summary>
        public static void RunFrame()
        {
            Time.s_Unscaled += FrameTime;
            Time.s_Time += Time.deltaTime;

            Triggers();
            var behaviours = Live<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.m_Started))
            {
                behaviour.m_Started = true;
                Call(behaviour, "Start");
            }
            Run(behaviours, "Update");
            LeanTween.Update();
            Run(behaviours, "LateUpdate");
            // Animators and their StateMachineBehaviour callbacks step after LateUpdate here.
            // Unity updates them between Update and LateUpdate.
            foreach (var animator in Live<Animator>().Where(a => a.enabled).ToList())
            {
                animator.Step();
            }

            foreach (var doomed in s_Doomed.ToArray())
            {
                Remove(doomed);
            }
            s_Doomed.Clear();
            if (Application.s_Loading != null)
            {
                var build = Application.s_Levels[Application.s_Loading];
                Application.s_Loading = null;
                foreach (var gameObject in s_Objects.ToArray())
                {
                    Remove(gameObject);
                }
                build();
            }
        }

        internal static IEnumerable<T> Live<T>()
        {
            return s_Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_Components).OfType<T>();
        }

        private static void Run(List<MonoBehaviour> behaviours, string message)
        {
            foreach (var behaviour in behaviours)
            {
                if (behaviour && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                {
                    Call(behaviour, message);
                }
            }
        }

        /// <summary>
        /// A collider entering a trigger sends OnTriggerEnter to both objects, once per entry.
        /// </summary>
        private static void Triggers()
        {
            var colliders = Live<Collider>().ToList();
            var contacts = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    var pair = Tuple.Create(a, b);
                    // No Rigidbody is needed here, and no OnTriggerStay or OnTriggerExit is ever
                    // sent. Unity sends trigger messages only when one of the pair has a
                    // Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.bounds.Intersects(b.bounds) && contacts.Add(pair)
                        && !s_Contacts.Contains(pair))
                    {
                        a.gameObject.SendMessage("OnTriggerEnter", b);
                        b.gameObject.SendMessage("OnTriggerEnter", a);
                    }
                }
            }
            s_Contacts = contacts;
        }

        /// <summary>
        /// Calls a message method by name, found like Unity's messages, if the target has one.
        /// </summary>
        internal static void Call(object target, string name, params object[] args)
        {
            var key = Tuple.Create(target.GetType(), name);
            MethodInfo method;
            if (!s_Methods.TryGetValue(key, out method))
            {
                for (var type = key.Item1; method == null && type != null; type = type.BaseType)
                {
                    method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                }
                s_Methods[key] = method;
            }
            if (method != null)
            {
                var parameters = method.GetParameters().Length == 0 ? null : args;
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, parameters, null);
            }
        }

        private static void Remove(Object doomed)
        {
            if (doomed.m_Destroyed)
            {
                return;
            }
            // No OnDestroy is sent here, unlike Unity.
            doomed.m_Destroyed = true;
            var gameObject = doomed as GameObject;
            if ((object)gameObject == null)
            {
                ((Component)doomed).m_GameObject.m_Components.Remove((Component)doomed);
                return;
            }
            foreach (var child in gameObject.transform.m_Children.ToArray())
            {
                Remove(child.gameObject);
            }
            foreach (var component in gameObject.m_Components)
            {
                component.m_Destroyed = true;
            }
            gameObject.transform.parent = null;
            s_Objects.Remove(gameObject);
        }

        /// <summary>
        /// Clones a prefab's object tree with copies of its components. A field that points into
        /// the copied tree points at the copy; others stay.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CloneTree(original, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public
                        | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Private fields are copied too unless readonly or NonSerialized. Unity's
                        // Instantiate copies only public fields and those marked SerializeField.
                        // Lists and arrays of non-Object values stay shared between prefab and
                        // clone, where Unity gives the clone its own copy.
                        if (!field.IsInitOnly && !field.IsDefined(typeof(NonSerializedAttribute), false))
                        {
                            field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), map));
                        }
                    }
                }
                ((Component)pair.Value).Cloned();
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var component in original.m_Components.Skip(1))
            {
                // Clones get no Awake, unlike Unity's Instantiate.
                map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
            }
            foreach (var child in original.transform.m_Children)
            {
                CloneTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            var obj = value as Object;
            Object copy;
            if ((object)obj != null && map.TryGetValue(obj, out copy))
            {
                return copy;
            }
            var array = value as Object[];
            if (array != null)
            {
                array = (Object[])array.Clone();
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = (Object)Remap(array[i], map);
                }
                return array;
            }
            return value;
        }
    }
}
