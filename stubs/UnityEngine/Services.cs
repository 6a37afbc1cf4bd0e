// Stand-in for the Unity engine's camera, light, assets, sound, particles and platform services.
// The speaker, the store and the Android bridge are not there: sounds and opened addresses are
// written to the console, and the locale comes from the current culture.
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    /// <summary>
    /// Orthographic cameras only, looking along their forward axis.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity's cameras start perspective; here they start orthographic, and every conversion
        /// below uses orthographic maths whatever this flag says.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            var local = new Vector3((viewport.x * 2 - 1) * orthographicSize * aspect, (viewport.y * 2 - 1) * orthographicSize, viewport.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            var local = transform.rotation.inverse * (world - transform.position);
            return new Vector3(local.x / (orthographicSize * aspect) / 2 + 0.5f, local.y / orthographicSize / 2 + 0.5f, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
        }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(screen.x, screen.y, 0)), transform.rotation * Vector3.forward);
        }
    }

    public enum LightType
    {
        Spot,
        Directional,
        Point
    }

    public class Light : Behaviour
    {
        public LightType type = LightType.Point;
        public float intensity = 1;
        public float range = 10;
        public Color color = Color.white;
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// The speaker: what it plays is written to the console with the volume.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        /// <summary>
        /// A null clip throws NullReferenceException here, where Unity's Play just plays nothing.
        /// </summary>
        public void Play()
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Music: {0}{1}, volume {2}", clip.name, loop ? ", looped" : string.Empty, volume));
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "Sound: {0}, volume {1}", oneShot.name, volume));
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public float startSize = 1;
    }

    public static class Resources
    {
        /// <summary>
        /// An asset the host registered under that path; for a TextAsset, else the file
        /// Resources/path.txt beside the program; else null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            Object asset;
            if (Host.Assets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
            // Only a .txt file, and only for a TextAsset, is read from disk; Unity's TextAsset
            // also loads .json, .xml, .bytes and other text extensions.
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (type != typeof(TextAsset) || !File.Exists(file)) return null;
            return new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public enum SystemLanguage
    {
        Belarusian,
        English,
        Russian,
        Unknown
    }

    public static class Application
    {
        private static string _persistentDataPath = Directory.GetCurrentDirectory();

        /// <summary>
        /// The current folder unless the host sets another.
        /// </summary>
        public static string persistentDataPath
        {
            get { return _persistentDataPath; }
            set { _persistentDataPath = value; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "be": return SystemLanguage.Belarusian;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// Only prints and raises the host's flag; nothing shuts down here, unlike Unity's player.
        /// </summary>
        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Host.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Open URL: {0}", url);
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        /// <summary>
        /// Fixed answers: a set device name and 0 megabytes of graphics memory, not the machine's
        /// own.
        /// </summary>
        public static string graphicsDeviceName { get { return "Stand-in graphics device"; } }
        public static int graphicsMemorySize { get { return 0; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    /// <summary>
    /// The Android bridge: only java/util/Locale getDefault() and getLanguage(), answered from the
    /// current culture.
    /// </summary>
    public class AndroidJavaObject
    {
        protected const string Locale = "java/util/Locale";
        protected readonly string ClassName;

        public AndroidJavaObject(string className)
        {
            ClassName = className;
        }

        public T Call<T>(string methodName)
        {
            if (ClassName != Locale || methodName != "getLanguage") throw new NotSupportedException(methodName);
            return (T)(object)CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }

        public T CallStatic<T>(string methodName)
        {
            if (ClassName != Locale || methodName != "getDefault") throw new NotSupportedException(methodName);
            return (T)(object)new AndroidJavaObject(Locale);
        }
    }
}
