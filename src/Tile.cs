using UnityEngine;

/// <summary>
/// 拼图碎片上的配对点（两两一组，同 numName 的两个点属于不同部件）
/// </summary>
public class Tile : MonoBehaviour
{
    public string numName;//配对编号 "1".."N"
    public Tile twinsTile;//配对的另一个点

    /// <summary>
    /// 与配对点的世界距离；没有配对点时返回一个很大的值
    /// </summary>
    public float GetTwinsTileDistance()
    {
        // An unpaired tile gives float.MaxValue rather than zero, so it never compares as close.
        if (twinsTile == null)
            return float.MaxValue;
        return Vector3.Distance(transform.position, twinsTile.transform.position);
    }
}
