/*
 * Draws a 2D particle system as sprites placed in the 3D scene. AddParticle records a 3D anchor
 * and emits the 2D particles around the origin. Draw then builds a world matrix from that anchor
 * and gives SpriteBatch a BasicEffect that carries the active camera's view and projection, so the
 * sprite coordinates are projected in perspective. Subclasses supply the texture name and the
 * emission constants.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace AvatarPunch
{
    public class cParticleSystemFake3D : ParticleSystem2D
    {
        //El efecto básico que se usará para proyectar las partículas con perspectiva.
        static BasicEffect basicEffect = null;
        //Guardar la posición 3D inicial de cada partícula para calcular 
        //cada nueva posición en función del tiempo recorrido por cada partícula
        private Vector3 particleStartPosition = Vector3.Zero;
        protected bool UseBackLightColor=true;

        public cParticleSystemFake3D(cBase dBase, bool rotationEnabled) : base(dBase, 9, rotationEnabled)
        {
            // Static and created by the first instance, then shared by every subclass, and each
            // Draw overwrites its matrices before using it.
            if (basicEffect == null)
            {
                basicEffect = new BasicEffect(dBase.game.GraphicsDevice);
                basicEffect.TextureEnabled = true;
                basicEffect.VertexColorEnabled = true;
            }
        }

        protected override void InitializeConstants()
        {

        }

        public override void LoadTexture()
        {
            texture = dBase.game.Content.Load<Texture2D>(textureFilename);
        }

        /// <summary>
        /// The world matrix scales sprite units by 1/RelacionResBase, negates Y so that screen-down
        /// becomes world-up, and rotates 90° about Y before moving the sprite plane to the anchor.
        /// </summary>
        public override void Draw()
        {
            //Cámara que hace la proyección            
            basicEffect.World = Matrix.CreateScale(1f / dBase.RelacionResBase, -1f / dBase.RelacionResBase, 1f / dBase.RelacionResBase) *
                Matrix.CreateRotationY(MathHelper.ToRadians(90)) *
                Matrix.CreateTranslation(particleStartPosition);

            basicEffect.View = dBase.ActualDrawingCamera.CameraView;
            basicEffect.Projection = dBase.ActualDrawingCamera.CameraProjection;
            
            // DepthRead tests against the scene depth without writing to it, and CullNone keeps
            // quads whose winding the Y flip reverses.
            dBase.spriteBatch.Begin(SpriteSortMode.Deferred, blendState, null, DepthStencilState.DepthRead, RasterizerState.CullNone, basicEffect);            

            foreach (Particle particle in particles)
            {
                if (particle.Active)
                {
                    normalizedLifetime = particle.TimeSinceStart / particle.Lifetime;
                    alpha = 4 * normalizedLifetime * (1 - normalizedLifetime);
                    color = Color.White;

                    // Grows from 75% to 100% of the particle scale over its life: halfway through
                    // (t=0.5) gives 0.875.
                    scaleDrawing = particle.Scale * (.75f + .25f * normalizedLifetime);

                    dBase.spriteBatch.Draw(texture, particle.Position,
                    null, color, particle.Rotation, origin, scaleDrawing, SpriteEffects.None, 0.0f);
                }
            }

            dBase.spriteBatch.End();
        }

        public override void AddParticle(Vector3 where, Vector3 v)
        {
            // One anchor per system: each call replaces it, so every live particle moves to the
            // newest anchor at the next Draw. The Z component of the velocity is dropped.
            particleStartPosition = where;
            AddParticles(Vector2.Zero, new Vector2(v.X, v.Y));
        }

        public override void AddParticles(Vector2 where, Vector2 v)
        {
            // The upper bound of Next is exclusive, so maxNumParticles is reached only when it
            // equals the minimum, and any particles beyond the free queue are skipped without
            // notice.
            int numParticles = dBase.random.Next(minNumParticles, maxNumParticles);

            for (int i = 0; i < numParticles; i++)
                if (freeParticles.Count > 0)
                {
                    p = freeParticles.Dequeue();
                    InitializeParticle(p, where, v);
                }
        }
    }
}
