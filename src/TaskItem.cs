/*
 * One row of the task list. SetItemData reads a task JSON into fields, then fills the remark, the
 * progress bar, the "count/total" text and the diamond reward. It styles the button by status: 0
 * means to do, 1 means done and claimable, 2 means claimed. OnClickReceive uses the same status.
 * For 0 it routes by pos, then by action_type and action, to open a panel or call
 * SentManager.TaskJump or ConnectManager; for 1 it claims through RewardADConfig. SetItemData also
 * adds a red dot to GameMain for each completed task and hides an ad-authorize row once permission
 * is granted.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : MonoBehaviour
{
    public Text info;
    public Slider progress;
    public Text progressText;
    public Text numText;
    public Image diamond;
    public Image tick;
    public Button receiveBtn;

    public Sprite receiveBtnDoneImg;
    public Sprite receiveBtnDoItImg;
    public Sprite receiveBtnReceivedImg;
    private string taskData;
   

    private string pos;
    private string action_type;
    private string action;
    private int count;
    private int totalCount;
    private string icon;
    private string[] btnTextArray;
    private int status;//任务状态  0 未完成   1 已完成   2 已领取
    private JSONObject itemData;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetItemData(JSONObject jo)
    {
        itemData = jo;
        pos = jo["pos"].str;
        action_type = jo["config"]["action_type"].str;
        action = jo["config"]["action"].str;
        totalCount = int.Parse(jo["config"]["count"].ToString());
        icon = jo["config"]["icon"].str;
        btnTextArray = new string[jo["config"]["button"].Count];
        for (int i = 0; i < jo["config"]["button"].Count; i++)
        {
            btnTextArray[i] = jo["config"]["button"][i].str;
        }
        count = int.Parse(jo["count"].ToString());
        info.text = jo["remark"].str;
        // Float division is used, so a count of 3 with totalCount 5 sets the slider to 0.6.
        progress.value = (float)count / totalCount;
        progressText.text = count + "/" + totalCount;
        numText.text = "x" + jo["reward"]["diamond"].ToString();
        status = int.Parse(jo["status"].ToString());
        switch (status)
        {
            case 0:
                receiveBtn.interactable = true;
                receiveBtn.GetComponent<Image>().sprite = receiveBtnDoItImg;
                tick.gameObject.SetActive(false);
                // An unfinished ad_authorize task whose permission is already granted hides its
                // own row and sets TaskUI's flag.
                if (action == "ad_authorize"&& SentManager.GetInstance().IsAdPermission())
                {
                    transform.gameObject.SetActive(false);
                    TaskUI.GetInstance().isHideAdAuthorizeItem = true;
                }
                break;
            case 1:
                receiveBtn.interactable = true;
                receiveBtn.GetComponent<Image>().sprite = receiveBtnDoneImg;
                tick.gameObject.SetActive(false);
                // Each call for a completed, unclaimed task adds one to GameMain's task red-dot
                // count.
                GameMain.GetInstance().AddTaskRedDotNum();
                break;
            case 2:
                receiveBtn.interactable = false;
                receiveBtn.GetComponent<Image>().sprite = receiveBtnReceivedImg;
                tick.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    public void OnClickReceive()
    {
        Debug.Log(" pos: "+ pos+ "  action_type: "+ action_type+ "  action: "+ action);
        switch (status)
        {
            case 0:
                Debug.Log("去完成");
                // These two pos values open their own panels and return before the action_type
                // routing.
                switch (pos)
                {
                    case "task_special":
                        GameCtrl.GetInstance().OpenTaskSpecialUI();
                        return;
                    case "task_one_setad":
                        GameCtrl.GetInstance().OpenTaskADAuthorityUI();
                        return;
                    default:
                        break;
                }
                switch (action_type)
                {
                    case "web":
                        // The web, web_brower and app types all go to TaskJump with no condition
                        // type.
                        SentManager.TaskJump(action_type, action, pos, null);
                        break;
                    case "web_brower":
                        SentManager.TaskJump(action_type, action, pos, null);
                        break;
                    case "app":
                        SentManager.TaskJump(action_type, action, pos, null);
                        break;
                    case "game":
                        switch (action)
                        {
                            case "movie_ad":
                                // Only movie_ad passes ConditionType.special. An action not listed
                                // here falls through with no effect.
                                SentManager.TaskJump(action_type, action, pos, Constant.ConditionType.special);
                                break;
                            case "permission_task":
                                SentManager.TaskJump(action_type, action, pos, null);
                                break;
                            case "guess":
                                GameCtrl.GetInstance().OpenHomeUI();
                                break;
                            case "watch_ad":
                                ConnectManager.GetInstance().DoItWatchAdVideo(pos);
                                break;
                            case "cash":
                                GameCtrl.GetInstance().OpenMyInfoUI();
                                break;
                        }
                        break;

                }
                break;
            case 1:
                //领取
                ConnectManager.GetInstance().RewardADConfig(pos);
                break;
            case 2:
                //已领取
                break;
            default:
                break;
        }
    }
}
