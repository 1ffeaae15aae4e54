// Stand-in for the Android shell (Java class com.meltadex.game.pjds.UnityBridge): relays requestNet to the game
// server over HTTP, stands in for ads, WeChat sign-in and permissions, prints toasts/ads/jumps, and answers the game
// by SendMessage("OnMessageReceive", json) to the GameObject "ConnectManager" in a later frame.
// Login convention: while logged in, each relayed request carries the HTTP header "token" (the server reads it).
using System;
using System.Net.Http;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using UnityEngine;

namespace Shell
{
    public static class UnityBridge
    {
        // ---- settings ----
        /// <summary>Game server base URL (ends with "/"); default env GAME_SERVER_URL, else http://127.0.0.1:8360/.</summary>
        public static string ServerUrl = DefaultServerUrl();
        /// <summary>The user that loginWx signs in.</summary>
        public static string LoginUserName = "Player1";
        /// <summary>Whether a rewarded video counts as watched (is_complete); Reset sets it back to true.</summary>
        public static bool AdComplete = true;

        // ---- shell state ----
        public static bool LoggedIn;
        public static string Token = "";
        public static bool AdPermission;
        public static bool ActiveAppAdPermission;
        public static string MaxLevel = "";

        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        static string DefaultServerUrl()
        {
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8360/";
            return url.EndsWith("/") ? url : url + "/";
        }

        /// <summary>Logs out, drops permissions and the max level, and makes videos complete again (for tests).</summary>
        public static void Reset()
        {
            LoggedIn = false;
            Token = "";
            AdPermission = false;
            ActiveAppAdPermission = false;
            MaxLevel = "";
            AdComplete = true;
        }

        static string Base() => ServerUrl.EndsWith("/") ? ServerUrl : ServerUrl + "/";
        static string AvatarUrl() => Base() + "res/avatar.png";

        static void Print(string line)
        {
            Console.WriteLine(line);
            Console.Out.Flush();
        }

        /// <summary>Sends text to ConnectManager.OnMessageReceive at the start of the next frame.</summary>
        static void Answer(JsonObject message, string method = "OnMessageReceive")
        {
            string text = message.ToJsonString(json);
            EngineHost.Post(() =>
            {
                GameObject cm = GameObject.Find("ConnectManager");
                if (cm != null) cm.SendMessage(method, text);
                else Debug.Log("[shell] no ConnectManager for " + text);
            });
        }

        static string Str(JsonObject o, string k) => o != null && o[k] is JsonValue v && v.TryGetValue(out string s) ? s : null;

        // ---- postMessage: {"action_name":..., "params_data":{...}} ----
        public static void postMessage(string message)
        {
            JsonObject msg = JsonNode.Parse(message) as JsonObject;
            JsonObject p = msg["params_data"] as JsonObject ?? new JsonObject();
            bool hasHandler = Str(p, "handler") != null;
            switch (Str(msg, "action_name"))
            {
                case "requestNet":
                    RequestNet(Str(msg, "route_path") ?? "", p);
                    break;
                case "showReward":
                    Print("[ad] rewarded video pos=" + Str(p, "pos") + (AdComplete ? " watched" : " closed early"));
                    p["data"] = new JsonObject { ["is_complete"] = AdComplete };
                    if (hasHandler) Answer(p);
                    break;
                case "showFullVideoAd":
                    Print("[ad] full-screen video");
                    p["data"] = new JsonObject { ["is_complete"] = true };
                    if (hasHandler) Answer(p);
                    break;
                case "loginWx":
                    LoggedIn = true;
                    Token = "token-" + LoginUserName;
                    Print("[login] WeChat sign-in as " + LoginUserName);
                    p["data"] = JsonNode.Parse(getUserInfo());
                    if (hasHandler) Answer(p);
                    break;
                case "requestInstallPersmission":
                    AdPermission = true;
                    Print("[permission] ad permission granted");
                    p["data"] = new JsonObject { ["granted"] = true };
                    if (hasHandler) Answer(p);
                    break;
                default:
                    Print("[shell] unknown action " + Str(msg, "action_name"));
                    break;
            }
        }

        /// <summary>POSTs params_data to ServerUrl + route on a background task; answers with "data" or "error".</summary>
        static void RequestNet(string route, JsonObject p)
        {
            string body = p.ToJsonString(json);
            string url = Base() + route.TrimStart('/');
            string token = LoggedIn ? Token : "";
            Task.Run(async () =>
            {
                try
                {
                    var request = new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
                    if (!string.IsNullOrEmpty(token)) request.Headers.Add("token", token);
                    using HttpResponseMessage response = await http.SendAsync(request);
                    string text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) p["error"] = "HTTP " + (int)response.StatusCode + " " + route;
                    else p["data"] = JsonNode.Parse(text);
                }
                catch (Exception e)
                {
                    p.Remove("data");
                    p["error"] = e.Message;
                }
                Answer(p);
            });
        }

        // ---- direct calls ----
        public static void showToastMsg(string text) => Print("[toast] " + text);

        public static bool isLogin() => LoggedIn;

        public static string getUserInfo()
        {
            var info = new JsonObject
            {
                ["nickname"] = LoggedIn ? LoginUserName : "",
                ["avatar"] = LoggedIn ? AvatarUrl() : "",
                ["uid"] = LoggedIn ? getUID(null) : "",
            };
            return info.ToJsonString(json);
        }

        public static string getUserToken() => LoggedIn ? Token : "";

        public static bool isAdPermission() => AdPermission;

        public static bool isActiveAppAdPermission() => ActiveAppAdPermission;

        public static void requestActivePersmission(string pos, string handler)
        {
            ActiveAppAdPermission = true;
            Print("[permission] active-app permission granted pos=" + pos);
            if (!string.IsNullOrEmpty(handler))
                Answer(new JsonObject { ["pos"] = pos, ["handler"] = handler, ["data"] = new JsonObject { ["granted"] = true } });
        }

        /// <summary>Prints the jump. With a handler the jump is answered (the game then confirms it with
        /// condition/update); without one the task counts as finished in the other app: OnNativeTaskSuccess.</summary>
        public static void taskJump(string data)
        {
            JsonObject jo = JsonNode.Parse(data) as JsonObject ?? new JsonObject();
            string type = Str(jo, "action_type"), pos = Str(jo, "pos");
            Print("[jump] " + type + " " + Str(jo, "action") + " pos=" + pos);
            if (Str(jo, "handler") != null)
            {
                jo["data"] = new JsonObject { ["is_complete"] = true };
                Answer(jo);
            }
            else
            {
                string taskType = type == "web" || type == "web_brower" ? "share" : "special";
                Answer(new JsonObject { ["task_type"] = taskType, ["pos"] = pos }, "OnNativeTaskSuccess");
            }
        }

        public static void setMaxLevel(string level) => MaxLevel = level;

        public static void appExit()
        {
            Print("[shell] app exit");
            Application.Quit();
        }

        public static void removeAccount(string handler) => LogOutAndAnswer("account removed", handler);

        public static void logOut(string handler) => LogOutAndAnswer("logged out", handler);

        static void LogOutAndAnswer(string what, string handler)
        {
            LoggedIn = false;
            Token = "";
            Print("[login] " + what);
            if (!string.IsNullOrEmpty(handler))
                Answer(new JsonObject { ["handler"] = handler, ["data"] = new JsonObject { ["logged_in"] = false } });
        }

        public static void showInsterAd(string data) => Print("[ad] interstitial");
        public static void showFlowAd(string data) => Print("[ad] flow ad shown");
        public static void hideFlowAd(string data) => Print("[ad] flow ad hidden");
        public static void showBannerAd(string data) => Print("[ad] banner shown");
        public static void hideBannerAd(string data) => Print("[ad] banner hidden");
        public static void showSplashAd(string data) => Print("[ad] splash ad " + data);
        public static void reportAppLog(string data) => Print("[applog] " + data);
        public static string isRedConfig(string data) => "1";
        public static string getUID(string data) => LoggedIn ? "uid-" + LoginUserName : "guest";
        public static string getConfig() => new JsonObject { ["channel"] = "standin", ["version_name"] = "1.2", ["version_code"] = 1 }.ToJsonString(json);
        public static void removeCount(string pos) => Print("[shell] removeCount " + pos);
    }
}
