// Stand-in for the Unity engine (not available on this machine): the engine's small types and
// services that the game calls (math, time, input, raycasts, player prefs, resources, logging).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public override bool Equals(object o) { return o is Vector3 v && this == v; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }
        public override string ToString() { return "(" + x.ToString("0.0") + ", " + y.ToString("0.0") + ", " + z.ToString("0.0") + ")"; }
    }

    /// <summary>Kept as Euler angles: nothing here composes rotations.</summary>
    public struct Quaternion
    {
        Vector3 euler;
        public static Quaternion identity { get { return new Quaternion(); } }
        /// <summary>
        /// The angles are kept as given after the remainder, so negative angles stay negative:
        /// Euler(-90, 0, 0).eulerAngles gives (-90, 0, 0) here, where Unity gives (270, 0, 0).
        /// </summary>
        public static Quaternion Euler(Vector3 e) { return new Quaternion { euler = new Vector3(e.x % 360, e.y % 360, e.z % 360) }; }
        public static Quaternion Euler(float x, float y, float z) { return Euler(new Vector3(x, y, z)); }
        public Vector3 eulerAngles { get { return euler; } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public override string ToString() { return "RGBA(" + r.ToString("0.000") + ", " + g.ToString("0.000") + ", " + b.ToString("0.000") + ", " + a.ToString("0.000") + ")"; }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        /// <summary>Seeds the generator (tests use it for repeatable rolls).</summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>min inclusive, max exclusive.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.DeltaTime; } }
        public static float time { get { return Engine.Time; } }
        public static int frameCount { get { return Engine.FrameCount; } }
        public static float realtimeSinceStartup { get { return (float)(DateTime.UtcNow - start).TotalSeconds; } }
        /// <summary>
        /// timeScale is a plain field that deltaTime and time never read in this stub, unlike
        /// Unity, where it scales both.
        /// </summary>
        public static float timeScale = 1f;
        static readonly DateTime start = DateTime.UtcNow;
    }

    public static class Debug
    {
        /// <summary>Where the game's log lines go; the host sets it (none by default).</summary>
        public static Action<string> Sink;

        /// <summary>
        /// Nothing is written while Sink is null, unlike Unity, which always writes the message to
        /// its console and log.
        /// </summary>
        public static void Log(object message) { Sink?.Invoke(message?.ToString()); }

        public static void LogException(Exception e)
        {
            // Besides logging, each exception is recorded in Engine.Errors, which Unity does not
            // do.
            Engine.Errors.Add(e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine("Exception: " + e);
        }
    }

    public enum KeyCode { None = 0, Escape = 27, Space = 32, Return = 13 }

    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static bool mouse;
        internal static GameObject pointed;

        public static Vector3 mousePosition { get; private set; }

        public static LocationService location { get; } = new LocationService();

        /// <summary>The host's tap: the pointer is over this object and the button is down for one frame.</summary>
        public static void Tap(GameObject target) { pointed = target; mouse = true; }

        /// <summary>The host's key press, held for one frame.</summary>
        public static void Press(KeyCode key) { keys.Add(key); }

        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && mouse; }

        internal static void EndFrame() { keys.Clear(); mouse = false; pointed = null; }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        public float latitude, longitude, altitude, horizontalAccuracy;
        public double timestamp;
    }

    /// <summary>The device location comes from the setting GAME_LOCATION ("latitude,longitude"); off when unset.</summary>
    public class LocationService
    {
        public LocationServiceStatus status { get; private set; } = LocationServiceStatus.Stopped;

        public bool isEnabledByUser { get { return Setting() != null; } }

        public LocationInfo lastData { get; private set; }

        static string Setting()
        {
            string s = Environment.GetEnvironmentVariable("GAME_LOCATION");
            return string.IsNullOrWhiteSpace(s) ? null : s;
        }

        /// <summary>
        /// The status goes straight to Running and lastData is filled at once, unlike Unity, where
        /// Start passes through Initializing and the first fix arrives later; altitude, accuracy
        /// and timestamp stay zero here.
        /// </summary>
        public void Start()
        {
            string s = Setting();
            if (s == null) { status = LocationServiceStatus.Failed; return; }
            string[] parts = s.Split(',');
            lastData = new LocationInfo
            {
                latitude = float.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture),
                longitude = float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture)
            };
            status = LocationServiceStatus.Running;
        }

        public void Stop() { status = LocationServiceStatus.Stopped; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public class Camera : Behaviour
    {
        static Camera mainCamera;

        /// <summary>There is no renderer; one camera object stands for the scene's.</summary>
        public static Camera main
        {
            get
            {
                if (mainCamera == null) mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
                return mainCamera;
            }
        }

        /// <summary>
        /// The ray starts at the screen point itself and always points forward, unlike Unity, which
        /// projects the point through the camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray { origin = position, direction = Vector3.forward }; }
    }

    public static class Physics
    {
        /// <summary>Hits the object under the pointer (Input.Tap) when it is active and its collider enabled.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit)
        {
            // The ray argument is ignored, unlike Unity, which tests the ray against colliders in
            // the scene.
            hit = new RaycastHit();
            GameObject target = Input.pointed;
            if (target == null || !target.activeInHierarchy) return false;
            Collider c = target.GetComponent<Collider>();
            if (c == null || !c.enabled) return false;
            hit.collider = c;
            return true;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>
        /// No image is decoded and width and height are left unchanged, unlike Unity, which decodes
        /// the data and resizes the texture; any non-empty array returns true.
        /// </summary>
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored in this stub, unlike Unity, which uses them to cut
            // and place the sprite.
            return new Sprite { texture = texture, name = texture != null ? texture.name : "" };
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }

        /// <summary>
        /// Only the name is copied, unlike Unity, which also copies the shader and property values.
        /// </summary>
        public Material(Material source) { name = source.name; }
    }

    public class Renderer : Component
    {
        Material shared;
        Material instance;
        public bool enabled = true;

        /// <summary>As in Unity, reading it makes this renderer's own copy, named "X (Instance)".</summary>
        public Material material
        {
            get
            {
                if (instance == null && shared != null)
                    instance = shared.name.EndsWith(" (Instance)") ? shared : new Material(shared) { name = shared.name + " (Instance)" };
                return instance;
            }
            set { shared = value; instance = null; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;

        /// <summary>
        /// Play does nothing in this stub, unlike Unity, which switches the animator to the named
        /// state.
        /// </summary>
        public void Play(string stateName) { }

    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {

        /// <summary>Counts plays, since there is no sound device: what was heard can be checked.</summary>
        public int PlayCount;

        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying never becomes true in this stub, unlike Unity, where Play makes it true while
        /// the clip sounds.
        /// </summary>
        public void Play() { PlayCount++; }

        public void Stop() { isPlaying = false; }
    }

    public static class Resources
    {
        /// <summary>Blank placeholders named after the path: the game's art is not part of the scripts.</summary>
        public static T Load<T>(string path) where T : Object
        {
            // An object is always returned, unlike Unity, which returns null when nothing exists
            // at the path.
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (typeof(T) == typeof(Sprite)) return (T)(Object)new Sprite { name = name, texture = new Texture2D(1, 1) { name = name } };
            if (typeof(T) == typeof(Texture2D)) return (T)(Object)new Texture2D(1, 1) { name = name };
            if (typeof(T) == typeof(Material)) return (T)(Object)new Material(name);
            T blank = (T)Activator.CreateInstance(typeof(T));
            blank.name = name;
            return blank;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public enum RuntimePlatform { WindowsEditor = 7, Android = 11, IPhonePlayer = 8, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// The platform is always Android and isEditor always false here, whatever machine runs the
        /// code.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static bool isEditor { get { return false; } }

        /// <summary>Reachable unless the setting GAME_OFFLINE is 1.</summary>
        public static NetworkReachability internetReachability
        {
            get { return Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }

        public static void LoadLevel(int index) { SceneManagement.SceneManager.LoadScene(index); }
    }

    public static class SystemInfo
    {
        /// <summary>From the setting GAME_DEVICE_ID, one per game instance.</summary>
        public static string deviceUniqueIdentifier
        {
            get { return Environment.GetEnvironmentVariable("GAME_DEVICE_ID") ?? "device-" + Environment.MachineName; }
        }
    }

    /// <summary>Kept in the JSON file that the setting GAME_PLAYERPREFS names (playerprefs.json by default).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        public static string FilePath { get { return Environment.GetEnvironmentVariable("GAME_PLAYERPREFS") ?? "playerprefs.json"; } }

        static Dictionary<string, JsonElement> Values()
        {
            if (values == null || loadedFrom != FilePath)
            {
                loadedFrom = FilePath;
                values = File.Exists(loadedFrom)
                    ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(loadedFrom))
                    : new Dictionary<string, JsonElement>();
            }
            return values;
        }

        static void Set(string key, object value)
        {
            // Every set writes the whole file at once, unlike Unity, which writes preferences on
            // Save or when the application quits.
            Values()[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Values())); }

        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            return Values().TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            return Values().TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int i) ? i : defaultValue;
        }

        public static bool HasKey(string key) { return Values().ContainsKey(key); }

        public static void DeleteAll() { Values().Clear(); Save(); }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Public properties are filled as well as fields, unlike Unity's JsonUtility, which reads
        /// only serializable fields.
        /// </summary>
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }
}
