// Stand-in for XNA's Microsoft.Xna.Framework.Media.Video, which MonoGame DesktopGL lacks.
// It decodes nothing: a video is its frame size, frame rate and duration, read from its .xnb.
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        internal Video(GraphicsDevice graphicsDevice, int width, int height, float framesPerSecond, TimeSpan duration)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            FramesPerSecond = framesPerSecond;
            Duration = duration;
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public float FramesPerSecond { get; private set; }
        public TimeSpan Duration { get; private set; }
    }
}
