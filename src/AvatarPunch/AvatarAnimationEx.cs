using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarPunch
{
    /// <summary>
    /// One of the game's own avatar animations: a track per bone with a rotation and a translation
    /// per frame. It advances by the game time at FramesPerSecond; once the last frame is reached
    /// it holds that pose until Reset. A bone without a track stays at the identity.
    /// </summary>
    public class AvatarAnimationEx
    {
        public class SFrame
        {
            public Vector3[] translation;
            public Quaternion[] rotation;
        }

        private SFrame[] frames;
        private int frameCount;
        private float frameActual;
        private Matrix[] boneTransforms = new Matrix[AvatarRenderer.BoneCount];

        public float FramesPerSecond = 30;

        public AvatarAnimationEx(SFrame[] frames, int frameCount)
        {
            this.frames = frames;
            this.frameCount = frameCount;
            Reset();
        }

        public IList<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public bool EndState()
        {
            return frameActual >= frameCount - 1;
        }

        public void Reset()
        {
            frameActual = 0;
            ActualizarHuesos();
        }

        /// <summary>
        /// With loop set the clip wraps past its last frame instead of holding it.
        /// </summary>
        public void Update(GameTime gameTime, bool loop)
        {
            frameActual += FramesPerSecond * (float)gameTime.ElapsedGameTime.TotalSeconds;
            if (EndState())
                frameActual = (loop && frameCount > 1) ? frameActual % (frameCount - 1) : frameCount - 1;
            ActualizarHuesos();
        }

        private void ActualizarHuesos()
        {
            int frame = (int)frameActual;
            for (int i = 0; i < boneTransforms.Length; i++)
            {
                if (frames[i] == null)
                    boneTransforms[i] = Matrix.Identity;
                else
                    boneTransforms[i] = Matrix.CreateFromQuaternion(frames[i].rotation[frame]) * Matrix.CreateTranslation(frames[i].translation[frame]);
            }
        }
    }
}
