/*
 * Drives the level-win panel from a server reply. RefreshUI keeps the whole reply in the static
 * uiData and copies its fields into a private GameWinRewardData struct. It then shows the diamond
 * count and the remaining multiplier uses, and lays out the reward and next-level buttons by
 * status. A nonzero code instead shows the limit-reached layout with x0 and pops the reply's msg
 * as a toast. The reward button's listener reads the pos saved by RefreshUI, so RefreshUI must run
 * before that button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuccessUI : MonoBehaviour
{
    public Text rewardText;
    public Text diamondText;
    public Text rateCountText;
    public Image rewardBtnTextImage;
    public Button rewardBtn;
    public Button nextLevelBtn;
    public Sprite freeSprite;
    public Sprite nextLevelSprite;
    public Sprite bigNextLevelSprite;
    public Sprite[] rewardBtnNumSprite;
    /// <summary>
    /// Static, so the latest reply is shared by all instances and stays readable after this panel
    /// is hidden.
    /// </summary>
    public static JSONObject uiData;
    // Start is called before the first frame update
    void Start()
    {
        rewardBtn.onClick.AddListener(()=> {

            // pos is read when the button is clicked, so it comes from the most recent RefreshUI.
            ConnectManager.GetInstance().GameOverMorePlayVideo(gameWinRewardData.pos);
        });
    }

    /// <summary>
    /// Holds the fields parsed from one reply. status is kept as text and parsed to an int again
    /// when the layout is chosen.
    /// </summary>
    private struct GameWinRewardData
    {
        public int code;
        /// <summary>
        /// 奖励的金币
        /// </summary>
        public string reward_key;
        /// <summary>
        /// 奖励的钻石数
        /// </summary>
        public string diamond;
        /// <summary>
        /// 结算广告标识
        /// </summary>
        public string pos;
        /// <summary>
        /// 广告获取的奖励状态  0是看激励视频后得到加倍  1 是当天看广告得到的奖励已经达到上限   2看完激励视频没有加倍
        /// </summary>
        public string status;
        /// <summary>
        /// 奖励倍率
        /// </summary>
        public int rate;
        /// <summary>
        /// 倍率剩余次数
        /// </summary>
        public int rate_count;
    }

    private GameWinRewardData gameWinRewardData;

    public void PlayRewardAnimation(System.Action onComplete = null)
    {
        Vector3 pos = diamondText.transform.parent.position;
        GameCtrl.GetInstance().PlayRewardAnimation(pos, onComplete);
    }

    public void RefreshUI(JSONObject jo)
    {
        uiData = jo;
        // code decides the branch: 0 takes the parsed-data path, and any other value takes the
        // fallback layout. A value that is not an integer makes int.Parse throw before any UI
        // changes.
        gameWinRewardData.code = int.Parse(jo["code"].ToString());
        if (gameWinRewardData.code == 0)
        {
            gameWinRewardData.reward_key = jo["data"]["reward_key"].ToString();
            // pos is taken with .str, while the other fields go through ToString.
            gameWinRewardData.pos = jo["data"]["pos"].str;
            gameWinRewardData.status = (jo["data"]["status"].ToString());
            gameWinRewardData.rate = int.Parse(jo["data"]["rate"].ToString());
            gameWinRewardData.rate_count = int.Parse(jo["data"]["rate_count"].ToString());
            // A reward without a diamond field shows x0 instead of failing.
            if (jo["data"]["reward"].HasField("diamond"))
            {
                gameWinRewardData.diamond = (jo["data"]["reward"]["diamond"].ToString());
            }
            else
            {
                gameWinRewardData.diamond = "0";
            }

            diamondText.GetComponent<Text>().text = "x" + gameWinRewardData.diamond;
            rateCountText.text = "今日剩余" + gameWinRewardData.rate_count + "次";
            Debug.Log("  code  " + gameWinRewardData.code + "  status  " + gameWinRewardData.status + "  rate  " + gameWinRewardData.rate + "  diamond " + gameWinRewardData.diamond);
            // Status 0 offers the doubling video, 1 means the daily ad limit is reached, and 2
            // means the video gave no doubling. Any other value leaves the buttons as they were.
            switch (int.Parse(gameWinRewardData.status))
            {
                case 0:
                    rewardBtnTextImage.gameObject.SetActive(true);
                    // The sprite index is rate minus 2, so rate 2 uses element 0 and rate 3 uses
                    // element 1. rate must therefore be at least 2 and at most the array length
                    // plus 1.
                    rewardBtnTextImage.sprite = rewardBtnNumSprite[gameWinRewardData.rate - 2];
                    rewardText.text = "恭喜获得";
                    rewardText.gameObject.SetActive(true);
                    rewardBtn.gameObject.SetActive(true);
                    nextLevelBtn.GetComponent<Image>().sprite = nextLevelSprite;
                    nextLevelBtn.GetComponent<Image>().SetNativeSize();
                    // The next-level button stays hidden for 2 s, leaving only the video button on
                    // screen during that time.
                    nextLevelBtn.gameObject.SetActive(false);
                    LeanTween.delayedCall(2f, () =>
                    {
                        nextLevelBtn.gameObject.SetActive(true);
                    });
                    break;
                case 1:
                    rewardText.text = "今日奖励已达上限";
                    rewardText.gameObject.SetActive(true);
                    rewardBtn.gameObject.SetActive(false);
                    // The limit-reached layout uses the large next-level sprite and no reward
                    // button; the nonzero-code branch below repeats it.
                    nextLevelBtn.GetComponent<Image>().sprite = bigNextLevelSprite;
                    nextLevelBtn.GetComponent<Image>().SetNativeSize();
                    nextLevelBtn.gameObject.SetActive(true);
                    break;
                case 2:
                    rewardText.text = "恭喜获得";
                    rewardText.gameObject.SetActive(true);
                    rewardBtn.gameObject.SetActive(false);
                    // Status 2 shows the next-level button with freeSprite and no video button.
                    nextLevelBtn.GetComponent<Image>().sprite = freeSprite;
                    nextLevelBtn.GetComponent<Image>().SetNativeSize();
                    nextLevelBtn.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
        else
        {
            rewardText.text = "今日奖励已达上限";
            rewardText.gameObject.SetActive(true);
            rewardBtn.gameObject.SetActive(false);
            nextLevelBtn.GetComponent<Image>().sprite = bigNextLevelSprite;
            nextLevelBtn.GetComponent<Image>().SetNativeSize();
            nextLevelBtn.gameObject.SetActive(true);
            diamondText.GetComponent<Text>().text = "x0";
            // The server's msg is shown as a toast alongside the limit-reached layout.
            SentManager.GetInstance().ShowToastMsg(jo["msg"].str);
        }

    }
}
