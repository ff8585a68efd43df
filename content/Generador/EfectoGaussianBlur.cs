using System;
using System.IO;
using System.Text;

namespace Generador
{
    /// Writes Effects/GaussianBlur.xnb: an OpenGL MGFX effect (version 10, profile 0) with technique
    /// "GaussianBlur", one pixel-shader-only pass and parameters weights[19], offsets[19], colorMapTexture.
    public static class EfectoGaussianBlur
    {
        const int Taps = 19; // radius 9; a shorter kernel (radius 6) fills the first 13 elements

        // Constant buffer ps_uniforms_vec4: rows 0..18 weights (x), rows 19..37 offsets (xy).
        // The sampler ps_s0 uses texture slot 0 and takes its texture from parameter 2.
        const string Glsl =
            "#ifdef GL_ES\n" +
            "precision highp float;\n" +
            "precision mediump int;\n" +
            "#endif\n" +
            "\n" +
            "uniform vec4 ps_uniforms_vec4[38];\n" +
            "uniform sampler2D ps_s0;\n" +
            "varying vec4 vTexCoord0;\n" +
            "\n" +
            "void main()\n" +
            "{\n" +
            "\tvec4 c = vec4(0.0);\n" +
            "\tfor (int i = 0; i < 19; i++)\n" +
            "\t\tc += texture2D(ps_s0, vTexCoord0.xy + ps_uniforms_vec4[19 + i].xy) * ps_uniforms_vec4[i].x;\n" +
            "\tgl_FragColor = c;\n" +
            "}\n";

        public static void Escribir(string rutaXnb)
        {
            byte[] cuerpo = Cuerpo();
            var mgfx = new MemoryStream();
            var w = new BinaryWriter(mgfx);
            w.Write(Encoding.ASCII.GetBytes("MGFX"));
            w.Write((byte)10);          // MGFX version
            w.Write((byte)0);           // profile 0 = OpenGL
            w.Write(Fnv(cuerpo));       // effect key (device effect cache)
            w.Write(cuerpo);
            w.Write(Encoding.ASCII.GetBytes("MGFX")); // tail check
            w.Flush();
            byte[] efecto = mgfx.ToArray();

            var xnb = new MemoryStream();
            var x = new BinaryWriter(xnb);
            x.Write(Encoding.ASCII.GetBytes("XNBd")); // DesktopGL
            x.Write((byte)5);           // XNB version
            x.Write((byte)0);           // flags: uncompressed
            x.Write(0);                 // file size, patched below
            x.Write7BitEncodedInt(1);   // one type reader
            x.Write("Microsoft.Xna.Framework.Content.EffectReader, Microsoft.Xna.Framework.Graphics");
            x.Write(0);                 // reader version
            x.Write7BitEncodedInt(0);   // shared resources
            x.Write7BitEncodedInt(1);   // asset uses reader 1
            x.Write(efecto.Length);
            x.Write(efecto);
            x.Flush();
            byte[] archivo = xnb.ToArray();
            BitConverter.GetBytes(archivo.Length).CopyTo(archivo, 6);

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(rutaXnb)) ?? ".");
            File.WriteAllBytes(rutaXnb, archivo);
        }

        static byte[] Cuerpo()
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);

            // Constant buffers: one, 38 rows of 16 bytes; weights at 0, offsets at row 19.
            w.Write(1);
            w.Write("ps_uniforms_vec4");
            w.Write((short)(2 * Taps * 16));
            w.Write(2);
            w.Write(0); w.Write((ushort)0);
            w.Write(1); w.Write((ushort)(Taps * 16));

            // Shaders: one pixel shader.
            w.Write(1);
            w.Write(false);             // not a vertex shader
            byte[] codigo = Encoding.ASCII.GetBytes(Glsl);
            w.Write(codigo.Length);
            w.Write(codigo);
            w.Write((byte)1);           // samplers
            w.Write((byte)0);           // 2D
            w.Write((byte)0);           // texture slot
            w.Write((byte)0);           // sampler slot
            w.Write(false);             // no sampler state: keeps the one SpriteBatch sets
            w.Write("ps_s0");
            w.Write((byte)2);           // parameter colorMapTexture
            w.Write((byte)1);           // constant buffers used
            w.Write((byte)0);
            w.Write((byte)0);           // vertex attributes

            // Parameters.
            w.Write(3);
            Arreglo(w, "weights", 0, 1);   // class Scalar, float
            Arreglo(w, "offsets", 1, 2);   // class Vector, float2
            w.Write((byte)3);           // class Object
            w.Write((byte)7);           // type Texture2D
            w.Write("colorMapTexture");
            w.Write("");
            w.Write(0);                 // annotations
            w.Write((byte)0); w.Write((byte)0);
            w.Write(0);                 // elements
            w.Write(0);                 // struct members

            // Techniques: "GaussianBlur" with one pass, no vertex shader, pixel shader 0, no states.
            w.Write(1);
            w.Write("GaussianBlur");
            w.Write(0);
            w.Write(1);
            w.Write("P0");
            w.Write(0);
            w.Write(-1);
            w.Write(0);
            w.Write(false); w.Write(false); w.Write(false);

            w.Flush();
            return ms.ToArray();
        }

        // An array of Taps float elements of 1 x columnas, each starting at zero.
        static void Arreglo(BinaryWriter w, string nombre, byte clase, byte columnas)
        {
            w.Write(clase);
            w.Write((byte)3);           // type Single
            w.Write(nombre);
            w.Write("");
            w.Write(0);
            w.Write((byte)1); w.Write(columnas);
            w.Write(Taps);
            for (int i = 0; i < Taps; i++)
            {
                w.Write(clase);
                w.Write((byte)3);
                w.Write("");
                w.Write("");
                w.Write(0);
                w.Write((byte)1); w.Write(columnas);
                w.Write(0);
                w.Write(0);
                for (int j = 0; j < columnas; j++)
                    w.Write(0f);
            }
            w.Write(0);                 // struct members
        }

        static int Fnv(byte[] datos)
        {
            uint h = 2166136261;
            foreach (byte b in datos)
                h = (h ^ b) * 16777619;
            return (int)h;
        }
    }
}
