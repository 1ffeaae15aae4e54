/*
 * A confirmation popup with two close buttons and an OK button. Both close buttons close it
 * through GameCtrl. OK asks ConnectManager to remove the account when SentManager reports a login,
 * and otherwise shows a toast that a guest cannot cancel the account.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurntableResetUI : MonoBehaviour
{

    public Button closeBtn;
    public Button closeBigBtn;
    public Button okBtn;

    public Sprite okBtnLS;
    public Sprite okBtnHS;
    // Use this for initialization
    void Start()
    {
        closeBtn.onClick.AddListener(delegate () {

            GameCtrl.GetInstance().CloseTurntableResetUI();
        });

        closeBigBtn.onClick.AddListener(delegate () {

            GameCtrl.GetInstance().CloseTurntableResetUI();
        });

        okBtn.onClick.AddListener(delegate () {

            ResetTurntable();
        });
    }


    private void ResetTurntable()
    {
        Debug.Log("-------------------AccountCancellation");
        // Only a logged-in player reaches the removal request; a guest gets the toast, and nothing
        // is sent.
        if (SentManager.GetInstance().IsLogin())
        {
            ConnectManager.GetInstance().RemoveAccount();
        }
        else
        {
            SentManager.GetInstance().ShowToastMsg("游客，不能注销账号");
        }

    }
}
