/*
 * A help panel that registers itself as a static instance in Init and closes through GameCtrl.
 * ClearList destroys the rows under content and resets the stored list. RefreshList shows the
 * panel and resizes the layout to fit its current rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurntableHelpUI : MonoBehaviour
{
    /// <summary>
    /// Set only by Init, so GetInstance returns null until Init has run.
    /// </summary>
    private static TurntableHelpUI instance;




    public Button closeBtn;
    public Text infoText;
    public GameObject content;

    int wrNum;

    string textNomalColor = "fefad3";
    string textGreenColor = "568e00";
    string textRedColor = "f62a34";

    JSONObject listData = new JSONObject();
    public static TurntableHelpUI GetInstance()
    {
        return instance;
    }

    public void Init()
    {
        instance = this;
        closeBtn.onClick.AddListener(delegate () {
            GameCtrl.GetInstance().CloseTurntableHelp();
        });
    }

    public void ClearList()
    {
        Debug.Log("-----------ClearList");
        // Destroy is deferred to the end of the frame, so childCount stays the same during the
        // loop and each index reaches a child.
        for (int i = 0; i < content.transform.childCount; i++)
        {
            Destroy(content.transform.GetChild(i).gameObject);
        }
        listData.Clear();
        listData = new JSONObject();
    }

    public void RefreshList(JSONObject jo, int page)
    {
        Debug.Log("---------------- RefreshList   " + page);

        transform.gameObject.SetActive(true);
        //Set Height
        VerticalLayoutGroup layoutGroup = content.GetComponentInChildren<VerticalLayoutGroup>();
        var size = layoutGroup.GetComponent<RectTransform>().sizeDelta;



        if (layoutGroup.transform.childCount > 0)
        {
            // The height is (spacing + first row height) × row count. For example, spacing 10, row
            // height 80 and 5 rows give 450. Every row is taken as being as tall as the first.
            size.y = (layoutGroup.spacing + layoutGroup.transform.GetChild(0).GetComponent<RectTransform>().rect.height) * layoutGroup.transform.childCount;
            layoutGroup.GetComponent<RectTransform>().sizeDelta = size;
        }
    }
}
