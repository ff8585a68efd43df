/*
 * End-to-end start-up tests driven through a Partida, which presses or holds buttons on virtual
 * pads and waits on the game's global state. They check when the intro video can be skipped, which
 * pad becomes player one, what happens to saves when nobody is signed in, and how the animated
 * intro hands over to the menu.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace AvatarPunch.Tests
{
    [Collection("Juego")]
    public class ArranqueTests
    {
        [Fact]
        public void ElVideoSeSaltaPasados2SegundosYElPadQuePulsaStartEsElJugadorUno()
        {
            using (Partida partida = new Partida())
            {
                int pad1 = partida.ConectarPad();
                int pad2 = partida.ConectarPad();
                partida.Esperar(() => partida.EstadoGlobal == "video", 30, "the intro video");
                // The game clock at the moment the video state is seen is the base for timing how
                // long the held B takes to skip it.
                TimeSpan inicioVideo = partida.Base.GameTime.TotalGameTime;
                partida.Mantener(pad1, Partida.Boton.B, true);
                partida.Esperar(() => partida.EstadoGlobal != "video", 30, "the video to be skipped");
                TimeSpan duracion = partida.Base.GameTime.TotalGameTime - inicioVideo;
                partida.Mantener(pad1, Partida.Boton.B, false);
                Assert.Equal("pidiendoPressStart", partida.EstadoGlobal);
                // Skipped after the 2 s guard, well before the 5 s video ends by itself.
                Assert.InRange(duracion.TotalSeconds, 1.9, 4);

                // Start comes from the second pad, not the first, and PlayerIndexPrimerJugador
                // becomes Two: player one is the pad that pressed Start.
                partida.PulsarHasta(pad2, Partida.Boton.Start, () => partida.Base.StartApretado, "Start on the second pad", 30);
                Assert.Equal(PlayerIndex.Two, partida.Base.PlayerIndexPrimerJugador);
                // Nobody is signed in on the second pad: the game plays on with saves off.
                partida.Esperar(() => partida.EstadoGlobal == "introduccionManual", 20, "the intro");
                Assert.True(partida.Base.NoSaves);
                Assert.False(Directory.Exists(partida.CarpetaSaves));
            }
        }

        [Fact]
        public void LaIntroduccionPasaDeLaGuardiaAlPunetazoYAlDesvanecimientoYDaPasoAlMenu()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.PulsarHasta(pad, Partida.Boton.A, () => partida.EstadoGlobal == "introduccionManual", "the intro", 40);
                cAvatarIntrodduccionManual intro = partida.Base.AvatarIntroduccionManual;
                List<string> estados = new List<string>();
                // Each poll reads the intro's state by name and keeps it only when it differs from
                // the last one kept, so the list ends as the run of distinct states seen until the
                // global state reaches refrescando.
                partida.Esperar(() =>
                {
                    string estado = partida.Leer<object>("estadosIntroduccionManual", intro).ToString();
                    if (estados.Count == 0 || estados[estados.Count - 1] != estado)
                        estados.Add(estado);
                    return partida.EstadoGlobal == "refrescando";
                }, 60, "the menu");
                Assert.Equal(new[] { "guardia", "punetazoIda", "acabando" }, estados);
                Assert.True(intro.Acabado);
                // A ratio of 1 between ActualLength and TotalLength means the camera spline was
                // run to its end.
                Assert.Equal(1f, partida.Leer<cSpline>("splineCamera", intro).ActualLength / partida.Leer<cSpline>("splineCamera", intro).TotalLength);
                partida.Esperar(() => partida.Leer<cObject2D>("fondoMenu").Fading >= 1, 10, "the menu to show");
                Assert.Equal(AvatarPunch.cEstadosJuego.menu, partida.Base.EstadosJuego);
            }
        }
    }
}
