// Stand-in for the Unity engine (UnityEngine): logging, application, input, screen, and components that only store values
// (physics, camera, renderers, light, audio, Android bridge, playables); no simulation, drawing or sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    sealed class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    // Writes to standard error; nothing when unityLogger.logEnabled is false.
    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        static void Write(string kind, object message)
        {
            if (unityLogger.logEnabled) Console.Error.WriteLine(kind + (message ?? "Null"));
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public static class Application
    {
        /// <summary>
        /// The platform comes from the UNITY_PLATFORM environment variable, matched to a member
        /// name regardless of case. It is LinuxPlayer when that variable is unset or names no
        /// member. Unity instead reports the platform the player really runs on. For example,
        /// UNITY_PLATFORM=android gives Android, so isMobilePlatform becomes true.
        /// </summary>
        public static RuntimePlatform platform =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), true, out RuntimePlatform p) && Enum.IsDefined(p) ? p : RuntimePlatform.LinuxPlayer;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static string persistentDataPath => EngineLoop.persistentDataPath;
        public static string streamingAssetsPath => Path.GetFullPath(Path.Combine(EngineLoop.resourcesRoot, "..", "StreamingAssets"));
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This is always "1.0", while Unity returns the version set in the player settings.
        /// </summary>
        public static string version => "1.0";
        public static void Quit() => EngineLoop.Quit();
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition => EngineLoop.mousePosition;
        public static bool GetKeyDown(KeyCode key) => EngineLoop.keysDown.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height stay at a fixed 750 by 1334 until SetResolution is called, and that
        /// method only stores the two numbers and ignores fullscreen. Unity reports the real window
        /// or display size.
        /// </summary>
        public static int width { get; private set; } = 750;
        public static int height { get; private set; } = 1334;
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public static class Handheld
    {
        /// <summary>
        /// This does nothing, while Unity vibrates the device on mobile platforms.
        /// </summary>
        public static void Vibrate() { }
    }

    // Physics: values are stored; nothing moves or collides. OverlapSphere and Raycast look at collider positions only:
    // a ray hits the nearest collider on a masked layer that lies ahead of it, at that collider's depth along the ray.
    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float dist = Vector3.Dot(c.transform.position - origin, d);
                if (!c.enabled || (layerMask & 1 << c.gameObject.layer) == 0 || dist < 0 || dist > maxDistance || dist >= best) continue;
                best = dist;
                hitInfo.point = origin + d * dist;
            }
            return best < float.MaxValue;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Object.FindObjectsOfType<Collider>().Where(c => c.enabled && Vector3.Distance(c.transform.position, position) <= radius).ToArray();
    }

    public struct RaycastHit
    {
        /// <summary>
        /// Only the hit point is filled in, while Unity's RaycastHit also gives the collider,
        /// normal and distance.
        /// </summary>
        public Vector3 point { get; set; }
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        // Layer names beyond Unity's built-in ones get the next free user layer (8 onward) when first named.
        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            // Unity returns -1 for any name that is not set up as a layer. Here an unknown name is
            // added instead, and -1 comes only for null, empty, or once all 32 slots are named. So
            // GetMask also sets a bit for each new name it meets.
            int i = names.IndexOf(name);
            if (i >= 0) return i;
            if (names.Count >= 32) return -1;
            names.Add(name);
            return names.Count - 1;
        }
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }

    public class Rigidbody : Component
    {
        public float mass { get; set; } = 1;
        public Vector3 velocity { get; set; }
        public bool useGravity { get; set; } = true;
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public GameObject gameObject => collider?.gameObject;
    }

    public class Joint : Component
    {
        public Rigidbody connectedBody { get; set; }
    }

    public class FixedJoint : Joint { }

    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float aspect => Screen.height == 0 ? 1 : (float)Screen.width / Screen.height;

        // The first active, enabled camera tagged MainCamera, else one on an object named "Main Camera".
        public static Camera main
        {
            get
            {
                Camera[] all = Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();
                // Unity returns null when no enabled camera is tagged MainCamera, so the fallback
                // by name happens only in this stub.
                return all.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? all.FirstOrDefault(c => c.name == "Main Camera");
            }
        }

        // Screen pixels (origin bottom-left) and a distance z in front of the camera give a world point.
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfH = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * p.z;
            float nx = Screen.width == 0 ? 0 : p.x / Screen.width * 2 - 1, ny = Screen.height == 0 ? 0 : p.y / Screen.height * 2 - 1;
            return transform.position + transform.rotation * new Vector3(nx * halfH * aspect, ny * halfH, p.z);
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        public static int PropertyToID(string name)
        {
            lock (ids) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float v) ? v : 0;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
    }

    public class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material material { get { return mat ?? (mat = new Material((Shader)null)); } set { mat = value; } }
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1;
    }

    public sealed class AudioSource : Behaviour
    {
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    public class ScriptableObject : Object { }

    // Android bridge: every call answers a blank value (an empty object, string or array).
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Blank<T>();
        public T Get<T>(string fieldName) => Blank<T>();
        public T GetStatic<T>(string fieldName) => Blank<T>();
        public void Dispose() { }
        static T Blank<T>()
        {
            Type t = typeof(T);
            if (t == typeof(string)) return (T)(object)"";
            if (t.IsArray) return (T)(object)Array.CreateInstance(t.GetElementType(), 0);
            if (t == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour { }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6,
        DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10,
    }
}

namespace UnityEngine.Playables
{
    public struct PlayableGraph { }
    public struct Playable { }
    public interface IPlayableBehaviour { }
    public class PlayableBehaviour : IPlayableBehaviour { }
    public abstract class PlayableAsset : ScriptableObject
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);
    }
    public struct ScriptPlayable<T> where T : class, IPlayableBehaviour, new()
    {
        /// <summary>
        /// The graph, template and input count are ignored and an empty value is returned, while
        /// Unity builds a playable in the graph from the template.
        /// </summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template, int inputCount = 0) => new ScriptPlayable<T>();
        public static implicit operator Playable(ScriptPlayable<T> playable) => new Playable();
    }
}

namespace UnityEngine.Timeline
{
    [Flags] public enum ClipCaps { None = 0, Looping = 1, Extrapolation = 2, ClipIn = 4, SpeedMultiplier = 8, Blending = 16 }
    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }
}
