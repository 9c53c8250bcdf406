// Stand-in for the account server (sign-in and licence service) that RegisterSceneController posts
// to (Config url.user, url.verify, url.resend). It runs on 127.0.0.1 at the caller's port and
// ALWAYS refuses: every reply is a UTF-8 byte order mark then JSON with id, msg, tel, uid, endtime
// as RegisterSceneController.Communication reads them, id being a refusal:
//   path ending in "verify": id 6 (wrong code); "resend": id 0 (no such account); any other: id 2
//   (wrong account or password). endtime is a past date, so no saved licence time is ever valid.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Stubs
{
    public sealed class AccountServer
    {
        public const string ExpiredEndTime = "2017-03-12";
        readonly HttpListener listener = new HttpListener();
        Thread loop;

        public int Port { get; private set; }
        /// <summary>Base address, e.g. "http://127.0.0.1:8081/".</summary>
        public string Address { get { return "http://127.0.0.1:" + Port + "/"; } }

        public AccountServer(int port)
        {
            Port = port;
            listener.Prefixes.Add(Address);
        }

        public void Start()
        {
            listener.Start();
            loop = new Thread(Serve) { IsBackground = true, Name = "AccountServer" };
            loop.Start();
        }

        public void Stop()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                try { Answer(context); }
                catch (Exception e) { Console.WriteLine("AccountServer: " + e.Message); }
            }
        }

        /// <summary>The refusal for a request path.</summary>
        public static string Reply(string path)
        {
            string p = path.TrimEnd('/').ToLowerInvariant();
            if (p.EndsWith("verify")) return Json("6", "验证码错误");
            if (p.EndsWith("resend")) return Json("0", "账号不存在，验证码未发送");
            return Json("2", "账号或密码错误");
        }

        static string Json(string id, string msg)
        {
            return "{\"id\":\"" + id + "\",\"msg\":\"" + msg + "\",\"tel\":\"\",\"uid\":\"\",\"endtime\":\"" + ExpiredEndTime + "\"}";
        }

        static void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            using (var reader = new StreamReader(context.Request.InputStream)) reader.ReadToEnd();
            if (context.Request.HttpMethod != "POST")
            {
                response.StatusCode = 405;
                response.Close();
                return;
            }
            byte[] body = new UTF8Encoding(true).GetPreamble();
            byte[] json = Encoding.UTF8.GetBytes(Reply(context.Request.Url.AbsolutePath));
            byte[] all = new byte[body.Length + json.Length];
            body.CopyTo(all, 0);
            json.CopyTo(all, body.Length);
            response.ContentType = "text/html; charset=utf-8";
            response.ContentLength64 = all.Length;
            response.OutputStream.Write(all, 0, all.Length);
            response.Close();
        }
    }
}
