/*
 * Configures a third confetti effect from "Particulas/confeti_3": up to 130 white particles living
 * two seconds. They get a vertical velocity between 6 and 13 and an end velocity of 13, with no
 * horizontal speed or gravity. They spin between -1 and 1 and keep sizes of 0.25 to 0.5 from start
 * to end.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AvatarPunch
{
    /// <summary>
    /// Custom particle system for creating the confetti effect.
    /// </summary>
    public class cParticulasCelebracionPequenas3 : ParticleSystem3D
    {
        public cParticulasCelebracionPequenas3(cBase dBase, List<ParticleSystem3D> listaParticulas)
            : base(dBase, listaParticulas)
        {
            this.enabled = true;
        }

        /// <summary>
        /// Set the particle system configuration.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            // Apart from this texture name, the settings match the first confetti system exactly.
            settings.TextureName = "Particulas/confeti_3";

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

            settings.MinStartSize = 0.25f;
            settings.MaxStartSize = 0.5f;
            settings.MinEndSize = 0.25f;
            settings.MaxEndSize = 0.5f;
        }
    }
}
