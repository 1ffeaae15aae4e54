using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 提示ui按钮
/// </summary>
public class PromptButton : MonoBehaviour
{
    public GameObject playerImg;
    public Text numText;

    public void SetNumText(int num) {
         
        // A zero or negative count hides the number and shows the player image instead.
        if (num > 0)
        {
            numText.text = "x" + num;
            numText.gameObject.SetActive(true);
            playerImg.SetActive(false);

        }
        else {
            numText.gameObject.SetActive(false);
            playerImg.SetActive(true);
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
