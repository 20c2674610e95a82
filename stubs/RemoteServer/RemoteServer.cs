// Stand-in for the launcher's update server (not the server itself): a static file host on
// 127.0.0.1, on a port chosen at start, serving one folder. It answers GET with Content-Length,
// a "Range: bytes=N-" or "bytes=N-M" request with 206 and Content-Range, and 404 for a missing
// file.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public sealed class RemoteServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();

    private readonly string folder;

    /// <summary>
    /// The server's base address, ending with a slash.
    /// </summary>
    public readonly string Url;

    public RemoteServer(string folder)
    {
        this.folder = Path.GetFullPath(folder);
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }

            try
            {
                Answer(context);
            }
            catch (Exception)
            {
                // The client went away mid-answer.
            }
            finally
            {
                context.Response.Close();
            }
        }
    }

    private void Answer(HttpListenerContext context)
    {
        string path = Path.GetFullPath(Path.Combine(folder, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'))));
        if (!path.StartsWith(folder, StringComparison.Ordinal) || !File.Exists(path))
        {
            context.Response.StatusCode = 404;
            return;
        }

        byte[] content = File.ReadAllBytes(path);
        long start = 0;
        long end = content.Length - 1;
        string range = context.Request.Headers["Range"];
        if (range != null && range.StartsWith("bytes=", StringComparison.Ordinal))
        {
            string[] bounds = range.Substring(6).Split('-');
            long from = long.Parse(bounds[0]);
            if (from < content.Length)
            {
                start = from;
                if (bounds[1].Length > 0)
                {
                    end = Math.Min(end, long.Parse(bounds[1]));
                }

                context.Response.StatusCode = 206;
                context.Response.Headers["Content-Range"] = "bytes " + start + "-" + end + "/" + content.Length;
            }
        }

        context.Response.ContentLength64 = end - start + 1;
        context.Response.OutputStream.Write(content, (int)start, (int)(end - start + 1));
    }

    public void Dispose()
    {
        listener.Close();
    }
}
