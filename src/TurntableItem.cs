using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 大转盘随机生成道具脚本
/// </summary>
public class TurntableItem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
