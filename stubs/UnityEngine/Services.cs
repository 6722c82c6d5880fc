// Stand-in for the Unity engine's services (UnityEngine): time, input, screen, application, debug
// log, resources and assets, immediate-mode GUI and the social API. Input and GUI presses are queued
// by the start (play/), as a person's touches would be.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// A fixed frame step of 1/60 s unscaled; time and deltaTime scale with timeScale.
    /// </summary>
    public static class Time
    {
        public const float FrameStep = 1f / 60f;

        internal static double timeValue, unscaledTimeValue;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = FrameStep;
        public static int frameCount { get; private set; }
        public static float deltaTime { get; private set; }
        public static float time { get { return (float)timeValue; } }
        public static float unscaledTime { get { return (float)unscaledTimeValue; } }

        internal static void advance()
        {
            frameCount++;
            // Every frame here lasts exactly FrameStep before scaling, unlike Unity, where
            // deltaTime is the measured time of the last frame.
            deltaTime = FrameStep * timeScale;
            timeValue += deltaTime;
            unscaledTimeValue += FrameStep;
        }
    }

    public enum KeyCode
    {
        None, Space, Escape, A, B, D, G, H, O, R, S, W, Y, UpArrow, DownArrow, LeftArrow, RightArrow, LeftBracket, RightBracket
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// Each queued input is what the device reports for one frame.
    /// </summary>
    public static class Input
    {
        class FrameInput
        {
            public KeyCode key;
            public int mouseButton = -1;
            public Vector3 mousePosition;
            public Touch[] touches = new Touch[0];
        }

        static readonly Queue<FrameInput> queue = new Queue<FrameInput>();
        static FrameInput current = new FrameInput();

        public static void QueueKey(KeyCode key) { queue.Enqueue(new FrameInput { key = key }); }

        public static void QueueMouseButton(int button, Vector3 position)
        {
            queue.Enqueue(new FrameInput { mouseButton = button, mousePosition = position });
        }

        public static void QueueTouches(params Touch[] touches) { queue.Enqueue(new FrameInput { touches = touches }); }

        internal static void nextFrame()
        {
            Vector3 position = current.mousePosition;
            current = queue.Count > 0 ? queue.Dequeue() : new FrameInput { mousePosition = position };
        }

        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && current.key == key; }

        /// <summary>
        /// True only on the frame the key was queued, unlike Unity, where GetKey stays true on
        /// every frame the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return GetKeyDown(key); }

        public static bool GetMouseButtonDown(int button) { return current.mouseButton == button; }

        public static Vector3 mousePosition { get { return current.mousePosition; } }

        public static int touchCount { get { return current.touches.Length; } }

        public static Touch GetTouch(int index) { return current.touches[index]; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 here, while Unity reports the real screen or window
        /// size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public enum RuntimePlatform { Android }

    public static class Application
    {
        public const string DataPathSetting = "PERSISTENT_DATA_PATH";

        public static int targetFrameRate;

        /// <summary>
        /// Always Android in this stub, whatever machine runs it.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        /// <summary>
        /// The folder the setting names, or a folder in the user's local application data.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(DataPathSetting);
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "dm-lane-runner");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only prints the link, while Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }

        public static void Quit()
        {
            Console.WriteLine("Application quit");
            // Sets a flag for Engine instead of closing the player as Unity does.
            Engine.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        /// <summary>
        /// Both sizes are 0 here, unlike Unity, which gives the texture's pixel size.
        /// </summary>
        public int width { get { return 0; } }
        public int height { get { return 0; } }
    }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        /// <summary>
        /// The rect and pivot are ignored and no image is kept, unlike Unity's Sprite.Create.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name }; }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Always 0 here, while Unity gives the clip's length in seconds.
        /// </summary>
        public float length { get { return 0f; } }
    }

    /// <summary>
    /// Text files load as TextAssets, placeholder art and audio as blank assets named after their
    /// file, and prefabs from the templates the start registers. A missing path loads null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object { return load(path, typeof(T)) as T; }

        public static Object Load(string path) { return load(path, typeof(Object)); }

        static Object load(string path, Type type)
        {
            if (path == null) return null;
            if (type.IsAssignableFrom(typeof(GameObject)) && Engine.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            string key = type.Name + ":" + path;
            if (loaded.TryGetValue(key, out Object asset)) return asset;
            string file = find(path);
            if (file == null) return null;
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt":
                case ".csv":
                    asset = new TextAsset { name = name, text = File.ReadAllText(file) };
                    break;
                case ".png":
                    asset = type == typeof(Sprite) ? new Sprite { name = name } : new Texture2D { name = name };
                    break;
                case ".wav":
                    asset = new AudioClip { name = name };
                    break;
            }
            if (asset == null || !type.IsInstanceOfType(asset)) return null;
            loaded[key] = asset;
            return asset;
        }

        static string find(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(full);
            if (!Directory.Exists(folder)) return null;
            foreach (string file in Directory.GetFiles(folder))
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(full)) return file;
            return null;
        }
    }

    /// <summary>
    /// Labels and boxes are recorded for printing; a button returns true on the pass after the
    /// start asked for its text.
    /// </summary>
    public static class GUI
    {
        static readonly HashSet<string> pressed = new HashSet<string>();
        static List<string> drawing = new List<string>();

        public static List<string> LastPass { get; private set; } = new List<string>();

        public static void Press(string text) { pressed.Add(text); }

        internal static void beginPass() { drawing = new List<string>(); }

        internal static void endPass()
        {
            LastPass = drawing;
            pressed.Clear();
        }

        internal static void draw(string text) { drawing.Add(text); }

        internal static bool takePress(string text) { return pressed.Remove(text); }

        public static void Label(Rect position, string text) { draw(text); }

        public static void Box(Rect position, string text) { draw(text); }
    }

    public static class GUILayout
    {
        public static string TextArea(string text)
        {
            GUI.draw(text);
            return text;
        }

        public static bool Button(string text)
        {
            GUI.draw("[" + text + "]");
            return GUI.takePress(text);
        }
    }

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}
