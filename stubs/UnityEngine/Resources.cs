// Stand-in for UnityEngine.Resources, TextAsset and SceneManagement.SceneManager. A view (what Unity
// calls a prefab) is a plain text file Assets/Resources/<path>.prefab, one object a line, indented
// two spaces a level:
//   Name | Component; Component field=value field="a b" | tag=T layer=N active=false pos=x,y,z scale=x,y,z
// A value "@A/B" points at the object A/B below the view's root (or at its component of the
// field's type), "@" at the root; an array takes "a,b,c", a list of NGUI calls "@A#Method,...", a
// mesh "box:x,y,z" (a box of that size centred on the origin), a material its shader's name. Text
// files (.txt .xml .json) load as TextAsset, images (.png) as blank textures of their size, .mat
// files ("shader=Name") as materials.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return data; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static readonly string[] textKinds = { ".txt", ".xml", ".json", ".bytes" };
        internal static void Reset() { loaded.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            // Unity's Resources paths take '/' only; one with '\' finds nothing.
            if (path.Contains('\\')) return null;
            string root = Path.Combine(Application.dataPath, "Resources", path);
            Object asset = null;
            string key = root + "|" + type.Name;
            if (loaded.TryGetValue(key, out asset)) return asset;
            if (File.Exists(root + ".prefab"))
            {
                GameObject go = LoadView(root + ".prefab");
                asset = typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
            }
            else if (File.Exists(root + ".mat")) asset = Material.FromFile(root + ".mat");
            else if (File.Exists(root + ".png")) asset = Texture2D.FromPng(File.ReadAllBytes(root + ".png"));
            else
            {
                string text = textKinds.Select(k => root + k).FirstOrDefault(File.Exists);
                if (text != null) asset = new TextAsset(File.ReadAllBytes(text));
            }
            if (asset != null && !type.IsInstanceOfType(asset)) asset = null;
            if (asset != null)
            {
                asset.name = Path.GetFileName(root);
                loaded[key] = asset;
            }
            return asset;
        }
        /// <summary>
        /// Nothing is freed here, and the operation is already done when it is returned. In Unity
        /// this call unloads the assets nothing references and completes over later frames.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

        /// <summary>Builds a view file into an asset object: not in the scene, woken only when instantiated.</summary>
        public static GameObject LoadView(string file)
        {
            bool was = Player.BuildingAsset;
            Player.BuildingAsset = true;
            try { return ViewReader.Read(File.ReadAllLines(file), file); }
            finally { Player.BuildingAsset = was; }
        }
    }

    /// <summary>Reads the text form of a view (see Resources) into objects.</summary>
    public static class ViewReader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        public static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
                if (t != null) break;
            }
            if (t == null) throw new InvalidDataException("no component type " + name);
            return types[name] = t;
        }

        public static GameObject Read(string[] lines, string source)
        {
            GameObject root = null;
            var stack = new List<GameObject>();
            var links = new List<Action>();
            foreach (string raw in lines)
            {
                if (raw.Trim().Length == 0 || raw.TrimStart().StartsWith("#")) continue;
                int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                string[] parts = raw.Trim().Split('|');
                var go = new GameObject(parts[0].Trim());
                if (depth == 0) root = go;
                else go.transform.SetParent(stack[depth - 1].transform, false);
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
                if (parts.Length > 2) SetObject(go, Tokens(parts[2]));
                if (parts.Length > 1)
                    foreach (string spec in parts[1].Split(';'))
                    {
                        List<string> tokens = Tokens(spec);
                        if (tokens.Count == 0) continue;
                        Type type = FindType(tokens[0]);
                        Component c = go.GetComponent(type) ?? go.AddComponent(type);
                        foreach (string field in tokens.Skip(1))
                        {
                            int eq = field.IndexOf('=');
                            string member = field.Substring(0, eq), value = field.Substring(eq + 1);
                            links.Add(() => SetMember(c, member, value, root));
                        }
                    }
            }
            if (root == null) throw new InvalidDataException("empty view " + source);
            foreach (Action link in links) link();
            return root;
        }

        static List<string> Tokens(string text)
        {
            var tokens = new List<string>();
            var current = new StringBuilder();
            bool quoted = false;
            foreach (char ch in text)
            {
                if (ch == '"') { quoted = !quoted; continue; }
                if (ch == ' ' && !quoted) { if (current.Length > 0) tokens.Add(current.ToString()); current.Clear(); continue; }
                current.Append(ch);
            }
            if (current.Length > 0) tokens.Add(current.ToString());
            return tokens;
        }

        static void SetObject(GameObject go, List<string> props)
        {
            foreach (string p in props)
            {
                int eq = p.IndexOf('=');
                string key = p.Substring(0, eq), value = p.Substring(eq + 1);
                if (key == "tag") go.tag = value;
                else if (key == "layer") go.layer = int.Parse(value);
                else if (key == "active") go.SetActive(bool.Parse(value));
                else if (key == "pos") go.transform.localPosition = (Vector3)Parse(value, typeof(Vector3), null);
                else if (key == "scale") go.transform.localScale = (Vector3)Parse(value, typeof(Vector3), null);
                else if (key == "rot") go.transform.localEulerAngles = (Vector3)Parse(value, typeof(Vector3), null);
            }
        }

        /// <summary>Sets a field or property from its text form (or to the given object when value is null).</summary>
        public static void SetMember(object target, string member, string value, GameObject root, object given = null)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo f = target.GetType().GetField(member, flags);
            if (f != null) { f.SetValue(target, value == null ? given : Parse(value, f.FieldType, root)); return; }
            PropertyInfo p = target.GetType().GetProperty(member, flags);
            if (p == null) throw new InvalidDataException(target.GetType().Name + " has no member " + member);
            p.SetValue(target, value == null ? given : Parse(value, p.PropertyType, root));
        }

        static object Parse(string value, Type type, GameObject root)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (type.IsArray)
            {
                string[] items = value.Split(',');
                Array array = Array.CreateInstance(type.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(Parse(items[i], type.GetElementType(), root), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                // A list of calls (NGUI's EventDelegate): "@Path#Method,..." calls Method on the script at Path.
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (string call in value.Split(','))
                {
                    string[] at = call.Split('#');
                    object item = Activator.CreateInstance(type.GetGenericArguments()[0]);
                    GameObject target = (GameObject)Parse(at[0], typeof(GameObject), root);
                    SetMember(item, "target", null, root, target.GetComponents<MonoBehaviour>().First(mb => Player.FindMethod(mb.GetType(), at[1], 0) != null));
                    SetMember(item, "methodName", at[1], root);
                    list.Add(item);
                }
                return list;
            }
            if (value.StartsWith("@"))
            {
                Transform t = value.Length == 1 ? root.transform : root.transform.Find(value.Substring(1));
                if (t == null) throw new InvalidDataException("no object " + value);
                if (type == typeof(GameObject)) return t.gameObject;
                if (type == typeof(Transform)) return t;
                return t.GetComponent(type);
            }
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(bool)) return bool.Parse(value);
            if (type == typeof(int)) return int.Parse(value, inv);
            if (type == typeof(float)) return float.Parse(value, inv);
            if (type == typeof(Mesh) && value.StartsWith("box:")) return Mesh.Box((Vector3)Parse(value.Substring(4), typeof(Vector3), root));
            if (type == typeof(Material)) return new Material(Shader.Find(value));
            float[] n = value.Split(',').Select(s => float.Parse(s, inv)).ToArray();
            if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n[2]);
            if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
            if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
            throw new InvalidDataException("cannot read " + type.Name + " from " + value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
        static readonly List<AsyncOperation> waiting = new List<AsyncOperation>();

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            var op = new AsyncOperation();
            waiting.Add(op);
            return op;
        }
        /// <summary>Destroys the scene's objects; false when no object of that scene is loaded.</summary>
        public static bool UnloadScene(string sceneName)
        {
            bool loaded = Player.SceneObjects().Any(g => g.sceneName == sceneName);
            Player.ClearScene(g => g.sceneName == sceneName);
            return loaded;
        }

        internal static void LoadPending()
        {
            var loads = pending.ToList();
            var ops = waiting.ToList();
            pending.Clear();
            waiting.Clear();
            foreach (var load in loads)
            {
                if (load.Value == LoadSceneMode.Single) Player.ClearScene(g => true);
                Player.BuildScene(load.Key);
            }
            foreach (AsyncOperation op in ops) op.done = true;
        }
        internal static void Reset() { pending.Clear(); waiting.Clear(); }
    }
}
