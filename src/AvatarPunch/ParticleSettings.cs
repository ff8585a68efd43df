/*
 * Holds the tweakable values for one particle system, each with a default that a subclass's
 * InitializeSettings can overwrite: texture, particle cap, lifetime, gravity, end velocity, blend
 * state, and paired Min/Max values for velocity, color, rotation speed and size.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace AvatarPunch
{
    /// <summary>
    /// Settings class describes all the tweakable options used
    /// to control the appearance of a particle system.
    /// </summary>
    public class ParticleSettings
    {
        public string TextureName;

        /// <summary>
        /// Defaults to 100 particles, and every particle system in this code raises it to 130.
        /// </summary>
        public int MaxParticles = 100;

        public TimeSpan Duration = TimeSpan.FromSeconds(1);
        public float DurationRandomness;

        public float EmitterVelocitySensitivity = 1;

        public float MinHorizontalVelocity;
        public float MaxHorizontalVelocity;

        public float MinVerticalVelocity;
        public float MaxVerticalVelocity;

        public Vector3 Gravity = Vector3.Zero;

        public float EndVelocity = 1;

        public Color MinColor = Color.White;
        public Color MaxColor = Color.White;

        public float MinRotateSpeed;
        public float MaxRotateSpeed;

        public float MinStartSize = 100;
        public float MaxStartSize = 100;

        public float MinEndSize = 100;
        public float MaxEndSize = 100;

        public BlendState BlendState = BlendState.NonPremultiplied;
    }
}
