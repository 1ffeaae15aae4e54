/*
 * Account-deletion panel. Both close buttons only deactivate the panel. The delete button asks the
 * native host whether a user is logged in and only then hands off to ConnectManager.RemoveAccount.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 注销账户页面
/// </summary>
public class AccountCancellationUI : MonoBehaviour
{
    public Button closeBtn;
    public Button closeBigBtn;
    public Button accountCancellationBtn;//注销按钮
    // Start is called before the first frame update
    void Start()
    {
        closeBtn.onClick.AddListener(() => {
            gameObject.transform.gameObject.SetActive(false);
        });
        closeBigBtn.onClick.AddListener(() => {
            gameObject.transform.gameObject.SetActive(false);
        });
        accountCancellationBtn.onClick.AddListener(() => {
            AccountCancellation();
        });
    }

    /// <summary>
    /// 注销账户
    /// </summary>
    private void AccountCancellation() {
        Debug.Log("-------------------AccountCancellation");
        // IsLogin is a synchronous call into the Android host, so the check reflects the host's
        // login state at click time, not any cached game value.
        if (SentManager.GetInstance().IsLogin())
        {
            ConnectManager.GetInstance().RemoveAccount();
        }
        else {
            // Guests stay on the panel and only get a native toast.
            SentManager.GetInstance().ShowToastMsg("游客，不能注销账号");
        }
    }

}
