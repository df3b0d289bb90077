// Stand-in for the Unity player: builds the first scene, runs frames, and takes typed lines for the touch screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    const string Usage = "commands: click <path> [function], type <path> <text>, drag <from> <to>, tree, back, swipe <left|right|up|down>, wait <seconds>, quit";
    const double FrameSeconds = 1.0 / 30;
    // Unity's default Time.maximumDeltaTime: a long frame does not make time jump further.
    const float MaxDeltaTime = 0.3333333f;

    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double lastFrame;
    static double waitUntil;

    public static int Main(string[] args)
    {
        ServerSettings.Apply();
        EngineLoop.LoadScene = FirstScene.Load;
        FirstScene.Build();

        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(delegate()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.Add("quit");
        });
        reader.IsBackground = true;
        reader.Start();

        // One typed line is acted on between two frames; "wait" holds the next ones back.
        while (!Application.Quitting)
        {
            string line;
            if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out line))
            {
                if (!Run(line))
                {
                    return 0;
                }
            }
            RunFrame();
            double rest = lastFrame + FrameSeconds - clock.Elapsed.TotalSeconds;
            if (rest > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }
        return 0;
    }

    /// <summary>One frame with the real time elapsed since the last one; a script's exception is printed and play goes on.</summary>
    public static void RunFrame()
    {
        double now = clock.Elapsed.TotalSeconds;
        float dt = Math.Min((float) (now - lastFrame), MaxDeltaTime);
        lastFrame = now;
        try
        {
            EngineLoop.Frame(dt);
        }
        catch (Exception ex)
        {
            Console.WriteLine("exception: " + OneLine(ex.GetType().Name + ": " + ex.Message));
        }
    }

    /// <summary>Acts on one typed line; false on quit.</summary>
    public static bool Run(string line)
    {
        string cmd = line.Trim();
        string rest = string.Empty;
        int space = cmd.IndexOf(' ');
        if (space > 0)
        {
            rest = cmd.Substring(space + 1).Trim();
            cmd = cmd.Substring(0, space);
        }
        switch (cmd)
        {
            case "":
                return true;
            case "quit":
                return false;
            case "tree":
                Console.Write(Tree());
                return true;
            case "back":
                Input.SimulateKeyDown(KeyCode.Escape);
                return true;
            case "wait":
                double seconds;
                if (double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    waitUntil = clock.Elapsed.TotalSeconds + seconds;
                }
                else
                {
                    Console.WriteLine("usage: wait <seconds>");
                }
                return true;
            case "swipe":
                FingerGestures.SwipeDirection direction;
                if (Enum.TryParse(rest, true, out direction) && Enum.IsDefined(typeof(FingerGestures.SwipeDirection), direction))
                {
                    FingerGestures.RaiseFingerSwipe(0, new Vector2(Screen.width / 2f, Screen.height / 2f), direction, 1000f);
                }
                else
                {
                    Console.WriteLine("usage: swipe <left|right|up|down>");
                }
                return true;
            case "click":
                Click(rest);
                return true;
            case "type":
                Type(rest);
                return true;
            case "drag":
                Drag(rest);
                return true;
            default:
                Console.WriteLine("unknown command: " + cmd + "; " + Usage);
                return true;
        }
    }

    /// <summary>
    /// "click a/b": NGUI's OnClick on a/b. "click a/b OnClickOk": what a UIButtonMessage on a/b
    /// did, the function sent with a/b as argument to the nearest object at or above a/b having it.
    /// </summary>
    static void Click(string rest)
    {
        int space = rest.LastIndexOf(' ');
        if (Matches(rest).Count > 0 || space < 0)
        {
            GameObject go = FindLive(rest);
            if (go != null && Touchable(go))
            {
                UICamera.Notify(go, "OnClick", null);
            }
            return;
        }
        string function = rest.Substring(space + 1);
        GameObject button = FindLive(rest.Substring(0, space));
        if (button == null || !Touchable(button))
        {
            return;
        }
        GameObject receiver = ButtonMessages.Receiver(button, function);
        if (receiver == null)
        {
            Console.WriteLine("no script at or above " + PathOf(button) + " has " + function + " (try tree)");
            return;
        }
        receiver.SendMessage(function, ButtonMessages.Argument(receiver, function, button), SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>A touch reaches only an object whose collider, where it has one, is on; else one line says so.</summary>
    static bool Touchable(GameObject go)
    {
        Collider collider = Has<Collider>(go);
        if (collider == null || collider.enabled)
        {
            return true;
        }
        Console.WriteLine(PathOf(go) + ": its collider is off, a touch does not reach it");
        return false;
    }

    /// <summary>
    /// "type a/b/input some text": the path is the longest leading part naming an input field, or
    /// a label: the prefabs' wiring of an input field to the label showing its text is not
    /// written, so a screen that reads the label is typed into there.
    /// </summary>
    static void Type(string rest)
    {
        for (int i = rest.Length; i > 0; i = rest.LastIndexOf(' ', i - 1))
        {
            List<GameObject> found = Matches(rest.Substring(0, i));
            string text = i < rest.Length ? rest.Substring(i + 1) : string.Empty;
            if (found.Count == 1 && Has<UIInput>(found[0]) != null)
            {
                Has<UIInput>(found[0]).text = text;
                return;
            }
            if (found.Count == 1 && Has<UILabel>(found[0]) != null)
            {
                Has<UILabel>(found[0]).text = text;
                return;
            }
        }
        Console.WriteLine("no input field or label at the start of: " + rest + " (usage: type <path> <text>)");
    }

    /// <summary>
    /// "drag a b": a finger pressed on a, moved up and then onto b, and lifted over b, a frame between
    /// steps: NGUI's OnPress, OnDrag and OnDrop, FingerGestures' finger and drag events, and a, then b,
    /// as what a ray from the finger hits.
    /// </summary>
    static void Drag(string rest)
    {
        for (int i = rest.IndexOf(' '); i > 0; i = rest.IndexOf(' ', i + 1))
        {
            if (!Names(rest.Substring(0, i)) || !Names(rest.Substring(i + 1)))
            {
                continue;
            }
            GameObject from = FindLive(rest.Substring(0, i));
            GameObject to = FindLive(rest.Substring(i + 1));
            if (from == null || to == null)
            {
                return;
            }
            Vector2 start = ScreenPoint(from);
            Vector2 end = ScreenPoint(to);
            Vector2 lifted = start + new Vector2(0f, Screen.height / 4f);
            Input.mousePosition = start;
            // Pressed on a: a ray from the finger hits it (a card picked up in the battle's formation).
            Physics.underFinger = from;
            FingerGestures.RaiseFingerDown(0, start);
            UICamera.Notify(from, "OnPress", true);
            RunFrame();
            Physics.underFinger = null;
            FingerGestures.RaiseFingerDragBegin(0, start, start);
            MoveFinger(from, start, lifted);
            MoveFinger(from, lifted, end);
            Physics.underFinger = to;
            UICamera.Notify(to, "OnDrop", from);
            FingerGestures.RaiseFingerDragEnd(0, end);
            UICamera.Notify(from, "OnPress", false);
            FingerGestures.RaiseFingerUp(0, end, 1f);
            Physics.underFinger = null;
            RunFrame();
            return;
        }
        Console.WriteLine("usage: drag <from> <to> (two objects, try tree)");
    }

    /// <summary>Whether the path (or "path#n") names a live object.</summary>
    static bool Names(string path)
    {
        int hash = path.LastIndexOf('#');
        return Matches(hash > 0 && int.TryParse(path.Substring(hash + 1), out _) ? path.Substring(0, hash) : path).Count > 0;
    }

    static void MoveFinger(GameObject go, Vector2 from, Vector2 to)
    {
        Input.mousePosition = to;
        FingerGestures.RaiseFingerDragMove(0, to, to - from);
        UICamera.Notify(go, "OnDrag", to - from);
        RunFrame();
    }

    /// <summary>Where the main camera shows the object on the screen.</summary>
    static Vector2 ScreenPoint(GameObject go)
    {
        Camera camera = Camera.main;
        return camera != null ? (Vector2) camera.WorldToScreenPoint(go.transform.position) : new Vector2(Screen.width / 2f, Screen.height / 2f);
    }

    /// <summary>The one live object whose path from a root is, or ends with, the given path
    /// ("path#n": the n-th of several, in tree order).</summary>
    static GameObject FindLive(string path)
    {
        int hash = path.LastIndexOf('#');
        if (hash > 0 && int.TryParse(path.Substring(hash + 1), out int nth))
        {
            List<GameObject> all = Matches(path.Substring(0, hash));
            if (nth >= 1 && nth <= all.Count) return all[nth - 1];
        }
        List<GameObject> found = Matches(path);
        if (found.Count == 1)
        {
            return found[0];
        }
        if (found.Count == 0)
        {
            Console.WriteLine("not found: " + path + " (try tree)");
        }
        else
        {
            List<string> paths = found.ConvertAll(PathOf);
            Console.WriteLine("more than one " + path + ": " + string.Join(", ", paths));
        }
        return null;
    }

    static List<GameObject> Matches(string path)
    {
        List<GameObject> all = new List<GameObject>();
        List<GameObject> active = new List<GameObject>();
        path = path.Trim('/');
        if (path.Length > 0)
        {
            foreach (GameObject root in EngineLoop.Roots)
            {
                Collect(root.transform, path, all);
            }
        }
        // Children are walked by hand, not with Find, which would make blank ones on placeholders.
        foreach (GameObject go in all)
        {
            if (go.activeInHierarchy)
            {
                active.Add(go);
            }
        }
        return active.Count > 0 ? active : all;
    }

    static void Collect(Transform t, string path, List<GameObject> found)
    {
        string full = PathOf(t.gameObject);
        if (full == path || full.EndsWith("/" + path))
        {
            found.Add(t.gameObject);
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Collect(t.GetChild(i), path, found);
        }
    }

    static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
        {
            path = t.name + "/" + path;
        }
        return path;
    }

    /// <summary>Each active object, indented by depth, with its label's or input's text and a mark where a click is heard.</summary>
    public static string Tree()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject root in EngineLoop.Roots)
        {
            Print(root.transform, 0, sb);
        }
        return sb.ToString();
    }

    static void Print(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        if (!go.activeSelf)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(go.name);
        UIInput input = Has<UIInput>(go);
        UILabel label = Has<UILabel>(go);
        if (input != null)
        {
            sb.Append("  [input] \"").Append(OneLine(input.text)).Append('"');
        }
        else if (label != null)
        {
            sb.Append("  \"").Append(OneLine(label.text)).Append('"');
        }
        if (Clickable(go))
        {
            sb.Append("  [click]");
        }
        List<string> handlers = ButtonMessages.Handlers(go);
        if (handlers.Count > 0)
        {
            sb.Append("  [send: ").Append(string.Join(" ", handlers)).Append(']');
        }
        sb.Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            Print(t.GetChild(i), depth + 1, sb);
        }
    }

    /// <summary>A click is heard by a listener's onClick or by a script with an OnClick method.</summary>
    static bool Clickable(GameObject go)
    {
        UIEventListener listener = Has<UIEventListener>(go);
        if (listener != null && listener.onClick != null)
        {
            return true;
        }
        foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
        {
            if (!(mb is UIEventListener) && mb.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>The component if the object has it; GetComponent would add one to a placeholder.</summary>
    static T Has<T>(GameObject go) where T : Component
    {
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is T)
            {
                return (T) c;
            }
        }
        return null;
    }

    static string OneLine(string s)
    {
        return s == null ? string.Empty : s.Replace("\r", string.Empty).Replace("\n", "\\n");
    }
}
