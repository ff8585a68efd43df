/*
 * Builds the list of assets with Recursos, then turns each entry into bytes through Crear and
 * writes them to the Content folder as name plus ".xnb". Crear hands each kind of asset to its own
 * builder in Xnb or Modelos, and only videos use the seconds value. Missing subfolders are created
 * before each write, and existing files are overwritten. The blur effect is written last, so it is
 * written only if every asset before it succeeded. Main returns 2 when it is not given exactly one
 * argument, 1 when any exception occurs and 0 on success.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Generador
{
    /// <summary>
    /// Writes a blank placeholder .xnb for every asset the game loads into the Content folder given
    /// as the only argument. The game ships no content, so without these every Content.Load fails.
    /// The font (Fuentes/Fuente1) is not written here: MonoGame's content builder makes it.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Each value picks one builder in Crear. A new value needs a case there, or Crear throws
        /// for every asset of that kind.
        /// </summary>
        enum Tipo
        {
            Textura,
            Sonido,
            ModeloBasic,
            ModeloAlphaTest,
            ModeloSkinned,
            Video,
            Animacion
        }

        sealed class Recurso
        {
            public Tipo tipo;
            public string nombre;
            /// <summary>
            /// Agregar passes 0 here for every non-video asset, and Crear never reads it for those
            /// kinds.
            /// </summary>
            public float segundos; // only videos
        }

        /// <summary>
        /// The first failing asset stops the run, but files already written stay on disk, so the
        /// folder can be left partly filled.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("uso: Generador <carpeta Content>");
                return 2;
            }
            string carpeta = args[0];
            try
            {
                foreach (Recurso recurso in Recursos())
                {
                    string ruta = Path.Combine(carpeta, recurso.nombre + ".xnb");
                    // Names hold "/" separators. For example, "Texturas/Digitos/0" resolves to the
                    // folder Texturas/Digitos, which is created along with any missing parents.
                    // Nothing happens if it already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(ruta));
                    File.WriteAllBytes(ruta, Crear(recurso));
                }
                Directory.CreateDirectory(Path.Combine(carpeta, "Effects"));
                // The effect is written after every asset in the list, so an exception in any
                // asset leaves it unwritten.
                EfectoGaussianBlur.Escribir(Path.Combine(carpeta, "Effects", "GaussianBlur.xnb"));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Generador: " + e);
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Only Tipo.Video reads segundos. Every model kind goes through Modelos.Crear with the
        /// matching effect variant.
        /// </summary>
        static byte[] Crear(Recurso recurso)
        {
            switch (recurso.tipo)
            {
                case Tipo.Textura: return Xnb.Textura();
                case Tipo.Sonido: return Xnb.Sonido();
                case Tipo.ModeloBasic: return Modelos.Crear(Modelos.Efecto.Basic);
                case Tipo.ModeloAlphaTest: return Modelos.Crear(Modelos.Efecto.AlphaTest);
                case Tipo.ModeloSkinned: return Modelos.Crear(Modelos.Efecto.Skinned);
                case Tipo.Video: return Xnb.Video(recurso.segundos);
                case Tipo.Animacion: return Xnb.Animacion();
            }
            // This line is reached only by a Tipo value with no case above, such as an int cast to
            // Tipo. The asset name becomes the exception message.
            throw new ArgumentException(recurso.nombre);
        }

        /// <summary>
        /// Every asset the game loads, by the name it passes to Content.Load (no extension).
        /// </summary>
        static List<Recurso> Recursos()
        {
            var lista = new List<Recurso>();
            // This local function appends to lista, so the order of the Agregar calls is the order
            // in which Main writes the files.
            void Agregar(Tipo tipo, string nombre, float segundos = 0)
            {
                lista.Add(new Recurso { tipo = tipo, nombre = nombre, segundos = segundos });
            }

            // Textures: cObject2D and the direct loads (texturaRing_* sits behind a flag that is
            // always false, so it is left out).
            string[] texturas =
            {
                "invisible", "logoGarvovik", "cuadradricula",
                "fondoPressStart", "fondoPressStart_parpadeo", "fondoPressStartLoading",
                "fondoMenu", "fondoMenuBase", "fondoMenuCuerdas", "fondoNoSaves",
                "fondoTimeOut", "fondoKO", "fondoPerfect", "fondoSiguienteRonda",
                "fondoBotonA1", "fondoBotonA2", "fondoEsperandoAPlayerDos", "fondoAyudaSparring",
                "fondoCameraElegida", "fondoNuestrosJuegos", "fondoOpciones", "fondoTipoCamera",
                "fondoInvertirEjes", "fondoVolumenFX", "fondoVolumenMusica", "fondoRanking",
                "fondoPurchase", "fondoPause", "fondoResumen", "fondoLockedInDemo",
                "fondoEresUnGuest", "fondoEscenario_ring", "fondoOpcion_3_trial",
                // Particles: the 2D systems name the whole asset, the 3D ones get "Texturas/" prepended.
                "Particulas/ostia", "Particulas/ostiaFallada", "Particulas/interrogante",
                "Particulas/viento", "Particulas/superHostias",
                "Particulas/confeti_1", "Particulas/confeti_2", "Particulas/confeti_3", "Particulas/confeti_4",
                // cCypher2D
                "Digitos/i", "Digitos/b"
            };
            // The prefix goes on every listed name, including names that hold a folder. For
            // example, "Particulas/ostia" becomes Texturas/Particulas/ostia.xnb.
            foreach (string textura in texturas)
            {
                Agregar(Tipo.Textura, "Texturas/" + textura);
            }
            // The loop is inclusive, so it gives 21 entries in each of the two series, 42 textures
            // in all, from _1 to _21.
            for (int i = 1; i <= 21; i++)
            {
                Agregar(Tipo.Textura, "Texturas/fondoBarraDeVida_" + i);
                Agregar(Tipo.Textura, "Texturas/fondoSalirDeCaida_" + i);
            }
            // This adds 12 glove textures, texturaGuante_1 to texturaGuante_12.
            for (int i = 1; i <= 12; i++)
            {
                Agregar(Tipo.Textura, "Texturas/texturaGuante_" + i);
            }
            // The bound 9 applies to all three series, which gives 27 textures.
            for (int i = 1; i <= 9; i++)
            {
                Agregar(Tipo.Textura, "Texturas/fondoSuperHostia_" + i);
                Agregar(Tipo.Textura, "Texturas/fondoFuego_" + i);
                Agregar(Tipo.Textura, "Texturas/fondoIntroduccionManual_" + i);
            }
            for (int i = 1; i <= 6; i++)
            {
                Agregar(Tipo.Textura, "Texturas/fondoOpcion_" + i);
            }
            // fondoAyuda has no underscore before its number, unlike fondoDificultad_. For
            // example, i = 3 gives fondoAyuda3 and fondoDificultad_3.
            for (int i = 1; i <= 5; i++)
            {
                Agregar(Tipo.Textura, "Texturas/fondoAyuda" + i);
                Agregar(Tipo.Textura, "Texturas/fondoDificultad_" + i);
            }
            // Each letter yields one PJ and one SJ scheme, which gives 8 textures.
            foreach (string letra in new[] { "A", "B", "C", "D" })
            {
                Agregar(Tipo.Textura, "Texturas/fondoEsquemaPJControl_" + letra);
                Agregar(Tipo.Textura, "Texturas/fondoEsquemaSJControl_" + letra);
            }
            // These are the digits 0 to 9 under Texturas/Digitos, next to the i and b textures
            // from the list above.
            for (int i = 0; i <= 9; i++)
            {
                Agregar(Tipo.Textura, "Texturas/Digitos/" + i);
            }

            // Sounds (cSound)
            string[] sonidos =
            {
                "music_menu", "music_1", "music_2", "tiempoAcabandose", "cambioSeleccion",
                "inicioDePartida", "golpeAlAire", "punetazoDebil_1", "punetazoDebil_2",
                "punetazoMedio_1", "punetazoMedio_2", "punetazoFuerte_1", "punetazoFuerte_2",
                "punetazoTiempoBala", "tiempoBala_1", "tiempoBala_2", "tiempoBalaInverso",
                "amigosAlegres_1", "amigosAlegres_2", "amigosAlegres_3",
                "amigosEnfadados_1", "amigosEnfadados_2", "amigosEnfadados_3",
                "caida_1", "caida_2", "pajaritos", "KO", "perfect", "youLoose", "nuevaRonda",
                "cuentaAtras", "pulsarBotonA"
            };
            foreach (string sonido in sonidos)
            {
                // Every sound becomes a quarter second of silence under the Sound folder.
                Agregar(Tipo.Sonido, "Sound/" + sonido);
            }

            // Models (Entity): Entity casts the effects to BasicEffect, AlphaTestEffect or SkinnedEffect
            foreach (string modelo in new[] { "fondoVideo1", "escenario_ring_prin", "escenario_ring_sec", "guanteIzquierda", "guanteDerecha", "pajarito" })
            {
                // These six models carry a BasicEffect, so each one gets the Basic variant.
                Agregar(Tipo.ModeloBasic, "Mallas/" + modelo);
            }
            Agregar(Tipo.ModeloAlphaTest, "Mallas/fondoVideoCuadricula1");
            // This is the only skinned model. Its Tag holds the SkinningData that Modelos writes,
            // with the head clips.
            Agregar(Tipo.ModeloSkinned, "Mallas/payaso");

            // Videos (cVideo): the intro must end by itself
            Agregar(Tipo.Video, "Video/videoIntro", 5);
            // The 5 becomes the video's duration in seconds, which Xnb.Video writes as a float.
            Agregar(Tipo.Video, "Video/videoEscenario1", 5);

            // Avatar animations (cManejadorAnimacionesAvatar): "Animaciones" + prefix + "/" + name
            string[] animaciones =
            {
                "guardia", "cabezaIzquierda", "cabezaDerecha", "cabezaArriba", "cabezaAtras",
                "abdomenIzquierda", "abdomenDerecha", "pajaritosIda", "pajaritosBucle", "pajaritosVuelta",
                "caerse", "quedarseEnSuelo", "levantarse", "comenzarLucha1", "comenzarLucha2",
                "comenzarLucha3", "bloqueoAbajoIda", "bloqueoAbajoVuelta", "bloqueoAbajoBucle",
                "bloqueoArribaIda", "bloqueoArribaVuelta", "bloqueoArribaBucle",
                "circularIzquierdaIda", "circularIzquierdaVuelta", "circularDerechaIda", "circularDerechaVuelta",
                "diagonalIzquierdaArribaIda", "diagonalIzquierdaArribaVuelta",
                "diagonalDerechaArribaIda", "diagonalDerechaArribaVuelta",
                "diagonalIzquierdaAbajoIda", "diagonalIzquierdaAbajoVuelta",
                "diagonalDerechaAbajoIda", "diagonalDerechaAbajoVuelta",
                "ganchoDerechaIda", "ganchoDerechaVuelta", "punetazoRapidoIda", "punetazoRapidoVuelta",
                "esquivaIzquierdaIda", "esquivaIzquierdaVuelta", "esquivaDerechaIda", "esquivaDerechaVuelta",
                "contraataqueIzquierdaIda", "contraataqueIzquierdaVuelta",
                "contraataqueDerechaIda", "contraataqueDerechaVuelta",
                "victoriaIda", "victoriaBucle", "muerteSegura",
                "muerteSeguraCircularIzquierda", "muerteSeguraCircularDerecha"
            };
            // No "/" separates "Animaciones" from the prefix. For example, "Menu" and "guardia"
            // give AnimacionesMenu/guardia. There are 4 prefixes and 51 names, which gives 204
            // animation files.
            foreach (string prefijo in new[] { "Principal", "Enemigo", "Introduccion", "Menu" })
            {
                foreach (string animacion in animaciones)
                {
                    // Every animation gets the same body from Xnb.Animacion: 10 frames and no bone
                    // tracks.
                    Agregar(Tipo.Animacion, "Animaciones" + prefijo + "/" + animacion);
                }
            }
            // A name added twice would map to the same path, so the later write would replace the
            // earlier one.
            return lista;
        }
    }
}
