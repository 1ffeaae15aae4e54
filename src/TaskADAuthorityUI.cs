/*
 * Panel for a task that needs ad permission. SetData stores the task JSON in a static field before
 * the panel is used. The setting button requests the permission with that task's pos, or, once
 * SentManager reports the permission granted, closes the panel through GameCtrl and refreshes all
 * UI through GameMain.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskADAuthorityUI : MonoBehaviour
{
    public Button closeBtn;
    public Button settingBtn;
    public static JSONObject taskData;
    public static void SetData(JSONObject jo)
    {
        taskData = jo;
    }
    // Start is called before the first frame update
    void Start()
    {
        closeBtn.onClick.AddListener(()=> {
            GameCtrl.GetInstance().CloseTaskADAuthorityUI();
        });
        settingBtn.onClick.AddListener(()=> {
            StartSetting();
        });
    }

    void StartSetting()
    {
        // taskData must already be set by SetData, because its pos is read here.
        if (!SentManager.GetInstance().IsAdPermission())
        {
            ConnectManager.GetInstance().RequestInstallPersmission(taskData["pos"].str);
        }
        else
        {
            GameCtrl.GetInstance().CloseTaskADAuthorityUI();
            GameMain.GetInstance().RefreshAllUI();
        }
    }
}
