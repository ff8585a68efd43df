/*
 * Plays a Ten Minutes match at the easiest difficulty and checks the scene's drawing. While the
 * player throws hooks until the crowd celebrates, every first-chance exception on the game's
 * thread is collected, so an error caught and dropped inside the drawing code still fails the
 * test. It then checks the crowd size, that a hit landed, that the render-target background holds
 * the shadow target, and that a scaled model keeps its position.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Xunit;
using static AvatarPunch.AvatarPunch;

namespace AvatarPunch.Tests
{
    [Collection("Juego")]
    public class EscenaTests
    {
        [Fact]
        public void CadaFrameDeJuegoDibujaElPublicoLasParticulasLasSombrasYElDesenfoqueSinExcepciones()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                partida.ElegirDificultad(pad, cDificultad.muyFacil);
                partida.Empezar(pad, cTipoPartida.TenMinutes);
                partida.Esperar(() => partida.Base.AvatarPrimerJugador.EnGuardia, 30, "the fight");

                // The draw code wraps some passes in empty catch blocks: watch for anything they would hide.
                List<Exception> escondidas = new List<Exception>();
                Thread hiloDelJuego = null;
                // The game's thread is taken from inside EnElJuego, so exceptions on the test
                // thread are not counted.
                partida.EnElJuego(() => hiloDelJuego = Thread.CurrentThread);
                EventHandler<FirstChanceExceptionEventArgs> vigilar = (origen, e) =>
                {
                    if (Thread.CurrentThread == hiloDelJuego)
                        lock (escondidas)
                            escondidas.Add(e.Exception);
                };
                AppDomain.CurrentDomain.FirstChanceException += vigilar;
                try
                {
                    // Scheme D: LB throws the hook, a strong punch that sets the crowd off.
                    partida.PulsarHasta(pad, Partida.Boton.LeftShoulder, () => partida.Base.ListaAmigosAvatar.Exists(amigo => partida.Leer<object>("estadoAmigo", amigo).ToString() == "celebrando"), "the crowd to celebrate a punch", 120);
                    // Three more frames are drawn under watch after the crowd starts to celebrate.
                    partida.EsperarFrames(3);
                }
                finally
                {
                    // Removed in finally, so the handler does not outlive a failed wait.
                    AppDomain.CurrentDomain.FirstChanceException -= vigilar;
                }
                Assert.Empty(escondidas);

                Assert.Equal(22, partida.Base.ListaAmigosAvatar.Count);
                Assert.True(partida.Base.AvatarPrimerJugador.VidaRestante < 100 || partida.Base.AvatarSegundoJugador.VidaRestante < 100);
                cObject2D fondo = partida.Leer<cObject2D>("fondoParaDibujarTodosLosRTT");
                // The background must hold the very same shadow render target as the game.
                Assert.Same(partida.Base.renderTarget2Shadows, partida.Leer<object>("resultShadows", fondo));

                // A scaled model is drawn where it stands.
                partida.EnElJuego(() =>
                {
                    Entity guante = new Entity(partida.Base, null, "guanteIzquierda", cTipoRender.normal, Entity.NO_TEXTURA);
                    guante.Position = new Vector3(1, 2, 3);
                    guante.Scale = 2 * Vector3.One;
                    guante.Draw(Matrix.Identity, Matrix.Identity);
                    // With scale 2, applying the translation before the scale would put the model
                    // at (2, 4, 6); the local world must keep (1, 2, 3).
                    Assert.Equal(new Vector3(1, 2, 3), guante.LocalWorld.Translation);
                });
            }
        }
    }
}
