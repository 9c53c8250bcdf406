// Replacement for the content server (catalogue and asset bundle updates) that VersionInfo and
// SelectModel talk to (Config url.update, url.xml, and the bundle paths it hands out). It runs on
// 127.0.0.1 at the callers' port and serves this repo's content:
//   bundles: each folder of Assets/Bundles zipped (the AssetBundle form), named after the folder;
//   produce.xml: the catalogue, whose <model name=".." version="N"/> elements (the ones
//   VersionManger stamps) give each bundle's version, read on every request and sent as "V1.x.y"
//   (N = 10x + y, the form VersionInfo turns back into N).
// POST .../update (fields uid, w_client, name: '-'-joined bundle names, ver: '-'-joined versions the
// client holds, empty at first): JSON {id, msg, data: {path: [...], ver: [...]}} in the order of
// name; paths without "http://", with the bundle file as the sixth '/'-segment. id 1 when the
// client holds none, 2 when any version differs from the client's, 3 when all are the same, 0 when
// a named bundle is not held.
// POST .../xml: produce.xml (UTF-8, no byte order mark). GET of a bundle path: the bundle's zip.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;

namespace Stubs
{
    public sealed class ContentServer : LocalServer
    {
        readonly Dictionary<string, byte[]> bundles = new Dictionary<string, byte[]>();
        readonly string produce;

        /// <summary>Zips every folder under bundleFolder; produceXml is read on each request.</summary>
        public ContentServer(int port, string bundleFolder, string produceXml) : base(port)
        {
            produce = produceXml;
            foreach (string dir in Directory.GetDirectories(bundleFolder)) bundles[Path.GetFileName(dir)] = Pack(dir);
        }

        /// <summary>A folder as a zip, the same bytes for the same files (sorted, fixed times).</summary>
        public static byte[] Pack(string folder)
        {
            var stream = new MemoryStream();
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    ZipArchiveEntry entry = zip.CreateEntry(Path.GetRelativePath(folder, file).Replace('\\', '/'));
                    entry.LastWriteTime = new DateTimeOffset(2017, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    using (Stream s = entry.Open()) s.Write(File.ReadAllBytes(file));
                }
            return stream.ToArray();
        }

        /// <summary>Writes the bundles as the player ships them (StreamingAssets/name.unity3d), where they differ.</summary>
        public void WriteBundles(string folder)
        {
            foreach (KeyValuePair<string, byte[]> b in bundles)
            {
                string file = Path.Combine(folder, b.Key + ".unity3d");
                if (!File.Exists(file) || !File.ReadAllBytes(file).SequenceEqual(b.Value)) File.WriteAllBytes(file, b.Value);
            }
        }

        /// <summary>The bundle versions that produce.xml names.</summary>
        public Dictionary<string, int> Versions()
        {
            var doc = new XmlDocument();
            doc.Load(produce);
            var versions = new Dictionary<string, int>();
            foreach (XmlElement model in doc.SelectNodes("data/model")) versions[model.GetAttribute("name")] = int.Parse(model.GetAttribute("version"));
            return versions;
        }

        /// <summary>"V1.x.y" for N = 10x + y (VersionInfo reads it back as N).</summary>
        public static string VersionText(int n) { return "V1." + n / 10 + "." + n % 10; }

        /// <summary>The answer to a version request: names and the client's versions, '-'-joined.</summary>
        public string Update(string names, string clientVersions)
        {
            Dictionary<string, int> versions = Versions();
            string[] wanted = names.Split('-');
            List<string> known = wanted.Where(n => bundles.ContainsKey(n) && versions.ContainsKey(n)).ToList();
            List<string> current = known.Select(n => VersionText(versions[n])).ToList();
            int id = known.Count < wanted.Length ? 0 : clientVersions == "" ? 1 : clientVersions == string.Join("-", current) ? 3 : 2;
            string[] messages = { "服务器暂时没有该工厂的模型信息", "请下载资源", "有新的资源", "资源已是最新" };
            string paths = string.Join(",", known.Select(n => "\"127.0.0.1:" + Port + "/content/bundles/standalone/" + n + "/" + n + ".unity3d\""));
            string vers = string.Join(",", current.Select(v => "\"" + v + "\""));
            return "{\"id\":\"" + id + "\",\"msg\":\"" + messages[id] + "\",\"data\":{\"path\":[" + paths + "],\"ver\":[" + vers + "]}}";
        }

        protected override void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream)) body = reader.ReadToEnd();
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = pair.Split('=', 2);
                form[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
            }
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            string name = Path.GetFileNameWithoutExtension(path);
            byte[] reply = null;
            bool post = context.Request.HttpMethod == "POST";
            if (post && path.EndsWith("/update"))
            {
                string names, ver;
                form.TryGetValue("name", out names);
                form.TryGetValue("ver", out ver);
                reply = Encoding.UTF8.GetBytes(Update(names ?? "", ver ?? ""));
            }
            else if (post && path.EndsWith("/xml")) reply = Encoding.UTF8.GetBytes(File.ReadAllText(produce).TrimStart('\uFEFF'));
            else if (!post && path.EndsWith(".unity3d") && bundles.ContainsKey(name)) reply = bundles[name];
            Send(context.Response, reply);
        }
    }
}
