/*
 * Turns the merge-effect points stored for a pair of parts into world positions. The first number
 * of the pair key picks a part by siblingIndex, found by a linear search, and each stored point is
 * mapped through that part's transform.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 关卡模型（ModelPrefab 上），持有部件和融合特效位置
/// </summary>
public class Model : MonoBehaviour
{
    public Part[] partArray;//部件数组，按 siblingIndex 排列
    // 融合特效位置：键为部件对 "a-b"（1开始，小的在前），值为相对部件 a 的本地坐标（画布单位）
    public Dictionary<string, List<Vector3>> mergeEffectDic = new Dictionary<string, List<Vector3>>();

    /// <summary>
    /// 取得部件对 key 的融合特效世界坐标；地图没有时返回空列表
    /// </summary>
    public List<Vector3> CheckMergeEffectPos(string key)
    {
        List<Vector3> list = new List<Vector3>();
        List<Vector3> localList;
        if (!mergeEffectDic.TryGetValue(key, out localList))
            return list;
        // For key "2-5" the index is 1, so the part whose siblingIndex is 1 is used; a key whose
        // first piece is not an integer makes int.Parse throw.
        Part part = GetPart(int.Parse(key.Split('-')[0]) - 1);
        if (part == null)
            return list;
        for (int i = 0; i < localList.Count; i++)
        {
            list.Add(part.transform.TransformPoint(localList[i]));
        }
        Debug.Log("-----------CheckMergeEffectPos " + key + " " + list.Count);
        return list;
    }

    private Part GetPart(int index)
    {
        if (partArray == null)
            return null;
        for (int i = 0; i < partArray.Length; i++)
        {
            if (partArray[i] != null && partArray[i].siblingIndex == index)
                return partArray[i];
        }
        return null;
    }
}
