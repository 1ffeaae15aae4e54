using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 大转盘上的 走动效果控制脚本
/// </summary>
public class TurntableLight : MonoBehaviour
{

    public Image lightImage;//图片显示
    public Sprite lightWS;
    public Sprite lightYS;
    public Sprite lightRS;

    /// <summary>
    /// Colour keys that pair with the white, yellow and red light sprites.
    /// </summary>
    public enum lightColor { //颜色
        w,
        y,
        r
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
