// Stand-in for the Unity engine (part: Resources). Assets are the files under Resources/ beside the
// program: text files load as TextAsset, WAV files as AudioClip of their real length, images as blank
// Sprites named after the file; a folder given to LoadAll gives its assets in name order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            string full = Path.Combine(Root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full))
                .Select(f => Asset(f)).FirstOrDefault(a => a != null && type.IsInstanceOfType(a));
            return file;
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
        public static Object[] LoadAll(string path, Type type)
        {
            string full = Path.Combine(Root, path);
            if (!Directory.Exists(full)) { var one = Load(path, type); return one == null ? new Object[0] : new[] { one }; }
            return Directory.GetFiles(full, "*", SearchOption.AllDirectories)
                .OrderBy(f => Regex.Replace(Path.GetFileNameWithoutExtension(f), @"\d+", m => m.Value.PadLeft(8, '0')), StringComparer.Ordinal)
                .Select(f => Asset(f)).Where(a => a != null && type.IsInstanceOfType(a)).ToArray();
        }

        /// <summary>
        /// The asset is loaded before the request is returned, whereas Unity loads it in the
        /// background.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest { asset = Load(path, typeof(T)) }; }
        public static ResourceRequest LoadAsync(string path) { return new ResourceRequest { asset = Load(path) }; }
        /// <summary>
        /// Does nothing in this stub; Unity's unloads assets that nothing references and returns an
        /// AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        static Object Asset(string file)
        {
            if (cache.TryGetValue(file, out var hit)) return hit;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".png": case ".jpg": case ".jpeg": asset = new Sprite(name); break;
                case ".wav": asset = Wav(File.ReadAllBytes(file), name); break;
                case ".meta": return null;
                default: asset = new TextAsset { bytes = File.ReadAllBytes(file) }; break;
            }
            asset.name = name;
            return cache[file] = asset;
        }

        // The clip's length from the WAV header: data bytes / (rate * channels * bytes per sample).
        internal static AudioClip Wav(byte[] b, string name)
        {
            int channels = 1, rate = 44100, bits = 16, data = 0;
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt ") { channels = BitConverter.ToInt16(b, i + 10); rate = BitConverter.ToInt32(b, i + 12); bits = BitConverter.ToInt16(b, i + 22); }
                if (id == "data") { data = Math.Min(size, b.Length - i - 8); break; }
                i += 8 + size + (size & 1);
            }
            return new AudioClip(name, data / (float)(rate * channels * Math.Max(1, bits / 8)), rate, channels);
        }
    }
}
