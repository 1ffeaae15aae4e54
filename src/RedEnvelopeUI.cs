/*
 * Red-envelope popup with two views: an unopened (intact) view and an opened (disassembled) view.
 * Init resets to the intact view and configures it by GameMain.redPacketData.type. For type 1 it
 * parks the shared tutorial hand, pulsing, next to the open button. Clicking open hides the hand
 * and asks ConnectManager for the reward: type 1 directly, type 2 through a video. DoOpenRE and
 * SetRedEnvelope are public entry points that switch to the opened view and fill in the reward
 * text. The instance is registered in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 红包
/// </summary>
public class RedEnvelopeUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other code can reach this popup through GetInstance once the object
    /// has been activated once.
    /// </summary>
    private static RedEnvelopeUI instance;
    public GameObject intactUI;
    public GameObject disassembledUI;
    public GameObject playerImage;

    public Text diamondText;
    public Text rmbText;

    public Button continueBtn;
    public Button withdrawalsNowBtn;
    public Button openREBtn;
    public Button closeREBtn;
    public static RedEnvelopeUI GetInstance() {
        return instance;
    }

    private void Awake()
    {
        
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        continueBtn.onClick.AddListener(()=> {
            OnClickContinueBtn();
        });
        withdrawalsNowBtn.onClick.AddListener(() => {
            OnClickWithdrawalsNowBtn();
        });
        openREBtn.onClick.AddListener(() => {
            OnClickOpenREBtn();
        });
        closeREBtn.onClick.AddListener(() => {
            OnClickCloseREBtn();
        });
    }

    /// <summary>
    /// 点击 现金收支 继续闯关
    /// </summary>
    private void OnClickContinueBtn() {
        gameObject.transform.gameObject.SetActive(false);
    }
    /// <summary>
    /// 点击 现金提现按钮
    /// </summary>
    private void OnClickWithdrawalsNowBtn() {
        gameObject.transform.gameObject.SetActive(false);
        GameCtrl.GetInstance().OpenMyInfoUI();
    }

    /// <summary>
    /// 点击开红包按钮
    /// </summary>
    private void OnClickOpenREBtn() {
        LeanTween.cancel(GameMain.GetInstance().hand);
        GameMain.GetInstance().hand.SetActive(false);
        // Only types 1 and 2 start a request. Any other type just hides the hand and leaves the
        // popup as it is.
        switch (GameMain.GetInstance().redPacketData.type) {
            case 1: //新手红包
                ConnectManager.GetInstance().GetRedEnvelope();
                break;
            case 2://广告红包
                ConnectManager.GetInstance().ShowRedEnvelopeVideo();
                break;
        }
    }

    /// <summary>
    /// Swaps the intact view for the opened one. Which bottom button is shown is decided inside
    /// OpenDisassembledUI by the current packet type.
    /// </summary>
    public void DoOpenRE()
    {
        CloseIntactUI();
        OpenDisassembledUI();
    }

    /// <summary>
    ///点击关闭按钮 
    /// </summary>
    private void OnClickCloseREBtn() {
        gameObject.transform.gameObject.SetActive(false);
    }

    public void SetRedEnvelope(JSONObject jo) {
        // Reads my.amount and reward.diamond from the JSON. An amount of 3.5 renders as "3.50(元)",
        // and a diamond count of 20 as "x20".
        rmbText.text = float.Parse(jo["my"]["amount"].ToString()).ToString("F2") + "(元)";
        diamondText.text = "x" + jo["reward"]["diamond"].ToString();
    }

    public void Init() {
        Debug.Log(" red e reward_count" + GameMain.GetInstance().redPacketData.reward_count + " " );
        rmbText.text = GameMain.GetInstance().GetRMBNUM() + "(元)";
        // Order matters here. CloseDisassembledUI also cancels and hides the shared hand, and the
        // type 1 case below then reactivates it, so only a new-user packet keeps the hand visible.
        OpenIntactUI();
        CloseDisassembledUI();
        switch (GameMain.GetInstance().redPacketData.type) {
            // Type 0 only logs; the intact view stays open with whatever close-button and
            // player-image state it last had.
            case 0:
                Debug.Log(" 无红包" + GameMain.GetInstance().redPacketData.type);
                break;
            case 1: //新手红包
                Debug.Log(" 新手红包" + GameMain.GetInstance().redPacketData.type);
                GameObject m_hand = GameMain.GetInstance().hand;
                Vector2 size = m_hand.GetComponent<RectTransform>().sizeDelta;
                m_hand.SetActive(true);
                // Reparenting under this popup keeps the hand inside the popup's hierarchy.
                m_hand.transform.parent = transform;
                m_hand.transform.position = openREBtn.transform.position;
                // The hand is first placed on the open button, then shifted right by its own width
                // and down by its height. A 100x80 hand therefore ends up 100 units right of and
                // 80 units below the button centre.
                m_hand.transform.localPosition += new Vector3(size.x, -size.y);
                playerImage.SetActive(false);
                // The scale loops forever, so it only stops when CloseDisassembledUI or
                // OnClickOpenREBtn cancels tweens on the hand.
                LeanTween.scale(GameMain.GetInstance().hand, Vector3.one * 1.3f, 0.5f).setRepeat(-1).setOnComplete(() => {
                });
                // Type 1 hides the close button, leaving open as the only way forward; type 2
                // shows it.
                closeREBtn.gameObject.SetActive(false);
                break;
            case 2://广告红包
                Debug.Log(" 广告红包" + GameMain.GetInstance().redPacketData.type);
                playerImage.SetActive(true);
                closeREBtn.gameObject.SetActive(true);
                break;
        }
    }
    
    private void OpenIntactUI() {
        Debug.Log("---------OpenIntactUI");
        intactUI.SetActive(true);

    }
    private void CloseIntactUI() {
        Debug.Log("---------CloseIntactUI");
        intactUI.SetActive(false);

    }
    private void OpenDisassembledUI() {
        Debug.Log("---------OpenDisassembledUI");
        // Type 1 leads to the withdrawal button, which opens MyInfoUI. Every other type shows the
        // continue button, which just closes the popup.
        if (GameMain.GetInstance().redPacketData.type == 1)
        {
            withdrawalsNowBtn.gameObject.SetActive(true);
            continueBtn.gameObject.SetActive(false);
        }
        else {
            withdrawalsNowBtn.gameObject.SetActive(false);
            continueBtn.gameObject.SetActive(true);
        }
        disassembledUI.SetActive(true);
    }

    private void CloseDisassembledUI() {
        Debug.Log("---------CloseDisassembledUI");
        disassembledUI.SetActive(false);
        LeanTween.cancel(GameMain.GetInstance().hand);
        GameMain.GetInstance().hand.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
