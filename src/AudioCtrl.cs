/*
 * Plays the merge, win and reward sounds as one-shots through one AudioSource. GetInstance returns
 * the instance Awake stored, and before any Awake it looks for the object tagged AudioCtrl.
 */
using UnityEngine;

/// <summary>
/// 音效控制（预制体 Prefabs/Audio/AudioCtrl，标签 AudioCtrl）
/// </summary>
public class AudioCtrl : MonoBehaviour
{
    public AudioSource audioSource;
    public AudioClip mergeClip;//合并
    public AudioClip winClip;//过关
    public AudioClip rewardClip;//奖励

    private static AudioCtrl instance = null;
    public static AudioCtrl GetInstance()
    {
        if (instance == null)
        {
            GameObject go = GameObject.FindGameObjectWithTag("AudioCtrl");
            if (go != null)
                instance = go.GetComponent<AudioCtrl>();
        }
        return instance;
    }

    private void Awake()
    {
        // Each Awake overwrites the stored instance, so the most recently woken copy is used; the
        // object also survives scene loads.
        instance = this;
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();
        DontDestroyOnLoad(gameObject);
    }

    public void PlayMergeAudio()
    {
        Play(mergeClip);
    }

    public void PlayWinAudio()
    {
        Play(winClip);
    }

    public void PlayRewardAudio()
    {
        Play(rewardClip);
    }

    private void Play(AudioClip clip)
    {
        // A missing source or clip skips the sound without error.
        if (audioSource == null || clip == null)
            return;
        audioSource.PlayOneShot(clip);
    }
}
