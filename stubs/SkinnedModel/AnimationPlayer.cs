// Replacement for the SkinnedModel sample library of XNA: plays one clip of a SkinningData and
// gives the skin transforms that SkinnedEffect.SetBoneTransforms takes.
using System;
using Microsoft.Xna.Framework;

namespace SkinnedModel
{
    public class AnimationPlayer
    {
        private SkinningData skinningData;
        private TimeSpan tiempoActual;
        private Matrix[] boneTransforms;
        private Matrix[] worldTransforms;
        private Matrix[] skinTransforms;

        public AnimationPlayer(SkinningData skinningData)
        {
            this.skinningData = skinningData;
            int numHuesos = skinningData.BindPose.Count;
            boneTransforms = new Matrix[numHuesos];
            worldTransforms = new Matrix[numHuesos];
            skinTransforms = new Matrix[numHuesos];
            skinningData.BindPose.CopyTo(boneTransforms);
            ActualizarTransformaciones(Matrix.Identity);
        }

        public AnimationClip CurrentClip { get; private set; }

        /// <summary>
        /// True once the clip has reached its end; StartClip clears it.
        /// </summary>
        public bool EndState { get; private set; }

        public Matrix[] SkinTransforms
        {
            get { return skinTransforms; }
        }

        public void StartClip(AnimationClip clip)
        {
            CurrentClip = clip;
            tiempoActual = TimeSpan.Zero;
            EndState = false;
        }

        /// <summary>
        /// Advances the clip (or sets its time, when relativeToCurrentTime is false) and wraps
        /// past its end.
        /// </summary>
        public void Update(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            tiempoActual = relativeToCurrentTime ? tiempoActual + time : time;
            if (tiempoActual >= CurrentClip.Duration)
            {
                EndState = true;
                tiempoActual = CurrentClip.Duration > TimeSpan.Zero ? TimeSpan.FromTicks(tiempoActual.Ticks % CurrentClip.Duration.Ticks) : TimeSpan.Zero;
            }
            ActualizarTransformaciones(rootTransform);
        }

        /// <summary>
        /// Advances the clip and stops at its end.
        /// </summary>
        public void UpdateUntilEnd(TimeSpan time, bool relativeToCurrentTime, Matrix rootTransform)
        {
            tiempoActual = relativeToCurrentTime ? tiempoActual + time : time;
            if (tiempoActual >= CurrentClip.Duration)
            {
                EndState = true;
                tiempoActual = CurrentClip.Duration;
            }
            ActualizarTransformaciones(rootTransform);
        }

        /// <summary>
        /// Each bone takes the transform of its last keyframe at or before the current time (its
        /// bind pose before any), then the hierarchy and the inverse bind pose give the skin.
        /// </summary>
        private void ActualizarTransformaciones(Matrix rootTransform)
        {
            skinningData.BindPose.CopyTo(boneTransforms);
            if (CurrentClip != null)
            {
                foreach (Keyframe keyframe in CurrentClip.Keyframes)
                {
                    if (keyframe.Time > tiempoActual)
                        break;
                    boneTransforms[keyframe.Bone] = keyframe.Transform;
                }
            }
            for (int i = 0; i < boneTransforms.Length; i++)
            {
                int padre = skinningData.SkeletonHierarchy[i];
                worldTransforms[i] = boneTransforms[i] * (padre < 0 ? rootTransform : worldTransforms[padre]);
                skinTransforms[i] = skinningData.InverseBindPose[i] * worldTransforms[i];
            }
        }
    }
}
