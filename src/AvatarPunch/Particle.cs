/*
 * Models one moving particle whose state is advanced by explicit time steps. Initialize resets its
 * motion, lifetime and scale, and Update integrates acceleration into velocity and velocity into
 * position. Active reports whether the particle has outlived its lifetime. The shared cBase is
 * used only for its random generator, when picking a starting angle.
 */
using Microsoft.Xna.Framework;

namespace AvatarPunch
{
    public class Particle
    {
        private cBase dBase;

        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;
        private float lifetime;
        private float timeSinceStart;
        private float scale;
        private float rotation;
        private float rotationSpeed;
        private bool rotationEnabled = true;

        public Particle(cBase dBase, bool rotationEnabled)
        {
            this.dBase = dBase;
            this.rotationEnabled = rotationEnabled;
        }

        public float Lifetime
        {
            get { return lifetime; }
            set { lifetime = value; }
        }

        public float TimeSinceStart
        {
            get { return timeSinceStart; }
            set { timeSinceStart = value; }
        }

        public float Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        public float Rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        public float RotationSpeed
        {
            get { return rotationSpeed; }
            set { rotationSpeed = value; }
        }

        public bool Active
        {
            // This becomes false once accumulated time reaches the lifetime: with Lifetime 1 and
            // steps of 0.25, the fourth Update makes the particle inactive.
            get { return TimeSinceStart < Lifetime; }
        }

        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration, float lifetime, float scale, float rotationSpeed)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            RotationSpeed = rotationSpeed;

            TimeSinceStart = 0.0f;

            if (rotationEnabled)
            {
                // The starting angle is drawn uniformly in [0, 2π). With rotation disabled, the
                // previous Rotation is kept.
                Rotation = MathHelper.TwoPi * (float)dBase.random.NextDouble();
            }
        }

        public void Update(float dt)
        {
            // Velocity is updated first, so the new velocity already moves the position in the
            // same step.
            Velocity += Acceleration * dt;
            Position += Velocity * dt;

            if (rotationEnabled)
            {
                Rotation += RotationSpeed * dt;
            }

            TimeSinceStart += dt;
        }
    }
}
