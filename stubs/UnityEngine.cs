// Stand-in for the Unity engine (UnityEngine): not the engine, only the members that the scripts
// call, and EngineLoop, the small frame loop that the host example and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Only the first matching component of each object is returned, while Unity returns every
        /// active instance, including several on one object.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : class
        {
            List<T> kList = new List<T>();
            foreach (GameObject kGo in GameObject.kAll)
            {
                if (kGo.activeInHierarchy && kGo.GetComponent<T>() != null)
                {
                    kList.Add(kGo.GetComponent<T>());
                }
            }
            return kList.ToArray();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> kAll = new List<GameObject>();
        internal List<Component> kComponents = new List<Component>();
        bool bActive = true;

        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            kAll.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeSelf { get { return bActive; } }

        public bool activeInHierarchy
        {
            get { return bActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable and OnDisable, which this stub never does.
        /// </summary>
        public void SetActive(bool value)
        {
            bActive = value;
        }

        public T GetComponent<T>() where T : class
        {
            return kComponents.Find(c => c is T) as T;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component kComponent = (Component)Activator.CreateInstance(type);
            kComponent.gameObject = this;
            kComponents.Add(kComponent);
            // Awake runs at once even on an inactive object, while Unity waits until the object is
            // first activated.
            EngineLoop.Call(kComponent, "Awake", null);
            return kComponent;
        }

        /// <summary>Calls the method, private ones too, on every component that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool bFound = false;
            foreach (Component kComponent in kComponents.ToArray())
            {
                bFound |= EngineLoop.Call(kComponent, methodName, value);
            }
            if (!bFound)
            {
                Debug.Log("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>Finds an object by name, or by a path whose first part names it.</summary>
        public static GameObject Find(string name)
        {
            string[] kParts = name.Split(new[] { '/' }, 2);
            GameObject kRoot = kAll.Find(g => g.name == kParts[0] && g.transform.parent == null) ?? kAll.Find(g => g.name == kParts[0]);
            if (kRoot == null || kParts.Length == 1)
            {
                return kRoot;
            }
            Transform kChild = kRoot.transform.FindChild(kParts[1]);
            return kChild == null ? null : kChild.gameObject;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield at once; the loop runs the rest.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            // The routine is not tied to this behaviour and keeps running after its object is
            // deactivated, while Unity stops that object's coroutines.
            EngineLoop.Step(routine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineLoop.kInvokes.Add(new KeyValuePair<double, Action>(EngineLoop.time + time, () => EngineLoop.Call(this, methodName, null)));
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Transform : Component
    {
        Transform kParent;
        List<Transform> kChildren = new List<Transform>();

        public Vector3 position;
        public Quaternion localRotation;

        public Transform parent
        {
            get { return kParent; }
            set
            {
                if (kParent != null) kParent.kChildren.Remove(this);
                kParent = value;
                if (kParent != null) kParent.kChildren.Add(this);
            }
        }

        public int childCount { get { return kChildren.Count; } }

        public Transform GetChild(int index)
        {
            return kChildren[index];
        }

        /// <summary>Finds a child by name, or a descendant by a path such as "btn_buy/text_cost".</summary>
        public Transform FindChild(string name)
        {
            Transform kFound = this;
            foreach (string sPart in name.Split('/'))
            {
                kFound = kFound.kChildren.Find(t => t.name == sPart);
                if (kFound == null) return null;
            }
            return kFound;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x; this.y = y; this.z = z;
        }

        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Gives the all-zero struct, while Unity's identity has w equal to 1.
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public class Animation : Behaviour
    {
        /// <summary>The name of the clip played last.</summary>
        public string clip;

        /// <summary>
        /// Always true and only records the name, while Unity's Play returns false when the object
        /// has no clip by that name.
        /// </summary>
        public bool Play(string animation)
        {
            clip = animation;
            return true;
        }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate;
    }

    public class Camera : Behaviour
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class WaitForSeconds
    {
        internal float fSeconds;

        public WaitForSeconds(float seconds)
        {
            fSeconds = seconds;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }
    }

    /// <summary>The player's preferences, kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> kPrefs = new Dictionary<string, object>();

        public static bool HasKey(string key) { return kPrefs.ContainsKey(key); }
        /// <summary>
        /// A key that holds a string makes the cast throw, while Unity's GetInt returns the default
        /// value.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return HasKey(key) ? (int)kPrefs[key] : defaultValue; }
        public static void SetInt(string key, int value) { kPrefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return HasKey(key) ? (string)kPrefs[key] : defaultValue; }
        public static void SetString(string key, string value) { kPrefs[key] = value; }
        public static void DeleteAll() { kPrefs.Clear(); }
    }

    /// <summary>Prints and keeps what the scripts ask of the engine; nothing is opened or loaded.</summary>
    public static class Application
    {
        public static string lastOpenedURL;
        public static int loadedLevel;

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("OpenURL " + url);
        }

        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            Debug.Log("LoadLevel " + index);
        }
    }

    public static class Random
    {
        static System.Random kRandom = new System.Random();

        public static int Range(int min, int max) { return kRandom.Next(min, max); }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && EngineLoop.bBackDown; }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/&lt;path&gt;.txt beside the binaries.</summary>
        public static T Load<T>(string path) where T : TextAsset, new()
        {
            string sFile = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(sFile) ? new T { name = path, text = File.ReadAllText(sFile) } : null;
        }
    }

    public class LocalUser
    {
        public bool authenticated;
    }

    public static class Social
    {
        public static LocalUser localUser = new LocalUser();
    }

    public static class Time
    {
        /// <summary>Seconds of frames run since the process began; EngineLoop.Reset keeps it.</summary>
        public static float realtimeSinceStartup;
    }

    /// <summary>
    /// The frame loop that Unity would run: each frame calls Start once on every new behaviour of an
    /// active object, then Update, then the Invokes and coroutines that are due.
    /// </summary>
    public static class EngineLoop
    {
        public const float fFrameSeconds = 0.05f;

        public static double time;
        internal static bool bBackDown;
        internal static List<KeyValuePair<double, Action>> kInvokes = new List<KeyValuePair<double, Action>>();
        static List<KeyValuePair<double, IEnumerator>> kRoutines = new List<KeyValuePair<double, IEnumerator>>();
        static HashSet<Component> kStarted = new HashSet<Component>();
        static Dictionary<string, MethodInfo> kMethods = new Dictionary<string, MethodInfo>();

        /// <summary>Forgets every object, routine and sign-in, as when the program starts again; PlayerPrefs stay.</summary>
        public static void Reset()
        {
            GameObject.kAll.Clear();
            kInvokes.Clear();
            kRoutines.Clear();
            kStarted.Clear();
            time = 0;
            Social.localUser.authenticated = false;
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / fFrameSeconds); i > 0; --i)
            {
                Frame();
            }
        }

        /// <summary>Runs one frame with the back key down.</summary>
        public static void PressBack()
        {
            bBackDown = true;
            Frame();
            bBackDown = false;
        }

        public static void Frame()
        {
            time += fFrameSeconds;
            Time.realtimeSinceStartup += fFrameSeconds;
            List<Component> kBehaviours = new List<Component>();
            foreach (GameObject kGo in GameObject.kAll.ToArray())
            {
                if (kGo.activeInHierarchy) kBehaviours.AddRange(kGo.kComponents.FindAll(c => c is MonoBehaviour));
            }
            foreach (Component kBehaviour in kBehaviours)
            {
                if (kStarted.Add(kBehaviour)) Call(kBehaviour, "Start", null);
            }
            foreach (Component kBehaviour in kBehaviours)
            {
                Call(kBehaviour, "Update", null);
            }
            foreach (KeyValuePair<double, Action> kInvoke in kInvokes.ToArray())
            {
                if (kInvoke.Key > time + 1e-6) continue;
                kInvokes.Remove(kInvoke);
                kInvoke.Value();
            }
            foreach (KeyValuePair<double, IEnumerator> kRoutine in kRoutines.ToArray())
            {
                if (kRoutine.Key > time + 1e-6) continue;
                kRoutines.Remove(kRoutine);
                Step(kRoutine.Value);
            }
        }

        internal static void Step(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                WaitForSeconds kWait = routine.Current as WaitForSeconds;
                kRoutines.Add(new KeyValuePair<double, IEnumerator>(time + (kWait == null ? 0 : kWait.fSeconds), routine));
            }
        }

        /// <summary>Calls a method of the target by name, as Unity's messages do; false when it has none.</summary>
        internal static bool Call(object target, string methodName, object value)
        {
            string sKey = target.GetType().FullName + "." + methodName;
            if (!kMethods.TryGetValue(sKey, out MethodInfo kMethod))
            {
                for (Type kType = target.GetType(); kType != null && kMethod == null; kType = kType.BaseType)
                {
                    kMethod = Array.Find(kType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == methodName && m.GetParameters().Length <= 1);
                }
                kMethods[sKey] = kMethod;
            }
            if (kMethod == null)
            {
                return false;
            }
            ParameterInfo[] kParams = kMethod.GetParameters();
            if (kParams.Length == 0)
            {
                kMethod.Invoke(target, null);
            }
            else
            {
                if (value != null && !kParams[0].ParameterType.IsInstanceOfType(value)) value = Convert.ChangeType(value, kParams[0].ParameterType);
                kMethod.Invoke(target, new[] { value });
            }
            return true;
        }
    }
}
