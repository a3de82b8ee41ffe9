// Stand-in for the Unity engine: the application, screen, device, log, scenes and stored
// preferences; what the app asks of the device is recorded in Player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer here, unlike Unity, which reports the real platform.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/'); }
        }

        public static string persistentDataPath
        {
            get { return Player.PersistentDataPath; }
        }

        public static int loadedLevel
        {
            get { return 0; }
        }

        public static void LoadLevel(string name)
        {
            // Only records the request; Unity would load the scene.
            Player.SceneRequested = name;
        }

        public static void LoadLevel(int index)
        {
            Player.SceneRequested = index.ToString(CultureInfo.InvariantCulture);
        }

        public static void OpenURL(string url)
        {
            Player.OpenedUrls.Add(url);
            Console.WriteLine("OpenURL: " + url);
        }
    }

    public static class Screen
    {
        public static int width
        {
            // Fixed 1080×1920 portrait, unlike Unity, which reports the device's screen.
            get { return 1080; }
        }

        public static int height
        {
            get { return 1920; }
        }

        public static ScreenOrientation orientation
        {
            get { return ScreenOrientation.Portrait; }
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            // Counts the call instead of vibrating the device.
            Player.Vibrations++;
            Console.WriteLine("Vibrate");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    // Kept in PlayerPrefs.txt under the persistent data path, one key=value line each.
    public static class PlayerPrefs
    {
        public static void SetString(string key, string value)
        {
            string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
            Dictionary<string, string> prefs = new Dictionary<string, string>();
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int equals = line.IndexOf('=');
                    if (equals >= 0)
                    {
                        prefs[line.Substring(0, equals)] = line.Substring(equals + 1);
                    }
                }
            }
            prefs[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pref in prefs)
            {
                lines.Add(pref.Key + "=" + pref.Value);
            }
            // Rewrites the file on every set; Unity writes preferences to disk on Save or at quit.
            File.WriteAllLines(path, lines);
        }

        public static void SetFloat(string key, float value)
        {
            SetString(key, value.ToString(CultureInfo.InvariantCulture));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex
        {
            get { return 0; }
        }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Application.LoadLevel(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Application.LoadLevel(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene();
        }
    }
}
