// Stand-in for the Jacovone AssetBundleMagic plugin (Jacovone.AssetBundleMagic): bundle versions, download, cache and unload as the game calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Jacovone.AssetBundleMagic
{
    /// <summary>
    /// Downloads asset bundles from BundlesBaseUrl through UnityWebRequest, in coroutines on a
    /// hidden singleton object ("~AssetBundleMagic", kept through scene loads). Callbacks run on
    /// the main thread in a later frame. "&lt;base&gt;Versions.txt" holds lines "name version";
    /// DownloadUpdatedBundle keeps copies under Application.persistentDataPath/bundles/&lt;name&gt;/
    /// (files "bundle" and "version") and uses the copy while Versions.txt keeps its version.
    /// </summary>
    public class AssetBundleMagic : MonoBehaviour
    {
        /// <summary>How far a download has got, from 0 to 1.</summary>
        public class Progress
        {
            internal float value;

            public float GetProgress()
            {
                return value;
            }
        }

        private static AssetBundleMagic instance;
        private string baseUrl = "";
        private static Dictionary<string, string> versions;   // null until DownloadVersions succeeds
        private static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();

        public static AssetBundleMagic Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject("~AssetBundleMagic");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<AssetBundleMagic>();
                }
                return instance;
            }
        }

        /// <summary>The URL that bundle names and "Versions.txt" are appended to.</summary>
        public string BundlesBaseUrl
        {
            get { return baseUrl; }
            set { baseUrl = value ?? ""; }
        }

        private static string UrlOf(string file)
        {
            string b = Instance.baseUrl;
            if (b.Length > 0 && !b.EndsWith("/")) b += "/";
            return b + file;
        }

        /// <summary>Reads &lt;base&gt;Versions.txt; ok gets its text, err a message.</summary>
        public static void DownloadVersions(Action<string> ok, Action<string> err)
        {
            Instance.StartCoroutine(Instance.VersionsRoutine(ok, err));
        }

        private IEnumerator VersionsRoutine(Action<string> ok, Action<string> err)
        {
            string url = UrlOf("Versions.txt");
            UnityWebRequest req = UnityWebRequest.Get(url);
            yield return req.SendWebRequest();
            while (!req.isDone) yield return null;
            string failure = Failure(req, url);
            if (failure != null)
            {
                if (err != null) err(failure);
                yield break;
            }
            string text = req.downloadHandler.text ?? "";
            Dictionary<string, string> v = new Dictionary<string, string>();
            foreach (string line in text.Split('\n'))
            {
                string[] parts = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length >= 2) v[parts[0]] = parts[1];
            }
            versions = v;
            if (ok != null) ok(text);
        }

        /// <summary>
        /// The cached copy of the bundle while its version in Versions.txt is unchanged, else a
        /// fresh download (kept in the cache when Versions.txt names a version for it).
        /// progress is called with the Progress each frame until the bundle is ready.
        /// </summary>
        public static Progress DownloadUpdatedBundle(string name, Action<Progress> progress, Action<AssetBundle> ok, Action<string> err)
        {
            Progress p = new Progress();
            Instance.StartCoroutine(Instance.BundleRoutine(name, true, p, progress, ok, err));
            return p;
        }

        /// <summary>Downloads the bundle; the returned Progress goes from 0 to 1.</summary>
        public static Progress DownloadBundle(string name, Action<AssetBundle> ok, Action<string> err)
        {
            Progress p = new Progress();
            Instance.StartCoroutine(Instance.BundleRoutine(name, false, p, null, ok, err));
            return p;
        }

        /// <summary>Unloads a bundle this class loaded (unloadAllLoadedObjects as in AssetBundle.Unload).</summary>
        public static void UnloadBundle(string name, bool unloadAllLoadedObjects)
        {
            AssetBundle ab;
            if (name == null || !loaded.TryGetValue(name, out ab)) return;
            loaded.Remove(name);
            if (ab != null) ab.Unload(unloadAllLoadedObjects);
        }

        private IEnumerator BundleRoutine(string name, bool useCache, Progress p, Action<Progress> progress, Action<AssetBundle> ok, Action<string> err)
        {
            string version = null;
            if (versions != null) versions.TryGetValue(name, out version);
            string dir = Path.Combine(Application.persistentDataPath, "bundles", name);
            string bundleFile = Path.Combine(dir, "bundle");
            string versionFile = Path.Combine(dir, "version");

            byte[] bytes = null;
            if (useCache && version != null && File.Exists(bundleFile) && File.Exists(versionFile))
            {
                try
                {
                    if (File.ReadAllText(versionFile).Trim() == version) bytes = File.ReadAllBytes(bundleFile);
                }
                catch (IOException) { bytes = null; }
            }

            if (bytes != null)
            {
                // Cached: delivered in a later frame, like a download.
                if (progress != null) progress(p);
                yield return null;
            }
            else
            {
                string url = UrlOf(name);
                UnityWebRequest req = UnityWebRequest.Get(url);
                req.SendWebRequest();
                while (!req.isDone)
                {
                    if (progress != null) progress(p);
                    yield return null;
                }
                string failure = Failure(req, url);
                if (failure != null)
                {
                    if (err != null) err(failure);
                    yield break;
                }
                bytes = req.downloadHandler.data;
                if (useCache && version != null && bytes != null)
                {
                    try
                    {
                        Directory.CreateDirectory(dir);
                        File.WriteAllBytes(bundleFile, bytes);
                        File.WriteAllText(versionFile, version);
                    }
                    catch (IOException e)
                    {
                        Debug.LogWarning("AssetBundleMagic: cannot cache " + name + ": " + e.Message);
                    }
                }
            }

            AssetBundle ab = bytes == null ? null : AssetBundle.LoadFromMemory(bytes);
            if (ab == null)
            {
                if (err != null) err("AssetBundleMagic: " + name + " is not a valid bundle");
                yield break;
            }
            loaded[name] = ab;
            p.value = 1f;
            if (progress != null) progress(p);
            if (ok != null) ok(ab);
        }

        private static string Failure(UnityWebRequest req, string url)
        {
            if (!string.IsNullOrEmpty(req.error)) return "AssetBundleMagic: " + url + ": " + req.error;
            if (req.responseCode >= 400) return "AssetBundleMagic: " + url + ": HTTP " + req.responseCode;
            return null;
        }

        void OnDestroy()
        {
            if (!ReferenceEquals(instance, this)) return;
            instance = null;
            versions = null;
            loaded.Clear();
        }
    }
}
