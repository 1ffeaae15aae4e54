// The start (stands in for the Unity player's host part): settings, the shell registration, the scene
// OneScene, the real-time frame loop, and typed commands on standard input turned into input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the game scene headless at about 60 frames a second and drives it from typed commands. Main
/// reads the server URL, data folder and debug flag from environment variables, then from
/// arguments, hands them to the shell and engine settings, registers the scene and loads it. A
/// background thread queues standard-input lines. Between frames the loop runs one command at a
/// time as an iterator; each yield lets one frame pass, so a command such as drag spreads over many
/// frames. Every message goes out through Say and is flushed at once.
/// </summary>
public static class Program
{
    /// <summary>
    /// Target frame length; after each step the loop sleeps for whatever is left of it.
    /// </summary>
    const double FrameTime = 1.0 / 60.0;
    /// <summary>
    /// One clock for both frame pacing and the wait command.
    /// </summary>
    static readonly Stopwatch Clock = Stopwatch.StartNew();
    /// <summary>
    /// Set by the quit command or by end of input; the loop checks it before taking a command and
    /// again before stepping a frame.
    /// </summary>
    static bool stop;

    public static int Main(string[] args)
    {
        string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
        string data = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
        bool debug = Environment.GetEnvironmentVariable("GAME_DEBUG") == "1";
        // An unknown argument, or a flag with no value after it, prints usage and exits with code
        // 2; for example a trailing "--server" fails the i + 1 check and falls to the else branch.
        for (int i = 0; i < args.Length; i++)
        {
            string a = args[i];
            if (a == "--server" && i + 1 < args.Length) server = args[++i];
            else if (a == "--data" && i + 1 < args.Length) data = args[++i];
            else if (a == "--debug") debug = true;
            else
            {
                Console.Error.WriteLine("usage: Player [--server URL] [--data DIR] [--debug]");
                return 2;
            }
        }
        if (string.IsNullOrEmpty(server)) server = "http://127.0.0.1:8360/";
        if (!server.EndsWith("/")) server += "/";
        if (string.IsNullOrEmpty(data)) data = Path.Combine(Directory.GetCurrentDirectory(), "playerdata");
        // The folder is made absolute, then created if it is missing, before it becomes
        // persistentDataPath.
        data = Path.GetFullPath(data);
        Directory.CreateDirectory(data);

        Shell.UnityBridge.ServerUrl = server;
        Application.persistentDataPath = data;
        Debug.isDebugBuild = debug;
        Debug.unityLogger.logEnabled = debug; // GameMain.Awake sets it the same way from isDebugBuild

        EngineHost.RegisterJavaClass("com.meltadex.game.pjds.UnityBridge", typeof(Shell.UnityBridge));
        OneScene.Register();
        SceneManager.LoadScene("OneScene");

        // Hands lines from the reader thread to the main loop; a null item marks end of input.
        var lines = new BlockingCollection<string>();
        // A background thread, so a reader still blocked on input does not keep the process alive
        // after Main returns.
        var reader = new Thread(() =>
        {
            string l;
            while ((l = Console.In.ReadLine()) != null) lines.Add(l);
            lines.Add(null); // end of input ends the player
        }) { IsBackground = true };
        reader.Start();

        // Taken before the two warm-up frames, so the first loop frame's delta includes their
        // time, within the 0.25 s cap.
        double last = Clock.Elapsed.TotalSeconds;
        Frame((float)FrameTime);
        Frame((float)FrameTime); // LoadScene builds at the end of the first frame; its Start runs in the next
        Say("ready");

        // The command that is running, kept across frames until its iterator ends; currentLine is
        // kept for the done message.
        IEnumerator<bool> current = null;
        string currentLine = null;
        while (true)
        {
            // Run commands between frames; a command yields once per frame it needs.
            while (!stop)
            {
                // A new line is taken only when no command is in progress, so commands run one at
                // a time in input order.
                if (current == null)
                {
                    // Non-blocking: with no pending input the loop goes on to step a frame.
                    if (!lines.TryTake(out currentLine)) break;
                    if (currentLine == null) { stop = true; break; }
                    currentLine = currentLine.Trim();
                    // Blank lines are skipped without a done message.
                    if (currentLine.Length == 0) continue;
                    current = Run(currentLine);
                }
                bool more;
                // An exception thrown by a command is printed and ends only that command.
                try { more = current.MoveNext(); }
                catch (Exception e) { Say("error: " + e.Message); more = false; }
                // True means the command wants a frame, so the loop leaves to step one and resumes
                // the same iterator next time round; a command that never yields, such as show,
                // finishes at once and the next line is taken in the same pass.
                if (more) break;
                current = null;
                Say("> done " + currentLine);
            }
            if (stop) break;
            if (EngineHost.QuitRequested) { Say("[quit] Application.Quit"); break; }

            double start = Clock.Elapsed.TotalSeconds;
            // Real elapsed time capped at 0.25 s, so a long stall advances the game by a quarter
            // second at most.
            Frame((float)Math.Min(start - last, 0.25));
            last = start;
            // For example, a step that took 5 ms leaves about 11.7 ms of sleep; a step longer than
            // a frame gives no sleep.
            double rest = FrameTime - (Clock.Elapsed.TotalSeconds - start);
            if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
        }
        Console.Out.Flush();
        return 0;
    }

    static void Frame(float dt)
    {
        // A failing step is printed with its stack trace and the loop keeps running.
        try { EngineHost.Step(dt); }
        catch (Exception e) { Say("error in frame: " + e); }
    }

    static void Say(string s)
    {
        // Flushed on every line so a reader on a pipe sees each message immediately.
        Console.Out.WriteLine(s);
        Console.Out.Flush();
    }

    // One command; each `yield return true` lets one frame run.
    static IEnumerator<bool> Run(string line)
    {
        // The line is trimmed and not empty, so w[0] exists; arg is the rest of the line, keeping
        // inner spaces for paths and names.
        string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
        string arg = line.Substring(w[0].Length).Trim();
        switch (w[0])
        {
            case "click":
            {
                GameObject go = FindPath(arg);
                if (go == null) { Say("no such object: " + arg); yield break; }
                if (!go.activeInHierarchy) { Say("not active: " + arg); yield break; }
                // The click is given to that object directly at its screen position, not found by
                // a raycast.
                Vector3 p = ScreenPos(go);
                var ev = new PointerEventData(EventSystem.current) { position = new Vector2(p.x, p.y) };
                ExecuteEvents.Execute(go, ev, ExecuteEvents.pointerClickHandler);
                // One frame passes before done, so the click's effects are in place.
                yield return true;
                break;
            }
            case "drag":
            {
                float[] v = new float[4];
                // Exactly four numbers, parsed with the invariant culture so "1.5" works under any
                // locale.
                if (w.Length != 5 || !TryNum(w[1], out v[0]) || !TryNum(w[2], out v[1]) || !TryNum(w[3], out v[2]) || !TryNum(w[4], out v[3]))
                { Say("usage: drag <x1> <y1> <x2> <y2>"); yield break; }
                Vector3 a = new Vector3(v[0], v[1], 0), b = new Vector3(v[2], v[3], 0);
                // Press at the start point for one frame, then ten equal steps to the end; from
                // (0,0) to (100,200), step 3 is at (30,60).
                EngineHost.SetMouse(a, true);
                yield return true;
                for (int i = 1; i <= 10; i++)
                {
                    float t = i / 10f;
                    EngineHost.SetMouse(new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, 0), true);
                    yield return true;
                }
                // The button is released at the end point and two more frames pass before the
                // command counts as done.
                EngineHost.SetMouse(b, false);
                yield return true;
                yield return true;
                break;
            }
            case "back":
                EngineHost.PressKey(KeyCode.Escape);
                yield return true;
                break;
            case "wait":
            {
                if (w.Length != 2 || !TryNum(w[1], out float s)) { Say("usage: wait <seconds>"); yield break; }
                // Real time, not game time; do-while gives at least one frame even for zero or
                // negative seconds.
                double end = Clock.Elapsed.TotalSeconds + s;
                do yield return true; while (Clock.Elapsed.TotalSeconds < end);
                break;
            }
            case "show":
                // With no path, each active root is printed with its subtree.
                if (arg.Length == 0)
                {
                    foreach (GameObject root in Roots())
                        if (root.activeInHierarchy) Show(root.transform, 0);
                }
                else
                {
                    GameObject go = FindPath(arg);
                    if (go == null) Say("no such object: " + arg);
                    else if (!go.activeInHierarchy) Say("not active: " + arg);
                    else Show(go.transform, 0);
                }
                break;
            case "quit":
                // The main loop sees this after the command ends, so "> done quit" is still
                // printed before the player stops.
                stop = true;
                break;
            default:
                Say("unknown command: " + w[0] + " (click <path> | drag <x1> <y1> <x2> <y2> | back | wait <seconds> | show [path] | quit)");
                break;
        }
    }

    static bool TryNum(string s, out float f) =>
        float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f);

    // "/"-joined names: the root by GameObject.Find, the rest by Transform.Find (which sees inactive children).
    static GameObject FindPath(string path)
    {
        // Empty segments are dropped, so "/Canvas//x/" means Canvas/x; GameObject.Find only finds
        // active objects, so the root must be active.
        string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return null;
        GameObject root = GameObject.Find(parts[0]);
        if (root == null) return null;
        Transform t = root.transform;
        for (int i = 1; i < parts.Length && t != null; i++)
        {
            // "name#N": the Nth (from 0) child of that name, for rows that share a name (e.g. list clones).
            int k = parts[i].LastIndexOf('#');
            // k > 0 needs a name before '#'; if the suffix is not an integer, the whole segment,
            // '#' included, is looked up as a plain name.
            if (k > 0 && int.TryParse(parts[i].Substring(k + 1), out int n))
            {
                Transform hit = null;
                // n counts down over same-named children: "item#2" picks the third child called
                // item; with fewer matches hit stays null and the lookup fails.
                foreach (Transform c in t) if (c.name == parts[i].Substring(0, k) && n-- == 0) { hit = c; break; }
                t = hit;
            }
            else t = t.Find(parts[i]);
        }
        return t == null ? null : t.gameObject;
    }

    static Vector3 ScreenPos(GameObject go)
    {
        // With no main camera every position reads as zero.
        Camera cam = Camera.main;
        return cam == null ? Vector3.zero : cam.WorldToScreenPoint(go.transform.position);
    }

    static void Show(Transform t, int depth)
    {
        GameObject go = t.gameObject;
        var sb = new StringBuilder(new string(' ', depth * 2));
        // Parts are printed with their rounded screen position, the same pixels ScreenPos gives
        // for clicks.
        if (go.tag == "part")
        {
            Vector3 p = ScreenPos(go);
            sb.Append("part ").Append(go.name).Append(" @ ")
              .Append(Mathf.RoundToInt(p.x)).Append(',').Append(Mathf.RoundToInt(p.y));
        }
        else sb.Append(go.name);
        Text text = go.GetComponent<Text>();
        if (text != null)
            sb.Append(" \"").Append((text.text ?? "").Replace("\r", "").Replace("\n", "\\n")).Append('"');
        Button button = go.GetComponent<Button>();
        if (button != null) sb.Append(button.interactable ? " [button]" : " [button, off]");
        Say(sb.ToString());
        for (int i = 0; i < t.childCount; i++)
        {
            Transform c = t.GetChild(i);
            // A child inactive on its own is skipped with its whole subtree; roots are filtered by
            // the caller.
            if (c.gameObject.activeSelf) Show(c, depth + 1);
        }
    }

    static IEnumerable<GameObject> Roots() => SceneManager.GetActiveScene().GetRootGameObjects();
}
