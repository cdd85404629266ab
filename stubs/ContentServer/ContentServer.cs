// Replacement for the app's content and backend server: serves a data folder by URL path and records POSTed form fields, on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

/// <summary>
/// One POST the server received: its URL path and form fields.
/// </summary>
public class PostRecord
{
    public string Path;
    public Dictionary<string, string> Fields = new Dictionary<string, string>();
}

public class ContentServer : IDisposable
{
    private readonly string _dataDir;
    private readonly List<PostRecord> _posts = new List<PostRecord>();
    private HttpListener _listener;

    /// <summary>
    /// When true, every request is answered with 502 Bad Gateway.
    /// </summary>
    public bool Answer502 { get; set; }

    /// <summary>
    /// Optional file that gets one JSON line per POST.
    /// </summary>
    public string PostLogPath { get; set; }

    public int Port { get; private set; }

    public string BaseUrl
    {
        get { return "http://127.0.0.1:" + Port; }
    }

    /// <summary>
    /// A snapshot of the POSTs received so far, in arrival order.
    /// </summary>
    public IReadOnlyList<PostRecord> Posts
    {
        get
        {
            lock (_posts)
            {
                return _posts.ToArray();
            }
        }
    }

    public ContentServer(string dataDir, int port = 0)
    {
        _dataDir = System.IO.Path.GetFullPath(dataDir);
        Port = port;
    }

    public void Start()
    {
        if (Port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        _listener = new HttpListener();
        _listener.Prefixes.Add(BaseUrl + "/");
        _listener.Start();
        Task.Run(AcceptLoop);
    }

    public void Stop()
    {
        if (_listener == null)
            return;
        _listener.Close();
        _listener = null;
    }

    public void Dispose()
    {
        Stop();
    }

    private async Task AcceptLoop()
    {
        HttpListener listener = _listener;
        while (listener != null && listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return; // stopped
            }
            _ = Task.Run(() => Handle(context));
        }
    }

    private void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        HttpListenerResponse response = context.Response;
        try
        {
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath);
            if (Answer502)
                Reply(response, 502, "text/plain", Encoding.UTF8.GetBytes("Bad Gateway"));
            else if (request.HttpMethod == "GET")
                ServeFile(response, path);
            else if (request.HttpMethod == "POST")
                RecordPost(request, response, path);
            else
                Reply(response, 405, "text/plain", Encoding.UTF8.GetBytes("Method Not Allowed"));
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("[Server] " + e.Message);
            try
            {
                response.Abort();
            }
            catch (Exception)
            {
            }
        }
    }

    private void ServeFile(HttpListenerResponse response, string path)
    {
        string file = System.IO.Path.GetFullPath(System.IO.Path.Combine(_dataDir, path.TrimStart('/')));
        if (!file.StartsWith(_dataDir + System.IO.Path.DirectorySeparatorChar) || !File.Exists(file))
        {
            Reply(response, 404, "text/plain", Encoding.UTF8.GetBytes("Not Found"));
            return;
        }
        string type = file.EndsWith(".json") ? "application/json" : file.EndsWith(".jpg") ? "image/jpeg" : "application/octet-stream";
        Reply(response, 200, type, File.ReadAllBytes(file));
    }

    private void RecordPost(HttpListenerRequest request, HttpListenerResponse response, string path)
    {
        string body;
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        PostRecord post = new PostRecord { Path = path };
        string type = request.ContentType ?? "";
        if (type.StartsWith("multipart/form-data"))
            ParseMultipart(body, type, post.Fields);
        else
            ParseUrlEncoded(body, post.Fields);

        StringBuilder line = new StringBuilder("[Server] POST " + path);
        foreach (KeyValuePair<string, string> field in post.Fields)
            line.Append(' ').Append(field.Key).Append('=').Append(field.Value.Replace("\r", "\\r").Replace("\n", "\\n"));
        lock (_posts)
        {
            _posts.Add(post);
            if (!string.IsNullOrEmpty(PostLogPath))
                File.AppendAllText(PostLogPath, JsonSerializer.Serialize(new { path = path, fields = post.Fields }) + "\n");
            Console.WriteLine(line.ToString());
        }
        Reply(response, 200, "application/json", Encoding.UTF8.GetBytes("{\"status\":\"ok\"}"));
    }

    private static void ParseUrlEncoded(string body, Dictionary<string, string> fields)
    {
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            fields[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
    }

    private static void ParseMultipart(string body, string contentType, Dictionary<string, string> fields)
    {
        int at = contentType.IndexOf("boundary=");
        if (at < 0)
            return;
        string boundary = contentType.Substring(at + 9).Split(';')[0].Trim().Trim('"');
        foreach (string part in body.Split("--" + boundary))
        {
            int headerEnd = part.IndexOf("\r\n\r\n");
            if (headerEnd < 0)
                continue;
            string headers = part.Substring(0, headerEnd);
            int nameAt = headers.IndexOf(" name=");
            if (nameAt < 0)
                continue;
            string name = headers.Substring(nameAt + 6).Split(';', '\r', '\n')[0].Trim().Trim('"');
            string value = part.Substring(headerEnd + 4);
            if (value.EndsWith("\r\n"))
                value = value.Substring(0, value.Length - 2);
            fields[name] = value;
        }
    }

    private static void Reply(HttpListenerResponse response, int status, string contentType, byte[] body)
    {
        response.StatusCode = status;
        response.ContentType = contentType;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body, 0, body.Length);
        response.Close();
    }
}
