/*
 * Unit tests for AvatarAnimationEx with no running game: each step is fed to Update, and the tests
 * check when the animation reports its end and which matrix each bone gets for the frame it has
 * reached.
 */
using System;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarPunch.Tests
{
    public class AnimacionTests
    {
        /// <summary>
        /// Hands the step to Update as elapsed game time; the total time is left at zero.
        /// </summary>
        private static void Avanzar(AvatarAnimationEx animacion, double segundos, bool loop = false)
        {
            animacion.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(segundos)), loop);
        }

        [Fact]
        public void AcabaTrasSusFramesAlRitmoDadoSeQuedaEnElUltimoYResetVuelveAEmpezar()
        {
            // No bone data: the animation still has ten frames of timing.
            AvatarAnimationEx animacion = new AvatarAnimationEx(new AvatarAnimationEx.SFrame[71], 10);
            animacion.FramesPerSecond = 30;
            // At 30 fps, 8.5/30 s is frame 8.5 and the end is not reported yet; one more frame
            // makes 9.5 and it is, so a ten-frame animation ends inside its tenth frame and then
            // stays there.
            Avanzar(animacion, 8.5 / 30);
            Assert.False(animacion.EndState());
            Avanzar(animacion, 1.0 / 30);
            Assert.True(animacion.EndState());
            Avanzar(animacion, 5);
            Assert.True(animacion.EndState());
            Assert.Equal(Matrix.Identity, animacion.BoneTransforms[42]);

            animacion.Reset();
            Assert.False(animacion.EndState());
            animacion.FramesPerSecond = 90;
            // After Reset, 9.5/90 s at 90 fps is again frame 9.5 and ends it, so a frame rate set
            // later takes effect.
            Avanzar(animacion, 9.5 / 90);
            Assert.True(animacion.EndState());
        }

        [Fact]
        public void LosHuesosSiguenSuPistaEnElFrameActual()
        {
            AvatarAnimationEx.SFrame[] pistas = new AvatarAnimationEx.SFrame[71];
            pistas[3] = new AvatarAnimationEx.SFrame();
            pistas[3].translation = new[] { Vector3.Zero, Vector3.UnitY, 2 * Vector3.UnitY };
            pistas[3].rotation = new[] { Quaternion.Identity, Quaternion.Identity, Quaternion.CreateFromAxisAngle(Vector3.UnitZ, MathHelper.PiOver2) };
            AvatarAnimationEx animacion = new AvatarAnimationEx(pistas, 3);
            animacion.FramesPerSecond = 10;

            // 0.15 s at 10 fps is frame 1.5, yet bone 3 shows frame 1 exactly: translation UnitY,
            // with no blend towards frame 2.
            Avanzar(animacion, 0.15);
            Assert.Equal(Matrix.CreateTranslation(Vector3.UnitY), animacion.BoneTransforms[3]);
            Avanzar(animacion, 0.1);
            Assert.Equal(2 * Vector3.UnitY, animacion.BoneTransforms[3].Translation);
            // At 0.25 s, frame 2, removing the 2·UnitY translation leaves the 90° turn about Z,
            // which carries UnitX to UnitY, so Y is 1 to three places; bone 4 has no track and
            // stays identity.
            Assert.Equal(1, Vector3.Transform(Vector3.UnitX, animacion.BoneTransforms[3] * Matrix.CreateTranslation(-2 * Vector3.UnitY)).Y, 3);
            Assert.Equal(Matrix.Identity, animacion.BoneTransforms[4]);
        }
    }
}
