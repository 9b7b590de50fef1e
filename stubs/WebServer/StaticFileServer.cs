// Stand-in for the web servers the program downloads from: a static-file HTTP server on 127.0.0.1 for tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace WebServer
{
    /// <summary>
    /// Serves documents by URL path on 127.0.0.1 on a free port: those added with <see cref="Add(string, string)"/>
    /// first, then the files under the root folder. Other paths get 404.
    /// </summary>
    public sealed class StaticFileServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, byte[]> _documents = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly string _rootFolder;

        /// <summary>
        /// Starts the server; <paramref name="rootFolder"/> (may be null) holds the documents as files.
        /// </summary>
        public StaticFileServer(string rootFolder = null)
        {
            _rootFolder = rootFolder;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            Task.Run(Serve);
        }

        /// <summary>
        /// Address of the server, ending in "/".
        /// </summary>
        public string BaseUrl { get; }

        /// <summary>
        /// Path and query of each request received, in order.
        /// </summary>
        public List<string> Requests { get; } = new List<string>();

        /// <summary>
        /// Serves <paramref name="content"/> (UTF-8) at <paramref name="path"/>, e.g. "/pub/list.xml".
        /// </summary>
        public void Add(string path, string content)
        {
            Add(path, Encoding.UTF8.GetBytes(content));
        }

        /// <summary>
        /// Serves <paramref name="content"/> at <paramref name="path"/>.
        /// </summary>
        public void Add(string path, byte[] content)
        {
            lock (_documents)
            {
                _documents["/" + path.TrimStart('/')] = content;
            }
        }

        /// <summary>
        /// Stops the server.
        /// </summary>
        public void Dispose()
        {
            _listener.Close();
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    return;
                }
                lock (Requests)
                {
                    Requests.Add(context.Request.Url.PathAndQuery);
                }
                try
                {
                    byte[] body = Find(Uri.UnescapeDataString(context.Request.Url.AbsolutePath));
                    context.Response.StatusCode = body == null ? 404 : 200;
                    if (body != null)
                    {
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
                catch (HttpListenerException)
                {
                    // The client went away.
                }
            }
        }

        private byte[] Find(string path)
        {
            lock (_documents)
            {
                if (_documents.TryGetValue(path, out byte[] content))
                {
                    return content;
                }
            }
            if (_rootFolder != null)
            {
                string file = Path.Combine(_rootFolder, path.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
                if (File.Exists(file))
                {
                    return File.ReadAllBytes(file);
                }
            }
            return null;
        }
    }
}
