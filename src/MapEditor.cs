using UnityEngine;

/// <summary>
/// 地图编辑器（只在编辑场景中存在，游戏场景里 GetInstance 为 null）
/// </summary>
public class MapEditor : MonoBehaviour
{
    private static MapEditor instance = null;
    public static MapEditor GetInstance()
    {
        return instance;
    }
    //关卡最大值（由 levelData 读出）
    public static int Level_max = 0;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
