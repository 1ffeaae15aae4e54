/*
 * Holds one withdrawal tile's data, parsed from a JSON object, and draws the tile: amount, diamond
 * cost, remaining-count badge and a withdrawn marker. SetItemData fills the public fields, which
 * WithdrawUI later reads to choose and check selections. It also sets the tile's look and whether
 * its Button is clickable from the "times" value. Select and Unselect only swap the frame sprite
 * and amount colour, so they rely on SetItemData having run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class RMBItem : MonoBehaviour
{
    [HideInInspector]
    public int id;
    [HideInInspector]
    public int diamond;
    [HideInInspector]
    public double amount;
    private int rate;
    [HideInInspector]
    public int payTicket;
    [HideInInspector]
    public int remainingTimes;
    [HideInInspector]
    public int priority;
    [HideInInspector]
    public string withdrawMode;
    public Text rmbText;
    public Text diamondText;
    public Text unlimitedText;
    public Image unlimited;
    public Image wx;
    public Image withdrawn;
    public Button receiveBtn;
    public Sprite frameG;
    public Sprite frameL;
    Color canWithdrawn = Constant.HexToColor("592A12");
    Color withdrawnColor = Constant.HexToColor("d6c285");
    Color selectColor = Constant.HexToColor("04be02");
    int cash_state;
    string desc;
    int day_times;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Select()
    {
        transform.GetComponent<Image>().sprite = frameG;
        rmbText.color = canWithdrawn;
    }
    /// <summary>
    /// Only a count of 0 gets the greyed colour; -1 and every other value get the normal colour.
    /// </summary>
    public void Unselect()
    {
        transform.GetComponent<Image>().sprite = frameL;
        switch (remainingTimes)
        {
            case -1:
                rmbText.color = canWithdrawn;
                break;
            case 0:
                rmbText.color = withdrawnColor;
                break;
            default:
                rmbText.color = canWithdrawn;
                break;
        }
    }
    public void SetItemData(JSONObject jo)
    {
        id = int.Parse(jo["id"].ToString());
        diamond = int.Parse(jo["diamond"].ToString());
        amount = double.Parse(jo["amount"].ToString());
        rate = int.Parse(jo["rate"].ToString());
        payTicket = int.Parse(jo["pay_ticket"].ToString());
        remainingTimes = int.Parse(jo["times"].ToString());
        priority = int.Parse(jo["weigh"].ToString());
        withdrawMode = jo["mode"].str;

        desc = jo["desc"].str;

        // The text uses the raw JSON text of "amount" plus the 元 suffix, not the parsed double, so
        // its formatting follows the server's text.
        rmbText.text = jo["amount"].ToString() + "元";
        diamondText.text = jo["diamond"].ToString();
        wx.gameObject.SetActive(false);
        // "times" chooses the look. -1 means unlimited, 0 means used up, and anything else is
        // shown as a count: for example 3 shows 剩余3次.
        switch (remainingTimes)
        {
            case -1:
                unlimitedText.text = "无限次";
                // The unlimited label text is set, but its parent is hidden, so unlimited tiles
                // show no badge.
                unlimitedText.transform.parent.gameObject.SetActive(false);
                transform.GetComponent<Image>().sprite = frameL;
                withdrawn.gameObject.SetActive(false);
                transform.GetComponent<Button>().interactable = true;
                rmbText.color = canWithdrawn;
                break;
            case 0:
                unlimitedText.transform.parent.gameObject.SetActive(false);
                transform.GetComponent<Image>().sprite = frameL;
                withdrawn.gameObject.SetActive(true);
                // Disabling the Button means clicks on a used-up tile never reach the listener
                // WithdrawUI adds.
                transform.GetComponent<Button>().interactable = false;
                rmbText.color = withdrawnColor;
                break;
            // Negative values other than -1 also land here and are shown as a count.
            default:
                unlimitedText.text = "剩余" + remainingTimes + "次";
                unlimitedText.transform.parent.gameObject.SetActive(true);
                transform.GetComponent<Image>().sprite = frameL;
                withdrawn.gameObject.SetActive(false);
                transform.GetComponent<Button>().interactable = true;
                rmbText.color = canWithdrawn;
                break;
        }
    }
}
