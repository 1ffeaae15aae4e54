// Job tests 1-8 (start, protection guidelines, WeChat login, playing, next level, video reward, hint, reset/skip)
// and issue 5 item 5, played through the player process and the server stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Sharing the "game" collection makes xUnit run these tests one at a time with the other classes
/// in that collection, never in parallel with them.
/// </summary>
[Collection("game")]
public class PlayJobTests
{
    /// <summary>
    /// The server then answers show_protocol=0, so the protection-guidelines screen does not hold
    /// up loading. The trailing space lets further --set options be appended directly.
    /// </summary>
    const string NoProtocol = "--set show_protocol=0 ";
    /// <summary>
    /// This is the live level model. Parts parses its listing, and part counts and positions are
    /// read from it.
    /// </summary>
    const string Model = "Canvas/GameMenu/ModelPrefab(Clone)";

    // Shows path every 0.2 s until ok holds (fails after the timeout); returns what was shown.
    static string Await(GameSession g, string path, Func<string, bool> ok, int seconds = 15)
    {
        // The deadline is checked only after a failed look, so the listing in a failure message is
        // always the latest one.
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (true)
        {
            string s = g.Send("show " + path);
            if (ok(s)) return s;
            // On timeout the message carries the last listing and the whole player output, so the
            // failure can be read without rerunning.
            if (DateTime.UtcNow > until) Assert.Fail($"show {path}:\n{s}\n--- player output:\n{g.Output}");
            // Between looks, the test pauses through the player's own wait command.
            g.Send("wait 0.2");
        }
    }
    /// <summary>
    /// A path counts as shown when its listing lacks the "not active: " marker and contains text.
    /// The empty default matches any active listing.
    /// </summary>
    static string Shown(GameSession g, string path, string text = "") => Await(g, path, s => !s.Contains("not active: ") && s.Contains(text));
    static void Hidden(GameSession g, string path) => Await(g, path, s => s.Contains("not active: "));

    // The first level is built (parts shown) and the loading bar closed; returns the model's listing.
    static string Loaded(GameSession g)
    {
        // Both conditions must hold: part0 built and the loading bar gone. The listing returned is
        // the one captured when part0 first appeared.
        string m = Shown(g, Model, "part part0");
        Hidden(g, "Canvas/LoadingUI");
        return m;
    }

    // Top-level parts of the model: name -> screen position.
    static Dictionary<string, (int x, int y)> Parts(string model) =>
        Regex.Matches(model, @"^  part (\w+) @ (-?\d+),(-?\d+)", RegexOptions.Multiline)
            .ToDictionary(m => m.Groups[1].Value, m => (int.Parse(m.Groups[2].Value), int.Parse(m.Groups[3].Value)));

    // Signs in with the button and waits for the game to reload.
    static void LogIn(GameSession g, string button)
    {
        // This counts the sign-in lines already in the output, so only a new one ends the wait
        // below. Without it, a second login in the same session would pass at once.
        int n = Regex.Matches(g.Output, "WeChat sign-in").Count;
        Click(g, button);
        // This polls at most 75 times at 0.2 s, about 15 s, and then goes on regardless. If no
        // reload happened, Loaded then fails.
        for (int i = 0; i < 75 && Regex.Matches(g.Output, "WeChat sign-in").Count == n; i++) g.Send("wait 0.2");
        g.Send("wait 1");
        Loaded(g);
    }

    /// <summary>
    /// Any reply containing "active: " (which covers "not active: ") means the target could not be
    /// clicked, and the test fails right there.
    /// </summary>
    static void Click(GameSession g, string path) => Assert.DoesNotContain("active: ", g.Send("click " + path));

    // The stage-1 tutorial drags, each ending 25 px off the exact fit: parts sway up to 7 px, and a part
    // dropped within 2 px of its twin does not snap.
    static readonly string[] Tutorial = { "drag 792 549 367 1074", "drag 792 1478 767 1083", "drag 293 548 568 1273" };

    /// <summary>
    /// The drags must run in this order. Each is followed by a second of waiting so the move
    /// finishes before the next one starts.
    /// </summary>
    static void PlayTutorial(GameSession g)
    {
        foreach (string d in Tutorial)
        {
            g.Send(d);
            g.Send("wait 1");
        }
    }

    // Hints until the level is won and the success screen offers the next level.
    static void WinByHints(GameSession g)
    {
        // Each hint joins parts, so the loop ends once one top-level group remains. For example,
        // four parts take at most three hints.
        while (Parts(g.Send("show " + Model)).Count > 1)
        {
            Click(g, "Canvas/GameMenu/promptButton");
            g.Send("wait 1");
        }
        Shown(g, "Canvas/SuccessUI/panel/nextLevelButton");
    }

    [Fact]
    public void Start_LoadsConfigDataTasksPayListLevelsAndBuildsTheFirstLevel()
    {
        using var g = new GameSession(serverArgs: NoProtocol);
        // Level one starts as four separate top-level parts.
        Assert.Equal(4, Parts(Loaded(g)).Count);
        string menu = g.Send("show Canvas/GameMenu");
        Assert.Contains("levelText \"第1关\"", menu);
        Assert.Contains("numText \"x3\"", menu);                        // user data: hints
        Assert.Contains("再过1关解锁红包", menu);                         // user data: red envelope
        Assert.Contains("info \"闯过3关\"", g.Send("show Canvas/TaskUI")); // tasks
        // Each startup route must appear in the server log as "route -> 0", meaning it was
        // answered with code 0.
        Assert.All(new[] { "client/conf", "user/game", "task/list", "pay/list", "stage/list" }, r => Assert.Contains(r + " -> 0", g.ServerOutput));
        Click(g, "Canvas/lowBar/myButton");
        Assert.Contains("新人专享", g.Send("show Canvas/WithdrawUI/lists")); // pay list
        // review flag 0 for version 1.2 in the data bundle's game config: diamonds and bottom buttons shown
        Assert.Contains("diamondText \"0\"", Shown(g, "Canvas/diamond"));
        string bar = Shown(g, "Canvas/lowBar");
        Assert.All(new[] { "homeButton", "taskButton", "myButton" }, b => Assert.Contains(b, bar));
    }

    [Fact]
    public void ProtectionGuidelines_DocumentsOpenAndClose_AcceptGoesOnAndIsRemembered()
    {
        // Without NoProtocol, the guidelines screen is on and loading waits for it.
        using var g = new GameSession();
        Shown(g, "Canvas/ProtectionGuidelinesUI");
        g.Send("wait 1");
        Assert.DoesNotContain("part part0", g.Send("show " + Model));  // loading waits for the answer
        Shown(g, "Canvas/LoadingUI");
        foreach (string doc in new[] { "UserAgreementUI", "PrivacyPolicyUI" })
        {
            // The button name is built from the document name. "UserAgreementUI" becomes
            // "userAgreementButton" and "PrivacyPolicyUI" becomes "privacyPolicyButton".
            Click(g, "Canvas/ProtectionGuidelinesUI/panel/" + char.ToLower(doc[0]) + doc.Substring(1).Replace("UI", "Button"));
            Shown(g, "Canvas/" + doc);
            Click(g, $"Canvas/{doc}/panel/closeButton");
            Hidden(g, "Canvas/" + doc);
        }
        Click(g, "Canvas/ProtectionGuidelinesUI/panel/okButton");
        Hidden(g, "Canvas/ProtectionGuidelinesUI");
        Loaded(g);
        // After the restart, the accepted answer must persist: the level loads and the screen
        // stays hidden.
        g.RestartPlayer();
        Loaded(g);
        Assert.Contains("not active", g.Send("show Canvas/ProtectionGuidelinesUI"));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(0)]
    public void ProtectionGuidelines_DeclineExitsWhenTheServerSaysSoElseGoesOn(int exit)
    {
        // The server's disagree_protocol_exit flag decides whether declining quits the player.
        using var g = new GameSession(serverArgs: "--set disagree_protocol_exit=" + exit);
        Shown(g, "Canvas/ProtectionGuidelinesUI");
        // With exit=1 the player may quit before it answers the click, so a failed Send is
        // tolerated only in that case. With 0, any exception fails the test.
        try { g.Send("click Canvas/ProtectionGuidelinesUI/panel/exitButton"); } catch (Exception) when (exit == 1) { }
        if (exit == 1)
        {
            // The player process must end on its own, and its output must record the quit call.
            Assert.True(g.HasExited(10000));
            Assert.Contains("[quit] Application.Quit", g.Output);
            return;
        }
        Hidden(g, "Canvas/ProtectionGuidelinesUI");
        Loaded(g);
    }

    [Fact]
    public void WeChatLogin_FromWithdrawPageAndLoginScreen_ReloadsTheGameWithTheUsersName()
    {
        using var g = new GameSession(serverArgs: NoProtocol);
        Loaded(g);
        Click(g, "Canvas/lowBar/myButton");
        // This signs in from the withdraw page. LogIn waits for the reload that follows.
        LogIn(g, "Canvas/WithdrawUI/userInfoPanel/loginWXButton");
        Assert.Contains("[login] WeChat sign-in as Player1", g.Output);
        Click(g, "Canvas/lowBar/myButton");
        string info = Shown(g, "Canvas/WithdrawUI/userInfoPanel", "userNameText \"Player1\"");
        // Once signed in, the user panel no longer lists the login button.
        Assert.DoesNotContain("loginWXButton", info);
        // next start: the shell is signed out, so the login screen opens
        g.RestartPlayer();
        Shown(g, "Canvas/WXLoadingUI");
        // Signing in from the login screen reloads the game as well, and the screen must then
        // close.
        LogIn(g, "Canvas/WXLoadingUI/wxButton");
        Hidden(g, "Canvas/WXLoadingUI");
        Click(g, "Canvas/lowBar/myButton");
        Shown(g, "Canvas/WithdrawUI/userInfoPanel", "userNameText \"Player1\"");
    }

    [Fact]
    public void Withdraw_ServerAnswers20513_LogsInFirst()
    {
        // token_expired=1 makes the server refuse the withdrawal with code 20513, so the game must
        // ask for sign-in.
        using var g = new GameSession(serverArgs: NoProtocol + "--set token_expired=1");
        Loaded(g);
        Click(g, "Canvas/lowBar/myButton");
        LogIn(g, "Canvas/WithdrawUI/userInfoPanel/loginWXButton");
        Click(g, "Canvas/lowBar/myButton");
        Shown(g, "Canvas/WithdrawUI/lists", "新人专享");
        LogIn(g, "Canvas/WithdrawUI/withdrawButton");                 // pay/start answers 20513: sign in again
        // The toast shows the game told the user why sign-in was needed.
        Assert.Contains("[toast] 请先登录", g.Output);
    }

    [Fact]
    public void PlayLevelOne_TutorialGuidesTheDrags_PartsSnapAndMerge_WinShowsSuccess()
    {
        using var g = new GameSession(serverArgs: NoProtocol);
        var start = Parts(Loaded(g));
        Shown(g, "Canvas/GuideMask");
        Shown(g, "Canvas/hand");
        // This drag does not follow the tutorial, so the guide must refuse it.
        g.Send("drag 802 1479 700 1000");                               // not the guided part: stays put
        g.Send("wait 1");
        var p = Parts(g.Send("show " + Model));
        Assert.Equal(4, p.Count);
        // The 10 px tolerance covers the sway of up to 7 px noted above the tutorial drags.
        Assert.InRange(p["part2"].y, start["part2"].y - 10, start["part2"].y + 10);
        g.Send(Tutorial[0]);
        g.Send("wait 1");
        string m = g.Send("show " + Model);
        Assert.Equal(3, Parts(m).Count);
        // Top-level parts are indented two spaces and grouped parts four. This pattern therefore
        // requires part1 to be listed under part0's group.
        Assert.Matches(@"part part0 @ .*\n(    .*\n)*    part part1 @", m); // part1 merged into part0's group
        Assert.Contains("[audio] merge", g.Output);
        Shown(g, "Canvas/GuideMask");                                   // the next guided step
        g.Send(Tutorial[1]);
        g.Send("wait 1");
        g.Send(Tutorial[2]);
        // Winning level one offers a reward of x100.
        Shown(g, "Canvas/SuccessUI", "diamondText \"x100\"");
        Assert.Single(Parts(g.Send("show " + Model)));
        Assert.Contains("[audio] win", g.Output);
        Hidden(g, "Canvas/GuideMask");
        Hidden(g, "Canvas/hand");
    }

    [Fact]
    public void NextLevel_ClaimsReward_AdvancesAndPreloads_ShowsRedEnvelopeAndAdPermissionPrompt()
    {
        // These server options shape what the test checks after level 1: the red envelope and
        // ad-permission prompts, and a second stage/list request.
        using var g = new GameSession(serverArgs: NoProtocol + "--set withdraw_stage=1 --set batch=2");
        Loaded(g);
        PlayTutorial(g);
        Shown(g, "Canvas/SuccessUI/panel/nextLevelButton");
        Click(g, "Canvas/SuccessUI/panel/nextLevelButton");
        Shown(g, "Canvas/GameMenu/levelText", "第2关");
        Shown(g, "Canvas/diamond", "diamondText \"100\"");              // the reward claimed
        Hidden(g, "Canvas/SuccessUI");
        Shown(g, "Canvas/RedEnvelopeUI");                               // red_first=1: due after level 1
        Shown(g, "Canvas/TaskADAuthorityUI");                           // stage withdraw_stage+1 without permission
        // Waiting for part1 ensures level 2 is built before its two parts are counted.
        Assert.Equal(2, Parts(Shown(g, Model, "part part1")).Count);
        // A second successful stage/list call means the game fetched more levels while advancing.
        Assert.Equal(2, Regex.Matches(g.ServerOutput, "stage/list -> 0").Count); // next batch asked for
        Assert.DoesNotContain("[ad] full-screen video", g.Output);      // stage 1: no interstitial
    }

    [Fact]
    public void NextLevel_PastStageFiveAfterTheInterval_ShowsAnInterstitial()
    {
        // Starting at level 6 means winning leads to level 7, past stage five.
        using var g = new GameSession(serverArgs: NoProtocol + "--set start_stage=6 --set full_video_duration=0");
        Loaded(g);
        WinByHints(g);
        Click(g, "Canvas/SuccessUI/panel/nextLevelButton");
        Shown(g, "Canvas/GameMenu/levelText", "第7关");
        Assert.Contains("[ad] full-screen video", g.Output);
    }

    [Fact]
    public void VideoReward_DoublesTheLevelReward_OnTheSettlementScreen()
    {
        // Level 2 is used so the normal reward of 100 can be seen doubled to 200.
        using var g = new GameSession(serverArgs: NoProtocol + "--set start_stage=2");
        Loaded(g);
        WinByHints(g);
        Click(g, "Canvas/SuccessUI/panel/rewardButton");
        Shown(g, "Canvas/SettlementUI", "diamondText \"x200\"");
        Assert.Contains("[ad] rewarded video pos=stage_success watched", g.Output);
        Hidden(g, "Canvas/SettlementUI");
        // The doubled reward lands in the diamond total: 0 + 200 = 200.
        Shown(g, "Canvas/diamond", "diamondText \"200\"");
        Shown(g, "Canvas/GameMenu/levelText", "第3关");
    }

    [Fact]
    public void Hint_UsesOneToMoveAPairTogether_ThenAVideoGivesAnother()
    {
        // Level 6 starts with three parts, and help_count=1 gives exactly one hint to spend.
        using var g = new GameSession(serverArgs: NoProtocol + "--set start_stage=6 --set help_count=1");
        Assert.Equal(3, Parts(Loaded(g)).Count);
        Click(g, "Canvas/GameMenu/promptButton");
        // With no hints left, the prompt button switches to the video image.
        Shown(g, "Canvas/GameMenu/promptButton", "playerImg");          // none left: the video sign
        // One hint merges one pair, taking three parts down to two.
        Await(g, Model, s => Parts(s).Count == 2);
        Assert.Contains("[audio] merge", g.Output);
        Click(g, "Canvas/GameMenu/promptButton");
        // Watching the video restores the counter to x1.
        Shown(g, "Canvas/GameMenu/promptButton", "numText \"x1\"");
        Assert.Contains("[ad] rewarded video pos=prompt watched", g.Output);
        Assert.Equal(2, Parts(g.Send("show " + Model)).Count);        // the video only adds a hint
    }

    [Theory]
    [InlineData("resetButton")]
    [InlineData("skipButton")]
    public void ResetAndSkip_RebuildTheLevelWithItsPartsInTheirStartPlaces(string button)
    {
        using var g = new GameSession(serverArgs: NoProtocol + "--set start_stage=6");
        var start = Parts(Loaded(g));
        // Using a hint first moves parts, so the reset or skip has a changed layout to undo.
        Click(g, "Canvas/GameMenu/promptButton");
        Await(g, Model, s => Parts(s).Count == 2);
        Click(g, "Canvas/GameMenu/" + button);
        var again = Parts(g.Send("show " + Model));
        // Names are sorted on both sides, so only the set of part names is compared, not
        // dictionary order.
        Assert.Equal(start.Keys.OrderBy(k => k), again.Keys.OrderBy(k => k));
        // Each part must land within 20 px of its start on each axis, which leaves room for the
        // sway.
        foreach (var (name, at) in start)
            Assert.True(Math.Abs(again[name].x - at.x) <= 20 && Math.Abs(again[name].y - at.y) <= 20, $"{name} {again[name]} vs {at}");
        Assert.Contains("第6关", g.Send("show Canvas/GameMenu/levelText")); // skip rebuilds this level (OnClickJumpOver)
    }

    [Fact] // issue 12 find 7: without Versions.txt the bundles load uncached
    public void ClientConfigAndVersionsFail_TheStartGoesOnWithoutThem()
    {
        // Both routes fail and NoProtocol is not passed. Loading must still finish, which shows
        // neither file is required.
        using var g = new GameSession(serverArgs: "--set fail_routes=client/conf,res/Versions.txt");
        Assert.Equal(4, Parts(Loaded(g)).Count);
        Assert.Contains("not active", g.Send("show Canvas/ProtectionGuidelinesUI")); // show_protocol=1 was not read
        // The failed config fetch is reported to the user as a toast.
        Assert.Contains("[toast] HTTP 500 client/conf", g.Output);
    }
}
