/*
 * Configures the short hit effect: up to 130 white particles from "Particulas/superHostias" that
 * last half a second. Their velocity ranges, end velocity and gravity are all zero, and they spin
 * fast, between -40 and 40.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AvatarPunch
{
    /// <summary>
    /// Custom particle system for creating the hit effect.
    /// </summary>
    class cSuperHostias : ParticleSystem3D
    {
        public cSuperHostias(cBase dBase, List<ParticleSystem3D> listaParticulas)
            : base(dBase, listaParticulas)
        {
            this.enabled = true;
        }

        /// <summary>
        /// Set the particle system configuration.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particulas/superHostias";

            settings.MaxParticles = 130;

            settings.MinColor = Color.White;
            settings.MaxColor = Color.White;

            settings.Duration = TimeSpan.FromSeconds(0.5f);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            settings.Gravity = new Vector3(0, 0, 0);

            settings.EndVelocity = 0;

            settings.MinRotateSpeed = -40;
            settings.MaxRotateSpeed = 40;

            // Start sizes of 3 to 4 are all larger than end sizes of 0.5 to 1, so every particle
            // ends its half-second life smaller than it began.
            settings.MinStartSize = 4;
            settings.MaxStartSize = 3;
            settings.MinEndSize = 1;
            settings.MaxEndSize = 0.5f;
        }
    }
}
