// Stand-in for UnityEngine's rendering types: Mesh, MeshFilter, Renderer (MeshRenderer,
// LineRenderer), Material, Shader, Texture, Texture2D, WebCamTexture, Light, Canvas, Font, Animator,
// GL and GUILayout. They hold what they are given and compute what the scripts read (mesh and
// renderer bounds, normals, image sizes); nothing is drawn, so GL and GUILayout do nothing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Mesh : Object
    {
        // Arrays are replaced, never changed in place, so the copy Instantiate makes may share them.
        internal Vector3[] verts = new Vector3[0];
        internal int[] tris = new int[0];
        Vector2[] uvs = new Vector2[0];
        Vector3[] norms = new Vector3[0];
        Bounds box;

        public Bounds bounds { get { return box; } set { box = value; } }

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set
            {
                if (tris.Any(i => i >= value.Length))
                {
                    Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                    return;
                }
                verts = (Vector3[])value.Clone();
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get { return (int[])tris.Clone(); }
            set
            {
                if (value.Length % 3 != 0 || value.Any(i => i < 0 || i >= verts.Length))
                {
                    Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + value.Length + ", VertexCount: " + verts.Length);
                    return;
                }
                tris = (int[])value.Clone();
                RecalculateBounds();
            }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])uvs.Clone(); }
            set { if (SizeFits(value.Length, "uv")) uvs = (Vector2[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])norms.Clone(); }
            set { if (SizeFits(value.Length, "normals")) norms = (Vector3[])value.Clone(); }
        }

        bool SizeFits(int length, string channel)
        {
            if (length == 0 || length == verts.Length) return true;
            Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        public void RecalculateBounds() { box = Enclose(verts); }

        /// <summary>Each vertex normal is the normalised sum of the normals of the triangles using it.</summary>
        public void RecalculateNormals()
        {
            var sum = new Vector3[verts.Length];
            for (int t = 0; t + 2 < tris.Length; t += 3)
            {
                Vector3 a = verts[tris[t]], b = verts[tris[t + 1]], c = verts[tris[t + 2]];
                Vector3 face = Vector3.Cross(b - a, c - a).normalized;
                for (int k = 0; k < 3; k++) sum[tris[t + k]] += face;
            }
            norms = sum.Select(n => n.normalized).ToArray();
        }

        public void Clear()
        {
            verts = new Vector3[0];
            tris = new int[0];
            uvs = new Vector2[0];
            norms = new Vector3[0];
            box = new Bounds(Vector3.zero, Vector3.zero);
        }

        /// <summary>A box of the given size centred on the origin: 8 corners, 12 triangles facing out.</summary>
        internal static Mesh Box(Vector3 size)
        {
            var v = new Vector3[8];
            for (int i = 0; i < 8; i++)
                v[i] = new Vector3(((i & 1) - 0.5f) * size.x, (((i >> 1) & 1) - 0.5f) * size.y, (((i >> 2) & 1) - 0.5f) * size.z);
            var mesh = new Mesh();
            mesh.vertices = v;
            mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
            mesh.RecalculateNormals();
            return mesh;
        }

        /// <summary>The smallest axis-aligned box around the points (zero at the origin when there are none).</summary>
        internal static Bounds Enclose(IEnumerable<Vector3> points)
        {
            bool first = true;
            var b = new Bounds(Vector3.zero, Vector3.zero);
            foreach (Vector3 p in points)
            {
                if (first) b = new Bounds(p, Vector3.zero);
                else b.SetMinMax(Vector3.Min(b.min, p), Vector3.Max(b.max, p));
                first = false;
            }
            return b;
        }

        /// <summary>World-space box around a local box under a transform.</summary>
        internal static Bounds ToWorld(Transform t, Bounds local)
        {
            Vector3 lo = local.min, hi = local.max;
            var corners = new List<Vector3>();
            for (int i = 0; i < 8; i++)
                corners.Add(t.TransformPoint(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
            return Enclose(corners);
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        [NonSerialized] bool own;

        public Mesh sharedMesh { get { return shared; } set { shared = value; own = false; } }

        /// <summary>This filter's own mesh: a copy of the shared one, made the first time.</summary>
        public Mesh mesh
        {
            get
            {
                if (shared == null) shared = new Mesh();
                else if (!own)
                {
                    Mesh copy = (Mesh)shared.CopySelf();
                    copy.name = shared.name + " Instance";
                    shared = copy;
                }
                own = true;
                return shared;
            }
            set { shared = value; own = true; }
        }
    }

    public class Renderer : Component
    {
        bool isEnabled = true;
        Material[] mats = new Material[0];
        [NonSerialized] List<Material> instances = new List<Material>();

        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; } = Rendering.ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { SetFirst(value); } }
        public Material[] sharedMaterials
        {
            get { return (Material[])mats.Clone(); }
            set { mats = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>This renderer's own copy of its first material, made the first time it is asked for.</summary>
        public Material material
        {
            get
            {
                if (mats.Length == 0) return null;
                mats[0] = Own(mats[0]);
                return mats[0];
            }
            set { SetFirst(value); }
        }
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < mats.Length; i++) mats[i] = Own(mats[i]);
                return (Material[])mats.Clone();
            }
            set { sharedMaterials = value; }
        }

        void SetFirst(Material m)
        {
            if (mats.Length == 0) mats = new Material[1];
            mats[0] = m;
        }
        Material Own(Material m)
        {
            if (m == null || instances.Contains(m)) return m;
            var copy = new Material(m);
            copy.name = m.name + " (Instance)";
            instances.Add(copy);
            return copy;
        }

        /// <summary>World-space box around the MeshFilter's mesh.</summary>
        public virtual Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null) return new Bounds(transform.position, Vector3.zero);
                return Mesh.ToWorld(transform, filter.sharedMesh.bounds);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] points = { Vector3.zero, Vector3.forward };
        float widthStart = 1f, widthEnd = 1f;

        public bool useWorldSpace { get; set; } = true;
        public Vector3 GetPosition(int index) { return points[index]; }

        public void SetVertexCount(int count) { Array.Resize(ref points, Math.Max(count, 0)); }
        public void SetPositions(Vector3[] positions)
        {
            for (int i = 0; i < points.Length && i < positions.Length; i++) points[i] = positions[i];
        }
        public void SetWidth(float start, float end)
        {
            widthStart = start;
            widthEnd = end;
        }

        /// <summary>Box around the line's points, widened by half the line's width.</summary>
        public override Bounds bounds
        {
            get
            {
                Bounds b = Mesh.Enclose(points.Select(p => useWorldSpace ? p : transform.TransformPoint(p)));
                b.extents += Vector3.one * (Math.Max(widthStart, widthEnd) * 0.5f);
                return b;
            }
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        /// <summary>Nothing is drawn here, so every shader counts as supported.</summary>
        public bool isSupported { get { return true; } }

        /// <summary>Shaders are not here: any name gives the one shader object of that name.</summary>
        public static Shader Find(string name)
        {
            Shader s;
            // Unity's Shader.Find gives null for a name it cannot find. Here an unknown or
            // misspelt name still gets a shader, so code that checks the result for null finds
            // one.
            if (!known.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                known[name] = s;
            }
            return s;
        }
    }

    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            if (shader == null) throw new ArgumentNullException("shader");
            this.shader = shader;
            // A new material here has only _Color set, to white. Unity's new material gets every
            // property its shader declares, with that shader's defaults.
            colors["_Color"] = Color.white;
        }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            CopyProperties(source);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public Vector2 mainTextureScale
        {
            get { Vector2 s; return scales.TryGetValue("_MainTex", out s) ? s : new Vector2(1f, 1f); }
            set { scales["_MainTex"] = value; }
        }

        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : new Color(0f, 0f, 0f, 0f); }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float f; return floats.TryGetValue(propertyName, out f) ? f : 0f; }
        public void SetTexture(string propertyName, Texture value) { textures[propertyName] = value; }
        public Texture GetTexture(string propertyName) { Texture t; return textures.TryGetValue(propertyName, out t) ? t : null; }

        /// <summary>Nothing is drawn: the pass is always ready.</summary>
        public bool SetPass(int pass) { return true; }

        void CopyProperties(Material source)
        {
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        internal override Object CopySelf()
        {
            var copy = (Material)base.CopySelf();
            copy.CopyProperties(this);
            return copy;
        }

        /// <summary>Reads a material file: lines "shader=Name" and "color=r,g,b,a"; '#' starts a comment.</summary>
        internal static Material FromFile(string path)
        {
            var m = new Material(Shader.Find("Standard"));
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                int eq = line.IndexOf('=');
                string key = eq < 0 ? line : line.Substring(0, eq).Trim();
                string value = eq < 0 ? "" : line.Substring(eq + 1).Trim();
                if (key == "shader") m.shader = Shader.Find(value);
                else if (key == "color")
                {
                    float[] n = value.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                    m.color = new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
                }
                else throw new InvalidDataException(path + ": unknown line '" + line + "'");
            }
            return m;
        }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Texture : Object
    {
        internal int w, h;
        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    /// <summary>A texture of a size; nothing is drawn, so its pixels are blank and not kept.</summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The mipmap argument is ignored and no mip levels are made, where Unity creates them when
        /// the argument is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = width;
            h = height;
            this.format = format;
        }

        public TextureFormat format { get; private set; }
        /// <summary>
        /// Apply does nothing here, as no pixels are kept to upload; Unity copies the texture's
        /// pixels to the graphics card at this call.
        /// </summary>
        public void Apply() { }
        /// <summary>A real PNG file of the texture's size; its pixels are blank, as nothing is drawn.</summary>
        public byte[] EncodeToPNG()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(new byte[w * h * 4], w, h, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }
        /// <summary>Nothing is drawn on the screen, so the pixels read stay blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        internal static Texture2D FromPng(byte[] data)
        {
            int[] size = ImageSize(data) ?? new[] { 1, 1 };
            return new Texture2D(size[0], size[1]);
        }

        static int Big16(byte[] d, int i) { return (d[i] << 8) | d[i + 1]; }

        static int[] ImageSize(byte[] d)
        {
            if (d == null) return null;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return new[] { (Big16(d, 16) << 16) | Big16(d, 18), (Big16(d, 20) << 16) | Big16(d, 22) };
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                // Walk the JPEG segments to a start-of-frame marker (C0-CF but C4, C8, CC).
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    int marker = d[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                        return new[] { Big16(d, i + 7), Big16(d, i + 5) };
                    i += 2 + Big16(d, i + 2);
                }
                return null;
            }
            if (d.Length >= 18 && d[1] <= 1 && new[] { 1, 2, 3, 9, 10, 11 }.Contains(d[2]))
                return new[] { d[12] | (d[13] << 8), d[14] | (d[15] << 8) };
            return null;
        }
    }

    public struct WebCamDevice
    {
        public string name { get; }
    }

    /// <summary>No camera device is here: the device list is empty, and Play finds no device to start, as Unity does then.</summary>
    public class WebCamTexture : Texture
    {
        public WebCamTexture(int requestedWidth, int requestedHeight, int requestedFPS)
        {
            this.requestedWidth = requestedWidth;
            this.requestedHeight = requestedHeight;
            this.requestedFPS = requestedFPS;
        }
        public static WebCamDevice[] devices { get { return new WebCamDevice[0]; } }
        public int requestedWidth { get; set; }
        public int requestedHeight { get; set; }
        public float requestedFPS { get; set; }
        public bool isPlaying { get; private set; }
        public void Play()
        {
            if (devices.Length == 0) Debug.LogError("Cannot start the web camera: no device found");
            else isPlaying = true;
        }
        public void Stop() { isPlaying = false; }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }

    /// <summary>Holds its settings; nothing is lit.</summary>
    public class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public float intensity { get; set; } = 1f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowStrength { get; set; } = 1f;
        public float shadowNormalBias { get; set; } = 0.4f;
        public int cullingMask { get; set; } = -1;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }

    public class Animator : Behaviour { }

    /// <summary>Immediate-mode drawing; nothing is drawn here, so every call does nothing.</summary>
    public static class GL
    {
        public const int LINES = 1;
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    /// <summary>Nothing is drawn: labels are not shown.</summary>
    public static class GUILayout
    {
        public static void Label(string text) { }
    }
}

namespace UnityEngine.UI
{
    // The namespace of Unity's UI library: three scripts import it and call nothing in it.
    static class UILibrary { }
}
