/*
 * Configures a confetti-textured ParticleSystem3D that is enabled on construction: up to 130 white
 * particles lasting 2 seconds, launched upward at 6–13 with no horizontal speed or gravity and
 * spinning between -1 and 1.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace AvatarPunch
{
    public class cParticulasCelebracionPequenas4 : ParticleSystem3D
    {
       
        public cParticulasCelebracionPequenas4(cBase dBase, List<ParticleSystem3D> listaParticulas)
            : base(dBase, listaParticulas)
        {
           enabled = true;
        }
  



        /// <summary>
        /// Fill in the settings for the confetti particle effect.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            
            settings.TextureName = "Particulas/confeti_4";

            settings.MaxParticles = 130;

            settings.MinColor = Color.White;
            settings.MaxColor = Color.White;

            settings.Duration = TimeSpan.FromSeconds(2);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 6;
            settings.MaxVerticalVelocity = 13;

            settings.Gravity = new Vector3(0, 0, 0);
            settings.EndVelocity = 13;

            settings.MinRotateSpeed = -1;
            settings.MaxRotateSpeed = 1;

            // The start and end size ranges are identical, both 0.25–0.5, so the sizes do not
            // trend larger or smaller over a particle's life.
            settings.MinStartSize = .25f;
            settings.MaxStartSize = .5f;

            settings.MinEndSize = .25f;
            settings.MaxEndSize = .5f;
        }
    }
}
