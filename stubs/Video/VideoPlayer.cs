// Stand-in for XNA's Microsoft.Xna.Framework.Media.VideoPlayer, which MonoGame DesktopGL lacks.
// It plays a Video in real time without decoding it: the state is Playing until the video's
// duration has passed, and every frame is blank.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class VideoPlayer
    {
        private Video video;
        private Texture2D fotograma;
        private Stopwatch reloj = new Stopwatch();
        private bool detenido = true;

        public MediaState State
        {
            get
            {
                if (detenido || reloj.Elapsed >= video.Duration)
                    return MediaState.Stopped;
                return reloj.IsRunning ? MediaState.Playing : MediaState.Paused;
            }
        }

        /// <summary>
        /// Starts the video from the beginning, or goes on from where Pause held it.
        /// </summary>
        public void Play(Video video)
        {
            if (video != this.video || State == MediaState.Stopped)
            {
                this.video = video;
                fotograma = null;
                reloj.Reset();
            }
            detenido = false;
            reloj.Start();
        }

        public void Pause()
        {
            reloj.Stop();
        }

        public void Stop()
        {
            reloj.Stop();
            detenido = true;
        }

        public Texture2D GetTexture()
        {
            if (fotograma == null)
                fotograma = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
            return fotograma;
        }
    }
}
