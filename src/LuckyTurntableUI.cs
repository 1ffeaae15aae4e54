/*
 * Drives the lucky turntable panel. Start wires six buttons to handlers and gathers the light,
 * turntable item and exchange item components found under three container objects. Four of the six
 * buttons only forward to GameCtrl, to open the reset, help or record view or to close this panel.
 * The play button sends a spin request through ConnectManager, and the address button only shows a
 * toast.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LuckyTurntableUI : MonoBehaviour
{
    public Text diamondNumText;
    public Text rmbNumText;
    public Text playNumText;
    public Text resetTimeText;
    public Text activityTimeText;

    public GameObject turntablePanel;

    public Button playBtn;
    public Button resetBtn;
    public Button ruleBtn;
    public Button recordBtn;
    public Button addressBtn;

    public Button closeBtn;

    public GameObject lightArrayObj;
    public GameObject turntableItemArrayObj;
    public GameObject exchangeItemArrayObj;

    TurntableLight[] lightArray;
    TurntableItem[] turntableItemArray;
    ExchangeItem[] exchangeItemArray;
    /// <summary>
    /// Set by SetTurntableData and null until that is called.
    /// </summary>
    JSONObject turntableData;

    /// <summary>
    /// Toast texts for when no draws are left: the first asks the player to return at 18:00, the
    /// second to return tomorrow. OnClickFreeBtn picks one by the local hour.
    /// </summary>
    private string numNullText1 = "抽奖次数不足，请18:00再来！";
    private string numNullText2 = "抽奖次数不足，请明日再来！";

    /// <summary>
    /// Compared in OnClickFreeBtn. It starts at 0, and only a negative value triggers the
    /// out-of-draws toast.
    /// </summary>
    int playNum = 0;

    // Start is called before the first frame update
    void Start()
    {
        playBtn.onClick.AddListener(delegate () {
            OnClickFreeBtn();
        });

        resetBtn.onClick.AddListener(delegate () {
            OnClickResetBtn();
        });

        ruleBtn.onClick.AddListener(delegate () {
            OnClickRuleBtn();
        });

        recordBtn.onClick.AddListener(delegate () {
            OnClickRecordBtn();
        });

        addressBtn.onClick.AddListener(delegate () {
            OnClickAddressBtn();
        });

        closeBtn.onClick.AddListener(delegate () {
            OnClickCloseBtn();
        });


        // GetComponentsInChildren without includeInactive returns only components on active
        // objects, so items inactive at Start are left out. These arrays are filled only here.
        lightArray = lightArrayObj.GetComponentsInChildren<TurntableLight>();
        turntableItemArray = turntableItemArrayObj.GetComponentsInChildren<TurntableItem>();
        exchangeItemArray = exchangeItemArrayObj.GetComponentsInChildren<ExchangeItem>();
    }

    public void SetTurntableData(JSONObject jo)
    {
        turntableData = jo;
    }

    private void OnClickFreeBtn()
    {
        // The spin request is sent before the count check, so it goes out even when the toast
        // below is shown.
        ConnectManager.GetInstance().RunTurntable();

        if (playNum<0)
        {
            Debug.Log(" DateTime.Now.Hour   " + System.DateTime.Now.Hour);
            // Uses device local time: at 17:59 Hour is 17 and the 18:00 message shows; from 18:00
            // on Hour is 18 and the come-back-tomorrow message shows.
            if (System.DateTime.Now.Hour < 18)
            {
                SentManager.GetInstance().ShowToastMsg(numNullText1);
            }
            else
            {
                SentManager.GetInstance().ShowToastMsg(numNullText2);
            }
           
        }
       
    }


    private void OnClickResetBtn()
    {
        GameCtrl.GetInstance().OpenTurntableResetUI();
    }

    private void OnClickRuleBtn()
    {
        GameCtrl.GetInstance().OpenTurntableHelpUI();
    }

    private void OnClickRecordBtn()
    {
        GameCtrl.GetInstance().OpenTurntableRecordUI();
    }

    private void OnClickAddressBtn()
    {
        // Always shows a not-enough-fragments toast and makes no request.
        SentManager.GetInstance().ShowToastMsg("碎片不足，请继续努力");
    }

    private void OnClickCloseBtn()
    {
        GameCtrl.GetInstance().CloseLuckyTurntableUI();
    }
}
