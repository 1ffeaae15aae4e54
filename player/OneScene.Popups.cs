// The start (stands in for the Unity editor's scene file OneScene): the Canvas's pop-up screens, all
// hidden at start (the game opens each with SetActive(true)).
using UnityEngine;
using UnityEngine.UI;

public static partial class OneScene
{
    // A hidden full-screen pop-up with a backdrop and a centred panel; returns the panel.
    static Transform Popup(Transform canvas, string name, string title, out GameObject root, float panelH = 1000)
    {
        // The pop-up's root starts inactive, so it stays hidden until the game turns it on, and
        // its script component is added to this root rather than to the panel. The backdrop is
        // built first so the panel draws over it.
        root = Node(canvas, name, 0, 0, 1080, 1920, false);
        // Backdrop's image sits on the root, which has no Button, so its raycast target stays on
        // and clicks outside the panel stop at the backdrop instead of reaching the pages below.
        Backdrop(root.transform);
        Transform panel = Img(root.transform, "panel", 0, 0, 900, panelH, Spr("panel")).transform;
        // The title is centred 70 units below the panel's top edge. With the default height of
        // 1000, it sits at y = 430 and its 80-unit box spans 390 to 470, inside the top edge at
        // 500. A null title, as SettlementUI passes, builds no title Text.
        if (title != null) Txt(panel, "title", 0, panelH / 2 - 70, 700, 80, title, 48);
        return panel;
    }

    /// <summary>
    /// This screen skips Popup and uses two full-size sibling images: the closed envelope and the
    /// opened one. The script switches between them through intactUI and disassembledUI.
    /// </summary>
    static void BuildRedEnvelopeUI(Transform canvas)
    {
        GameObject root = Node(canvas, "RedEnvelopeUI", 0, 0, 1080, 1920, false);
        Transform t = root.transform;
        Backdrop(t);
        RedEnvelopeUI re = Add<RedEnvelopeUI>(root);

        GameObject intact = Img(t, "intact", 0, 0, 800, 1100, Spr("red_envelope")).gameObject;
        re.intactUI = intact;
        Txt(intact.transform, "title", 0, 380, 700, 80, "恭喜获得红包", 52);
        re.openREBtn = Btn(intact.transform, "openButton", 0, -100, 260, 260, "开");
        // The video icon is a hidden child of the open button, so Img turns its raycast target off
        // and a click on it still reaches the button.
        re.playerImage = Img(re.openREBtn.transform, "playerImage", 90, 90, 70, 60, Spr("video_icon"), false).gameObject;
        // The close button sits at (350, 500) on an 800 x 1100 envelope whose half-size is 400 x
        // 550, which places it near the top-right corner.
        re.closeREBtn = Btn(intact.transform, "closeButton", 350, 500, 90, 90, "X");

        // The opened envelope starts hidden (active false), so only the intact view shows when the
        // root is first turned on.
        GameObject opened = Img(t, "opened", 0, 0, 800, 1100, Spr("red_envelope_open"), false).gameObject;
        re.disassembledUI = opened;
        Transform o = opened.transform;
        Txt(o, "title", 0, 400, 700, 80, "红包已存入余额", 44);
        re.rmbText = Txt(o, "rmbText", 0, 220, 600, 100, "0.00(元)", 64);
        Img(o, "diamondIcon", -80, 60, 80, 80, Spr("diamond"));
        re.diamondText = Txt(o, "diamondText", 60, 60, 200, 70, "x0", 44);
        re.withdrawalsNowBtn = Btn(o, "withdrawNowButton", 0, -220, 500, 110, "立即提现");
        re.continueBtn = Btn(o, "continueButton", 0, -380, 500, 110, "继续闯关");
    }

    static void BuildSuccessUI(Transform canvas, SceneUI ui)
    {
        Transform p = Popup(canvas, "SuccessUI", "恭喜过关", out GameObject root, 1100);
        SuccessUI s = Add<SuccessUI>(root);
        s.rewardText = Txt(p, "rewardText", 0, 300, 700, 70, "恭喜获得", 44);
        Transform reward = Node(p, "reward", 0, 150, 400, 120).transform;
        Img(reward, "diamondIcon", -80, 0, 100, 100, Spr("diamond"));
        s.diamondText = Txt(reward, "diamondText", 80, 0, 200, 80, "x0", 52);
        // The multiplied-reward button starts inactive, and SuccessUI decides when to show it. Its
        // badge image is a child of the button, so the badge does not take clicks.
        s.rewardBtn = Btn(p, "rewardButton", 0, -100, 560, 140, "看视频多倍领取", active: false);
        s.rewardBtnTextImage = Img(s.rewardBtn.transform, "rewardBtnTextImage", 230, 50, 100, 60, Spr("x2"));
        s.rateCountText = Txt(p, "rateCountText", 0, -210, 600, 50, "", 32);
        // Spr caches sprites by name and size, so this button's starting sprite is the very object
        // stored in nextLevelSprite two lines below. A reference check between the two can
        // therefore succeed.
        s.nextLevelBtn = Btn(p, "nextLevelButton", 0, -360, 400, 120, "下一关", sprite: Spr("next_level", 400, 120));
        s.freeSprite = Spr("free_receive", 400, 120);
        s.nextLevelSprite = Spr("next_level", 400, 120);
        s.bigNextLevelSprite = Spr("next_level_big", 560, 140);
        // The array holds the sprites for x2 through x10: index r - 2 runs from 0 (r = 2) to 8 (r
        // = 10), which is nine slots. The "x2" entry is the same cached 8x8 sprite that the badge
        // above starts with.
        s.rewardBtnNumSprite = new Sprite[9];
        for (int r = 2; r <= 10; r++) s.rewardBtnNumSprite[r - 2] = Spr("x" + r);
        // This hands the next-level button to SceneUI, so the scene's listeners can wire it beyond
        // what SuccessUI does itself.
        ui.nextLevelButton = s.nextLevelBtn;
    }

    static void BuildSettlementUI(Transform canvas)
    {
        // A null title skips the Text. The title image below takes its place, and SettlementUI
        // swaps its sprite among the ten title sprites.
        Transform p = Popup(canvas, "SettlementUI", null, out GameObject root, 800);
        SettlementUI s = Add<SettlementUI>(root);
        // This asks for the same name and size as titleTextImage1, so the image starts with the
        // exact cached sprite stored in that field.
        s.titleImage = Img(p, "titleImage", 0, 250, 500, 120, Spr("title_x1", 500, 120));
        Transform reward = Node(p, "reward", 0, 0, 400, 120).transform;
        Img(reward, "diamondIcon", -80, 0, 100, 100, Spr("diamond"));
        s.diamondText = Txt(reward, "diamondText", 80, 0, 200, 80, "x0", 52);
        s.titleTextImage1 = Spr("title_x1", 500, 120); s.titleTextImage2 = Spr("title_x2", 500, 120);
        s.titleTextImage3 = Spr("title_x3", 500, 120); s.titleTextImage4 = Spr("title_x4", 500, 120);
        s.titleTextImage5 = Spr("title_x5", 500, 120); s.titleTextImage6 = Spr("title_x6", 500, 120);
        s.titleTextImage7 = Spr("title_x7", 500, 120); s.titleTextImage8 = Spr("title_x8", 500, 120);
        s.titleTextImage9 = Spr("title_x9", 500, 120); s.titleTextImage10 = Spr("title_x10", 500, 120);
    }

    static void BuildTaskCompleteUI(Transform canvas)
    {
        Transform p = Popup(canvas, "TaskCompleteUI", "任务完成", out GameObject root, 900);
        TaskCompleteUI c = Add<TaskCompleteUI>(root);
        Transform reward = Node(p, "reward", 0, 180, 400, 120).transform;
        Img(reward, "diamondIcon", -80, 0, 100, 100, Spr("diamond"));
        c.diamondText = Txt(reward, "diamondText", 80, 0, 200, 80, "x0", 52);
        // With no label, the video button gets no "label" child; its text lives in btnText
        // instead, so TaskCompleteUI can rewrite it. Its starting sprite is the same cached object
        // later stored in playVideoRewardBtnS.
        c.playVideoBtn = Btn(p, "playVideoButton", 0, -60, 500, 130, sprite: Spr("video_receive", 500, 130));
        c.btnText = Txt(c.playVideoBtn.transform, "btnText", 0, 0, 480, 100, "看视频领取", 38);
        // The normal button starts with the same cached sprite that nomalrewardBtnS holds, and it
        // keeps Btn's own "label" Text child.
        c.nomalBtn = Btn(p, "normalButton", 0, -240, 400, 110, "直接领取", sprite: Spr("normal_receive", 400, 110));
        c.closeBtn = Btn(p, "closeButton", 400, 400, 90, 90, "X");
        c.moreRateRewardBtnS = Spr("more_rate_receive", 500, 130);
        c.playVideoRewardBtnS = Spr("video_receive", 500, 130);
        c.freeRewardBtnS = Spr("free_receive", 400, 110);
        c.nomalrewardBtnS = Spr("normal_receive", 400, 110);
    }

    // TaskADAuthorityUI and TaskSpecialUI: a text, a close button and a setting button.
    static void BuildTwoButtonDialog<T>(Transform canvas, string name, string title, string info, string action) where T : MonoBehaviour
    {
        Transform p = Popup(canvas, name, title, out GameObject root, 700);
        T d = Add<T>(root);
        Txt(p, "info", 0, 60, 760, 200, info, 36);
        Button close = Btn(p, "closeButton", 400, 300, 90, 90, "X");
        Button setting = Btn(p, "settingButton", 0, -200, 440, 120, action);
        // These type tests decide which script receives the buttons. For a T that is neither of
        // the two types, both buttons are still built but no field points at them.
        if (d is TaskADAuthorityUI a) { a.closeBtn = close; a.settingBtn = setting; }
        if (d is TaskSpecialUI s) { s.closeBtn = close; s.settingBtn = setting; }
    }

    // A record list screen: close button, the empty view and a scroll list whose content has the layout group.
    static Transform RecordList(Transform p, out GameObject noRecord, out GameObject taskList, out GameObject content, out Button close)
    {
        // The close button at (420, 660) is placed for the 1500-high panels that the record
        // screens pass, where the top edge is at 750.
        close = Btn(p, "closeButton", 420, 660, 90, 90, "X");
        // The empty-list view starts hidden. Each caller chooses whether it or the list shows
        // first.
        noRecord = Txt(p, "noRecord", 0, 0, 800, 80, "暂无记录", 40, false).gameObject;
        taskList = Node(p, "taskList", 0, -60, 980, 1200);
        content = Node(taskList.transform, "content", 0, 0, 980, 1200);
        // Only the content node gets the VerticalLayoutGroup, so item rows stack down inside the
        // 980 x 1200 list area. The method returns the panel it was given, unchanged.
        Add<VerticalLayoutGroup>(content).spacing = 10;
        return p;
    }

    static void BuildWithdrawalsRecordUI(Transform canvas)
    {
        Transform p = Popup(canvas, "WithdrawalsRecordUI", "提现记录", out GameObject root, 1500);
        WithdrawalsRecordUI w = Add<WithdrawalsRecordUI>(root);
        // The out arguments write straight into the script's public fields, so RecordList fills
        // noRecordWR, taskList, content and closeBtn with no extra assignments.
        RecordList(p, out w.noRecordWR, out w.taskList, out w.content, out w.closeBtn);
        w.item = withdrawRecordItemPrefab;
    }

    static void BuildSettingUI(Transform canvas)
    {
        // Each button here is only built and stored. SettingUI attaches its own listeners to the
        // fields.
        Transform p = Popup(canvas, "SettingUI", "设置", out GameObject root, 1100);
        SettingUI s = Add<SettingUI>(root);
        s.closeBtns = Btn(p, "closeButton", 400, 500, 90, 90, "X");
        s.userAgreementBtn = Btn(p, "userAgreementButton", 0, 300, 700, 110, "用户协议");
        s.privacyPolicyBtn = Btn(p, "privacyPolicyButton", 0, 170, 700, 110, "隐私政策");
        s.accountCancellationBtn = Btn(p, "accountCancellationButton", 0, 40, 700, 110, "注销账户");
        s.aboutBtn = Btn(p, "aboutButton", 0, -90, 700, 110, "关于游戏");
        s.signoutBtn = Btn(p, "signoutButton", 0, -260, 700, 110, "退出登录");
        Txt(p, "versionLabel", -80, -420, 200, 50, "版本号", 30);
        s.versionText = Txt(p, "versionText", 80, -420, 200, 50, "", 30);
    }

    static void BuildAccountCancellationUI(Transform canvas)
    {
        Transform p = Popup(canvas, "AccountCancellationUI", "注销账户", out GameObject root, 900);
        AccountCancellationUI a = Add<AccountCancellationUI>(root);
        // The warning text is laid out in a 760 x 300 box. Txt turns off its raycast target, so it
        // never takes clicks.
        Txt(p, "info", 0, 100, 760, 300, "注销后账户的全部数据将被清除且无法恢复，请谨慎操作。", 34);
        a.closeBtn = Btn(p, "closeButton", 400, 400, 90, 90, "X");
        // Two ways out: the corner X (closeBtn) and the large cancel button (closeBigBtn). The
        // confirm button sits to the right at the mirrored x.
        a.closeBigBtn = Btn(p, "closeBigButton", -190, -300, 340, 110, "取消");
        a.accountCancellationBtn = Btn(p, "accountCancellationButton", 190, -300, 340, 110, "确认注销");
    }

    // The user agreement and privacy policy screens: a long text in a scroll content, a close button.
    static void BuildDocumentUI<T>(Transform canvas, string name, string title, string text) where T : MonoBehaviour
    {
        Transform p = Popup(canvas, name, title, out GameObject root, 1700);
        T d = Add<T>(root);
        Button close = Btn(p, "closeButton", 400, 790, 90, 90, "X");
        // The scroll node, its content and the text all share the 1500-unit height. The script
        // gets content and infoText so it can resize or move them for the long text.
        Transform scroll = Node(p, "scroll", 0, -40, 840, 1500).transform;
        RectTransform content = RT(Node(scroll, "content", 0, 0, 840, 1500));
        Text info = Txt(content, "infoText", 0, 0, 820, 1500, text, 30);
        // A 12-unit-wide vertical slider at x = 430 runs along the right edge of the 900-wide
        // panel, whose half-width is 450. Bar adds a "fill" image child and starts it at 0.
        Slider bar = Bar(p, "loadingBar", 430, -40, 12, 1500, 0);
        // As in BuildTwoButtonDialog, the type tests pick which script gets the four references;
        // any other T leaves them unassigned.
        if (d is UserAgreementUI u) { u.closeBtns = close; u.content = content; u.infoText = info; u.loadingBar = bar; }
        if (d is PrivacyPolicyUI v) { v.closeBtns = close; v.content = content; v.infoText = info; v.loadingBar = bar; }
    }

    static void BuildProtectionGuidelinesUI(Transform canvas)
    {
        Transform p = Popup(canvas, "ProtectionGuidelinesUI", "用户协议与隐私保护", out GameObject root, 1200);
        ProtectionGuidelinesUI g = Add<ProtectionGuidelinesUI>(root);
        // The notice is laid out in a 780 x 500 box above the two document buttons.
        Txt(p, "info", 0, 180, 780, 500,
            "欢迎来到本游戏！请您仔细阅读《用户协议》和《隐私政策》，点击“同意”即表示您已阅读并同意全部条款。", 34);
        g.userAgreementBtn = Btn(p, "userAgreementButton", -180, -120, 300, 80, "《用户协议》");
        g.privacyPolicyBtn = Btn(p, "privacyPolicyButton", 180, -120, 300, 80, "《隐私政策》");
        // The disagree and agree buttons sit at mirrored x positions (-190 and 190) at the bottom
        // of the 1200-high panel.
        g.exitBtn = Btn(p, "exitButton", -190, -430, 340, 110, "不同意");
        g.okBtn = Btn(p, "okButton", 190, -430, 340, 110, "同意");
    }

    static void BuildWXLoadingUI(Transform canvas)
    {
        // The login screen is a full-screen root built inactive with its own background, not a
        // Popup, so it has no backdrop or panel.
        GameObject root = Node(canvas, "WXLoadingUI", 0, 0, 1080, 1920, false);
        Transform t = root.transform;
        Img(t, "bg", 0, 0, 1080, 1920, Spr("login_bg"));
        Txt(t, "title", 0, 400, 800, 120, "拼图大师", 80);
        WXLoadingUI w = Add<WXLoadingUI>(root);
        w.wxBtn = Btn(t, "wxButton", 0, -300, 600, 130, "微信登录");
        // The consent line sits between the login button and the two document buttons. Being a
        // Text, it takes no clicks.
        Txt(t, "agreeText", 0, -460, 600, 50, "登录即同意", 30);
        w.userAgreementBtn = Btn(t, "userAgreementButton", -170, -530, 300, 70, "《用户协议》");
        w.privacyPolicyBtn = Btn(t, "privacyPolicyButton", 170, -530, 300, 70, "《隐私政策》");
    }

    // ---- The lucky wheel and its screens.
    static void BuildLuckyTurntableUI(Transform canvas)
    {
        // The wheel page is a full-screen root with its own background, built inactive like the
        // pop-ups.
        GameObject root = Node(canvas, "LuckyTurntableUI", 0, 0, 1080, 1920, false);
        Transform t = root.transform;
        Img(t, "bg", 0, 0, 1080, 1920, Spr("turntable_bg"));
        LuckyTurntableUI l = Add<LuckyTurntableUI>(root);
        Txt(t, "title", 0, 860, 600, 80, "幸运大转盘", 52);
        l.closeBtn = Btn(t, "closeButton", -470, 860, 90, 90, "<");
        l.activityTimeText = Txt(t, "activityTimeText", 0, 780, 800, 50, "活动时间：每日00:00-24:00", 30);
        l.diamondNumText = Txt(t, "diamondNumText", -300, 700, 300, 50, "0", 34);
        l.rmbNumText = Txt(t, "rmbNumText", 0, 700, 300, 50, "0.00元", 34);
        l.playNumText = Txt(t, "playNumText", 300, 700, 300, 50, "剩余次数：0", 34);
        l.ruleBtn = Btn(t, "ruleButton", 440, 600, 160, 70, "规则");
        l.recordBtn = Btn(t, "recordButton", 440, 510, 160, 70, "记录");

        GameObject panel = Img(t, "turntable", 0, 150, 820, 820, Spr("turntable")).gameObject;
        l.turntablePanel = panel;
        Transform lights = Node(panel.transform, "lights", 0, 0, 820, 820).transform;
        l.lightArrayObj = lights.gameObject;
        for (int i = 0; i < 16; i++)
        {
            // The angle a counts clockwise from the top, because x uses Sin and y uses Cos. For
            // example, i = 0 gives (0, 390) at the top, and i = 4 gives a = π/2 and (390, 0) on
            // the right. Sixteen lights sit 22.5° apart on a 390-unit ring.
            float a = i * Mathf.PI * 2 / 16;
            Image li = Img(lights, "light" + (i + 1), Mathf.Sin(a) * 390, Mathf.Cos(a) * 390, 36, 36, Spr("light_w"));
            TurntableLight tl = Add<TurntableLight>(li.gameObject);
            tl.lightImage = li;
            tl.lightWS = Spr("light_w"); tl.lightYS = Spr("light_y"); tl.lightRS = Spr("light_r");
        }
        Transform items = Node(panel.transform, "items", 0, 0, 820, 820).transform;
        l.turntableItemArrayObj = items.gameObject;
        string[] prizes = { "钻石x100", "红包", "碎片", "钻石x50", "提示x1", "碎片", "钻石x200", "谢谢参与" };
        for (int i = 0; i < prizes.Length; i++)
        {
            // The extra half step puts each prize in the middle of its 45° sector instead of on a
            // border. For example, i = 0 gives a = π/8 and roughly (96, 231) on the 250-unit ring.
            float a = (i + 0.5f) * Mathf.PI * 2 / prizes.Length;
            Image it = Img(items, "item" + (i + 1), Mathf.Sin(a) * 250, Mathf.Cos(a) * 250, 140, 140, Spr("prize"));
            Add<TurntableItem>(it.gameObject);
            Txt(it.transform, "nameText", 0, -50, 140, 40, prizes[i], 26);
        }
        // The play button is added after the items, so it draws over them at the wheel's centre
        // and takes clicks there.
        l.playBtn = Btn(panel.transform, "playButton", 0, 0, 200, 200, "抽奖");
        l.resetTimeText = Txt(t, "resetTimeText", 0, -290, 700, 50, "18:00重置次数", 30);
        l.resetBtn = Btn(t, "resetButton", -200, -380, 300, 90, "重置");
        l.addressBtn = Btn(t, "addressButton", 200, -380, 300, 90, "填写地址");

        // The exchange row holds four 240-wide cells centred at -390, -130, 130 and 390, which
        // leaves 20 units between cells. The outer edges reach ±510, inside the row's half-width
        // of 520.
        Transform ex = Node(t, "exchange", 0, -640, 1040, 360).transform;
        l.exchangeItemArrayObj = ex.gameObject;
        string[] goods = { "手机", "耳机", "充电宝", "话费" };
        for (int i = 0; i < goods.Length; i++)
        {
            Transform e = Node(ex, "exchangeItem" + (i + 1), -390 + i * 260, 0, 240, 340).transform;
            Img(e, "bg", 0, 0, 240, 340, Spr("exchange_bg"));
            ExchangeItem x = Add<ExchangeItem>(e.gameObject);
            x.iconImage = Img(e, "iconImage", 0, 70, 140, 140, Spr("goods"));
            x.itemNameText = Txt(e, "itemNameText", 0, -30, 220, 40, goods[i], 28);
            // Bar builds a Slider with a fill image that starts at 0, which gives ExchangeItem its
            // progress display.
            x.progressBar = Bar(e, "progressBar", 0, -80, 200, 20);
            x.exchangeBtn = Btn(e, "exchangeButton", 0, -135, 180, 60, "兑换");
        }
    }

    static void BuildTurntableCompleteUI(Transform canvas)
    {
        // This screen is built the same way as TaskCompleteUI, but for the wheel's reward, with
        // its own TurntableCompleteUI script.
        Transform p = Popup(canvas, "TurntableCompleteUI", "恭喜获得", out GameObject root, 900);
        TurntableCompleteUI c = Add<TurntableCompleteUI>(root);
        Transform reward = Node(p, "reward", 0, 180, 400, 120).transform;
        Img(reward, "diamondIcon", -80, 0, 100, 100, Spr("diamond"));
        c.diamondText = Txt(reward, "diamondText", 80, 0, 200, 80, "x0", 52);
        c.playVideoBtn = Btn(p, "playVideoButton", 0, -60, 500, 130, sprite: Spr("video_receive", 500, 130));
        c.btnText = Txt(c.playVideoBtn.transform, "btnText", 0, 0, 480, 100, "看视频领取", 38);
        c.nomalBtn = Btn(p, "normalButton", 0, -240, 400, 110, "直接领取", sprite: Spr("normal_receive", 400, 110));
        c.closeBtn = Btn(p, "closeButton", 400, 400, 90, 90, "X");
        c.moreRateRewardBtnS = Spr("more_rate_receive", 500, 130);
        c.playVideoRewardBtnS = Spr("video_receive", 500, 130);
        c.freeRewardBtnS = Spr("free_receive", 400, 110);
        c.nomalrewardBtnS = Spr("normal_receive", 400, 110);
    }

    static void BuildTurntableRecordUI(Transform canvas, SceneUI ui)
    {
        Transform p = Popup(canvas, "TurntableRecordUI", "中奖记录", out GameObject root, 1500);
        TurntableRecordUI r = Add<TurntableRecordUI>(root);
        RecordList(p, out r.noRecordWR, out r.taskList, out r.content, out r.closeBtn);
        // This reverses RecordList's defaults: the "no record" view shows and the list is hidden
        // until the script has rows to show.
        r.noRecordWR.SetActive(true);
        r.taskList.SetActive(false);
        r.item = turntableRecordItemPrefab;
        // The close button is also exposed through SceneUI, so the scene's listeners can act on it
        // as well as TurntableRecordUI.
        ui.turntableRecordClose = r.closeBtn;
    }

    static void BuildTurntableHelpUI(Transform canvas, SceneUI ui)
    {
        Transform p = Popup(canvas, "TurntableHelpUI", "活动规则", out GameObject root, 1300);
        TurntableHelpUI h = Add<TurntableHelpUI>(root);
        h.closeBtn = Btn(p, "closeButton", 400, 560, 90, 90, "X");
        GameObject content = Node(p, "content", 0, -40, 820, 1000);
        // The rules text goes under a content node with a VerticalLayoutGroup, so the group
        // positions it rather than its own (0, 0).
        Add<VerticalLayoutGroup>(content).spacing = 10;
        h.content = content;
        h.infoText = Txt(content.transform, "infoText", 0, 0, 800, 600,
            "1. 每日可免费抽奖，次数于18:00重置。\n2. 抽中的碎片集满后可兑换对应奖品。\n3. 奖品将在填写地址后寄出。", 32);
        ui.turntableHelpClose = h.closeBtn;
    }

    static void BuildTurntableResetUI(Transform canvas)
    {
        Transform p = Popup(canvas, "TurntableResetUI", "重置转盘", out GameObject root, 800);
        TurntableResetUI r = Add<TurntableResetUI>(root);
        Txt(p, "info", 0, 80, 760, 200, "重置后转盘上的奖品将重新生成，确定重置吗？", 34);
        r.closeBtn = Btn(p, "closeButton", 400, 350, 90, 90, "X");
        r.closeBigBtn = Btn(p, "closeBigButton", -190, -250, 340, 110, "取消");
        // Both ok-button sprites are stored. The button starts with okBtnHS, which is the same
        // cached object, so the script can swap between the two.
        r.okBtnLS = Spr("ok_off", 340, 110);
        r.okBtnHS = Spr("ok_on", 340, 110);
        r.okBtn = Btn(p, "okButton", 190, -250, 340, 110, "确定", sprite: r.okBtnHS);
    }

    /// <summary>
    /// This const string is the full text passed to BuildDocumentUI for the user agreement screen.
    /// Its \n breaks separate the sections inside the single infoText.
    /// </summary>
    const string AgreementText =
        "用户协议\n\n一、总则\n本协议是您与本游戏运营方之间关于使用本游戏服务所订立的协议。请您仔细阅读本协议的全部内容。\n\n" +
        "二、账号\n您可以使用微信账号登录本游戏，并应妥善保管您的账号。\n\n" +
        "三、虚拟物品\n游戏内的钻石、提示次数等虚拟物品仅限在本游戏内使用。\n\n" +
        "四、提现\n提现需满足提现规则中的条件，以实际到账为准。\n\n" +
        "五、其他\n本协议的解释权归本游戏运营方所有。";

    /// <summary>
    /// This is the text for the privacy policy screen, shown through BuildDocumentUI in the same
    /// way as AgreementText.
    /// </summary>
    const string PrivacyText =
        "隐私政策\n\n一、我们收集的信息\n为向您提供服务，我们会收集设备信息以及您授权的微信昵称和头像。\n\n" +
        "二、信息的使用\n我们仅将收集的信息用于提供和改进游戏服务。\n\n" +
        "三、信息的保护\n我们采取合理的安全措施保护您的个人信息。\n\n" +
        "四、您的权利\n您可以在设置中注销账户，注销后相关信息将被删除。";
}
