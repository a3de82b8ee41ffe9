// Stand-in for the Unity engine: assets loaded from the Resources folder beside the program,
// and sound, which plays only on the frame clock.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            // Only sprites, text assets and audio clips load here; any other type gives null,
            // where Unity loads any asset type in Resources.
            if (typeof(T) == typeof(Sprite))
            {
                string found = Find(file, ".png", ".jpg", ".jpeg");
                if (found != null)
                {
                    Texture2D texture = Texture2D.FromFile(found);
                    asset = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
            }
            else if (typeof(T) == typeof(TextAsset))
            {
                string found = Find(file, ".json", ".txt", ".bytes");
                if (found != null)
                {
                    asset = new TextAsset { text = File.ReadAllText(found) };
                }
            }
            else if (typeof(T) == typeof(AudioClip))
            {
                string found = Find(file, ".wav");
                if (found != null)
                {
                    asset = new AudioClip { length = WaveSeconds(File.ReadAllBytes(found)) };
                }
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
            }
            return (T)asset;
        }

        static string Find(string file, params string[] extensions)
        {
            return Array.Find(Array.ConvertAll(extensions, e => file + e), File.Exists);
        }

        // Data bytes over bytes per second, from the RIFF chunks.
        static float WaveSeconds(byte[] wave)
        {
            int byteRate = 0;
            for (int at = 12; at + 8 <= wave.Length;)
            {
                string id = Encoding.ASCII.GetString(wave, at, 4);
                int size = BitConverter.ToInt32(wave, at + 4);
                if (id == "fmt ")
                {
                    byteRate = BitConverter.ToInt32(wave, at + 16);
                }
                else if (id == "data" && byteRate > 0)
                {
                    return (float)Math.Min(size, wave.Length - at - 8) / byteRate;
                }
                at += 8 + size + (size & 1);
            }
            return 0;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AudioSource : Behaviour
    {
        double endsAt = -1;

        public AudioClip clip { get; set; }

        public bool isPlaying
        {
            get { return Player.clock < endsAt; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            // Nothing is heard: the clip only makes isPlaying true until clip.length seconds of
            // the frame clock have passed, and its name is recorded.
            endsAt = Player.clock + clip.length;
            Player.SoundsPlayed.Add(clip.name);
            Console.WriteLine("Sound: " + clip.name);
        }
    }
}
