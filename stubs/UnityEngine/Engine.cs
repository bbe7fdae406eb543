// A plain stand-in for the Unity engine: time, screen, application, resources, settings, the log,
// and the renderer, animation and audio components, which write down what they would show or play.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float levelLoadTime;

        /// <summary>
        /// Fixed at 0.02 here, while Unity gives the measured time of the last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }

        public static float time { get; internal set; }

        public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1024;

        public static int height { get; set; } = 768;
    }

    public enum RuntimePlatform
    {
        IPhonePlayer,
        LinuxPlayer
    }

    public enum SystemLanguage
    {
        English,
        Korean,
        Russian,
        Unknown
    }

    public static class Application
    {
        public static int loadedLevel { get; private set; }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                SystemLanguage language;
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != culture) culture = culture.Parent;
                return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.Unknown;
            }
        }

        /// <summary>
        /// There are no scene files: the level number is recorded and the objects stay.
        /// </summary>
        public static void LoadLevel(int index)
        {
            loadedLevel = index;
            Time.levelLoadTime = Time.time;
            Debug.Log("Loaded level " + index);
        }

        /// <summary>
        /// Loads at once and returns nothing, unlike Unity, which returns an AsyncOperation and
        /// finishes the load over later frames.
        /// </summary>
        public static void LoadLevelAsync(int index)
        {
            LoadLevel(index);
        }

        /// <summary>
        /// No licence is faked.
        /// </summary>
        public static bool HasProLicense()
        {
            return false;
        }

        internal static void Reset()
        {
            loadedLevel = 0;
            Time.levelLoadTime = 0;
        }
    }

    /// <summary>
    /// Files under the folder Resources beside the running program, found by path without extension.
    /// </summary>
    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            string folder = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(folder)) return null;
            return Directory.GetFiles(folder, Path.GetFileName(path) + ".*").Select(Make).FirstOrDefault(o => o != null);
        }

        public static Object[] LoadAll(string path)
        {
            string folder = Path.Combine(Root, path);
            if (!Directory.Exists(folder)) return new Object[0];
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f).Select(Make).Where(o => o != null).ToArray();
        }

        static Object Make(string file)
        {
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".txt": asset = new TextAsset { text = File.ReadAllText(file) }; break;
                case ".png":
                // An image gives a blank 1 by 1 texture here; Unity loads the image itself.
                case ".jpg": asset = new Texture2D(1, 1); break;
                case ".ttf":
                case ".otf": asset = new Font(); break;
                case ".wav":
                case ".ogg": asset = new AudioClip(); break;
                default: return null;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Font : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        readonly int width;
        readonly Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors) { colors.CopyTo(pixels, 0); }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }

        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }

        public void Apply() { }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Kept in memory only and lost when the program ends, unlike Unity, which saves the values
        /// between runs.
        /// </summary>
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    /// <summary>
    /// No mesh: the bounds are the object's position and the size that the host gives.
    /// </summary>
    public class Renderer : Component
    {
        public Vector3 size;
        public Material material = new Material();

        public Bounds bounds { get { return new Bounds(transform.position, size); } }
    }

    public class AnimationClip : Object
    {
    }

    /// <summary>
    /// Logs each clip it plays or queues.
    /// </summary>
    public class Animation : Component
    {
        public AnimationClip clip;

        public void Play() { Play(clip != null ? clip.name : string.Empty); }

        public void Play(string animation)
        {
            Debug.Log("Animation " + name + ": " + animation);
        }

        /// <summary>
        /// Plays at once, which in this stub only logs, whereas Unity waits until the clips already
        /// playing finish.
        /// </summary>
        public void PlayQueued(string animation)
        {
            Play(animation);
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public float volume = 1;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Debug.Log("Sound: " + clip.name);
        }
    }
}
