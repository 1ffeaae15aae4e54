// Jobs 17-20 in this process (Live, see MessagingTests.cs): map data saved and preferred, shell calls without a
// screen, SentManager's own HTTP helpers, EventPermeate and CubeCtrl.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// This class is in the same serial collection as the play tests.
/// </summary>
[Collection("game")]
public class ShellJobTests
{
    [Fact] // job 17
    public void ASavedMapIsWrittenAndPreferredWhenTheLevelIsBuiltAgain()
    {
        using var live = new Live(true);
        string before = JSONTemplates.FromModel(Live.Model()).ToString();
        // This moves the second Part found under the model by (40, -30), so the saved layout
        // differs from before.
        Transform part = Live.Model().GetComponentsInChildren<Part>()[1].transform;
        part.localPosition += new Vector3(40, -30, 0);
        string layout = JSONTemplates.FromModel(Live.Model()).ToString();
        // Saving writes the layout to PlayerPrefs key mapData-1 and to Resources/mapData-1.json.
        // The next two asserts check both copies.
        DataManager.GetInstance().SaveMapData(Live.Model(), 1);
        Assert.Equal(layout, PlayerPrefs.GetString("mapData-1"));
        Assert.Equal(layout, File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "mapData-1.json")).Trim());
        Live.Click("Canvas/GameMenu/resetButton"); // InitMap builds the level again (its parts sway from the next frame)
        Assert.Equal(layout, JSONTemplates.FromModel(Live.Model()).ToString());
        PlayerPrefs.SetString("mapData-1", before); // the saved copy wins over the map kept in memory
        Live.Click("Canvas/GameMenu/resetButton");
        Assert.Equal(before, JSONTemplates.FromModel(Live.Model()).ToString());
    }

    [Fact] // job 18
    public void ShellCallsWithoutAScreenAndTheVisitVersionAndSpecialRequests()
    {
        using var live = new Live(false);
        SentManager s = SentManager.GetInstance();
        // Each shell call runs with no screen shown. It may only log the matching line checked
        // below.
        s.ShowBannerAd(""); s.HideBannerAd(""); s.ShowFlowAd(""); s.HideFlowAd(""); s.ShowInsterAd();
        s.ShowSplashAd("after-start"); s.ReportAppLog("level_start"); s.SetMaxLevel(7);
        foreach (string line in new[] { "[ad] banner shown", "[ad] banner hidden", "[ad] flow ad shown", "[ad] flow ad hidden",
            "[ad] interstitial", "[ad] splash ad after-start", "[applog] level_start" })
            Assert.Contains(line, live.Out);
        // The level passed to SetMaxLevel reaches the bridge as the string "7".
        Assert.Equal("7", Shell.UnityBridge.MaxLevel);
        Assert.Equal("guest", s.GetUID(""));
        Assert.Equal("1.2", s.GetConfig()["version_name"].str);
        Assert.Equal("1", s.IsRedConfig(""));
        ConnectManager.GetInstance().GetVisit();
        ConnectManager.GetInstance().GetVersion();
        ConnectManager.GetInstance().OpenSpecialTask();
        // This waits until every pending reply handler is gone, meaning all three requests were
        // answered. On failure it prints the output.
        Assert.True(live.Until(() => ConnectManager.eventDictionary.Count == 0), live.Out);
        foreach (string route in new[] { "user/visit", "client/version", "tool/openspecial" })
            Assert.Equal(1, live.Count(route));
        Assert.Contains("\"visits\":1", live.Out); // VisitSuccessCallback logs the reply
    }

    [Fact] // job 18, issue 5 item 4
    public void ATaskFinishedInAnotherAppIsReportedAndTheUiRefreshed()
    {
        using var live = new Live(true);
        // This records a baseline, so only user/game calls made after the report are counted.
        int games = live.Count("user/game");
        // The native task callback is simulated with SendMessage and a JSON payload naming the
        // task type and position.
        GameObject.Find("ConnectManager").SendMessage("OnNativeTaskSuccess", "{\"task_type\":\"share\",\"pos\":\"task_web\"}");
        // The report must be followed by a reload of both user data and the task list.
        Assert.True(live.Until(() => live.Count("user/game") > games && live.Count("task/list") > 1));
        Assert.Contains("[server] condition/update -> 0", live.ServerLog);
        // The condition update must come before the last user/game call, so the refresh reads the
        // updated data.
        Assert.True(live.ServerLog.IndexOf("condition/update") < live.ServerLog.LastIndexOf("user/game"));
        // Half a second lets the task page rebuild from the new list before its text is read.
        live.Run(0.5f);
        // The task row is found by its title. Inactive Texts are included, since the page may not
        // be showing.
        Transform web = GameObject.Find("Canvas").GetComponentsInChildren<Text>(true).First(t => t.text == "浏览活动网页").transform.parent;
        Assert.Equal("1/1", web.Find("progressText").GetComponent<Text>().text); // the task page shows it done
    }

    [Fact] // job 19, issue 12 finds 4, 6, 8
    public void SendPostLoadImageByUrlGetImageAndLoadObjFromLocal()
    {
        using var live = new Live(false);
        SentManager s = SentManager.GetInstance();
        // A fresh event key goes into the body's handler field. That routes the reply to this
        // listener, or "fail ..." on error.
        string reply = null, key = Constant.GetEventKay();
        ConnectManager.Handlers.AddStaticListener(key, r => reply = r, r => reply = "fail " + r);
        var js = new JSONObject();
        js.AddField("handler", key);
        s.StartCoroutine(s.SendPost(live.Url + "user/visit", js));
        Sprite sprite = null, local = null;
        // The missing image is requested first, so the final assert can show its 404 reply left no
        // file.
        s.GetImage(live.Url + "res/missing.png"); // a 404 page is not saved as the image
        s.LoadImageByURL(live.Url + "res/avatar.png", sp => sprite = sp);
        s.GetImage(live.Url + "res/avatar.png");
        string file = Path.Combine(Application.persistentDataPath, "avatar.png");
        // This waits for all four results: the POST reply, the loaded sprite, and a non-empty
        // saved file.
        Assert.True(live.Until(() => reply != null && sprite != null && File.Exists(file) && new FileInfo(file).Length > 0));
        var data = new JSONObject(reply);
        Assert.Equal("0", data["code"].ToString());
        Assert.Equal("1", data["data"]["visits"].ToString());
        Assert.Equal(new Rect(0, 0, 64, 64), sprite.rect);
        // The saved file must start with the PNG signature bytes, so real image data was written.
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(file).Take(4));
        File.Copy(file, Path.Combine(Application.persistentDataPath, "1.jpg")); // the saved image, read back
        // LoadObjFromLocal reads the copied file back as a sprite of the same 64x64 size.
        s.LoadObjFromLocal(sp => local = sp);
        Assert.True(live.Until(() => local != null), live.Out);
        Assert.Equal(new Rect(0, 0, 64, 64), local.rect);
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "missing.png")));
    }

    [Fact] // job 20 (GetErrorData: TableRulesTests)
    public void EventPermeatePassesClicksOnlyToTarget1UnderThePointerAndCubeCtrlTweens()
    {
        // This starts from an empty engine scene, so only the objects built here take part.
        EngineHost.Reset();
        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        // The orthographic size is half of 1920 canvas units times the canvas scale, so the camera
        // view is 1920 canvas units tall.
        cam.AddComponent<Camera>().orthographicSize = 1920 * 0.004658475f / 2;
        var canvas = new GameObject("Canvas");
        canvas.transform.localScale = Vector3.one * 0.004658475f;
        // Box makes a w-by-w UI image centred at x on the canvas. The Image makes it hittable by
        // pointer raycasts.
        GameObject Box(string name, float x, float w)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>().SetParent(canvas.transform, false);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(w, w);
            go.transform.localPosition = new Vector3(x, 0, 0);
            go.AddComponent<Image>();
            return go;
        }
        int clicks1 = 0, clicks2 = 0;
        Box("b1", -300, 200).AddComponent<Button>().onClick.AddListener(() => clicks1++);
        Box("b2", 300, 200).AddComponent<Button>().onClick.AddListener(() => clicks2++);
        // The 2000-unit mask covers both buttons, so every click reaches the mask. EventPermeate
        // has to pass it on.
        GameObject mask = Box("mask", 0, 2000);
        var permeate = mask.AddComponent<EventPermeate>();
        permeate.target1 = GameObject.Find("Canvas/b1");
        permeate.target2 = GameObject.Find("Canvas/b2");
        foreach (float x in new[] { 240f, 840f, 540f }) // over b1, over b2, over neither (screen px)
            ExecuteEvents.Execute(mask, new PointerEventData(EventSystem.current) { position = new Vector2(x, 960) }, ExecuteEvents.pointerClickHandler);
        // Only the click over b1 counts; target2 under the pointer is not passed any click.
        Assert.Equal(1, clicks1); // once a click, though a button takes submit too
        Assert.Equal(0, clicks2);

        var cube = new GameObject("Cube");
        cube.AddComponent<CubeCtrl>();
        // Sixty steps of 1/60 s take one second, which should leave the cube partway between x 0.1
        // and 0.9.
        for (int i = 0; i < 60; i++) EngineHost.Step(1 / 60f);
        Assert.InRange(cube.transform.position.x, 0.1f, 0.9f);
        // Seventy more steps, 130 in all, end the tween exactly at (1, 1).
        for (int i = 0; i < 70; i++) EngineHost.Step(1 / 60f);
        Assert.True((Vector2)cube.transform.position == new Vector2(1, 1), cube.transform.position.ToString());
        // Resetting again keeps the camera, canvas and cube out of later tests.
        EngineHost.Reset();
    }
}
