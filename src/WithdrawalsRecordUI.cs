/*
 * Shows a paged withdrawal history. Init sets the singleton and wires the close button.
 * RefreshList activates the panel, appends one instantiated row per JSON record under content,
 * colours each row by status, and resizes the layout container. Rows build up across pages until
 * ClearList destroys them. An empty first page shows the no-record panel, while an empty later
 * page leaves the existing rows untouched.
 */
using DentedPixel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WithdrawalsRecordUI : MonoBehaviour
{
    private static WithdrawalsRecordUI instance;
    public GameObject noRecordWR;
    public GameObject taskList;
    public Button closeBtn;
    public GameObject item;
    public GameObject content;
    private int wrNum = 0;
    /// <summary>
    /// Hex strings without '#'; RefreshList adds it inside the rich-text colour tag.
    /// </summary>
    private string textNomalColor = "fefad3";
    private string textGreenColor = "568e00";
    private string textRedColor = "f62a34";
    private JSONObject listData = new JSONObject();

    public static WithdrawalsRecordUI GetInstance()
    {
        return instance;
    }

    public void Init()
    {
        instance = this;
        closeBtn.onClick.AddListener(() =>
        {
            GameCtrl.GetInstance().CloseWithdrawalsRecordUI();
        });
    }

    public void ClearList(){
        Debug.Log("-----------ClearList");
        // Destroy takes effect at the end of the frame, so childCount does not shrink inside this
        // loop and indexing by i reaches every child.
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
        if (jo.Count > 0)
        {
            Debug.Log("has log");
            noRecordWR.gameObject.SetActive(false);
            taskList.gameObject.SetActive(true);
            // Declared outside the row loop, so a status outside 1–8 keeps the previous row's
            // colour, or white for the first row.
            string color = "FFFFFF";
            for (int i = 0; i < jo.Count; i++)
            {
                GameObject gos = Instantiate(item, content.transform);
                gos.transform.Find("timeText").GetComponent<Text>().text = Constant.TimeStampToDateString(jo[i]["time"].ToString());
                // Uses the raw JSON text of real_fee plus the 元 suffix.
                gos.transform.Find("rmbText").GetComponent<Text>().text = jo[i]["real_fee"].ToString() + "元";
                gos.transform.Find("statusText").GetComponent<Text>().text = jo[i]["desc"].str;
                int stat = int.Parse(jo[i]["status"].ToString());
                // Statuses 1–3 get the normal colour and 4–8 get red.
                switch (stat)
                {
                    //--(1待审核2处理中3处理完成4非法连接5OPENID长度非法6订单号重复7非法OPENID8非法签名)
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
                // Wraps every Text in the row, including the three just set, in a colour tag; the
                // row root is included if it has a Text.
                Text[] texts = gos.transform.GetComponentsInChildren<Text>();
                for (int j = 0; j < texts.Length; j++)
                {
                    texts[j].text = "<color=#" + color + ">" + texts[j].text + "</color>";
                }
            }
        }
        else if (page == 1 && jo.Count == 0)
        {
            Debug.Log("no log");
            noRecordWR.gameObject.SetActive(true);
            taskList.gameObject.SetActive(false);
        }
        VerticalLayoutGroup verticalLayoutGroup = content.GetComponentInChildren<VerticalLayoutGroup>();
        Vector2 size = verticalLayoutGroup.GetComponent<RectTransform>().sizeDelta;
        if (verticalLayoutGroup.transform.childCount > 0)
        {
            // Height is (spacing + first row height) × row count. For example, spacing 10, row
            // height 100 and 5 rows gives 550. Every row is assumed to be as tall as the first.
            size.y = (verticalLayoutGroup.spacing + verticalLayoutGroup.transform.GetChild(0).GetComponent<RectTransform>().rect.height) * verticalLayoutGroup.transform.childCount;
            verticalLayoutGroup.GetComponent<RectTransform>().sizeDelta = size;
        }
    }

}
