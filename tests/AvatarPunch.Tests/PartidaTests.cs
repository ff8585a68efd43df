/*
 * Plays matches through the game to check sparring against the clown, the two-minute countdown to
 * time out, pause with resume and quit, and how the final score reaches the saved file and the
 * ranking pages. cTimer is checked on its own with fixed frame lengths before any game starts.
 * Partida's EnElJuego changes the match clock on the game thread, between two updates, to skip
 * most of a match. Quitting from the pause leads to the menu in sparring and to the results in a
 * timed match.
 */
using System.IO;
using Xunit;
using static AvatarPunch.AvatarPunch;

namespace AvatarPunch.Tests
{
    [Collection("Juego")]
    public class PartidaTests
    {
        [Fact]
        public void EnSparringLaCabezaDelPayasoReaccionaSinPerderVidaYSalirVuelveDirectoAlMenu()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                partida.Empezar(pad, cTipoPartida.FreeStyle);
                // In sparring, the second player's avatar is the dummy, and its private payaso
                // Entity holds the clown's current animation name.
                cAvatar payasoDeSparring = partida.Base.AvatarSegundoJugador;
                Entity payaso = partida.Leer<Entity>("payaso", payasoDeSparring);
                partida.Esperar(() => partida.Base.AvatarPrimerJugador.EnGuardia, 20, "the guard");
                // The sparring help is fully shown once the player is in guard.
                Assert.Equal(1f, partida.Leer<cObject2D>("fondoAyudaSparring").Fading);

                // Scheme D: Y throws the right upper diagonal, which knocks the head back.
                partida.PulsarHasta(pad, Partida.Boton.Y, () => partida.Leer<string>("animacionActual", payaso) == "cabezaAtras", "the clown head to react", 30);
                // The dummy keeps all 100 life even though a weak punch is counted.
                Assert.Equal(100, payasoDeSparring.VidaRestante);
                Assert.True(partida.Base.AvatarPrimerJugador.Registro_NumGolpesDebilesRealizados > 0);

                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Base.EstadosJuego == cEstadosJuego.pausado, "the pause");
                // X from the pause in sparring goes straight back to the menu, with no results
                // screen.
                partida.PulsarHasta(pad, Partida.Boton.X, () => partida.Base.EstadosJuego != cEstadosJuego.pausado, "quitting");
                Assert.Equal(cEstadosJuego.menu, partida.Base.EstadosJuego);
            }
        }

        [Fact]
        public void DosMinutosCuentaAtrasAvisaAlFinalYAlLlegarACeroDejaSinGolpesYMuestraElResumen()
        {
            // The clock keeps real time over 60 Hz frames and over a frame of more than a second.
            cTimer medida = new cTimer();
            medida.ActualTime = 1;
            // Thirty updates of 166667 ticks each are 30 × 0.0166667 s ≈ 0.5 s, taking the clock
            // from 1 to 0.5.
            for (int i = 0; i < 30; i++)
                medida.Update(new Microsoft.Xna.Framework.GameTime(System.TimeSpan.Zero, System.TimeSpan.FromTicks(166667)));
            Assert.Equal(0.5f, medida.ActualTime, 3);
            // A single 1.5 s frame counts in full and takes the clock from 2 to 0.5.
            medida.ActualTime = 2;
            medida.Update(new Microsoft.Xna.Framework.GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(1.5)));
            Assert.Equal(0.5f, medida.ActualTime, 3);

            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                partida.Empezar(pad, cTipoPartida.TenMinutes);
                cTimer reloj = partida.Leer<cTimer>("temporizadorPartida");
                // The clock starts at no more than 120 and is still above 100 after the match's
                // first frames.
                partida.Esperar(() => reloj.ActualTime < 120, 20, "the clock to run");
                Assert.InRange(reloj.ActualTime, 100, 120);

                // The test skips the middle of the match on the game's own clock.
                partida.EnElJuego(() => reloj.ActualTime = 12);
                // From 12 s the clock passes under 10, and the running-out warning sound must be
                // playing by then.
                partida.Esperar(() => reloj.ActualTime < 10 && partida.Base.SonidoTiempoAcabandose.IsPlaying, 30, "the warning sound");
                partida.Esperar(() => reloj.GetZero(), 30, "the time out");
                // The game time at zero is kept, to measure how long the results take to appear.
                System.TimeSpan cero = partida.Base.GameTime.TotalGameTime;
                partida.Esperar(() => partida.Base.FondoTimeOut.Fading > 0, 10, "the time-out banner");
                // Both fighters' no-punch timers are running after time out, while the state is
                // still jugando.
                Assert.False(partida.Leer<cTimer>("TemporizadorSinPoderGolpear", partida.Base.AvatarPrimerJugador).GetZero());
                Assert.False(partida.Leer<cTimer>("TemporizadorSinPoderGolpear", partida.Base.AvatarSegundoJugador).GetZero());
                Assert.Equal(cEstadosJuego.jugando, partida.Base.EstadosJuego);

                partida.Esperar(() => partida.Base.EstadosJuego == cEstadosJuego.resumen, 30, "the results");
                // The results must come between 3.5 and 5.5 game seconds after zero, which allows
                // for frames of about half a second.
                Assert.InRange((partida.Base.GameTime.TotalGameTime - cero).TotalSeconds, 3.5, 5.5);
                Assert.False(partida.Base.SonidoTiempoAcabandose.IsPlaying);
            }
        }

        [Fact]
        public void StartPausaAReanudaYXSaleAlResumen()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                partida.Empezar(pad, cTipoPartida.TenMinutes);
                cTimer reloj = partida.Leer<cTimer>("temporizadorPartida");

                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Base.EstadosJuego == cEstadosJuego.pausado, "the pause");
                partida.Esperar(() => partida.Leer<cObject2D>("fondoPause").Fading >= 1, 10, "the pause screen");
                float enPausa = reloj.ActualTime;
                partida.EsperarFrames(3);
                // Three updates in pause leave the clock exactly where it stopped.
                Assert.Equal(enPausa, reloj.ActualTime);

                partida.PulsarHasta(pad, Partida.Boton.A, () => partida.Base.EstadosJuego == cEstadosJuego.jugando, "A to resume");
                // After A, the clock runs down again below the paused value.
                partida.Esperar(() => reloj.ActualTime < enPausa, 10, "the clock to run again");

                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Base.EstadosJuego == cEstadosJuego.pausado, "the pause");
                partida.PulsarHasta(pad, Partida.Boton.X, () => partida.Base.EstadosJuego != cEstadosJuego.pausado, "X to quit");
                Assert.Equal(cEstadosJuego.resumen, partida.Base.EstadosJuego);
            }
        }

        [Fact]
        public void ElResumenDaLaPuntuacionQueEntraEnElRankingDeSuModoYDificultadYSeGuarda()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                // Difficulty is stepped down with LB until it reaches muyFacil.
                partida.ElegirDificultad(pad, cDificultad.muyFacil);
                partida.Empezar(pad, cTipoPartida.TenMinutes);
                cAvatar jugador = partida.Base.AvatarPrimerJugador;
                // Y is held, for up to 90 game seconds, until a weak punch is counted.
                partida.PulsarHasta(pad, Partida.Boton.Y, () => jugador.Registro_NumGolpesDebilesRealizados > 0, "a punch to land", 90);

                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Base.EstadosJuego == cEstadosJuego.pausado, "the pause");
                partida.PulsarHasta(pad, Partida.Boton.X, () => partida.Base.EstadosJuego == cEstadosJuego.resumen, "the results");
                // highScoreGlobal is indexed by mode, then by difficulty, and a landed punch gives
                // at least 5 points.
                int puntos = partida.Leer<int[,]>("highScoreGlobal")[(int)cTipoPartida.TenMinutes, (int)cDificultad.muyFacil];
                Assert.True(puntos >= 5);
                Assert.EndsWith("FINAL SCORE: " + puntos + " POINTS", jugador.GetStringResumen());
                // The summary on screen must be the same text the player's summary gives.
                partida.Esperar(() => partida.Leer<cTextWriter>("manejadorDeTextoResumen").Texto == jugador.GetStringResumen(), 10, "the summary on screen");
                using (BinaryReader lector = new BinaryReader(File.OpenRead(Path.Combine(partida.CarpetaSaves, "APContainer_9000", "AP_9000"))))
                {
                    // The save stores one Int32 per cell, with five difficulties per mode, in
                    // mode-major order. For example, mode 2 with difficulty 1 would sit at byte 4
                    // × (2 × 5 + 1) = 44.
                    lector.BaseStream.Position = 4 * ((int)cTipoPartida.TenMinutes * 5 + (int)cDificultad.muyFacil);
                    Assert.Equal(puntos, lector.ReadInt32());
                }

                partida.PulsarHasta(pad, Partida.Boton.A, () => partida.Base.EstadosJuego == cEstadosJuego.menu, "A back to the menu");
                // B on the menu opens the ranking at its first page, King of the Ring.
                partida.PulsarHasta(pad, Partida.Boton.B, () => partida.Leer<cObject2D>("fondoRanking").Fading > 0, "the ranking");
                Assert.StartsWith("KING OF THE RING", partida.Leer<cTextWriter>("manejadorDeTextoHighscores").Texto);
                // D-pad right moves to page 2, Two Minutes, where the new score shows as both
                // local and global best.
                partida.PulsarHasta(pad, Partida.Boton.DPadRight, () => partida.Leer<int>("indicePaginaEstadisticasEnBaseAModoDeJuego") == 2, "the next page");
                partida.Esperar(() => partida.Leer<cTextWriter>("manejadorDeTextoHighscores").Texto.StartsWith("TWO MINUTES"), 10, "the Two Minutes page");
                Assert.Contains("Very Easy =  LOCAL: " + puntos + " and GLOBAL: " + puntos, partida.Leer<cTextWriter>("manejadorDeTextoHighscores").Texto);
                partida.PulsarHasta(pad, Partida.Boton.DPadRight, () => partida.Leer<int>("indicePaginaEstadisticasEnBaseAModoDeJuego") == 3, "Survivor");
                // Right from page 3, Survivor, wraps back to page 1.
                partida.PulsarHasta(pad, Partida.Boton.DPadRight, () => partida.Leer<int>("indicePaginaEstadisticasEnBaseAModoDeJuego") == 1, "the pages to wrap");
            }
        }
    }
}
