/*
 * Connects the game to its server and native layer through keyed callbacks. Each request method
 * takes a fresh key from Constant.GetEventKay and registers a Handlers entry under that key in the
 * static eventDictionary. It then puts the key in the request's "handler" field and hands the
 * request to SentManager. Replies arrive as JSON strings in OnMessageReceive, which finds the
 * entry by that field; entries whose stored type is an ad, adset, share or special condition first
 * post a ConditionUpdate and run their callback only after it succeeds. OnMessageReceiveComplete
 * routes each reply to the success or fail callback and then removes the entry, so each key
 * answers once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConnectManager : MonoBehaviour {

    /// <summary>
    /// Pairs a pending request's callbacks with optional request data; when that data has a "type"
    /// field, OnMessageReceive uses the type to decide whether a ConditionUpdate runs before the
    /// callback.
    /// </summary>
    public class Handlers {
        string key;
        /// <summary>
        /// Request object kept with the listener; OnMessageReceiveComplete copies it into the
        /// reply's data as "handlersData", which is how TaskVideoSuccessCallback and
        /// RewardADSuccessCallback recover the pos they sent.
        /// </summary>
        public JSONObject data;
        public string type;
        public Action<string> successCallback;
        public Action<string> failCallback;

        /// <summary>
        /// Runs the success callback only if one was given, so a listener registered without one
        /// simply ignores the reply.
        /// </summary>
        public void Invoke(string data) {
            if (successCallback != null) {
                successCallback(data);
            }
        }

        /// <summary>
        /// Receives the whole reply text, not just its data part, whenever the reply carries an
        /// error field.
        /// </summary>
        public void ErrorInvoke(string error) {
            if (failCallback != null) {
                failCallback(error);
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the key is already registered, so every
        /// request must use a new key from Constant.GetEventKay. The type is set only when data is
        /// given and holds a "type" field; ShowFullVideoAd and Reward pass data without one, so
        /// their replies skip ConditionUpdate.
        /// </summary>
        public static void AddStaticListener(string tempKey, Action<string> successCb, Action<string> failCb, JSONObject data = null) {
            var hs = new Handlers();
            if (data != null) {
                hs.data = data;
                if (data.HasField("type")) {
                    hs.type = data["type"].str;
                }
            }
            hs.key = tempKey;
            hs.successCallback = successCb;
            hs.failCallback = failCb;
            eventDictionary.Add(tempKey, hs);
        }
    }

    private static  ConnectManager instance = null;

    /// <summary>
    /// Returns null until Init has run; Start does not set the instance, so Init must be called
    /// before any code relies on GetInstance.
    /// </summary>
    public static ConnectManager GetInstance() {
        return instance;
    }

    /// <summary>
    /// Pending requests by key. Being static, entries do not belong to any single instance; only
    /// OnMessageReceiveComplete removes them.
    /// </summary>
    public static Dictionary<string, Handlers> eventDictionary = new Dictionary<string, Handlers>();

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init() {
        instance = this;
    }

    void Start() {
        // Assigning name on a component renames its GameObject, and DontDestroyOnLoad keeps that
        // object alive across scene loads.
        this.name = "ConnectManager";
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// 处理java传来的信息
    /// </summary>
    /// <param name="ags"></param>
    public void OnMessageReceive(params object[] ags) {
        // ags[0] must be the reply JSON string, and its "handler" field must match a key
        // registered by one of the request methods; a reply with an unknown key is dropped without
        // effect.
        var jo = new JSONObject((string)ags[0]);
        Handlers hs;
        if (eventDictionary.TryGetValue(jo["handler"].str, out hs)) {
            // Condition types need a server-side ConditionUpdate first. Example: a TaskVideo reply
            // for pos "x" posts ConditionUpdate("x", ad), and the original reply reaches
            // TaskVideoSuccessCallback only when that update succeeds. If the update fails, a
            // toast is shown and the original callback never runs.
            switch (hs.type)
            {
                case Constant.ConditionType.ad:
                case Constant.ConditionType.adset:
                case Constant.ConditionType.share:
                case Constant.ConditionType.special:
                    // AddStaticListener sets type only together with data, so for entries it
                    // created this check passes.
                    if(hs.data != null)
                    {
                        Debug.Log("-------------call--ConditionUpdate" + hs.data);
                        // ConditionUpdate registers its own listener without data, so its reply
                        // takes the default branch and does not come back into this case.
                        ConditionUpdate(hs.data["pos"].str, hs.data["type"].str, (s) => {
                            OnMessageReceiveComplete(jo, hs);
                        }, (s) => {
                            SentManager.GetInstance().ShowToastMsg("fail Condition Update");
                        }
                        );
                    }
                    break;
                default:
                    OnMessageReceiveComplete(jo, hs);
                    break;
            }
          
        }
    }

    /// <summary>
    /// Merges the handler data into the reply, picks a callback, and then removes the entry. On
    /// success the callback gets only the data part when one exists, or else the whole reply. A
    /// reply with an "error" field shows that error as a toast and passes the whole reply to the
    /// fail callback. Removal comes last and uses the reply's own handler key, so callbacks that
    /// start new requests register different keys without clashing.
    /// </summary>
    private void OnMessageReceiveComplete(JSONObject jo, Handlers hs)
    {
        if (jo.HasField("data"))
        {
            // Without this merge, callbacks could not tell which pos a reply belongs to; a reply
            // with no data field gets no handlersData.
            jo["data"].AddField("handlersData", hs.data);
        }
        if (!jo.HasField("error"))
        {
            if (jo.HasField("data"))
            {
                hs.Invoke(jo["data"].ToString());
            }
            else
            {
                hs.Invoke(jo.ToString());
            }
        }
        else
        {
            SentManager.GetInstance().ShowToastMsg(jo["error"].str);
            hs.ErrorInvoke(jo.ToString());
        }
        eventDictionary.Remove(jo["handler"].str);
    }
    
    /// <summary>
    /// Handles a finished native task. It reads task_type and pos from the message, posts them as a
    /// ConditionUpdate and refreshes all UI once the server answers; the empty fail lambda means a
    /// failed update does nothing.
    /// </summary>
    public void OnNativeTaskSuccess(params object[] ags) {
        Debug.Log("----------------------onNativeTaskSuccess--" + (string)ags[0]);
        var jo = new JSONObject((string)ags[0]);
        Debug.Log("----------------------onNativeTaskSuccess--" + jo.ToString());
        var task_type = jo["task_type"].str;
        var pos = jo["pos"].str;
        ConditionUpdate(pos, task_type, (s) => { GameMain.GetInstance().RefreshAllUI(); }, (s) => { });
    }

    /// <summary>
    /// Posts pos and type to Constant.CONDITION_UPDATE under a fresh key. The caller's callbacks
    /// are invoked inside wrapping lambdas, so both must be non-null or the reply will throw when
    /// it arrives.
    /// </summary>
    public void ConditionUpdate(string pos, string type, Action<string> successCallback, Action<string> failCallback)
    {
        Debug.Log("-------------------ConditionUpdate-pos-" + pos + "  type " + type);
        string url = Constant.CONDITION_UPDATE;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { successCallback(s); }, (s) => { failCallback(s); });
        js.AddField("handler", eventKay);
        js.AddField("pos", pos);
        js.AddField("type", type);
        Debug.Log("-------------------ConditionUpdate-data-" + js.ToString());
        SentManager.GetInstance().PostRequest(url, js);
    }

   
    /// <summary>
    /// Posts a request that carries only the key; its reply goes to RunTurntableSuccessCallback.
    /// </summary>
    public void RunTurntable()
    {
        string url = "turntable/run";
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { RunTurntableSuccessCallback(s); }, (s) => { RunTurntableFailCallback(s); });
        js.AddField("handler", eventKay);
        SentManager.GetInstance().PostRequest(url, js);
    }


    /// <summary>
    /// Each success callback gets the reply text as ags[0], because the registered lambda passes a
    /// single string into the params array. The code is read with int.Parse, so a missing or
    /// non-numeric code throws. Only code 0 opens the turntable result UI; other codes do nothing.
    /// </summary>
    public void RunTurntableSuccessCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
        JSONObject js = new JSONObject((string)ags[0]);
        if (int.Parse(js["code"].ToString()) == 0)
        {
            GameCtrl.GetInstance().OpenTurntableCompleteUI();
            // The result UI is opened first and then given the reply's data.
            GameCtrl.GetInstance().turntableCompleteUI.GetComponent<TurntableCompleteUI>().Init(js["data"]);
        }
    }

    public void RunTurntableFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }

    /// <summary>
    /// 退出登录
    /// </summary>
    public void LogOut()
    {
        // Unlike the POST requests, the key goes straight to SentManager.LogOut, but the reply
        // still returns through OnMessageReceive under that key.
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { LogOutSuccessCallback(s); }, (s) => { LogOutFailCallback(s); });
        SentManager.GetInstance().LogOut(eventKay);
    }

    public void LogOutSuccessCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
        GameCtrl.GetInstance().OpenWXLoadingUI();
    }

    public void LogOutFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }


    /// <summary>
    /// Same pattern as LogOut: the key is passed to SentManager, and a successful reply also ends
    /// at OpenWXLoadingUI.
    /// </summary>
    public void RemoveAccount()
    {
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { RemoveAccountSuccessCallback(s); }, (s) => { RemoveAccountFailCallback(s); });
        SentManager.GetInstance().RemoveAccount(eventKay);
    }

    public void RemoveAccountSuccessCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
        GameCtrl.GetInstance().OpenWXLoadingUI();
    }

    public void RemoveAccountFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }

    /// <summary>
    /// The js object is not sent; only pos and the key go to the static SentManager call. js is
    /// kept as handler data with type special, so the reply first triggers ConditionUpdate(pos,
    /// special), and only then does the success callback refresh all UI.
    /// </summary>
    public void RequestActivePersmission(string pos)
    {
        JSONObject js = new JSONObject();
        js.AddField("pos", pos);
        var eventKay = Constant.GetEventKay();

        js.AddField("type", Constant.ConditionType.special);
        js.AddField("handler", eventKay);
        Handlers.AddStaticListener(eventKay, (s) => { RequestActivePersmissionSuccessCallback(s); }, (s) => { RequestActivePersmissionFailCallback(s); }, js);
        SentManager.RequestActivePersmission(pos, eventKay);
    }

    public void RequestActivePersmissionSuccessCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
        GameMain.GetInstance().RefreshAllUI();
    }

    public void RequestActivePersmissionFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }

    /// <summary>
    /// Same flow as RequestActivePersmission but with type adset; on success,
    /// CloseTaskADAuthorityUI runs before all UI refreshes.
    /// </summary>
    public void RequestInstallPersmission(string pos)
    {
        JSONObject js = new JSONObject();
        js.AddField("pos", pos);
        var eventKay = Constant.GetEventKay();
        js.AddField("type", Constant.ConditionType.adset);
        js.AddField("handler", eventKay);
        Handlers.AddStaticListener(eventKay, (s) => { RequestInstallPersmissionSuccessCallback(s); }, (s) => { RequestInstallPersmissionFailCallback(s); },js);
        SentManager.RequestInstallPersmission(pos, eventKay);
    }

    public void RequestInstallPersmissionSuccessCallback(params object[] ags)
    {
        Debug.Log("------------------RequestInstallPersmissionSuccessCallback"+ ags[0]);
        GameCtrl.GetInstance().CloseTaskADAuthorityUI();
        GameMain.GetInstance().RefreshAllUI();
    }

    public void RequestInstallPersmissionFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }

    /// <summary>
    /// 领取红包
    /// </summary>
    public void GetRedEnvelope()
    {
        // Sends the current reward_times from GameMain's redPacketData. A reply with code 0 fills
        // and opens RedEnvelopeUI and then refreshes all UI; other codes are ignored.
        Debug.Log("----------------GetRedEnvelope");
        string url = Constant.USER_REDPACKET_GET;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { GetRedEnvelopeSuccessCallback(s); }, (s) => { GetRedEnvelopeFailCallback(s); });
        js.AddField("handler", eventKay);
        js.AddField("reward_times", GameMain.GetInstance().redPacketData.reward_times);
        SentManager.GetInstance().PostRequest(url, js);
    }
    public void GetRedEnvelopeSuccessCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
        JSONObject jo = new JSONObject((string)ags[0]);
        int code = int.Parse(jo["code"].ToString());
        switch (code)
        {
            case 0:
                RedEnvelopeUI.GetInstance().SetRedEnvelope(jo["data"]);
                RedEnvelopeUI.GetInstance().DoOpenRE();
                GameMain.GetInstance().RefreshAllUI();
                break;
        }
    }

    public void GetRedEnvelopeFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }

    /// <summary>
    /// 请求添加道具接口
    /// </summary>
    public void PromptItemAdd()
    {
		// Asks the server to add one "help" item. It is called directly or from
		// PromptVideoSuccessCallback after a completed ad.
		string url = Constant.ITEMADD;
		JSONObject js = new JSONObject();
		var eventKay = Constant.GetEventKay();
		Handlers.AddStaticListener (eventKay, (s) => {PromptItemAddSuccessCallback (s); }, (s) => {PromptItemAddFailCallback(s);});
		js.AddField ("handler", eventKay);
		js.AddField ("item","help");
		SentManager.GetInstance ().PostRequest (url, js);
    }

    public void PromptItemAddSuccessCallback(params object[] ags)
    {
        Debug.Log("---------------------PromptItemAddSuccessCallback----"+ags[0]);
        JSONObject md = new JSONObject((string)ags[0]);
        // Code 0 reloads game data from the reply's data, code 1 is silently ignored, and any
        // other code passes the reply's msg to ShowSplashAd.
        switch (int.Parse(md["code"].ToString()))
        {
            case 0:
                GameMain.GetInstance().RefreshGameData(new JSONObject((ags[0].ToString()))["data"]);
                break;
            case 1:
                break;
            default:
                SentManager.GetInstance().ShowSplashAd(md["msg"].ToString());
                break;
        }
    }

    public void PromptItemAddFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }

    /// <summary>
    /// 使用道具接口
    /// </summary>
    public void PromptItemUse()
    {
		// Consumes one "help" item; its reply codes split three ways, as in PromptItemAdd.
		string url = Constant.ITEMUSE;
		JSONObject js = new JSONObject();
		var eventKay = Constant.GetEventKay();
		Handlers.AddStaticListener (eventKay, (s) => {PromptItemUseSuccessCallback (s); }, (s) => {PromptItemUseFailCallback(s);});
		js.AddField ("handler", eventKay);
		js.AddField ("item","help");
		SentManager.GetInstance ().PostRequest (url, js);

    }

    public void PromptItemUseSuccessCallback(params object[] ags)
    {
        JSONObject md = new JSONObject((string)ags[0]);
        switch (int.Parse(md["code"].ToString()))
        {
            case 0:
                // The prompt plays before game data is refreshed from the reply.
                GameMain.GetInstance().PlayPrompt();
                GameMain.GetInstance().RefreshGameData(new JSONObject((ags[0].ToString()))["data"]);
                break;
            case 1:
                break;
            default:
                SentManager.GetInstance().ShowSplashAd(md["msg"].ToString());
                break;
        }
    }

    public void PromptItemUseFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }

    /// <summary>
    /// Reports level id to Constant.GAMEWIN; the success callback waits one second through
    /// LeanTween before it opens the success UI with the whole parsed reply.
    /// </summary>
    public void GameWin(int id)
    {
       
        Debug.Log("-----------------------------GameWin server id "+id);

        string url = Constant.GAMEWIN;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { GameWinSuccessCallback(s); }, (s) => { GameWinFailCallback(s); });
        js.AddField("handler", eventKay);
        js.AddField("id", id);
        SentManager.GetInstance().PostRequest(url, js);
    }

    public void GameWinSuccessCallback(params object[] ags)
    {
        Debug.Log("--------------------GameWinSuccessCallback---- "+ags[0]);
        var jo = new JSONObject((string)ags[0]);
        LeanTween.delayedCall(1f, () => {
            GameCtrl.GetInstance().OpenSuccessUI(jo);
        });
    }

    public void GameWinFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }

    /// <summary>
    /// 加载任务数据
    /// </summary>
    public void LoadTaskData()
    {
        // The reply is handed to TaskUI without any code check, and RefreshAllUICallBack runs
        // after it.
        string url = Constant.TASKLIST;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { LoadTaskDataSuccessCallback(s); }, (s) => { LoadTaskDataFailCallback(s); });
        js.AddField("handler", eventKay);
        SentManager.GetInstance().PostRequest(url, js);
    }
    public void LoadTaskDataSuccessCallback(params object[] ags)
    {
        Debug.Log("------------------ LoadTaskDataSuccessCallback "+ags[0]);
        JSONObject js = new JSONObject(ags[0].ToString());

        TaskUI.GetInstance().SetTaskData(js);

        GameMain.GetInstance().RefreshAllUICallBack();
    }

    public void LoadTaskDataFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }

    /// <summary>
    /// 拜访
    /// </summary>
    public void GetVisit()
    {
        // Sends a fixed body, with channel and version fields at the top level and a nested device
        // object; the reply is only logged.
        string url = Constant.VISIT;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { VisitSuccessCallback(s); }, (s) => { VisitFailCallback(s); });
        js.AddField("handler", eventKay);
        js.AddField("channel", "");
        js.AddField("version_name", "");
        js.AddField("version_code", 1);
        JSONObject js_device = new JSONObject();
        js_device.AddField("device_id", "");
        js_device.AddField("os_version", "");
        js_device.AddField("network", "");
        js_device.AddField("pixel", "");
        js_device.AddField("brand", "");
        js_device.AddField("model", "");
        js_device.AddField("os", "");
        js_device.AddField("imei", "");

        js.AddField("device", js_device);

        SentManager.GetInstance().PostRequest(url, js);
    }

    public void VisitSuccessCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }

    public void VisitFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }

    /// <summary>
    /// 登录接口
    /// </summary>
    public void LoginWX()
    {
        // The request object carrying the key goes to SentManager.LoginWX instead of PostRequest.
        var js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, s => LoginWXSuccessCallback(s), (s) => {LoginWXFailCallback(s); });
        js.AddField("handler", eventKay);
        Debug.Log("----- LoginWX");
        SentManager.GetInstance().LoginWX(js);
    }

    /// <summary>
    /// 登录微信成功回调，isTrial = 0
    /// </summary>
    /// <param name="ags"></param>
    public void LoginWXSuccessCallback(params object[] ags)
    {
        Debug.Log("---------------------LoginWXSuccessCallback--"+ags[0]);

        // The isTrial preference is written before ReloadGame, so it is already stored when the
        // reload begins.
        PlayerPrefs.SetInt("isTrial", 0);
        GameMain.GetInstance().ReloadGame();
    }

    public void LoginWXFailCallback(params object[] ags)
    {
        Debug.Log("---------------------LoginWXFailCallback--" + ags[0]);
    }

    /// <summary>
    /// Sends GameMain's Version as version_code. On code 0 the reply's data goes to
    /// ClientConfigCallback. A successful reply with any other code calls nothing, while the fail
    /// path below passes an empty object.
    /// </summary>
    public void ClientConfig()
    {
        string url = Constant.CONFIG;
        JSONObject js = new JSONObject();
        js.AddField("version_code", GameMain.GetInstance().Version);
        var eventKay = Constant.GetEventKay();
        js.AddField("handler", eventKay);
        Handlers.AddStaticListener(eventKay, (s) => { ClientConfigSuccessCallback(s); }, (s) => { ClientConfigFailCallback(s); });
        SentManager.GetInstance().PostRequest(url, js);
    }

    public void ClientConfigSuccessCallback(params object[] ags)
    {
        var js = new JSONObject(ags[0].ToString());
        Debug.Log("---------------ClientConfigSuccessCallback " + js.ToString());
        int code = int.Parse(js["code"].ToString());
        switch (code)
        {
            case 0:
                GameMain.GetInstance().ClientConfigCallback(js["data"]);
                break;
        }
    }

    public void ClientConfigFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
        // On failure, an empty config is passed so the game can continue without server config.
        GameMain.GetInstance().ClientConfigCallback(new JSONObject());
    }



    /// <summary>
    /// 加载游戏进度及个人信息
    /// </summary>
    public void LoadGameData()
    {
        // Its reply's data replaces game data without a code check, and RefreshAllUICallBack
        // follows.
        string url = Constant.GAMEDATA;
		JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { LoadGameDataSuccessCallback(s); }, (s) => { LoadGameDataFailCallback(s); });
        js.AddField("handler", eventKay);
        SentManager.GetInstance().PostRequest(url, js);
    }

    public void LoadGameDataSuccessCallback(params object[] ags)
    {
        var js = new JSONObject(ags[0].ToString());
        Debug.Log("---------------GameData " + js.ToString());
        GameMain.GetInstance().RefreshGameData(new JSONObject((ags[0].ToString()))["data"]);
        GameMain.GetInstance().RefreshAllUICallBack();
    }

    public void LoadGameDataFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }


    /// <summary>
    /// Requests the level list starting at stage m_stage.
    /// </summary>
    public void LoadLevelList(int m_stage)
    {
        Debug.Log("---------------SSSStart Load Game Data  m_stage "+m_stage);
        string url = Constant.LEVELLIST;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { LoadLevelListSuccessCallback(s); }, (s) => { LoadLevelListFailCallback(s); });
        js.AddField("handler", eventKay);
        js.AddField("start_stage", m_stage);
        SentManager.GetInstance().PostRequest(url, js);
    }

    public void LoadLevelListSuccessCallback(params object[] ags)
    {
        JSONObject js = new JSONObject(ags[0].ToString());
		Debug.Log("---------------LevelList "+js.ToString());
        int code = int.Parse(js["code"].ToString());
        switch (code)
        {
            case 0:
                // An empty stages value returns before either list is touched, so no bundle update
                // starts.
                if (Constant.IsNullStr(js["data"]["stages"].ToString()))
                {
                    return;
                }
                var dataList = js["data"]["stages"];
                // Copies the stages into an array so both lists hold the same objects.
                // CurrentLevelJoList is replaced while LevelJoList keeps growing: a first reply
                // with 3 stages and a second with 2 leave 2 and 5 entries. The whole reply then
                // goes to StartUpdateAllBundle.
                var jsonList = new JSONObject[dataList.Count];
                for (int i = 0; i < jsonList.Length; i++)
                {
                    jsonList[i] = dataList[i];
                }

                DataManager.CurrentLevelJoList.Clear();
                DataManager.CurrentLevelJoList.AddRange(jsonList);

                DataManager.LevelJoList.AddRange(jsonList);
                GameMain.GetInstance().StartUpdateAllBundle(js);
                break;
        }
    }

    public void LoadLevelListFailCallback(params object[] ags)
    {
        Debug.Log("---------------LevelListFail "+ags[0]);
        Debug.Log(ags);
    }
    /// <summary>
    /// 记录启动接口
    /// </summary>
    public void GetVersion()
    {
        // The reply to this request is only logged; OpenSpecialTask below works the same way.
        string url = Constant.VERSION;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { VersionSuccessCallback(s); }, (s) => { VersionFailCallback(s); });
        js.AddField("handler", eventKay);
        SentManager.GetInstance().PostRequest(url, js);
    }

    public void VersionSuccessCallback(params object[] ags)
    {
        Debug.Log(ags); 
    }

    public void VersionFailCallback(params object[] ags)
    {
        Debug.Log(ags); 
    }

    public void OpenSpecialTask()
    {
        string url = Constant.TOOL_OPENSPECIAL;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { OpenSpecialTaskSuccessCallback(s); }, (s) => { OpenSpecialTaskFailCallback(s); });
        js.AddField("handler", eventKay);
        SentManager.GetInstance().PostRequest(url, js);

    }
    public void OpenSpecialTaskSuccessCallback(params object[] ags)
    {
        Debug.Log(ags);
    }

    public void OpenSpecialTaskFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }

    public void ShowFullVideoAd()
    {
        // The stored data has a pos but no type, so the reply skips ConditionUpdate; success is
        // only logged.
        JSONObject js = new JSONObject();
        js.AddField("pos", "");
        var eventKay = Constant.GetEventKay();
        js.AddField("handler", eventKay);
        Handlers.AddStaticListener(eventKay, (s) => { ShowFullVideoAdSuccessCallback(s); }, (s) => { ShowFullVideoAdFailCallback(s); },js);
        SentManager.GetInstance().ShowFullVideoAd(js);
    }

    public void ShowFullVideoAdSuccessCallback(params object[] ags)
    {
        Debug.Log("--------------ShowFullVideoAdSuccessCallback"+ags[0]);
        
    }

    public void ShowFullVideoAdFailCallback(params object[] ags)
    {
        Debug.Log(ags);   
    }



    public void ShowRedEnvelopeVideo()
    {
        // Plays a rewarded video for pos red_packet. Type ad makes the reply run ConditionUpdate
        // first, and only after that succeeds does the success callback request the red envelope,
        // so the chain is video, then condition update, then GetRedEnvelope.
        JSONObject js = new JSONObject();
        js.AddField("pos", "red_packet");
        var eventKay = Constant.GetEventKay();
        js.AddField("type", Constant.ConditionType.ad);
        js.AddField("handler", eventKay);
        Handlers.AddStaticListener(eventKay, (s) => { ShowRedEnvelopeVideoSuccessCallback(s); }, (s) => { ShowRedEnvelopeVideoFailCallback(s); },js);
        SentManager.GetInstance().ADVideo(js);
    }

    public void ShowRedEnvelopeVideoSuccessCallback(params object[] ags)
    {
        Debug.Log("--------------ShowRedEnvelopeVideoSuccessCallback" + ags[0]);
        GetInstance().GetRedEnvelope();
	}


	public void ShowRedEnvelopeVideoFailCallback(params object[] ags)
	{
		Debug.Log (ags);
	}

    public void DoItWatchAdVideo(string pos)
    {
        // Same ad flow for a pos chosen by the caller; success only refreshes all UI.
        JSONObject js = new JSONObject();
        js.AddField("pos", pos);
        var eventKay = Constant.GetEventKay();
        js.AddField("type", Constant.ConditionType.ad);
        js.AddField("handler", eventKay);
        Handlers.AddStaticListener(eventKay, (s) => { DoItWatchAdVideoSuccessCallback(s); }, (s) => { DoItWatchAdVideoFailCallback(s); },js);
        SentManager.GetInstance().ADVideo(js);
    }

    public void DoItWatchAdVideoSuccessCallback(params object[] ags)
    {
        Debug.Log("--------------DoWatchAdVideoSuccessCallback" + ags[0]);
        GameMain.GetInstance().RefreshAllUI();
    }

    public void DoItWatchAdVideoFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }


    /// <summary>
    /// Ad flow for a task pos. The stored js comes back as handlersData in the reply, and the
    /// success callback uses its pos to claim the ad reward.
    /// </summary>
    public void TaskVideo(string pos)
    {
        JSONObject js = new JSONObject();
        js.AddField("pos", pos);
        var eventKay = Constant.GetEventKay();
        js.AddField("type", Constant.ConditionType.ad);
        js.AddField("handler", eventKay);
        Handlers.AddStaticListener(eventKay, (s) => { TaskVideoSuccessCallback(s); }, (s) => { TaskVideoFailCallback(s); }, js);
        SentManager.GetInstance().ADVideo(js);
    }

    public void TaskVideoSuccessCallback(params object[] ags)
    {
		Debug.Log("--------------TaskVideoSuccessCallback" + ags [0]);
        // UI refreshes before the completion check, so it runs even for an unfinished video.
        GameMain.GetInstance().RefreshAllUI();

        JSONObject jb = new JSONObject((string)ags[0]);

        // A missing is_complete counts as complete; only an explicit false stops the reward.
        if (jb.HasField("is_complete"))
        {
            Debug.Log("--------------TaskVideoSuccessCallback " + jb["is_complete"].b +" "+ ags[0]);
            if (!jb["is_complete"].b)
            {
                return;
            }
        }

        // handlersData exists only when the reply had a data field, and it is the object stored by
        // the request. If it has a reward_key, that key is forwarded; otherwise RewardAD gets only
        // the pos.
        if (jb.HasField("handlersData"))
        {
            Debug.Log("--------------handlersData data " + jb["handlersData"].ToString());
            Debug.Log("--------------handlersData data " + jb["handlersData"].HasField("reward_key"));
            if (jb["handlersData"].HasField("reward_key"))
            {
                RewardAD(jb["handlersData"]["pos"].str, jb["handlersData"]["reward_key"].str);
            }
            else
            {
                RewardAD(jb["handlersData"]["pos"].str);
            }
             
        }

        
    }

    public void TaskVideoFailCallback(params object[] ags)
    {
        Debug.Log(ags);  
    }

    /// <summary>
    /// Ad for pos prompt; a completed video leads to PromptItemAdd, which adds the help item.
    /// </summary>
    public void PromptVideo()
    {
        JSONObject js = new JSONObject();
        js.AddField("pos", "prompt");
        var eventKay = Constant.GetEventKay();
        js.AddField("type", Constant.ConditionType.ad);
        js.AddField("handler", eventKay);
        Handlers.AddStaticListener(eventKay, (s) => { PromptVideoSuccessCallback(s); }, (s) => { PromptVideoFailCallback(s); }, js);
        SentManager.GetInstance().ADVideo(js);
    }

    public void PromptVideoSuccessCallback(params object[] ags)
    {
        // As in TaskVideoSuccessCallback, the refresh comes before the completion check, and a
        // missing is_complete counts as complete.
        GameMain.GetInstance().RefreshAllUI();
        JSONObject jb = new JSONObject((string)ags[0]);
        if (jb.HasField("is_complete"))
        {
            if (!jb["is_complete"].b)
            {
                return;
            }
        }
        PromptItemAdd();
    }

    public void PromptVideoFailCallback(params object[] ags) {
        Debug.Log(ags);
    }

    /// <summary>
    /// The pos parameter only shapes the video request and its ConditionUpdate; the reward in
    /// MorePlayVideoSuccessCallback uses pos and reward_key from SuccessUI.uiData instead.
    /// </summary>
    public void GameOverMorePlayVideo(string pos)
    {
        JSONObject js = new JSONObject();
        js.AddField("pos", pos);
        var eventKay = Constant.GetEventKay();
        js.AddField("type", Constant.ConditionType.ad);
        js.AddField("handler", eventKay);
        Handlers.AddStaticListener(eventKay, (s) => { MorePlayVideoSuccessCallback(s); }, (s) => { MorePlayVideoFailCallback(s); }, js);
        SentManager.GetInstance().ADVideo(js);
    }
    public void MorePlayVideoSuccessCallback(params object[] ags)
	{
		Debug.Log("--------------MorePlayVideoSuccessCallback" + ags [0]);
        JSONObject jb = new JSONObject((string)ags[0]);

        if (jb.HasField("is_complete"))
        {
            if (!jb["is_complete"].b)
            {
                return;
            }
        }
        // The reward is claimed only when SuccessUI.uiData is present and its code is 0; otherwise
        // a completed video grants nothing here.
        if (SuccessUI.uiData != null && int.Parse(SuccessUI.uiData["code"].ToString()) == 0)
        {
            RewardAD(SuccessUI.uiData["data"]["pos"].str, SuccessUI.uiData["data"]["reward_key"].str);
        }
    }


	public void MorePlayVideoFailCallback(params object[] ags)
	{
		Debug.Log (ags);
	}
    /// <summary>
    /// Current withdrawal record page; LoadWithdrawalsRecord sets it, and the success callback
    /// reads and advances it.
    /// </summary>
    private int page;

    /// <summary>
    /// 请求兑换记录
    /// </summary>
    public void LoadWithdrawalsRecord(int mPage = 1)
    {
        // Each call registers a new key, so every page is a separate request with its own
        // listener.
        page = mPage;
        Debug.Log("-----------LoadWithdrawalsRecord------- page "+ page);
        string url = Constant.PAYHISTORY;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { LoadWithdrawalsRecordSuccessCallback(s); }, (s) => { LoadWithdrawalsRecordFailCallback(s); });
        js.AddField("handler", eventKay);
        js.AddField("page", page);
        SentManager.GetInstance().PostRequest(url, js);
    }

    public void LoadWithdrawalsRecordSuccessCallback(params object[] ags)
    {
        JSONObject js = new JSONObject((string)ags[0]);
        int code = int.Parse(js["code"].ToString());

        switch (code)
        {
            case 0:
                if(js["data"].Count >= 0)
                {
                    WithdrawalsRecordUI.GetInstance().RefreshList(js["data"], page);
                }
                break;
            case 1:
                break;
            case 2:
                break;
        }
       
        // Paging continues whatever the code was: while a page has entries, the next page is
        // requested. Example: page 1 with 10 entries leads to a request for page 2, and an empty
        // page 2 ends the loop.
        if(js["data"].Count > 0)
        {
            page++;
            LoadWithdrawalsRecord(page);
        }
    }

    public void LoadWithdrawalsRecordFailCallback(params object[] ags)
    {
        Debug.Log(ags[0]);
    }


    /// <summary>
    /// RefreshAllUICallBack runs right after the request is sent, not when the reply arrives; the
    /// reply is later passed whole to WithdrawUI.
    /// </summary>
    public void LoadPayList()
    {
        string url = Constant.PAYLIST;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { LoadPayListSuccessCallback(s); }, (s) => { LoadPayListFailCallback(s); });
        js.AddField("handler", eventKay);
        SentManager.GetInstance().PostRequest(url, js);
        GameMain.GetInstance().RefreshAllUICallBack();
    }

    public void LoadPayListSuccessCallback(params object[] ags)
    {
        Debug.Log(" --------------LoadPayListSuccessCallback  "+ags[0]);
        JSONObject js = new JSONObject((string)ags[0]);
        WithdrawUI.GetInstance().RefreshWithdraw(js);
    }

    public void LoadPayListFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }


	/// <summary>
	/// 请求兑换接口
	/// </summary>
	/// <param name="id">兑换选项的id</param>
	public void PayStart(int id)
	{
        Debug.Log("-------------------------PayStart-id " + id);
		string url = Constant.PAYSTART;
		JSONObject js = new JSONObject();
		var eventKay = Constant.GetEventKay();
		Handlers.AddStaticListener(eventKay, (s) => { PayStartSuccessCallback(s); }, (s) => { PayStartFailCallback(s); });
		js.AddField("handler", eventKay);
        js.AddField("id", id);
		SentManager.GetInstance().PostRequest(url, js);
	}

	public void PayStartSuccessCallback(params object[] ags)
	{
        Debug.Log("-------------------PayStartSuccessCallback   "+ags[0]);
		JSONObject js = new JSONObject((string)ags[0]);
		// The reply's msg is always shown as a toast before the code is checked.
		SentManager.GetInstance().ShowToastMsg(js["msg"].str);
		switch(int.Parse(js["code"].ToString()))
		{
			case 0:
				GameMain.GetInstance().RefreshAllUI();
				break;
			case 1:
			case 2:
				break;
            // This code starts LoginWX; a successful login then sets isTrial to 0 and reloads the
            // game.
            case 20513:
                Debug.Log("------------------code 20513 ");
                GetInstance().LoginWX();
                break;
        }
	}
	public void PayStartFailCallback (params object[] ags)
	{
        Debug.Log(ags);
	}

    /// <summary>
    /// ReawrdAd的数据接口
    /// </summary>
    public void RewardADConfig(string pos)
    {
        // On code 0 the reply's data opens the task complete UI; other codes do nothing.
        string url = Constant.REWARD_AD_CONFIG;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        Handlers.AddStaticListener(eventKay, (s) => { RewardADConfigSuccessCallback(s); }, (s) => { RewardADConfigFailCallback(s); });
        js.AddField("handler", eventKay);
        js.AddField("pos", pos);
        SentManager.GetInstance().PostRequest(url, js);
    }

    public void RewardADConfigSuccessCallback(params object[] ags)
    {
        JSONObject js = new JSONObject((string)ags[0]);
        Debug.Log("------------RewardADConfigSuccessCallback- "+js);
        int code = int.Parse(js["code"].ToString());
        switch (code)
        {
            case 0:
                GameCtrl.GetInstance().OpenTaskCompleteUI(js["data"]);
                break;
            case 1:
                break;
        }
        Debug.Log(ags[0]);
    }
    public void RewardADConfigFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }

    /// <summary>
    /// 普通奖励
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="reward_key"></param>
    public void Reward(string pos, string reward_key = null)
    {
        // reward_key is sent only when given. The stored js has no type, so the reply goes
        // straight to RewardSuccessCallback.
        string url = Constant.REWARD;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        js.AddField("handler", eventKay);
        if (reward_key != null)
        {
            js.AddField("reward_key", reward_key);
        }
        js.AddField("pos", pos);
        Handlers.AddStaticListener(eventKay, (s) => { RewardSuccessCallback(s); }, (s) => { RewardFailCallback(s); }, js);
        SentManager.GetInstance().PostRequest(url, js);
    }
    public void RewardSuccessCallback(params object[] ags)
    {
        Debug.Log("---------------------------RewardSuccessCallback-  "+ ags[0]);
        JSONObject js = new JSONObject((string)ags[0]);
        int code = int.Parse(js["code"].ToString());
        switch (code)
        {
            case 0:
                // If the reply's data.pos matches SuccessUI's pos, the level-success path runs:
                // after the animation it refreshes UI, closes SuccessUI and moves to the next
                // level. Any other pos, or missing SuccessUI data, takes the task complete path.
                if (SuccessUI.uiData != null && js["data"]["pos"].str.Equals(SuccessUI.uiData["data"]["pos"].str))
                {
                    GameCtrl.GetInstance().SuccessUI.GetComponent<SuccessUI>().PlayRewardAnimation(() => {
                        GameMain.GetInstance().RefreshAllUI();
                        GameCtrl.GetInstance().CloseSuccessUI();
                        GameMain.GetInstance().RewardNextLevelCallback();
                    });
                }
                else
                {
                    GameCtrl.GetInstance().TaskCompleteUI.GetComponent<TaskCompleteUI>().PlayRewardAnimation(() => {
                        GameMain.GetInstance().RefreshAllUI();
                        GameCtrl.GetInstance().CloseTaskCompleteUI();
                    });
                }
                
                break;
            
        }
    }

    public void RewardFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }
    /// <summary>
    ///  ReawrdAd接口
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="reward_key"></param>
    public void RewardAD(string pos,string reward_key=null)
    {
        Debug.Log("------------------------RewardAD- pos - " + pos);
        // Same request shape as Reward, sent to Constant.REWARDAD; the stored js comes back as
        // handlersData in the reply.
        string url = Constant.REWARDAD;
        JSONObject js = new JSONObject();
        var eventKay = Constant.GetEventKay();
        js.AddField("handler", eventKay);
        if (reward_key != null)
        {
            js.AddField("reward_key", reward_key);
        }
        js.AddField("pos", pos);
        Handlers.AddStaticListener(eventKay, (s) => { RewardADSuccessCallback(s); }, (s) => { RewardADFailCallback(s); },js);
        SentManager.GetInstance().PostRequest(url, js);
    }
    public void RewardADSuccessCallback(params object[] ags)
    {
        Debug.Log("---------------------------RewardADSuccessCallback-  " + ags[0]);
        JSONObject js = new JSONObject((string)ags[0]);
        int code = int.Parse(js["code"].ToString());
        switch (code)
        {
            case 0:
                // Unlike RewardSuccessCallback, the pos compared here is the one this request
                // sent, read from handlersData. Either path closes the current panel, sets up the
                // settlement UI with rate and diamond parsed as int, opens it and animates. Only
                // the level path calls MoreRewardNextLevelCallback.
                if (SuccessUI.uiData != null && js["handlersData"]["pos"].str.Equals(SuccessUI.uiData["data"]["pos"].str))
                {
                    GameCtrl.GetInstance().CloseSuccessUI();
                    // The settlement values are set with Init before OpenSettlementUI shows the
                    // panel.
                    GameCtrl.GetInstance().settlementUI.GetComponent<SettlementUI>().Init(int.Parse(js["data"]["rate"].ToString()), int.Parse(js["data"]["reward"]["diamond"].ToString()));
                    GameCtrl.GetInstance().OpenSettlementUI();
                    GameCtrl.GetInstance().settlementUI.GetComponent<SettlementUI>().PlayRewardAnimation(() => {
                        GameMain.GetInstance().RefreshAllUI();
                        GameCtrl.GetInstance().CloseSettlementUI();
                        GameMain.GetInstance().MoreRewardNextLevelCallback();
                    });
                }
                else
                {
                    GameCtrl.GetInstance().CloseTaskCompleteUI();
                    GameCtrl.GetInstance().settlementUI.GetComponent<SettlementUI>().Init(int.Parse(js["data"]["rate"].ToString()), int.Parse(js["data"]["reward"]["diamond"].ToString()));
                    GameCtrl.GetInstance().OpenSettlementUI();
                    GameCtrl.GetInstance().settlementUI.GetComponent<SettlementUI>().PlayRewardAnimation(() => {
                        GameMain.GetInstance().RefreshAllUI();
                        GameCtrl.GetInstance().CloseSettlementUI();
                    });
                }
                break;

        }
    }

    public void RewardADFailCallback(params object[] ags)
    {
        Debug.Log(ags);
    }

}
