/*
 * Finds the game's UI panels under the main canvas, shows and hides them, and plays Spine and
 * tween effects on that canvas. Init must run after GameMain's mainCanvas exists: it looks up
 * every panel by child path, and it fills someUIList, which HasOpenSomeUI scans. The three
 * bottom-bar tabs (home, task, my info) replace one another through currentMenuStatus: opening one
 * closes the current tab first and swaps the bar button sprites. The other panels open and close
 * independently with SetActive. Some of them also call SentManager to show or hide a flow ad, or
 * ConnectManager to load data.
 */
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class GameCtrl : MonoBehaviour {
    /// <summary>
    /// Which bottom tab is showing. The field holding it is never initialised, so it starts as HOME
    /// (0).
    /// </summary>
    private enum MenuStatus {
        HOME = 0,
        TASK = 1,
        MYINFO = 2,
    }

    public GameObject TaskCompleteUI
    {
        get => taskCompleteUI;
        set => taskCompleteUI = value;
    }

    /// <summary>
    /// Assigned in both Awake and Init; GetInstance returns whatever was assigned last, or null
    /// before either runs.
    /// </summary>
    private static GameCtrl instance;

    private GameObject gameMenuUI;
    private GameObject myInfoUI;
    private GameObject redEnvelopeUI;
    private GameObject taskUI;
    private GameObject withdrawalsRecordUI;
    private GameObject successUI;

    public GameObject GameMenuUI
    {
        get => gameMenuUI;
        set => gameMenuUI = value;
    }

    private GameObject taskCompleteUI;
    public GameObject loadingUI;
    public GameObject taskADAuthorityUI; //已授权--ad界面
    public GameObject taskSpecialUI; //专属界面
    public GameObject settingUI;//设置界面
    public GameObject userAgreementUI; //用户协议界面
    public GameObject privacyPolicyUI; //隐私协议界面
    public GameObject accountCancellationUI; //账户注销界面
    public GameObject protectionGuidelinesUI; //未成年人保护指南

    public GameObject settlementUI; //结算审核界面
    public GameObject wXLoadingUI;//微信跳转界面

    //幸运大转盘界面
    public GameObject luckyTurntableUI;
    public GameObject turntableCompleteUI;
    public GameObject turntableRecordUI;
    public GameObject turntableHelpUI;
    public GameObject turntableResetUI;

    
    /// <summary>
    /// Scene reference, but Init replaces it with the HelpUI component found on the canvas child
    /// "HelpUI".
    /// </summary>
    public HelpUI helpUI;
    public GameObject guideMask;

    public GameObject mainDiamond;
    public GameObject effectPool;
    /// <summary>
    /// Spine prefabs; each play clones one onto the canvas and destroys the clone after one run of
    /// its "stand" animation.
    /// </summary>
    public SkeletonAnimation mergeEffect;
    public SkeletonAnimation successEffect;

    public GameObject SuccessUI
    {
        get => successUI;
        set => successUI = value;
    }
    /// <summary>
    /// Bottom-bar buttons found in Init under lowBar; their Image sprite switches between the H and
    /// L sprites below as tabs open and close.
    /// </summary>
    private GameObject homeBtn;
    private GameObject taskBtn;
    private GameObject myInfoBtn;
    public GameObject diamondPrf;

    public Sprite homeBtnImgH;
    public Sprite taskBtnImgH;
    public Sprite myInfoBtnImgH;
    public Sprite homeBtnImgL;
    public Sprite taskBtnImgL;
    public Sprite myInfoBtnImgL;

    public static GameCtrl GetInstance()
    {
        return instance;
    }

    void Awake() {
        instance = this;
    }
    
    /// <summary>
    /// Each Find path is relative to mainCanvas, and .gameObject on a missing child throws
    /// NullReferenceException, so every named child must exist. someUIList is not cleared here, so
    /// a second call appends the panels again; HasOpenSomeUI only asks whether any entry is active,
    /// so repeats don't change its answer.
    /// </summary>
    public void Init() {
        instance = this;
        gameMenuUI = GameMain.GetInstance().mainCanvas.transform.Find("GameMenu").gameObject;
        taskUI = GameMain.GetInstance().mainCanvas.transform.Find("TaskUI").gameObject;
        myInfoUI = GameMain.GetInstance().mainCanvas.transform.Find("WithdrawUI").gameObject;
        redEnvelopeUI = GameMain.GetInstance().mainCanvas.transform.Find("RedEnvelopeUI").gameObject;
        // The popups go into someUIList. The three tab panels, effectPool, helpUI and guideMask do
        // not, so they never count as open.
        someUIList.Add(redEnvelopeUI);
        withdrawalsRecordUI = GameMain.GetInstance().mainCanvas.transform.Find("WithdrawalsRecordUI").gameObject;
        someUIList.Add(withdrawalsRecordUI);
        successUI = GameMain.GetInstance().mainCanvas.transform.Find("SuccessUI").gameObject;
        someUIList.Add(successUI);
        TaskCompleteUI = GameMain.GetInstance().mainCanvas.transform.Find("TaskCompleteUI").gameObject;
        someUIList.Add(TaskCompleteUI);
        taskADAuthorityUI = GameMain.GetInstance().mainCanvas.transform.Find("TaskADAuthorityUI").gameObject;
        someUIList.Add(taskADAuthorityUI);
        taskSpecialUI = GameMain.GetInstance().mainCanvas.transform.Find("TaskSpecialUI").gameObject;
        someUIList.Add(taskSpecialUI);
        loadingUI= GameMain.GetInstance().mainCanvas.transform.Find("LoadingUI").gameObject;
        someUIList.Add(loadingUI);
        settingUI= GameMain.GetInstance().mainCanvas.transform.Find("SettingUI").gameObject;
        someUIList.Add(settingUI);
        userAgreementUI= GameMain.GetInstance().mainCanvas.transform.Find("UserAgreementUI").gameObject;
        someUIList.Add(userAgreementUI);
        privacyPolicyUI= GameMain.GetInstance().mainCanvas.transform.Find("PrivacyPolicyUI").gameObject;
        someUIList.Add(privacyPolicyUI);
        accountCancellationUI= GameMain.GetInstance().mainCanvas.transform.Find("AccountCancellationUI").gameObject;
        someUIList.Add(accountCancellationUI);
        protectionGuidelinesUI= GameMain.GetInstance().mainCanvas.transform.Find("ProtectionGuidelinesUI").gameObject;
        someUIList.Add(protectionGuidelinesUI);
        settlementUI = GameMain.GetInstance().mainCanvas.transform.Find("SettlementUI").gameObject;
        someUIList.Add(settlementUI);
        wXLoadingUI = GameMain.GetInstance().mainCanvas.transform.Find("WXLoadingUI").gameObject;
        someUIList.Add(wXLoadingUI);

        luckyTurntableUI = GameMain.GetInstance().mainCanvas.transform.Find("LuckyTurntableUI").gameObject;
        someUIList.Add(luckyTurntableUI);
        turntableCompleteUI = GameMain.GetInstance().mainCanvas.transform.Find("TurntableCompleteUI").gameObject;
        someUIList.Add(turntableCompleteUI);
        turntableRecordUI = GameMain.GetInstance().mainCanvas.transform.Find("TurntableRecordUI").gameObject;
        someUIList.Add(turntableRecordUI);
        turntableHelpUI = GameMain.GetInstance().mainCanvas.transform.Find("TurntableHelpUI").gameObject;
        someUIList.Add(turntableHelpUI);
        turntableResetUI = GameMain.GetInstance().mainCanvas.transform.Find("TurntableResetUI").gameObject;
        someUIList.Add(turntableResetUI);

        effectPool = GameMain.GetInstance().mainCanvas.transform.Find("EffectsPool").gameObject;

        helpUI = GameMain.GetInstance().mainCanvas.transform.Find("HelpUI").GetComponent<HelpUI>();

        guideMask = GameMain.GetInstance().mainCanvas.transform.Find("GuideMask").gameObject;
        
        homeBtn = GameMain.GetInstance().mainCanvas.transform.Find("lowBar/homeButton").gameObject;
        taskBtn = GameMain.GetInstance().mainCanvas.transform.Find("lowBar/taskButton").gameObject;
        myInfoBtn = GameMain.GetInstance().mainCanvas.transform.Find("lowBar/myButton").gameObject;
    }

    /// <summary>
    /// A field initialiser, so the list exists from construction even though it is declared after
    /// Init.
    /// </summary>
    private List<GameObject> someUIList = new List<GameObject>();

    /// <summary>
    /// Returns true at the first listed panel whose own active flag is set. activeSelf ignores the
    /// parents' state. Before Init the list is empty, so the result is false.
    /// </summary>
    public bool HasOpenSomeUI()
    {
        foreach (var ui in someUIList)
        {
            if (ui.activeSelf)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false and spawns nothing for an empty list. Otherwise it plays the merge sound and
    /// spawns one effect per position, so three positions give three sounds and three clones.
    /// </summary>
    public bool PlayMergeEffect(List<Vector3> vList)
    {
        Debug.Log("-----------PlayMergeEffect v3 " + vList.Count);

        if (vList.Count == 0)
        {
            return false;
        }
        for (int i = 0; i < vList.Count; i++)
        {
            Debug.Log("-----------PlayMergeEffect v3 "+ vList[i]);
            AudioCtrl.GetInstance().PlayMergeAudio();
            // The clone is parented to the canvas and then placed at the given world position.
            var prf = Instantiate(mergeEffect, GameMain.GetInstance().mainCanvas.transform);
            prf.gameObject.layer = LayerMask.NameToLayer("UI");
            prf.transform.position = vList[i];
            // Non-looping on track 0; the returned entry's Animation.Duration, in seconds, is the
            // destroy delay, so each clone lives for exactly one play.
            var ani = prf.state.SetAnimation(0, "stand", false);
            Destroy(prf.gameObject, ani.Animation.Duration);
        }
        
        return true;
    }

    /// <summary>
    /// Single-position form of the list overload: it has no logging and no empty check.
    /// </summary>
    public void PlayMergeEffect(Vector3 v)
    {
        AudioCtrl.GetInstance().PlayMergeAudio();
        var prf = Instantiate(mergeEffect, GameMain.GetInstance().mainCanvas.transform);
        prf.gameObject.layer = LayerMask.NameToLayer("UI");
        prf.transform.position = v;
        var ani = prf.state.SetAnimation(0, "stand", false);
        Destroy(prf.gameObject,ani.Animation.Duration);
    }

    /// <summary>
    /// Plays the win sound once, then schedules five bursts. Burst i waits i*0.3*Random(0.5,1)
    /// seconds: burst 0 starts at once and burst 4 between 0.6 and 1.2 s.
    /// </summary>
    public void PlaySuccessEffect()
    {
        AudioCtrl.GetInstance().PlayWinAudio();
        var area = 300;
        for (int i = 0; i < 5; i++)
        {
            
            LeanTween.delayedCall(i*0.3f * UnityEngine.Random.Range(0.5f,1), ()=>
            {
                var prf = Instantiate(successEffect, GameMain.GetInstance().mainCanvas.transform);
                prf.gameObject.layer = LayerMask.NameToLayer("UI");
                // Local offset from the canvas centre, random in ±300 on each axis. Because the
                // range is symmetric, using Vector3.left only flips the sign.
                prf.transform.localPosition = Vector3.zero + UnityEngine.Random.Range(-1f,1f) * Vector3.up * area+ UnityEngine.Random.Range(-1f,1f) * Vector3.left * area;
                // Multiplies the clone's own scale by a random factor from 0.2 to 1.2.
                prf.transform.localScale = UnityEngine.Random.Range(0.2f,1.2f) * prf.transform.localScale;
                var ani = prf.state.SetAnimation(0, "stand", false);
                Destroy(prf.gameObject,ani.Animation.Duration);
            });
        }
    }

    /// <summary>
    /// Spawns five diamonds scattered within ±0.5 world units of pV. Each waits 0.1–0.5 s, then
    /// flies to mainDiamond over 1 s with an ease-in-back, and is destroyed on arrival. onComplete
    /// runs once, after the last arrival.
    /// </summary>
    public void PlayRewardAnimation(Vector3 pV,Action onComplete = null)
    {
        AudioCtrl.GetInstance().PlayRewardAudio();

        // All the completion lambdas capture this one local, so they count down a shared value: 5,
        // 4 … 0, and onComplete fires on the arrival that reaches 0. The loop bound is a separate
        // literal 5.
        int rCount = 5;
        for (int i = 0; i < 5; i++)
        {
            var rd = Instantiate(diamondPrf, GameMain.GetInstance().mainCanvas.transform);
            rd.transform.position = pV + new Vector3(UnityEngine.Random.Range(-.5f, .5f),
                UnityEngine.Random.Range(-.5f, .5f), 0);
            LeanTween.delayedCall(UnityEngine.Random.Range(0.1f, 0.5f),(() =>
                {
                    // mainDiamond's position is read when the delayed call fires, not when the
                    // diamond is spawned.
                    rd.LeanMove(mainDiamond.transform.position, 1f).setEaseInBack().setOnComplete(()=>
                    {
                        DestroyImmediate(rd);
                        rCount--;
                        if(rCount<=0)
                            onComplete?.Invoke();
                    });
                }
            ));   
        }
    }

    //幸运转盘UI部分界面打开关闭
    public void OpenLuckyTurntableUI()
    {
        // The turntable Open/Close pairs only toggle the panel's active flag; nothing here
        // refreshes its content.
        luckyTurntableUI.gameObject.SetActive(true);
    }
    public void CloseLuckyTurntableUI()
    {
        luckyTurntableUI.gameObject.SetActive(false);
    }
    public void OpenTurntableCompleteUI()
    {
        turntableCompleteUI.gameObject.SetActive(true);
    }
    public void CloseTurntableCompleteUI()
    {
        turntableCompleteUI.gameObject.SetActive(false);
    }
    public void OpenTurntableRecordUI()
    {
        turntableRecordUI.gameObject.SetActive(true);
    }
    public void CloseTurntableRecordUI()
    {
        turntableRecordUI.gameObject.SetActive(false);
    }
    public void OpenTurntableHelpUI()
    {
        turntableHelpUI.gameObject.SetActive(true);
    }
    public void CloseTurntableHelp()
    {
        turntableHelpUI.gameObject.SetActive(false);
    }
    public void OpenTurntableResetUI()
    {
        turntableResetUI.gameObject.SetActive(true);
    }
    public void CloseTurntableResetUI()
    {
        turntableResetUI.gameObject.SetActive(false);
    }
    
    //设置界面
    public void OpenSettingUI()
    {
        settingUI.gameObject.SetActive(true);
    }
    public void CloseSettingUI()
    {
        settingUI.gameObject.SetActive(false);
    }
    //用户协议
    public void OpenUserAgreementUI()
    {
        userAgreementUI.gameObject.SetActive(true);
    }
    public void CloseUserAgreementUI()
    {
        userAgreementUI.gameObject.SetActive(false);
    }
    //隐私政策
    public void OpenPrivacyPolicyUI()
    {
        privacyPolicyUI.gameObject.SetActive(true);
    }
    public void ClosePrivacyPolicyUI()
    {
        privacyPolicyUI.gameObject.SetActive(false);
    }
    //账户注销
    public void OpenAccountCancellationUI()
    {
        accountCancellationUI.gameObject.SetActive(true);
    }
    public void CloseAccountCancellationUI()
    {
        accountCancellationUI.gameObject.SetActive(false);
    }
    //未成年保护守则
    public void OpenProtectionGuidelinesUI()
    {
        // Writes 1 under the PlayerPrefs key "showdProtocol" on every open; closing never resets
        // it.
        PlayerPrefs.SetInt("showdProtocol",1);
        protectionGuidelinesUI.gameObject.SetActive(true);
    }
    public void CloseProtectionGuidelinesUI()
    {
        protectionGuidelinesUI.gameObject.SetActive(false);
    }
    //已授权 ad界面
    public void OpenTaskADAuthorityUI()
    {
        // Plain toggles like these don't add to or check someUIList themselves.
        taskADAuthorityUI.SetActive(true);
    }
    public void CloseTaskADAuthorityUI()
    {
        taskADAuthorityUI.SetActive(false);
    }
    
    //微信跳转界面
    public void OpenWXLoadingUI()
    {
        wXLoadingUI.SetActive(true);
    }
    public void CloseWXLoadingUI()
    {
        wXLoadingUI.SetActive(false);
    }
    
    //专属任务界面
    public void OpenTaskSpecialUI()
    {
        taskSpecialUI.SetActive(true);
    }
    public void CloseTaskSpecialUI()
    {
        taskSpecialUI.SetActive(false);
    }
    //加载界面
    public void OpenLoadingUI()
    {
        loadingUI.SetActive(true);
    }
    public void CloseLoadingUI()
    {
        loadingUI.SetActive(false);
    }
    
    public void SetLoadingProgress(float p)
    {
        // Sets the first Slider found in the loading panel. GetComponentInChildren without
        // arguments only finds components on active objects, so the panel should be open when this
        // is called.
        loadingUI.transform.GetComponentInChildren<Slider>().value = p;
    }

    //任务完成界面
    public void OpenTaskCompleteUI(JSONObject jo)
    {
        TaskCompleteUI.SetActive(true);
        TaskCompleteUI.GetComponent<TaskCompleteUI>().Init(jo);
        SentManager.GetInstance().ShowFlowAd("");
    }

    public void CloseTaskCompleteUI()
    {
        // The ad is hidden before the panel is deactivated, mirroring the open order in reverse.
        SentManager.GetInstance().HideFlowAd("");
        Debug.Log("--------------------------CloseTaskCompleteUI");
        TaskCompleteUI.SetActive(false);
    }

    /// <summary>
    /// Tracks only the three tabs; the popups don't touch it.
    /// </summary>
    private MenuStatus currentMenuStatus;

    //从一个页面切换到另一个页面的时候先关闭当前的
    private void CloseCurrentMenu()
    {
        switch (currentMenuStatus)
        {
            case MenuStatus.HOME:
                CloseHomeUI();
                break;
            case MenuStatus.TASK:
                CloseTaskUI();
                break;
            case MenuStatus.MYINFO:
                CloseMyInfoUI();
                break;
        }
    }
    
    //打开任务主页
    public void OpenTaskUI()
    {
        // Close then open: reopening the tab that is already current hides it, shows it again and
        // leaves its sprite on H.
        CloseCurrentMenu();
        taskUI.SetActive(true);
        // Recorded only after opening, so the next tab switch closes this one.
        currentMenuStatus = MenuStatus.TASK;
        taskBtn.GetComponent<Image>().sprite = taskBtnImgH;
    }

    public void CloseTaskUI()
    {
        taskUI.SetActive(false);
        taskBtn.GetComponent<Image>().sprite = taskBtnImgL;
    }

    //打开游戏主页
    public void OpenHomeUI()
    {
        CloseCurrentMenu();
        gameMenuUI.SetActive(true);
        currentMenuStatus = MenuStatus.HOME;
        homeBtn.GetComponent<Image>().sprite = homeBtnImgH;
    }

    public void CloseHomeUI()
    {
        gameMenuUI.SetActive(false);
        homeBtn.GetComponent<Image>().sprite = homeBtnImgL;
    }

    //打开我的页面
    public void OpenMyInfoUI()
    {
        // The pay-list request goes out before the tab switch.
        ConnectManager.GetInstance().LoadPayList();
        CloseCurrentMenu();
        myInfoUI.SetActive(true);
        currentMenuStatus = MenuStatus.MYINFO;
        myInfoBtn.GetComponent<Image>().sprite = myInfoBtnImgH;
    }
    

    public void CloseMyInfoUI()
    {
        myInfoUI.SetActive(false);
        myInfoBtn.GetComponent<Image>().sprite = myInfoBtnImgL;
    }

    //审核界面
    public void OpenSettlementUI()
    {
        settlementUI.SetActive(true);
    }
    public void CloseSettlementUI()
    {
        settlementUI.SetActive(false);
    }

    public void OpenWithdrawalsRecordUI()
    {
        // Only requests data, passing 1; the panel is not activated here.
        ConnectManager.GetInstance().LoadWithdrawalsRecord(1);
    }

    public void CloseWithdrawalsRecordUI()
    {
        // The list is cleared before hiding, so the next open starts empty.
        withdrawalsRecordUI.GetComponent<WithdrawalsRecordUI>().ClearList();
        withdrawalsRecordUI.SetActive(false);
    }

    public void OpenRedEnvelopeUI()
    {
        // Unlike the task-complete panel, Init runs while the panel may still be inactive, before
        // SetActive.
        redEnvelopeUI.GetComponent<RedEnvelopeUI>().Init();
        redEnvelopeUI.SetActive(true);
    }

    public void CloseRedEnvelopeUI()
    {
        redEnvelopeUI.SetActive(false);
    }

    //领取成功的弹窗
    public void OpenSuccessUI(JSONObject jo)
    {
        Debug.Log("-------------------OpenSuccessUI ");
        // Content is refreshed on every call. The active check skips a redundant SetActive, so
        // calling this while the popup is open just updates it and requests the flow ad again.
        successUI.GetComponent<SuccessUI>().RefreshUI(jo);
        if (!successUI.activeSelf)
        {
            successUI.SetActive(true);
        }
        SentManager.GetInstance().ShowFlowAd("");
    }

    public void CloseSuccessUI()
    {
        // Hides the popup only if it is active, but HideFlowAd is called either way.
        if (successUI.activeSelf)
        {
            successUI.SetActive(false);
        }
        SentManager.GetInstance().HideFlowAd("");
    }
}
