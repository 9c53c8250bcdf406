// Stand-in for the account server (sign-in and licence service) that RegisterSceneController posts
// to (Config url.user, url.verify, url.resend). It runs on 127.0.0.1 at the caller's port and
// ALWAYS refuses: every reply is a UTF-8 byte order mark then JSON with id, msg, tel, uid, endtime
// as RegisterSceneController.Communication reads them, id being a refusal:
//   path ending in "verify": id 6 (wrong code); "resend": id 0 (no such account); any other: id 2
//   (wrong account or password). endtime is a past date, so no saved licence time is ever valid.
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Stubs
{
    public sealed class AccountServer : LocalServer
    {
        public const string ExpiredEndTime = "2017-03-12";

        public AccountServer(int port) : base(port) { }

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

        protected override void Answer(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream)) reader.ReadToEnd();
            if (context.Request.HttpMethod != "POST")
            {
                Send(context.Response, null, 405);
                return;
            }
            context.Response.ContentType = "text/html; charset=utf-8";
            Send(context.Response, new UTF8Encoding(true).GetPreamble().Concat(Encoding.UTF8.GetBytes(Reply(context.Request.Url.AbsolutePath))).ToArray());
        }
    }
}
