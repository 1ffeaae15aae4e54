// Stand-in for the Unity engine (UnityEngine): AssetBundle, here a zip of asset files.
// LoadAsset<TextAsset|Sprite|Texture2D>(name) finds the file by its name without extension (case-insensitive);
// GetAllAssetNames gives the lower-case paths of the files in the zip.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);   // key: name without extension
        readonly Dictionary<string, string> fileNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> paths = new List<string>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        // null when the bytes are not a zip.
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null) return null;
            try
            {
                var ab = new AssetBundle();
                using var zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read);
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    using var s = e.Open();
                    var ms = new MemoryStream();
                    s.CopyTo(ms);
                    string key = Path.GetFileNameWithoutExtension(e.Name);
                    ab.files[key] = ms.ToArray();
                    ab.fileNames[key] = key;
                    ab.paths.Add(e.FullName.ToLowerInvariant());
                }
                return ab;
            }
            catch (InvalidDataException) { return null; }
        }

        public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;

        public string[] GetAllAssetNames() => paths.ToArray();

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        // The same object each time for a name and type; null when absent or of another kind.
        public Object LoadAsset(string name, Type type)
        {
            string key = Path.GetFileNameWithoutExtension(name ?? "");
            if (!files.TryGetValue(key, out byte[] data)) return null;
            string cacheKey = key.ToLowerInvariant() + "|" + type.FullName;
            if (loaded.TryGetValue(cacheKey, out Object o)) return o;
            string assetName = fileNames[key];
            if (type == typeof(Sprite) || type == typeof(Texture2D) || type == typeof(Texture))
            {
                var tex = new Texture2D(0, 0);
                if (!tex.LoadImage(data)) return null;
                tex.name = assetName;
                o = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else if (type == typeof(TextAsset) || type == typeof(Object))
                o = new TextAsset(data);
            else return null;
            o.name = assetName;
            loaded[cacheKey] = o;
            return o;
        }

        // Loaded assets stay usable; the bundle's files are released.
        public void Unload(bool unloadAllLoadedObjects)
        {
            files.Clear(); fileNames.Clear(); paths.Clear(); loaded.Clear();
        }
    }
}
