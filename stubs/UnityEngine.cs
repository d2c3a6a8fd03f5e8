// Stand-in for the Unity engine, which cannot be had here: the members that the game's scripts and
// the example call, on one static scene. Engine is the host's part: it runs frames and clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// The object leaves the scene at once, so later finds and frames skip it. Unity's Destroy
        /// takes any Object and destroys it only after the current frame's updates.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.objects.Remove(obj);

        public static T[] FindObjectsOfType<T>() => Engine.Active().SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public Transform transform { get; }
        public string tag { get; set; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        // Runs the new script's Awake, as the engine does.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            Engine.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(o => o.name == name);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Engine.time + time));
    }

    public class Transform : Component
    {
        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; }

        /// <summary>
        /// This adds the angles to the kept Euler angles, whereas Unity's Rotate composes the
        /// rotation in local space.
        /// </summary>
        public void Rotate(Vector3 eulers) => rotation = Quaternion.Euler(rotation.eulerAngles + eulers);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt(Dot(a - b, a - b));

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float distance = Distance(current, target);
            return distance <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / distance);
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    // Keeps the Euler angles that it was made from.
    public struct Quaternion
    {
        /// <summary>
        /// The angles are kept as given, without bounds. Unity reads eulerAngles back from the
        /// rotation, each in the range 0 to 360.
        /// </summary>
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) => new Quaternion { eulerAngles = euler };
    }

    public static class Random
    {
        private static readonly System.Random random = new();

        // The maximum is excluded.
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; }
    }

    public static class Input
    {
        internal static bool mouseDown;

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    }

    public class SphereCollider : Component
    {
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        // Finds the nearest sphere collider of an active object that the ray enters within
        // maxDistance, passing over one that holds the origin.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            Vector3 unit = direction * (1 / Vector3.Distance(direction, new Vector3()));
            foreach (SphereCollider collider in Object.FindObjectsOfType<SphereCollider>())
            {
                Vector3 toCenter = collider.transform.position - origin;
                float along = Vector3.Dot(toCenter, unit);
                float outside = Vector3.Dot(toCenter, toCenter) - collider.radius * collider.radius;
                float halfChordSquared = along * along - outside;
                float distance = along - (float)Math.Sqrt(halfChordSquared);
                if (outside > 0 && halfChordSquared >= 0 && distance >= 0 && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.transform = collider.transform;
                }
            }
            return hitInfo.transform != null;
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        // Stands in for the sound device.
        public void PlayOneShot(AudioClip clip) => Console.WriteLine(clip.name);
    }

    // The host's part: the one static scene, its frames and clicks.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<(MonoBehaviour script, string method, float time)> invokes = new();
        internal static float time;
        private static GameObject clicked;

        internal static List<GameObject> Active() => objects.Where(o => o.activeSelf).ToList();

        // Calls the script's method of that name, private or not, where it has one.
        internal static void Send(Component script, string method)
        {
            script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
        }

        private static void SendToActive(string method)
        {
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
            {
                Send(script, method);
            }
        }

        // The mouse button counts as pressed over this object in the next frame only.
        public static void Click(GameObject gameObject) => clicked = gameObject;

        public static void RunFrame(float deltaTime)
        {
            // FixedUpdate runs once per frame with the frame's step. In Unity it runs on its own
            // fixed step, zero or more times per frame.
            Time.deltaTime = Time.fixedDeltaTime = deltaTime;
            time += deltaTime;
            foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Send(script, "Start");
            }
            SendToActive("FixedUpdate");
            Input.mouseDown = clicked != null;
            clicked?.components.ForEach(script => Send(script, "OnMouseOver"));
            clicked = null;
            SendToActive("Update");
            SendToActive("LateUpdate");
            Input.mouseDown = false;
            // Invokes that have come due run on inactive objects too.
            foreach (var invoke in invokes.Where(i => i.time <= time).ToList())
            {
                invokes.Remove(invoke);
                Send(invoke.script, invoke.method);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        private static Scene activeScene;

        public static Scene GetActiveScene() => activeScene;

        // Loads an empty scene of that name; the host then lays out its objects.
        public static void LoadScene(string sceneName)
        {
            // The load takes effect at once. In Unity it completes in the next frame and brings in
            // the scene's saved objects.
            activeScene = new Scene { name = sceneName };
            Engine.objects.Clear();
            Engine.invokes.Clear();
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public ButtonClickedEvent onClick { get; } = new();
    }

    public class ButtonClickedEvent
    {
        private Action listeners;

        public void AddListener(Action call) => listeners += call;

        public void Invoke() => listeners?.Invoke();
    }
}
