// Replacement for the SkinnedModel sample library of XNA (no registry serves it), written from its
// callers in this game. SkinningData is what a skinned model carries in its Tag: its animation
// clips by name, the bind pose, the inverse bind pose and the parent of each bone.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class SkinningData
    {
        public SkinningData(Dictionary<string, AnimationClip> animationClips, List<Matrix> bindPose, List<Matrix> inverseBindPose, List<int> skeletonHierarchy)
        {
            AnimationClips = animationClips;
            BindPose = bindPose;
            InverseBindPose = inverseBindPose;
            SkeletonHierarchy = skeletonHierarchy;
        }

        public Dictionary<string, AnimationClip> AnimationClips { get; private set; }
        public List<Matrix> BindPose { get; private set; }
        public List<Matrix> InverseBindPose { get; private set; }
        /// <summary>
        /// The parent index of each bone, -1 for the root; a parent comes before its children.
        /// </summary>
        public List<int> SkeletonHierarchy { get; private set; }
    }
}
