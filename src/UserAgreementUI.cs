/*
 * Shows agreement text in a scroll area sized to fit it. Half a second after Start, both the
 * content rect and the text rect take the text's preferred height. The close button only
 * deactivates the object, and Start runs once, so reopening the panel does not resize it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class UserAgreementUI : MonoBehaviour
{
    public Button closeBtns;
    public RectTransform content;
    public Text infoText;
    public Slider loadingBar;
    // Use this for initialization
    void Start()
    {
        Debug.Log("  "+infoText.preferredHeight);
        closeBtns.onClick.AddListener(delegate () {

            transform.gameObject.SetActive(false);
        });

        // After the 0.5 s delay, a preferredHeight of 2400 sets both the content height and the
        // text height to 2400.
        LeanTween.delayedCall(0.5f,delegate ()
        {
            var sizeDelta = content.sizeDelta;
            sizeDelta.y = infoText.preferredHeight;
            content.sizeDelta = sizeDelta;

            var iSizeDelta = infoText.GetComponent<RectTransform>().sizeDelta;
            iSizeDelta.y = infoText.preferredHeight;
            infoText.GetComponent<RectTransform>().sizeDelta = iSizeDelta;
        });
    }
}
