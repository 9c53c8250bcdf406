// Stand-in for UnityEngine.AssetBundle and Caching. A bundle is a zip archive of files. LoadAsset
// finds an entry by its path, file name, or file name without extension (any case), and gives a
// TextAsset for text, a blank Texture2D for an image, and for a model (.fbx, .prefab) an asset
// GameObject read from the entry's text in the view form of Resources. Assets stay loaded until
// Unload. Caching keeps downloaded bundles under persistentDataPath, one folder per url (scheme
// left out, so "host/a" and "http://host/a" are one url) holding the file of its version.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        static readonly string[] images = { ".png", ".jpg", ".jpeg", ".tga" };
        static readonly string[] models = { ".fbx", ".prefab", ".obj" };
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        readonly Dictionary<string, string> original = new Dictionary<string, string>();

        AssetBundle() { }

        internal static AssetBundle Open(byte[] data, string source)
        {
            var bundle = new AssetBundle();
            bundle.name = source;
            try
            {
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        var content = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(content);
                        string path = e.FullName.Replace('\\', '/');
                        bundle.entries[path.ToLowerInvariant()] = content.ToArray();
                        bundle.original[path.ToLowerInvariant()] = path;
                    }
            }
            catch (InvalidDataException)
            {
                Debug.LogError("The AssetBundle '" + source + "' can't be loaded because it is not a valid AssetBundle.");
                return null;
            }
            return bundle;
        }

        void Check()
        {
            if (destroyed) throw new NullReferenceException("The AssetBundle '" + name + "' has been unloaded.");
        }

        string Find(string assetName)
        {
            if (assetName == null) return null;
            string n = assetName.Replace('\\', '/').ToLowerInvariant();
            foreach (string path in entries.Keys)
            {
                string file = Path.GetFileName(path);
                if (path == n || file == n || Path.GetFileNameWithoutExtension(file) == n || Path.ChangeExtension(path, null) == n) return path;
            }
            return null;
        }

        public bool Contains(string name) { Check(); return Find(name) != null; }

        public string[] GetAllAssetNames() { Check(); return entries.Keys.ToArray(); }

        public Object LoadAsset(string name)
        {
            Check();
            string path = Find(name);
            if (path == null) return null;
            Object asset;
            if (loaded.TryGetValue(path, out asset)) return asset;
            string ext = Path.GetExtension(path);
            byte[] data = entries[path];
            if (images.Contains(ext)) asset = Texture2D.FromPng(data);
            else if (models.Contains(ext))
            {
                bool was = Player.BuildingAsset;
                Player.BuildingAsset = true;
                try { asset = ViewReader.Read(Encoding.UTF8.GetString(data).TrimStart('\uFEFF').Split('\n').Select(l => l.TrimEnd('\r')).ToArray(), name + " in " + this.name); }
                finally { Player.BuildingAsset = was; }
            }
            else asset = new TextAsset(data);
            asset.name = Path.GetFileNameWithoutExtension(original[path]);
            loaded[path] = asset;
            return asset;
        }

        /// <summary>Frees the bundle (it then compares equal to null); with true, its loaded assets too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object asset in loaded.Values) DestroyImmediate(asset);
            loaded.Clear();
            destroyed = true;
        }
    }

    public static class Caching
    {
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

        static string Folder { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }

        /// <summary>The cache file of a url's version.</summary>
        internal static string FileFor(string url, int version)
        {
            string key = url.Contains("://") ? url.Substring(url.IndexOf("://") + 3) : url;
            key = key.TrimStart('/');
            using (SHA1 sha = SHA1.Create())
            {
                string dir = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(key)).Take(16).Select(b => b.ToString("x2")));
                return Path.Combine(Folder, dir, version.ToString());
            }
        }

        /// <summary>Stores a downloaded bundle, replacing the url's other versions.</summary>
        internal static void Store(string file, byte[] data)
        {
            string dir = Path.GetDirectoryName(file);
            if (Directory.Exists(dir))
                foreach (string old in Directory.GetFiles(dir)) if (!old.EndsWith(".part")) File.Delete(old);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(file + ".part", data);
            File.Move(file + ".part", file, true);
        }

        public static bool IsVersionCached(string url, int version) { return File.Exists(FileFor(url, version)); }

        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }
}
