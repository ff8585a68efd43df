/*
 * Checks the fight rules of a running game through one shared Two Players match that is left
 * waiting for the second player. Each test runs its body through Partida.EnElJuego and first
 * resets both fighters with Preparar. It then reads, writes and calls private members by name
 * through Leer, Escribir and Llamar, and asserts on health, super hit power, falls, rounds,
 * particles and AI odds. xUnit builds the fixture once for the whole class, so fighter state
 * carries over from one test to the next. That is why every test resets the fighters before it
 * asserts anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;
using static AvatarPunch.AvatarPunch;

namespace AvatarPunch.Tests
{
    /// <summary>
    /// A Two Players match that nobody has joined yet: the fighters stand still while the waiting
    /// banner shows, so the tests set their states and run the game's rules on its thread.
    /// </summary>
    public sealed class CombateQuieto : IDisposable
    {
        public readonly Partida Partida;

        public CombateQuieto()
        {
            // Trial mode is switched off before the game is built, so the match starts with it
            // already disabled.
            Guide.SimulateTrialMode = false;
            Partida = new Partida();
            // The same pad index is used to connect, reach the menu and start the match.
            int pad = Partida.ConectarPad();
            Partida.LlegarAlMenu(pad);
            Partida.Empezar(pad, cTipoPartida.TwoPlayers);
            // The constructor blocks until EsperandoAPlayerDos is true, so no test can see the
            // match before the fighters are idle.
            Partida.Esperar(() => Partida.Base.EsperandoAPlayerDos, 10, "the waiting banner");
        }

        public void Dispose()
        {
            Partida.Dispose();
        }
    }

    /// <summary>
    /// Tests in the Juego collection never run in parallel with each other, which matters because
    /// they all drive the same game.
    /// </summary>
    [Collection("Juego")]
    public class ReglasTests : IClassFixture<CombateQuieto>
    {
        private readonly Partida partida;
        private readonly cAvatar atacante;
        private readonly cAvatar rival;

        public ReglasTests(CombateQuieto combate)
        {
            partida = combate.Partida;
            // The first player's fighter always deals the blows and the second always takes them,
            // so the tests call the rival's methods with the attacker's move.
            atacante = partida.Base.AvatarPrimerJugador;
            rival = partida.Base.AvatarSegundoJugador;
        }

        /// <summary>
        /// Returns one fighter to a known state: a full reset, then the given state written into
        /// the private field, no falls, a zeroed no-hit timer and no forced follow-up hit. It also
        /// cancels any super hit, so triple damage from an earlier test cannot leak into this one.
        /// </summary>
        private void Preparar(cAvatar avatar, cAvatar.cEstados estado)
        {
            // The reset has to come first, or it could overwrite the fields written after it.
            avatar.ReseteoTotalPorEstarEnMenu();
            partida.Escribir("estado", estado, avatar);
            partida.Escribir("numVecesCaido", 0, avatar);
            // A zero timer means the fighter is not stunned, and the miss test reads this timer
            // with GetZero afterwards.
            partida.Leer<cTimer>("TemporizadorSinPoderGolpear", avatar).ActualTime = 0;
            avatar.ForzarNuevoGolpeSiSePuede = false;
            partida.Base.CancelarCualquierTipoDeSuperHostia();
        }

        private int Poder(cAvatar avatar)
        {
            return partida.Leer<int>("poderSuperHostia", avatar);
        }

        /// <summary>
        /// Each row gives the defending state, the incoming move, the health lost from 100, and
        /// whether the blow is a miss that stuns the attacker. For example, guard against a right
        /// hook costs 15, but a left dodge on its way back against the same hook costs nothing and
        /// stuns the attacker.
        /// </summary>
        [Theory]
        [InlineData(cAvatar.cEstados.guardia, cAvatar.cEstados.diagonalIzquierdaArribaVuelta, 5, false)]
        [InlineData(cAvatar.cEstados.bloqueoArribaBucle, cAvatar.cEstados.diagonalIzquierdaArribaVuelta, 0, true)]
        [InlineData(cAvatar.cEstados.bloqueoAbajoBucle, cAvatar.cEstados.diagonalDerechaArribaVuelta, 5, false)]
        [InlineData(cAvatar.cEstados.bloqueoAbajoBucle, cAvatar.cEstados.diagonalIzquierdaAbajoVuelta, 0, true)]
        [InlineData(cAvatar.cEstados.esquivaDerechaIda, cAvatar.cEstados.punetazoRapidoVuelta, 0, true)]
        [InlineData(cAvatar.cEstados.guardia, cAvatar.cEstados.ganchoDerechaVuelta, 15, false)]
        [InlineData(cAvatar.cEstados.bloqueoAbajoBucle, cAvatar.cEstados.ganchoDerechaVuelta, 2, false)]
        [InlineData(cAvatar.cEstados.esquivaIzquierdaVuelta, cAvatar.cEstados.ganchoDerechaVuelta, 0, true)]
        [InlineData(cAvatar.cEstados.bloqueoArribaBucle, cAvatar.cEstados.circularDerechaVuelta, 1, false)]
        [InlineData(cAvatar.cEstados.guardia, cAvatar.cEstados.contraataqueIzquierdaVuelta, 10, false)]
        public void LosBloqueosYLasEsquivasParanLosGolpesYElFalloAturdeAlQueGolpea(cAvatar.cEstados defensa, cAvatar.cEstados golpe, int dano, bool fallo)
        {
            partida.EnElJuego(() =>
            {
                // The attacker is put into the move's own state, because a miss acts on the
                // attacker's timer and flag rather than on the rival.
                Preparar(atacante, golpe);
                Preparar(rival, defensa);
                partida.Llamar(rival, "ComprobarHostiazoEnContrario", golpe);
                Assert.Equal(100 - dano, rival.VidaRestante);
                Assert.Equal(fallo, !partida.Leer<cTimer>("TemporizadorSinPoderGolpear", atacante).GetZero());
                // A miss both starts the attacker's no-hit timer and raises its forced-hit flag,
                // and a hit that lands does neither.
                Assert.Equal(fallo, atacante.ForzarNuevoGolpeSiSePuede);
            });
        }

        [Fact]
        public void CadaGolpeQueEntraLlenaElPoderSegunSuFuerzaYLaSuperHostiaTriplicaElDano()
        {
            partida.EnElJuego(() =>
            {
                Preparar(atacante, cAvatar.cEstados.guardia);
                Preparar(rival, cAvatar.cEstados.guardia);
                // A weak 5 gives 2 power, a medium 10 adds 4 to make 6, and a strong 15 adds 6 to
                // make 12. Each hit also counts once in the attacker's tally for its strength.
                partida.Llamar(rival, "DecrementarVida", 5);
                Assert.Equal(2, Poder(atacante));
                Assert.Equal(1, atacante.Registro_NumGolpesDebilesRealizados);
                partida.Llamar(rival, "DecrementarVida", 10);
                Assert.Equal(6, Poder(atacante));
                Assert.Equal(1, atacante.Registro_NumGolpesMediosRealizados);
                partida.Llamar(rival, "DecrementarVida", 15);
                Assert.Equal(12, Poder(atacante));
                Assert.Equal(70, rival.VidaRestante);
                Assert.False(atacante.PoderSuperHostiaActivable);
                // Adding 200 is capped at 100, and only at that level does the super hit become
                // available.
                atacante.IncrementarPoderSuperHostia(200);
                Assert.Equal(100, Poder(atacante));
                Assert.True(atacante.PoderSuperHostiaActivable);

                // A nonzero timer puts the first player into a super hit, which triples damage: a
                // 10 takes health from 70 to 40, and the medium-hit tally stays at 1.
                partida.Base.TemporizadorEnSuperHostiaPrimerJugador.ActualTime = 4;
                partida.Llamar(rival, "DecrementarVida", 10);
                Assert.Equal(40, rival.VidaRestante);
                Assert.Equal(1, atacante.Registro_NumGolpesMediosRealizados);
                // Tripled, 15 becomes 45, which is more than the 40 left, so health stops at 0 and
                // does not go negative.
                partida.Llamar(rival, "DecrementarVida", 15);
                Assert.Equal(0, rival.VidaRestante);
            });
        }

        [Fact]
        public void CadaCaidaCuestaMasLevantarseYDejaMenosVidaYElRematePideUnaCaidaPrevia()
        {
            partida.EnElJuego(() =>
            {
                Preparar(atacante, cAvatar.cEstados.guardia);
                Preparar(rival, cAvatar.cEstados.guardia);
                partida.Llamar(rival, "DecrementarVida", 15);
                // Health is set to 10 with no falls counted, so the hook meets low health before
                // any first fall.
                partida.Escribir("vidaActual", 10, rival);
                // No fall yet: the hook does its 15 and no more.
                partida.Llamar(rival, "ComprobarHostiazoEnContrario", cAvatar.cEstados.ganchoDerechaVuelta);
                Assert.Equal(0, atacante.Registro_NumFatalitiesRealizados);
                Assert.Equal(0, rival.VidaRestante);

                // Two falls in a row. After the first, the get-up speed is 4 and health on rising
                // is 50; after the second, the speed is 3 and health is 30.
                for (int caida = 1; caida <= 2; caida++)
                {
                    partida.Escribir("estado", cAvatar.cEstados.guardia, rival);
                    partida.Escribir("vidaActual", 0, rival);
                    Assert.True((bool)partida.Llamar(rival, "ComprobacionDebeCaerPorFaltaDeVida"));
                    Assert.Equal(cAvatar.cEstados.caerse, rival.GetEstado());
                    Assert.Equal(caida, partida.Leer<int>("numVecesCaido", rival));
                    Assert.Equal(5f - caida, partida.Leer<float>("velocidadParaSalirDeCaida", rival));
                    // Checking again during the same fall returns false, so a fighter who is
                    // already falling does not add another fall.
                    Assert.False((bool)partida.Llamar(rival, "ComprobacionDebeCaerPorFaltaDeVida"));

                    rival.IrAEstadoYPunto(cAvatar.cEstados.levantarse);
                    // The health given back on rising is checked only after both the animation
                    // manager's Update and the fighter's UpdateAnimations have run.
                    partida.Llamar(partida.Leer<cManejadorAnimacionesAvatar>("manejadorAnimaciones", rival), "Update");
                    partida.Llamar(rival, "UpdateAnimations");
                    Assert.Equal(70 - 20 * caida, rival.VidaRestante);
                }

                // Fallen before and low on health: the hook finishes the fight.
                partida.Escribir("estado", cAvatar.cEstados.guardia, rival);
                // With two earlier falls and 15 health, the hook ends in muerteSegura, and the
                // attacker is credited with one fatality and one perfect.
                partida.Escribir("vidaActual", 15, rival);
                partida.Llamar(rival, "ComprobarHostiazoEnContrario", cAvatar.cEstados.ganchoDerechaVuelta);
                Assert.Equal(cAvatar.cEstados.muerteSegura, rival.GetEstado());
                Assert.Equal(1, atacante.Registro_NumFatalitiesRealizados);
                Assert.Equal(1, atacante.Registro_PerfectsConseguidos);
            });
        }

        [Fact]
        public void ElGanadorCuentaLaRondaYPasaALaSiguiente()
        {
            partida.EnElJuego(() =>
            {
                Preparar(atacante, cAvatar.cEstados.victoriaBucle);
                Preparar(rival, cAvatar.cEstados.muerto);
                int ronda = partida.Base.IndiceRondaActual;
                // The next-round timer is zeroed so that a single UpdateAnimations moves on to the
                // next round instead of waiting.
                partida.Leer<cTimer>("temporizadorParaSiguienteRonda", atacante).ActualTime = 0;
                partida.Llamar(atacante, "UpdateAnimations");
                Assert.Equal(ronda + 1, partida.Base.IndiceRondaActual);
                Assert.Equal(1, partida.Leer<int>("numRondasGanadas", atacante));
                Assert.Equal(cAvatar.cEstados.haciaCambioDeRonda, atacante.GetEstado());
            });
        }

        [Fact]
        public void LasParticulasSalenDeSuReservaEnvejecenYVuelvenAElla()
        {
            partida.EnElJuego(() =>
            {
                // The hit sprite: one particle per emission from a pool of nine, a quarter of a second each.
                cOstiaFuerte golpe = partida.Base.OstiaFuerte;
                // The free queue and the particles array are private, so they are read by name.
                System.Collections.Generic.Queue<Particle> libres = partida.Leer<System.Collections.Generic.Queue<Particle>>("freeParticles", golpe);
                Assert.Equal(9, libres.Count);
                golpe.AddParticle(Vector3.One, Vector3.Zero);
                Assert.Equal(8, libres.Count);
                Particle particula = partida.Leer<Particle[]>("particles", golpe).Single(p => p.Active);
                Assert.Equal(0.25f, particula.Lifetime);
                // After one Update the particle is inactive and back in the queue, which holds 9
                // again.
                golpe.Update();
                Assert.False(particula.Active);
                Assert.Equal(9, libres.Count);
                // Twelve emissions against nine slots leave the queue empty, and the extra calls
                // do not throw.
                for (int i = 0; i < 12; i++)
                    golpe.AddParticle(Vector3.One, Vector3.Zero);
                Assert.Empty(libres);

                // The celebration: at most MaxParticles alive, each gone after its Duration.
                ParticleSystem3D fiesta = partida.Base.ParticulaCelebracion;
                System.Collections.IList vivas = partida.Leer<System.Collections.IList>("listaParticulas", fiesta);
                // A first step with 10 seconds elapsed clears any particles still alive from
                // earlier use.
                fiesta.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(10)));
                Assert.Empty(vivas);
                for (int i = 0; i < 200; i++)
                    fiesta.AddParticle(Vector3.Zero, Vector3.Zero);
                // Of 200 emissions only 130 stay alive, which is the cap.
                Assert.Equal(130, vivas.Count);
                fiesta.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1.9)));
                Assert.Equal(130, vivas.Count);
                // After 1.9 seconds all 130 are still alive, and 0.2 seconds more removes them
                // all, so their Duration falls between 1.9 and 2.1 seconds.
                fiesta.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.2)));
                Assert.Empty(vivas);
            });
        }

        [Fact]
        public void LosCuatroRivalesAtacanYEsquivanMasCuantoMasDificil()
        {
            partida.EnElJuego(() =>
            {
                // The difficulty is saved here and put back at the end, because the fixture is
                // shared by every test in the class.
                cDificultad antes = partida.Base.Dificultad;
                List<cIAGenerica> ias = partida.Leer<List<cIAGenerica>>("listaIAs", rival);
                // The list must contain four AIs of distinct types.
                Assert.Equal(4, ias.Select(ia => ia.GetType()).Distinct().Count());
                foreach (cIAGenerica ia in ias)
                {
                    // Starting both values at -1 lets the first difficulty pass its comparisons.
                    double ataquesAntes = -1;
                    int esquiveAntes = -1;
                    // GetValues returns the levels in value order, so each level is compared
                    // against the one below it.
                    foreach (cDificultad dificultad in Enum.GetValues(typeof(cDificultad)))
                    {
                        partida.Base.Dificultad = dificultad;
                        // The attack rate is estimated from 4000 draws, counting any move other
                        // than nulo, and each harder level must beat the previous rate by more
                        // than 0.05.
                        double ataques = Enumerable.Range(0, 4000).Count(i => ia.GetNuevoGolpeAleatorio() != cAvatar.cEstados.nulo) / 4000.0;
                        Assert.True(ataques > ataquesAntes + 0.05, ia.NombreIA + " attacks no more at " + dificultad);
                        Assert.True(ia.ProbabilidadEsquiveAutomatico > esquiveAntes, ia.NombreIA + " dodges less at " + dificultad);
                        ataquesAntes = ataques;
                        esquiveAntes = ia.ProbabilidadEsquiveAutomatico;
                    }
                }
                partida.Base.Dificultad = antes;
            });
        }
    }
}
