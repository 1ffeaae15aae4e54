/*
 * Bridge between the game and the Android host. Most methods create the Java class named by
 * Constant.ANDROIDCLASS and call one of its static methods by name. They pass plain strings, or a
 * JSON envelope of action_name plus optional params_data sent through the shared post method.
 * TaskJump with a condition type also registers a handler key with ConnectManager.Handlers. Image
 * helpers fetch with WWW coroutines, saving downloads under persistentDataPath and reading them
 * back. SendPost posts JSON itself with UnityWebRequest and delivers the reply by SendMessage to
 * the ConnectManager object. Instance methods need Init to have run; the static ones do not.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// 发送消息管理类
/// </summary>
public class SentManager : MonoBehaviour
{
    private static SentManager instance;

    public static SentManager GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Must run before any caller uses GetInstance, which otherwise returns null.
    /// </summary>
    public void Init()
    {
        instance = this;
    }

    /// <summary>
    /// Returns at once. onComplete fires later from the coroutine, and only if the download
    /// succeeds.
    /// </summary>
    public void LoadImageByURL(string url, Action<Sprite> onComplete)
    {
        StartCoroutine(LoadStart(url, onComplete));
    }

    IEnumerator LoadStart(string url, Action<Sprite> onComplete)
    {
        double startTime = Time.time;
        WWW www = new WWW(url);
        yield return www;
        // On a failed download no sprite is built and onComplete is never called, so callers get
        // no failure signal.
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            var tex = www.texture;
            // The sprite covers the whole texture with a centred pivot, (0.5, 0.5).
            var sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));

            if (onComplete != null)
            {
                onComplete.Invoke(sp);
            }
            // Elapsed seconds since the request began, for example 1.2 s if started at 10.0 and
            // finished at 11.2.
            startTime = Time.time - startTime;
            Debug.Log("WWW加载用时:" + startTime);
        }
        www.Dispose();
    }

    public static void RemoveCount(string pos)
    {
        Debug.Log("---------------RemoveCount" + pos);
        // Each bridge call creates a fresh AndroidJavaClass for Constant.ANDROIDCLASS. These calls
        // work only inside an Android player.
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("removeCount", pos);
    }
    //任务跳转
    public static void TaskJump(string action_type, string action, string pos, string conditionType = null)
    {
        Debug.Log("---------------TaskJump   " + action_type + "   " + action + "   " + pos);
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        JSONObject jo = new JSONObject();
        jo.AddField("action_type", action_type);
        jo.AddField("action", action);
        jo.AddField("pos", pos);
        // Without conditionType the JSON holds only action_type, action and pos. With it, a type
        // and a fresh handler key are added, and the key is registered with
        // ConnectManager.Handlers together with the request JSON.
        if (conditionType != null)
        {
            jo.AddField("type", conditionType);
            string m_handler = Constant.GetEventKay();
            jo.AddField("handler", m_handler);
            ConnectManager.Handlers.AddStaticListener(m_handler, (s) =>
            {
            }, (s) =>
                {
                }, jo);
        }
        // The host receives one JSON string rather than separate arguments.
        bridge.CallStatic("taskJump", jo.ToString());
    }
    //显示弹窗提示
    public void ShowToastMsg(string data)
    {
        Debug.Log("--------------ShowToastMsg-  " + data);
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("showToastMsg", data);
    }

    /// <summary>
    /// The getter-style bridge calls here and below return the host's value synchronously.
    /// getConfig and getUserInfo strings are parsed into JSONObject on return.
    /// </summary>
    public String GetUID(string data)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        return bridge.CallStatic<String>("getUID", data);
    }

    public JSONObject GetConfig()
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        return new JSONObject(bridge.CallStatic<String>("getConfig"));
    }

    public JSONObject GetUserInfo()
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        return new JSONObject(bridge.CallStatic<String>("getUserInfo"));
    }

    public String GetUserToken()
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        return bridge.CallStatic<String>("getUserToken");
    }

    public bool IsAdPermission()
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        return bridge.CallStatic<bool>("isAdPermission");
    }
    public bool IsActiveAppAdPermission() {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        return bridge.CallStatic<bool>("isActiveAppAdPermission");
    }

    /// <summary>
    /// Wraps pos and handler as params_data inside an action envelope named
    /// requestInstallPersmission and sends it through the shared post method.
    /// RequestActivePersmission passes the same two values as direct arguments instead.
    /// </summary>
    public static void RequestInstallPersmission(string pos, string handler)
    {
        Debug.Log("---------------RequestInstallPersmission " + pos);

        JSONObject jo = new JSONObject();
        jo.AddField("action_name", "requestInstallPersmission");

        JSONObject jo1 = new JSONObject();
        jo1.AddField("pos", pos);
        jo1.AddField("handler", handler);

        // params_data is added only when Constant.IsNullStr rejects the serialised object, the
        // same guard the other envelope senders use.
        if (!Constant.IsNullStr(jo1.ToString()))
        {
            jo.AddField("params_data", jo1);
        }
       
        Debug.Log("------------jo " + jo.ToString());

        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic(Constant.ANDOID_METHOD_POST, jo.ToString());
    }

    public static void RequestActivePersmission(string pos, string handler)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("requestActivePersmission", pos, handler);
    }

    public bool IsLogin()
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        return bridge.CallStatic<bool>("isLogin");
    }

    /// <summary>
    /// The level is sent as its decimal string; level 12 is sent as "12".
    /// </summary>
    public void SetMaxLevel(int level)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("setMaxLevel", level.ToString());
    }
    public void AppExit()
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("appExit");
    }

    public void RemoveAccount(string hander)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("removeAccount", hander);
    }

    public void LogOut(string hander)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("logOut", hander);
    }

    /// <summary>
    /// data defaults to null, and the null reaches the Java side as the argument.
    /// </summary>
    public void ShowInsterAd(string data = null)
    {
        Debug.Log("----------------ShowInsterAd");
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("showInsterAd", data);
    }

    public void ShowFlowAd(string data)
    {
       AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("showFlowAd", data);
    }

    public void HideFlowAd(string data)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("hideFlowAd", data);
    }

    public void ShowBannerAd(string data)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("showBannerAd", data);
    }

    public void HideBannerAd(string data)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("hideBannerAd", data);
    }

    public void ShowSplashAd(string data)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("showSplashAd", data);
    }

    public void ReportAppLog(string data)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic("reportAppLog", data);
    }

    public String IsRedConfig(string data)
    {
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        return bridge.CallStatic<String>("isRedConfig", data);
    }

    /// <summary>
    /// 全屏视频
    /// </summary>
    public void ShowFullVideoAd(JSONObject data)
    {

        // Same envelope as ADVideo and LoginWX: action_name names the host action and the caller's
        // JSON rides along as params_data.
        JSONObject jo = new JSONObject();
        jo.AddField("action_name", "showFullVideoAd");
        if (!Constant.IsNullStr(data.ToString()))
        {
            jo.AddField("params_data", data);
        }
        Debug.Log(jo.ToString());
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic(Constant.ANDOID_METHOD_POST, jo.ToString());
    }

    /// <summary>
    /// 激励视频
    /// </summary>
    public void ADVideo(JSONObject data)
    {
        // The ad timer in GameMain is reset before the reward video is requested, so the reset
        // happens even if the host never shows the video.
        GameMain.GetInstance().ResetADTime();
        JSONObject jo = new JSONObject();
        jo.AddField("action_name", "showReward");
        if (!Constant.IsNullStr(data.ToString()))
        {
            jo.AddField("params_data", data);
        }
        Debug.Log(jo.ToString());
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic(Constant.ANDOID_METHOD_POST, jo.ToString());
    }

    public void LoginWX(JSONObject data)
    {
        JSONObject jo = new JSONObject();
        jo.AddField("action_name", "loginWx");
        if (!Constant.IsNullStr(data.ToString()))
        {
            jo.AddField("params_data", data);
        }
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic(Constant.ANDOID_METHOD_POST, jo.ToString());
    }

    /// <summary>
    /// Network requests are sent through the Android host; this wrapper only forwards to
    /// AndroidPostRequest.
    /// </summary>
    public void PostRequest(string url, JSONObject data, string successCallback = null, string failCallback = null)
    {
        AndroidPostRequest(url, data, successCallback, failCallback);
    }

    public void AndroidPostRequest(string url, JSONObject data, string successCallback, string failCallback)
    {
        // The host receives action_name requestNet with the route in route_path, plus the caller's
        // data as params_data when the IsNullStr guard passes.
        JSONObject jo = new JSONObject();
        jo.AddField("action_name", "requestNet");
        jo.AddField("route_path", url);
        jo.AddField("logic_api", "");
        
        if (!Constant.IsNullStr(data.ToString()))
        {
            Debug.Log("url " + url  + " params_data is null ");
            jo.AddField("params_data", data);
        }
        Debug.Log("url " + url);
        Debug.Log("jo " + jo.ToString());
        AndroidJavaClass bridge = new AndroidJavaClass(Constant.ANDROIDCLASS);
        bridge.CallStatic(Constant.ANDOID_METHOD_POST, jo.ToString());
    }

    /// <summary>
    /// Starts a coroutine that saves the downloaded bytes to persistentDataPath under the URL's
    /// last path segment.
    /// </summary>
    public void GetImage(string url)//获取图片
    {
        StartCoroutine(loadasset(url));
    }
    
    IEnumerator loadasset(string url)
    {
        WWW w = new WWW(url);
        yield return w;
        if (w.isDone && string.IsNullOrEmpty(w.error))
        {
            byte[] bytes = w.bytes;
            int length = bytes.Length;
            //符号把这个url进行分割，split返回的是字符串数组
            string[] s = url.Split('/');
            print(s[s.Length - 1]);
            
           
            // Splitting on '/' and taking the last piece makes a URL ending in "/icons/7.jpg" save
            // as "7.jpg". A URL ending in '/' gives an empty name.
            CreateObjFile(Application.persistentDataPath, s[s.Length - 1], bytes, length);
        }
    }


    void CreateObjFile(string path, string name, byte[] info, int length)
    {
        Stream sw;
        FileInfo t = new FileInfo(path + "//" + name);
        // An existing file is never overwritten, so a second download to the same name is
        // discarded and the first copy stays.
        if (!t.Exists)
        {
            sw = t.Create();
        }
        else
        {
            return;
        }

        // Writes exactly length bytes from the start of info, then closes the stream.
        sw.Write(info, 0, length);
        
        
        sw.Close();
        sw.Dispose();
    }

    public void LoadObjFromLocal(Action<Sprite> onComplete)
    {
        // Always reads "1.jpg" from persistentDataPath, which is the name GetImage uses for a URL
        // whose last segment is 1.jpg.
        StartCoroutine(LoadObjFromLocal(onComplete, Application.persistentDataPath, "1.jpg")); 
    }

    /// <summary>
    /// 加载本地图片
    /// </summary>
    IEnumerator LoadObjFromLocal(Action<Sprite> onComplete, string path, string name)
    {
        string url = "file://" + path + "/" + name;

        WWW w = new WWW(url);
        yield return w;
        print(w.error);
        // On error only a log is written and onComplete is not called; on success the whole
        // texture becomes a centred sprite.
        if (w.error != null)
        {
            Debug.Log("访问失败：" + w.error);
           
        }
        else if(w.isDone)
        {
            onComplete(Sprite.Create(w.texture,new Rect(0,0,w.texture.width , w.texture.height),new Vector2(0.5f,0.5f)));  
        }
    }

    /// <summary>
    /// The response is merged into the request object under "data" (the error text under "error" on
    /// failure) and forwarded to the GameObject named "ConnectManager" on both success and failure.
    /// </summary>
    public IEnumerator SendPost(string url, JSONObject data = null, string successCallback = null, string failCallback = null)
    {
        // A null body becomes an empty JSON object, so the response can still be merged into it
        // and forwarded.
        if (data == null)
        {
            data = new JSONObject();
        }
        // The body is the JSON text in UTF-8, matching the charset declared in the Content-Type
        // header.
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(data.ToString());

        var unityWeb = new UnityWebRequest(url, "POST");
        unityWeb.uploadHandler = new UploadHandlerRaw(bodyRaw);
        unityWeb.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
        unityWeb.downloadHandler = new DownloadHandlerBuffer();

        // The coroutine resumes only after the request finishes, so callers must start it with
        // StartCoroutine.
        yield return unityWeb.SendWebRequest();

        if (unityWeb.isDone && string.IsNullOrEmpty(unityWeb.error))
        {
            // The reply body is parsed as JSON before being attached.
            JSONObject jOData = new JSONObject(unityWeb.downloadHandler.text);
            data.AddField("data", jOData);
            // GameObject.Find runs on each reply, so delivery depends on an active object named
            // exactly ConnectManager existing at that moment.
            GameObject.Find("ConnectManager").SendMessage("OnMessageReceive", data.ToString());
        }
        else
        {
            // On failure the error text goes under "error", as the shell reports an unreachable server.
            data.AddField("error", unityWeb.error);
            GameObject.Find("ConnectManager").SendMessage("OnMessageReceive", data.ToString());
        }
        // Disposing releases the request and its handlers once the reply has been forwarded.
        unityWeb.Dispose();



    }

}
