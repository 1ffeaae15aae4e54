/*
 * Drives a task panel with three sections: a row of sign-in days, a main task list and a daily
 * task list. SetTaskData stores the server JSON and rebuilds all three sections, resetting the
 * red-dot badges first. The sections then raise those badges again wherever an entry has status 1,
 * meaning reached but not yet claimed. The daily list creates or destroys row objects to match the
 * data and sorts them claimable, unfinished, then claimed. Its scroll content height is then
 * recomputed by hand. Open and close calls for the main and daily tabs keep only one tab visible.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TaskUI : MonoBehaviour {
    /// <summary>
    /// Assigned in both Awake and Init; GetInstance returns whichever component assigned it last,
    /// or null before either runs.
    /// </summary>
    private static TaskUI instance;
    public GameObject signInList;
    public GameObject mainTaskUI;
    public GameObject dailyTaskUI;
    public GameObject dailyTaskItem;
    public GameObject mainRedDot;
    public GameObject dailyRedDot;

    public Button mainTaskBtn;
    public Button dailTaskBtn;

    public Sprite mainTaskImgH;
    public Sprite dailTaskImgH;

    public Sprite mainTaskImgL;
    public Sprite dailTaskImgL;

    public Sprite signInUndoneImg;
    public Sprite signInDoneImg;
    public Sprite signInReceivedImg;

    /// <summary>
    /// Filled only by SetTaskData; the list builders and OnClickSignIn index into these, so
    /// SetTaskData must run before them.
    /// </summary>
    JSONObject signTaskData;
    JSONObject mainTaskData;
    JSONObject dailyTaskData;

    
    //  未达成
    const int DAILY_TASK_STATUS_UNDONE = 0;
    //  已达成
    const int DAILY_TASK_STATUS_DONE = 1;
    //  已领取
    const int DAILY_TASK_STATUS_RECEIVED = 2;


    /// <summary>
    /// Daily row objects grouped by status, rebuilt on every InitDailyTaskList call and used only
    /// to derive the sibling order.
    /// </summary>
    List<GameObject> undoneItemList = new List<GameObject>();
    List<GameObject> doneItemList = new List<GameObject>();
    List<GameObject> receivedItemList = new List<GameObject>();

    /// <summary>
    /// Reset to false at the start of each daily rebuild; while true, the height calculation counts
    /// one row fewer.
    /// </summary>
    public bool isHideAdAuthorizeItem = false;
    public static TaskUI GetInstance()
    {
        return instance;
    }
    public void Init()
    {
        instance = this;
    }
    private void Awake()
    {
        instance = this;
    }
    public void OnClickSignIn()
    {

        // Claims at most one reward per click: the first entry with status 1 sends its pos to
        // RewardADConfig and the method returns; with no such entry a toast is shown instead.
        for (int i = 0; i < signTaskData.Count; i++) {
            if (int.Parse(signTaskData[i]["status"].ToString()) == DAILY_TASK_STATUS_DONE)
            {
                ConnectManager.GetInstance().RewardADConfig(signTaskData[i]["pos"].str);
                return;
            }
        }
        SentManager.GetInstance().ShowToastMsg("暂无可领取");

    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void SetTaskData(JSONObject jo)
    {
        // Storing the data and clearing the badge count come before the rebuilds, so the badges
        // only reflect entries in this payload.
        this.signTaskData = jo["data"]["sign_list"];
        this.dailyTaskData = jo["data"]["task_list"];
        this.mainTaskData = jo["data"][""];
        GameMain.GetInstance().ClearTaskRedDotNum();
        mainRedDot.SetActive(false);
        dailyRedDot.SetActive(false);
        InitSignInTaskList();
        InitMainTaskList();
        InitDailyTaskList();
    }
    public void SignIn()
    {
      
    }
    //  初始化签到任务
    public void InitSignInTaskList()
    {
        Transform signInListT = signInList.transform;
        //  第几天签到
        for (int i = 0; i < signInListT.childCount; i++)
        {
            Transform singleSignInTrans = signInListT.GetChild(i);
            // Child i is paired with signTaskData[i] and labelled day i+1, so the data needs at
            // least as many entries as there are day children.
            singleSignInTrans.Find("titleText").GetComponent<Text>().text = "第" + (i + 1) + "天";
            singleSignInTrans.Find("diamondText").GetComponent<Text>().text = signTaskData[i]["reward"]["diamond"].ToString();
            switch (int.Parse(signTaskData[i]["status"].ToString()))
            {
                // 未达成
                case DAILY_TASK_STATUS_UNDONE:
                    singleSignInTrans.GetComponentInChildren<Button>().interactable = false;
                    singleSignInTrans.GetComponentInChildren<Button>().GetComponent<Image>().sprite = signInUndoneImg;
                    singleSignInTrans.Find("tick").gameObject.SetActive(false);
                    break;
                // 已达成
                case DAILY_TASK_STATUS_DONE:
                    // Each claimable day both shows the daily tab's dot and adds one to the shared
                    // badge count; three claimable days add three.
                    dailyRedDot.SetActive(true);
                    GameMain.GetInstance().AddTaskRedDotNum();
                    singleSignInTrans.GetComponentInChildren<Button>().interactable = true;
                    singleSignInTrans.GetComponentInChildren<Button>().GetComponent<Image>().sprite = signInDoneImg;
                    singleSignInTrans.Find("tick").gameObject.SetActive(false);
                    break;
                // 已领取
                case DAILY_TASK_STATUS_RECEIVED:
                    singleSignInTrans.GetComponentInChildren<Button>().interactable = false;
                    singleSignInTrans.GetComponentInChildren<Button>().GetComponent<Image>().sprite = signInReceivedImg;
                    singleSignInTrans.Find("tick").gameObject.SetActive(true);
                    break;
            }
        }


    }
    /// <summary>
    /// Returns true when any sign-in day is claimable; InitDailyTaskList uses it to decide whether
    /// the top bar is shown.
    /// </summary>
    bool HasSignin()
    {
        for (int i = 0; i < signTaskData.Count; i++)
        {

            if (int.Parse(signTaskData[i]["status"].ToString()) == DAILY_TASK_STATUS_DONE)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Empties the status lists and reactivates every daily row; the stored task data is left
    /// unchanged.
    /// </summary>
    public void ClearDailyTaskList()
    {
        Debug.Log("---------------------ClearDailyTaskList");
        undoneItemList.Clear();
        doneItemList.Clear();
        receivedItemList.Clear();
        Transform dailyItemList = dailyTaskUI.transform.GetComponentInChildren<VerticalLayoutGroup>().transform;

        for (int i = 0; i < dailyItemList.childCount; i++)
        {
            Transform dailyItem = dailyItemList.GetChild(i);
            dailyItem.gameObject.SetActive(true);
        }
    }
    public void InitDailyTaskList()
    {
        Debug.Log("-------------------1");

        this.isHideAdAuthorizeItem = false;
        undoneItemList.Clear();
        doneItemList.Clear();
        receivedItemList.Clear();
         
        Debug.Log("-------------------2");
        

        // The current top offset is the tween's starting value, so the list slides from wherever
        // it is now. With the top bar shown it ends at -628, otherwise at -260, over 0.5 seconds;
        // x stays at -23.
        Vector2 axOffsetMax =  dailyTaskUI.transform.Find("taskList").GetComponent<RectTransform>().offsetMax;
        if (HasSignin() == true)
        {
            Debug.Log("-------------------3");
            dailyTaskUI.transform.Find("topBar").gameObject.SetActive(true);
            LeanTween.value(dailyTaskUI, (float v) => {
                dailyTaskUI.transform.Find("taskList").GetComponent<RectTransform>().offsetMax = new Vector2(-23, v);
            }, axOffsetMax.y, -628, 0.5f);

        }
        else {
            Debug.Log("-------------------4");
            dailyTaskUI.transform.Find("topBar").gameObject.SetActive(false);
            LeanTween.value(dailyTaskUI, (float v) => {
                dailyTaskUI.transform.Find("taskList").GetComponent<RectTransform>().offsetMax = new Vector2(-23, v);
            }, axOffsetMax.y, -260, 0.5f);
        }

        Debug.Log("-------------------5");
        Transform dailyItemList = dailyTaskUI.transform.GetComponentInChildren<VerticalLayoutGroup>().transform;
        // Makes the row count equal the data count. For example, 5 tasks and 3 rows instantiates 2
        // rows, while 2 tasks and 3 rows destroys 1 row.
        int instantiateNumber = dailyTaskData.Count - dailyItemList.childCount;
        if (instantiateNumber > 0)
        {
            for (int i = 0; i < instantiateNumber; i++)
            {
                Instantiate(dailyTaskItem, dailyItemList);
            }
        }
        else {
            for (int i = 0; i < -instantiateNumber; i++)
            {
                // DestroyImmediate removes the child at once, so GetChild(0) returns the next row
                // on the following pass. It also keeps the removed rows out of the
                // GetComponentsInChildren call below; deferred Destroy would hit the same child
                // repeatedly.
                DestroyImmediate(dailyItemList.GetChild(0).gameObject);
            }
        }
        Debug.Log("-------------------6");
        // Passing true includes inactive rows. The array is in hierarchy order, and row i receives
        // task i.
        TaskItem[] taskItemArray = dailyItemList.GetComponentsInChildren<TaskItem>(true);
        Debug.Log("-----------------------taskItemArray " + taskItemArray.Length);
        Debug.Log("-------------------7");

        for (int i = 0; i < dailyTaskData.Count; i++)
        {

            Debug.Log("-----------------" + dailyTaskData.Count + " i " + i);
            // Only the dot is shown here; unlike sign-in days, claimable daily tasks do not add to
            // the shared badge count.
            if (int.Parse(dailyTaskData[i]["status"].ToString()) == TaskUI.DAILY_TASK_STATUS_DONE) {
                dailyRedDot.SetActive(true);
            }
           GameObject taskItem = taskItemArray[i].gameObject;
            taskItem.gameObject.SetActive(true);
            Debug.Log("----------------------- 8");
            taskItem.GetComponent<TaskItem>().SetItemData(dailyTaskData[i]);
            Debug.Log("----------------------- 9");
            // Entries with these two actions are also handed to the static SetData of their
            // dedicated UI classes, in addition to filling the row.
            switch (dailyTaskData[i]["config"]["action"].str)
            {
                case "special":
                    TaskSpecialUI.SetData(dailyTaskData[i]);
                    break;
                case "ad_authorize":
                    TaskADAuthorityUI.SetData(dailyTaskData[i]);
                    break;
            }
            Debug.Log("----------------------- 10");
            switch (int.Parse(dailyTaskData[i]["status"].ToString()))
            {
                //  未完成 
                case DAILY_TASK_STATUS_UNDONE:

                    undoneItemList.Add(taskItem);
                    break;
                //  已完成，未领
                case DAILY_TASK_STATUS_DONE:
                    doneItemList.Add(taskItem);
                    break;
                //  已领取
                case DAILY_TASK_STATUS_RECEIVED:
                    receivedItemList.Add(taskItem);
                    break;
            }
        }
        Debug.Log("----------------------- 11");
        // Claimable rows go first, then unfinished, then claimed. For example, statuses [0,2,1]
        // become row order 2, 0, 1 once sibling indexes are reassigned below.
        List<GameObject> allList = new List<GameObject>();
        allList.AddRange(doneItemList);
        allList.AddRange(undoneItemList);
        allList.AddRange(receivedItemList);

        Debug.Log("----------------------- allList " + allList.Count);
        for (int i = 0; i < allList.Count; i++)
        {
            allList[i].transform.SetSiblingIndex(i);
        }

        //==========================重新计算 VerticalLayoutGroup 的高度
        Debug.Log("----------------------- 12");
        VerticalLayoutGroup vlg = dailyTaskUI.GetComponentInChildren<VerticalLayoutGroup>();
        int childCount = 0;
        //  变相隐藏广告任务项
        if (isHideAdAuthorizeItem == true)
        {
            // One row is left out of the height count while the flag is set, so the last row falls
            // outside the sized area.
            childCount = vlg.transform.childCount - 1;
        }
        else {
            childCount = vlg.transform.childCount;
        }

        Debug.Log("----------------------- 13 vlg.transform.childCount " + vlg.transform.childCount);
        Vector2 v2 = vlg.GetComponent<RectTransform>().sizeDelta;
        // Height = (spacing + first child's height) * visible rows + 100 padding; e.g. spacing 10,
        // row 150, 6 rows gives 1060. An empty list is the padding alone.
        v2.y = vlg.transform.childCount == 0 ? 100 : (vlg.spacing + vlg.transform.GetChild(0).GetComponent<RectTransform>().rect.height) * childCount + 100;
        vlg.GetComponent<RectTransform>().sizeDelta = v2;

    }
    public void InitMainTaskList()
    {
        VerticalLayoutGroup vlg = mainTaskUI.GetComponentInChildren<VerticalLayoutGroup>();
        Vector2 v2 = vlg.GetComponent<RectTransform>().sizeDelta;
        // Uses the same formula as the daily list but reads GetChild(0) unconditionally, so it
        // assumes the main list has at least one child.
        v2.y = (vlg.spacing + vlg.transform.GetChild(0).GetComponent<RectTransform>().rect.height) * vlg.transform.childCount + 100;
        vlg.GetComponent<RectTransform>().sizeDelta = v2;
    }
    /// <summary>
    /// Opening a tab first closes the other one, so exactly one tab is highlighted with its H
    /// sprite and the other shows its L sprite.
    /// </summary>
    public void OpenMainTask()
    {
        CloseDailTask();
        mainTaskUI.SetActive(true);
        mainTaskBtn.GetComponent<Image>().sprite = mainTaskImgH;
    }
    public void CloseMainTask()
    {
        mainTaskUI.SetActive(false);
        mainTaskBtn.GetComponent<Image>().sprite = mainTaskImgL;
    }
    public void OpenDailTask()
    {
        CloseMainTask();
        dailyTaskUI.SetActive(true);
        dailTaskBtn.GetComponent<Image>().sprite = dailTaskImgH;
        
    }
    public void CloseDailTask()
    {
        dailyTaskUI.SetActive(false);
        dailTaskBtn.GetComponent<Image>().sprite = dailTaskImgL;
    }
}
