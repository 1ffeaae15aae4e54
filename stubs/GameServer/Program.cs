// Stand-in for the game server and its bundle host: a minimal HTTP server on 127.0.0.1 only.
// POST /<route> with a JSON body (the game's params_data) answers {"code":..,"msg":..,"data":..} from Game.
// GET /res/Versions.txt, /res/<folder> (zip of a folder under src/Bundles) and /res/avatar.png serve the bundles.
// Args: --port N (0 = a free port), --bundles DIR (default: src/Bundles found by walking up),
//       --set key=value (overrides a setting of Game, e.g. --set withdraw_stage=3; fail_routes=r1,r2 answers those
//       routes (or res/ paths such as res/Versions.txt) with HTTP 500; token_expired=1 takes every request as not logged in).
// Login: the shell stand-in sends the user's token in the HTTP header "token" (a body field "token" is also read);
// a non-empty token means a logged-in user.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

public static class Program
{
    public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    static string bundles;
    static readonly Dictionary<string, (int version, byte[] zip)> zips = new Dictionary<string, (int, byte[])>();
    static byte[] avatar;

    public static int Main(string[] args)
    {
        int port = 8360;
        var settings = new Dictionary<string, string>();
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--port" && i + 1 < args.Length) port = int.Parse(args[++i]);
            else if (args[i] == "--bundles" && i + 1 < args.Length) bundles = Path.GetFullPath(args[++i]);
            else if (args[i] == "--set" && i + 1 < args.Length && args[i + 1].Contains('='))
            {
                string kv = args[++i];
                settings[kv.Substring(0, kv.IndexOf('='))] = kv.Substring(kv.IndexOf('=') + 1);
            }
            else
            {
                Console.Error.WriteLine("usage: GameServer [--port N] [--bundles DIR] [--set key=value]...");
                return 2;
            }
        }
        bundles ??= FindBundles(Directory.GetCurrentDirectory()) ?? FindBundles(AppContext.BaseDirectory);
        if (bundles == null) Console.Error.WriteLine("warning: src/Bundles not found; use --bundles DIR");
        avatar = MakePng(64, 64, 0xC8);

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        var game = new Game(bundles, "http://127.0.0.1:" + port + "/res/", settings);
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
        Console.Out.Flush();
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client, game));
        }
    }

    static string FindBundles(string dir)
    {
        for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
        {
            string p = Path.Combine(d.FullName, "src", "Bundles");
            if (Directory.Exists(p)) return p;
        }
        return null;
    }

    static void Serve(TcpClient client, Game game)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            try
            {
                // Request line and headers up to the blank line, then Content-Length bytes of body.
                var head = new MemoryStream();
                int b;
                uint last4 = 0;
                while (last4 != 0x0D0A0D0A && (b = stream.ReadByte()) >= 0)
                {
                    head.WriteByte((byte)b);
                    last4 = (last4 << 8) | (uint)b;
                }
                string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split("\r\n");
                string[] first = lines[0].Split(' ');
                if (first.Length < 2) return;
                var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 1; i < lines.Length; i++)
                {
                    int c = lines[i].IndexOf(':');
                    if (c > 0) headers[lines[i].Substring(0, c).Trim()] = lines[i].Substring(c + 1).Trim();
                }
                int length = headers.TryGetValue("Content-Length", out string cl) ? int.Parse(cl) : 0;
                byte[] body = new byte[length];
                for (int read = 0; read < length;)
                {
                    int n = stream.Read(body, read, length - read);
                    if (n <= 0) break;
                    read += n;
                }
                string method = first[0], path = Uri.UnescapeDataString(first[1].Split('?')[0]).TrimStart('/');
                headers.TryGetValue("token", out string token);
                var (status, type, bytes) = Route(method, path, Encoding.UTF8.GetString(body), token, game);
                string header = "HTTP/1.1 " + status + (status == 200 ? " OK" : status == 404 ? " Not Found" : status == 500 ? " Internal Server Error" : " Bad Request") +
                    "\r\nContent-Type: " + type + "\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
                stream.Write(Encoding.ASCII.GetBytes(header));
                if (method != "HEAD") stream.Write(bytes);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[server] " + e.GetType().Name + ": " + e.Message);
            }
        }
    }

    static (int, string, byte[]) Route(string method, string path, string body, string token, Game game)
    {
        if (Array.IndexOf(game.Setting("fail_routes").Split(','), path) >= 0) return (500, "text/plain", Encoding.UTF8.GetBytes("failed: " + path));
        if (path.StartsWith("res/") && (method == "GET" || method == "HEAD"))
        {
            string name = path.Substring(4);
            if (name == "avatar.png") return (200, "image/png", avatar);
            if (name == "Versions.txt") return (200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(Versions()));
            byte[] zip = Zip(name);
            return zip != null ? (200, "application/zip", zip) : (404, "text/plain", Encoding.UTF8.GetBytes("not found: " + name));
        }
        if (method != "POST") return (404, "text/plain", Encoding.UTF8.GetBytes("game server stand-in: POST /<route> or GET /res/<name>"));
        JsonObject p;
        try { p = string.IsNullOrWhiteSpace(body) ? new JsonObject() : JsonNode.Parse(body) as JsonObject; }
        catch (JsonException) { p = null; }
        if (p == null) return (400, "text/plain", Encoding.UTF8.GetBytes("body is not a JSON object"));
        if (string.IsNullOrEmpty(token)) token = p["token"] is JsonValue tv && tv.TryGetValue(out string ts) ? ts : null;
        JsonObject answer = game.Handle(path, p, !string.IsNullOrEmpty(token) && game.Setting("token_expired") != "1");
        Console.WriteLine("[server] " + path + " -> " + answer["code"]);
        Console.Out.Flush();
        return (200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(answer.ToJsonString(Json)));
    }

    // ---- bundles: one zip per folder under src/Bundles, entries flat; version = hash of the folder's files ----
    static string[] Folders()
    {
        if (bundles == null || !Directory.Exists(bundles)) return new string[0];
        var names = new List<string>();
        foreach (string d in Directory.GetDirectories(bundles)) names.Add(Path.GetFileName(d));
        names.Sort(StringComparer.Ordinal);
        return names.ToArray();
    }

    static string[] Files(string folder)
    {
        string[] files = Directory.GetFiles(Path.Combine(bundles, folder));
        Array.Sort(files, StringComparer.Ordinal);
        return files;
    }

    static int Version(string folder)
    {
        using var sha = SHA256.Create();
        var all = new MemoryStream();
        foreach (string f in Files(folder))
        {
            all.Write(Encoding.UTF8.GetBytes(Path.GetFileName(f) + "\0"));
            all.Write(File.ReadAllBytes(f));
        }
        byte[] h = sha.ComputeHash(all.ToArray());
        return BitConverter.ToInt32(h, 0) & 0x7fffffff;
    }

    static string Versions()
    {
        var sb = new StringBuilder();
        foreach (string name in Folders()) sb.Append(name).Append(' ').Append(Version(name)).Append('\n');
        return sb.ToString();
    }

    static byte[] Zip(string name)
    {
        if (Array.IndexOf(Folders(), name) < 0) return null;
        int version = Version(name);
        lock (zips)
        {
            if (zips.TryGetValue(name, out var z) && z.version == version) return z.zip;
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (string f in Files(name))
                    using (Stream e = zip.CreateEntry(Path.GetFileName(f)).Open())
                        e.Write(File.ReadAllBytes(f));
            zips[name] = (version, ms.ToArray());
            return ms.ToArray();
        }
    }

    // ---- a blank grey RGB PNG made in code (the avatar) ----
    static byte[] MakePng(int w, int h, byte grey)
    {
        var raw = new MemoryStream();
        for (int y = 0; y < h; y++)
        {
            raw.WriteByte(0);
            for (int x = 0; x < w * 3; x++) raw.WriteByte(grey);
        }
        var packed = new MemoryStream();
        using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) z.Write(raw.ToArray());
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        byte[] ihdr = new byte[13];
        BE(ihdr, 0, w); BE(ihdr, 4, h);
        ihdr[8] = 8; ihdr[9] = 2; // 8 bits, RGB
        Chunk(png, "IHDR", ihdr);
        Chunk(png, "IDAT", packed.ToArray());
        Chunk(png, "IEND", new byte[0]);
        return png.ToArray();
    }

    static void BE(byte[] a, int at, int v)
    {
        a[at] = (byte)(v >> 24); a[at + 1] = (byte)(v >> 16); a[at + 2] = (byte)(v >> 8); a[at + 3] = (byte)v;
    }

    static void Chunk(Stream s, string type, byte[] data)
    {
        byte[] len = new byte[4], crc = new byte[4];
        BE(len, 0, data.Length);
        byte[] td = new byte[4 + data.Length];
        Encoding.ASCII.GetBytes(type).CopyTo(td, 0);
        data.CopyTo(td, 4);
        uint c = 0xFFFFFFFF;
        foreach (byte x in td)
        {
            c ^= x;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        }
        BE(crc, 0, (int)~c);
        s.Write(len); s.Write(td); s.Write(crc);
    }
}
