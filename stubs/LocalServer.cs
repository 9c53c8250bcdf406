// The HTTP side the two server stand-ins share: a listener on this machine (127.0.0.1) at the
// caller's port, answering each request on a background thread.
using System;
using System.Net;
using System.Threading;

namespace Stubs
{
    public abstract class LocalServer
    {
        readonly HttpListener listener = new HttpListener();

        public int Port { get; private set; }
        /// <summary>Base address, e.g. "http://127.0.0.1:8081/".</summary>
        public string Address { get { return "http://127.0.0.1:" + Port + "/"; } }

        protected LocalServer(int port)
        {
            Port = port;
            listener.Prefixes.Add(Address);
        }

        public void Start()
        {
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = GetType().Name }.Start();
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
                catch (Exception e)
                {
                    Console.WriteLine(GetType().Name + ": " + e.Message);
                    context.Response.StatusCode = 500;
                    context.Response.Close();
                }
            }
        }

        protected abstract void Answer(HttpListenerContext context);

        /// <summary>Sends a body, or the status alone when there is none.</summary>
        protected static void Send(HttpListenerResponse response, byte[] body, int status = 200)
        {
            response.StatusCode = body == null && status == 200 ? 404 : status;
            if (body != null)
            {
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }
    }
}
