// Replacement for the app's content and backend server: serves a data folder by URL path and records the form fields that requests carry, on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// One request with a body that the server received: its URL path and form fields.
/// </summary>
public class FormRecord
{
    public string Path;
    public Dictionary<string, string> Fields = new Dictionary<string, string>();
}

public class ContentServer : IDisposable
{
    private readonly string _dataDir;
    private readonly List<FormRecord> _forms = new List<FormRecord>();
    private HttpListener _listener;

    /// <summary>
    /// When true, every request is answered with 502 Bad Gateway.
    /// </summary>
    public bool Answer502 { get; set; }

    public string BaseUrl { get; private set; }

    /// <summary>
    /// A snapshot of the forms received so far, in arrival order.
    /// </summary>
    public IReadOnlyList<FormRecord> Forms
    {
        get
        {
            lock (_forms)
            {
                return _forms.ToArray();
            }
        }
    }

    public ContentServer(string dataDir)
    {
        _dataDir = System.IO.Path.GetFullPath(dataDir);
    }

    public void Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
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
            {
                Reply(response, 502, "text/plain", Encoding.UTF8.GetBytes("Bad Gateway"));
                return;
            }
            if (request.HasEntityBody)
                RecordForm(request, path);
            if (request.HttpMethod == "GET")
                ServeFile(response, path);
            else
                Reply(response, 200, "application/json", Encoding.UTF8.GetBytes("{\"status\":\"ok\"}"));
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

    private void RecordForm(HttpListenerRequest request, string path)
    {
        string body;
        using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        FormRecord form = new FormRecord { Path = path };
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            form.Fields[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }

        StringBuilder line = new StringBuilder("[Server] " + request.HttpMethod + " " + path);
        foreach (KeyValuePair<string, string> field in form.Fields)
            line.Append(' ').Append(field.Key).Append('=').Append(field.Value.Replace("\r", "\\r").Replace("\n", "\\n"));
        lock (_forms)
        {
            _forms.Add(form);
            Console.WriteLine(line.ToString());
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
