using System;
using System.IO;

namespace Generador
{
    /// <summary>
    /// The .xnb container as MonoGame 3.8.1 reads it (DesktopGL, version 5, uncompressed) and the
    /// payloads of the simple placeholders. BinaryWriter writes little-endian values and strings as
    /// a 7-bit length and UTF-8, as ContentReader expects.
    /// </summary>
    public static class Xnb
    {
        // MonoGame's own readers resolve by their bare name; the game's readers name its assembly.
        public const string LectorTextura = "Microsoft.Xna.Framework.Content.Texture2DReader";
        public const string LectorSonido = "Microsoft.Xna.Framework.Content.SoundEffectReader";
        public const string LectorModelo = "Microsoft.Xna.Framework.Content.ModelReader";
        public const string LectorVertexBuffer = "Microsoft.Xna.Framework.Content.VertexBufferReader";
        public const string LectorIndexBuffer = "Microsoft.Xna.Framework.Content.IndexBufferReader";
        public const string LectorVertexDeclaration = "Microsoft.Xna.Framework.Content.VertexDeclarationReader";
        public const string LectorBasicEffect = "Microsoft.Xna.Framework.Content.BasicEffectReader";
        public const string LectorAlphaTestEffect = "Microsoft.Xna.Framework.Content.AlphaTestEffectReader";
        public const string LectorSkinnedEffect = "Microsoft.Xna.Framework.Content.SkinnedEffectReader";
        public const string LectorSkinningData = "SkinnedModel.SkinningDataReader, AvatarPunch";
        public const string LectorVideo = "Microsoft.Xna.Framework.Media.VideoReader, AvatarPunch";
        public const string LectorAnimacion = "AvatarPunch.AvatarAnimationReader, AvatarPunch";

        /// <summary>
        /// Writes the header, the type readers (name and version 0) and the shared resource count,
        /// then the body: the primary object and the shared resources, each as its reader index + 1
        /// (7-bit) and its data. The total size is patched in at the end.
        /// </summary>
        public static byte[] Crear(string[] lectores, int numCompartidos, Action<BinaryWriter> cuerpo)
        {
            var memoria = new MemoryStream();
            var w = new BinaryWriter(memoria);
            w.Write(new byte[] { (byte)'X', (byte)'N', (byte)'B', (byte)'d' });
            w.Write((byte)5);   // version
            w.Write((byte)0);   // flags: uncompressed
            w.Write(0);         // total size, patched below
            w.Write7BitEncodedInt(lectores.Length);
            foreach (string lector in lectores)
            {
                w.Write(lector);
                w.Write(0);
            }
            w.Write7BitEncodedInt(numCompartidos);
            cuerpo(w);
            w.Flush();
            byte[] archivo = memoria.ToArray();
            BitConverter.GetBytes(archivo.Length).CopyTo(archivo, 6);
            return archivo;
        }

        // One reader, no shared resources: the asset is reader 1 and its data.
        static byte[] Simple(string lector, Action<BinaryWriter> datos)
        {
            return Crear(new[] { lector }, 0, w =>
            {
                w.Write7BitEncodedInt(1);
                datos(w);
            });
        }

        /// <summary>
        /// A 4x4 SurfaceFormat.Color texture, one level, fully transparent.
        /// </summary>
        public static byte[] Textura()
        {
            const int lado = 4;
            return Simple(LectorTextura, w =>
            {
                w.Write(0);     // SurfaceFormat.Color
                w.Write(lado);
                w.Write(lado);
                w.Write(1);     // levels
                w.Write(lado * lado * 4);
                w.Write(new byte[lado * lado * 4]);
            });
        }

        /// <summary>
        /// A quarter second of silence: 16-bit PCM, mono, 22050 Hz.
        /// </summary>
        public static byte[] Sonido()
        {
            const int frecuencia = 22050;
            const int muestras = frecuencia / 4;
            return Simple(LectorSonido, w =>
            {
                // WAVEFORMATEX
                w.Write(18);
                w.Write((short)1);              // PCM
                w.Write((short)1);              // channels
                w.Write(frecuencia);
                w.Write(frecuencia * 2);        // bytes per second
                w.Write((short)2);              // block align
                w.Write((short)16);             // bits per sample
                w.Write((short)0);              // extra bytes
                w.Write(muestras * 2);
                w.Write(new byte[muestras * 2]);
                w.Write(0);                     // loop start
                w.Write(muestras);              // loop length
                w.Write(muestras * 1000 / frecuencia);  // duration in ms
            });
        }

        /// <summary>
        /// The game's Video stand-in: 64x36 at 25 fps and the given duration.
        /// </summary>
        public static byte[] Video(float segundos)
        {
            return Simple(LectorVideo, w =>
            {
                w.Write(64);
                w.Write(36);
                w.Write(segundos);
                w.Write(25f);
            });
        }

        /// <summary>
        /// An avatar animation of 10 frames with no bone tracks (a count of 0 means none follow).
        /// </summary>
        public static byte[] Animacion()
        {
            return Simple(LectorAnimacion, w =>
            {
                w.Write(10);
                w.Write(0);
            });
        }
    }
}
