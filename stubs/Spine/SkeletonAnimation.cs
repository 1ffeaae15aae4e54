// Stand-in for the Spine runtime (Spine, Spine.Unity): SkeletonAnimation as a renderer stand-in whose animations only have a duration.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    /// <summary>An animation: a name and a length in seconds.</summary>
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; private set; }
        public float Duration { get; set; }
    }

    /// <summary>What plays on one track.</summary>
    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
    }

    /// <summary>The tracks of a skeleton; SetAnimation starts an animation on a track.</summary>
    public class AnimationState
    {
        /// <summary>Duration given to an animation name not listed in Durations.</summary>
        public static float DefaultDuration = 1f;
        /// <summary>Durations by animation name (a setting).</summary>
        public static readonly Dictionary<string, float> Durations = new Dictionary<string, float>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            float d;
            if (animationName == null || !Durations.TryGetValue(animationName, out d)) d = DefaultDuration;
            TrackEntry e = new TrackEntry { TrackIndex = trackIndex, Animation = new Animation(animationName, d), Loop = loop };
            return e;
        }
    }
}

namespace Spine.Unity
{
    /// <summary>The Spine renderer component; here it draws nothing and only keeps its AnimationState.</summary>
    public class SkeletonAnimation : MonoBehaviour
    {
        [NonSerialized]
        private Spine.AnimationState animationState;

        /// <summary>Created on first use, one per component (clones get their own).</summary>
        public Spine.AnimationState state
        {
            get
            {
                if (animationState == null) animationState = new Spine.AnimationState();
                return animationState;
            }
        }
    }
}
