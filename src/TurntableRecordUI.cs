/*
 * Lists records in a scroll view, one instantiated row per JSON entry, showing a time, an amount
 * in yuan and a description. Init registers the static instance and wires the close button.
 * RefreshList appends the rows for one page, tints each row's text by status, then resizes the
 * content to the row count. Rows from earlier pages stay until ClearList destroys them.
 */
using UnityEngine;
using UnityEngine.UI;

public class TurntableRecordUI : MonoBehaviour
{
    private static TurntableRecordUI instance;




    public GameObject noRecordWR;
    public GameObject taskList;
    public Button closeBtn;

    /// <summary>
    /// Row template. Each copy is searched for children named timeText, rmbText and statusText.
    /// </summary>
    public GameObject item;
    public GameObject content;
    int wrNum;

    string textNomalColor = "fefad3";
    string textGreenColor = "568e00";
    string textRedColor = "f62a34";

    JSONObject listData = new JSONObject();
    public static TurntableRecordUI GetInstance()
    {
        return instance;
    }

    public void Init()
    {
        instance = this;
        closeBtn.onClick.AddListener(delegate () {
            GameCtrl.GetInstance().CloseTurntableRecordUI();
        });
    }

    public void ClearList()
    {
        Debug.Log("-----------ClearList");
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
        // A page with entries shows the list, and an empty first page shows the no-record view. An
        // empty later page changes neither view.
        if (jo.Count > 0)
        {
            Debug.Log("has log");

            noRecordWR.gameObject.SetActive(false);
            taskList.gameObject.SetActive(true);
            // Declared outside the loop, so a status outside 1–8 keeps the previous row's color,
            // or white for the first row.
            var color = "FFFFFF";
            for (int i = 0; i < jo.Count; i++)
            {
                GameObject obj = Instantiate(item, content.transform);

                // The time field is a timestamp, turned into a date string by
                // Constant.TimeStampToDateString.
                obj.transform.Find("timeText").GetComponent<Text>().text = Constant.TimeStampToDateString(jo[i]["time"].ToString());
                obj.transform.Find("rmbText").GetComponent<Text>().text = jo[i]["real_fee"].ToString() + "元";
                obj.transform.Find("statusText").GetComponent<Text>().text = jo[i]["desc"].str;

                var status = int.Parse(jo[i]["status"].ToString());
                switch (status)
                {
                    // Statuses 1–3 use the normal text color, and 4–8 use red.
                    case 1:
                        color = textNomalColor;
                        break;
                    case 2:
                        color = textNomalColor;
                        break;
                    case 3:
                        color = textNomalColor;
                        break;
                    case 4:
                        color = textRedColor;
                        break;
                    case 5:
                        color = textRedColor;
                        break;
                    case 6:
                        color = textRedColor;
                        break;
                    case 7:
                        color = textRedColor;
                        break;
                    case 8:
                        color = textRedColor;
                        break;
                }
                // Wraps every Text in the row, nested ones included, in a rich-text color tag. For
                // example, with status 4, 12元 becomes <color=#f62a34>12元</color>.
                Text[] itemTexts = obj.transform.GetComponentsInChildren<Text>();
                for (int a = 0; a < itemTexts.Length; a++)
                {
                    itemTexts[a].text = "<color=#" + color + ">" + itemTexts[a].text + "</color>";
                }
            }
        }
        else if (page == 1 && jo.Count == 0)
        {
            Debug.Log("no log");
            noRecordWR.gameObject.SetActive(true);
            taskList.gameObject.SetActive(false);
        }

  

        //Set Height
        VerticalLayoutGroup layoutGroup = content.GetComponentInChildren<VerticalLayoutGroup>();
        var size = layoutGroup.GetComponent<RectTransform>().sizeDelta;



        if (layoutGroup.transform.childCount > 0)
        {
            // Same rule as the help panel: (spacing + first row height) × row count, where the
            // count includes rows appended from earlier pages.
            size.y = (layoutGroup.spacing + layoutGroup.transform.GetChild(0).GetComponent<RectTransform>().rect.height) * layoutGroup.transform.childCount;
            layoutGroup.GetComponent<RectTransform>().sizeDelta = size;
        }
    }
}
