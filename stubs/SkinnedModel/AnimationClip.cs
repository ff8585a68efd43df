// Replacement for the SkinnedModel sample library of XNA: a clip is a list of keyframes (bone,
// time, local transform) sorted by time, and its duration.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class AnimationClip
    {
        public AnimationClip(TimeSpan duration, List<Keyframe> keyframes)
        {
            Duration = duration;
            Keyframes = keyframes;
        }

        public TimeSpan Duration { get; private set; }
        public List<Keyframe> Keyframes { get; private set; }
    }

    public class Keyframe
    {
        public Keyframe(int bone, TimeSpan time, Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone { get; private set; }
        public TimeSpan Time { get; private set; }
        public Matrix Transform { get; private set; }
    }
}
