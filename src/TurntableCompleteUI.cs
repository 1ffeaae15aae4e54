/*
 * Shows a reward popup whose layout comes from server JSON. Awake records where the two reward
 * buttons start, so Init can move the normal button and later put it back. Init fills the texts
 * and picks one of three button layouts from ad.reward_type. The video button sends pos to
 * TaskVideo and the normal button sends it to Reward, and both then close the popup through
 * GameCtrl.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TurntableCompleteUI : MonoBehaviour
{
    public Text btnText;
    public Text diamondText;

    public Button playVideoBtn;
    public Button nomalBtn;
    public Button closeBtn;

    /// <summary>
    /// Both are kept from the last Init, so the click handlers report the pos that Init received.
    /// </summary>
    int reward_type = 0;
    string pos = "";


    public Sprite moreRateRewardBtnS;
    public Sprite playVideoRewardBtnS;
    public Sprite freeRewardBtnS;
    public Sprite nomalrewardBtnS;

    Vector3 playVideoBtnPostion;
    Vector3 nomalBtnPostion;
    /// <summary>
    /// Captures the layout positions. Case 3 moves the normal button onto the video button's spot,
    /// and cases 1 and 2 restore it from nomalBtnPostion.
    /// </summary>
    private void Awake()
    {
        playVideoBtnPostion = playVideoBtn.transform.position;
        nomalBtnPostion = nomalBtn.transform.position;
    }
    // Start is called before the first frame update
    void Start()
    {
        playVideoBtn.onClick.AddListener(delegate () {
            OnClickMore();
        });

        nomalBtn.onClick.AddListener(delegate () {
            OnClickNomal();
        });
        closeBtn.onClick.AddListener(delegate () {
            GameCtrl.GetInstance().CloseTurntableCompleteUI();
        });
    }

    public void Init(JSONObject jo)
    {
        Debug.Log(jo);
        // Cancels any delayed reveal still pending from a previous type-2 Init, so that reveal
        // cannot switch the normal button on under a new layout.
        LeanTween.cancel(gameObject);

        // btnText may be left unassigned, and then the ad text is skipped. The other fields below
        // are read unconditionally.
        if (btnText != null)
        {
            btnText.text = jo["ad"]["reward_text"].str;
        }
    
        diamondText.text = "x" + jo["reward"]["diamond"].ToString();
        // Parsed from the value's text, so a value of 2 gives case 2. Text that is not an integer
        // makes int.Parse throw before pos is set.
        reward_type = int.Parse(jo["ad"]["reward_type"].ToString());
        pos = jo["pos"].str;

        switch (reward_type)
        {
            // Type 1 shows only the video button and the close button.
            case 1:
                playVideoBtn.GetComponent<Image>().sprite = playVideoRewardBtnS;
                playVideoBtn.GetComponent<Image>().SetNativeSize();
                playVideoBtn.gameObject.SetActive(true);
                nomalBtn.transform.position = nomalBtnPostion;
                nomalBtn.gameObject.SetActive(false);

                closeBtn.gameObject.SetActive(true);
                break;
            // Type 2 hides the close button and reveals the normal button after 2 seconds, so
            // until then the video button is the only choice.
            case 2:
                playVideoBtn.GetComponent<Image>().sprite = moreRateRewardBtnS;
                playVideoBtn.GetComponent<Image>().SetNativeSize();
                playVideoBtn.gameObject.SetActive(true);
                nomalBtn.GetComponent<Image>().sprite = nomalrewardBtnS;
                nomalBtn.GetComponent<Image>().SetNativeSize();
                nomalBtn.transform.position = nomalBtnPostion;
                nomalBtn.gameObject.SetActive(false);

                closeBtn.gameObject.SetActive(false);
                // The delayed call is tied to this popup, and the next Init cancels it.
                LeanTween.delayedCall(gameObject, 2, delegate {
                    nomalBtn.gameObject.SetActive(true);
                });
                break;
            // Type 3 shows the normal button alone, with the free-reward sprite and moved into the
            // video button's place, and hides the close button.
            case 3:
                playVideoBtn.gameObject.SetActive(false);
                nomalBtn.GetComponent<Image>().sprite = freeRewardBtnS;
                nomalBtn.GetComponent<Image>().SetNativeSize();
                nomalBtn.transform.position = playVideoBtnPostion;
                nomalBtn.gameObject.SetActive(true);

                closeBtn.gameObject.SetActive(false);
                break;
            // Any other type leaves the buttons as the previous Init set them.
            default:

                break;
        }


    }


    /// <summary>
    /// Starts GameCtrl's reward animation from the position of the diamond text's parent and passes
    /// onComplete through unchanged.
    /// </summary>
    public void PlayRewardAnimation(Action onComplete = null)
    {
        GameCtrl.GetInstance().PlayRewardAnimation(
                   diamondText.transform.parent.position,
                   onComplete);
    }


    public void OnClickMore()
    {
        ConnectManager.GetInstance().TaskVideo(pos);
        GameCtrl.GetInstance().CloseTurntableCompleteUI();
    }

    public void OnClickNomal()
    {
        ConnectManager.GetInstance().Reward(pos);
        GameCtrl.GetInstance().CloseTurntableCompleteUI();
    }
}
