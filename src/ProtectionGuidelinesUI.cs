/*
 * First-run protection notice. Accepting stores a PlayerPrefs flag, hides the panel and refreshes
 * all UI. Declining either quits the app or just closes the panel, depending on GameMain's
 * isDisagreeProtocolExit. The other two buttons open the user-agreement and privacy-policy panels
 * through GameCtrl.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 保护指引界面
/// </summary>
public class ProtectionGuidelinesUI : MonoBehaviour
{
    public Button okBtn;
    public Button exitBtn;
    public Button userAgreementBtn;
    public Button privacyPolicyBtn;
    // Start is called before the first frame update
    void Start()
    {
        okBtn.onClick.AddListener(() => {
            // The stored 1 under isProtocolOK records acceptance across launches. Only the OK
            // button writes it, so declining leaves the flag unset.
            PlayerPrefs.SetInt("isProtocolOK", 1);
            gameObject.transform.gameObject.SetActive(false);
            GameMain.GetInstance().RefreshAllUI();
        });

        exitBtn.onClick.AddListener(() => {
            // When isDisagreeProtocolExit is false, declining closes the notice through GameCtrl
            // without saving acceptance, and the UI is refreshed the same way as on accept.
            if (GameMain.GetInstance().isDisagreeProtocolExit)
            {
                SentManager.GetInstance().AppExit();
            }
            else {
                GameCtrl.GetInstance().CloseProtectionGuidelinesUI();
                GameMain.GetInstance().RefreshAllUI();
            }
        });

        userAgreementBtn.onClick.AddListener(() => {
            GameCtrl.GetInstance().OpenUserAgreementUI();
        });

        privacyPolicyBtn.onClick.AddListener(() => {
            GameCtrl.GetInstance().OpenPrivacyPolicyUI();
        });
    }

}
