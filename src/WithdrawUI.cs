/*
 * Drives the withdrawal screen: two grids of RMBItem tiles (ordered and open lists), the user
 * header, the balance, diamond and ticket counts, and the withdraw button. Init must run before
 * Start, because it sets the singleton and collects the tiles that Start wires to SelectRMB.
 * RefreshWithdraw stores the server response in withdraData, fills texts and tiles, then picks a
 * default tile. Later clicks read withdraData and lastRMBItem, so withdrawing and picking an
 * open-list tile need a refresh to have happened first. A withdraw click passes the login,
 * selection and ticket checks before ConnectManager.PayStart is called.
 */
using DentedPixel;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WithdrawUI : MonoBehaviour
{
    /// <summary>
    /// Set only in Init; GetInstance returns null until then.
    /// </summary>
    private static WithdrawUI instance;
    //左侧列表标题
    public Text list1TitleText;
    public Text list2TitleText;
    //顶部左侧显示
    public Text diamondText;
    //顶部右侧显示
    public Text rmbText;
    //提现按钮下方信息
    public Text infoTitleText;
    public Text userNameText;
    //右侧文字描述
    public Text withdrawInfo;
    //提现区域提现券信息
    public GameObject withdrawCoinInfo;
    //顶部固定提现券数量
    public Text remainingCoinText;
    //提现区域提现券数量
    public Text withdrawBtnCoinText;
    //右侧头像
    public Image userPhoto;
    public Image grabbedTextImage;
    //登录微信按钮
    public Button loginWXBtn;
    //提现按钮
    public Button withdrawBtn;
    //提现记录按钮
    public Button withdrawRecordBtn;
    //设置按钮
    public Button settingBtn;
    //提现券帮助按钮
    public Button helpWithdrawBtn;
    //左侧列表
    public GameObject rmbList1;
    //左侧列表
    public GameObject rmbList2;

    //右侧头像列表
    public GameObject userInfoPanel;
    //提现区域
    public GameObject withdrawInfoPanel;
    public Sprite manPhoto;
    //左侧列表元素列表
    private List<RMBItem> rMBList1 = new List<RMBItem>();
    private List<RMBItem> rMBList2 = new List<RMBItem>();

    //最后一个选择的RMB
    private GameObject lastRMBItem;


    /// <summary>
    /// Compared with each tile's "mode" field; tiles with any other mode skip both mode checks in
    /// SelectRMB.
    /// </summary>
    const string MODE_ORDER = "order";
    const string MODE_OPEN = "open";



    /// <summary>
    /// These toast texts stay null until RefreshWithdraw fills them from the server response.
    /// </summary>
    string text_pay_ticket_help;//提现券帮助
    string text_pay_ticket_not_enough;//提现券不足
    string text_please_pay_in_order;//请按顺序提现
    string text_times_used_up;//提现次数用尽
    string text_cash_not_enough;//余额不足

    /// <summary>
    /// The last response passed to RefreshWithdraw; null before the first call.
    /// </summary>
    JSONObject withdraData;

    public static WithdrawUI GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Calling this twice would add every tile to the lists again, and Start would then attach
    /// duplicate click listeners.
    /// </summary>
    public void Init()
    {
        instance = this;
        rMBList1.AddRange(rmbList1.GetComponentsInChildren<RMBItem>());
        rMBList2.AddRange(rmbList2.GetComponentsInChildren<RMBItem>());
    }

    private void Start()
    {
        // The float cast keeps the ratio fractional. For example, 2340x1080 gives 2.17, which is
        // above 1.8, so cells are 260 wide; 1920x1080 gives 1.78, so cells are 281 wide.
        Debug.Log("    f " + (float)Screen.height / Screen.width);
        if ((float)Screen.height / Screen.width > 1.8f)
        {
            Debug.Log("    r " + (float)Screen.height / Screen.width);
            rmbList1.GetComponent<GridLayoutGroup>().cellSize = new Vector2(260, 164);
            rmbList2.GetComponent<GridLayoutGroup>().cellSize = new Vector2(260, 164);
        }
        else
        {
            rmbList1.GetComponent<GridLayoutGroup>().cellSize = new Vector2(281, 164);
            rmbList2.GetComponent<GridLayoutGroup>().cellSize = new Vector2(281, 164);
        }
        // This check is separate from the one above. A 2048x1536 screen (1.33) also gets 0.75
        // scaling and the withdraw button moved down to y = -512.
        if ((float)Screen.height / Screen.width < 1.4f)
        {
            userInfoPanel.GetComponent<RectTransform>().localScale = Vector3.one * 0.75f;
            rmbList1.transform.parent.GetComponent<RectTransform>().localScale = Vector3.one * 0.75f;
            withdrawBtn.GetComponent<RectTransform>().localScale = Vector3.one * 0.75f;
            withdrawBtn.GetComponent<RectTransform>().localPosition = new Vector3(0, -512, 0);
            withdrawInfoPanel.GetComponent<RectTransform>().localScale = Vector3.one * 0.75f;
        }
        loginWXBtn.onClick.AddListener(() => {
            ConnectManager.GetInstance().LoginWX();
        });
        helpWithdrawBtn.onClick.AddListener(() => {
            SentManager.GetInstance().ShowToastMsg(text_pay_ticket_help);
        });
        withdrawBtn.onClick.AddListener(() =>
        {
            OnClickWithdrawBtn();
        });
        withdrawRecordBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenWithdrawalsRecordUI();
        });
        settingBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenSettingUI();
        });
        for (int i = 0; i < rMBList1.Count; i++)
        {
            // A fresh local is taken each pass so that every lambda captures its own tile rather
            // than the shared loop index.
            RMBItem tempI = rMBList1[i].GetComponent<RMBItem>();
            rMBList1[i].GetComponent<Button>().onClick.AddListener(() => {
                SelectRMB(tempI);
            });
        }
        for (int i = 0; i < rMBList2.Count; i++)
        {
            RMBItem tempI = rMBList2[i].GetComponent<RMBItem>();
            rMBList2[i].GetComponent<Button>().onClick.AddListener(() => {
                SelectRMB(tempI);
            });
        }

        // Login state at Start decides whether the header shows the login button and prompt or the
        // user name.
        if (SentManager.GetInstance().IsLogin())
        {
            JSONObject jo = SentManager.GetInstance().GetUserInfo();
            SetWXData(jo);
            loginWXBtn.gameObject.SetActive(false);
            infoTitleText.gameObject.SetActive(false);
            userNameText.gameObject.SetActive(true);
        }
        else
        {
            loginWXBtn.gameObject.SetActive(true);
            infoTitleText.gameObject.SetActive(true);
            userNameText.gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// When not logged in, a click starts login instead of a withdrawal.
    /// </summary>
    private void OnClickWithdrawBtn()
    {
        if (!SentManager.GetInstance().IsLogin())
        {
            ConnectManager.GetInstance().LoginWX();
            return;
        }
        // Needs RefreshWithdraw to have run; with no item selected nothing is sent. The ticket
        // check comes before any request is sent.
        if (lastRMBItem == null)
            return;
        // Compares the user's ticket count with the selected tile's cost. For example, owning 2
        // and needing 5 fills {count} with 3.
        if(int.Parse(withdraData["data"]["my"]["pay_ticket"].ToString()) < lastRMBItem.GetComponent<RMBItem>().payTicket){
            

            SentManager.GetInstance().ShowToastMsg(text_pay_ticket_not_enough.Replace("{count}", (lastRMBItem.GetComponent<RMBItem>().payTicket - int.Parse(withdraData["data"]["my"]["pay_ticket"].ToString())).ToString()));
            return;
        }
        int selectItemId = GetSelectRMBID();
        Debug.Log("-------------------------id = GetSelectRMB()-- " + selectItemId);
        // Only positive ids are sent to PayStart.
        if(selectItemId > 0){
            ConnectManager.GetInstance().PayStart(selectItemId);
        }
    }

    /// <summary>
    /// An empty nickname leaves the name text and login button as they were. A non-empty avatar URL
    /// is loaded asynchronously, and the callback sets the sprite when it arrives; otherwise the
    /// default photo is used at once.
    /// </summary>
    public void SetWXData(JSONObject jo)
    {
        if (!Constant.IsNullStr(jo["nickname"].str))
        {
            loginWXBtn.gameObject.SetActive(false);
            userNameText.text = jo["nickname"].str;
            infoTitleText.gameObject.SetActive(false);
        }

        if (!Constant.IsNullStr(jo["avatar"].str))
        {
            SentManager.GetInstance().LoadImageByURL(jo["avatar"].str, (s) =>
            {
                userPhoto.sprite = s;
            });
        }
        else
        {
            userPhoto.sprite = manPhoto;
        }
    }

    public void RefreshWithdraw(JSONObject jo)
    {
        withdraData = jo;
        Debug.Log("-----------------RefreshWithdraw-" + jo.ToString());

        // The ordered-list title is wrapped in rich-text size and bold tags.
        list1TitleText.text = "<size=40><b>"+jo["data"]["pay"]["ordered_title"].str + "</b></size>" ;
        list2TitleText.text = jo["data"]["pay"]["opened_title"].str ;

        //说明文字
        text_pay_ticket_help = jo["data"]["pay"]["pay_ticket_help"].str;
        text_pay_ticket_not_enough = jo["data"]["pay"]["pay_ticket_not_enough"].str;
        text_please_pay_in_order = jo["data"]["pay"]["please_pay_in_order"].str;
        text_times_used_up = jo["data"]["pay"]["times_used_up"].str;
        text_cash_not_enough = jo["data"]["pay"]["cash_not_enough"].str;

        remainingCoinText.text = jo["data"]["my"]["pay_ticket"].ToString();
        // The balance is shown with two decimals: 3.5 becomes 3.50元.
        rmbText.text = float.Parse(jo["data"]["my"]["amount"].ToString()).ToString("F2") + "元";
        // Diamonds shown are total minus used: 500 total and 120 used shows 380.
        diamondText.text = (int.Parse(jo["data"]["my"]["total_diamond"].ToString()) - int.Parse(jo["data"]["my"]["used_diamond"].ToString())).ToString();

        JSONObject jdRMB1 = jo["data"]["pay"]["ordered"];
        JSONObject jdRMB2 = jo["data"]["pay"]["opened"];
        // An escaped backslash-n in the server text becomes <br>. A doubled backslash before n
        // first becomes a backslash before <br>, and the second Replace turns that into a real
        // line break.
        withdrawInfo.text = jo["data"]["pay"]["desc"].str.Replace("\\n", "<br>").Replace("\\<br>", "\n");


        Debug.Log("--------------------withdrawCoinInfo--" + withdrawCoinInfo.transform.localPosition);
        // A non-empty tip moves the ticket info to a fixed lower position and shows the tip image.
        if(!Constant.IsNullStr(jo["data"]["pay"]["max_pay_ticket_tip"].str)){
            withdrawCoinInfo.transform.localPosition = new Vector3(58, 167.5f, 0);
            grabbedTextImage.gameObject.SetActive(true);
        }
        else{
            withdrawCoinInfo.transform.localPosition = new Vector3(58, 198.5f, 0);
            grabbedTextImage.gameObject.SetActive(false);
        }
        //左侧列表1
        for (int i = 0; i < rMBList1.Count; i++)
        {
            if (i >= jdRMB1.Count)
            {
                rMBList1[i].gameObject.SetActive(false);
            }
            else
            {
                rMBList1[i].gameObject.SetActive(true);
                rMBList1[i].GetComponent<RMBItem>().SetItemData(jdRMB1[i]);
            }

        }
        //左侧列表2
        for (int i = 0; i < rMBList2.Count; i++)
        {
            if (i >= jdRMB2.Count)
            {
                rMBList2[i].gameObject.SetActive(false);
            }
            else
            {
                rMBList2[i].gameObject.SetActive(true);
                rMBList2[i].GetComponent<RMBItem>().SetItemData(jdRMB2[i]);
            }

        }

        if (!SentManager.GetInstance().IsLogin())
        {
            infoTitleText.text = "登录微信获取头像";
            loginWXBtn.gameObject.SetActive(true);
            userPhoto.sprite = manPhoto;
        }
        // Runs after the tiles are filled, because it reads the mode, times and priority that
        // SetItemData just set.
        SelectDefaultRMBItem();
    }
    /// <summary>
    /// Among list-one tiles in order mode with a count above 0, picks the lowest priority number;
    /// on a tie the earlier tile wins. Unlimited tiles (-1) are never picked. If none qualify,
    /// nothing is selected and lastRMBItem keeps its value.
    /// </summary>
    private void SelectDefaultRMBItem()
    {

        RMBItem ite = null;
        foreach (RMBItem tempItem in rMBList1)
        {
            if (tempItem.withdrawMode.Equals(MODE_ORDER))
            {
                if (ite == null)
                {
                    if (tempItem.remainingTimes > 0)
                        ite = tempItem;

                }
                else
                {
                    if (tempItem.priority < ite.priority && tempItem.remainingTimes > 0)
                        ite = tempItem;
                }

            }
        }

        if (ite != null)
        {
            // Set before SelectRMB, so SelectRMB unselects and then reselects this same tile.
            lastRMBItem = ite.gameObject;
            SelectRMB(ite, true);
        }

    }

    /// <summary>
    /// Returns true if any order-mode tile in list one has a lower priority number and a count
    /// above 0. With priorities 1, 2, 3 each at count 1, priority 2 stays blocked until priority 1
    /// reaches 0. Unlimited tiles never block.
    /// </summary>
    bool HasTimesLastItemPriority(RMBItem tempIte){
        foreach (RMBItem tempItem in rMBList1){
            if( tempItem.withdrawMode.Equals(MODE_ORDER)){
                if(tempItem.priority < tempIte.priority && tempItem.remainingTimes > 0)
                    return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Mode checks run first, then the used-up check; each failure shows a toast and leaves the
    /// selection unchanged. On success, the previous tile is unselected, this one is selected, and
    /// its ticket cost is shown under the withdraw button.
    /// </summary>
    private void SelectRMB(RMBItem tempItem, bool isDefault = false)
    {
        switch(tempItem.withdrawMode){
            case MODE_ORDER:
            if(HasTimesLastItemPriority(tempItem)){
                // {amount} is filled from the currently selected tile's amount.
                SentManager.GetInstance().ShowToastMsg(text_please_pay_in_order.Replace("{amount}", lastRMBItem.GetComponent<RMBItem>().amount.ToString()));
                return;
            }
            break;
            case MODE_OPEN:
            // The balance must cover the tile amount: a balance of 0.5 against a 1-yuan tile shows
            // the cash_not_enough toast.
            if(float.Parse(withdraData["data"]["my"]["amount"].ToString()) < tempItem.amount){
                SentManager.GetInstance().ShowToastMsg(text_cash_not_enough);
                return;
            }
            break;
        }

        if (tempItem.remainingTimes == 0)
        {
            SentManager.GetInstance().ShowToastMsg(text_times_used_up);
            return;
        }
        if (lastRMBItem != null)
        {
            lastRMBItem.GetComponent<RMBItem>().Unselect();
        }
        tempItem.Select();
        withdrawBtnCoinText.text = tempItem.payTicket.ToString();
        lastRMBItem = tempItem.gameObject;
    }

    private int GetSelectRMBID()
    {
        // OnClickWithdrawBtn calls this only after its own null check on lastRMBItem.
        return lastRMBItem.GetComponent<RMBItem>().id;
    }
}
