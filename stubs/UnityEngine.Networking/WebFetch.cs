// Stand-in for the Unity engine (UnityEngine.Networking): the transfer shared by UnityWebRequest and WWW.
// Real HTTP through HttpClient on a background task (loopback hosts only, by the team's rule);
// file:// URLs read the file; a jar:file:// URL names an entry inside a packaged archive (the APK), which
// is not here, so it fails as a missing file. The result is handed to the main thread with EngineHost.Post,
// so it becomes visible in a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class WebResult
    {
        public byte[] data = Array.Empty<byte>();
        public long responseCode;
        public string error;              // null on success
        public bool networkError;          // no answer at all (connection, file missing, host refused)
    }

    internal static class WebFetch
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public static void Start(string url, string method, byte[] body, Dictionary<string, string> headers, Action<WebResult> done)
        {
            Task.Run(async () =>
            {
                WebResult r;
                try { r = await Fetch(url, method, body, headers); }
                catch (Exception e) { r = new WebResult { error = e.Message, networkError = true }; }
                EngineHost.Post(() => done(r));
            });
        }

        static async Task<WebResult> Fetch(string url, string method, byte[] body, Dictionary<string, string> headers)
        {
            var r = new WebResult();
            string path = FilePath(url);
            if (path != null)
            {
                if (File.Exists(path)) { r.data = await File.ReadAllBytesAsync(path); r.responseCode = 0; }
                else { r.error = "Cannot open file: " + path; r.networkError = true; }
                return r;
            }
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
                return new WebResult { error = "Malformed URL: " + url, networkError = true };
            if (!uri.IsLoopback)
                return new WebResult { error = "Cannot connect to destination host (only 127.0.0.1 is reachable here): " + uri.Host, networkError = true };

            using var req = new HttpRequestMessage(new HttpMethod(method ?? "GET"), uri);
            string contentType = null;
            if (headers != null && headers.TryGetValue("Content-Type", out string ct)) contentType = ct;
            if (body != null)
            {
                req.Content = new ByteArrayContent(body);
                if (contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            if (headers != null)
                foreach (var h in headers)
                    if (h.Key != "Content-Type") req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            try
            {
                using HttpResponseMessage resp = await client.SendAsync(req);
                r.responseCode = (long)resp.StatusCode;
                r.data = await resp.Content.ReadAsByteArrayAsync();
                if (r.responseCode >= 400)
                    r.error = "HTTP/1.1 " + r.responseCode + " " + resp.ReasonPhrase;
            }
            catch (TaskCanceledException) { r.error = "Request timeout"; r.networkError = true; }
            catch (HttpRequestException) { r.error = "Cannot connect to destination host"; r.networkError = true; }
            return r;
        }

        // The local path of a file:// URL ("" for a jar:file:// one: no archive here), else null.
        internal static string FilePath(string url)
        {
            if (url == null) return null;
            if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase)) return "";
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                return Uri.UnescapeDataString(url.Substring("file://".Length));
            return null;
        }
    }
}
