using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 兑换界面下的兑换按钮 点击事件
/// </summary>
public class ExchangeItem : MonoBehaviour
{
    public Text itemNameText;
    public Slider progressBar;
    public Image iconImage;//物品图标
    public Button exchangeBtn;//兑换按钮

    // Start is called before the first frame update
    void Start()
    {

        // The button only shows an encouragement toast; no exchange is made here.
        exchangeBtn.onClick.AddListener(() =>{
                SentManager.GetInstance().ShowToastMsg("集满碎片即可兑换，继续加油吧！");
            
        });
        
    }
}
