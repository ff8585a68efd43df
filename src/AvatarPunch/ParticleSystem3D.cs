/*
 * Keeps a list of 3D particles that each store only their birth values, and rebuilds every live
 * particle's position, size, spin and fade from its age at draw time. AddParticle draws random
 * start values from the settings. Update advances the shared clock tiempoActual and drops expired
 * particles. Draw turns the survivors into camera-facing quads, using the view and projection last
 * passed to SetCamera. Nothing is added until enabled is set, because AddParticle ignores calls
 * while it is false.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarPunch
{
    /// <summary>
    /// Base of the 3D particle effects, drawn as camera-facing textured quads. The subclass fills
    /// in the ParticleSettings; each particle lives its Duration, moves from its start velocity
    /// towards EndVelocity times it under Gravity, turns and changes size, and at most MaxParticles
    /// live at once. A system given a list joins it.
    /// </summary>
    public abstract class ParticleSystem3D
    {
        /// <summary>
        /// Birth state only: nothing in it changes after AddParticle, since Draw derives every
        /// later value from tiempoActual minus Nacimiento.
        /// </summary>
        private struct Particula3D
        {
            public Vector3 Posicion;
            public Vector3 Velocidad;
            public Color Color;
            public float VelocidadGiro;
            public float TamanoInicial;
            public float TamanoFinal;
            public float Nacimiento;
            public float Duracion;
        }

        protected cBase dBase;
        public bool enabled;
        private ParticleSettings settings = new ParticleSettings();
        private List<Particula3D> listaParticulas = new List<Particula3D>();
        /// <summary>
        /// Seconds summed by Update since construction; births and ages are measured on this clock,
        /// not on GameTime.TotalGameTime.
        /// </summary>
        private float tiempoActual;
        private Texture2D texture;
        private BasicEffect basicEffect;
        /// <summary>
        /// Both stay all-zero matrices until SetCamera runs.
        /// </summary>
        private Matrix view;
        private Matrix projection;
        /// <summary>
        /// These start empty, so the first Draw that has particles allocates them.
        /// </summary>
        private VertexPositionColorTexture[] vertices = new VertexPositionColorTexture[0];
        private short[] indices = new short[0];

        protected ParticleSystem3D(cBase dBase, List<ParticleSystem3D> listaParticulas)
        {
            this.dBase = dBase;
            // The settings must be filled before the texture load below, which reads TextureName
            // from them.
            InitializeSettings(settings);
            if (listaParticulas != null)
                listaParticulas.Add(this);

            texture = dBase.game.Content.Load<Texture2D>("Texturas/" + settings.TextureName);
            basicEffect = new BasicEffect(dBase.game.GraphicsDevice);
            basicEffect.TextureEnabled = true;
            basicEffect.VertexColorEnabled = true;
            basicEffect.Texture = texture;
        }

        protected abstract void InitializeSettings(ParticleSettings settings);

        public void SetCamera(Matrix view, Matrix projection)
        {
            this.view = view;
            this.projection = projection;
        }

        public void AddParticle(Vector3 position, Vector3 velocity)
        {
            if (!enabled || listaParticulas.Count >= settings.MaxParticles)
                return;

            Particula3D particula = new Particula3D();
            particula.Posicion = position;
            // A random heading in the XZ plane; the vertical part is added separately along
            // Vector3.Up.
            float angulo = Aleatorio(0, MathHelper.TwoPi);
            float horizontal = Aleatorio(settings.MinHorizontalVelocity, settings.MaxHorizontalVelocity);
            particula.Velocidad = velocity * settings.EmitterVelocitySensitivity
                                  + horizontal * new Vector3((float)Math.Cos(angulo), 0, (float)Math.Sin(angulo))
                                  + Aleatorio(settings.MinVerticalVelocity, settings.MaxVerticalVelocity) * Vector3.Up;
            particula.Color = Color.Lerp(settings.MinColor, settings.MaxColor, Aleatorio(0, 1));
            particula.VelocidadGiro = Aleatorio(settings.MinRotateSpeed, settings.MaxRotateSpeed);
            particula.TamanoInicial = Aleatorio(settings.MinStartSize, settings.MaxStartSize);
            particula.TamanoFinal = Aleatorio(settings.MinEndSize, settings.MaxEndSize);
            particula.Nacimiento = tiempoActual;
            // Example: a Duration of 2 s with DurationRandomness 0.5 gives a life between 1 and 3
            // s.
            particula.Duracion = (float)settings.Duration.TotalSeconds * (1 + settings.DurationRandomness * Aleatorio(-1, 1));
            listaParticulas.Add(particula);
        }

        /// <summary>
        /// Ages the particles by the game time and drops those past their duration.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            tiempoActual += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Because the test is >=, a particle that has reached its duration is gone, so Draw
            // sees t below 1 for the ones that remain.
            listaParticulas.RemoveAll(particula => tiempoActual - particula.Nacimiento >= particula.Duracion);
        }

        public void Draw()
        {
            if (listaParticulas.Count == 0)
                return;
            // AddParticle caps the count at MaxParticles, so one allocation sized for MaxParticles
            // is enough and later frames reuse it.
            if (vertices.Length < 4 * listaParticulas.Count)
            {
                vertices = new VertexPositionColorTexture[4 * settings.MaxParticles];
                indices = new short[6 * settings.MaxParticles];
                for (int i = 0; i < settings.MaxParticles; i++)
                {
                    // Each quad's four corners make two triangles, 0-1-2 and 0-2-3.
                    indices[6 * i] = (short)(4 * i);
                    indices[6 * i + 1] = (short)(4 * i + 1);
                    indices[6 * i + 2] = (short)(4 * i + 2);
                    indices[6 * i + 3] = (short)(4 * i);
                    indices[6 * i + 4] = (short)(4 * i + 2);
                    indices[6 * i + 5] = (short)(4 * i + 3);
                }
            }

            // The camera's right and up axes, so the quads face it.
            Vector3 derecha = new Vector3(view.M11, view.M21, view.M31);
            Vector3 arriba = new Vector3(view.M12, view.M22, view.M32);
            for (int i = 0; i < listaParticulas.Count; i++)
            {
                Particula3D particula = listaParticulas[i];
                float edad = tiempoActual - particula.Nacimiento;
                // t is the fraction of life used. The position below integrates the linear speed
                // change: with EndVelocity 0 and t = 1, the offset is Velocidad * edad / 2, half
                // the distance covered at constant speed.
                float t = edad / particula.Duracion;
                // The speed goes linearly from the start to EndVelocity times it over the life.
                Vector3 posicion = particula.Posicion
                                   + particula.Velocidad * (edad + (settings.EndVelocity - 1) * edad * t / 2)
                                   + settings.Gravity * edad * edad / 2;
                float medioTamano = MathHelper.Lerp(particula.TamanoInicial, particula.TamanoFinal, t) / 2;
                float giro = particula.VelocidadGiro * edad;
                // Rotating the camera's right and up axes by giro spins the quad in the screen
                // plane while it keeps facing the camera.
                Vector3 ejeX = medioTamano * ((float)Math.Cos(giro) * derecha + (float)Math.Sin(giro) * arriba);
                Vector3 ejeY = medioTamano * ((float)Math.Cos(giro) * arriba - (float)Math.Sin(giro) * derecha);
                // Scaling every channel fades the particle linearly to transparent: halfway
                // through its life the colour is halved.
                Color color = particula.Color * (1 - t);
                vertices[4 * i] = new VertexPositionColorTexture(posicion - ejeX - ejeY, color, new Vector2(0, 1));
                vertices[4 * i + 1] = new VertexPositionColorTexture(posicion + ejeX - ejeY, color, new Vector2(1, 1));
                vertices[4 * i + 2] = new VertexPositionColorTexture(posicion + ejeX + ejeY, color, new Vector2(1, 0));
                vertices[4 * i + 3] = new VertexPositionColorTexture(posicion - ejeX + ejeY, color, new Vector2(0, 0));
            }

            GraphicsDevice device = dBase.game.GraphicsDevice;
            device.BlendState = settings.BlendState;
            // Particles are hidden by nearer scene geometry but write no depth, so they do not
            // hide one another; CullNone draws both windings.
            device.DepthStencilState = DepthStencilState.DepthRead;
            device.RasterizerState = RasterizerState.CullNone;
            basicEffect.World = Matrix.Identity;
            basicEffect.View = view;
            basicEffect.Projection = projection;
            basicEffect.CurrentTechnique.Passes[0].Apply();
            // Only the first 4 * Count vertices and 2 * Count triangles are drawn; the rest of the
            // buffers keep data from earlier frames.
            device.DrawUserIndexedPrimitives(PrimitiveType.TriangleList, vertices, 0, 4 * listaParticulas.Count, indices, 0, 2 * listaParticulas.Count);
        }

        private float Aleatorio(float minimo, float maximo)
        {
            return dBase.RandomBetween(dBase, minimo, maximo);
        }
    }
}
