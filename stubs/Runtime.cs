// Stand-in for the Unity engine (not Unity's code): time, input, logging, saved settings, JSON,
// cameras, renderers, audio and animation, written from src/'s callers. Renderers, audio and
// animators hold and report what they are given; nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime, time;
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine("[Log] " + message);
        public static void LogWarning(object message) => Console.Error.WriteLine("[Warning] " + message);
        public static void LogError(object message) => Console.Error.WriteLine("[Error] " + message);
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in") + Path.DirectorySeparatorChar;
        public static event Action quitting;

        /// <summary>The host may set it; the folder is made if missing.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(dataPath); return dataPath; }
            set => dataPath = value;
        }

        /// <summary>
        /// Only raises quitting and the process keeps running, unlike a Unity player, which also
        /// shuts down.
        /// </summary>
        public static void Quit() => quitting?.Invoke();
    }

    /// <summary>Kept in memory and written to a file under persistentDataPath by Save.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Store store;
        static string loadedFrom;
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Data
        {
            get
            {
                if (store == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
                }
                return store;
            }
        }

        internal static void Forget() => store = null;
        public static bool HasKey(string key) => Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key);
        public static float GetFloat(string key) => Data.floats.TryGetValue(key, out float v) ? v : 0f;
        public static string GetString(string key) => Data.strings.TryGetValue(key, out string v) ? v : "";
        public static void SetFloat(string key, float value) { Data.strings.Remove(key); Data.floats[key] = value; }
        public static void SetString(string key, string value) { Data.floats.Remove(key); Data.strings[key] = value; }
        /// <summary>
        /// Nothing is written unless Save is called, unlike Unity, which also writes the
        /// preferences to disk when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options));
    }

    /// <summary>Hands on to System.Text.Json, with public fields included.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static int touchCount => Host.touches.Count;
        public static Touch GetTouch(int index) => Host.touches[index];
    }

    /// <summary>Orthographic: world units map to pixels around the screen's centre.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1920, pixelHeight = 1080;

        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        /// <summary>
        /// The camera's rotation is ignored, whereas Unity's projection applies it.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (2 * orthographicSize);
            Vector3 d = position - transform.position;
            return new Vector3(d.x * pixelsPerUnit + pixelWidth / 2f, d.y * pixelsPerUnit + pixelHeight / 2f, d.z);
        }
    }

    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer
    {
        public Material material = new Material();
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        /// <summary>
        /// The trigger stays set as a true bool, unlike Unity, where a transition that uses a
        /// trigger resets it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Stays true until Stop, since no clip ever ends here, unlike Unity, where it turns false
        /// when playback finishes.
        /// </summary>
        public bool isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => isPlaying = true;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Once set it never turns false, unlike Unity, where a non-looping system stops playing
        /// once it has finished.
        /// </summary>
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class GridLayout : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
        internal UnityEventBase Copy()
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = new List<Delegate>(calls);
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.Cast<UnityAction>().ToList().ForEach(c => c());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => calls.Cast<UnityAction<T0>>().ToList().ForEach(c => c(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public class DropdownEvent : Events.UnityEvent<int> { }

        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        int selected;

        /// <summary>Setting a new value invokes onValueChanged, as picking an option does.</summary>
        public int value
        {
            get => selected;
            // Any number is accepted, unlike Unity, which clamps the value to the range of the
            // options.
            set { if (selected == value) return; selected = value; onValueChanged.Invoke(value); }
        }

        public void ClearOptions() => options.Clear();
        public void AddOptions(List<OptionData> newOptions) => options.AddRange(newOptions);
    }
}

namespace Cinemachine
{
    public class CinemachineVirtualCamera : UnityEngine.Behaviour
    {
        public int Priority = 10;
    }
}
