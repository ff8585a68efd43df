// Stand-in for the Xbox avatars of XNA's GamerServices: the console drew them itself, and that
// renderer is not rebuilt here. A description is always valid, the renderer is ready at once and
// draws nothing, and an animation preset is a fixed-length clip of identity bones.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum AvatarBone
    {
        Head = 19,
        HandLeft = 42,
        HandRight = 49,
        MaxBones = 71
    }

    public enum AvatarRendererState
    {
        Ready
    }

    public enum AvatarMouth
    {
        Neutral, Sad, Happy, Laughing, Surprised, PhoneticAi, PhoneticEe, PhoneticFv
    }

    public enum AvatarEye
    {
        Neutral, Angry, Laughing, Shocked, Happy, Sleeping, LookUp, LookLeft, LookRight
    }

    public struct AvatarExpression
    {
        public AvatarMouth Mouth { get; set; }
        public AvatarEye LeftEye { get; set; }
        public AvatarEye RightEye { get; set; }
    }

    public class AvatarDescription
    {
        public bool IsValid
        {
            get { return true; }
        }

        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription();
        }

        /// <summary>
        /// Completes at once: the callback runs before this returns.
        /// </summary>
        public static IAsyncResult BeginGetFromGamer(Gamer gamer, AsyncCallback callback, object state)
        {
            TaskCompletionSource<AvatarDescription> peticion = new TaskCompletionSource<AvatarDescription>(state);
            peticion.SetResult(new AvatarDescription());
            if (callback != null)
                callback(peticion.Task);
            return peticion.Task;
        }

        public static AvatarDescription EndGetFromGamer(IAsyncResult result)
        {
            return ((Task<AvatarDescription>)result).Result;
        }
    }

    public class AvatarRenderer : IDisposable
    {
        public const int BoneCount = 71;

        private static readonly ReadOnlyCollection<Matrix> bindPose = Array.AsReadOnly(HuesosIdentidad());
        private static readonly ReadOnlyCollection<int> parentBones = Array.AsReadOnly(PadresEnCadena());

        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public AvatarRendererState State
        {
            get { return AvatarRendererState.Ready; }
        }

        public Matrix World { get; set; }
        public Matrix View { get; set; }
        public Matrix Projection { get; set; }
        public Vector3 AmbientLightColor { get; set; }
        public Vector3 LightColor { get; set; }
        public Vector3 LightDirection { get; set; }

        public ReadOnlyCollection<Matrix> BindPose
        {
            get { return bindPose; }
        }

        /// <summary>
        /// Each bone's parent is the bone before it; the root has -1.
        /// </summary>
        public ReadOnlyCollection<int> ParentBones
        {
            get { return parentBones; }
        }

        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }

        /// <summary>
        /// Nothing is drawn, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        internal static Matrix[] HuesosIdentidad()
        {
            Matrix[] huesos = new Matrix[BoneCount];
            for (int i = 0; i < BoneCount; i++)
                huesos[i] = Matrix.Identity;
            return huesos;
        }

        private static int[] PadresEnCadena()
        {
            int[] padres = new int[BoneCount];
            for (int i = 0; i < BoneCount; i++)
                padres[i] = i - 1;
            return padres;
        }
    }

    public enum AvatarAnimationPreset
    {
        Stand0, Stand1, Stand2, Stand3, Stand4, Stand5, Stand6, Stand7,
        Clap, Wave, Celebrate, FemaleIdleLookAround, FemaleIdleShiftWeight, FemaleLaugh, FemaleShocked,
        FemaleConfused, MaleLaugh, MaleSurprised
    }

    public class AvatarAnimation
    {
        private static readonly TimeSpan duracion = TimeSpan.FromSeconds(3);
        private readonly ReadOnlyCollection<Matrix> boneTransforms = Array.AsReadOnly(AvatarRenderer.HuesosIdentidad());

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
        }

        public TimeSpan Length
        {
            get { return duracion; }
        }

        public TimeSpan CurrentPosition { get; set; }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        /// <summary>
        /// Advances the clip; past its end it wraps when loop is set, else it stays at the end.
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            CurrentPosition += elapsedAnimationTime;
            if (CurrentPosition >= duracion)
                CurrentPosition = loop ? TimeSpan.FromTicks(CurrentPosition.Ticks % duracion.Ticks) : duracion;
        }
    }
}
