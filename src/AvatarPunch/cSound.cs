/*
 * Wraps one SoundEffect loaded from the Sound content folder, together with a SoundEffectInstance
 * used when the sound must be stopped, paused or queried. Each cSound registers itself with the
 * shared SoundManager on construction; the manager later pushes the music or effects level into it
 * through ActualizarSonidoPorCambio. Volume is clamped by volumeMin and volumeMax, and both limits
 * are themselves kept in [0, 1].
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
#endregion

namespace AvatarPunch
{
    public class cSound
    {
        private cBase dBase;
        private String soundName = "ERROR -> SOUND NAME NO DEFINIDO";
        private SoundEffect soundEffect;
        private SoundEffectInstance soundEffectInstance;
        private float volume = 1f;
        private float volumeMax = 1f;
        private float volumeMin;

        /// <summary>
        /// When false, Play goes through SoundEffect.Play, and Stop and Pause do not reach those
        /// playbacks because they act only on soundEffectInstance.
        /// </summary>
        private bool instanced;

        public enum cTipoSonido {music, fx};
        private cTipoSonido tipoSonido = cTipoSonido.fx;

        public cSound(cBase dBase, String soundName, bool instanced)
        {
            this.dBase = dBase;
            this.soundName = soundName;
            this.instanced = instanced;
            Load();
            dBase.SoundManager.Add(this);
        }

        public void RestartAndPlay()
        {
            Stop();
            Play();
        }

        public cTipoSonido TipoSonido
        {
            set { tipoSonido = value; }
        }

        private void Load()
        {
            try
            {
            // The null check makes Load a no-op once the effect exists. The instance is created
            // alongside the effect even for non-instanced sounds.
            if (soundEffect == null)
            {
                soundEffect = dBase.game.Content.Load<SoundEffect>("Sound/" + soundName);
                soundEffectInstance = soundEffect.CreateInstance();
            }
            }
            catch
            {
                cBase.LanzarExcepcion("ERROR -> ha petado en la carga del sonido Sound/" + soundName);
            }
        }

        public void PlayEnBaseARelacionDistancia(float relacionDistancia)
        {
            // The distance ratio doubles as the volume: 0.6 plays at 0.6 after clamping, while 0
            // or less stops playback and sets volume 0, which the clamp lifts to volumeMin.
            if (relacionDistancia > 0) Play();
            else Stop();
            Volume = relacionDistancia ;
        }

        public void Play()
        {
            if (instanced)
            {
                soundEffectInstance.Play();
                soundEffectInstance.Volume = volume;
            }
            else
                soundEffect.Play(volume, 0, 0);
        }

        public bool IsPlaying
        {
            get
            {
                // Non-instanced sounds are reported through LanzarExcepcion, and then the instance
                // state is read anyway.
                if (!instanced)
                {
                    cBase.LanzarExcepcion("ERROR EN IsPlaying -> THE SOUND IS NO INSTANCED");
                }
                return soundEffectInstance.State == SoundState.Playing;
            }
        }

        public void Pause()
        {
            if (soundEffectInstance != null) soundEffectInstance.Pause();
        }

        public void Stop()
        {
            if (soundEffectInstance != null) soundEffectInstance.Stop();
        }

        public float Volume
        {
            set
            {
                volume = value;
                ComprobarLimitesVolumenYAsignar();
            }
        }

        private void ComprobarLimitesVolumenYAsignar()
        {
            // The minimum is applied first, so if volumeMin exceeds volumeMax the result is
            // volumeMax. For example, min 0.8, max 0.5 and volume 0.3 goes to 0.8, then ends at
            // 0.5.
            if (volume <= volumeMin) volume = volumeMin;
            if (volume >= volumeMax) volume = volumeMax;

            if (soundEffectInstance != null) soundEffectInstance.Volume = volume;
        }

        public float VolumeMin
        {
            set
            {
                // The limit is forced into [0, 1], and the current volume is re-clamped at once.
                volumeMin = value;
                if (volumeMin <= 0) volumeMin = 0;
                if (volumeMin >= 1) volumeMin = 1;
                ComprobarLimitesVolumenYAsignar();
            }
        }
        public float VolumeMax
        {
            set
            {
                volumeMax = value;
                if (volumeMax <= 0) volumeMax = 0;
                if (volumeMax >= 1) volumeMax = 1;
                ComprobarLimitesVolumenYAsignar();
            }
        }

        public void ActualizarSonidoPorCambio()
        {
            // Chooses which manager level applies. Sounds default to fx, so music has to be marked
            // through TipoSonido.
            switch (tipoSonido)
            {
                case cTipoSonido.fx:
                    Volume =dBase.SoundManager.VolumenFx;
                    break;
                case cTipoSonido.music:
                    Volume =dBase.SoundManager.VolumenMusica;
                    break;
            }
        }

    }
}
