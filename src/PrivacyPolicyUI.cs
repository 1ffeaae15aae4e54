/*
 * Privacy-policy panel with one close button. Shortly after it starts, it grows the scroll content
 * and the text rect to the text's preferred height so the full policy can be scrolled.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 隐私协议界面
/// </summary>
public class PrivacyPolicyUI : MonoBehaviour
{
    public Button closeBtns;
    public RectTransform content;
    public Text infoText;
    public Slider loadingBar;
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log("  " + infoText.preferredHeight);

        closeBtns.onClick.AddListener(() => {
            gameObject.transform.gameObject.SetActive(false);
        });

        // The resize waits 0.5 s after Start and reads preferredHeight then, once text layout has
        // had frames to run. Content and text rect both get that height.
        LeanTween.delayedCall(0.5f, () => {
            Vector2 t_v = content.sizeDelta;
            t_v.y = infoText.preferredHeight;
            content.sizeDelta = t_v;

            Vector2 t_v1 = infoText.GetComponent<RectTransform>().sizeDelta;
            t_v1.y = infoText.preferredHeight;
            infoText.GetComponent<RectTransform>().sizeDelta = t_v1;

        });
    }
}
