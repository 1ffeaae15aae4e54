// The start (stands in for the Unity editor's scene file OneScene and the project's prefabs): builds the
// scene as Unity would load it, and registers the prefabs that Resources.Load and the UIs' fields use.
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class OneScene
{
    const float CanvasScale = 0.004658475f;

    // Prefab assets (not in the scene); made by Register, referenced by the scene's fields.
    static GameObject modelPrefab, audioCtrlPrefab, mergeEffectPrefab, successEffectPrefab, diamondPrefab,
        dailyTaskItemPrefab, withdrawRecordItemPrefab, turntableRecordItemPrefab;

    public static void Register()
    {
        MakePrefabs();
        EngineHost.RegisterPrefab("Prefabs/ModelPrefab", modelPrefab);
        EngineHost.RegisterPrefab("Prefabs/Audio/AudioCtrl", audioCtrlPrefab);
        EngineHost.RegisterScene("OneScene", Build);
    }

    // Everything is made under inactive roots, fields are set, then the roots are activated (that is
    // when Awake runs), in an order that lets GameMain.Awake find the camera, the Canvas and ConnectManager.
    public static void Build()
    {
        if (modelPrefab == null) MakePrefabs();

        GameObject camGo = new GameObject("Main Camera");
        camGo.SetActive(false);
        camGo.tag = "MainCamera";
        camGo.transform.position = new Vector3(0, 0, -10);
        Camera cam = camGo.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 1920 * CanvasScale / 2;

        GameObject eventSystem = new GameObject("EventSystem");
        eventSystem.SetActive(false);
        eventSystem.AddComponent<EventSystem>();

        GameObject connect = new GameObject("ConnectManager");
        connect.SetActive(false);
        connect.AddComponent<SentManager>();
        connect.AddComponent<ConnectManager>();

        GameObject canvasGo = Node(null, "Canvas", 0, 0, 1080, 1920);
        canvasGo.transform.localScale = Vector3.one * CanvasScale;
        Canvas canvas = canvasGo.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = cam;
        var ui = new SceneUI();
        BuildCanvas(canvasGo.transform, ui);

        GameObject gameMainGo = new GameObject("GameMain");
        gameMainGo.SetActive(false);
        GameMain gameMain = gameMainGo.AddComponent<GameMain>();
        GameCtrl gameCtrl = gameMainGo.AddComponent<GameCtrl>();
        gameMain.errorText = ui.errorText;
        gameMain.levelText = ui.levelText;
        gameMain.nextRedEnvelopeLevelText = ui.nextRedEnvelopeLevelText;
        gameMain.taskRedDot = ui.taskRedDot;
        gameMain.hand = ui.hand;
        gameMain.promptBtn = ui.promptButton;
        gameCtrl.mainDiamond = ui.mainDiamond;
        gameCtrl.diamondPrf = diamondPrefab;
        gameCtrl.mergeEffect = mergeEffectPrefab.GetComponent<SkeletonAnimation>();
        gameCtrl.successEffect = successEffectPrefab.GetComponent<SkeletonAnimation>();
        gameCtrl.homeBtnImgH = Spr("home_on"); gameCtrl.homeBtnImgL = Spr("home_off");
        gameCtrl.taskBtnImgH = Spr("task_on"); gameCtrl.taskBtnImgL = Spr("task_off");
        gameCtrl.myInfoBtnImgH = Spr("my_on"); gameCtrl.myInfoBtnImgL = Spr("my_off");

        // Buttons the scene wires to methods (the UI classes wire the rest themselves).
        ui.homeButton.onClick.AddListener(gameMain.OnClickHomeBtn);
        ui.taskButton.onClick.AddListener(gameMain.OnClickTaskUIBtnl);
        ui.myButton.onClick.AddListener(gameMain.OnClickWithdrawl);
        ui.promptButton.GetComponent<Button>().onClick.AddListener(gameMain.OnClickPromptButton);
        ui.resetButton.onClick.AddListener(gameMain.OnClickResetModel);
        ui.skipButton.onClick.AddListener(gameMain.OnClickJumpOver);
        ui.nextLevelButton.onClick.AddListener(gameMain.OnClickNextLevelBtn);
        ui.turntableButton.onClick.AddListener(gameCtrl.OpenLuckyTurntableUI);

        // Activation order = Awake order (the engine wakes a scene's roots after the builder returns,
        // in creation order): GameMain last, since its Awake finds the camera, Canvas and ConnectManager.
        camGo.SetActive(true);
        eventSystem.SetActive(true);
        connect.SetActive(true);
        canvasGo.SetActive(true);
        gameMainGo.SetActive(true);
        // The task and withdraw pages are open at load, under the home page: GameMain.Awake collects the
        // withdraw page's RMB items (WithdrawUI.Init sees active items only), and TaskUI fills its lists
        // when the task data arrives (it finds the daily list's layout group only while open). The
        // withdraw page is hidden again after the Awake calls, before the first Start.
        GameObject withdraw = ui.withdrawUI;
        EngineHost.Post(() => { if (withdraw != null) withdraw.SetActive(false); });
    }

    static void MakePrefabs()
    {
        // Prefabs/ModelPrefab: the puzzle model; DataManager.InitMap adds the parts under it.
        modelPrefab = EngineHost.CreatePrefabRoot("ModelPrefab");
        RectTransform mrt = modelPrefab.AddComponent<RectTransform>();
        mrt.sizeDelta = new Vector2(1080, 1920);
        modelPrefab.AddComponent<Model>();
        modelPrefab.tag = "Model";

        // Prefabs/Audio/AudioCtrl: the sound player.
        audioCtrlPrefab = EngineHost.CreatePrefabRoot("AudioCtrl");
        audioCtrlPrefab.tag = "AudioCtrl";
        AudioSource source = audioCtrlPrefab.AddComponent<AudioSource>();
        AudioCtrl audio = audioCtrlPrefab.AddComponent<AudioCtrl>();
        audio.audioSource = source;
        audio.mergeClip = Clip("merge");
        audio.winClip = Clip("win");
        audio.rewardClip = Clip("reward");

        // The merge and success effects (Spine animations "stand").
        mergeEffectPrefab = Effect("MergeEffect");
        successEffectPrefab = Effect("SuccessEffect");

        // The diamond that flies to the diamond counter.
        diamondPrefab = EngineHost.CreatePrefabRoot("FlyDiamond");
        diamondPrefab.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
        diamondPrefab.AddComponent<Image>().sprite = Spr("diamond");

        dailyTaskItemPrefab = MakeDailyTaskItem();
        withdrawRecordItemPrefab = MakeRecordRow("WithdrawRecordItem");
        turntableRecordItemPrefab = MakeRecordRow("TurntableRecordItem");
    }

    static AudioClip Clip(string name)
    {
        AudioClip c = AudioClip.Create(name, 4410, 1, 44100, false);
        c.name = name;
        return c;
    }

    static GameObject Effect(string name)
    {
        GameObject go = EngineHost.CreatePrefabRoot(name);
        go.AddComponent<SkeletonAnimation>();
        return go;
    }

    // A row of the daily task list (TaskUI.dailyTaskItem).
    static GameObject MakeDailyTaskItem()
    {
        GameObject go = EngineHost.CreatePrefabRoot("dailyTaskItem");
        RectTransform rt = go.AddComponent<RectTransform>();
        rt.sizeDelta = new Vector2(1000, 170);
        go.AddComponent<Image>().sprite = Spr("task_item_bg");
        Transform t = go.transform;
        TaskItem item = go.AddComponent<TaskItem>();
        item.info = Txt(t, "info", -180, 40, 560, 60, "任务", 38);
        item.progress = Bar(t, "progress", -230, -30, 460, 24);
        item.progressText = Txt(t, "progressText", 60, -30, 120, 40, "0/1", 30);
        item.diamond = Img(t, "diamond", 200, 0, 60, 60, Spr("diamond"));
        item.numText = Txt(t, "numText", 270, 0, 100, 50, "x0", 32);
        item.receiveBtn = Btn(t, "receiveBtn", 400, 0, 170, 80);
        item.tick = Img(t, "tick", 400, 0, 80, 80, Spr("tick"), false);
        item.receiveBtnDoItImg = Spr("btn_doit", 170, 80);
        item.receiveBtnDoneImg = Spr("btn_receive", 170, 80);
        item.receiveBtnReceivedImg = Spr("btn_received", 170, 80);
        PrefabClick click = go.AddComponent<PrefabClick>();
        click.button = item.receiveBtn;
        click.target = item;
        click.method = nameof(TaskItem.OnClickReceive);
        return go;
    }

    // A row of a record list: timeText, rmbText and statusText.
    static GameObject MakeRecordRow(string name)
    {
        GameObject go = EngineHost.CreatePrefabRoot(name);
        go.AddComponent<RectTransform>().sizeDelta = new Vector2(960, 90);
        Transform t = go.transform;
        Txt(t, "timeText", -300, 0, 360, 80, "", 30);
        Txt(t, "rmbText", 60, 0, 200, 80, "", 30);
        Txt(t, "statusText", 330, 0, 300, 80, "", 30);
        return go;
    }
}
