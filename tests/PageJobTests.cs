// Job tests 9-16 (red envelope, tasks page, ad-permission and special-task dialogs, withdraw page, withdrawal
// records, settings, lucky wheel, back key) and issue 5 items 1-3, through the player process and the server stand-in.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("game")]
public class PageJobTests
{
    /// <summary>
    /// The daily task list. Its rows are dailyTaskItem(Clone) children, addressed by index with the
    /// #i suffix.
    /// </summary>
    const string List = "Canvas/TaskUI/dailyTask/taskList/content";

    // A new player past the protection screen with the first level built.
    static GameSession Open(string args = "")
    {
        // show_protocol=0 comes before the test's own settings in the server arguments.
        var g = new GameSession(serverArgs: "--set show_protocol=0 " + args);
        Loaded(g);
        return g;
    }
    /// <summary>
    /// Loaded means the level's model shows a "part part0" entry and the loading screen is hidden.
    /// It is awaited again after each login, since login reloads the game.
    /// </summary>
    static void Loaded(GameSession g) { Shown(g, "Canvas/GameMenu/ModelPrefab(Clone)", "part part0"); Hidden(g, "Canvas/LoadingUI"); }

    // Shows path every 0.2 s until ok holds (fails after 15 s); returns what was shown.
    static string Await(GameSession g, string path, Func<string, bool> ok)
    {
        // Shows first and waits 0.2 s only after a failed check, so a condition that already holds
        // returns at once. The deadline is checked after each failed show, and the failure message
        // carries the last reply and the player output.
        for (var until = DateTime.UtcNow.AddSeconds(15); ; g.Send("wait 0.2"))
        {
            string s = g.Send("show " + path);
            if (ok(s)) return s;
            if (DateTime.UtcNow > until) Assert.Fail($"show {path}:\n{s}\n--- player output:\n{g.Output}");
        }
    }
    /// <summary>
    /// Shown needs no "active: " anywhere in the reply, which also rules out "not active: ", and it
    /// needs the text. The default empty text matches any reply.
    /// </summary>
    static string Shown(GameSession g, string path, string text = "") => Await(g, path, s => !s.Contains("active: ") && s.Contains(text));
    static void Hidden(GameSession g, string path) => Await(g, path, s => s.Contains("not active: "));

    // Waits until the player (or the server) has printed text count times.
    static void Printed(GameSession g, string text, int count = 1, bool server = false)
    {
        // Counts from the start of the whole output, so count must include earlier prints of the
        // same text. The server flag switches the count to the server's output.
        for (var until = DateTime.UtcNow.AddSeconds(15); Count(server ? g.ServerOutput : g.Output, text) < count; g.Send("wait 0.2"))
            if (DateTime.UtcNow > until) Assert.Fail($"no {count} x '{text}' in:\n{g.Output}\n--- server:\n{g.ServerOutput}");
    }
    /// <summary>
    /// Regex.Escape makes dots, slashes and brackets literal, and matches do not overlap.
    /// </summary>
    static int Count(string s, string part) => Regex.Matches(s, Regex.Escape(part)).Count;

    static string Click(GameSession g, string path)
    {
        string s = g.Send("click " + path);
        // Fails if the reply reports an inactive object or an unknown path, so a click on a hidden
        // button never passes silently.
        Assert.DoesNotContain("active: ", s);
        Assert.DoesNotContain("no such object", s);
        return s;
    }

    // The daily task row whose text is remark (rows are reordered by status).
    static string Row(GameSession g, string remark)
    {
        // The index is the remark's position among all info texts in the listing. If "闯过3关" is the
        // fourth, the path ends dailyTaskItem(Clone)#3/receiveBtn. The list is shown anew on each
        // call because rows move as their status changes.
        int i = Array.IndexOf(Order(Shown(g, List)), remark);
        Assert.True(i >= 0, remark);
        return List + "/dailyTaskItem(Clone)#" + i + "/receiveBtn";
    }
    // The lines of the row whose text is remark in a listing of the list; the rows' texts in order.
    static string RowIn(string list, string remark) =>
        list.Split("\n  dailyTaskItem").FirstOrDefault(r => r.Contains("info \"" + remark + "\"")) ?? "";
    /// <summary>
    /// The lazy group stops at the first closing quote, giving one text for each info line, in
    /// listing order.
    /// </summary>
    static string[] Order(string list) => Regex.Matches(list, "info \"(.*?)\"").Select(m => m.Groups[1].Value).ToArray();

    // Hints until the level is won, then the next level.
    static void WinLevel(GameSession g)
    {
        // Counts lines in the model's listing that start with two spaces and "part ". While more
        // than one part remains, a hint is clicked and the loop waits a second.
        while (Regex.Matches(g.Send("show Canvas/GameMenu/ModelPrefab(Clone)"), @"^  part ", RegexOptions.Multiline).Count > 1)
        {
            Click(g, "Canvas/GameMenu/promptButton");
            g.Send("wait 1");
        }
        // The success screen's next button must be shown before it is clicked.
        Shown(g, "Canvas/SuccessUI/panel/nextLevelButton");
        Click(g, "Canvas/SuccessUI/panel/nextLevelButton");
    }

    // Claims the first sign-in day (50 diamonds) on the tasks page with the normal button.
    static void SignIn(GameSession g)
    {
        // Assumes a new player with no diamonds, so the balance reads 50 afterwards.
        Click(g, "Canvas/lowBar/taskButton");
        Click(g, "Canvas/TaskUI/dailyTask/topBar/signInList/day1");
        Shown(g, "Canvas/TaskCompleteUI/panel/normalButton"); // after 2 s: the video is offered first
        Click(g, "Canvas/TaskCompleteUI/panel/normalButton");
        Hidden(g, "Canvas/TaskCompleteUI");
        Shown(g, "Canvas/diamond/diamondText", "\"50\"");
    }

    // Signs in for cash (diamonds_per_yuan=100 makes 50 diamonds 0.50 yuan), logs in from the withdraw page
    // (the game reloads), and withdraws the default 0.3 yuan.
    static void Withdraw(GameSession g)
    {
        // With diamonds_per_yuan=100, as both callers set, the 50 sign-in diamonds are worth 0.50
        // yuan. The first withdraw click only starts the guest's WeChat login and the reload; the
        // second submits the default 0.3 yuan.
        SignIn(g);
        Click(g, "Canvas/lowBar/myButton");
        Shown(g, "Canvas/WithdrawUI/top/rmbText", "0.50元");
        Click(g, "Canvas/WithdrawUI/withdrawButton"); // a guest is asked to log in first
        Printed(g, "[login] WeChat sign-in as Player1");
        Loaded(g);
        Click(g, "Canvas/lowBar/myButton");
        Shown(g, "Canvas/WithdrawUI/userInfoPanel/userNameText", "Player1");
        Click(g, "Canvas/WithdrawUI/withdrawButton");
        Printed(g, "提现申请已提交");
    }

    [Fact] // job 9
    public void RedEnvelope_NewbieOpensToWithdraw_VideoKindOpensAfterAVideo_AndCloses()
    {
        // Three wins in a row bring three envelopes here: a newbie one, a video one, and one that
        // is closed unopened.
        using var g = Open("--set red_every=1 --set help_count=9");
        WinLevel(g);
        string intact = Shown(g, "Canvas/RedEnvelopeUI/intact", "openButton");
        Assert.DoesNotContain("closeButton", intact); // the newbie envelope must be opened
        Click(g, "Canvas/RedEnvelopeUI/intact/openButton");
        string opened = Shown(g, "Canvas/RedEnvelopeUI/opened", "withdrawNowButton");
        Assert.Contains("diamondText \"x100\"", opened);
        Assert.Contains("rmbText \"0.32(元)\"", opened); // 0.30 cash + 200 diamonds
        Assert.DoesNotContain("continueButton", opened);
        // Opening replaces the intact view with the opened one.
        Hidden(g, "Canvas/RedEnvelopeUI/intact");
        Click(g, "Canvas/RedEnvelopeUI/opened/withdrawNowButton");
        Hidden(g, "Canvas/RedEnvelopeUI");
        // Withdraw now lands on the withdraw page with the 0.3 yuan choice listed.
        Shown(g, "Canvas/WithdrawUI/lists", "0.3元");

        Click(g, "Canvas/lowBar/homeButton");
        WinLevel(g); // the next envelope is a video one
        intact = Shown(g, "Canvas/RedEnvelopeUI/intact", "playerImage");
        Assert.Contains("closeButton", intact);
        // The video plays as part of the open click, since its ad line appears in that click's
        // reply.
        Assert.Contains("[ad] rewarded video pos=red_packet watched", Click(g, "Canvas/RedEnvelopeUI/intact/openButton"));
        opened = Shown(g, "Canvas/RedEnvelopeUI/opened", "continueButton");
        Assert.Contains("diamondText \"x50\"", opened);
        Assert.DoesNotContain("withdrawNowButton", opened);
        // The server paid out both opened envelopes; the third is closed unopened below.
        Printed(g, "user/redpacket/get -> 0", 2, true);
        Click(g, "Canvas/RedEnvelopeUI/opened/continueButton");
        Hidden(g, "Canvas/RedEnvelopeUI");

        WinLevel(g);
        Shown(g, "Canvas/RedEnvelopeUI/intact/closeButton");
        Click(g, "Canvas/RedEnvelopeUI/intact/closeButton");
        Hidden(g, "Canvas/RedEnvelopeUI");
        // Three wins from level 1 leave the player on level 4.
        Shown(g, "Canvas/GameMenu/levelText", "第4关");
    }

    [Fact] // job 10
    public void TasksPage_SignInClaim_RedDots_OrderTabsActionsAndVideoClaim()
    {
        using var g = Open();
        Click(g, "Canvas/lowBar/taskButton");
        // Before signing in, the task button's red dot counts one ready item and only day 1 is
        // clickable.
        Shown(g, "Canvas/lowBar/taskButton/taskRedDot", "\"1\""); // day 1 is ready
        string days = Shown(g, "Canvas/TaskUI/dailyTask/topBar/signInList");
        Assert.Contains("day1 [button]", days);
        Assert.Contains("day2 [button, off]", days);
        Shown(g, "Canvas/TaskUI/dailyTaskButton/redDot");
        Click(g, "Canvas/TaskUI/dailyTask/topBar/signInList/day1");
        // The completion dialog offers the 50 diamonds, with the video button shown first.
        Assert.Contains("diamondText \"x50\"", Shown(g, "Canvas/TaskCompleteUI", "playVideoButton"));
        Shown(g, "Canvas/TaskCompleteUI/panel/normalButton"); // after 2 s: the video is offered first
        Click(g, "Canvas/TaskCompleteUI/panel/normalButton");
        Hidden(g, "Canvas/TaskCompleteUI");
        Shown(g, "Canvas/diamond/diamondText", "\"50\"");
        // nothing is left to sign: the sign-in bar and the red dot go
        Hidden(g, "Canvas/TaskUI/dailyTask/topBar");
        Hidden(g, "Canvas/lowBar/taskButton/taskRedDot");

        // each kind of task action
        Assert.Contains("[ad] rewarded video pos=task_watch_ad watched", Click(g, Row(g, "观看3次视频")));
        // One watched video out of three.
        Await(g, List, s => RowIn(s, "观看3次视频").Contains("\"1/3\""));
        Assert.Contains("[jump] game movie_ad pos=task_movie", Click(g, Row(g, "观看影视广告")));
        Printed(g, "condition/update -> 0", 2, true); // the video and the movie confirmed (the page waits for a refresh)
        Assert.Contains("[jump] web http://127.0.0.1/ pos=task_web", Click(g, Row(g, "浏览活动网页")));
        // Waits for the page refresh that moves done rows to the top.
        Await(g, List, s => Order(s)[0] == "观看影视广告"); // done rows first
        Assert.Contains("[jump] app com.example.app pos=task_app", Click(g, Row(g, "试玩推荐应用")));
        // The red dot now counts three, matching the three done rows listed ahead of "闯过3关" below.
        Shown(g, "Canvas/lowBar/taskButton/taskRedDot", "\"3\"");
        Shown(g, "Canvas/TaskUI/dailyTaskButton/redDot");
        Assert.Equal(new[] { "观看影视广告", "浏览活动网页", "试玩推荐应用", "闯过3关" }, Order(Shown(g, List)).Take(4));

        // claim with the video: the reward is doubled
        Click(g, Row(g, "观看影视广告"));
        // Shows x200 here; after the video the balance goes from 50 to 450, so 200 × 2 was added.
        Assert.Contains("diamondText \"x200\"", Shown(g, "Canvas/TaskCompleteUI", "playVideoButton"));
        Assert.Contains("[ad] rewarded video pos=task_movie watched", Click(g, "Canvas/TaskCompleteUI/panel/playVideoButton"));
        Hidden(g, "Canvas/TaskCompleteUI");
        Shown(g, "Canvas/diamond/diamondText", "\"450\"");
        // The claimed row's button turns off.
        Await(g, List, s => RowIn(s, "观看影视广告").Contains("receiveBtn [button, off]"));

        // The level task's button returns to the game menu; the withdraw task's button opens the
        // withdraw page and closes the tasks page.
        Click(g, Row(g, "闯过3关"));
        Shown(g, "Canvas/GameMenu");
        Click(g, "Canvas/lowBar/taskButton");
        Click(g, Row(g, "完成1次提现"));
        Shown(g, "Canvas/WithdrawUI");
        Hidden(g, "Canvas/TaskUI");

        // tabs
        Click(g, "Canvas/lowBar/taskButton");
        // On the tabs, the main tab shows its empty text and hides the daily list, and switching
        // back reverses both.
        Click(g, "Canvas/TaskUI/mainTaskButton");
        Shown(g, "Canvas/TaskUI/mainTask", "暂无主线任务");
        Hidden(g, "Canvas/TaskUI/dailyTask");
        Click(g, "Canvas/TaskUI/dailyTaskButton");
        Shown(g, List, "闯过3关");
        Hidden(g, "Canvas/TaskUI/mainTask");
    }

    [Fact] // job 11, issue 5 item 2
    public void AdPermissionAndSpecialTaskDialogs_ButtonsAndTheSpecialPermissionIsAnsweredAndThePageRefreshed()
    {
        using var g = Open();
        Click(g, "Canvas/lowBar/taskButton");
        // The ad-permission row opens its dialog; the first time, the dialog is just closed.
        Click(g, Row(g, "开启广告权限"));
        Shown(g, "Canvas/TaskADAuthorityUI", "去设置");
        Click(g, "Canvas/TaskADAuthorityUI/panel/closeButton");
        Hidden(g, "Canvas/TaskADAuthorityUI");
        Click(g, Row(g, "开启广告权限"));
        // The setting button grants the permission in the shell and closes the dialog, and the row
        // then reaches 1/1.
        Assert.Contains("[permission] ad permission granted", Click(g, "Canvas/TaskADAuthorityUI/panel/settingButton"));
        Hidden(g, "Canvas/TaskADAuthorityUI");
        Await(g, List, s => RowIn(s, "开启广告权限").Contains("\"1/1\""));

        Click(g, Row(g, "体验特别任务"));
        Shown(g, "Canvas/TaskSpecialUI", "去完成");
        // The special task is granted the same way, but with pos task_special.
        Assert.Contains("[permission] active-app permission granted pos=task_special", Click(g, "Canvas/TaskSpecialUI/panel/settingButton"));
        Printed(g, "condition/update -> 0", 2, true); // the permission reply is confirmed ...
        Await(g, List, s => RowIn(s, "体验特别任务").Contains("\"1/1\"")); // ... and the page refreshed
        Assert.Contains("[toast] 今日已完成", Click(g, "Canvas/TaskSpecialUI/panel/settingButton")); // granted: the server's tip
        Click(g, "Canvas/TaskSpecialUI/panel/closeButton");
        Hidden(g, "Canvas/TaskSpecialUI");
    }

    [Fact] // job 12
    public void WithdrawPage_ListsDefaultChoiceRulesToastsWithdrawAndHelp()
    {
        using var g = Open("--set diamonds_per_yuan=100");
        Click(g, "Canvas/lowBar/myButton");
        // Waits until the last choice, 20 yuan, is listed before checking the rest.
        string lists = Shown(g, "Canvas/WithdrawUI/lists", "20元");
        foreach (string t in new[] { "新人专享", "常规提现", "rmbText \"0.3元\"", "rmbText \"0.5元\"", "rmbText \"1元\"", "剩余1次", "rmbText \"5元\"", "rmbText \"10元\"" })
            Assert.Contains(t, lists);
        Assert.Contains("[toast] 每闯过一关得1张提现券", Click(g, "Canvas/WithdrawUI/top/helpWithdrawButton"));
        Assert.Contains("[toast] 请先提现0.3元", Click(g, "Canvas/WithdrawUI/lists/rmbList1/rmb2")); // in order, after the default 0.3
        // A choice in the second list is refused for lack of balance.
        Assert.Contains("[toast] 余额不足", Click(g, "Canvas/WithdrawUI/lists/rmbList2/rmb1"));
        Click(g, "Canvas/lowBar/homeButton");
        Withdraw(g);
        Printed(g, "pay/start -> 0", 1, true);
        // 0.3 is used up: the default choice moves to 0.5 yuan, which costs 3 tickets
        Shown(g, "Canvas/WithdrawUI/withdrawInfoPanel/withdrawCoinInfo/withdrawBtnCoinText", "\"3\"");
        // The trailing newline pins "[button, off]" to the end of rmb1's own line.
        Assert.Contains("rmb1 [button, off]\n", Shown(g, "Canvas/WithdrawUI/lists/rmbList1/rmb1", "withdrawn")); // used up
        // 0.50 less the 0.30 withdrawn leaves 0.20 yuan.
        Shown(g, "Canvas/WithdrawUI/top/rmbText", "0.20元");
        // The player is short by all 3 tickets the new default choice costs.
        Assert.Contains("[toast] 提现券不足，还差3张", Click(g, "Canvas/WithdrawUI/withdrawButton"));
    }

    [Fact] // job 12, issue 12 find 5
    public void WithdrawPage_NoItemChosen_WithdrawSendsNothingAndDoesNotThrow()
    {
        // Built without Open so that order_times=0 can be set alongside show_protocol=0 and the
        // player started with --debug.
        using var g = new GameSession(serverArgs: "--set show_protocol=0 --set order_times=0", playerArgs: "--debug");
        Loaded(g);
        Click(g, "Canvas/lowBar/myButton");
        Click(g, "Canvas/WithdrawUI/userInfoPanel/loginWXButton");
        Printed(g, "[login] WeChat sign-in as Player1");
        Loaded(g);
        Click(g, "Canvas/lowBar/myButton");
        // With order_times=0, every ordered choice shows as withdrawn after login, so no default
        // choice is set.
        Shown(g, "Canvas/WithdrawUI/lists/rmbList1/rmb3", "withdrawn"); // every ordered item used up: no default
        Click(g, "Canvas/WithdrawUI/withdrawButton");
        g.Send("wait 0.5");
        // Half a second after the click, no exception line has been printed and the server has
        // seen no pay/start.
        Assert.DoesNotContain("[exception]", g.Output);
        Assert.DoesNotContain("pay/start", g.ServerOutput);
    }

    [Fact] // job 13
    public void WithdrawalRecords_EmptyViewPagesColoursAndClose()
    {
        using var g = Open("--set diamonds_per_yuan=100");
        Click(g, "Canvas/lowBar/myButton");
        Click(g, "Canvas/WithdrawUI/userInfoPanel/withdrawRecordButton");
        // Before any withdrawal, the records dialog shows its empty text and hides the list.
        Shown(g, "Canvas/WithdrawalsRecordUI/panel/noRecord", "暂无记录");
        Hidden(g, "Canvas/WithdrawalsRecordUI/panel/taskList");
        Click(g, "Canvas/WithdrawalsRecordUI/panel/closeButton");
        Hidden(g, "Canvas/WithdrawalsRecordUI");
        Click(g, "Canvas/lowBar/homeButton");
        Withdraw(g);
        for (int i = 1; i <= 2; i++) // opened twice: the list is cleared on close
        {
            // Server history calls are counted before each open, since each open sends its own.
            int pages = Count(g.ServerOutput, "pay/history -> 0");
            Click(g, "Canvas/WithdrawUI/userInfoPanel/withdrawRecordButton");
            string rows = Shown(g, "Canvas/WithdrawalsRecordUI/panel/taskList", "rmbText");
            Printed(g, "pay/history -> 0", pages + 2, true); // page 1, then page 2 is empty and the chain stops
            // One record row, so the cleared list kept no rows from the first opening.
            Assert.Equal(1, Count(rows, "rmbText"));
            // The amount and the pending status both carry the same colour tag.
            Assert.Contains("rmbText \"<color=#fefad3>0.3元</color>\"", rows);
            Assert.Contains("statusText \"<color=#fefad3>待审核</color>\"", rows);
            Hidden(g, "Canvas/WithdrawalsRecordUI/panel/noRecord");
            Click(g, "Canvas/WithdrawalsRecordUI/panel/closeButton");
            Hidden(g, "Canvas/WithdrawalsRecordUI");
        }
    }

    [Fact] // job 14
    public void Settings_VersionAgreementPrivacyAccountCancellationAndSignOut()
    {
        using var g = Open();
        Click(g, "Canvas/lowBar/myButton");
        Click(g, "Canvas/WithdrawUI/top/settingButton");
        Shown(g, "Canvas/SettingUI/panel/versionText", "\"1.2\"");
        Click(g, "Canvas/SettingUI/panel/userAgreementButton");
        Shown(g, "Canvas/UserAgreementUI", "一、总则");
        Click(g, "Canvas/UserAgreementUI/panel/closeButton");
        Hidden(g, "Canvas/UserAgreementUI");
        Click(g, "Canvas/SettingUI/panel/privacyPolicyButton");
        Shown(g, "Canvas/PrivacyPolicyUI", "我们收集的信息");
        Click(g, "Canvas/PrivacyPolicyUI/panel/closeButton");
        Hidden(g, "Canvas/PrivacyPolicyUI");
        Click(g, "Canvas/SettingUI/panel/accountCancellationButton");
        // As a guest, cancelling the account and signing out only show toasts.
        Assert.Contains("[toast] 游客，不能注销账号", Click(g, "Canvas/AccountCancellationUI/panel/accountCancellationButton"));
        Click(g, "Canvas/AccountCancellationUI/panel/closeBigButton");
        Hidden(g, "Canvas/AccountCancellationUI");
        Assert.Contains("[toast] 游客，不能退出登录。", Click(g, "Canvas/SettingUI/panel/signoutButton"));
        Click(g, "Canvas/SettingUI/panel/closeButton");
        Hidden(g, "Canvas/SettingUI");

        // After a WeChat login and the reload, signing out prints a logout line and returns to the
        // WeChat loading screen.
        Click(g, "Canvas/WithdrawUI/userInfoPanel/loginWXButton");
        Printed(g, "[login] WeChat sign-in as Player1");
        Loaded(g);
        Click(g, "Canvas/lowBar/myButton");
        Click(g, "Canvas/WithdrawUI/top/settingButton");
        Assert.Contains("[login] logged out", Click(g, "Canvas/SettingUI/panel/signoutButton"));
        Shown(g, "Canvas/WXLoadingUI", "wxButton");

        Click(g, "Canvas/WXLoadingUI/wxButton");
        // This is the second sign-in in this session, so two prints are awaited.
        Printed(g, "[login] WeChat sign-in as Player1", 2);
        Loaded(g);
        Click(g, "Canvas/lowBar/myButton");
        Click(g, "Canvas/WithdrawUI/top/settingButton");
        Click(g, "Canvas/SettingUI/panel/accountCancellationButton");
        // Account cancellation removes the account and also ends on the WeChat loading screen.
        Assert.Contains("[login] account removed", Click(g, "Canvas/AccountCancellationUI/panel/accountCancellationButton"));
        Shown(g, "Canvas/WXLoadingUI", "wxButton");
    }

    [Fact] // job 15, issue 5 items 1 and 3, issue 8
    public void LuckyWheel_OpenRuleRecordResetAddressSpinAndClose()
    {
        using var g = Open();
        const string W = "Canvas/LuckyTurntableUI";
        Click(g, "Canvas/GameMenu/turntableButton");
        Shown(g, W, "幸运大转盘");
        Click(g, W + "/ruleButton");
        Shown(g, "Canvas/TurntableHelpUI", "活动规则");
        Click(g, "Canvas/TurntableHelpUI/panel/closeButton");
        Hidden(g, "Canvas/TurntableHelpUI");
        Click(g, W + "/recordButton");
        Shown(g, "Canvas/TurntableRecordUI/panel/noRecord", "暂无记录");
        Click(g, "Canvas/TurntableRecordUI/panel/closeButton");
        Hidden(g, "Canvas/TurntableRecordUI");
        Click(g, W + "/resetButton");
        Shown(g, "Canvas/TurntableResetUI", "确定");
        Assert.Contains("[toast] 游客，不能注销账号", Click(g, "Canvas/TurntableResetUI/panel/okButton")); // as coded: OK removes the account
        Click(g, "Canvas/TurntableResetUI/panel/closeBigButton");
        Hidden(g, "Canvas/TurntableResetUI");
        Click(g, W + "/resetButton");
        Click(g, "Canvas/TurntableResetUI/panel/closeButton");
        Hidden(g, "Canvas/TurntableResetUI");
        Assert.Contains("[toast] 碎片不足，请继续努力", Click(g, W + "/addressButton"));
        const string C = "Canvas/TurntableCompleteUI/panel", D = "Canvas/diamond/diamondText";
        Click(g, W + "/turntable/playButton"); // prizes in turn: 20, then 200
        Assert.Contains("\"x20\"", Shown(g, C, "normalButton")); // reward type 2: the normal claim shows after 2 s
        Click(g, C + "/normalButton");
        Hidden(g, C);
        // The normal claim adds 20 to a balance that starts at 0.
        Shown(g, D, "\"20\"");
        Click(g, W + "/turntable/playButton");
        Shown(g, C, "\"x200\"");
        // Claiming through the video adds 200 × 2 to the 20 already held, giving the 420 below.
        Click(g, C + "/playVideoButton");
        Hidden(g, C);
        Shown(g, D, "\"420\""); // 200 x rate 2
        Click(g, W + "/closeButton");
        Hidden(g, W);
        Shown(g, "Canvas/GameMenu");
    }

    [Fact] // job 16
    public void BackKey_OnceShowsTheToast_TwiceWithinTwoSecondsQuits()
    {
        using var g = Open();
        // The first back press only shows the toast.
        Assert.Contains("[toast] 再次点击后退键退出游戏!", g.Send("back"));
        // Waiting 2.5 s passes the two-second window, so the next press counts as a first press
        // again.
        g.Send("wait 2.5");
        Assert.Contains("[toast] 再次点击后退键退出游戏!", g.Send("back")); // too late: only the toast again
        // The player is still running half a second after that press.
        Assert.False(g.HasExited(500));
        g.Send("wait 0.5");
        // This press comes 0.5 s after the previous one, inside the window, so it quits; HasExited
        // waits up to 5 s.
        g.Send("back");
        Assert.True(g.HasExited(5000));
        // The quit is logged as Application.Quit in the player output.
        Assert.Contains("[quit] Application.Quit", g.Output);
    }
}
