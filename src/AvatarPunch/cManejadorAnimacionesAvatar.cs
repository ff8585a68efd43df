/*
 * Loads a fixed set of avatar animation clips for one fighter and plays whichever clip belongs to
 * the current action. The constructor calls LoadAnimationData once per action; that method appends
 * the clip to one of two lists and records the action's type and its index in that list in two
 * dictionaries. Every other member looks up the current action in both dictionaries to find its
 * clip. Activate switches the action, sets the blocking flag and the frame rate, and rewinds the
 * clip through Reset. Update must then run each frame to advance the clip, refresh
 * CurrentBoneTransforms and clear the blocking flag when the clip ends or wraps.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;


namespace AvatarPunch
{
    public class cManejadorAnimacionesAvatar
    {
        /// <summary>
        /// custom and customLoop have no case in any switch here: such an action is registered with
        /// index 0 and no clip, GetActualAnimationBoneTransforms returns null for it, and Reset and
        /// Update do nothing for it.
        /// </summary>
        public enum cAnimationType { standar, custom, customLoop, customExtended, customExtendedLoop };

        /// <summary>
        /// The constructor registers every value below, so each one has a clip. guardia is the
        /// first value, which also makes it the default of currentAction.
        /// </summary>
        public enum cAnimationAction
        {
            guardia,
            cabezaIzquierda,
            cabezaDerecha,
            cabezaArriba,
            cabezaAtras,
            abdomenIzquierda,
            abdomenDerecha,
            pajaritosIda,
            pajaritosBucle,
            pajaritosVuelta,
            caerse,
            quedarseEnSuelo,
            levantarse,
            comenzarLucha1,
            comenzarLucha2,
            comenzarLucha3,
            esquivaIzquierdaIda,
            esquivaIzquierdaVuelta,
            esquivaDerechaIda,
            esquivaDerechaVuelta,
            bloqueoAbajoIda,
            bloqueoAbajoVuelta,
            bloqueoAbajoBucle,
            bloqueoArribaIda,
            bloqueoArribaVuelta,
            bloqueoArribaBucle,
            circularIzquierdaIda,
            circularIzquierdaVuelta,
            circularDerechaIda,
            circularDerechaVuelta,
            diagonalIzquierdaArribaIda,
            diagonalIzquierdaArribaVuelta,
            diagonalDerechaArribaIda,
            diagonalDerechaArribaVuelta,
            diagonalIzquierdaAbajoIda,
            diagonalIzquierdaAbajoVuelta,
            diagonalDerechaAbajoIda,
            diagonalDerechaAbajoVuelta,
            ganchoDerechaIda,
            ganchoDerechaVuelta,
            contraataqueIzquierdaIda,
            contraataqueIzquierdaVuelta,
            contraataqueDerechaIda,
            contraataqueDerechaVuelta,
            victoriaIda,
            victoriaBucle,
            muerteSegura,
            muerteSeguraCircularIzquierda,
            muerteSeguraCircularDerecha,                     
            punetazoRapidoIda,
            punetazoRapidoVuelta
        };

        /// <summary>
        /// Supplies the content manager (dBase.game.Content) that loads clips and the GameTime that
        /// Update advances them by.
        /// </summary>
        private cBase dBase;

        /// <summary>
        /// Stays null until the first Update call.
        /// </summary>
        private IList<Matrix> currentBoneTransforms;

        /// <summary>
        /// Holds clips of type standar, which LoadAnimationData takes ready-made from its caller.
        /// The constructor loads none of this type.
        /// </summary>
        public List<AvatarAnimation> listaAnimacionesStandar = new List<AvatarAnimation>();
        /// <summary>
        /// Clips are appended in load order, so the position of a clip in this list is the
        /// sub-index stored for its action.
        /// </summary>
        private List<AvatarAnimationEx> listaAnimacionesCustomExtendedidas = new List<AvatarAnimationEx>();

        /// <summary>
        /// Together with the next dictionary, this maps an action to a list (chosen by its type)
        /// and a position in that list. Both are filled in the same call, so they always hold the
        /// same keys.
        /// </summary>
        private Dictionary<cAnimationAction, cAnimationType> diccionarioTiposAnimaciones = new Dictionary<cAnimationAction, cAnimationType>();
        private Dictionary<cAnimationAction, int> diccionarioSubIndicesAnimaciones = new Dictionary<cAnimationAction, int>();
        
        /// <summary>
        /// Never assigned before the first Activate, so it starts as guardia. Because Activate only
        /// acts on a change, a first Activate(guardia, ...) does not set the flag or the speed and
        /// does not call Reset.
        /// </summary>
        cAnimationAction currentAction;

        public AvatarExpression CustomExpression = new AvatarExpression();

        /// <summary>
        /// Set by Activate and cleared by Update once the clip finishes (or, for a standard clip,
        /// on its first update).
        /// </summary>
        bool animacionBloqueanteActivada;

        /// <summary>
        /// Loads every clip from the folder "Animaciones" + sufix. For example, a sufix of "2"
        /// reads "Animaciones2/guardia". If any load fails, LoadAnimationData throws and the object
        /// is never built. Only guardia, bloqueoAbajoBucle, bloqueoArribaBucle and victoriaBucle
        /// are registered as looping.
        /// </summary>
        public cManejadorAnimacionesAvatar(cBase dBase, string sufix)
        {
            this.dBase = dBase;
            LoadAnimationData("Animaciones"+sufix+"/guardia", cAnimationAction.guardia, cAnimationType.customExtendedLoop, null);
            LoadAnimationData("Animaciones"+sufix+"/cabezaIzquierda", cAnimationAction.cabezaIzquierda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones"+sufix+"/cabezaDerecha", cAnimationAction.cabezaDerecha, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/cabezaArriba", cAnimationAction.cabezaArriba, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones"+sufix+"/cabezaAtras", cAnimationAction.cabezaAtras, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/abdomenIzquierda", cAnimationAction.abdomenIzquierda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/abdomenDerecha", cAnimationAction.abdomenDerecha, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones"+sufix+"/pajaritosIda", cAnimationAction.pajaritosIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/pajaritosBucle", cAnimationAction.pajaritosBucle, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/pajaritosVuelta", cAnimationAction.pajaritosVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/caerse", cAnimationAction.caerse, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/quedarseEnSuelo", cAnimationAction.quedarseEnSuelo, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/levantarse", cAnimationAction.levantarse, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones"+sufix+"/comenzarLucha1", cAnimationAction.comenzarLucha1, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones"+sufix+"/comenzarLucha2", cAnimationAction.comenzarLucha2, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones"+sufix+"/comenzarLucha3", cAnimationAction.comenzarLucha3, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/bloqueoAbajoIda", cAnimationAction.bloqueoAbajoIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/bloqueoAbajoVuelta", cAnimationAction.bloqueoAbajoVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/bloqueoAbajoBucle", cAnimationAction.bloqueoAbajoBucle, cAnimationType.customExtendedLoop, null);
            LoadAnimationData("Animaciones" + sufix + "/bloqueoArribaIda", cAnimationAction.bloqueoArribaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/bloqueoArribaVuelta", cAnimationAction.bloqueoArribaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/bloqueoArribaBucle", cAnimationAction.bloqueoArribaBucle, cAnimationType.customExtendedLoop, null);
            LoadAnimationData("Animaciones" + sufix + "/circularIzquierdaIda", cAnimationAction.circularIzquierdaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/circularIzquierdaVuelta", cAnimationAction.circularIzquierdaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/circularDerechaIda", cAnimationAction.circularDerechaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/circularDerechaVuelta", cAnimationAction.circularDerechaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/diagonalIzquierdaArribaIda", cAnimationAction.diagonalIzquierdaArribaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/diagonalIzquierdaArribaVuelta", cAnimationAction.diagonalIzquierdaArribaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/diagonalDerechaArribaIda", cAnimationAction.diagonalDerechaArribaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/diagonalDerechaArribaVuelta", cAnimationAction.diagonalDerechaArribaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/diagonalIzquierdaAbajoIda", cAnimationAction.diagonalIzquierdaAbajoIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/diagonalIzquierdaAbajoVuelta", cAnimationAction.diagonalIzquierdaAbajoVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/diagonalDerechaAbajoIda", cAnimationAction.diagonalDerechaAbajoIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/diagonalDerechaAbajoVuelta", cAnimationAction.diagonalDerechaAbajoVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/ganchoDerechaIda", cAnimationAction.ganchoDerechaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/ganchoDerechaVuelta", cAnimationAction.ganchoDerechaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones"+sufix+"/punetazoRapidoIda", cAnimationAction.punetazoRapidoIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones"+sufix+"/punetazoRapidoVuelta", cAnimationAction.punetazoRapidoVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/esquivaIzquierdaIda", cAnimationAction.esquivaIzquierdaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/esquivaIzquierdaVuelta", cAnimationAction.esquivaIzquierdaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/esquivaDerechaIda", cAnimationAction.esquivaDerechaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/esquivaDerechaVuelta", cAnimationAction.esquivaDerechaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/contraataqueIzquierdaIda", cAnimationAction.contraataqueIzquierdaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/contraataqueIzquierdaVuelta", cAnimationAction.contraataqueIzquierdaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/contraataqueDerechaIda", cAnimationAction.contraataqueDerechaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/contraataqueDerechaVuelta", cAnimationAction.contraataqueDerechaVuelta, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/victoriaIda", cAnimationAction.victoriaIda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/victoriaBucle", cAnimationAction.victoriaBucle, cAnimationType.customExtendedLoop, null);
            LoadAnimationData("Animaciones" + sufix + "/muerteSegura", cAnimationAction.muerteSegura, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/muerteSeguraCircularIzquierda", cAnimationAction.muerteSeguraCircularIzquierda, cAnimationType.customExtended, null);
            LoadAnimationData("Animaciones" + sufix + "/muerteSeguraCircularDerecha", cAnimationAction.muerteSeguraCircularDerecha, cAnimationType.customExtended, null);
        }


        /// <summary>
        /// Bone poses saved by the last Update call. The value is null before any update.
        /// </summary>
        public IList<Matrix> CurrentBoneTransforms
        {
            get { return currentBoneTransforms; }
        }


        public cAnimationAction CurrenAction
        {
            get { return currentAction; }
        }

        /// <summary>
        /// Callers can read this to tell whether the current action is still marked as blocking.
        /// </summary>
        public bool AnimacionBloqueanteActivada
        {
            get { return animacionBloqueanteActivada; }
        }


        /// <summary>
        /// Reads the current clip's bones directly without advancing it. Returns null when the
        /// action is not registered or its type has no list.
        /// </summary>
        public IList<Matrix> GetActualAnimationBoneTransforms()
        {
            cAnimationType tipo = cAnimationType.standar;
            if (diccionarioTiposAnimaciones.TryGetValue(currentAction, out tipo))
            {
                int subIndice = 0;
                // The type lookup above succeeded, and both dictionaries are filled together, so
                // this lookup finds the index.
                diccionarioSubIndicesAnimaciones.TryGetValue(currentAction,out subIndice);
                switch (tipo)
                {
                    case cAnimationType.standar:
                        return listaAnimacionesStandar[subIndice].BoneTransforms;
                    case cAnimationType.customExtended:
                    case cAnimationType.customExtendedLoop:
                        return listaAnimacionesCustomExtendedidas[subIndice].BoneTransforms;
                    default:
                        break;
                }
            }
            return null;
        }


        /// <summary>
        /// Loads an animation from the specified file (or takes the given standard one) and registers it for the given action.
        /// </summary>
        protected void LoadAnimationData(string animationName, cAnimationAction action, cAnimationType animType, AvatarAnimation standarAnim)
        {
            // Any failure here, whether a missing asset or a duplicate action, is rethrown as a
            // plain Exception that names the asset. The original exception is not attached.
            try
            {

                int subIndice = 0;
                switch (animType)
                {

                    case cAnimationType.standar:
                        // For standar, the object passed in is stored as it is, and animationName
                        // is only used in the error message.
                        listaAnimacionesStandar.Add(standarAnim);
                        // The index of the clip just appended is the last position in the list.
                        // For example, the third clip gets index 2.
                        subIndice = listaAnimacionesStandar.Count - 1;
                        break;
                    case cAnimationType.customExtended:
                    case cAnimationType.customExtendedLoop:
                        // The clip is read through the content pipeline as an AvatarAnimationEx,
                        // and both extended types share one list.
                        listaAnimacionesCustomExtendedidas.Add(dBase.game.Content.Load<AvatarAnimationEx>(animationName));
                        subIndice = listaAnimacionesCustomExtendedidas.Count - 1;
                        break;

                    default:
                        break;
                }

                // Dictionary.Add throws if the action is already registered, which surfaces as the
                // load error below.
                diccionarioTiposAnimaciones.Add(action, animType);
                diccionarioSubIndicesAnimaciones.Add(action, subIndice);

            }
            catch
            {
                throw new Exception("ERROR AL CARGAR ANIMATION DATA DE " + animationName);
            }

        }


        /// <summary>
        /// Switches to a new action. Calling it with the action already current changes nothing:
        /// the clip is not rewound, and bloqueante and speed are ignored.
        /// </summary>
        public void Activate(cAnimationAction action, bool bloqueante, int speed)
        {
            if (currentAction != action)
            {
                currentAction = action;
                animacionBloqueanteActivada = bloqueante;
                // The speed is applied to every extended clip, not only the new one, and it stays
                // in place until the next switch.
                for (int i=0;i<listaAnimacionesCustomExtendedidas.Count;i++)
                {
                    listaAnimacionesCustomExtendedidas[i].FramesPerSecond = speed;
                }
                // Rewinds the clip of the new action so it starts from its first frame.
                Reset();
            }
        }
           
        /// <summary>
        /// Rewinds the current clip. Standard clips do this by setting their position, extended
        /// clips through their own Reset method.
        /// </summary>
        public void Reset()
        {
            cAnimationType tipo = cAnimationType.standar;
            if (diccionarioTiposAnimaciones.TryGetValue(currentAction, out tipo))
            {
                int subIndice = 0;
                diccionarioSubIndicesAnimaciones.TryGetValue(currentAction, out subIndice);
                switch (tipo)
                {
                    case cAnimationType.standar:
                        listaAnimacionesStandar[subIndice].CurrentPosition = TimeSpan.Zero;
                        break;

                    case cAnimationType.customExtended:
                    case cAnimationType.customExtendedLoop:
                        listaAnimacionesCustomExtendedidas[subIndice].Reset();
                        break;


                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Throws for standar and both extended types. For any other type it returns without doing
        /// anything.
        /// </summary>
        public void UpdateUntilEnd()
        {
            cAnimationType tipo = cAnimationType.standar;
            // If the action is missing, TryGetValue leaves the out value at the enum default,
            // which is standar.
            diccionarioTiposAnimaciones.TryGetValue(currentAction, out tipo);
            int subIndice = 0;
            diccionarioSubIndicesAnimaciones.TryGetValue(currentAction, out subIndice);
            switch (tipo)
            {
                case cAnimationType.standar:
                    throw new Exception("UpdateUntilEnd NO DEFINIDO EN " + tipo.ToString());

                case cAnimationType.customExtended:
                    throw new Exception("UpdateUntilEnd NO DEFINIDO EN " + tipo.ToString());

                case cAnimationType.customExtendedLoop:
                    throw new Exception("UpdateUntilEnd NO DEFINIDO EN " + tipo.ToString());

                default:
                    break;
            }
        }


         /// <summary>
         /// Asks the extended list whether the clip at the current action's index has reached its
         /// end. The index comes from the sub-index dictionary whatever the action's type.
         /// </summary>
         public bool EndState
        {
            get{

                cAnimationType tipo = cAnimationType.standar;
                diccionarioTiposAnimaciones.TryGetValue(currentAction, out tipo);
                int subIndice = 0;
                diccionarioSubIndicesAnimaciones.TryGetValue(currentAction, out subIndice);
                return listaAnimacionesCustomExtendedidas[subIndice].EndState();
            }

            
        }
        /// <summary>
        /// Must run once per frame. It advances the current clip by the frame's time, saves its
        /// bones into CurrentBoneTransforms, and handles the end of the clip according to its type.
        /// </summary>
        public void Update()
        {
            cAnimationType tipo = cAnimationType.standar;
            diccionarioTiposAnimaciones.TryGetValue(currentAction, out tipo);
            int subIndice = 0;
            diccionarioSubIndicesAnimaciones.TryGetValue(currentAction, out subIndice);
            switch (tipo)
            {
                case cAnimationType.standar:                    
                    // The clip is advanced by the frame's elapsed time without its own looping.
                    // The check below wraps it by hand, so a standard clip repeats.
                    listaAnimacionesStandar[subIndice].Update(dBase.GameTime.ElapsedGameTime, false);
                    currentBoneTransforms = listaAnimacionesStandar[subIndice].BoneTransforms;
                    // Once the position reaches or passes Length, it goes back to zero. For
                    // example, a 2-second clip that reaches 2.01 s restarts at 0.
                    if (listaAnimacionesStandar[subIndice].CurrentPosition >= listaAnimacionesStandar[subIndice].Length)
                    {
                        listaAnimacionesStandar[subIndice].CurrentPosition = TimeSpan.Zero;
                    }
                    
                    // A standard clip never stays blocking past one update.
                    animacionBloqueanteActivada = false;
                    break;

                case cAnimationType.customExtended:

                    // Extended clips take the whole GameTime rather than only the elapsed span.
                    listaAnimacionesCustomExtendedidas[subIndice].Update(dBase.GameTime, false);
                    currentBoneTransforms = listaAnimacionesCustomExtendedidas[subIndice].BoneTransforms;
                    // A one-shot clip releases the block when it ends. It is not rewound, so it
                    // stays on its last pose until Activate or Reset.
                    if (listaAnimacionesCustomExtendedidas[subIndice].EndState())
                    {
                        animacionBloqueanteActivada = false;
                    }

                    break;

                case cAnimationType.customExtendedLoop:
                    listaAnimacionesCustomExtendedidas[subIndice].Update(dBase.GameTime, false);
                    currentBoneTransforms = listaAnimacionesCustomExtendedidas[subIndice].BoneTransforms;
                     // A looping clip is rewound at its end. If it was activated as blocking, the
                     // block is released after the first full cycle.
                     if (listaAnimacionesCustomExtendedidas[subIndice].EndState())
                     {
                         listaAnimacionesCustomExtendedidas[subIndice].Reset();
                         animacionBloqueanteActivada = false;
                     }
                     break;

                default:
                    break;
            }


        }
        
    }
}
