using System;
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
                TimeSpan inicioVideo = partida.Base.GameTime.TotalGameTime;
                partida.Mantener(pad1, Partida.Boton.B, true);
                partida.Esperar(() => partida.EstadoGlobal != "video", 30, "the video to be skipped");
                TimeSpan duracion = partida.Base.GameTime.TotalGameTime - inicioVideo;
                partida.Mantener(pad1, Partida.Boton.B, false);
                Assert.Equal("pidiendoPressStart", partida.EstadoGlobal);
                // Skipped after the 2 s guard, well before the 5 s video ends by itself.
                Assert.InRange(duracion.TotalSeconds, 1.9, 4);

                partida.PulsarHasta(pad2, Partida.Boton.Start, () => partida.Base.StartApretado, "Start on the second pad", 30);
                Assert.Equal(PlayerIndex.Two, partida.Base.PlayerIndexPrimerJugador);
            }
        }
    }
}
