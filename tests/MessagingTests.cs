// The rules the game's messaging rests on, through ConnectManager and SentManager as the program joins them to
// the shell stand-in, in this process, against a server stand-in process on 127.0.0.1. Also the in-process driver.
using System;
using System.Collections.Generic;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The engine stand-in in this process (the scene OneScene, or a bare ConnectManager), the shell registered,
/// a server stand-in process; Out holds what this process printed (toasts, ads), ServerLog the server's route lines.</summary>
public sealed class Live : IDisposable
{
    readonly Process server;
    /// <summary>
    /// Filled by the reader thread and read by test code, so every access locks it.
    /// </summary>
    readonly List<string> serverLines = new List<string>();
    readonly StringWriter output = new StringWriter();
    readonly TextWriter oldOut = Console.Out;
    /// <summary>
    /// Data is a fresh folder under the temp path for each Live. It serves as the game's persistent
    /// data path and is deleted on Dispose.
    /// </summary>
    public readonly string Url, Data = Path.Combine(Path.GetTempPath(), "live-" + Guid.NewGuid().ToString("N"));

    public Live(bool scene)
    {
        // --port 0 leaves the choice of port to the operating system, which is why the URL is read
        // back from the server's output. GameServer.dll must sit next to the test assembly.
        var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "GameServer.dll")}\" --port 0")
        { RedirectStandardOutput = true, WorkingDirectory = Path.GetDirectoryName(Here()) + "/.." };
        server = Process.Start(psi);
        // This line is read before the reader thread starts, so the first line comes here and not
        // into serverLines; the text after "listening on " is the URL.
        Url = server.StandardOutput.ReadLine().Substring("listening on ".Length).Trim();
        // A background thread keeps draining the redirected output so the server never stalls on a
        // full pipe. The thread ends when the pipe closes after Kill.
        new Thread(() => { string l; while ((l = server.StandardOutput.ReadLine()) != null) lock (serverLines) serverLines.Add(l); }) { IsBackground = true }.Start();
        // Output is captured through a synchronized writer so that writes from any thread are
        // serialised.
        Console.SetOut(TextWriter.Synchronized(output));
        // Engine state from an earlier test is dropped before this test's settings go in.
        EngineHost.Reset();
        Directory.CreateDirectory(Data);
        Application.persistentDataPath = Data;
        Debug.isDebugBuild = true;
        Debug.unityLogger.logEnabled = true;
        EngineHost.RegisterJavaClass("com.meltadex.game.pjds.UnityBridge", typeof(Shell.UnityBridge));
        Shell.UnityBridge.Reset();
        Shell.UnityBridge.ServerUrl = Url;
        // eventDictionary is static, so this drops the pending handlers of an earlier test.
        ConnectManager.eventDictionary.Clear();
        DataManager.Clear(); // as GameMain.ReloadGame does before the scene is built again
        // With the scene: load OneScene, wait for the protection screen's OK button and press it,
        // then wait until the model has parts and the server has logged task/list. If that takes
        // more than 15 s, the test fails with the captured output. Run(1) lets the remaining
        // startup replies settle.
        if (scene)
        {
            OneScene.Register();
            SceneManager.LoadScene("OneScene");
            Until(() => GameObject.Find("Canvas/ProtectionGuidelinesUI/panel/okButton") != null);
            Click("Canvas/ProtectionGuidelinesUI/panel/okButton");
            Assert.True(Until(() => Model() != null && Model().transform.childCount > 0 && ServerLog.Contains("task/list")), Out);
            Run(1);
        }
        else
        {
            // Without the scene, only a ConnectManager object is built, with SentManager added and
            // initialised before ConnectManager.
            var go = new GameObject("ConnectManager");
            go.AddComponent<SentManager>().Init();
            go.AddComponent<ConnectManager>().Init();
            Run(0.1f);
        }
    }

    static string Here([System.Runtime.CompilerServices.CallerFilePath] string f = "") => f;
    public static GameObject Model() => GameObject.FindGameObjectWithTag("Model");
    public string Out => output.ToString();
    public string ServerLog { get { lock (serverLines) return string.Join("\n", serverLines); } }
    /// <summary>
    /// Counts server lines that begin "[server] &lt;route&gt; -&gt;"; the " -&gt;" keeps
    /// "user/item" from counting "user/item/add" lines.
    /// </summary>
    public int Count(string route) { lock (serverLines) return serverLines.Count(l => l.StartsWith("[server] " + route + " ->")); }

    /// <summary>Runs frames (1/60 s each, near real time so replies can arrive) until cond holds or the time is up.</summary>
    public bool Until(Func<bool> cond, float seconds = 15)
    {
        // Each pass steps the engine one frame and then sleeps 2 ms. The limit is in wall-clock
        // seconds, and cond is checked once more after the deadline so that a late success still
        // counts.
        for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(2))
        {
            EngineHost.Step(1 / 60f);
            if (cond()) return true;
        }
        return cond();
    }

    /// <summary>
    /// The condition never holds, so this always runs for the full time.
    /// </summary>
    public void Run(float seconds) => Until(() => false, seconds);

    public static void Click(string path)
    {
        GameObject go = GameObject.Find(path);
        Assert.NotNull(go);
        // The click goes through ExecuteEvents to the object's pointer-click handlers, as a tap
        // would.
        ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// Console output is restored first. The server kill and the folder delete are wrapped in try
    /// blocks because the process may already have exited or its files may still be held.
    /// </summary>
    public void Dispose()
    {
        Console.SetOut(oldOut);
        EngineHost.Reset();
        Shell.UnityBridge.Reset();
        Application.persistentDataPath = null; // back to the default
        try { server.Kill(); server.WaitForExit(); } catch { }
        server.Dispose();
        try { Directory.Delete(Data, true); } catch { }
    }
}

[Collection("game")]
public class MessagingTests
{
    // A request registered as the game's ConnectManager methods register theirs, sent through SentManager.
    static string Request(string route, Action<string> ok, Action<string> fail, string type = null)
    {
        // Builds a request whose handler field is a fresh key, and registers success and fail
        // callbacks under that key. With a type, the request also gets pos "p_"+type and is sent
        // through ADVideo instead of PostRequest, and route is not used. The key is returned so a
        // test can replay a reply.
        string key = Constant.GetEventKay();
        var js = new JSONObject();
        js.AddField("handler", key);
        if (type != null) { js.AddField("pos", "p_" + type); js.AddField("type", type); }
        // The JSON is passed to the listener only for typed requests.
        ConnectManager.Handlers.AddStaticListener(key, s => ok(s), s => fail(s), type != null ? js : null);
        if (type != null) SentManager.GetInstance().ADVideo(js);
        else SentManager.GetInstance().PostRequest(route, js);
        return key;
    }

    [Fact]
    public void RepliesReachTheCallbackOfTheirHandlerOnlyOnce()
    {
        using var live = new Live(false);
        var got = new List<string>();
        Request("user/visit", s => got.Add("visit " + s), s => got.Add("fail"));
        string key = Request("client/version", s => got.Add("version " + s), s => got.Add("fail"));
        // Waiting for an empty eventDictionary as well shows that both handlers were removed once
        // their replies arrived.
        Assert.True(live.Until(() => got.Count == 2 && ConnectManager.eventDictionary.Count == 0));
        Assert.Contains(got, g => g.StartsWith("visit ") && g.Contains("\"visits\":1"));
        Assert.Contains(got, g => g.StartsWith("version ") && g.Contains("\"version_name\":\"1.2\""));
        // the same reply again (and one with an unknown handler) reaches no callback
        GameObject.Find("ConnectManager").SendMessage("OnMessageReceive", "{\"handler\":\"" + key + "\",\"data\":{\"code\":0}}");
        GameObject.Find("ConnectManager").SendMessage("OnMessageReceive", "{\"handler\":\"nobody\",\"data\":{\"code\":0}}");
        live.Run(0.3f);
        // Still two entries after 0.3 s: neither the replay nor the unknown handler reached a
        // callback.
        Assert.Equal(2, got.Count);
    }

    [Fact]
    public void AdAdsetShareAndSpecialRepliesWaitForConditionUpdate()
    {
        using var live = new Live(true);
        string[] types = { "ad", "adset", "share", "special" };
        var ran = new List<string>();
        // Port 9 on the loopback address serves as an address with no server behind it.
        Shell.UnityBridge.ServerUrl = "http://127.0.0.1:9/"; // condition/update cannot reach the server
        foreach (string t in types) Request(null, s => ran.Add(t), s => ran.Add("fail " + t), t);
        // Split gives one more piece than there are matches, so a length of 5 means four failure
        // toasts, one per request.
        Assert.True(live.Until(() => live.Out.Split("[toast] fail Condition Update").Length == 5));
        live.Run(0.5f);
        // A failed condition/update runs neither callback, not even the fail one, or ran would
        // hold "fail" entries.
        Assert.Empty(ran);
        Shell.UnityBridge.ServerUrl = live.Url;
        foreach (string t in types) Request(null, s => ran.Add(t), s => ran.Add("fail " + t), t);
        Assert.True(live.Until(() => ran.Count == 4));
        // Compared sorted, as the replies may arrive in any order.
        Assert.Equal(types.OrderBy(s => s), ran.OrderBy(s => s));
        // Four, not eight: the first round's condition/update calls never reached the server.
        Assert.Equal(4, live.Count("condition/update"));
    }

    [Fact]
    public void AVideoClosedEarlyPaysNoReward()
    {
        using var live = new Live(true);
        // With AdComplete false, the shell's videos end early.
        Shell.UnityBridge.AdComplete = false;
        ConnectManager.GetInstance().TaskVideo("task_watch_ad");
        ConnectManager.GetInstance().PromptVideo();
        // Both videos sent condition/update and printed "closed early"; two occurrences split the
        // output into three pieces.
        Assert.True(live.Until(() => live.Count("condition/update") == 2 && live.Out.Split("closed early").Length == 3));
        // Two more seconds leave room for any late reward request before checking that none was
        // sent.
        live.Run(2);
        Assert.Equal(0, live.Count("rewardad") + live.Count("user/item/add"));
        Shell.UnityBridge.AdComplete = true;
        ConnectManager.GetInstance().PromptVideo();
        // Only the completed hint video leads to a single user/item/add, which the server answers
        // with 0.
        Assert.True(live.Until(() => live.Count("user/item/add") == 1));
        Assert.Contains("[server] user/item/add -> 0", live.ServerLog);
    }

    [Fact]
    public void AnUnreachableServerToastsAndHandsTheReplyToTheFailCallback()
    {
        using var live = new Live(false);
        Shell.UnityBridge.ServerUrl = "http://127.0.0.1:9/";
        string ok = null, fail = null;
        string key = Request("user/visit", s => ok = s, s => fail = s);
        Assert.True(live.Until(() => fail != null));
        Assert.Null(ok);
        var reply = new JSONObject(fail);
        // The fail callback gets a reply built with the request's own handler key and an error
        // text.
        Assert.Equal(key, reply["handler"].str);
        Assert.False(string.IsNullOrEmpty(reply["error"].str));
        // The same error text is shown as a toast.
        Assert.Contains("[toast] " + reply["error"].str, live.Out);
        // The handler is removed after a failure, just as after a success.
        Assert.Empty(ConnectManager.eventDictionary);
    }
}
