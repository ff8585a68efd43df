/*
 * Checks how a spline advances by progress rather than by distance: each stretch between
 * neighbouring points takes 1000 units whatever its length. Update wraps around past the end,
 * while UpdateUntilEnd stops at the end and sets EndState. Camino builds flat paths from x values.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarPunch.Tests
{
    public class SplineTests
    {
        private static cSpline Camino(params float[] xs)
        {
            cSpline spline = new cSpline(null);
            for (int i = 0; i < xs.Length; i++)
                spline.AddPoint2D(new Vector2(xs[i], 0), i == xs.Length - 1);
            return spline;
        }

        [Fact]
        public void UpdateDaLaVueltaAlFinalYUpdateUntilEndSeQuedaEnElConEndState()
        {
            cSpline vuelta = Camino(0, 10, 0);
            // 1000 units land exactly on the middle point, at x 10.
            vuelta.Update(1000);
            Assert.Equal(10, vuelta.GetActualPoint2D().X, 3);
            // 2500 units in total on a 2000-unit path wrap around to 500, and EndState stays
            // false.
            vuelta.Update(1500);
            Assert.Equal(500, vuelta.ActualLength);
            Assert.False(vuelta.EndState);

            cSpline hastaElFinal = Camino(0, 10, 0);
            hastaElFinal.UpdateUntilEnd(1500);
            Assert.False(hastaElFinal.EndState);
            // 2500 units overshoot the end, so progress is clamped to TotalLength, EndState is set
            // and the position is back at x 0.
            hastaElFinal.UpdateUntilEnd(1000);
            Assert.True(hastaElFinal.EndState);
            Assert.Equal(hastaElFinal.TotalLength, hastaElFinal.ActualLength);
            Assert.Equal(0, hastaElFinal.GetActualPoint2D().X, 3);

            // Restart clears both EndState and the progress.
            hastaElFinal.Restart();
            Assert.False(hastaElFinal.EndState);
            Assert.Equal(0, hastaElFinal.ActualLength);
        }

        [Fact]
        public void ElProgresoNoDependeDeLaDistanciaYPasaPorCadaPunto()
        {
            // Two identical points still take 1000 units of progress, as the intro's camera does.
            cSpline quieto = Camino(3, 3);
            Assert.Equal(1000, quieto.TotalLength);
            quieto.UpdateUntilEnd(760);
            Assert.Equal(0.76f, quieto.ActualLength / quieto.TotalLength, 3);
            Assert.Equal(3, quieto.GetActualPoint2D().X, 3);

            // The path has four stretches. 1000 units land on 100, 500 more leave the position
            // between the first two points, and 1500 more, 3000 in total, land on -100.
            cSpline camino = Camino(0, 100, 0, -100, 0);
            camino.Update(1000);
            Assert.Equal(100, camino.GetActualPoint2D().X, 3);
            camino.Update(500);
            float medio = camino.GetActualPoint2D().X;
            Assert.InRange(medio, 1, 99);
            camino.Update(1500);
            Assert.Equal(-100, camino.GetActualPoint2D().X, 3);
        }
    }
}
