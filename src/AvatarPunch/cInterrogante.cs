/*
 * Configures a stationary single-particle effect with the interrogante texture: zero speed,
 * acceleration and rotation, lifetime 0.25 and a fixed scale of 0.009, alpha-blended and drawn
 * through the perspective projection of cParticleSystemFake3D.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace AvatarPunch
{
    public class cInterrogante : cParticleSystemFake3D
    {     
        /// <summary>
        /// Passes false as rotationEnabled to the base.
        /// </summary>
        public cInterrogante(cBase dBase, List<ParticleSystem3D> listaParticulas)
            : base(dBase, false)
        {
        
        }

        protected override void InitializeConstants()
        {
            textureFilename = "Texturas/Particulas/interrogante";        

            minInitialSpeed = 0;
            maxInitialSpeed = 0;

            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 0.25f;
            maxLifetime = 0.25f;

            minScale = 0.009f;
            maxScale = 0.009f;

            // With both bounds at 1, Next(1,1) in the base returns 1, so each emission gives
            // exactly one particle.
            minNumParticles = 1;
            maxNumParticles = 1;

            minRotationSpeed = 0;
            maxRotationSpeed = 0;

            blendState = BlendState.AlphaBlend;            

        }

        protected override void InitializeParticle(Particle p, Vector2 where, Vector2 v)
        {
            base.InitializeParticle(p, where, v);
            
        }
    }
}
