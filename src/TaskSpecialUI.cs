/*
 * Panel for the special task. SetData stores the task JSON in a static field. The setting button
 * first requests the active-app permission with the task's pos when SentManager reports it
 * missing. Once the permission is granted, the button either jumps to the task's configured action
 * with ConditionType.special or, if the task carries tips, shows them as a toast. Closing only
 * hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskSpecialUI : MonoBehaviour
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
            transform.gameObject.SetActive(false);
        });
        settingBtn.onClick.AddListener(()=> {
            if (!SentManager.GetInstance().IsActiveAppAdPermission())
            {
                ConnectManager.GetInstance().RequestActivePersmission(taskData["pos"].str);
                return;
            }
            else
            {
                // When Constant.IsNullStr reports tips as empty, the jump happens. Otherwise the
                // tips text is shown and no jump is made.
                if (Constant.IsNullStr(taskData["tips"].str))
                {
                    SentManager.TaskJump(taskData["config"]["action_type"].str, taskData["config"]["action"].str, taskData["pos"].str,Constant.ConditionType.special);
                }
                else
                {
                    SentManager.GetInstance().ShowToastMsg(taskData["tips"].str);
                }
            }
        });
    }

    
}
