// Stand-in for the Unity engine (UnityEngine): no rendering and no physics, only the objects,
// components, lifecycle, frame loop, coroutines, SendMessage and input that the game's scripts use.
// The Engine class at the bottom is the engine's own part: it runs the frames and wires the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

    /// <summary>
    /// Base of everything the engine holds.
    /// </summary>
    public class Object {
        public string name = "";

        public static Object FindObjectOfType(Type type) {
            foreach(GameObject o in Engine.s_objects) {
                if(o.activeSelf) {
                    foreach(Component c in o.m_components) {
                        if(type.IsInstanceOfType(c)) {
                            return c;
                        }
                    }
                }
            }
            return null;
        }
    }

    /// <summary>
    /// A scene object: a name, a tag, an active flag and its components.
    /// </summary>
    public class GameObject : Object {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> m_components = new List<Component>();
        private bool m_active = true;

        public GameObject(string name) {
            this.name = name;
            Engine.s_objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get { return m_active; } }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            m_components.Add(component);
            if(m_active) {
                Engine.Wake(component);
            }
            return component;
        }

        public T GetComponent<T>() where T : Component {
            foreach(Component c in m_components) {
                if(c is T) {
                    return (T)c;
                }
            }
            return null;
        }

        /// <summary>
        /// Activating runs Awake (the first time) and OnEnable; deactivating runs OnDisable and stops
        /// the object's coroutines.
        /// </summary>
        public void SetActive(bool value) {
            if(m_active == value) {
                return;
            }
            m_active = value;
            foreach(Component c in m_components.ToArray()) {
                if(m_active != value) {
                    break;
                }
                if(value) {
                    Engine.Wake(c);
                }
                else {
                    Engine.Call(c, "OnDisable");
                }
            }
            if(!value) {
                Engine.s_routines.RemoveAll(r => r.m_owner.gameObject == this);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag) {
            foreach(GameObject o in Engine.s_objects) {
                if(o.m_active && o.tag == tag) {
                    return o;
                }
            }
            return null;
        }

        public void SendMessage(string methodName) {
            SendMessage(methodName, null);
        }

        /// <summary>
        /// Calls the method of that name, of any visibility, on each behaviour, in the overload that fits
        /// the value.
        /// </summary>
        public void SendMessage(string methodName, object value) {
            foreach(Component c in m_components.ToArray()) {
                foreach(MethodInfo m in c.GetType().GetMethods(Engine.Flags)) {
                    ParameterInfo[] p = m.GetParameters();
                    if(m.Name == methodName && (value == null ? p.Length == 0 : p.Length == 1 && p[0].ParameterType.IsInstanceOfType(value))) {
                        m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new object[] { value }, null);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// A part of a GameObject.
    /// </summary>
    public class Component : Object {
        public GameObject gameObject;

        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }
    }

    /// <summary>
    /// A script: the engine calls its Awake, OnEnable, Start, Update and OnDisable, and runs its coroutines.
    /// </summary>
    public class MonoBehaviour : Component {
        internal bool m_awoken;
        internal bool m_started;

        public void StartCoroutine(IEnumerator routine) {
            Engine.Routine r = new Engine.Routine();
            r.m_owner = this;
            r.m_routine = routine;
            Engine.s_routines.Add(r);
            Engine.Step(r);
        }

        public void StartCoroutine(string methodName) {
            StartCoroutine((IEnumerator)Engine.Call(this, methodName));
        }
    }

    /// <summary>
    /// Position, rotation and scale, and the parent and children of an object.
    /// </summary>
    public class Transform : Component {
        public Vector3 localPosition;
        public Quaternion localRotation;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Transform m_parent;
        private List<Transform> m_children = new List<Transform>();

        public Transform parent {
            get { return m_parent; }
            set {
                if(m_parent != null) {
                    m_parent.m_children.Remove(this);
                }
                m_parent = value;
                if(value != null) {
                    value.m_children.Add(this);
                }
            }
        }

        public Vector3 position {
            get { return m_parent == null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        /// <summary>
        /// The up axis turned by the rotation: z first, then x, then y, as Unity's Euler angles.
        /// </summary>
        public Vector3 up {
            get {
                Vector3 a = localRotation.eulerAngles * (float)(Math.PI / 180);
                float sx = (float)Math.Sin(a.x), cx = (float)Math.Cos(a.x);
                float sy = (float)Math.Sin(a.y), cy = (float)Math.Cos(a.y);
                float sz = (float)Math.Sin(a.z), cz = (float)Math.Cos(a.z);
                return new Vector3(-sz * cy + cz * sx * sy, cz * cx, sz * sy + cz * sx * cy);
            }
        }

        public Transform FindChild(string name) {
            foreach(Transform child in m_children) {
                if(child.gameObject.name == name) {
                    return child;
                }
            }
            return null;
        }
    }

    public struct Vector3 {
        public float x, y, z;

        public static readonly Vector3 zero = new Vector3(0, 0, 0);
        public static readonly Vector3 up = new Vector3(0, 1, 0);

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }

        public override string ToString() {
            return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    /// <summary>
    /// A rotation, kept as its Euler angles in degrees.
    /// </summary>
    public struct Quaternion {
        public Vector3 eulerAngles;

        public static Quaternion Euler(float x, float y, float z) {
            Quaternion q = new Quaternion();
            q.eulerAngles = new Vector3(x, y, z);
            return q;
        }
    }

    public class Rigidbody : Component {
        public Vector3 velocity;
    }

    public class Collider : Component {
    }

    /// <summary>
    /// What OnCollisionEnter is handed: the collider that hit, its rigidbody and its object.
    /// </summary>
    public class Collision {
        public Collider collider;
        public Rigidbody rigidbody;
        public GameObject gameObject;

        public Collision(Collider collider) {
            this.collider = collider;
            rigidbody = collider.GetComponent<Rigidbody>();
            gameObject = collider.gameObject;
        }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Component {
        public bool isPlaying;

        public void Play() {
            isPlaying = true;
        }

        public void Pause() {
            isPlaying = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
            Debug.Log("Sound: " + (clip == null ? "none" : clip.name));
        }
    }

    public enum KeyCode {
        Escape = 27,
        C = 99
    }

    /// <summary>
    /// Keys and the mouse. A key's or a button's "down" lasts the one frame that follows the press.
    /// </summary>
    public static class Input {
        public static Vector3 mousePosition;
        internal static List<KeyCode> s_keysDown = new List<KeyCode>();
        internal static bool s_mouseHeld;
        internal static bool s_mouseDown;

        public static bool GetKeyDown(KeyCode key) {
            return s_keysDown.Contains(key);
        }

        public static bool GetMouseButton(int button) {
            return button == 0 && s_mouseHeld;
        }

        public static bool GetMouseButtonDown(int button) {
            return button == 0 && s_mouseDown;
        }
    }

    public static class Time {
        public static float deltaTime;
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message) {
            Console.WriteLine("Warning: " + message);
        }
    }

    public class WaitForSeconds {
        internal float m_seconds;

        public WaitForSeconds(float seconds) {
            m_seconds = seconds;
        }
    }

    public class WaitForEndOfFrame {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute {
    }

    /// <summary>
    /// Saved ints, kept in memory.
    /// </summary>
    public static class PlayerPrefs {
        internal static Dictionary<string, int> s_values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) {
            int value;
            return s_values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) {
            s_values[key] = value;
        }
    }

    /// <summary>
    /// The engine's part: runs frames, gives input, wires [SerializeField] fields as a scene would,
    /// and clears the scene.
    /// </summary>
    public static class Engine {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> s_objects = new List<GameObject>();
        internal static List<Routine> s_routines = new List<Routine>();
        private static float s_time;
        private static int s_frame;

        internal class Routine {
            public MonoBehaviour m_owner;
            public IEnumerator m_routine;
            public float m_resumeTime;
            public int m_frame;
        }

        /// <summary>
        /// One frame: Start where due, Update on the behaviours of active objects, then the coroutines.
        /// </summary>
        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            s_time += deltaTime;
            s_frame++;
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach(GameObject o in s_objects.ToArray()) {
                if(o.activeSelf) {
                    foreach(Component c in o.m_components.ToArray()) {
                        if(c is MonoBehaviour) {
                            behaviours.Add((MonoBehaviour)c);
                        }
                    }
                }
            }
            foreach(MonoBehaviour b in behaviours) {
                if(!b.m_started && b.gameObject.activeSelf) {
                    b.m_started = true;
                    Call(b, "Start");
                }
            }
            foreach(MonoBehaviour b in behaviours) {
                if(b.gameObject.activeSelf) {
                    Call(b, "Update");
                }
            }
            foreach(Routine r in s_routines.ToArray()) {
                if(s_routines.Contains(r) && r.m_frame < s_frame && s_time >= r.m_resumeTime) {
                    Step(r);
                }
            }
            Input.s_keysDown.Clear();
            Input.s_mouseDown = false;
        }

        /// <summary>
        /// Runs frames of the given length until the given seconds have passed.
        /// </summary>
        public static void Run(float seconds, float deltaTime) {
            for(int i = (int)Math.Round(seconds / deltaTime); i > 0; i--) {
                Frame(deltaTime);
            }
        }

        public static void PressKey(KeyCode key) {
            Input.s_keysDown.Add(key);
        }

        public static void SetMouse(bool held, Vector3 position) {
            Input.s_mouseDown = held && !Input.s_mouseHeld;
            Input.s_mouseHeld = held;
            Input.mousePosition = position;
        }

        /// <summary>
        /// Sets a field, private ones too, as the scene's inspector values would.
        /// </summary>
        public static void Wire(object target, string field, object value) {
            target.GetType().GetField(field, Flags).SetValue(target, value);
        }

        /// <summary>
        /// Unloads the scene (each object's OnDisable runs), then forgets the objects, coroutines,
        /// input, time and saved prefs, for a fresh start.
        /// </summary>
        public static void Clear() {
            foreach(GameObject o in s_objects.ToArray()) {
                o.SetActive(false);
            }
            s_objects.Clear();
            s_routines.Clear();
            Input.s_keysDown.Clear();
            Input.s_mouseHeld = false;
            Input.s_mouseDown = false;
            PlayerPrefs.s_values.Clear();
            s_time = 0;
        }

        internal static void Wake(Component c) {
            MonoBehaviour b = c as MonoBehaviour;
            if(b == null) {
                return;
            }
            if(!b.m_awoken) {
                b.m_awoken = true;
                Call(b, "Awake");
            }
            Call(b, "OnEnable");
        }

        internal static object Call(object target, string methodName) {
            MethodInfo m = target.GetType().GetMethod(methodName, Flags, null, Type.EmptyTypes, null);
            return m == null ? null : m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>
        /// Runs a coroutine to its next yield. WaitForSeconds resumes it once its seconds have passed;
        /// anything else on the next frame.
        /// </summary>
        internal static void Step(Routine r) {
            if(!r.m_routine.MoveNext()) {
                s_routines.Remove(r);
                return;
            }
            WaitForSeconds wait = r.m_routine.Current as WaitForSeconds;
            r.m_resumeTime = s_time + (wait == null ? 0 : wait.m_seconds);
            r.m_frame = s_frame;
        }
    }
}
