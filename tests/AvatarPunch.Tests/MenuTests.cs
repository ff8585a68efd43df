/*
 * Drives the main menu with a virtual pad to check three things: the mode list and the difficulty
 * both wrap around, modes locked in trial only show a banner, and choosing Exit writes the save
 * and ends the game. Each test builds its own Partida, which starts the game with a fresh saves
 * folder, plugs in a pad and waits for the menu before any input. The shared collection keeps
 * these tests from running alongside the other game tests.
 */
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static AvatarPunch.AvatarPunch;

namespace AvatarPunch.Tests
{
    [Collection("Juego")]
    public class MenuTests
    {
        [Fact]
        public void ElMenuCambiaModoYDificultadDandoLaVueltaYEnTrialSoloEmpiezanLosModosLibres()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                Assert.True(Guide.IsTrialMode);
                partida.Esperar(() => partida.Leer<object>("animacionMenu", partida.Base.AvatarMenu).ToString() != "guardia", 60, "the menu avatar's jab");

                // short.MinValue on this axis moves the menu up, so going up from the starting
                // mode wraps round to Exit at the bottom, and going down from Exit wraps to
                // FreeStyle.
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MinValue, () => partida.Base.TipoPartida == cTipoPartida.Exit, "up to wrap to Exit");
                partida.PulsarHasta(pad, Partida.Boton.DPadDown, () => partida.Base.TipoPartida == cTipoPartida.FreeStyle, "down to wrap to Sparring");

                // RB and D-pad right step the difficulty up, LB and D-pad left step it down, and
                // past either end it wraps between locura and muyFacil.
                partida.PulsarHasta(pad, Partida.Boton.RightShoulder, () => partida.Base.Dificultad == cDificultad.dificil, "RB");
                partida.PulsarHasta(pad, Partida.Boton.DPadRight, () => partida.Base.Dificultad == cDificultad.locura, "D-pad right");
                partida.PulsarHasta(pad, Partida.Boton.RightShoulder, () => partida.Base.Dificultad == cDificultad.muyFacil, "RB to wrap");
                partida.PulsarHasta(pad, Partida.Boton.LeftShoulder, () => partida.Base.Dificultad == cDificultad.locura, "LB to wrap");
                partida.PulsarHasta(pad, Partida.Boton.DPadLeft, () => partida.Base.Dificultad == cDificultad.dificil, "D-pad left");

                foreach (cTipoPartida bloqueado in new[] { cTipoPartida.KingOfTheRing, cTipoPartida.Survivor, cTipoPartida.TwoPlayers })
                {
                    // Each press waits for the mode to change before the next, so the menu moves
                    // one mode at a time until it reaches the locked one.
                    while (partida.Base.TipoPartida != bloqueado)
                    {
                        cTipoPartida antes = partida.Base.TipoPartida;
                        partida.PulsarHasta(pad, Partida.Boton.DPadDown, () => partida.Base.TipoPartida != antes, "down");
                    }
                    // The previous banner's timer must run out first, or the next A might not
                    // bring the banner up again.
                    partida.Esperar(() => partida.Leer<cTimer>("temporizadorActivarMensajeLockedInTrial").GetZero(), 10, "the last banner to go");
                    partida.PulsarHasta(pad, Partida.Boton.A, () => partida.Leer<cObject2D>("fondoLockedInDemo").Fading > 0, "the locked banner");
                    Assert.Equal(cEstadosJuego.menu, partida.Base.EstadosJuego);
                }

                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MinValue, () => partida.Base.TipoPartida == cTipoPartida.Survivor, "up");
                // From TwoPlayers, two steps up lead past Survivor to TenMinutes, which trial
                // leaves open.
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MinValue, () => partida.Base.TipoPartida == cTipoPartida.TenMinutes, "up");
                partida.PulsarHasta(pad, Partida.Boton.A, () => partida.Base.EstadosJuego == cEstadosJuego.jugando, "Two Minutes to start");
                // A two-minute match counts down from 120 s, and a few half-second frames may
                // already have run by the time this is read.
                Assert.InRange(partida.Leer<cTimer>("temporizadorPartida").ActualTime, 110, 120);
            }
        }

        [Fact]
        public void SalirDesdeElMenuGuardaYCierraLaVentana()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                // The file is deleted first, so its presence afterwards shows that Exit wrote it.
                string fichero = Path.Combine(partida.CarpetaSaves, "APContainer_9000", "AP_9000");
                File.Delete(fichero);

                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MinValue, () => partida.Base.TipoPartida == cTipoPartida.Exit, "Exit");
                // A stays held, because the window closes and no release is needed.
                partida.Mantener(pad, Partida.Boton.A, true);
                partida.Esperar(() => partida.Terminado, 20, "the window to close");
                Assert.True(File.Exists(fichero));
            }
        }
    }
}
