/*
 * Points the mask's EventPermeate at up to two target images' GameObjects, adding that component
 * on first use; a null target clears its slot, and step is only logged.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导遮罩（GuideMask 上）：只让点击穿透到引导目标
/// </summary>
public class Guide : MonoBehaviour
{
    public void ShowHelp(int step, Image target1, Image target2 = null)
    {
        EventPermeate permeate = GetComponent<EventPermeate>();
        if (permeate == null)
            permeate = gameObject.AddComponent<EventPermeate>();
        permeate.target1 = target1 == null ? null : target1.gameObject;
        permeate.target2 = target2 == null ? null : target2.gameObject;
        Debug.Log("-----------ShowHelp step " + step + " target " + (target1 == null ? "null" : target1.name));
    }
}
