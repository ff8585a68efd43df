// Stand-in content reader for the Video stand-in. The .xnb payload is the frame width and height
// (Int32 each), the duration in seconds and the frame rate (Single each).
using System;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            int width = input.ReadInt32();
            int height = input.ReadInt32();
            float duration = input.ReadSingle();
            float framesPerSecond = input.ReadSingle();
            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            return new Video(graphics.GraphicsDevice, width, height, framesPerSecond, TimeSpan.FromSeconds(duration));
        }
    }
}
