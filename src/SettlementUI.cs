/*
 * Shows a settlement result. Init stores the diamond count, writes it as "x" plus the number and
 * picks one of ten title sprites by rate. PlayRewardAnimation then counts the label down to zero
 * after a short delay, while GameCtrl plays its reward effect at the label's parent position. Init
 * must run before PlayRewardAnimation, because the countdown starts from the diamond value that
 * Init saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettlementUI : MonoBehaviour
{
    public Image titleImage;
    public Text diamondText;
    public Sprite titleTextImage1;
    public Sprite titleTextImage2;
    public Sprite titleTextImage3;
    public Sprite titleTextImage4;
    public Sprite titleTextImage5;
    public Sprite titleTextImage6;
    public Sprite titleTextImage7;
    public Sprite titleTextImage8;
    public Sprite titleTextImage9;
    public Sprite titleTextImage10;

    /// <summary>
    /// Diamond count saved by Init; it is the start value for the countdown in PlayRewardAnimation.
    /// </summary>
    private int diamond;
    // Start is called before the first frame update
    void Start()
    {
        
    }


    public void Init(int rate,int diamondNum)
    {
        diamond = diamondNum;
        diamondText.text = "x" + diamondNum;
        // Rates 1 to 10 map to titleTextImage1 through titleTextImage10. Any other rate keeps the
        // current sprite, and SetNativeSize below still resizes it.
        switch (rate)
        {
            case 1:
                titleImage.sprite = titleTextImage1;
                break;
            case 2:
                titleImage.sprite = titleTextImage2;
                break;
            case 3:
                titleImage.sprite = titleTextImage3;
                break;
            case 4:
                titleImage.sprite = titleTextImage4;
                break;
            case 5:
                titleImage.sprite = titleTextImage5;
                break;
            case 6:
                titleImage.sprite = titleTextImage6;
                break;
            case 7:
                titleImage.sprite = titleTextImage7;
                break;
            case 8:
                titleImage.sprite = titleTextImage8;
                break;
            case 9:
                titleImage.sprite = titleTextImage9;
                break;
            case 10:
                titleImage.sprite = titleTextImage10;
                break;
            default:
                break;
        }
        titleImage.SetNativeSize();
    }

    public void PlayRewardAnimation(System.Action onComplete = null)
    {
        // After 0.5 s the label tweens from the stored count down to 0 over 0.3 s, with each step
        // cast to int. For example, 30 shows x30, then falling whole numbers, and ends at x0.
        LeanTween.delayedCall(0.5f, () => {
            LeanTween.value(gameObject, (float num) => {
                diamondText.text = "x" + ((int)num);
            }, diamond, 0, 0.3f);
        });
        Vector3 pos = diamondText.transform.parent.position;
        // This starts at once rather than after the delay, so GameCtrl's effect runs alongside the
        // countdown; onComplete is passed on to GameCtrl.
        GameCtrl.GetInstance().PlayRewardAnimation(pos, onComplete);
    }

}
