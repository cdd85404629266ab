// Host: the Unity player's part for the example and the tests: starts the content server and the scene, steps frames, runs typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public sealed class HostOptions
{
    public string DataPath;     // --data DIR: Application.persistentDataPath (else PERSISTENT_DATA_PATH or ./Data)
    public string ServerData;   // --server-data DIR: the content server's folder (else the sample data beside the program)
    public bool NoServer;       // --no-server: no content server; requests go to a closed local port
    public bool Answer502;      // --502: the server answers every request with 502

    public static HostOptions Parse(string[] args)
    {
        var o = new HostOptions();
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": o.DataPath = args[++i]; break;
                case "--server-data": o.ServerData = args[++i]; break;
                case "--no-server": o.NoServer = true; break;
                case "--502": o.Answer502 = true; break;
                default: throw new ArgumentException("unknown option " + args[i] + "; options: [--data DIR] [--server-data DIR] [--no-server] [--502]");
            }
        }
        return o;
    }
}

public sealed class Host : IDisposable
{
    public const float FrameTime = 1f / 30f;
    public const string Usage = "commands: wait SECONDS | click NAME | toggle NAME | type NAME TEXT | key KEY | tap NAME | swipe NAME DX"
        + " | touch X Y DX DY [X2 Y2 DX2 DY2] | track TARGET STATUS | show | quit";

    public int FrameSleepMs { get; set; }   // real time slept after each frame, so that HTTP answers arrive
    public ContentServer Server { get; private set; }
    public string ServerUrl { get; private set; }
    public bool Ended => quit || Application.QuitRequested;   // after "quit" or Application.Quit()
    bool quit;

    // Starts the content server (unless NoServer), points BestHTTP at it (unless SERVER_BASE_URL is set) and loads the scene.
    public static Host Start(HostOptions options = null)
    {
        options ??= new HostOptions();
        var host = new Host();
        if (options.DataPath != null)
        {
            Directory.CreateDirectory(options.DataPath);
            Application.SetPersistentDataPath(Path.GetFullPath(options.DataPath));
        }
        if (options.NoServer)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            host.ServerUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        else
        {
            host.Server = new ContentServer(options.ServerData ?? Path.Combine(AppContext.BaseDirectory, "data")) { Answer502 = options.Answer502 };
            host.Server.Start();
            host.ServerUrl = host.Server.BaseUrl;
        }
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("SERVER_BASE_URL")))
        {
            HTTPManager.ServerBaseUrl = host.ServerUrl;
        }
        Engine.SceneBuilder = SceneBuilder.Build;
        Engine.LoadScene(SceneBuilder.Build);
        return host;
    }

    public void Dispose()
    {
        Server?.Dispose();
        Server = null;
    }

    public void Frame()
    {
        Engine.Frame(FrameTime);
        if (FrameSleepMs > 0)
        {
            Thread.Sleep(FrameSleepMs);
        }
    }

    // Runs frames for this many seconds of game time (stops early once the app quits).
    public void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Application.QuitRequested; i--)
        {
            Frame();
        }
    }

    // Runs one command line and returns what it prints (empty for wait and quit).
    public string Execute(string line)
    {
        line = line.Trim();
        int space = line.IndexOf(' ');
        string command = space < 0 ? line : line.Substring(0, space), rest = space < 0 ? "" : line.Substring(space + 1).Trim();
        string[] words = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string last = words.LastOrDefault() ?? "", allButLast = string.Join(" ", words.Take(words.Length - 1));
        try
        {
            switch (command)
            {
                case "": return "";
                case "wait": Wait(Number(last)); return "";
                case "click": return Use<Button>(rest, b => { b.onClick.Invoke(); return "clicked " + rest; });
                case "toggle": return Use<Toggle>(rest, t => { t.isOn = !t.isOn; return "toggled " + rest + (t.isOn ? " on" : " off"); });
                case "type": return Use<InputField>(words.FirstOrDefault() ?? "", f => { f.text = rest.Substring(words[0].Length).Trim(); return "typed " + words[0]; });
                case "key": Input.PressKey(Parse<KeyCode>(last)); Frame(); return "pressed " + last;
                case "tap": return Use<Transform>(rest, t => Mouse(t.gameObject, 0f, "tapped " + rest));
                case "swipe": return Use<Transform>(allButLast, t => Mouse(t.gameObject, Number(last), "swiped " + allButLast));
                case "touch": return Touches(words.Select(Number).ToArray());
                case "track": return Track(allButLast, Parse<TrackableBehaviour.Status>(last));
                case "show": return Show();
                case "quit": quit = true; return "";
            }
        }
        catch (UsageError)
        {
            return "bad arguments: " + line + "\n" + Usage;
        }
        catch (Exception e)
        {
            Debug.LogException(e);   // as in Unity, a script's exception is logged and the player goes on
            return command + " failed: " + e.Message;
        }
        return Usage;
    }

    sealed class UsageError : Exception
    {
    }

    static float Number(string s) => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : throw new UsageError();

    static T Parse<T>(string s) where T : struct => Enum.TryParse(s, true, out T value) ? value : throw new UsageError();

    // The live GameObject of this name, preferring the last (topmost drawn) active in the hierarchy;
    // "A/B" is a B below an object whose name contains A.
    public static GameObject Find(string name)
    {
        var parts = name.Split('/');
        GameObject active = null, any = null;
        foreach (var t in Engine.RootObjects().SelectMany(root => root.GetComponentsInChildren<Transform>(true)))
        {
            int i = parts.Length - 1;
            for (var p = t.parent; i > 0 && p != null; p = p.parent)
            {
                i -= p.name.Contains(parts[i - 1]) ? 1 : 0;
            }
            if (t.name == parts[parts.Length - 1] && i == 0)
            {
                any ??= t.gameObject;
                active = t.gameObject.activeInHierarchy ? t.gameObject : active;
            }
        }
        return active ?? any;
    }

    // Runs act on the named object's T if the object is active (and a Selectable interactable); else says why not.
    static string Use<T>(string name, Func<T, string> act) where T : Component
    {
        var go = Find(name);
        T c = go != null ? go.GetComponent<T>() : null;
        return go == null ? "no object " + name : c == null ? name + " has no " + typeof(T).Name
            : !go.activeInHierarchy ? name + " is not active"
            : c is Selectable s && (!s.enabled || !s.interactable) ? name + " is not interactable" : act(c);
    }

    // Mouse at the screen centre: OnMouseDown, a frame, the mouse moved by dx, OnMouseUp, a frame (dx 0: a tap).
    string Mouse(GameObject go, float dx, string done)
    {
        var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        Input.SetMousePosition(centre);
        Input.SetMouseButton(0, true);
        go.SendMessage("OnMouseDown", null);
        Frame();
        Input.SetMousePosition(centre + new Vector3(dx, 0f, 0f));
        if (go != null)
        {
            go.SendMessage("OnMouseUp", null);
        }
        Input.SetMouseButton(0, false);
        Frame();
        return done;
    }

    // One frame with one or two touches moving (X Y DX DY each); one touch also holds the mouse there, with the mouse axes.
    string Touches(float[] n)
    {
        if (n.Length != 4 && n.Length != 8)
        {
            throw new UsageError();
        }
        var touches = new Touch[n.Length / 4];
        for (int i = 0; i < touches.Length; i++)
        {
            touches[i] = new Touch { fingerId = i, position = new Vector2(n[4 * i], n[4 * i + 1]), deltaPosition = new Vector2(n[4 * i + 2], n[4 * i + 3]), phase = TouchPhase.Moved };
        }
        Input.SetTouches(touches);
        bool one = touches.Length == 1;
        Input.SetMousePosition(one ? new Vector3(n[0], n[1], 0f) : Input.mousePosition);
        Input.SetMouseButton(0, one);
        Input.SetAxis("Mouse X", one ? n[2] : 0f);
        Input.SetAxis("Mouse Y", one ? n[3] : 0f);
        Frame();
        Input.SetTouches();
        Input.SetMouseButton(0, false);
        Input.SetAxis("Mouse X", 0f);
        Input.SetAxis("Mouse Y", 0f);
        return "touched " + touches.Length;
    }

    string Track(string name, TrackableBehaviour.Status status)
    {
        var target = TrackableBehaviour.Find(name);
        if (target == null || !target.SetStatus(status))
        {
            return target == null ? "no target " + name : name + " cannot be tracked now (tracker stopped or dataset inactive)";
        }
        Frame();
        return "tracked " + name + " " + status;
    }

    // What a person would see: the device's state, then the active objects that show something, as an indented tree.
    public string Show()
    {
        var camera = CameraDevice.Instance;
        var text = new StringBuilder().Append("camera ").Append(camera.GetCameraDirection()).Append(camera.IsStarted ? "" : " (stopped)")
            .Append(", torch ").Append(camera.TorchOn ? "on" : "off")
            .Append(", reflection ").Append(VuforiaRenderer.Instance.GetVideoBackgroundConfig().reflection);
        var sound = SoundManager.instance;
        if (sound != null)
        {
            text.Append(", music ").Append(F(sound.MusicVolume)).Append(" (").Append(Playing(sound.musicSource)).Append("), sfx ")
                .Append(F(sound.SfxVolume)).Append(", last sounds ").Append(Name(sound.efxSource.LastPlayed)).Append('/').Append(Name(sound.efxSourcehelper.LastPlayed));
        }
        text.Append('\n');
        foreach (var root in Engine.RootObjects())
        {
            Tree(root.transform, 0, text);
        }
        return text.ToString().TrimEnd('\n');
    }

    // Appends the object and its visible descendants; false (nothing appended) if none of them shows anything.
    static bool Tree(Transform t, int depth, StringBuilder text)
    {
        if (!t.gameObject.activeSelf || t.localScale.x == 0f || t.localScale.y == 0f)
        {
            return false;
        }
        int start = text.Length;
        string state = State(t);
        text.Append(' ', depth * 2).Append(t.name).Append(state).Append(Where(t)).Append('\n');
        bool shown = state.Length > 0;
        foreach (Transform child in t)
        {
            shown |= Tree(child, depth + 1, text);
        }
        text.Length = shown ? text.Length : start;
        return shown;
    }

    static string State(Transform t)
    {
        var s = new StringBuilder();
        foreach (var c in t.GetComponents<Component>())
        {
            switch (c)
            {
                case Text label when label.enabled && label.color.a > 0f:
                    s.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"').Append(Alpha(label.color));
                    break;
                case Image image when image.enabled && image.color.a > 0f && (image.sprite != null || c.GetComponent<Button>() == null):
                    s.Append(" image").Append(image.sprite == null ? "" : " " + (image.sprite.name.Length > 0 ? image.sprite.name
                        : image.sprite.texture.width + "x" + image.sprite.texture.height + " picture"));
                    s.Append(image.fillAmount < 1f ? " fill " + F(image.fillAmount) : "").Append(Alpha(image.color));
                    break;
                case Button button when button.enabled:
                    s.Append(button.interactable ? " [button]" : " [button disabled]");
                    break;
                case Toggle toggle when toggle.enabled:
                    s.Append(toggle.isOn ? " [on]" : " [off]");
                    break;
                case InputField field when field.enabled:
                    s.Append(" input \"").Append(field.text).Append('"');
                    break;
                case AudioSource source when source.enabled && source.isPlaying:
                    s.Append(' ').Append(Playing(source));
                    break;
                case Animator animator when animator.enabled && (!string.IsNullOrEmpty(animator.CurrentClip) || animator.FiredTriggers.Count > 0):
                    s.Append(" animation ").Append(animator.CurrentClip ?? "none")
                        .Append(animator.FiredTriggers.Count > 0 ? " (last trigger " + animator.FiredTriggers[^1] + ")" : "");
                    break;
                case Renderer renderer:
                    s.Append(renderer.enabled ? " renderer on" : " renderer off");
                    break;
                case TrackableBehaviour target:
                    s.Append(" target ").Append(target.TrackableName).Append(' ').Append(target.CurrentStatus);
                    break;
            }
        }
        return s.ToString();
    }

    // Scale when not 1; for 3D objects of the AR scene (below a target or the AR camera) world position and local rotation.
    static string Where(Transform t)
    {
        var v = t.localScale;
        string s = v == Vector3.one ? "" : " scale " + (v.x == v.y && v.y == v.z ? F(v.x) : V(v));
        if (!(t is RectTransform) && t.parent != null && (t.GetComponentInParent<TrackableBehaviour>(true) != null || t.GetComponentInParent<VuforiaBehaviour>(true) != null))
        {
            s += " at " + V(t.position) + (t.localRotation != Quaternion.identity ? " rotation " + V(t.localEulerAngles) : "");
        }
        return s;
    }

    static string Playing(AudioSource source) => source.isPlaying ? "playing " + Name(source.clip) + " volume " + F(source.volume) : "silent";

    static string Name(UnityEngine.Object o) => o == null ? "none" : o.name;

    static string Alpha(Color c) => c.a < 1f ? " alpha " + F(c.a) : "";

    static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

    static string V(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
}
