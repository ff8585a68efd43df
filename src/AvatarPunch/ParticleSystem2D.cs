using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarPunch
{
    /// <summary>
    /// Base of the sprite particle effects. The pool holds howManyEffects times the most particles
    /// one emission can make; a particle leaves freeParticles when it is emitted and returns to it
    /// when its lifetime is over.
    /// </summary>
    public abstract class ParticleSystem2D
    {
        protected cBase dBase;
        protected Texture2D texture;
        protected string textureFilename;
        protected Particle[] particles;
        protected Queue<Particle> freeParticles;
        protected Particle p;
        protected Vector2 origin;
        protected BlendState blendState = BlendState.AlphaBlend;
        protected Color color;
        protected float alpha;
        protected float normalizedLifetime;
        protected float scaleDrawing;

        protected float minInitialSpeed;
        protected float maxInitialSpeed;
        protected float minAcceleration;
        protected float maxAcceleration;
        protected float minLifetime;
        protected float maxLifetime;
        protected float minScale;
        protected float maxScale;
        protected int minNumParticles;
        protected int maxNumParticles;
        protected float minRotationSpeed;
        protected float maxRotationSpeed;

        /// <summary>
        /// InitializeConstants runs first, so the subclass's numbers size the pool; LoadTexture
        /// then loads textureFilename.
        /// </summary>
        protected ParticleSystem2D(cBase dBase, int howManyEffects, bool rotationEnabled)
        {
            this.dBase = dBase;
            InitializeConstants();

            particles = new Particle[howManyEffects * maxNumParticles];
            freeParticles = new Queue<Particle>(particles.Length);
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle(dBase, rotationEnabled);
                freeParticles.Enqueue(particles[i]);
            }

            LoadTexture();
            origin = new Vector2(texture.Width / 2, texture.Height / 2);
        }

        protected abstract void InitializeConstants();

        public virtual void LoadTexture()
        {
            texture = dBase.game.Content.Load<Texture2D>(textureFilename);
        }

        /// <summary>
        /// Sends the particle in a random direction from where, on top of v, with a speed,
        /// acceleration, lifetime, scale and rotation speed between the min and max values.
        /// </summary>
        protected virtual void InitializeParticle(Particle p, Vector2 where, Vector2 v)
        {
            float angulo = dBase.RandomBetween(dBase, 0, MathHelper.TwoPi);
            Vector2 direccion = new Vector2((float)System.Math.Cos(angulo), (float)System.Math.Sin(angulo));
            p.Initialize(where,
                         v + dBase.RandomBetween(dBase, minInitialSpeed, maxInitialSpeed) * direccion,
                         dBase.RandomBetween(dBase, minAcceleration, maxAcceleration) * direccion,
                         dBase.RandomBetween(dBase, minLifetime, maxLifetime),
                         dBase.RandomBetween(dBase, minScale, maxScale),
                         dBase.RandomBetween(dBase, minRotationSpeed, maxRotationSpeed));
        }

        public abstract void AddParticles(Vector2 where, Vector2 v);

        public abstract void AddParticle(Vector3 where, Vector3 v);

        public abstract void Draw();

        /// <summary>
        /// Ages every active particle by the game time; the finished ones go back to the pool.
        /// </summary>
        public void Update()
        {
            float dt = (float)dBase.GameTime.ElapsedGameTime.TotalSeconds;
            foreach (Particle particula in particles)
            {
                if (particula.Active)
                {
                    particula.Update(dt);
                    if (!particula.Active)
                        freeParticles.Enqueue(particula);
                }
            }
        }
    }
}
