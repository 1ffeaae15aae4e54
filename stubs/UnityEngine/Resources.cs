// Stand-in for the Unity engine (UnityEngine): Resources (text assets from EngineHost.ResourcesPath,
// prefabs registered with EngineHost.RegisterPrefab) and TextAsset.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// TextAsset keeps raw bytes and drops a leading byte-order mark from text. Load gives a
    /// registered prefab, or a file under ResourcesPath matched by name without extension, or else
    /// null.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
        // Stand-in extra: a text asset holding raw file bytes (asset bundles, Resources).
        public TextAsset(byte[] bytes, string name = "") { data = bytes ?? new byte[0]; this.name = name; }
        public byte[] bytes => (byte[])data.Clone();
        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)) && EngineHost.prefabs.TryGetValue(path, out GameObject go) && Object.Alive(go))
                return go;
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string full = Path.Combine(EngineHost.ResourcesPath, path);
                string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
                if (Directory.Exists(dir))
                    foreach (string f in Directory.GetFiles(dir, file + ".*"))
                        if (Path.GetFileNameWithoutExtension(f) == file)
                            return new TextAsset(File.ReadAllBytes(f), file);
            }
            return null;
        }
        /// <summary>
        /// Does nothing in this stub, while Unity frees the asset.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new DoneOperation();
        sealed class DoneOperation : AsyncOperation { public DoneOperation() { done = true; } }
    }
}
