// Stand-in for the rest of the Unity engine API that this project's scripts call, written for this
// project: time, logging, input, application, PlayerPrefs, WWW, yield instructions, inspector
// attributes, scenes, and the rendering and sound components, which are not rebuilt but keep the
// state the scripts set so that it can be read back.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts the fixed Host.FrameTime, so deltaTime never varies; in Unity it is
        /// the measured length of the last frame.
        /// </summary>
        public static float deltaTime => Host.FrameTime;
        public static float fixedDeltaTime => Host.FrameTime;
        public static float time => (float)Host.clock;
        public static int frameCount => Host.frame;
    }

    public static class Debug
    {
        public static readonly List<string> Logs = new List<string>();
        public static void Log(object message)
        {
            Logs.Add(message?.ToString());
            Console.WriteLine(message);
        }
        /// <summary>
        /// Errors land in Logs and on the console exactly like Log, with no error type as Unity
        /// gives them.
        /// </summary>
        public static void LogError(object message) => Log(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum KeyCode { None, H, M }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();
        /// <summary>Host side: the key reads as pressed down during the next frame.</summary>
        public static void PressKey(KeyCode key) => pressed[key] = Time.frameCount + 1;
        public static bool GetKeyDown(KeyCode key) => pressed.TryGetValue(key, out int f) && f == Time.frameCount;
        internal static void Reset() => pressed.Clear();
    }

    public static class Application
    {
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Quit only sets QuitRequested and OpenURL only records the URL, where Unity closes the
        /// player and opens a browser.
        /// </summary>
        public static void Quit() => QuitRequested = true;
        public static void OpenURL(string url) => OpenedUrls.Add(url);
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in memory for this process only; Unity writes them to persistent storage.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() => values.Clear();
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal double until;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    /// <summary>
    /// A real HTTP GET. The environment variable UNITY_WWW_BASE (e.g. http://127.0.0.1:8080) replaces
    /// the scheme and host of every URL, so a run or a test can serve the files from this machine.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<(string text, string error)> request;

        public WWW(string url)
        {
            this.url = url;
            request = Fetch(Redirect(url));
        }

        public string url { get; }
        public bool isDone => request.IsCompleted;
        public string text => request.Result.text;
        public string error => request.Result.error;
        public override bool keepWaiting => !isDone;

        static string Redirect(string url)
        {
            string baseUrl = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
            if (string.IsNullOrEmpty(baseUrl)) return url;
            var u = new Uri(url);
            return baseUrl.TrimEnd('/') + u.PathAndQuery;
        }

        static async Task<(string, string)> Fetch(string url)
        {
            try
            {
                HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) return ("", (int)r.StatusCode + " " + r.ReasonPhrase);
                return (await r.Content.ReadAsStringAsync().ConfigureAwait(false), null);
            }
            catch (Exception e) { return ("", e.Message); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float h) { } }
    /// <summary>
    /// The arguments are dropped, so min and max cannot be read back as they can from Unity's
    /// RangeAttribute fields.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Material() { }
        public Material(Material source) { color = source.color; name = source.name; }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Renderer : Component
    {
        Material mat;
        bool instanced;
        /// <summary>As in Unity, the first read makes this renderer its own copy of the material.</summary>
        public Material material
        {
            get
            {
                if (!instanced) { mat = mat == null ? new Material() : new Material(mat); instanced = true; }
                return mat;
            }
            set { mat = value; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Any parameter name is stored on its first Set, whereas Unity only accepts the parameters
        /// defined in the assigned controller.
        /// </summary>
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        T Get<T>(string name) => parameters.TryGetValue(name, out object v) ? (T)v : default;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => Get<bool>(name);
        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => Get<int>(name);
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        /// <summary>
        /// Nothing here reads playOnAwake, so a source does not start on its own as it does in
        /// Unity.
        /// </summary>
        public bool playOnAwake = true;
        public bool isPlaying;
        public int PlayCount;
        public readonly List<AudioClip> OneShots = new List<AudioClip>();
        public void Play() { isPlaying = true; PlayCount++; }
        public void PlayOneShot(AudioClip c) => OneShots.Add(c);
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public int particleCount;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Emit(int count) => particleCount += count;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Host.ActiveScene };
    }
}
