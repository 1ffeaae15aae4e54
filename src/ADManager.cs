/*
 * Creates a single instance lazily on first use; a prompt-video request is logged and passed on to
 * ConnectManager.PromptVideo.
 */
using UnityEngine;

/// <summary>
/// 广告管理器
/// </summary>
public class ADManager
{
    private static ADManager instance = null;
    public static ADManager GetInstance()
    {
        if (instance == null)
            instance = new ADManager();
        return instance;
    }

    /// <summary>
    /// 播放提示激励视频，看完后获得一次提示
    /// </summary>
    public void PlayPromptVideo()
    {
        Debug.Log("-----------PlayPromptVideo");
        ConnectManager.GetInstance().PromptVideo();
    }
}
