using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 拼图部件
/// </summary>
public class Part : MonoBehaviour
{
    /// <summary>
    /// Model.GetPart matches this against a merge key's first number minus one.
    /// </summary>
    public int siblingIndex;//部件在地图中的序号（从0开始）
    public List<Part> lockPartList = new List<Part>();//已经吸附在一起的部件
}
