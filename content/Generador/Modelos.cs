using System;
using System.Collections.Generic;
using System.IO;

namespace Generador
{
    /// <summary>
    /// Placeholder models for ModelReader: one root bone, one mesh with one part (a small quad),
    /// and its vertex buffer, index buffer and effect as shared resources, as the content pipeline
    /// writes them. The skinned model also carries a SkinningData in its Tag.
    /// </summary>
    public static class Modelos
    {
        public enum Efecto
        {
            Basic,
            AlphaTest,
            Skinned
        }

        // The blank texture, relative to the model's asset name (Mallas/...)
        const string TexturaEfecto = "../Texturas/invisible";
        const float Medio = 0.05f;  // half the side of the quad

        // Clips of payaso: the head bone turns away and comes back in half a second
        static readonly (string nombre, float[] giro)[] clips =
        {
            ("cabezaArriba", RotacionX(-0.25f)),
            ("cabezaAtras", RotacionX(0.25f)),
            ("cabezaMuyAtras", RotacionX(0.5f)),
            ("cabezaIzquierda", RotacionY(0.25f)),
            ("cabezaDerecha", RotacionY(-0.25f)),
            ("abdomen", RotacionX(0.15f))
        };

        public static byte[] Crear(Efecto efecto)
        {
            bool skinned = efecto == Efecto.Skinned;
            var lectores = new List<string>
            {
                Xnb.LectorModelo,               // 1
                Xnb.LectorVertexDeclaration,    // 2, read raw inside the vertex buffer
                Xnb.LectorVertexBuffer,         // 3
                Xnb.LectorIndexBuffer,          // 4
                efecto == Efecto.Basic ? Xnb.LectorBasicEffect : efecto == Efecto.AlphaTest ? Xnb.LectorAlphaTestEffect : Xnb.LectorSkinnedEffect  // 5
            };
            if (skinned)
            {
                lectores.Add(Xnb.LectorSkinningData);  // 6
            }

            return Xnb.Crear(lectores.ToArray(), 3, w =>
            {
                w.Write7BitEncodedInt(1);

                // Bones: one, unnamed, identity, no parent (bone references are index + 1 in a
                // byte while there are fewer than 255 bones), no children
                w.Write(1u);
                w.Write7BitEncodedInt(0);
                EscribirMatriz(w, Identidad());
                w.Write((byte)0);
                w.Write(0u);

                // One unnamed mesh on bone 0 with its bounding sphere and no tag
                w.Write(1);
                w.Write7BitEncodedInt(0);
                w.Write((byte)1);
                w.Write(0f);
                w.Write(0f);
                w.Write(0f);
                w.Write(Medio * 1.5f);
                w.Write7BitEncodedInt(0);

                // One part: 4 vertices, 2 triangles, no tag, shared resources 1, 2 and 3
                w.Write(1);
                w.Write(0);
                w.Write(4);
                w.Write(0);
                w.Write(2);
                w.Write7BitEncodedInt(0);
                w.Write7BitEncodedInt(1);
                w.Write7BitEncodedInt(2);
                w.Write7BitEncodedInt(3);

                // Root bone and the model's Tag
                w.Write((byte)1);
                if (skinned)
                {
                    w.Write7BitEncodedInt(6);
                    EscribirSkinningData(w);
                }
                else
                {
                    w.Write7BitEncodedInt(0);
                }

                // Shared resources
                w.Write7BitEncodedInt(3);
                EscribirVertices(w, skinned);
                w.Write7BitEncodedInt(4);
                EscribirIndices(w);
                w.Write7BitEncodedInt(5);
                EscribirEfecto(w, efecto);
            });
        }

        /// <summary>
        /// The quad in the XY plane facing +Z: Position, Normal, TextureCoordinate, and for a
        /// skinned model BlendIndices (Byte4) and BlendWeight (Vector4): the bottom edge follows
        /// bone 0, the top edge bone 1 (the head).
        /// </summary>
        static void EscribirVertices(BinaryWriter w, bool skinned)
        {
            // Declaration (raw): stride, then offset, format, usage and usage index per element
            var elementos = new List<int[]>
            {
                new[] { 0, 2, 0, 0 },   // Vector3 Position
                new[] { 12, 2, 3, 0 },  // Vector3 Normal
                new[] { 24, 1, 2, 0 }   // Vector2 TextureCoordinate
            };
            if (skinned)
            {
                elementos.Add(new[] { 32, 5, 6, 0 });   // Byte4 BlendIndices
                elementos.Add(new[] { 36, 3, 7, 0 });   // Vector4 BlendWeight
            }
            w.Write(skinned ? 52 : 32);
            w.Write(elementos.Count);
            foreach (int[] elemento in elementos)
            {
                foreach (int valor in elemento)
                {
                    w.Write(valor);
                }
            }

            float[,] posiciones = { { -Medio, -Medio }, { Medio, -Medio }, { Medio, Medio }, { -Medio, Medio } };
            float[,] coordenadas = { { 0, 1 }, { 1, 1 }, { 1, 0 }, { 0, 0 } };
            w.Write(4u);
            for (int i = 0; i < 4; i++)
            {
                w.Write(posiciones[i, 0]);
                w.Write(posiciones[i, 1]);
                w.Write(0f);
                w.Write(0f);
                w.Write(0f);
                w.Write(1f);
                w.Write(coordenadas[i, 0]);
                w.Write(coordenadas[i, 1]);
                if (skinned)
                {
                    w.Write(new byte[] { (byte)(i < 2 ? 0 : 1), 0, 0, 0 });
                    w.Write(1f);
                    w.Write(0f);
                    w.Write(0f);
                    w.Write(0f);
                }
            }
        }

        // Six 16-bit indices, clockwise seen from +Z (the front under the default culling)
        static void EscribirIndices(BinaryWriter w)
        {
            ushort[] indices = { 0, 2, 1, 0, 3, 2 };
            w.Write(true);
            w.Write(indices.Length * 2);
            foreach (ushort indice in indices)
            {
                w.Write(indice);
            }
        }

        // White material, textured with the blank texture by external reference
        static void EscribirEfecto(BinaryWriter w, Efecto efecto)
        {
            w.Write(TexturaEfecto);
            switch (efecto)
            {
                case Efecto.Basic:
                    EscribirVector(w, 1, 1, 1);     // diffuse
                    EscribirVector(w, 0, 0, 0);     // emissive
                    EscribirVector(w, 0, 0, 0);     // specular
                    w.Write(16f);                   // specular power
                    w.Write(1f);                    // alpha
                    w.Write(false);                 // vertex colour
                    break;
                case Efecto.AlphaTest:
                    w.Write(6);                     // CompareFunction.Greater
                    w.Write(0u);                    // reference alpha
                    EscribirVector(w, 1, 1, 1);     // diffuse
                    w.Write(1f);                    // alpha
                    w.Write(false);                 // vertex colour
                    break;
                case Efecto.Skinned:
                    w.Write(4);                     // weights per vertex
                    EscribirVector(w, 1, 1, 1);     // diffuse
                    EscribirVector(w, 0, 0, 0);     // emissive
                    EscribirVector(w, 0, 0, 0);     // specular
                    w.Write(16f);                   // specular power
                    w.Write(1f);                    // alpha
                    break;
            }
        }

        /// <summary>
        /// SkinningData as SkinnedModel.SkinningDataReader reads it: the clips (name, duration in
        /// ticks, keyframes sorted by time: bone, time in ticks, transform), then per bone its bind
        /// pose, inverse bind pose and parent. Two bones: the root (-1) and the head (0).
        /// </summary>
        static void EscribirSkinningData(BinaryWriter w)
        {
            long duracion = TimeSpan.FromSeconds(0.5).Ticks;
            w.Write(clips.Length);
            foreach ((string nombre, float[] giro) in clips)
            {
                w.Write(nombre);
                w.Write(duracion);
                w.Write(3);
                EscribirKeyframe(w, 0, Identidad());
                EscribirKeyframe(w, duracion / 2, giro);
                EscribirKeyframe(w, duracion, Identidad());
            }

            w.Write(2);
            foreach (int padre in new[] { -1, 0 })
            {
                EscribirMatriz(w, Identidad());
                EscribirMatriz(w, Identidad());
                w.Write(padre);
            }
        }

        // A keyframe of the head bone (1)
        static void EscribirKeyframe(BinaryWriter w, long tiempo, float[] matriz)
        {
            w.Write(1);
            w.Write(tiempo);
            EscribirMatriz(w, matriz);
        }

        static void EscribirVector(BinaryWriter w, float x, float y, float z)
        {
            w.Write(x);
            w.Write(y);
            w.Write(z);
        }

        // Matrices are 16 floats, row by row (M11, M12, ... M44), as XNA's Matrix
        static void EscribirMatriz(BinaryWriter w, float[] matriz)
        {
            foreach (float valor in matriz)
            {
                w.Write(valor);
            }
        }

        static float[] Identidad()
        {
            return new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
        }

        // As XNA's Matrix.CreateRotationX and CreateRotationY
        static float[] RotacionX(float angulo)
        {
            float c = MathF.Cos(angulo);
            float s = MathF.Sin(angulo);
            return new float[] { 1, 0, 0, 0, 0, c, s, 0, 0, -s, c, 0, 0, 0, 0, 1 };
        }

        static float[] RotacionY(float angulo)
        {
            float c = MathF.Cos(angulo);
            float s = MathF.Sin(angulo);
            return new float[] { c, 0, -s, 0, 0, 1, 0, 0, s, 0, c, 0, 0, 0, 0, 1 };
        }
    }
}
