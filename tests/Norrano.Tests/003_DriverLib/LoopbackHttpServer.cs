using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Norrano.Tests.DriverLib
{
    /// <summary>
    /// A small HTTP server on 127.0.0.1 for the tests: it serves the files it is given by path
    /// (HEAD and GET), answers 404 for any other path, and also accepts absolute request URIs, so a
    /// test can use it as the proxy (WebRequest.DefaultWebProxy) for the addresses the code names.
    /// </summary>
    public sealed class LoopbackHttpServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Dictionary<string, byte[]> files;
        private readonly Thread thread;

        public LoopbackHttpServer(Dictionary<string, byte[]> filesByPath)
        {
            files = new Dictionary<string, byte[]>(filesByPath, StringComparer.OrdinalIgnoreCase);
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                using (client)
                {
                    try { Answer(client.GetStream()); }
                    catch (IOException) { }
                }
            }
        }

        private void Answer(NetworkStream stream)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine())) { }
            string path = request.Length > 1 ? request[1] : "/";
            Uri absolute;
            if (Uri.TryCreate(path, UriKind.Absolute, out absolute))
            {
                path = absolute.AbsolutePath;
            }
            byte[] body;
            string head = files.TryGetValue(path, out body)
                ? "HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\n"
                : "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\n";
            byte[] headBytes = Encoding.ASCII.GetBytes(head + "Connection: close\r\n\r\n");
            stream.Write(headBytes, 0, headBytes.Length);
            if (body != null && request[0] == "GET")
            {
                stream.Write(body, 0, body.Length);
            }
            stream.Flush();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
