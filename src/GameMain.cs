/*
 * Runs a Unity picture-matching level game: Awake wires up the UI singletons, Start requests
 * client config, and ClientConfigCallback either shows the protocol screen or refreshes user data.
 * Once RefreshAllUICallBack has been called three times it requests the level list,
 * StartUpdateAllBundle downloads the "data" bundle and one image bundle per stage, and
 * OnLoadBundlesComplete builds the first level. Each level is a model prefab whose Part children
 * hold Tile pairs sharing a numName. Update turns drags into part moves, and on release CheckMove
 * snaps a part onto its twin with LeanTween, locking and merging parts in lockDonePart mode. A win
 * plays a centring tween and reports to the server, and the next-level flow advances the stage
 * counters and rebuilds the model.
 */
using Jacovone.AssetBundleMagic;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 游戏管理器
/// </summary>
public class GameMain : MonoBehaviour
{
    public GameObject test1;//测试
    public GameObject test2;//测试
    public Camera mainCam;//主相机
    public Canvas mainCanvas;//主画布

    public Image testImage;//测试

    public Text errorText;//错误提示

    private GameObject go;//子弹
    private GameObject model;//模型预制体
    public static string btnName;//底部按钮

    private Vector3 screenSpace;//鼠标世界坐标
    /// <summary>
    /// World-space gap between the grabbed part and the pointer at press time; nomal-mode drags add
    /// it back each frame so the part keeps its grab point.
    /// </summary>
    private Vector3 offset;//物体在场景的坐标和物体在屏幕的坐标差
    /// <summary>
    /// Set when a press hits a "part" and cleared on release; both drag branches in Update move the
    /// part only while it is true.
    /// </summary>
    private bool isDrage = false;//判断物体是否可拖拽
    /// <summary>
    /// Set by CheckSuccess and cleared by ResetModel; while true, new presses and the prompt, home,
    /// task, withdraw and reset clicks are ignored.
    /// </summary>
    private bool isSuccess = false;

    /// <summary>
    /// Every Tile under the current model; InitMap links the two tiles sharing a numName through
    /// twinsTile.
    /// </summary>
    private Tile[] tileArray;//游戏碎片数组---两两一样
    /// <summary>
    /// One tile per pair, indexed by numName minus one, so numNames must run from 1 to half the
    /// tile count.
    /// </summary>
    private Tile[] mainTileArray;//游戏碎片数组---只有主碎片

    /// <summary>
    /// Tiles under the part just released, rebuilt on each CheckMove.
    /// </summary>
    private Tile[] drageTileArray;//拖拽碎片数组

    /// <summary>
    /// Last measured distance of each pair, indexed by numName minus one; CheckSuccess counts the
    /// entries below TILE_DISTANCE_MIN.
    /// </summary>
    private float[] tileDistanceArray;//碎片之间距离数组

    private Text rmbText;//现金文本
    private Text diamondText;//钻石文本
    /// <summary>
    /// True until the first OnLoadBundlesComplete; it keeps later bundle reloads and data refreshes
    /// from rebuilding the level or overwriting the stage.
    /// </summary>
    private bool isFirstLoad = true;//是否是进入游戏第一次加载
    /// <summary>
    /// Matched against each "version" entry of gameConfig in LoadGameConfig to pick the review
    /// flag.
    /// </summary>
    private string version = "1.2";//游戏版本号
    /// <summary>
    /// Duration in seconds of each snap tween in TileMoveTo2.
    /// </summary>
    private float moveTime = 0.1f;//移动时间
    /// <summary>
    /// Snap threshold; InitMap recomputes it per level from the level's suction value.
    /// </summary>
    private float tile_distance = Constant.TILE_DISTANCE_MAX;//碎片吸附距离
    public GameObject taskRedDot;//任务红点
    /// <summary>
    /// stage and level are advanced together in LevelNumsMoveNext; on first load stage is replaced
    /// by the server's value.
    /// </summary>
    private int stage = 1;//关卡
    private int level = 1;//第几关
    public GameObject hand;//教程手
    public PromptButton promptBtn;//提示按钮

    public int Level
    {
        get { return level; }
        set { level = value; }
    }
    //关卡最大值
    private static int level_max = 88;
    public static int Level_max
    {
        get { return level_max; }
        set { level_max = value; }
    }
    //异步加载的关卡数
    private static int load_how_level = 5;
    public static int Load_how_level
    {
        get { return load_how_level; }
        set { load_how_level = value; }
    }
    //提前加载关卡数
    private static int load_advance_level = 2;
    public static int Load_advance_level
    {
        get { return load_advance_level; }
        set { load_advance_level = value; }
    }
    //提取关卡
    public int withdrawStage = 5;
    //当前游戏名称
    private string levelName = "摩托车";
    //当前关卡数据
    private int levelDataIndex;
    public int LevelDataIndex
    {
        get
        {
            return levelDataIndex;
        }

        set
        {
            levelDataIndex = value;
        }
    }
    //是否打开权限设置
    public bool isOpenInstallPermission = false;
    //是否显示游戏协议
    public bool isShowProtocol = false;
    public bool isDisagreeProtocolExit = false;

    private Ray2D ray2d;//射线碰撞检测
    /// <summary>
    /// The part being dragged, or null when nothing is grabbed; in lockDonePart mode it is the
    /// top-level part above the hit object.
    /// </summary>
    private GameObject tempObj;
    /// <summary>
    /// Sibling index of tempObj before it was lifted to the last slot to draw on top; restored on
    /// release.
    /// </summary>
    private int tempObjSiblingIndex;
    private RaycastHit2D info;
    /// <summary>
    /// Shared scratch distance, written by CheckMove and by the tween callbacks in TileMoveTo2.
    /// </summary>
    private float m;//碎片距离

    /// <summary>
    /// quality1 and quality2 hold width times height of each tile's parent rect; CheckMove moves
    /// the part with the smaller area onto the larger one.
    /// </summary>
    private float quality1;//碎片一半径
    private float quality2;//碎片二半径
    /// <summary>
    /// Seconds since the last interstitial; Update adds each frame's delta and
    /// RewardNextLevelCallback compares it with NEXT_LEVEL_AD_INTERAL_TIME.
    /// </summary>
    private float aDTime=0;
    //碎片游戏模式
    private enum GameMode
    {
        /// <summary>
        /// nomal drags and snaps the single part under the pointer and checks success by pair
        /// distances.
        /// </summary>
        nomal = 0,
        /// <summary>
        /// lockDonePart drags whole merged groups, locks snapped parts together, merges them, and
        /// wins when one group remains.
        /// </summary>
        lockDonePart = 1,
    }
    /// <summary>
    /// No code here changes the mode, so the lockDonePart branches are the ones that run.
    /// </summary>
    private GameMode GameModeState = GameMode.lockDonePart;
    private Dictionary<string, Action> eventDictionary = new Dictionary<string, Action>();
    //提示次数
    private int helpCount = 0;

    //红包类型
    private int redPacketType = 0;
    //签到广告次数
    private int adCount = 0;
    //红点数量
    private int taskRedDotNum = 0;
    //红包数据
    public struct RedPacket
    {
        /// <summary>
        /// IsRedEnvelope fires when Stage minus one equals this value, that is, right after
        /// NextLevel has moved past that stage.
        /// </summary>
        public int next_stage;//下个红包关卡（金币或现金）
        public int type;//红包类型 0=没有 1=金币 2=钱
        public int reward_count;//金币的话就是金币数，钱就是金额
        public int reward_times;//翻倍次数
    }
    public RedPacket redPacketData;
    public Text levelText;
    public Text nextRedEnvelopeLevelText;
    //游戏数据
    private JSONObject userGameData;
    //钻石单位
    private string diamondUnit = "";
    public GameObject gameModel
    {
        get { return model; }
        set { model = value; }
    }
    public int Stage
    {
        get
        {
            return stage;
        }

        set
        {
            stage = value;
        }
    }
    public string Version
    {
        get { return version; }
        set { version = value; }
    }

    //单列
    private static GameMain instance = null;
    public static GameMain GetInstance()
    {
        return instance;
    }
    //碎片移动列表
    private List<GameObject> tileMovePartList = new List<GameObject>();
    //退出游戏事件
    private float quitTime = 2.0f;
    private float ON_QUIT_TIME = 2.0f;
    /// <summary>
    /// Replaced by full_video_duration from the client config.
    /// </summary>
    private static float NEXT_LEVEL_AD_INTERAL_TIME = 40;
    //临时物体列表
    private List<GameObject> tempObjList = new List<GameObject>();
    /// <summary>
    /// Pointer world position from the previous frame; lockDonePart drags move the part by the
    /// change since then.
    /// </summary>
    private Vector3 lastMousePosition;
    //下载进度
    private AssetBundleMagic.Progress p;
    //已加载的资源包
    private AssetBundle tempAB;

    #region 属性设置(游戏从这里开始加载)
    /// <summary>
    /// The singleton is set before the Init calls run. Each Find path must exist under the scene's
    /// Canvas or ConnectManager object, or the GetComponent call on it fails.
    /// </summary>
    private void Awake()
    {
        instance = this;

        mainCam = Camera.main;
        mainCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        diamondText = mainCanvas.transform.Find("diamond/diamondText").GetComponent<Text>();
        rmbText = mainCanvas.transform.Find("diamond/rmbText").GetComponent<Text>();
        transform.GetComponent<GameCtrl>().Init();
        mainCanvas.transform.Find("WithdrawUI").GetComponent<WithdrawUI>().Init();
        mainCanvas.transform.Find("TaskUI").GetComponent<TaskUI>().Init();
        mainCanvas.transform.Find("WithdrawalsRecordUI").GetComponent<WithdrawalsRecordUI>().Init();
        mainCanvas.transform.Find("TurntableRecordUI").GetComponent<TurntableRecordUI>().Init();
        mainCanvas.transform.Find("TurntableHelpUI").GetComponent<TurntableHelpUI>().Init();
        GameObject.Find("ConnectManager").GetComponent<SentManager>().Init();
        GameObject.Find("ConnectManager").GetComponent<ConnectManager>().Init();
        mainCanvas.transform.Find("HelpUI").GetComponent<HelpUI>().Init();
    }
    #endregion
    private void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Application.targetFrameRate = 60;
        // The drag limits are fractions of the screen in pixels: on a 1080x1920 screen, top is
        // 1728, bottom 288, left 75.6 and right 1004.4.
        moveRangeTop = Screen.height * 0.9f;
        moveRangeLeft = Screen.width * 0.07f;
        moveRangeRight = Screen.width * 0.93f;
        moveRangeBottom = Screen.height * 0.15f;

        //开启打印日志
        if (Debug.isDebugBuild)
        {
            Debug.unityLogger.logEnabled = true;
        }
        else
        {
            Debug.unityLogger.logEnabled = false;
        }
        //获取配置
        LoadClientConfig();

        Debug.Log("-------------------token " + (string.IsNullOrEmpty(SentManager.GetInstance().GetUserToken()) ? "<empty>" : "<hidden>"));
        //判断是否从未登录
        if (PlayerPrefs.GetInt("isTrial", 1) == 0)
        {
            if (SentManager.GetInstance().IsLogin())
            {
                JSONObject jo = SentManager.GetInstance().GetUserInfo();
                WithdrawUI.GetInstance().SetWXData(jo);
            }
            else
            {
                GameCtrl.GetInstance().OpenWXLoadingUI();
            }
        }

        // AudioCtrl is spawned only if no object with that tag exists, so reloading the scene does
        // not add a second one.
        if (GameObject.FindGameObjectWithTag("AudioCtrl") == null)
        {
            Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/Audio/AudioCtrl"));
        }
    }
    /// <summary>
    /// 连接服务器给图片服务器地址
    /// </summary>
    public void LoadClientConfig()
    {
        Debug.Log("-------------------LoadClientConfig ");

        Debug.Log("-------------------token " + (string.IsNullOrEmpty(SentManager.GetInstance().GetUserToken()) ? "<empty>" : "<hidden>"));
        // Shows the loading UI and starts the config request; nothing in this method waits for the
        // reply.
        GameCtrl.GetInstance().OpenLoadingUI();
        ConnectManager.GetInstance().ClientConfig();


    }
    /// <summary>
    /// 配置回调
    /// </summary>
    /// <param name="jo"></param>
    public void ClientConfigCallback(JSONObject jo)
    {
        // The config fields are read only when the reply text is not empty. int.Parse and
        // float.Parse throw if a field is missing or not numeric.
        Debug.Log(jo.ToString());
        if (!Constant.IsNullStr(jo.ToString()))
        {
            Load_advance_level = int.Parse(jo["pre_load_stage"].str);
            NEXT_LEVEL_AD_INTERAL_TIME = float.Parse(jo["full_video_duration"].str);
            isShowProtocol = Constant.IntToBool(int.Parse(jo["show_protocol"].ToString()));
            isDisagreeProtocolExit = Constant.IntToBool(int.Parse(jo["disagree_protocol_exit"].ToString()));
            isOpenInstallPermission = Constant.IntToBool(int.Parse(jo["is_open_install_permission"].str));
            withdrawStage = int.Parse(jo["withdraw_stage"].str);

        }
        // The protocol screen opens, and loading stops here, when the protocol is enabled and has
        // never been shown, or when it must be accepted and has not been. Example: show_protocol 1
        // with "showdProtocol" still 0 opens it.
        if ((isShowProtocol && PlayerPrefs.GetInt("showdProtocol", 0) == 0) || (isShowProtocol && isDisagreeProtocolExit && PlayerPrefs.GetInt("isProtocolOK", 0) == 0))
        {
            GameCtrl.GetInstance().OpenProtectionGuidelinesUI();
            return;
        }

        errorText.text = "连接服务器...";
        // Loading continues with the three data requests; the bundle update starts from
        // RefreshAllUICallBack.
        RefreshAllUI();


    }
    /// <summary>
    /// Counts RefreshAllUICallBack calls. The bundle update starts only on exactly the third call,
    /// so later refreshes, such as the one in OnClickNextLevelBtn, do not start it again.
    /// </summary>
    int refreshUINum = 0;
    /// <summary>
    /// 刷新界面回调
    /// </summary>
    public void RefreshAllUICallBack()
    {
        refreshUINum++;
        if (refreshUINum == 3)
        {
            UpdateAllBundle();
        }
    }
    /// <summary>
    /// 领取红包时候判断
    /// </summary>
    /// <returns></returns>
    public bool IsRedEnvelope()
    {
        Debug.Log("--------------------------RRRRRed envelope stage " + stage + "   next s " + redPacketData.next_stage + "   type  " + redPacketData.type);
        // Example: next_stage 10 and type 1; after stage 10 is cleared, LevelNumsMoveNext makes
        // Stage 11, 11 - 1 equals 10, and the method returns true.
        if (Stage - 1 == redPacketData.next_stage && redPacketData.type > 0)
        {
            Debug.Log("---------------------------has red envelope stage " + stage + "   next s " + redPacketData.next_stage + "   type  " + redPacketData.type);
            return true;
        }
        return false;
    }
    /// <summary>
    /// 刷新所有界面
    /// </summary>
    public void RefreshAllUI()
    {
        // Three requests, the same count that RefreshAllUICallBack waits for.
        ConnectManager.GetInstance().LoadGameData();
        ConnectManager.GetInstance().LoadTaskData();
        ConnectManager.GetInstance().LoadPayList();



    }
    /// <summary>
    /// 消除任务红点
    /// </summary>
    public void ClearTaskRedDotNum()
    {
        taskRedDotNum = 0;
        taskRedDot.GetComponentInChildren<Text>().text = taskRedDotNum.ToString();
        taskRedDot.SetActive(false);
    }
    /// <summary>
    /// 消减任务数量红点
    /// </summary>
    public void SubTaskRedDotNum()
    {
        // The badge stays visible while the count is 1 or more; once it drops below 1,
        // ClearTaskRedDotNum resets it to 0 and hides it.
        this.taskRedDotNum--;
        taskRedDot.GetComponentInChildren<Text>().text = taskRedDotNum.ToString();
        taskRedDot.SetActive(true);
        if (taskRedDotNum < 1)
            ClearTaskRedDotNum();
    }
    /// <summary>
    /// 增加任务红点数量
    /// </summary>
    public void AddTaskRedDotNum()
    {
        taskRedDotNum++;
        taskRedDot.GetComponentInChildren<Text>().text = taskRedDotNum.ToString();
        taskRedDot.SetActive(true);
    }
    /// <summary>
    /// 请求关卡列表
    /// </summary>
    /// <param name="jo"></param>
    private void UpdateAllBundle(JSONObject jo = null)
    {
        // Requests the list up to stage plus DataManager's remainder plus one; for example, stage
        // 3 with a remainder of 2 asks for 6.
        ConnectManager.GetInstance().LoadLevelList(stage + DataManager.GetLevelNumRemainder() + 1);

    }
    /// <summary>
    /// 开始更新所有资源包
    /// </summary>
    public void StartUpdateAllBundle(JSONObject jo = null)
    {
        // jo must carry data.res_url and data.stages. The base URL is set before any download, and
        // the old "data" bundle is unloaded so a fresh copy can load.
        AssetBundleMagic.Instance.BundlesBaseUrl = jo["data"]["res_url"].str;
        AssetBundleMagic.UnloadBundle("data", true);//释放资源
        GameCtrl.GetInstance().SetLoadingProgress(0);
        //下载Versions.txt
        AssetBundleMagic.DownloadVersions(
     delegate (string v) {
         Debug.Log("Versions.txt downloaded: " + v);

         LoadBundles(jo["data"]["stages"]);
     }
     ,
     delegate (string error) {
         Debug.LogError(error);
         Debug.LogWarning("The ChunkManager can't download versions. This will disable cache on bundle versions.");
         LoadBundles(jo["data"]["stages"]);
     });

    }
    private void LoadGameConfig(AssetBundle ab)
    {
        // t defaults to "1". The last entry whose version matches the local version wins; "1"
        // hides the diamond panel and three bottom buttons, "0" shows them, and any other value
        // leaves them unchanged.
        JSONObject jo = new JSONObject(ab.LoadAsset<TextAsset>("gameConfig").ToString());
        string t = "1";
        for (int i = 0; i < jo["data"].Count; i++)
        {
            if (jo["data"][i]["version"].ToString() == version)
                t = jo["data"][i]["review"].ToString();
        }
        switch (t)
        {

            case "1":
                mainCanvas.transform.Find("diamond").gameObject.SetActive(false);
                mainCanvas.transform.Find("lowBar/myButton").gameObject.SetActive(false);
                mainCanvas.transform.Find("lowBar/taskButton").gameObject.SetActive(false);
                mainCanvas.transform.Find("lowBar/homeButton").gameObject.SetActive(false);
                break;
            case "0":
                mainCanvas.transform.Find("diamond").gameObject.SetActive(true);
                mainCanvas.transform.Find("lowBar/myButton").gameObject.SetActive(true);
                mainCanvas.transform.Find("lowBar/taskButton").gameObject.SetActive(true);
                mainCanvas.transform.Find("lowBar/homeButton").gameObject.SetActive(true);
                break;
        }
    }
    //加载所有的Bundle包
    public void LoadBundles(JSONObject jo)
    {
        // The order matters: levelData must load before GetLevelMax reads it, the map and game
        // config follow, and the image bundles load last. Only after all of them does
        // OnLoadBundlesComplete build the level. A failed download shows the timeout text and
        // reloads the scene.
        AssetBundleMagic.UnloadBundle("data", true);
        //下载AB包文件
        AssetBundleMagic.DownloadUpdatedBundle("data",
         delegate (AssetBundleMagic.Progress progress) {
         },
         delegate (AssetBundle ab) {
             //把文本txt给程序用，作为配置且可以由服务器更新
             DataManager.LoadString(ab.LoadAsset<TextAsset>("levelData").text, "levelData");//加载关卡数据
                                                                                            //读取静态数据LEVEL_MAX
             Level_max = DataManager.GetLevelMax();
             DataManager.LoadMapData(ab);//读取MapConfig数据
             LoadGameConfig(ab);
             DataManager.GetABName(LevelDataIndex);//获取当前关卡asset包名
             LoadABs2(jo, () => {
                 OnLoadBundlesComplete();
             });
         },
         delegate (string error) {
             errorText.enabled = true;
             errorText.text = "服务器连接超时，请稍后再试。";
             Debug.LogError(error);
             ReloadGame();
         }
         );
    }
    public void ReloadGame()
    {
        // Clears DataManager's state, then reloads "OneScene", which runs Awake and Start again
        // from the config request.
        DataManager.Clear();
        UnityEngine.SceneManagement.SceneManager.LoadScene("OneScene");//重新读取AB资源加载
    }
    //点击下一关
    public void OnClickNextLevelBtn()
    {

        // Acts only when SuccessUI has response data with code 0. Status 1 refreshes the data and
        // advances at once; any other status sends a Reward request with the response's pos and
        // reward_key.
        if (SuccessUI.uiData != null && int.Parse(SuccessUI.uiData["code"].ToString()) == 0)
        {
            if (int.Parse(SuccessUI.uiData["data"]["status"].ToString()) == 1)
            {
                GetInstance().RefreshAllUI();
                GameCtrl.GetInstance().CloseSuccessUI();
                GetInstance().RewardNextLevelCallback();
            }
            else
            {
                ConnectManager.GetInstance().Reward(SuccessUI.uiData["data"]["pos"].str, SuccessUI.uiData["data"]["reward_key"].str);
            }
        }
        Debug.Log("-------------------OnClickNextLevelBtn ");
    }
    //广告回调
    public void RewardNextLevelCallback()
    {
        // Stage is tested before it is advanced. Example: interval 40, aDTime 45, stage 6 shows an
        // interstitial and resets the timer; stage 5 or aDTime 30 skips the ad. Both branches
        // advance the level.
        CheckLoadNextLevelsAsset();
        Debug.Log("------------------ShowInsterAd-------------------aDTime---" + aDTime + "--- time" + NEXT_LEVEL_AD_INTERAL_TIME);

        if (aDTime > NEXT_LEVEL_AD_INTERAL_TIME && stage >5)
        {
            Debug.Log("------------------------------------------ShowInsterAd--");
           aDTime = 0;
            //播放插屏        
            ConnectManager.GetInstance().ShowFullVideoAd();
            LevelNumsMoveNext();
            NextLevel();
        }
        else
        {
            LevelNumsMoveNext();
            NextLevel();
        }
    }
    /// <summary>
    /// Advances like RewardNextLevelCallback but never shows the interstitial.
    /// </summary>
    public void MoreRewardNextLevelCallback()
    {
        CheckLoadNextLevelsAsset();
        LevelNumsMoveNext();
        NextLevel();
    }

    private bool CheckLoadNextLevelsAsset()
    {
        // When DataManager says the loaded list is close to its end, the list and bundles are
        // fetched again. isFirstLoad is false by then, so finishing the reload does not rebuild
        // the level being played.
        if (DataManager.IsLoadLevellistLevel())
        {   //距离最后level5个资源时提前加载后续关卡资源，并且读LEVELDATA数据
            Debug.Log("--------------------CheckLoadNextLevelsAsset");
            UpdateAllBundle();
            return true;
        }
        return false;
    }
    //关卡数值数据到下一关
    private void LevelNumsMoveNext()
    {
        Debug.Log("------------------  LevelNumsMoveNext  ");
        // The three counters move together, and the new Stage is sent to SentManager as the
        // highest level reached.
        stage++;
        level++;
        levelDataIndex++;

        SentManager.GetInstance().SetMaxLevel(Stage);
    }
    /// <summary>
    /// 切换到下一个关卡
    /// </summary>
    public void NextLevel()
    {
        GameCtrl.GetInstance().OpenHomeUI();
        // ResetModel builds the level at the current LevelDataIndex, so LevelNumsMoveNext must run
        // before this call.
        ResetModel();//Model内有维护LEVELDATA的index，调LEVELINDEX之后加载model进入游戏
        GameCtrl.GetInstance().CloseSuccessUI();
        if (IsRedEnvelope())
        {
            GameCtrl.GetInstance().OpenRedEnvelopeUI();
        }


        // The permission UI opens only when the config enables it, the player has just reached the
        // stage after withdrawStage, and ad permission has not been granted.
        if (isOpenInstallPermission && Stage == withdrawStage + 1&&!SentManager.GetInstance().IsAdPermission())
        {

            GameCtrl.GetInstance().OpenTaskADAuthorityUI();
        }
    }



    /// <summary>
    /// Bundle包全部读取成功
    /// </summary>
    void OnLoadBundlesComplete()
    {
        Debug.Log("  ------------  OnLoadBundlesComplete ");
        // The model's textures come from the image bundles, so the first level can be built only
        // after they have loaded.
        if (isFirstLoad)
        {//使用刷新model进入游戏，因为model使用的texture都在bundle中在reset之前要载入，使用model.reset刷新进入游戏
            Debug.Log("  ------------  OnLoadBundlesComplete ");
            DataManager.GetInstance();
            ResetModel();
            GameCtrl.GetInstance().CloseLoadingUI();
            GameCtrl.GetInstance().CloseSuccessUI();
        }
        if (isFirstLoad)
            isFirstLoad = false;


    }

    /// <summary>
    /// 初始化加载图片
    /// </summary>
    /// <param name="jo"></param>
    void LoadABs2(JSONObject jo, System.Action onComplete = null)
    {
        // levelSum counts both finished and failed downloads, so onComplete runs once when the
        // count reaches jo.Count, even if some bundles fail. iName is declared inside the loop, so
        // each callback keeps its own bundle name.
        int levelSum = 0;
        DataManager.ClearImageAsset();
        for (int i = 0; i < jo.Count; i++)
        {
            string iName = jo[i]["res_path"].str;
            if (!DataManager.GetImageAsset(iName, out tempAB))//如果asset已存在不再加载
            {
                AssetBundleMagic.UnloadBundle(iName, true);//释放资源
                p = AssetBundleMagic.DownloadBundle(iName,
                    delegate (AssetBundle ab)
                    {
                        DataManager.SetImageAsset(iName, ab);
                        if (++levelSum == jo.Count)
                        {
                            if (onComplete != null)
                                onComplete();
                        }
                    },
                    delegate (string error)
                    {
                        errorText.enabled = true;
                        Debug.LogError(error);
                        if (++levelSum == jo.Count)
                        {
                            if (onComplete != null)
                                onComplete();
                        }
                    }
                    );
            }
        }
    }

    /// <summary>
    /// 得到用户红包金额（人民币）
    /// </summary>
    /// <returns></returns>
    public double GetRMBNUM()
    {
        // Reads from the last RefreshGameData; before the first call userGameData is null.
        return double.Parse(userGameData["amount"].ToString());
    }
    public void RefreshGameData(JSONObject jo)
    {
        userGameData = jo;
        // The server stage is taken only on first load so later refreshes do not jump levels. A
        // stage above 1 sets the tutorial step to 4, which skips the tutorial.
        if (isFirstLoad)
        {
            Stage = int.Parse(jo["stage"].ToString());
            levelText.text = "第" + Stage + "关";
            if (Stage > 1)
            {
                HelpUI.GetInstance().StepNum = 4;
                PlayerPrefs.SetInt("helpStepNum", 4);
            }
        }
        // Shows the diamonds left, total minus used, in ConvertToKMG format followed by its unit.
        diamondText.text = Constant.ConvertToKMG(int.Parse(jo["total_diamond"].ToString()) - int.Parse(jo["used_diamond"].ToString()), out diamondUnit, 2) + diamondUnit;
        redPacketData.next_stage = int.Parse(jo["red_packet"]["next_stage"].ToString());
        redPacketData.type = int.Parse(jo["red_packet"]["type"].ToString());
        redPacketData.reward_count = int.Parse(jo["red_packet"]["reward_count"].ToString());
        redPacketData.reward_times = int.Parse(jo["red_packet"]["reward_times"].ToString());
        // Example: an amount of 0.3 shows as "≈0.30元".
        rmbText.text = "≈" + float.Parse(jo["amount"].ToString()).ToString("F2")+"元";
        promptBtn.SetNumText(int.Parse(jo["help_count"].ToString()));
        this.redPacketType = int.Parse(jo["help_count"].ToString());
        this.adCount = int.Parse(jo["ad_count"].ToString());
        RefreshNextRedEnvelopeLevelText();

    }
    private void RefreshNextRedEnvelopeLevelText()
    {
        // Example: next_stage 10 and Stage 8 show "3 levels to unlock". When type is 0 or the
        // count is zero or below, the text is hidden.
        if (redPacketData.type > 0 && (redPacketData.next_stage - Stage + 1) > 0)
        {

            nextRedEnvelopeLevelText.text = "再过" + (redPacketData.next_stage - Stage + 1).ToString() + "关解锁红包";
            nextRedEnvelopeLevelText.gameObject.SetActive(true);
        }
        else
            nextRedEnvelopeLevelText.gameObject.SetActive(false);
    }
    //初始化模型
    void InitMap()
    {
        tileMovePartList.Clear();
        // An existing object tagged Model is reused; otherwise the prefab is created under the
        // game menu UI.
        model = GameObject.FindGameObjectWithTag("Model");
        if (model == null)
        {
            model = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/ModelPrefab"), GameCtrl.GetInstance().GameMenuUI.transform);
        }

        DataManager.GetInstance().InitMap(ref model, LevelDataIndex);
        model.GetComponent<Model>().partArray = model.GetComponentsInChildren<Part>();
        tileArray = model.GetComponentsInChildren<Tile>();
        // Sized for an even tile count. Example: numNames 1,1,2,2,3,3 give three entries at
        // indices 0 to 2, each set to the later tile of its pair in tileArray order.
        mainTileArray = new Tile[tileArray.Length / 2];
        levelText.text = "第" + Stage + "关";
        Debug.Log("--------------------(redPacketData.next_stage - Stage + 1)-- Stage " + Stage + "    " + (redPacketData.next_stage - Stage + 1));
        RefreshNextRedEnvelopeLevelText();
        // Example: a suction of 50 gives a threshold of 0.5 times PIXELRATE.
        tile_distance = DataManager.GetSuction(LevelDataIndex)  *Constant.PIXELRATE*0.01f;

        tileDistanceArray = new float[tileArray.Length / 2];//碎片之间配对数距离
        //整理游戏碎片数组---将两两一样的放在两个数组内(元素是一样的内存位置)---碎片配对
        for (int i = 0; i < tileArray.Length; i++)
        {
            for (int j = 0; j < tileArray.Length; j++)
            {
                if (tileArray[i] != tileArray[j] && tileArray[i].numName == tileArray[j].numName)
                {
                    tileArray[i].twinsTile = tileArray[j];
                    mainTileArray[int.Parse(tileArray[i].numName) - 1] = tileArray[i];
                }
            }
        }
        //强制改变碎片距离
        for (int i = 0; i < tileDistanceArray.Length; i++)
        {
            // Every pair starts at 100, so as long as TILE_DISTANCE_MIN is below 100 no pair
            // counts as done until CheckMove or a snap measures it.
            tileDistanceArray[i] = 100f;
        }
        //随机播放部件摇摆动画
        PlaySway(model);
        for (int i = 0; i < model.transform.childCount; i++)
        {
            PlaySway(model.transform.GetChild(i).gameObject);
        }
        // Tutorial step 1 starts only on stage 1 before step 4, using the model's second and first
        // children.
        if (HelpUI.GetInstance().StepNum < 4 && GetInstance().Stage == 1)
        {
            HelpUI.GetInstance().CheckHelp(1, GetInstance().gameModel.transform.GetChild(1).gameObject, GetInstance().gameModel.transform.GetChild(0).gameObject);
        }
    }
    /// <summary>
    /// 播放部件正余弦运动
    /// </summary>
    /// <param name="go"></param>
    private void PlaySway(GameObject go)
    {
        // range lies between 0.5 and 1 and sets both size and direction. Example: range 0.8 uses
        // the right-down-left path with 5.6-unit offsets and a 10.4-second loop. The repeated
        // first and last points act as LeanTween spline end controls, and a repeat of -1 loops
        // forever.
        int len = 7;
        Vector3 v = go.transform.localPosition;
        float range = UnityEngine.Random.Range(0.5f, 1);
        Vector3[] aPos;
        if (range > 0.75f)
        {
            aPos = new[] { v, v, v + Vector3.right * len * range, v + Vector3.down * len * range, v + Vector3.left * len * range, v, v };
        }
        else
        {
            aPos = new[] { v, v, v + Vector3.left * len * range, v + Vector3.up * len * range, v + Vector3.right * len * range, v, v };
        }
        // Any running tween on the object is cancelled first so sways do not stack.
        LeanTween.cancel(go);
        go.LeanMoveSplineLocal(aPos, 8f + 3f * range).setRepeat(-1);

    }
    //重置
    /// <summary>
    /// 重置关卡
    /// </summary>
    public void ResetModel()
    {
        string path = "Prefabs/ModelPrefab";
        isSuccess = false;

        //将游戏拼图清理掉
        DestroyImmediate(model);
        tempObj = null;
        GameObject m = Resources.Load<GameObject>(path);
        if (m == null)
            m = Resources.Load<GameObject>("Prefabs/ModelPrefab");

        model = Instantiate<GameObject>(m, GameCtrl.GetInstance().GameMenuUI.transform);
        InitMap();
    }
    /// <summary>
    /// 点击提示按钮
    /// </summary>
    public void OnClickPromptButton()
    {

        if (isSuccess) return;
        // While playerImg is shown, the hint comes from a video; otherwise a hint item is used
        // through the server.
        if (promptBtn.playerImg.activeSelf)
        {
            ADManager.GetInstance().PlayPromptVideo();
        }
        else
        {
            ConnectManager.GetInstance().PromptItemUse();
        }

    }
    public void PlayPrompt()
    {
        for (int i = 0; i < mainTileArray.Length; i++)
        {
            // The first pair that is still apart and sits in different top-level parts gets moved;
            // break limits each hint to one pair.
            if (Vector3.Distance(mainTileArray[i].transform.position, mainTileArray[i].twinsTile.transform.position) > Constant.TILE_DISTANCE_MIN && Constant.GetTopPart(mainTileArray[i].transform) != Constant.GetTopPart(mainTileArray[i].twinsTile.transform))
            {
                TileMoveTo2(mainTileArray[i], mainTileArray[i].twinsTile);//模型1动
                break;
            }
        }
    }
    /// <summary>
    /// 点击跳过关卡
    /// </summary>
    public void OnClickJumpOver()
    {
        // Rebuilds the current level; the stage and data indices stay unchanged.
        ResetModel();
    }
    /// <summary>
    /// 点击首页按钮
    /// </summary>
    public void OnClickHomeBtn()
    {
        if (isSuccess) return;
        GameCtrl.GetInstance().OpenHomeUI();
    }
    /// <summary>
    /// 点击任务按钮
    /// </summary>
    public void OnClickTaskUIBtnl()
    {
        if (isSuccess) return;

        GameCtrl.GetInstance().OpenTaskUI();
    }
    /// <summary>
    /// 点击提现
    /// </summary>
    public void OnClickWithdrawl()
    {
        if (isSuccess) return;
        GameCtrl.GetInstance().OpenMyInfoUI();
    }
    /// <summary>
    /// 点击重置关卡
    /// </summary>
    public void OnClickResetModel()
    {
        if (isSuccess) return;
        ResetModel();

    }
    /// <summary>
    /// 重置广告计时
    /// </summary>
    public void ResetADTime()
    {
        aDTime = 0;
    }
    void Update()
    {
        // The ad timer runs every frame, including while UIs are open.
        aDTime += Time.deltaTime;
        if (GameCtrl.GetInstance().loadingUI.activeSelf && p != null)
        {

            GameCtrl.GetInstance().SetLoadingProgress(p.GetProgress());
        }
        // Input is ignored during multi-touch.
        if (Input.touchCount > 1) return;
        if (Input.GetMouseButtonDown(0))
        {
            // A press is ignored while any UI is open, after a win, or while a snap tween is still
            // running.
            if (GameCtrl.GetInstance().HasOpenSomeUI()) return;
            if (isSuccess) return;
            if (tileMovePartList.Count > 0) return;
            // A zero-direction 2D ray makes this a point test at the pointer's world position.
            ray2d = new Ray2D(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);//重载方法
            info = Physics2D.Raycast(ray2d.origin, ray2d.direction);
            lastMousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (info.collider != null)
            {
                if (info.transform.gameObject.CompareTag("part"))
                {
                    isDrage = true;
                    switch (GameModeState)
                    {
                        case GameMode.nomal:
                            tempObj = info.transform.gameObject;
                            break;
                        case GameMode.lockDonePart:
                            tempObj = Constant.GetTopPart(info.transform).gameObject;
                            // During tutorial steps 1 to 3 only target1 can be grabbed, and its
                            // press position is kept so a miss can put it back.
                            if (HelpUI.GetInstance().StepNum == 1 || HelpUI.GetInstance().StepNum == 2 || HelpUI.GetInstance().StepNum == 3)
                            {
                                if (tempObj != HelpUI.GetInstance().target1) { tempObj = null; return; }
                                onMousebtnDownPartPos = tempObj.transform.position;
                            }
                            break;
                    }
                    tempObjSiblingIndex = tempObj.transform.GetSiblingIndex();
                    // Moving the part to the last sibling draws it above the others while dragged.
                    tempObj.transform.SetSiblingIndex(tempObj.transform.parent.childCount - 1);

                    offset = tempObj.transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Stops the part's sway so it follows only the pointer.
                    LeanTween.cancel(tempObj);
                }
            }
            else
            {
                tempObj = null;
            }
        }

        if (Input.GetMouseButton(0))
        {
            if (tileMovePartList.Count > 0) return;
            if (tempObj == null)
                return;//如果鼠标没有选中物体则返回
            switch (GameModeState)
            {
                case GameMode.nomal:
                    if (isDrage)
                    {
                        tempObj.transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition) + offset; //得到应该显示在屏幕的坐标值赋给物体在场景种的坐标
                    }
                    break;
                case GameMode.lockDonePart:
                    if (isDrage)
                    {
                        // The screen position is clamped first, then the part moves by the world
                        // change since the last frame. Example: a pointer moving from x 500 to x
                        // 520 moves the part by the world width of 20 pixels, while a pointer held
                        // above the top limit leaves the part still.
                        tempRangeMousev3 = RangeMousePosition(Input.mousePosition);
                        tempObj.transform.position = tempObj.transform.position + Camera.main.ScreenToWorldPoint(tempRangeMousev3) - lastMousePosition;
                        lastMousePosition = Camera.main.ScreenToWorldPoint(tempRangeMousev3);
                    }
                    break;
            }

        }
        if (Input.GetMouseButtonUp(0))
        {
            if (tempObj == null)
                return;
            // The original draw order is restored before checking, because a merge can change the
            // hierarchy.
            tempObj.transform.SetSiblingIndex(tempObjSiblingIndex);
            OnMouseButtonUp(tempObj);
            isDrage = false;
            tempObj = null;
            tempObjSiblingIndex = 0;
            info = new RaycastHit2D();

        }
        // Escape is a double press: within ON_QUIT_TIME of the previous press the app quits,
        // otherwise a toast appears and the timer restarts.
        quitTime += Time.deltaTime;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (quitTime < ON_QUIT_TIME)
            {
                Application.Quit();
            }
            else
            {
                quitTime = 0;
                SentManager.GetInstance().ShowToastMsg("再次点击后退键退出游戏!");
            }
        }
    }
    Vector3 tempRangeMousev3;
    Vector3 onMousebtnDownPartPos;
    float moveRangeTop;
    float moveRangeLeft;
    float moveRangeRight;
    float moveRangeBottom;
    public Vector3 RangeMousePosition(Vector3 v3)
    {
        // Clamps a screen point into the drag limits from Start; on a 1080x1920 screen, (2000,
        // 100) becomes (1004.4, 288).
        v3.y = v3.y > moveRangeTop ? moveRangeTop : v3.y;
        v3.y = v3.y < moveRangeBottom ? moveRangeBottom : v3.y;
        v3.x = v3.x > moveRangeRight ? moveRangeRight : v3.x;
        v3.x = v3.x < moveRangeLeft ? moveRangeLeft : v3.x;
        return v3;
    }
    /// <summary>
    /// 鼠标弹起后进行碎片对比
    /// </summary>
    void OnMouseButtonUp(GameObject partT)
    {
        if (partT == null) return;
        CheckMove(partT, () => {


        });

    }
    private void CheckMove(GameObject part, System.Action onComplete = null)
    {
        drageTileArray = part.GetComponentsInChildren<Tile>();
        int num = 0;
        //对比有没有碎片可以移动
        for (int i = 0; i < drageTileArray.Length; i++)
        {
            Tile drageT1 = drageTileArray[i];
            Tile drageT2 = drageTileArray[i].twinsTile;
            // In lockDonePart mode, pairs whose parts are already locked to each other are
            // skipped.
            if (GameModeState == GameMode.lockDonePart && drageT1.transform.parent.GetComponent<Part>().lockPartList.Contains(drageT2.transform.parent.GetComponent<Part>()))
                continue;
            m = Vector3.Distance(drageT1.transform.position, drageT2.transform.position);
            // The distance is recorded whether or not the pair snaps, so CheckSuccess always sees
            // the current state.
            tileDistanceArray[int.Parse(drageT1.numName) - 1] = m;//不管怎么样都会存储一组当前状态的数据
            // Only pairs that are near but not yet joined snap. Example: with a threshold of 0.5,
            // a pair 0.3 apart snaps, while one 0.6 apart is only recorded.
            if (m <= tile_distance && m > Constant.TILE_DISTANCE_MIN)
            {
                num++;
                quality1 = drageT1.transform.parent.GetComponent<RectTransform>().rect.width * drageT1.transform.parent.GetComponent<RectTransform>().rect.height;
                quality2 = drageT2.transform.parent.GetComponent<RectTransform>().rect.width * drageT2.transform.parent.GetComponent<RectTransform>().rect.height;
                // In lockDonePart mode, a second candidate ends the check, so only the first pair
                // found moves.
                if (GameModeState == GameMode.lockDonePart && num > 1) return;
                // The part with the larger rect area stays and the smaller one moves, unless the
                // mover's top part is already in a running tween.
                if (quality1 > quality2)
                {
                    if (tileMovePartList.Contains(Constant.GetTopPart(drageT2.transform).gameObject)) return;
                    TileMoveTo2(drageT2, drageT1);
                }
                else
                {
                    if (tileMovePartList.Contains(Constant.GetTopPart(drageT1.transform).gameObject)) return;
                    TileMoveTo2(drageT1, drageT2);
                }
            }
        }
        // When nothing snapped, a tutorial-step part returns to its press position, and the part's
        // top-level group resumes swaying unless it is moving.
        if (num == 0)
        {
            if (HelpUI.GetInstance().StepNum == 1 || HelpUI.GetInstance().StepNum == 2 || HelpUI.GetInstance().StepNum == 3)
            {
                tempObj.transform.position = onMousebtnDownPartPos;
            }
            if (!tileMovePartList.Contains(part))
            {
                PlaySway(Constant.GetTopPart(part.transform).gameObject);
            }
        }



        if (onComplete != null)
            onComplete();

    }
    private void TileMoveTo2(Tile t1, Tile t2, System.Action onComplete = null)
    {
        switch (GameModeState)
        {
            case GameMode.nomal:
                LeanTween.cancel(t1.transform.parent.gameObject);
                //NOTICE:正在移动的碎片
                tileMovePartList.Add(t1.transform.parent.gameObject);
                // t1's part moves by the world offset from t1 to t2 so the two tiles meet. If they
                // are still farther apart than TILE_DISTANCE_MIN when the tween ends, the move
                // runs again.
                t1.transform.parent.LeanMove(t1.transform.parent.position + (t2.transform.position - t1.transform.position), moveTime).setOnComplete(() =>
                {
                    Debug.Log("t1 - t2 " + (t1.transform.position - t2.transform.position).magnitude);
                    if ((t1.transform.position - t2.transform.position).magnitude > Constant.TILE_DISTANCE_MIN)
                    {
                        TileMoveTo2(t1, t2, onComplete);
                        return;
                    }

                    ////移除正在移动的碎片
                    tileMovePartList.Remove(t1.transform.parent.gameObject);
                    if (GameModeState == GameMode.lockDonePart)
                    {
                        t1.transform.parent.GetComponent<Part>().lockPartList.Add(t2.transform.parent.GetComponent<Part>());
                        t2.transform.parent.GetComponent<Part>().lockPartList.Add(t1.transform.parent.GetComponent<Part>());
                    }

                    m = (t1.transform.position - t2.transform.position).magnitude;
                    tileDistanceArray[int.Parse(t1.numName) - 1] = m;
                    //碎片融合
                    if (GameModeState == GameMode.lockDonePart && m < Constant.TILE_DISTANCE_MIN)
                    {
                        Constant.MergePart(model.transform, Constant.GetTopPart(t2.transform), Constant.GetTopPart(t1.transform));
                    }

                    LeanTween.cancel(t1.transform.parent.gameObject);
                    LeanTween.cancel(t2.transform.parent.gameObject);
                    switch (GameModeState)
                    {
                        case GameMode.nomal:
                            // In nomal mode, a part whose tiles all sit on their twins leads to a
                            // success check; otherwise the check goes on from t2's part, chaining
                            // further snaps.
                            if (IsNOMovePart(t2))
                            {
                                CheckSuccess();
                            }
                            else
                            {
                                CheckMove(t2.transform.parent.gameObject);
                            }
                            break;
                        case GameMode.lockDonePart:
                            CheckSuccess();
                            break;

                    }
                    if (onComplete != null)
                        onComplete();
                });

                break;
            case GameMode.lockDonePart:
                // Moves the whole top-level group that holds t1, so parts merged earlier travel
                // together.
                Transform moveT = Constant.GetTopPart(t1.transform.parent);
                LeanTween.cancel(moveT.gameObject);
                LeanTween.cancel(Constant.GetTopPart(t2.transform.parent).gameObject);
                //NOTICE:正在移动的碎片
                tileMovePartList.Add(moveT.gameObject);
                moveT.LeanMove(moveT.position + (t2.transform.position - t1.transform.position), moveTime).setOnComplete(() =>
                {



                    ////移除正在移动的碎片
                    tileMovePartList.Remove(moveT.gameObject);
                    if (GameModeState == GameMode.lockDonePart)
                    {
                        // Locking both parts to each other makes CheckMove skip this pair from now
                        // on.
                        t1.transform.parent.GetComponent<Part>().lockPartList.Add(t2.transform.parent.GetComponent<Part>());
                        t2.transform.parent.GetComponent<Part>().lockPartList.Add(t1.transform.parent.GetComponent<Part>());
                    }

                    m = (t1.transform.position - t2.transform.position).magnitude;
                    tileDistanceArray[int.Parse(t1.numName) - 1] = m;
                    //碎片融合

                    if (GameModeState == GameMode.lockDonePart && m < Constant.TILE_DISTANCE_MIN)
                    {
                        // The effect uses the model's configured point for this pair when there is
                        // one. Otherwise it sits between the two parts, weighted by t1's area:
                        // areas 100 and 300 put it a quarter of the way from t2's part toward
                        // t1's.
                        if (!GameCtrl.GetInstance().PlayMergeEffect(GetMergeEffectPos(t1.transform.parent.GetComponent<Part>().siblingIndex, t2.transform.parent.GetComponent<Part>().siblingIndex)))
                        {
                            float quality1 = t1.transform.parent.GetComponent<RectTransform>().rect.width * t1.transform.parent.GetComponent<RectTransform>().rect.height;
                            float quality2 = t2.transform.parent.GetComponent<RectTransform>().rect.width * t2.transform.parent.GetComponent<RectTransform>().rect.height;
                            GameCtrl.GetInstance().PlayMergeEffect(t2.transform.parent.position + (t1.transform.parent.position - t2.transform.parent.position) * quality1 / (quality1 + quality2));
                        }
                        // Merges the two top-level groups through Constant.MergePart; CheckSuccess
                        // then counts the model's remaining children.
                        Constant.MergePart(model.transform, Constant.GetTopPart(t2.transform), Constant.GetTopPart(t1.transform));
                    }

                    LeanTween.cancel(t1.transform.parent.gameObject);
                    LeanTween.cancel(t2.transform.parent.gameObject);
                    switch (GameModeState)
                    {
                        case GameMode.nomal:
                            if (IsNOMovePart(t2))
                            {
                                CheckSuccess();
                            }
                            else
                            {
                                CheckMove(t2.transform.parent.gameObject);
                            }
                            break;
                        case GameMode.lockDonePart:
                            CheckSuccess();
                            break;

                    }
                    if (onComplete != null)
                        onComplete();
                });


                break;
        }

    }
    /// <summary>
    /// 获取融合特效生成位置
    /// </summary>
    /// <param name="id1"></param>
    /// <param name="id2"></param>
    /// <returns></returns>
    public List<Vector3> GetMergeEffectPos(int id1, int id2)
    {
        // Sibling indices are shifted by one and the smaller goes first, so indices 4 and 1 give
        // the key "2-5".
        id1++;
        id2++;
        string str;
        if (id1 > id2)
        {
            str = id2 + "-" + id1;
        }
        else
        {
            str = id1 + "-" + id2;
        }
        return model.GetComponent<Model>().CheckMergeEffectPos(str);
    }

    /// <summary>
    /// 判断是否是可移动部件
    /// </summary>
    /// <returns></returns>
    private bool IsNOMovePart(Tile t)
    {
        // Returns true only when every tile under t's part is within TILE_DISTANCE_MIN of its
        // twin.
        Tile[] ts = t.transform.parent.GetComponentsInChildren<Tile>();
        foreach (Tile item in ts)
        {
            if (item.GetTwinsTileDistance() > Constant.TILE_DISTANCE_MIN)
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 关卡成功检测---碎片吸附距离为0
    /// </summary>
    private void CheckSuccess()
    {
        string str = "";
        int successNum = 0;
        for (int i = 0; i < tileDistanceArray.Length; i++)
        {
            str += tileDistanceArray[i] + ",";
            // A pair counts as done when its recorded distance is below TILE_DISTANCE_MIN.
            if (tileDistanceArray[i] < Constant.TILE_DISTANCE_MIN)
                successNum++;
        }
        switch (GameModeState)
        {
            case GameMode.nomal:
                if (successNum == tileDistanceArray.Length)
                {
                    Debug.Log("isSuccess");
                    isSuccess = true;
                    PlaySuccessAnimation();
                }
                break;
            case GameMode.lockDonePart:
                // In lockDonePart mode the level is won when all parts have merged into one child
                // of the model.
                if (model.transform.childCount == 1)
                {
                    Debug.Log("isSuccess");
                    isSuccess = true;
                    PlaySuccessAnimation();
                }
                break;
        }

    }

    private void PlaySuccessAnimation()
    {
        LeanTween.cancel(model);
        Vector3 center = new Vector3();
        Vector3 upRight = new Vector3();
        Vector3 downLeft = new Vector3();
        //设置初始值
        Transform t = model.GetComponent<Model>().partArray[0].transform;
        Vector2 sizeDelta = model.GetComponent<Model>().partArray[0].GetComponent<RectTransform>().sizeDelta;
        upRight.x = t.TransformPoint(new Vector3(sizeDelta.x * 0.5f, 0, 0)).x;
        upRight.y = t.TransformPoint(new Vector3(0, sizeDelta.y * 0.5f)).y;
        downLeft.x = t.TransformPoint(new Vector3(-sizeDelta.x * 0.5f, 0, 0)).x;
        downLeft.y = t.TransformPoint(new Vector3(0, -sizeDelta.y * 0.5f)).y;
        //找出碎片中心
        for (int i = 0; i < model.GetComponent<Model>().partArray.Length; i++)
        {
            Transform t1 = model.GetComponent<Model>().partArray[i].transform;
            Vector2 sizeDelta1 = model.GetComponent<Model>().partArray[i].GetComponent<RectTransform>().sizeDelta;
            upRight.x = t1.TransformPoint(new Vector3(sizeDelta1.x * 0.5f, 0, 0)).x > upRight.x ? t1.TransformPoint(new Vector3(sizeDelta1.x * 0.5f, 0, 0)).x : upRight.x;
            upRight.y = t1.TransformPoint(new Vector3(0, sizeDelta1.y * 0.5f)).y > upRight.y ? t1.TransformPoint(new Vector3(0, sizeDelta1.y * 0.5f)).y : upRight.y;
            downLeft.x = t1.TransformPoint(new Vector3(-sizeDelta1.x * 0.5f, 0, 0)).x < downLeft.x ? t1.TransformPoint(new Vector3(-sizeDelta1.x * 0.5f, 0, 0)).x : downLeft.x;
            downLeft.y = t1.TransformPoint(new Vector3(0, -sizeDelta1.y * 0.5f)).y < downLeft.y ? t1.TransformPoint(new Vector3(0, -sizeDelta1.y * 0.5f)).y : downLeft.y;

        }
        center = (upRight + downLeft) * 0.5f;
        // Negating the bounds centre gives the shift that moves the assembled picture's centre to
        // the world origin; bounds from x -2 to x 4 give centre 1, so the model moves 1 unit left.
        center = -center;

        GameCtrl.GetInstance().PlaySuccessEffect();
        float delayTime = 0.66f;
       // After a 0.66-second delay the model slides for 1.3 seconds, then the win is sent with the
       // level's server id.
       LeanTween.move(model.transform.gameObject, model.transform.position + center, 1.3f).setOnComplete(() =>
        {
        ConnectManager.GetInstance().GameWin(DataManager.GetLevelServerID(LevelDataIndex));
           }).delay = delayTime;
    }
}
