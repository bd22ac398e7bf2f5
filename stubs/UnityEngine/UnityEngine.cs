/*
 * A plain stand-in for Unity, not Unity: the engine's player loop, objects, time, log, PlayerPrefs
 * and network reachability, the Android permission dialog and the location device, with only the
 * members that the login scene calls. The host (the example) drives the loop and plays the user.
 */
using System.Collections;
using System.Net.NetworkInformation;
using System.Numerics;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new(), kept = new();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, float until, int frame)> routines = new();
        static float time;
        static int frame;

        static List<MonoBehaviour> Running() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).ToList();

        // Awake for every component that has not had it, as when Unity loads a scene.
        public static void Load()
        {
            foreach (var c in Running().Where(c => !c.awoken))
            {
                c.awoken = true;
                c.Call("Awake");
            }
        }

        public static void Frame(float step)
        {
            Time.deltaTime = step;
            time += step;
            frame++;
            Load();
            foreach (var c in Running().Where(c => !c.started))
            {
                c.started = true;
                c.Call("Start");
            }
            foreach (var c in Running())
                if (objects.Contains(c.gameObject)) c.Call("Update");
            foreach (var r in routines.ToList())
            {
                if (r.frame == frame || time < r.until) continue;
                routines.Remove(r);
                Resume(r.owner, r.routine);
            }
        }

        // Destroys every object that DontDestroyOnLoad did not keep; the host then builds the scene again.
        public static void Reload() => objects.RemoveAll(o => !kept.Contains(o));

        internal static void Resume(MonoBehaviour owner, IEnumerator routine)
        {
            if (objects.Contains(owner.gameObject) && routine.MoveNext())
                routines.Add((owner, routine, time + (routine.Current is WaitForSeconds w ? w.seconds : 0), frame));
        }
    }

    public class Object
    {
        /// <summary>
        /// Removes the object at once and ignores components, unlike Unity, which destroys at the
        /// end of the frame and also accepts a component.
        /// </summary>
        public static void Destroy(Object o) => PlayerLoop.objects.Remove(o as GameObject);
        /// <summary>
        /// A component passed here keeps nothing in this stub, unlike Unity, which keeps the
        /// component's GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) => PlayerLoop.kept.Add(o as GameObject);
        /// <summary>
        /// Includes inactive objects, unlike Unity's default, which returns only active ones.
        /// </summary>
        public static T[] FindObjectsOfType<T>() => PlayerLoop.objects.SelectMany(o => o.GetComponents<T>()).ToArray();
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; } = new();
        internal readonly List<MonoBehaviour> components = new();

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.objects.Add(this);
        }

        /// <summary>
        /// Calls no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        /// <summary>
        /// Awake waits for PlayerLoop.Load or Frame, unlike Unity, which calls Awake during
        /// AddComponent on an active object.
        /// </summary>
        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => PlayerLoop.Resume(this, routine);

        // Unity calls Awake, Start and Update by name, private or not.
        internal void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Transform
    {
        public Vector3 eulerAngles { get; private set; }

        public void Rotate(float x, float y, float z) =>
            eulerAngles = new Vector3(Wrap(eulerAngles.X + x), Wrap(eulerAngles.Y + y), Wrap(eulerAngles.Z + z));

        static float Wrap(float degrees) => (degrees % 360 + 360) % 360;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new();
        /// <summary>
        /// Values live only in memory for the process, unlike Unity, which saves them to disk.
        /// </summary>
        public static void SetInt(string key, int value) => values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key, defaultValue);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        // Settable so that the host can switch the network.
        public static NetworkReachability internetReachability { get; set; } = NetworkInterface.GetIsNetworkAvailable()
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude, longitude;
    }

    // The location device: the host switches it on or off, gives it a fix or makes it fail.
    public class LocationService
    {
        public bool isEnabledByUser = true;
        public LocationServiceStatus status { get; private set; }
        public LocationInfo lastData { get; private set; }

        public void Start() => status = LocationServiceStatus.Initializing;
        public void Stop() => status = LocationServiceStatus.Stopped;
        public void Fail() => status = LocationServiceStatus.Failed;

        public void Fix(float latitude, float longitude)
        {
            lastData = new LocationInfo { latitude = latitude, longitude = longitude };
            if (status == LocationServiceStatus.Initializing) status = LocationServiceStatus.Running;
        }
    }

    public static class Input
    {
        public static LocationService location { get; } = new();
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute;
    public class HideInInspector : Attribute;
}

namespace UnityEngine.Android
{
    // The permission dialog: a request waits in asked until the host answers it.
    public static class Permission
    {
        static readonly HashSet<string> granted = new();
        public static string asked { get; private set; }

        public static bool HasUserAuthorizedPermission(string permission) => granted.Contains(permission);
        public static void RequestUserPermission(string permission) => asked = permission;

        public static void Answer(bool grant)
        {
            if (grant && asked != null) granted.Add(asked);
            asked = null;
        }

        public static void Revoke(string permission) => granted.Remove(permission);
    }
}
