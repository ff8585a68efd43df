/*
 * Plays a content video and shows its frames on a full-screen 2D quad that can be faded. Play
 * starts the loaded video; each frame Update copies the player's current frame into the quad and
 * Draw renders it.
 */
using AvatarPunch;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

public class cVideo
    {
        private VideoPlayer videoPlayer;
        private Video video;
        private cObject2D fondo;

        public cVideo(cBase dBase, 
                       string videoName, 
                       int estimatedNumFrames, 
                       float frameRate, 
                       float totalVideoTime)
        {
            fondo = new cObject2D(dBase, "invisible", new Vector2(512, -384), new Vector2(1024, 768));
            
            video = dBase.game.Content.Load<Video>("Video/" + videoName);
            videoPlayer = new VideoPlayer();
        }

        public void IncrementarFading(float f)
        {
            fondo.IncrementarFading(f);
        }
        public void DecrementarFading(float f)
        {
            fondo.DecrementarFading(f);
        }
        public float Fading
        {
            set { fondo.Fading = value; }
            get { return fondo.Fading; }
        }

        /// <summary>
        /// Current frame of the playing video as given by the VideoPlayer.
        /// </summary>
        public Texture2D Texture { get { return videoPlayer.GetTexture(); } }
        public void Play() { videoPlayer.Play(video); }
        public void Pause() { videoPlayer.Pause(); }
        public void Stop() { videoPlayer.Stop(); }
        /// <summary>
        /// True only while the player is in the Playing state, so paused or stopped both give
        /// false.
        /// </summary>
        public bool IsPlaying()
        {
            return (videoPlayer.State == MediaState.Playing);
        }

        /// <summary>
        /// Must run before Draw each frame, otherwise the quad shows the previously copied frame.
        /// </summary>
        public void Update()
        {
            fondo.Texture = Texture;
        }
        public void Draw() 
        {
            fondo.Draw();
        }
    }
