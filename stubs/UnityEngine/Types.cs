// Stand-in for the Unity engine's services and built-in components (not the engine): the clock,
// input, screen, settings, JSON, resources and plain components that keep what they are told.
// Nothing is drawn, played or simulated.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static int frameCount { get; private set; }

        /// <summary>
        /// Unity advances these clocks itself every frame and caps a step at maximumDeltaTime. Here
        /// they move only on this call, by exactly the seconds given, with no cap.
        /// </summary>
        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            deltaTime = seconds * timeScale;
            unscaledTime += seconds;
            time += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = unscaledDeltaTime = time = unscaledTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    /// <summary>Mouse button 0 only: a change the host makes is seen as down or up on the next frame.</summary>
    public static class Input
    {
        static bool held, pendingDown, pendingUp, down, up;

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void Set(bool value)
        {
            if (value == held)
                return;
            held = value;
            if (held)
                pendingDown = true;
            else
                pendingUp = true;
        }

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            pendingDown = pendingUp = false;
        }

        internal static void Reset() => held = pendingDown = pendingUp = down = up = false;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed and writable, where Unity reports the real screen size, read-only.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// Always a local network, unlike Unity, which reports the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Where the game saves; the host may point it elsewhere.</summary>
        public static string persistentDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify), "hopper");
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Debug
    {
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "Player", "Ground", "Obstacle" };

        public static int NameToLayer(string layerName)
        {
            int index = Array.IndexOf(names, layerName);
            // Four names are known: Default 0, Player 8, Ground 9, Obstacle 10. Any other name
            // gives -1, as Unity does for an undefined layer, though Unity reads the names from
            // project settings.
            return index <= 0 ? index : index + 7;
        }
    }

    /// <summary>Public fields in and out, through System.Text.Json.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// Unlike Unity's JsonUtility, which handles only fields, public properties are written and
        /// read too, and dictionaries become JSON objects.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    /// <summary>
    /// Loads from the Resources folder beside the program: any file whose name without extension
    /// is the path. A GameObject is a prefab whose file lists its component types, one a line.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();
        static GameObject assets;

        public static T Load<T>(string path) where T : Object
        {
            if (loaded.TryGetValue((typeof(T), path), out Object asset) && asset != null)
                return (T)asset;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null)
                return null;
            if (typeof(T) == typeof(GameObject))
            {
                if (assets == null)
                {
                    assets = new GameObject("Resources");
                    assets.SetActive(false);
                }
                var prefab = new GameObject(Path.GetFileName(path));
                prefab.transform.parent = assets.transform;
                foreach (string line in File.ReadAllLines(file).Where(l => l.Trim() != string.Empty))
                    prefab.AddComponent(Type.GetType("UnityEngine." + line.Trim(), true));
                asset = prefab;
            }
            else
            {
                // Other types come back as new empty instances and the file is never read, where
                // Unity loads the asset's data.
                asset = Activator.CreateInstance<T>();
                asset.name = Path.GetFileName(path);
            }
            loaded[(typeof(T), path)] = asset;
            return (T)asset;
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Texture : Object { }

    public class RenderTexture : Texture
    {
        public int width, height;

        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }

        /// <summary>Nothing is rendered here, so no GPU memory is held to free.</summary>
        public void Release() { }
    }

    /// <summary>Keeps the properties it is given.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetFloat(string propertyName, float value) => properties[propertyName] = value;
        public void SetTexture(string propertyName, Texture value) => properties[propertyName] = value;
        public float GetFloat(string propertyName) => properties.TryGetValue(propertyName, out object v) ? (float)v : 0f;
        public Texture GetTexture(string propertyName) => properties.TryGetValue(propertyName, out object v) ? (Texture)v : null;
    }

    public static class Graphics
    {
        /// <summary>
        /// Draws nothing, so dest keeps what it held, where Unity renders source into it.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>
        /// Only the text is kept, in Engine.Labels, and nothing is drawn.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Engine.Labels.Add(text);
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public Color backgroundColor;
        public RenderTexture targetTexture;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main =>
            Engine.Active().Where(g => g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>
        /// Copies only these three fields, where Unity's CopyFrom copies all the camera's settings.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            cullingMask = other.cullingMask;
            backgroundColor = other.backgroundColor;
            targetTexture = other.targetTexture;
        }
    }

    /// <summary>Remembers its bools and the triggers set, in order.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public List<string> Triggers { get; } = new List<string>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetTrigger(string name) => Triggers.Add(name);
    }

    /// <summary>Remembers the clips played; isPlaying holds from a PlayOneShot until Stop.</summary>
    public class AudioSource : Behaviour
    {
        public bool loop;
        public float volume = 1f;

        public bool isPlaying { get; private set; }
        public List<AudioClip> Played { get; } = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            Played.Add(clip);
            isPlaying = true;
        }

        public void Stop() => isPlaying = false;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    /// <summary>Keeps its velocity; nothing moves it.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collision2D(GameObject other, Vector2 normal)
        {
            gameObject = other;
            contacts = new[] { new ContactPoint2D { normal = normal } };
        }

        public GameObject gameObject { get; }
        public ContactPoint2D[] contacts { get; }
    }
}
