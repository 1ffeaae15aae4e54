/*
 * Wires three buttons in Start. The login button calls ConnectManager's LoginWX, and the other two
 * ask GameCtrl to open the user agreement and privacy policy screens.
 */
using DentedPixel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
public class WXLoadingUI : MonoBehaviour
{
    public Button wxBtn;
    public Button userAgreementBtn;
    public Button privacyPolicyBtn;
    // Start is called before the first frame update
    void Start()
    {
        wxBtn.onClick.AddListener(() =>
        {
            ConnectManager.GetInstance().LoginWX();
        });
        userAgreementBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenUserAgreementUI();
        });
        privacyPolicyBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().OpenPrivacyPolicyUI();
        });
    }
}
