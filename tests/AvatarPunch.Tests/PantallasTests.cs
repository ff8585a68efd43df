/*
 * Opens and closes the game's overlay screens with a virtual pad. These are the options, with
 * camera, inverted axes, FX volume and control schemes, then our games, the help shown from the
 * pause, and the trial store or guest banner. The tests also check how the music tracks follow one
 * another, that volumes reach every sound, and that the D-pad switches the camera during a match.
 * A screen counts as open once its background cObject2D's Fading reaches 1 and as closed at 0 or
 * below. Shown values are read by reflection from the game's private text writers.
 */
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static AvatarPunch.AvatarPunch;

namespace AvatarPunch.Tests
{
    [Collection("Juego")]
    public class PantallasTests
    {
        [Fact]
        public void LasOpcionesCambianCamaraEjesVolumenesYEsquemasYAyudaYNuestrosJuegosSeAbrenYCierran()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                // Read once and kept, because its Texto is checked again after the camera changes.
                cTextWriter camara = partida.Leer<cTextWriter>("textoTipoCamera");

                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Leer<cObject2D>("fondoOpciones").Fading >= 1, "the options");
                Assert.Equal("Normal", camara.Texto);
                Assert.Equal("False", partida.Leer<cTextWriter>("textoInvertirEjes").Texto);
                // The FX volume is shown as a whole percentage with the fraction cut off, so 0.756
                // would read "75".
                Assert.Equal(((int)(100 * partida.Base.SoundManager.VolumenFx)).ToString(), partida.Leer<cTextWriter>("textoVolumenFX").Texto);
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoX, short.MaxValue, () => partida.Base.CameraEspecial, "the lateral camera");
                // The text follows the camera setting in a later frame, so it is waited for rather
                // than asserted.
                partida.Esperar(() => camara.Texto == "Lateral", 10, "the camera's value");
                // Up from the first row wraps to row 5, player two's scheme. Row 4 is player one's
                // scheme.
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MinValue, () => partida.Leer<int>("indiceOpcionEnAyuda") == 5, "up to wrap to player two's scheme");
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoX, short.MinValue, () => partida.Base.AvatarSegundoJugador.EsquemaControl == cAvatar.cEsquemaControl.C, "player two's scheme");
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MinValue, () => partida.Leer<int>("indiceOpcionEnAyuda") == 4, "player one's scheme");
                // Right steps player one's scheme forward, wrapping from the last scheme back to
                // A.
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoX, short.MaxValue, () => partida.Base.AvatarPrimerJugador.EsquemaControl == cAvatar.cEsquemaControl.A, "player one's scheme to wrap");
                // One more update lets the scheme picture follow the new scheme before its texture
                // is compared.
                partida.EsperarFrames(1);
                // Assert.Same compares references: the background's private texture must be the
                // list's first texture, the one for scheme A.
                Assert.Same(partida.Leer<System.Collections.Generic.List<Texture2D>>("listaTexturasEsquemaControlPJ")[0], partida.Leer<Texture2D>("texture", partida.Leer<cObject2D>("fondoEsquemaControlPrimerJugador")));
                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Leer<cObject2D>("fondoOpciones").Fading <= 0, "the options to close");

                // Back opens our games and a second Back closes it.
                partida.PulsarHasta(pad, Partida.Boton.Back, () => partida.Leer<cObject2D>("fondoNuestrosJuegos").Fading >= 1, "our games");
                partida.PulsarHasta(pad, Partida.Boton.Back, () => partida.Leer<cObject2D>("fondoNuestrosJuegos").Fading <= 0, "our games to close");

                partida.Empezar(pad, cTipoPartida.FreeStyle);
                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Base.EstadosJuego == cEstadosJuego.pausado, "the pause");
                // Y opens help from the pause. It starts on the first help texture, and Y closes
                // it again.
                partida.PulsarHasta(pad, Partida.Boton.Y, () => partida.Leer<cObject2D>("fondoAyuda").Fading >= 1, "the help");
                Assert.Same(partida.Leer<System.Collections.Generic.List<Texture2D>>("listaTexturasAyuda")[0], partida.Leer<Texture2D>("texture", partida.Leer<cObject2D>("fondoAyuda")));
                partida.PulsarHasta(pad, Partida.Boton.Y, () => partida.Leer<cObject2D>("fondoAyuda").Fading <= 0, "the help to close");
                // Options can also be opened from the pause, and opening them leaves the game
                // paused.
                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Leer<cObject2D>("fondoOpciones").Fading >= 1, "the options from the pause");
                Assert.Equal(cEstadosJuego.pausado, partida.Base.EstadosJuego);
            }
        }

        [Fact]
        public void EnTrialXAbreLaTiendaAlJugadorConCuentaYAlInvitadoLeMuestraElAviso()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                // X is held for a few frames rather than pressed until something shows, because
                // the expected outcome is that no banner appears.
                partida.Mantener(pad, Partida.Boton.X, true);
                partida.EsperarFrames(3);
                // The signed-in player goes to the marketplace, so the guest banner stays away.
                Assert.True(partida.Leer<cTimer>("temporizadorEresUnGuest").GetZero());
                Assert.Equal(0f, partida.Leer<cObject2D>("fondoEresUnGuest").Fading);
                partida.Mantener(pad, Partida.Boton.X, false);
                // Visiting the store leaves the game in trial mode.
                Assert.True(Guide.IsTrialMode);
            }
            using (Partida partida = new Partida())
            {
                partida.ConectarPad();
                // The second pad is PlayerIndex.Two, which the test treats as the guest, and it
                // alone is used to reach the menu.
                int invitado = partida.ConectarPad();
                partida.LlegarAlMenu(invitado);
                partida.PulsarHasta(invitado, Partida.Boton.X, () => partida.Leer<cObject2D>("fondoEresUnGuest").Fading > 0, "the guest banner");
            }
        }

        [Fact]
        public void LaMusicaDelMenuYLasDeLaPartidaSeSucedenYLosVolumenesLleganATodosLosSonidos()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                partida.Esperar(() => partida.Base.MusicaMenu.IsPlaying, 10, "the menu music");

                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Leer<cObject2D>("fondoOpciones").Fading >= 1, "the options");
                // Down from the first row stops at row 2, the FX volume.
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MaxValue, () => partida.Leer<int>("indiceOpcionEnAyuda") == 2, "the FX volume row");
                // Left lowers the FX volume.
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoX, short.MinValue, () => partida.Base.SoundManager.VolumenFx < 1, "a lower FX volume");
                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Leer<cObject2D>("fondoOpciones").Fading <= 0, "the options to close");
                float fx = partida.Base.SoundManager.VolumenFx;
                float musica = partida.Base.SoundManager.VolumenMusica;
                foreach (cSound sonido in partida.Leer<System.Collections.Generic.List<cSound>>("listaSonidos", partida.Base.SoundManager))
                {
                    // The menu music and the match tracks carry the music volume, and every other
                    // sound carries the FX volume.
                    bool esMusica = sonido == partida.Base.MusicaMenu || partida.Base.ListaMusicas.Contains(sonido);
                    Assert.Equal(esMusica ? musica : fx, partida.Leer<float>("volume", sonido));
                }

                partida.Empezar(pad, cTipoPartida.FreeStyle);
                System.Collections.Generic.List<int> pistas = new System.Collections.Generic.List<int>();
                // A track index is added only when it differs from the last one recorded, so the
                // list grows by one at each change until five are seen.
                partida.Esperar(() =>
                {
                    int pista = partida.Base.IndiceMusicaActual;
                    if (pistas.Count == 0 || pistas[pistas.Count - 1] != pista)
                        pistas.Add(pista);
                    return pistas.Count >= 5;
                }, 60, "the tracks to follow one another");
                for (int i = 1; i < pistas.Count; i++)
                    Assert.Equal((pistas[i - 1] + 1) % 3, pistas[i]);
                // The menu music stops once the match has started.
                Assert.False(partida.Base.MusicaMenu.IsPlaying);
            }
        }

        [Fact]
        public void EnJuegoLaCruzIzquierdaODerechaCambiaLaCamara()
        {
            using (Partida partida = new Partida())
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                partida.Empezar(pad, cTipoPartida.TenMinutes);
                Assert.False(partida.Base.CameraEspecial);
                foreach (Partida.Boton boton in new[] { Partida.Boton.DPadLeft, Partida.Boton.DPadRight })
                {
                    // The camera must not change while the button is held, only after release.
                    // Each direction flips it from its state before that press.
                    bool antes = partida.Base.CameraEspecial;
                    partida.Mantener(pad, boton, true);
                    partida.EsperarFrames(2);
                    Assert.Equal(antes, partida.Base.CameraEspecial);
                    partida.Mantener(pad, boton, false);
                    partida.Esperar(() => partida.Base.CameraEspecial != antes, 10, "the camera to change on release");
                }
            }
        }
    }
}
