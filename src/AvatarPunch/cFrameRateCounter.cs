/*
 * Accumulates game time and, once more than a second has built up, copies frameCounter into
 * frameRate and resets it; subtracting one second keeps the leftover time.
 */
using System;
using Microsoft.Xna.Framework;

namespace AvatarPunch
{
public class cFrameRateCounter
    {
        int frameRate;
        int frameCounter;
        TimeSpan elapsedTime = TimeSpan.Zero;
        
        public void Update(GameTime gameTime)
        {
            elapsedTime += gameTime.ElapsedGameTime;

            if (elapsedTime > TimeSpan.FromSeconds(1))
            {
                elapsedTime -= TimeSpan.FromSeconds(1);
                frameRate = frameCounter;
                frameCounter = 0;
            }
        }
    }
}
