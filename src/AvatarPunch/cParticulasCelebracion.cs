/*
 * Configures a celebration particle effect from the "Particulas/viento" texture, with up to 130
 * particles tinted between red and yellow that live two seconds each. Every velocity range, the
 * end velocity and gravity are zero, so these settings give the particles no motion of their own.
 * The particles spin between -40 and 40, and their size stays in the same 20 to 30 range from
 * start to end.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AvatarPunch
{
    /// <summary>
    /// Custom particle system for creating the celebration effect.
    /// </summary>
    public class cParticulasCelebracion : ParticleSystem3D
    {
        public cParticulasCelebracion(cBase dBase, List<ParticleSystem3D> listaParticulas)
            : base(dBase, listaParticulas)
        {
            this.enabled = true;
        }

        /// <summary>
        /// Set the particle system configuration.
        /// </summary>
        protected override void InitializeSettings(ParticleSettings settings)
        {
            settings.TextureName = "Particulas/viento";

            settings.MaxParticles = 130;

            settings.MinColor = Color.Red;
            settings.MaxColor = Color.Yellow;
            settings.Duration = TimeSpan.FromSeconds(2);

            settings.MinHorizontalVelocity = 0;
            settings.MaxHorizontalVelocity = 0;

            settings.MinVerticalVelocity = 0;
            settings.MaxVerticalVelocity = 0;

            settings.Gravity = new Vector3(0, 0, 0);

            settings.EndVelocity = 0f;

            settings.MinRotateSpeed = -40;
            settings.MaxRotateSpeed = 40;

            settings.MinStartSize = 20;
            settings.MaxStartSize = 30;
            settings.MinEndSize = 20;
            settings.MaxEndSize = 30;

        }
    }
}
