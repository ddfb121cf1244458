using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// Serves the game's text files (beta version, hall of fame) from this machine, and points the
/// WWW stand-in at it through UNITY_WWW_BASE, so no run calls the address the code names.
/// </summary>
public sealed class FileServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, string> files = new Dictionary<string, string>();

    public FileServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string baseUrl = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        Environment.SetEnvironmentVariable("UNITY_WWW_BASE", baseUrl);
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            string name = ctx.Request.Url.AbsolutePath.Substring(ctx.Request.Url.AbsolutePath.LastIndexOf('/') + 1);
            string text;
            lock (files) files.TryGetValue(name, out text);
            ctx.Response.StatusCode = text == null ? 404 : 200;
            byte[] body = Encoding.UTF8.GetBytes(text ?? "not found");
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }

    /// <summary>Serves text under that file name from now on.</summary>
    public void Serve(string name, string text)
    {
        lock (files) files[name] = text;
    }

    public void Dispose()
    {
        listener.Stop();
        Environment.SetEnvironmentVariable("UNITY_WWW_BASE", null);
    }
}
