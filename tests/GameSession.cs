// Test driver: a server stand-in and a player process on 127.0.0.1, driven by typed commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

/// <summary>
/// Runs a server process and a player process, both started with dotnet, and lets tests drive the
/// player by typed commands; the constructor starts the server, reads its URL, then starts the
/// player and waits for "ready", and Dispose stops the player before the server.
/// </summary>
public sealed class GameSession : IDisposable
{
    /// <summary>
    /// lines holds the player's stdout and stderr in arrival order, and a null entry marks the end
    /// of its output; serverLines is filled by a background reader thread.
    /// </summary>
    readonly List<string> lines = new List<string>(), serverLines = new List<string>();
    readonly Process server;
    Process player;
    public readonly string DataDir, Url;
    readonly bool ownDir;

    readonly string playerArgs;

    /// <param name="serverArgs">extra server arguments, e.g. "--set withdraw_stage=3"</param>
    /// <param name="playerArgs">extra player arguments, e.g. "--debug" (logs and exceptions printed)</param>
    public GameSession(string dataDir = null, string serverArgs = "", string playerArgs = "")
    {
        this.playerArgs = playerArgs;
        ownDir = dataDir == null;
        // Without a dataDir a fresh temp folder is created and ownDir makes Dispose delete it; a
        // given folder is kept.
        DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "gs-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataDir);
        server = Start("GameServer.dll", "--port 0 " + serverArgs, null);
        string l;
        // Server lines before "listening on " are discarded; if its output ends first, l is null
        // and the constructor throws.
        while ((l = server.StandardOutput.ReadLine()) != null && !l.StartsWith("listening on ")) { }
        if (l == null) throw new Exception("server did not start");
        Url = l.Substring("listening on ".Length).Trim();
        // Keeps reading the server's stdout so its lines stay available through ServerOutput.
        new Thread(() => { for (string s; (s = server.StandardOutput.ReadLine()) != null;) lock (serverLines) serverLines.Add(s); }) { IsBackground = true }.Start();
        StartPlayer();
    }

    /// <summary>Ends the player and starts it again on the same server and data folder.</summary>
    public void RestartPlayer()
    {
        Stop(player);
        // After clearing, line indices used by Send and WaitFor start at zero for the new player.
        lock (lines) lines.Clear();
        StartPlayer();
    }

    void StartPlayer()
    {
        player = Start("Player.dll", $"--server {Url} --data \"{DataDir}\" {playerArgs}", Add);
        // Blocks up to 60 seconds for the player's "ready" line, throwing if the player's output
        // ends or time runs out.
        WaitFor("ready", 0, 60);
    }

    /// <summary>Sends a command and waits for its "> done" line; returns the lines it printed.</summary>
    public string Send(string command, int timeoutSeconds = 60)
    {
        int from;
        // from is taken before the command is written, so only lines printed after it are
        // returned.
        lock (lines) from = lines.Count;
        player.StandardInput.WriteLine(command);
        player.StandardInput.Flush();
        // For example, Send(" load 3 ") waits for the exact line "> done load 3"; the returned
        // text stops just before that line.
        int end = WaitFor("> done " + command.Trim(), from, timeoutSeconds);
        lock (lines) return string.Join("\n", lines.GetRange(from, end - from));
    }

    /// <summary>All lines printed so far.</summary>
    public string Output { get { lock (lines) return string.Join("\n", lines); } }

    /// <summary>The server's lines so far ("[server] route -> code").</summary>
    public string ServerOutput { get { lock (serverLines) return string.Join("\n", serverLines); } }

    public bool HasExited(int waitMs) => player.WaitForExit(waitMs);

    int WaitFor(string line, int from, int timeoutSeconds)
    {
        var until = DateTime.UtcNow.AddSeconds(timeoutSeconds);
        lock (lines)
            while (true)
            {
                for (int i = from; i < lines.Count; i++)
                    if (lines[i] == line) return i;
                // A null entry means the player's stdout has ended, so the awaited line can no
                // longer arrive.
                if (lines.IndexOf(null, from) >= 0)
                    throw new Exception($"player ended before '{line}':\n{Output}");
                var left = until - DateTime.UtcNow;
                if (left <= TimeSpan.Zero) throw new TimeoutException($"no '{line}':\n{Output}");
                // Monitor.Wait releases the lock until Add pulses or the remaining time passes,
                // then the scan repeats from from.
                Monitor.Wait(lines, left);
            }
    }

    void Add(string l)
    {
        lock (lines) { lines.Add(l); Monitor.PulseAll(lines); }
    }

    static Process Start(string dll, string args, Action<string> onLine)
    {
        var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, dll)}\" {args}")
        { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = onLine != null, WorkingDirectory = Root() };
        // Children do not inherit these variables from the test runner's environment.
        foreach (var v in new[] { "GAME_SERVER_URL", "GAME_DATA_DIR", "GAME_DEBUG" }) psi.Environment.Remove(v);
        var p = Process.Start(psi);
        if (onLine != null)
        {
            p.OutputDataReceived += (s, e) => onLine(e.Data); // null at the end of output
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) onLine("[stderr] " + e.Data); };
            p.BeginOutputReadLine();
            p.BeginErrorReadLine();
        }
        return p;
    }

    static void Stop(Process p, bool ask = true)
    {
        if (p == null) return;
        // The player is first sent "quit" and given up to 3 seconds; the server is stopped with
        // ask false and skips this.
        try { if (ask && !p.HasExited) { p.StandardInput.WriteLine("quit"); p.WaitForExit(3000); } } catch { }
        // Kill(true) ends the whole process tree; errors from a process that is already gone are
        // ignored.
        try { if (!p.HasExited) p.Kill(true); p.WaitForExit(); } catch { }
        p.Dispose();
    }

    // The checkout (src/Resources, src/Bundles are found from the working directory), wherever the build went.
    static string Root([CallerFilePath] string f = "")
    {
        // Two folders up from this source file; used only if it contains src, else the working
        // directory.
        string r = Path.GetDirectoryName(Path.GetDirectoryName(f));
        return Directory.Exists(Path.Combine(r ?? "", "src")) ? r : Directory.GetCurrentDirectory();
    }

    public void Dispose()
    {
        Stop(player);
        Stop(server, false);
        if (ownDir) try { Directory.Delete(DataDir, true); } catch { }
    }
}
