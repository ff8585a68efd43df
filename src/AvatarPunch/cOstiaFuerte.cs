/*
 * Configures a stationary single-particle effect with the ostia texture, matching the
 * question-mark effect except for its larger fixed scale of 0.013 and construction with
 * rotationEnabled true, although both of its rotation speeds are 0.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;

namespace AvatarPunch
{
    public class cOstiaFuerte : cParticleSystemFake3D
    {        
        public cOstiaFuerte(cBase dBase, List<ParticleSystem3D> listaParticulas)
            : base(dBase, true)
        {
        
        }

        protected override void InitializeConstants()
        {
            textureFilename = "Texturas/Particulas/ostia";        

            minInitialSpeed = 0;
            maxInitialSpeed = 0;

            minAcceleration = 0;
            maxAcceleration = 0;

            minLifetime = 0.25f;
            maxLifetime = 0.25f;

            minScale = 0.013f;
            maxScale = 0.013f;

            // Equal bounds make Next(1,1) yield 1, so each AddParticle call emits one particle.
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
