// Stands in for the Unity engine, which does not run here: objects, components, the frame loop,
// coroutines, input, audio and the screen. Engine is the stand-in's own host side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        public bool destroyed;

        /// <summary>
        /// Unity names the copy with a (Clone) suffix and calls Awake during Instantiate. This copy
        /// keeps the name and copies the awoken and started flags, so a copy of a prefab is woken
        /// on the next Frame and a copy of an already woken object never is.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = original.Copy(null);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        public static void Destroy(GameObject obj)
        {
            Engine.destroying.Add(obj);
        }

        public static void DontDestroyOnLoad(GameObject obj)
        {
            obj.kept = true;
        }

        public static T[] FindObjectsByType<T>(FindObjectsSortMode sortMode)
        {
            return Engine.Live().SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public static T FindFirstObjectByType<T>()
        {
            return FindObjectsByType<T>(FindObjectsSortMode.None).FirstOrDefault();
        }
    }

    public enum FindObjectsSortMode { None }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf = true;
        public bool prefab;
        internal bool kept;
        internal List<Component> components = new List<Component>();
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Engine.objects.Add(this);
        }

        internal bool Live => !Dead && activeSelf && (transform.parent == null ? !prefab : transform.parent.gameObject.Live);
        internal bool Dead => destroyed || transform.parent != null && transform.parent.gameObject.Dead;

        public static GameObject Find(string name)
        {
            return Engine.Live().FirstOrDefault(g => g.name == name);
        }

        /// <summary>
        /// Unity calls Awake on an added component at once when its object is active; here Awake
        /// waits for the next Frame.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        /// <summary>
        /// Only sets the flag; Unity also calls OnEnable or OnDisable on the object's components.
        /// </summary>
        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = (GameObject)MemberwiseClone();
            copy.prefab = false;
            copy.components = components.Select(c => c.CopyTo(copy)).ToList();
            copy.transform = (Transform)copy.components[0];
            copy.transform.children = new List<Transform>();
            copy.transform.parent = parent;
            Engine.objects.Add(copy);
            foreach (Transform child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public bool CompareTag(string tag)
        {
            return gameObject.CompareTag(tag);
        }

        internal Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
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

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value.x, value.y, value.z);
        }

        /// <summary>
        /// Write-only here; Unity's Transform.forward can also be read.
        /// </summary>
        public Vector3 forward
        {
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right
        {
            get => rotation * Vector3.right;
            set => rotation = Quaternion.FromToRotation(Vector3.right, value);
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message)
        {
            Console.Error.WriteLine(message);
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Step(new Engine.Routine { owner = this, steps = routine });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            StartCoroutine(Repeat(methodName, time, repeatRate));
        }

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

    public class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        public float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static int frameCount;
        /// <summary>
        /// Fixed at one sixtieth of a second; in Unity it is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1 / 60f;
        public static float time => frameCount / 60f;
    }

    public static class Application
    {
        public static int targetFrameRate;
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class RenderSettings
    {
        public static float fogDensity;
    }

    public enum KeyCode { None, W, A, S, D, Q, UpArrow, DownArrow, LeftArrow, RightArrow, Mouse0, Mouse1 }

    public static class Input
    {
        public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static Vector3 mousePosition;
        internal static HashSet<KeyCode> lastKeys = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key) && !lastKeys.Contains(key);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        /// <summary>
        /// Jumps straight to -1, 0 or 1, and opposing keys cancel out; Unity's default Horizontal
        /// and Vertical axes ramp toward the value over several frames.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            return axisName == "Horizontal" ? Held(KeyCode.D, KeyCode.RightArrow) - Held(KeyCode.A, KeyCode.LeftArrow) : Held(KeyCode.W, KeyCode.UpArrow) - Held(KeyCode.S, KeyCode.DownArrow);
        }

        static float Held(KeyCode key, KeyCode other)
        {
            return keys.Contains(key) || keys.Contains(other) ? 1 : 0;
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1, lastPitch;
        public AudioClip lastClip;

        /// <summary>
        /// Plays no sound and only records the clip and the current pitch for reading back, whereas
        /// Unity plays the clip over the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            lastClip = clip;
            lastPitch = pitch;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => Object.FindObjectsByType<Camera>(FindObjectsSortMode.None).FirstOrDefault(c => c.CompareTag("MainCamera"));

        float Scale => (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) / (Screen.height / 2f);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(transform.position, transform.rotation * new Vector3((pos.x - Screen.width / 2f) * Scale, (pos.y - Screen.height / 2f) * Scale, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 pos)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (pos - transform.position);
            return new Vector3(Screen.width / 2f + local.x / local.z / Scale, Screen.height / 2f + local.y / local.z / Scale, local.z);
        }
    }

    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float at;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<GameObject> destroying = new List<GameObject>();
        internal static List<Routine> routines = new List<Routine>();
        internal static string loading;

        public static void Reset(string scene)
        {
            objects.Clear();
            destroying.Clear();
            routines.Clear();
            Physics.touching.Clear();
            Input.keys.Clear();
            loading = null;
            Time.frameCount = 0;
            SceneManager.active.name = scene;
        }

        internal static List<GameObject> Live()
        {
            return objects.Where(g => g.Live).ToList();
        }

        static List<Behaviour> Behaviours()
        {
            return Live().SelectMany(g => g.components.OfType<Behaviour>()).ToList();
        }

        internal static void Send(Component component, string message, object arg = null)
        {
            if (component is Behaviour b && (!b.enabled || !b.gameObject.Live))
            {
                return;
            }
            MethodInfo method = component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void Step(Routine routine)
        {
            if (Time.time < routine.at)
            {
                return;
            }
            routines.Remove(routine);
            if (routine.steps.MoveNext())
            {
                routine.at = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime / 2);
                routines.Add(routine);
            }
        }

        public static void Frame()
        {
            foreach (Behaviour b in Behaviours().Where(b => !b.awoken))
            {
                b.awoken = true;
                // Send skips disabled behaviours, so a component disabled before its first frame
                // never gets Awake, whereas Unity calls Awake on disabled scripts of active
                // objects.
                Send(b, "Awake");
            }
            foreach (Behaviour b in Behaviours().Where(b => b.enabled && !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (Behaviour b in Behaviours())
            {
                Send(b, "Update");
            }
            foreach (Routine routine in routines.ToList())
            {
                Step(routine);
            }
            foreach (Behaviour b in Behaviours())
            {
                Send(b, "LateUpdate");
            }
            // Physics steps after LateUpdate here; Unity runs its physics step and trigger
            // callbacks before Update.
            Physics.Step();
            foreach (GameObject g in destroying)
            {
                g.destroyed = true;
            }
            destroying.Clear();
            if (loading != null)
            {
                objects.Where(g => g.transform.parent == null && !g.prefab && !g.kept).ToList().ForEach(g => g.destroyed = true);
                SceneManager.active.name = loading;
                RenderSettings.fogDensity = 0;
                loading = null;
            }
            objects.RemoveAll(g => g.Dead);
            routines.RemoveAll(r => r.owner.gameObject.Dead);
            Input.lastKeys = new HashSet<KeyCode>(Input.keys);
            Time.frameCount++;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Max(1, Math.Round(seconds * 60)); i++)
            {
                Frame();
            }
        }
    }
}
