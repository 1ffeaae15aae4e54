/*
 * Shows a finished-task reward with up to three buttons. Awake records where the video and normal
 * buttons sit. Init fills the reward text and diamond count from a task JSON and lays out the
 * buttons by reward_type, moving the normal button into the video button's slot when the video
 * button is hidden. The video button calls TaskVideo and the normal button calls Reward, both with
 * the pos saved by Init; close goes through GameCtrl.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskCompleteUI : MonoBehaviour
{
    public Text btnText;
    public Text diamondText;
    public Button playVideoBtn;
    public Button nomalBtn;
    public Button closeBtn;
    private int reward_type;
    private string pos;
    public Sprite moreRateRewardBtnS;
    public Sprite playVideoRewardBtnS;
    public Sprite freeRewardBtnS;
    public Sprite nomalrewardBtnS;

    /// <summary>
    /// Captured in Awake, before Init can move nomalBtn, so each layout can put the buttons back at
    /// these positions.
    /// </summary>
    private Vector3 playVideoBtnPostion;
    private Vector3 nomalBtnPostion;
    void Awake()
    {
        playVideoBtnPostion = playVideoBtn.transform.position;
        nomalBtnPostion = nomalBtn.transform.position;
        Debug.Log(" playVideoBtnPostion   " + playVideoBtnPostion + " nomalBtnPostion  " + nomalBtnPostion);
    }
    // Start is called before the first frame update
    void Start()
    {
        playVideoBtn.onClick.AddListener(()=>{
            OnClickMore();
        });
        nomalBtn.onClick.AddListener(()=>{
            OnClickNomal();
        });
        closeBtn.onClick.AddListener(()=> {
            GameCtrl.GetInstance().CloseTaskCompleteUI();
        });
    }

    public void Init(JSONObject jo)
    {
        Debug.Log(jo);
        // btnText is optional; without it, reward_text is simply not shown.
        if (btnText!=null)
        {
            btnText.text = jo["ad"]["reward_text"].str;
        }
        diamondText.text = "x" + jo["reward"]["diamond"].ToString();
        reward_type = int.Parse(jo["ad"]["reward_type"].ToString());
        // Kept for OnClickMore and OnClickNomal below.
        pos = jo["pos"].str;

        Debug.Log(" 11 playVideoBtnPostion   " + playVideoBtnPostion + " nomalBtnPostion  " + nomalBtnPostion);

        // Type 1 shows the video button and close. Type 2 shows the multiplier video, reveals the
        // normal button after 2 s, and hides close. Type 3 shows only the normal button, moved to
        // the video slot with the free sprite. Any other value changes nothing.
        switch (reward_type)
        {
            case 1:
                playVideoBtn.GetComponent<Image>().sprite = playVideoRewardBtnS;
                playVideoBtn.GetComponent<Image>().SetNativeSize();
                playVideoBtn.gameObject.SetActive(true);
                // Reset to its own slot, which undoes a move made by an earlier type 3 layout.
                nomalBtn.transform.position = nomalBtnPostion;
                nomalBtn.gameObject.SetActive(false);
                closeBtn.gameObject.SetActive(true);
                break;
            case 2:
                playVideoBtn.GetComponent<Image>().sprite = moreRateRewardBtnS;
                playVideoBtn.GetComponent<Image>().SetNativeSize();
                playVideoBtn.gameObject.SetActive(true);
                nomalBtn.GetComponent<Image>().sprite = nomalrewardBtnS;
                nomalBtn.GetComponent<Image>().SetNativeSize();
                nomalBtn.transform.position = nomalBtnPostion;
                nomalBtn.gameObject.SetActive(false);
                closeBtn.gameObject.SetActive(false);
                // The normal button appears 2 s after the layout is set.
                LeanTween.delayedCall(2, () =>
                {
                    nomalBtn.gameObject.SetActive(true);
                });
                break;
            case 3:
                playVideoBtn.gameObject.SetActive(false);
                nomalBtn.GetComponent<Image>().sprite = freeRewardBtnS;
                nomalBtn.GetComponent<Image>().SetNativeSize();
                // The normal button takes the hidden video button's place.
                nomalBtn.transform.position = playVideoBtnPostion;
                nomalBtn.gameObject.SetActive(true);
                closeBtn.gameObject.SetActive(false);
                break;

            default:
                break;
        }
    }
    public void PlayRewardAnimation(System.Action onComplete = null)
    {
        Vector3 pos = diamondText.transform.parent.position;
        GameCtrl.GetInstance().PlayRewardAnimation(pos, onComplete);
    }

    public void OnClickMore()
    {
        ConnectManager.GetInstance().TaskVideo(pos);
    }

    public void OnClickNomal()
    {
        ConnectManager.GetInstance().Reward(pos);
    }
}
