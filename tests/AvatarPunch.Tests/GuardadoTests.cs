/*
 * Checks that settings and records carry over between two runs of the game that share a new
 * temporary save folder. The first run changes inverted axes and both volumes in the options, then
 * exits. The test next writes a record straight into the save file, and the second run must read
 * all of it back. Last, the save location is made unusable, and saving must turn saves off while
 * the game goes on.
 */
using System;
using System.IO;
using Xunit;
using static AvatarPunch.AvatarPunch;

namespace AvatarPunch.Tests
{
    [Collection("Juego")]
    public class GuardadoTests
    {
        [Fact]
        public void LosAjustesYLosRecordsSeGuardanAlSalirYSeLeenAlVolverAEmpezar()
        {
            // A unique folder for each run, so no earlier save can be read.
            string carpeta = Path.Combine(Path.GetTempPath(), "avatarpunch-" + Guid.NewGuid().ToString("N"));
            string fichero = Path.Combine(carpeta, "APContainer_9000", "AP_9000");
            float fx, musica;
            using (Partida partida = new Partida(carpeta))
            {
                int pad = partida.ConectarPad();
                partida.LlegarAlMenu(pad);
                // The missing save file was written with the defaults, then read.
                Assert.Equal(25 * 4 + 3 * 4, new FileInfo(fichero).Length);
                Assert.False(partida.Base.NoSaves);

                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Leer<cObject2D>("fondoOpciones").Fading >= 1, "the options");
                // Down on the left stick walks indiceOpcionEnAyuda through rows 1, 2 and 3; right
                // turns on or raises the value in that row, and left lowers it.
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MaxValue, () => partida.Leer<int>("indiceOpcionEnAyuda") == 1, "the inverted axes row");
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoX, short.MaxValue, () => partida.Base.EjesInvertidos, "inverted axes");
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MaxValue, () => partida.Leer<int>("indiceOpcionEnAyuda") == 2, "the FX volume row");
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoX, short.MinValue, () => partida.Base.SoundManager.VolumenFx <= 0.6f, "a lower FX volume");
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MaxValue, () => partida.Leer<int>("indiceOpcionEnAyuda") == 3, "the music volume row");
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoX, short.MaxValue, () => partida.Base.SoundManager.VolumenMusica >= 0.6f, "a higher music volume");
                fx = partida.Base.SoundManager.VolumenFx;
                musica = partida.Base.SoundManager.VolumenMusica;
                partida.PulsarHasta(pad, Partida.Boton.Start, () => partida.Leer<cObject2D>("fondoOpciones").Fading <= 0, "the options to close");

                // Up on the left stick moves the menu to Exit, and the held A closes the game.
                partida.InclinarHasta(pad, Partida.Eje.IzquierdoY, short.MinValue, () => partida.Base.TipoPartida == cTipoPartida.Exit, "Exit");
                partida.Mantener(pad, Partida.Boton.A, true);
                partida.Esperar(() => partida.Terminado, 20, "the game to close");

            }

            // A record for Two Minutes at Very Easy, as a match would have left it.
            using (FileStream stream = File.OpenWrite(fichero))
            {
                // File.OpenWrite keeps the existing contents, so only the four bytes at this
                // record's offset change.
                stream.Position = 4 * ((int)cTipoPartida.TenMinutes * 5 + (int)cDificultad.muyFacil);
                new BinaryWriter(stream).Write(1234);
            }

            using (Partida otra = new Partida(carpeta))
            {
                int pad = otra.ConectarPad();
                otra.LlegarAlMenu(pad);
                Assert.True(otra.Base.EjesInvertidos);
                // Volumes are compared truncated to hundredths, so 0.587 becomes 0.58, within two
                // decimal places.
                Assert.Equal((int)(100 * fx) / 100f, otra.Base.SoundManager.VolumenFx, 2);
                Assert.Equal((int)(100 * musica) / 100f, otra.Base.SoundManager.VolumenMusica, 2);
                Assert.Equal(1234, otra.Leer<int[,]>("highScoreGlobal")[(int)cTipoPartida.TenMinutes, (int)cDificultad.muyFacil]);

                // A device that never gets ready while saving turns saves off, and the game goes on.
                otra.EnElJuego(() =>
                {
                    // The save path is pointed under the save file itself, where no folder can be
                    // made, and the device is cleared, so CargarSaveDevice, called by name, and
                    // the save that follows must run against that path.
                    Environment.SetEnvironmentVariable("AVATARPUNCH_SAVES", Path.Combine(fichero, "no"));
                    otra.Base.PlayerSaveDevice = null;
                    otra.Llamar(otra.Juego, "CargarSaveDevice");
                    otra.Juego.SaveHighscores();
                });
                Assert.True(otra.Base.NoSaves);
            }
        }
    }
}
