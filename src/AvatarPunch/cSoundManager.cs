/*
 * Holds the global music and effects levels and the list of every cSound created, and pushes level
 * changes to those sounds. Setting VolumenMusica or VolumenFx clamps the value between zero and
 * the loaded cap, then calls ActualizarSonidoPorCambio on each registered sound, which clamps
 * again with that sound's own limits. Each frame, Update caps the levels and tracks whether the
 * game owns the media player, muting both levels while it does not. It also re-pushes all volumes
 * on a timer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;

namespace AvatarPunch
{
    public class cSoundManager
    {
        private cBase dBase;
        private List<cSound> listaSonidos = new List<cSound>();
        private float volumenMusica = 0.45f;
        private float volumenFx = 1;
        /// <summary>
        /// These are the caps for the live levels; the setters never let volumenMusica or volumenFx
        /// exceed them.
        /// </summary>
        public float VolumenMusicaCargadaDeDisco=0.45f;
        public float VolumenFxCargadaDeDisco=1f;
        /// <summary>
        /// While true, the caps stay as set; once false, Update raises both caps to 1 every frame.
        /// </summary>
        public bool BloqueoMaximosPorCarga=true;
        private enum cEstadosZune{noSeSabe,desactivado,activado};
        /// <summary>
        /// Starts at noSeSabe, so the first Update always picks either muted or loaded levels from
        /// the media-player state.
        /// </summary>
        private cEstadosZune estadosZune;
        private cTimer temporizadorActualizacionSonidosPorCambio;
        /// <summary>
        /// Interval loaded into the refresh timer after each forced re-push.
        /// </summary>
        private float tiempoActualizacionSonidosPorCambio = 0.25f;

        public cSoundManager(cBase dBase)
        {
            this.dBase = dBase;
            temporizadorActualizacionSonidosPorCambio = new cTimer();
        }

        public float VolumenMusica
        {
            get { return volumenMusica; }
            // Example: with the cap at 0.45, setting 0.8 stores 0.45 and setting -1 stores 0.
            set { volumenMusica = value; 
                if (volumenMusica <= 0) volumenMusica = 0;
                if (volumenMusica >= VolumenMusicaCargadaDeDisco) volumenMusica = VolumenMusicaCargadaDeDisco;
                
                ActualizarSonidosPorCambio(); 
            }
        }

        public float VolumenFx
        {
            get { return volumenFx; }
            set { volumenFx = value;
                if (volumenFx <= 0) volumenFx = 0;
                if (volumenFx >= VolumenFxCargadaDeDisco) volumenFx = VolumenFxCargadaDeDisco;
                ActualizarSonidosPorCambio();
            }
        }

        /// <summary>
        /// Called by each cSound constructor. The list keeps every sound added and nothing here
        /// removes them.
        /// </summary>
        public void Add(cSound s) { listaSonidos.Add(s); }
       
        public void Reset()
        {
           
        }

        private void ActualizarSonidosPorCambio()
        {
            // Each sound picks the music or effects level according to its own TipoSonido.
            for (int i = 0; i < listaSonidos.Count; i++)
            {
                listaSonidos[i].ActualizarSonidoPorCambio();
            }
        }

        public void StopAllSounds()
        {
            for (int i = 0; i < listaSonidos.Count; i++)
            {
                listaSonidos[i].Stop();
            }
        }

        public  void Update()
        {
            // While the lock is on, the live volumes are forced back to the loaded caps every
            // frame, unless the player's own music holds the media player and keeps them muted.
            // When it is off, both caps open up to 1.
            if (BloqueoMaximosPorCarga)
            {
                if (MediaPlayer.GameHasControl)
                {
                    volumenMusica = VolumenMusicaCargadaDeDisco;
                    volumenFx = VolumenFxCargadaDeDisco;
                }
            }
            else
            {
                VolumenMusicaCargadaDeDisco = 1;
                VolumenFxCargadaDeDisco = 1;
            }
            
            
            // After the first frame, transitions fire only when GameHasControl changes. Losing
            // control mutes both levels and moves to activado; regaining it restores the loaded
            // caps and moves to desactivado.
            switch (estadosZune)
            {
                case cEstadosZune.noSeSabe:
                    if (!MediaPlayer.GameHasControl)
                    {
                        VolumenMusica = 0;
                        VolumenFx = 0;
                        ActualizarSonidosPorCambio();
                        estadosZune = cEstadosZune.activado;
                    }
                    else
                    {
                        VolumenMusica = VolumenMusicaCargadaDeDisco;
                        VolumenFx = VolumenFxCargadaDeDisco;
                        ActualizarSonidosPorCambio();
                        estadosZune = cEstadosZune.desactivado;
                    }
                    break;
                case cEstadosZune.desactivado:
                    if (!MediaPlayer.GameHasControl)
                    {
                        VolumenMusica = 0;
                        VolumenFx = 0;
                        ActualizarSonidosPorCambio();
                        estadosZune = cEstadosZune.activado;
                    }
                    break;
                case cEstadosZune.activado:
                    if (MediaPlayer.GameHasControl)
                    {
                        VolumenMusica = VolumenMusicaCargadaDeDisco;
                        VolumenFx = VolumenFxCargadaDeDisco;
                        ActualizarSonidosPorCambio();
                        estadosZune = cEstadosZune.desactivado;
                    }
                    break;


            }
            // When the timer reports zero, every sound is re-pushed and the timer is re-armed with
            // tiempoActualizacionSonidosPorCambio, before it advances by this frame's GameTime.
            if (temporizadorActualizacionSonidosPorCambio.GetZero())
            {
                ActualizarSonidosPorCambio(); //lo hacemos por seguridad para que se recalculen, por algun error de calculo de tiempo al reiniciar
                temporizadorActualizacionSonidosPorCambio.ActualTime=tiempoActualizacionSonidosPorCambio;
            }
            temporizadorActualizacionSonidosPorCambio.Update(dBase.GameTime);
        }
    }
}
