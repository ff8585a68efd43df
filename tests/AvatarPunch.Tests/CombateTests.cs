/*
 * End-to-end fight tests: each one starts the game through a Partida, reaches the menu, picks a
 * match type and then drives virtual pads while polling the fighters' states, health and flags.
 * En, Pelear and Perder are shared steps. Pelear wins exchanges by holding the hook and getting up
 * off the floor, and Perder leaves the player idle until it loses, then moves on to the results.
 * The tests cover King of the Ring and Survivor, the fast punch in each control scheme, and in
 * two-player mode defences, stun, knock-down, super punch, the Perfect and KO banners, and joining
 * and leaving.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static AvatarPunch.AvatarPunch;

namespace AvatarPunch.Tests
{
    [Collection("Juego")]
    public class CombateTests
    {
        /// <summary>
        /// True when the avatar's current state is any of those given; with none given it is false.
        /// </summary>
        private static bool En(cAvatar avatar, params cAvatar.cEstados[] estados)
        {
            return Array.IndexOf(estados, avatar.GetEstado()) >= 0;
        }

        /// <summary>
        /// Throws hooks (LB in scheme D) until the condition holds, getting up with A when knocked down.
        /// </summary>
        private static void Pelear(Partida partida, int pad, Func<bool> hasta, string que, double segundos)
        {
            cAvatar jugador = partida.Base.AvatarPrimerJugador;
            partida.Esperar(() =>
            {
                // On the floor or seeing birds, the hook is let go and A is worked instead.
                bool enElSuelo = En(jugador, cAvatar.cEstados.quedarseEnSuelo) || jugador.EnPajaritos;
                partida.Mantener(pad, Partida.Boton.LeftShoulder, !enElSuelo);
                // A is held only while the game's last read pad state shows it up, so it goes down
                // and up on alternate polls and the game sees new presses rather than one long
                // hold.
                partida.Mantener(pad, Partida.Boton.A, enElSuelo && !partida.Base.GamepadLastState(true).IsButtonDown(Microsoft.Xna.Framework.Input.Buttons.A));
                return hasta();
            }, segundos, que);
            // Both buttons are released on the way out, so the next step starts from an idle pad.
            partida.Mantener(pad, Partida.Boton.LeftShoulder, false);
            partida.Mantener(pad, Partida.Boton.A, false);
        }

        /// <summary>
        /// Leaves the fighter idle until the computer has knocked it out, then takes A to the results.
        /// </summary>
        private static void Perder(Partida partida, int pad)
        {
            // With the pad idle, the computer's punches have up to 300 s to win the match.
            partida.Esperar(() => partida.Base.AvatarPrimerJugador.MuertoDelTodo, 300, "the computer to win");
            // The winner must be in one of the two parts of its victory animation.
            Assert.True(En(partida.Base.AvatarSegundoJugador, cAvatar.cEstados.victoriaIda, cAvatar.cEstados.victoriaBucle));
            partida.PulsarHasta(pad, Partida.Boton.A, () => partida.Base.EstadosJuego == cEstadosJuego.resumen, "the results");
        }

        [Fact]
        public void ReyDelRingCuentaLasRondasGanadasYAcabaEnElResumenAlPerder()
        {
            using (Partida partida = new Partida())
            {
                Guide.SimulateTrialMode = false;
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                partida.ElegirDificultad(pad, cDificultad.muyFacil);
                partida.Empezar(pad, cTipoPartida.KingOfTheRing);

                // Round index 1 means the first round is over; at the easiest difficulty the fight
                // may take up to 400 s.
                Pelear(partida, pad, () => partida.Base.IndiceRondaActual == 1, "the first round won", 400);
                Assert.Equal(1, partida.Leer<int>("numRondasGanadas", partida.Base.AvatarPrimerJugador));
                Assert.True(partida.Base.AvatarPrimerJugador.Registro_NumFatalitiesRealizados >= 1);
                // The second round has begun once the opponent is back at 100 health and the
                // player stands on guard.
                partida.Esperar(() => partida.Base.AvatarSegundoJugador.VidaRestante == 100 && partida.Base.AvatarPrimerJugador.EnGuardia, 60, "the second round");

                Perder(partida, pad);
                Assert.Contains("FINAL SCORE", partida.Base.AvatarPrimerJugador.GetStringResumen());
            }
        }

        [Fact]
        public void SuperviventeAcabaEnElResumenAlPerder()
        {
            using (Partida partida = new Partida())
            {
                Guide.SimulateTrialMode = false;
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                partida.ElegirDificultad(pad, cDificultad.dificil);
                partida.Empezar(pad, cTipoPartida.Survivor);
                // Right after a Survivor start, the match timer is checked against 999999.
                Assert.Equal(999999, partida.Leer<cTimer>("temporizadorPartida").ActualTime);
                // The computer has to land a hit within 120 s before the test waits for the loss.
                partida.Esperar(() => partida.Base.AvatarPrimerJugador.VidaRestante < 100, 120, "the computer to hit");
                Perder(partida, pad);
            }
        }

        [Fact]
        public void CadaEsquemaDeControlLanzaSusGolpes()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                partida.Empezar(pad, cTipoPartida.FreeStyle);
                cAvatar jugador = partida.Base.AvatarPrimerJugador;
                partida.Esperar(() => jugador.EnGuardia, 20, "the guard");
                // The fast punch: the right stick up in A, the left stick up in B and C, RB in D.
                var esquemas = new (cAvatar.cEsquemaControl, Action<bool>)[]
                {
                    (cAvatar.cEsquemaControl.A, p => partida.MoverEje(pad, Partida.Eje.DerechoY, p ? short.MinValue : (short)0)),
                    (cAvatar.cEsquemaControl.B, p => partida.MoverEje(pad, Partida.Eje.IzquierdoY, p ? short.MinValue : (short)0)),
                    (cAvatar.cEsquemaControl.C, p => partida.MoverEje(pad, Partida.Eje.IzquierdoY, p ? short.MinValue : (short)0)),
                    (cAvatar.cEsquemaControl.D, p => partida.Mantener(pad, Partida.Boton.RightShoulder, p))
                };
                // Each scheme is set, its fast-punch input is held until the punch shows, then
                // released, and the guard is awaited, so the next scheme starts from neutral input
                // and a standing fighter.
                foreach (var (esquema, pulsar) in esquemas)
                {
                    // The scheme is changed from inside the game through EnElJuego, not from the
                    // test thread.
                    partida.EnElJuego(() => jugador.EsquemaControl = esquema);
                    pulsar(true);
                    partida.Esperar(() => En(jugador, cAvatar.cEstados.punetazoRapidoIda, cAvatar.cEstados.punetazoRapidoVuelta), 20, "the fast punch in scheme " + esquema);
                    pulsar(false);
                    partida.Esperar(() => jugador.EnGuardia, 20, "the guard after scheme " + esquema);
                }
            }
        }

        [Fact]
        public void EnDosJugadoresBloqueosEsquivasPajaritosCaidaSuperHostiaYPerfect()
        {
            using (Partida partida = new Partida())
            {
                Guide.SimulateTrialMode = false;
                int pad1 = partida.ConectarPad();
                int pad2 = partida.ConectarPad();
                partida.LlegarAlMenu(pad1);
                partida.Empezar(pad1, cTipoPartida.TwoPlayers);
                partida.PulsarHasta(pad2, Partida.Boton.Start, () => partida.Base.PlayerIndexSegundoJugador == PlayerIndex.Two, "player two to join");
                cAvatar uno = partida.Base.AvatarPrimerJugador;
                cAvatar dos = partida.Base.AvatarSegundoJugador;
                partida.Esperar(() => uno.EnGuardia && dos.EnGuardia, 30, "both on guard");

                // Facing each other, player two's left stick turns: right is the high block, down the dodge.
                foreach (var (eje, valor, golpe) in new[] { (Partida.Eje.IzquierdoX, short.MaxValue, Partida.Boton.Y), (Partida.Eje.IzquierdoY, short.MaxValue, Partida.Boton.LeftShoulder) })
                {
                    // With the defence held, pad one punches (Y against the high block, LB against
                    // the dodge) until its own shock timer runs, which shows the blow was stopped;
                    // player two's health must stay at 100.
                    partida.MoverEje(pad2, eje, valor);
                    partida.Esperar(() => En(dos, cAvatar.cEstados.bloqueoArribaBucle, cAvatar.cEstados.esquivaIzquierdaIda, cAvatar.cEstados.esquivaIzquierdaVuelta), 20, "player two's defence");
                    partida.PulsarHasta(pad1, golpe, () => !partida.Leer<cTimer>("TemporizadorEnShock", uno).GetZero(), "the punch to miss and stun");
                    Assert.Equal(100, dos.VidaRestante);
                    // The stick is let go, and both fighters must be on guard again before the
                    // next defence or phase.
                    partida.MoverEje(pad2, eje, 0);
                    partida.Esperar(() => uno.EnGuardia && dos.EnGuardia, 30, "both on guard");
                }

                // Holding the hook until player two sees birds also charges player one's
                // super-punch bar above zero.
                partida.Mantener(pad1, Partida.Boton.LeftShoulder, true);
                partida.Esperar(() => dos.EnPajaritos, 60, "the birds");
                Assert.True(partida.Leer<int>("poderSuperHostia", uno) > 0);
                partida.Mantener(pad1, Partida.Boton.LeftShoulder, false);
                partida.PulsarHasta(pad2, Partida.Boton.A, () => !dos.EnPajaritos, "mashing A out of the birds");

                // The second series of hooks knocks player two down; player one is let go and back
                // on guard before pad two mashes A to get up.
                partida.Mantener(pad1, Partida.Boton.LeftShoulder, true);
                partida.Esperar(() => dos.GetEstado() == cAvatar.cEstados.quedarseEnSuelo, 60, "the knock-down");
                partida.Mantener(pad1, Partida.Boton.LeftShoulder, false);
                partida.Esperar(() => uno.EnGuardia, 20, "player one on guard");
                partida.PulsarHasta(pad2, Partida.Boton.A, () => dos.GetEstado() != cAvatar.cEstados.quedarseEnSuelo, "mashing A up");
                // Getting up leaves player two at 50 health.
                partida.Esperar(() => dos.VidaRestante == 50, 20, "player two up with 50");

                // The bar is filled by the game's own call, to spare the test some thirty punches.
                partida.EnElJuego(() => uno.IncrementarPoderSuperHostia(100));
                // With the bar full, clicking the left stick switches on player one's super
                // punches.
                partida.PulsarHasta(pad1, Partida.Boton.LeftStick, () => partida.Base.SuperHostiasActivadasPrimerJugador, "the super punch");
                partida.Mantener(pad1, Partida.Boton.LeftShoulder, true);
                // The hook then starts slow motion, seen as factorTiempoBala below 1, and must
                // finish player two within 60 s.
                partida.Esperar(() => partida.Leer<float>("factorTiempoBala", partida.Base) < 1, 20, "the slow motion");
                partida.Esperar(() => dos.MuertoDelTodo, 60, "the finishing blow");
                partida.Mantener(pad1, Partida.Boton.LeftShoulder, false);
                // Perfect when the winner kept all its health (player two's A, mashed to get up, also punches), else KO.
                partida.Esperar(() => partida.Base.FondoPerfect.Fading > 0 || partida.Base.FondoKO.Fading > 0, 20, "the KO or Perfect banner");
                // Exactly one banner shows, chosen by VidaCompleta, and the Perfect count goes up
                // only in the Perfect case.
                Assert.Equal(uno.VidaCompleta, partida.Base.FondoPerfect.Fading > 0);
                Assert.Equal(!uno.VidaCompleta, partida.Base.FondoKO.Fading > 0);
                Assert.Equal(uno.VidaCompleta ? 1 : 0, uno.Registro_PerfectsConseguidos);
            }
        }

        [Fact]
        public void EnDosJugadoresElSegundoPadEntraConStartLlevaAlSegundoLuchadorYSaleConBack()
        {
            using (Partida partida = new Partida())
            {
                Guide.SimulateTrialMode = false;
                int pad1 = partida.ConectarPad();
                int pad2 = partida.ConectarPad();
                partida.LlegarAlMenu(pad1);
                partida.Empezar(pad1, cTipoPartida.TwoPlayers);
                cTextWriter texto = partida.Base.ManejadorDeTextoSegundoPlayer;
                partida.Esperar(() => texto.Texto == "Player Two, Press Start to Play!" && partida.Base.FondoEsperandoAPlayerDos.Fading > 0, 10, "the waiting banner");
                // Before a second pad joins, PlayerIndexSegundoJugador still holds One.
                Assert.Equal(PlayerIndex.One, partida.Base.PlayerIndexSegundoJugador);

                // Start on pad two sets its index to Two, switches the text to the leave hint and
                // fades the banner out.
                partida.PulsarHasta(pad2, Partida.Boton.Start, () => partida.Base.PlayerIndexSegundoJugador == PlayerIndex.Two, "player two to join");
                partida.Esperar(() => texto.Texto == "Player Two, Press Back to leave the game!" && partida.Base.FondoEsperandoAPlayerDos.Fading <= 0, 10, "the banner to go");
                cAvatar segundo = partida.Base.AvatarSegundoJugador;
                partida.Esperar(() => segundo.EnGuardia, 30, "the second fighter on guard");
                // Y on pad two throws the second fighter's punch, so pad two drives that fighter.
                partida.PulsarHasta(pad2, Partida.Boton.Y, () => En(segundo, cAvatar.cEstados.diagonalDerechaArribaIda, cAvatar.cEstados.diagonalDerechaArribaVuelta), "the second pad's punch");

                partida.EsperarFrames(4);
                // Back on pad two puts the second player's index back to One, and the waiting text
                // returns.
                partida.PulsarHasta(pad2, Partida.Boton.Back, () => partida.Base.PlayerIndexSegundoJugador == PlayerIndex.One, "player two to leave");
                partida.Esperar(() => texto.Texto == "Player Two, Press Start to Play!", 10, "the waiting text again");
            }
        }
    }
}
