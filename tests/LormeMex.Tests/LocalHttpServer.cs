using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace LormeMex.Tests
{
    /// <summary>
    /// Serves one byte array on 127.0.0.1 at any path, answering HEAD with its length and a
    /// "bytes=N-" range with 206 and the rest of the bytes.
    /// </summary>
    public sealed class LocalHttpServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly byte[] content;

        public string BaseUrl { get; }

        public LocalHttpServer(byte[] content)
        {
            this.content = content;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                int from = 0;
                string range = context.Request.Headers["Range"];
                if (range != null && range.StartsWith("bytes="))
                {
                    from = int.Parse(range.Substring(6).TrimEnd('-'));
                    context.Response.StatusCode = 206;
                }
                context.Response.ContentLength64 = content.Length - from;
                if (context.Request.HttpMethod != "HEAD")
                {
                    context.Response.OutputStream.Write(content, from, content.Length - from);
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
