// Stand-in for the Unity engine (UnityEngine): AudioClip and AudioSource. Nothing is heard;
// Play and PlayOneShot print one line "[audio] <clip name>" to stdout (nothing while muted or without a clip).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        // The way to make a clip here, e.g. AudioClip.Create("merge", 44100, 1, 44100, false).
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip
            {
                name = name, samples = lengthSamples, channels = channels, frequency = frequency,
                length = frequency > 0 ? lengthSamples / (float)frequency : 0f,
            };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; Print(clip); }
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Print(clip);
        public void PlayOneShot(AudioClip clip, float volumeScale) => Print(clip);

        void Print(AudioClip c)
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            if (c == null || mute) return;
            Console.Out.WriteLine("[audio] " + c.name);
            Console.Out.Flush();
        }
    }
}
