using System;
using Microsoft.Xna.Framework;

namespace AvatarPunch
{
    // Helper for emitting particles into a ParticleSystem3D, given the 
    // position of the emitter in 3d space.
    public class ParticleEmitter
    {
        /// <summary>
        /// Emits particles into a ParticleSystem3D along the emitter's path.
        /// </summary>
        ParticleSystem3D particleSystem;
        float timeBetweenParticles;
        Vector3 previousPosition;
        float timeLeftOver;

        // Constructs a new ParticleEmitter, given a reference to the particle system to 
        // create particles in, at which rate to create them, and where the emitter
        // begins.
        public ParticleEmitter(ParticleSystem3D particleSystem, float particlesPerSecond, Vector3 initialPosition)
        {
            this.particleSystem = particleSystem;
            // particlesPerSecond must be positive. For example, 50 per second gives 0.02 s between
            // particles.
            this.timeBetweenParticles = 1.0f / particlesPerSecond;
            this.previousPosition = initialPosition;
        }

        // Updates the ParticleEmitter, given the current game time and the position of the
        // emitter.
        public void Update(GameTime gameTime, Vector3 newPosition)
        {
            if (gameTime == null)
                throw new ArgumentNullException("gameTime");

            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Only emit when the time step is valid
            if (dt > 0)
            {
                // Work out how fast we are moving since the last update, this will give the
                // velocity.
                Vector3 velocity = (newPosition - previousPosition) / dt;
                // Add the time difference to the amount of leftOver time.
                float timeToSpend = timeLeftOver + dt;
                // Starts negative by the carried-over time, so spacing continues evenly from the
                // last particle of the previous frame.
                float currentTime = -timeLeftOver;

                // Emit particles spaced evenly along the path travelled this frame
                while (timeToSpend > timeBetweenParticles)
                {
                    currentTime += timeBetweenParticles;
                    timeToSpend -= timeBetweenParticles;

                    // mu is in (0, 1]. With a leftover of 0.01, dt 0.016 and an interval of 0.02,
                    // one particle is emitted at mu 0.625, and 0.006 is carried over.
                    float mu = currentTime / dt;

                    Vector3 pos = Vector3.Lerp(previousPosition, newPosition, mu);

                    particleSystem.AddParticle(pos, velocity);
                }

                timeLeftOver = timeToSpend;
            }

            // Updated even when dt is zero, so the next interpolation starts from the latest
            // position.
            previousPosition = newPosition;
        }
    }
}
