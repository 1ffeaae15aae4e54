/*
 * Wires up the settings panel's buttons in Start. The close button hides this panel's GameObject.
 * The agreement, privacy and account-cancellation buttons hand off to GameCtrl to open those
 * panels. Sign-out logs out through ConnectManager only when SentManager reports a logged-in user.
 * Start also fills the version label from GameMain, so GameMain's instance must be ready before
 * this panel's first frame.
 */
using UnityEngine;
using UnityEngine.UI;
public class SettingUI : MonoBehaviour
{
    public Button closeBtns;
    public Button userAgreementBtn;
    /// <summary>
    /// 隐私政策点击按钮
    /// </summary>
    public Button privacyPolicyBtn;
    /// <summary>
    /// 注销账户点击按钮
    /// </summary>
    public Button accountCancellationBtn;
    public Button aboutBtn;
    public Button signoutBtn;
    public Text versionText;
    // Start is called before the first frame update
    void Start()
    {
        //点击关闭界面按钮
        closeBtns.onClick.AddListener(() =>
        {
            // The panel is hidden rather than destroyed, so the listeners added here stay attached
            // and the panel can be shown again.
            transform.gameObject.SetActive(false);
        });

        //点击用户协议按钮
        userAgreementBtn.onClick.AddListener(()=>
        {
            GameCtrl.GetInstance().OpenUserAgreementUI();
        });

        //点击隐私政策按钮
        privacyPolicyBtn.onClick.AddListener(()=>
        {
            GameCtrl.GetInstance().OpenPrivacyPolicyUI();
        });

        //点击账户注销按钮
        accountCancellationBtn.onClick.AddListener(()=>
        {
            GameCtrl.GetInstance().OpenAccountCancellationUI();
        });

        //点击关于游戏按钮
        aboutBtn.onClick.AddListener(()=>{ 
        
            // AboutGame only writes a log line; it opens no panel.
            AboutGame();
        });
        //点击退出按钮
        signoutBtn.onClick.AddListener(()=>{ 
        
            Signout();
        });
        versionText.text = GameMain.GetInstance().Version;
    }

    //点击关于游戏按钮
    void AboutGame()
    {
        Debug.Log("-----------AboutGames");
    }
    //点击退出按钮
    void Signout()
    {
        Debug.Log("-----------Signout");
        // A user who is not logged in gets a toast saying a guest cannot log out, and no logout
        // request is sent.
        if (SentManager.GetInstance().IsLogin())
        {
            ConnectManager.GetInstance().LogOut();
        }
        else
        {
            SentManager.GetInstance().ShowToastMsg("游客，不能退出登录。");
        }
    }
}
