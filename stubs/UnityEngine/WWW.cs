// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient (GET, or POST of the form
// as application/x-www-form-urlencoded), `file://` reads from disk, and LoadFromCacheOrDownload with
// the bundle cache of Caching (AssetBundle.cs). A url without a scheme is taken as http, as Unity
// does. The request runs in the background; a coroutine that yields on it, or a script that reads
// a result first, waits for the answer (up to SettleSeconds). With Player.NetworkOn false, http(s)
// requests fail at once as they would offline; cached bundles and files still load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        /// <summary>The url-encoded body, as Unity sends a form without binary fields.</summary>
        public byte[] data
        {
            get
            {
                var body = new StringBuilder();
                foreach (KeyValuePair<string, string> f in fields)
                {
                    if (body.Length > 0) body.Append('&');
                    body.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }
    }

    public class WWW : CustomYieldInstruction
    {
        internal static float SettleSeconds = 20f;
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        readonly string address;
        readonly Task work;
        volatile bool done;
        byte[] data = new byte[0];
        string failure;
        long received, total;
        bool opened;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form, null) { }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, null, version); }

        WWW(string url, WWWForm form, int? version)
        {
            address = url;
            string target = url.Contains("://") ? url : "http://" + url;
            string cached = version.HasValue ? Caching.FileFor(url, version.Value) : null;
            bool remote = !target.StartsWith("file://", StringComparison.OrdinalIgnoreCase);
            if (remote && !Player.NetworkOn && (cached == null || !File.Exists(cached)))
            {
                failure = "Cannot resolve destination host";
                done = true;
                return;
            }
            byte[] body = form == null ? null : form.data;
            work = Task.Run(() => Fetch(target, body, cached));
        }

        void Fetch(string target, byte[] body, string cached)
        {
            try
            {
                if (cached != null && File.Exists(cached)) { data = File.ReadAllBytes(cached); return; }
                byte[] got = target.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? ReadFile(target) : Request(target, body);
                if (got == null) return;
                if (cached != null && failure == null) Caching.Store(cached, got);
                data = got;
            }
            catch (HttpRequestException e)
            {
                SocketException s = e.InnerException as SocketException;
                if (s != null && s.SocketErrorCode == SocketError.ConnectionRefused) failure = "Cannot connect to destination host";
                else if (s != null && s.SocketErrorCode == SocketError.HostNotFound) failure = "Cannot resolve destination host";
                else failure = e.Message;
            }
            catch (TaskCanceledException) { failure = "Request timeout"; }
            catch (Exception e) { failure = e.Message; }
            finally { done = true; }
        }

        byte[] ReadFile(string target)
        {
            string path = target.Substring(7);
            if (!File.Exists(path) && File.Exists(path.TrimStart('/'))) path = path.TrimStart('/');
            if (File.Exists(path)) return File.ReadAllBytes(path);
            failure = "Couldn't open file " + path;
            return null;
        }

        byte[] Request(string target, byte[] body)
        {
            var request = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            using (HttpResponseMessage response = client.Send(request, HttpCompletionOption.ResponseHeadersRead))
            using (Stream stream = response.Content.ReadAsStream())
            {
                total = response.Content.Headers.ContentLength ?? 0;
                var buffer = new MemoryStream();
                var chunk = new byte[65536];
                int n;
                while ((n = stream.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buffer.Write(chunk, 0, n);
                    received += n;
                }
                if ((int)response.StatusCode >= 400) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                return buffer.ToArray();
            }
        }

        internal override void Settle()
        {
            // Unity returns bytes and error at once, with an empty array or null until the
            // download ends; this stub blocks here instead. If the wait runs out, done stays
            // false, so bytes is empty, error null and assetBundle null.
            if (work != null) work.Wait(TimeSpan.FromSeconds(SettleSeconds));
        }

        public override bool keepWaiting { get { return !done; } }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : total > 0 ? (float)received / total : 0f; } }
        public string url { get { return address; } }
        public string error { get { Settle(); return failure; } }
        public byte[] bytes { get { Settle(); return done ? data : new byte[0]; } }
        /// <summary>UTF-8, a byte order mark kept as the first character.</summary>
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public AssetBundle assetBundle
        {
            get
            {
                Settle();
                if (!done || failure != null) return null;
                if (!opened)
                {
                    opened = true;
                    bundle = AssetBundle.Open(data, address);
                }
                return bundle;
            }
        }
    }
}
