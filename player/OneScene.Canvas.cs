// The start (stands in for the Unity editor's scene file OneScene): the Canvas, its pages and bars.
using UnityEngine;
using UnityEngine.UI;

public static partial class OneScene
{
    // Objects of the Canvas that the GameMain object's fields and the scene's listeners need.
    sealed class SceneUI
    {
        public Text errorText, levelText, nextRedEnvelopeLevelText;
        public GameObject taskRedDot, hand, mainDiamond, withdrawUI;
        public PromptButton promptButton;
        public Button homeButton, taskButton, myButton, resetButton, skipButton, turntableButton, nextLevelButton,
            turntableRecordClose, turntableHelpClose;
    }

    // Sibling order is drawing order: the pages first, the bars over them, then the pop-ups, then the
    // loading and start-up screens, the tutorial mask and the hand on top.
    static void BuildCanvas(Transform canvas, SceneUI ui)
    {
        BuildTaskUI(canvas);
        BuildWithdrawUI(canvas, ui);
        BuildGameMenu(canvas, ui);
        BuildDiamondBar(canvas, ui);
        BuildLowBar(canvas, ui);
        BuildRedEnvelopeUI(canvas);
        BuildSuccessUI(canvas, ui);
        BuildSettlementUI(canvas);
        BuildTaskCompleteUI(canvas);
        BuildTwoButtonDialog<TaskADAuthorityUI>(canvas, "TaskADAuthorityUI", "开启广告权限",
            "开启权限后可获得更多奖励", "去设置");
        BuildTwoButtonDialog<TaskSpecialUI>(canvas, "TaskSpecialUI", "专属任务",
            "开启应用使用权限后完成专属任务", "去完成");
        BuildWithdrawalsRecordUI(canvas);
        BuildSettingUI(canvas);
        BuildAccountCancellationUI(canvas);
        BuildLuckyTurntableUI(canvas);
        BuildTurntableCompleteUI(canvas);
        BuildTurntableRecordUI(canvas, ui);
        BuildTurntableHelpUI(canvas, ui);
        BuildTurntableResetUI(canvas);
        BuildLoadingUI(canvas, ui);
        BuildWXLoadingUI(canvas);
        BuildProtectionGuidelinesUI(canvas);
        BuildDocumentUI<UserAgreementUI>(canvas, "UserAgreementUI", "用户协议", AgreementText);
        BuildDocumentUI<PrivacyPolicyUI>(canvas, "PrivacyPolicyUI", "隐私政策", PrivacyText);
        BuildGuideMask(canvas);
        ui.hand = Img(canvas, "hand", 0, 0, 120, 120, Spr("hand", 120, 120), false).gameObject;
        HelpUI help = Add<HelpUI>(Node(canvas, "HelpUI", 0, 0, 1080, 1920));
        help.hand = ui.hand;
        Node(canvas, "EffectsPool", 0, 0, 1080, 1920);
    }

    // ---- Home page: the play area (the model is added under it), level texts, hint/reset/skip, wheel.
    static void BuildGameMenu(Transform canvas, SceneUI ui)
    {
        Transform menu = Node(canvas, "GameMenu", 0, 0, 1080, 1920).transform;
        Img(menu, "bg", 0, 0, 1080, 1920, Spr("home_bg"));
        ui.levelText = Txt(menu, "levelText", 0, 760, 500, 70, "第1关", 52);
        ui.nextRedEnvelopeLevelText = Txt(menu, "nextRedEnvelopeLevelText", 0, 690, 600, 50, "", 34, false);
        ui.turntableButton = Btn(menu, "turntableButton", 440, 680, 150, 150, "转盘");

        Button hint = Btn(menu, "promptButton", 400, -700, 160, 160, "提示");
        PromptButton prompt = Add<PromptButton>(hint.gameObject);
        prompt.numText = Txt(hint.transform, "numText", 50, 55, 90, 50, "x0", 32);
        prompt.playerImg = Img(hint.transform, "playerImg", 50, 55, 60, 50, Spr("video_icon"), false).gameObject;
        ui.promptButton = prompt;
        ui.resetButton = Btn(menu, "resetButton", -400, -700, 160, 160, "重置");
        ui.skipButton = Btn(menu, "skipButton", -210, -700, 160, 160, "跳过");
    }

    // ---- Top bar: diamonds and cash (GameMain finds diamond/diamondText and diamond/rmbText).
    static void BuildDiamondBar(Transform canvas, SceneUI ui)
    {
        Transform bar = Node(canvas, "diamond", 0, 880, 1080, 120).transform;
        Img(bar, "bg", 0, 0, 1080, 120, Spr("top_bar"));
        ui.mainDiamond = Img(bar, "diamondIcon", -440, 0, 80, 80, Spr("diamond")).gameObject;
        Txt(bar, "diamondText", -280, 0, 220, 70, "0", 40);
        Img(bar, "rmbIcon", 60, 0, 80, 80, Spr("rmb"));
        Txt(bar, "rmbText", 220, 0, 240, 70, "≈0.00元", 40);
    }

    // ---- Bottom bar: home, task (with its red dot count) and my (withdraw) buttons.
    static void BuildLowBar(Transform canvas, SceneUI ui)
    {
        Transform bar = Node(canvas, "lowBar", 0, -880, 1080, 160).transform;
        Img(bar, "bg", 0, 0, 1080, 160, Spr("low_bar"));
        ui.homeButton = Btn(bar, "homeButton", -360, 0, 300, 140, "首页", sprite: Spr("home_on"));
        ui.taskButton = Btn(bar, "taskButton", 0, 0, 300, 140, "任务", sprite: Spr("task_off"));
        ui.myButton = Btn(bar, "myButton", 360, 0, 300, 140, "我的", sprite: Spr("my_off"));
        // The red dot holds its count Text itself: GameMain reads it with GetComponentInChildren<Text>()
        // also while the dot is hidden.
        Text dot = Txt(ui.taskButton.transform, "taskRedDot", 110, 50, 50, 50, "0", 30, false);
        ui.taskRedDot = dot.gameObject;
    }

    // ---- Task page: tabs, the main task tab, the daily tab with the sign-in bar and the task list.
    static void BuildTaskUI(Transform canvas)
    {
        GameObject page = Node(canvas, "TaskUI", 0, 0, 1080, 1920);
        Transform t = page.transform;
        Img(t, "bg", 0, 0, 1080, 1920, Spr("task_bg"));
        Txt(t, "title", 0, 870, 400, 80, "任务", 52);
        TaskUI task = Add<TaskUI>(page);
        task.mainTaskImgH = Spr("tab_main_on"); task.mainTaskImgL = Spr("tab_main_off");
        task.dailTaskImgH = Spr("tab_daily_on"); task.dailTaskImgL = Spr("tab_daily_off");
        task.signInUndoneImg = Spr("sign_undone"); task.signInDoneImg = Spr("sign_ready"); task.signInReceivedImg = Spr("sign_received");

        task.mainTaskBtn = Btn(t, "mainTaskButton", -200, 760, 360, 110, "主线任务", task.OpenMainTask, sprite: task.mainTaskImgL);
        task.mainRedDot = Img(task.mainTaskBtn.transform, "redDot", 160, 40, 30, 30, Spr("red_dot"), false).gameObject;
        task.dailTaskBtn = Btn(t, "dailyTaskButton", 200, 760, 360, 110, "每日任务", task.OpenDailTask, sprite: task.dailTaskImgH);
        task.dailyRedDot = Img(task.dailTaskBtn.transform, "redDot", 160, 40, 30, 30, Spr("red_dot"), false).gameObject;

        // Main task tab: its layout group sits on the tab itself (TaskUI sizes it on every refresh).
        GameObject main = Node(t, "mainTask", 0, -180, 1040, 1560, false);
        VerticalLayoutGroup mainList = Add<VerticalLayoutGroup>(main);
        mainList.spacing = 10;
        Txt(main.transform, "emptyText", 0, 0, 1000, 170, "暂无主线任务", 38);
        task.mainTaskUI = main;

        // Daily tab (open at start). Its rect is a point at the page's top-right corner, so the offsets
        // TaskUI gives taskList (offsetMax (-23, -628) or (-23, -260)) are measured from that corner as a
        // stretched list would be.
        GameObject daily = Node(t, "dailyTask", 540, 960, 0, 0);
        Transform d = daily.transform;
        task.dailyTaskUI = daily;
        Transform top = Node(d, "topBar", -540, -444, 1040, 360).transform;   // between 260 and 628 from the top
        Img(top, "bg", 0, 0, 1040, 360, Spr("sign_bg"));
        Txt(top, "title", 0, 145, 600, 60, "每日签到", 40);
        Transform days = Node(top, "signInList", 0, -30, 1000, 260).transform;
        task.signInList = days.gameObject;
        for (int i = 0; i < 7; i++)
        {
            // The day tile is its own claim button: TaskUI takes GetComponentInChildren<Button>() of each
            // day, also while the sign-in bar is hidden, so the Button sits on the day object itself.
            Transform day = Btn(days, "day" + (i + 1), -429 + i * 143, 0, 135, 250, null, task.OnClickSignIn,
                sprite: task.signInUndoneImg).transform;
            Txt(day, "titleText", 0, 90, 130, 44, "第" + (i + 1) + "天", 28);
            Img(day, "diamondIcon", 0, 25, 60, 60, Spr("diamond"));
            Txt(day, "diamondText", 0, -35, 130, 40, "0", 28);
            Img(day, "tick", 0, -90, 60, 60, Spr("tick"), false);
        }
        // taskList: offsetMax (-23, -628) at first, bottom 180 above the screen's bottom (over the low bar).
        Transform list = Node(d, "taskList", -540, -628 - 556, 1034, 1112).transform;
        GameObject content = Node(list, "content", 0, 0, 1034, 1112);
        VerticalLayoutGroup vlg = Add<VerticalLayoutGroup>(content);
        vlg.spacing = 10;
        task.dailyTaskItem = dailyTaskItemPrefab;
    }

    // ---- Withdraw ("my") page: user info, the two RMB lists, tickets and the withdraw button.
    static void BuildWithdrawUI(Transform canvas, SceneUI ui)
    {
        GameObject page = Node(canvas, "WithdrawUI", 0, 0, 1080, 1920);
        ui.withdrawUI = page;
        Transform t = page.transform;
        Img(t, "bg", 0, 0, 1080, 1920, Spr("withdraw_bg"));
        WithdrawUI w = Add<WithdrawUI>(page);
        w.manPhoto = Spr("avatar_default", 120, 120);

        Transform top = Node(t, "top", 0, 760, 1040, 120).transform;
        Img(top, "diamondIcon", -460, 0, 60, 60, Spr("diamond"));
        w.diamondText = Txt(top, "diamondText", -330, 0, 200, 60, "0", 36);
        Img(top, "rmbIcon", -160, 0, 60, 60, Spr("rmb"));
        w.rmbText = Txt(top, "rmbText", -20, 0, 200, 60, "0.00元", 36);
        Img(top, "ticketIcon", 160, 0, 60, 60, Spr("ticket"));
        w.remainingCoinText = Txt(top, "remainingCoinText", 260, 0, 120, 60, "0", 36);
        w.helpWithdrawBtn = Btn(top, "helpWithdrawButton", 380, 0, 60, 60, "?");
        w.settingBtn = Btn(top, "settingButton", 470, 0, 80, 80, "设置");

        GameObject info = Node(t, "userInfoPanel", 0, 580, 1040, 200);
        w.userInfoPanel = info;
        Transform it = info.transform;
        w.userPhoto = Img(it, "userPhoto", -420, 0, 140, 140, w.manPhoto);
        w.infoTitleText = Txt(it, "infoTitleText", -120, 30, 400, 60, "登录微信获取头像", 34);
        w.userNameText = Txt(it, "userNameText", -120, 30, 400, 60, "", 36, false);
        w.loginWXBtn = Btn(it, "loginWXButton", -120, -50, 260, 80, "微信登录");
        w.withdrawRecordBtn = Btn(it, "withdrawRecordButton", 380, 0, 220, 80, "提现记录");

        // Both lists (ordered and open) under one parent that WithdrawUI scales on squat screens.
        Transform lists = Node(t, "lists", 0, 170, 1040, 560).transform;
        w.list1TitleText = Txt(lists, "list1TitleText", 0, 240, 1000, 50, "", 36);
        w.rmbList1 = RmbList(lists, "rmbList1", 120);
        w.list2TitleText = Txt(lists, "list2TitleText", 0, -20, 1000, 50, "", 36);
        w.rmbList2 = RmbList(lists, "rmbList2", -150);

        GameObject wip = Node(t, "withdrawInfoPanel", 0, -470, 1040, 300);
        w.withdrawInfoPanel = wip;
        GameObject coin = Node(wip.transform, "withdrawCoinInfo", 58, 198.5f, 400, 50);
        w.withdrawCoinInfo = coin;
        Txt(coin.transform, "label", -60, 0, 240, 50, "消耗提现券", 30);
        w.withdrawBtnCoinText = Txt(coin.transform, "withdrawBtnCoinText", 100, 0, 80, 50, "0", 30);
        w.grabbedTextImage = Img(wip.transform, "grabbedTextImage", 0, 220, 600, 40, Spr("grabbed_tip"), false);
        w.withdrawInfo = Txt(wip.transform, "withdrawInfo", 0, -20, 1000, 260, "", 28);
        w.withdrawBtn = Btn(t, "withdrawButton", 0, -300, 500, 110, "立即提现");
    }

    // A withdraw list: GridLayoutGroup with one row of three RMBItem buttons. WithdrawUI reads every
    // slot of the first list (a slot left without server data throws in SelectDefaultRMBItem), so each
    // list has as many slots as the server's pay/list gives items of that mode (3 ordered, 3 open).
    const int RmbSlots = 3;
    static GameObject RmbList(Transform parent, string name, float y)
    {
        GameObject list = Node(parent, name, 0, y, 900, 164);
        GridLayoutGroup grid = Add<GridLayoutGroup>(list);
        grid.cellSize = new Vector2(260, 164);
        grid.spacing = new Vector2(20, 12);
        grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
        grid.constraintCount = 3;
        for (int i = 0; i < RmbSlots; i++)
        {
            float x = -300 + (i % 3) * 300, yy = -(i / 3) * 176;
            Button b = Btn(list.transform, "rmb" + (i + 1), x, yy, 281, 164, sprite: Spr("rmb_frame"));
            Transform it = b.transform;
            RMBItem item = Add<RMBItem>(b.gameObject);
            item.receiveBtn = b;
            item.frameG = Spr("rmb_frame_selected");
            item.frameL = Spr("rmb_frame");
            item.rmbText = Txt(it, "rmbText", 0, 25, 240, 60, "0元", 40);
            Img(it, "diamondIcon", -50, -40, 40, 40, Spr("diamond"));
            item.diamondText = Txt(it, "diamondText", 30, -40, 140, 40, "0", 28);
            item.unlimited = Img(it, "unlimited", 80, 70, 120, 36, Spr("badge"));
            item.unlimitedText = Txt(item.unlimited.transform, "unlimitedText", 0, 0, 120, 36, "", 22);
            item.wx = Img(it, "wx", -100, 70, 40, 40, Spr("wx"));
            item.withdrawn = Img(it, "withdrawn", 0, 0, 200, 100, Spr("withdrawn_stamp"), false);
        }
        return list;
    }

    // ---- The loading screen: its Slider sits on the screen object itself (GameCtrl reads it with
    // GetComponentInChildren<Slider>(), also while the screen is hidden); errorText shows the status.
    static void BuildLoadingUI(Transform canvas, SceneUI ui)
    {
        GameObject page = Node(canvas, "LoadingUI", 0, 0, 1080, 1920, false);
        Transform t = page.transform;
        Img(t, "bg", 0, 0, 1080, 1920, Spr("loading_bg"));
        Txt(t, "title", 0, 300, 800, 120, "拼图大师", 80);
        Add<Slider>(page).value = 0;
        Img(t, "bar", 0, -500, 800, 40, Spr("loading_bar"));
        ui.errorText = Txt(t, "errorText", 0, -580, 900, 60, "加载中...", 34);
    }

    // ---- Tutorial mask (Guide + EventPermeate over a full-screen image).
    static void BuildGuideMask(Transform canvas)
    {
        GameObject mask = Node(canvas, "GuideMask", 0, 0, 1080, 1920, false);
        mask.AddComponent<Image>().sprite = Spr("guide_mask");
        mask.AddComponent<Guide>();
        mask.AddComponent<EventPermeate>();
    }
}
