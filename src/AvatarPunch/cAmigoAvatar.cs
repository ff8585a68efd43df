/*
 * Drives one crowd avatar with a random appearance that plays a looping idle animation and
 * switches to a one-shot celebration when ActivarCelebracion is called. When a celebration
 * finishes, it either chains another one or returns to idle. Each Update advances the current
 * animation, turns the avatar toward the first player's avatar and copies that player's camera
 * into the renderer. GenerateShadow saves the World matrix that Update built, and Draw puts it
 * back before drawing, so the three are meant to run in the order Update, GenerateShadow, Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;
using SkinnedModel;

namespace AvatarPunch
{
    #region cAmigoAvatar
    public class cAmigoAvatar
    {
        #region Enums
        /// <summary>
        /// A new instance starts in parado, the enum's first value, because the constructor never
        /// sets the field.
        /// </summary>
        enum cEstadoAmigo
        {
            parado,
            celebrando,
        }
        #endregion

        #region Declaraciones
        private cBase dBase;
        private Game game;
        private Random random;

        private AvatarDescription avatarDescription;
        private AvatarRenderer avatarRenderer;

        private Vector3 position = Vector3.Zero;
        private float scale = 1f;
        private AvatarAnimation actualAnimation;
        /// <summary>
        /// Pools of 7 celebration presets and 11 idle presets, and the same AvatarAnimation objects
        /// are reused each time one is picked, so a reused animation keeps its playback position.
        /// </summary>
        private List<AvatarAnimation> listaAnimacionesCelebrando = new List<AvatarAnimation>();
        private List<AvatarAnimation> listaAnimacionesParado = new List<AvatarAnimation>();

        private cEstadoAmigo estadoAmigo;
        private cTimer temporizadorCelebrando;

        private float lookAtAngleModel = 0;
        private Matrix worldBeforeShadow;
        #endregion

        #region Constructor
        public cAmigoAvatar(cBase dBase, Random random, List<Entity> scene, Vector3 position, float scale,int index)
        {
            this.dBase = dBase;
            this.game = dBase.game;
            this.random = random;

            this.position = position;
            this.scale = scale;

            temporizadorCelebrando = new cTimer(); 

            this.avatarDescription = AvatarDescription.CreateRandom();
            this.avatarRenderer = new AvatarRenderer(avatarDescription);

            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.Celebrate));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.Clap));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.MaleLaugh));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.MaleSurprised));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleLaugh));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleShocked));
            listaAnimacionesCelebrando.Add(new AvatarAnimation(AvatarAnimationPreset.Wave));

            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleConfused));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleIdleLookAround));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.FemaleIdleShiftWeight));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand0));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand1));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand2));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand3));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand4));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand5));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand6));
            listaAnimacionesParado.Add(new AvatarAnimation(AvatarAnimationPreset.Stand7));

            // Next(0, Count) returns 0 to Count - 1, so any of the 11 idle presets can come first.
            actualAnimation = listaAnimacionesParado[random.Next(0, listaAnimacionesParado.Count)];
            // Next(0, 4) yields 0 to 3 whole seconds, and advancing the looping idle by that
            // amount starts avatars at different points of their animation.
            actualAnimation.Update(new TimeSpan(0, 0, random.Next(0, 4)), true);
        }
        #endregion

        #region Propiedades
        public Vector3 Position
        {
            set { position = value; }
        }
        /// <summary>
        /// True only once the renderer exists and has finished loading, and GenerateShadow copies
        /// nothing before then.
        /// </summary>
        public bool Ready
        {
            get { return avatarRenderer != null && avatarRenderer.State == AvatarRendererState.Ready; }
        }
        #endregion

        #region GenerateShadow
        public void GenerateShadow(Matrix shadow)
        {
            try
            {
                if (Ready)
                {
                    //Se utiliza para que no se estropee el modelo al dibujar la sombra !!!!!!!!!!!!!!
                    worldBeforeShadow = avatarRenderer.World;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region Activar variables
        /// <summary>
        /// Acts only from the idle state, so a call made while already celebrating changes nothing.
        /// With resetTimer the celebration timer's ActualTime is set to 2, and otherwise the timer
        /// keeps its current value.
        /// </summary>
        public void ActivarCelebracion(bool resetTimer)
        {
            if (estadoAmigo == cEstadoAmigo.parado)
            {
                estadoAmigo = cEstadoAmigo.celebrando;

                if(resetTimer)
                    temporizadorCelebrando.ActualTime = 2;

                actualAnimation = listaAnimacionesCelebrando[random.Next(0, listaAnimacionesCelebrando.Count)];
                // The picked animation may be one that already played to its end. Without
                // rewinding, Update's CurrentPosition >= Length check would treat the new
                // celebration as finished as soon as the timer allows.
                actualAnimation.CurrentPosition = TimeSpan.Zero;
            }
        }
        /// <summary>
        /// The idle animation is not rewound and simply continues looping from wherever it last
        /// stopped.
        /// </summary>
        public void ActivarParado()
        {
            actualAnimation = listaAnimacionesParado[random.Next(0, listaAnimacionesParado.Count)];
            estadoAmigo = cEstadoAmigo.parado;
        }
        #endregion

        #region Update
        public void Update()
        {
            switch (estadoAmigo)
            {
                case cEstadoAmigo.parado:
                    //Update SkinnedModel
                    if (avatarRenderer.State == AvatarRendererState.Ready)
                    {
                        actualAnimation.Update(dBase.GameTime.ElapsedGameTime, true);
                    }
                    break;
                case cEstadoAmigo.celebrando:
                    //Update SkinnedModel
                    if (avatarRenderer.State == AvatarRendererState.Ready)
                    {
                        // Celebrations advance with looping off so that CurrentPosition can reach
                        // Length, which the timer branch checks. Idle animations advance with
                        // looping on.
                        actualAnimation.Update(dBase.GameTime.ElapsedGameTime, false);
                    }

                    //Update cTimer
                    if (temporizadorCelebrando.GetZero())
                    {
                        // Once the timer reports zero, the choice still waits for the one-shot
                        // celebration to finish playing.
                        if (actualAnimation.CurrentPosition >= actualAnimation.Length)
                        {
                            // Next(0, 100) gives 0 to 99, so 24 values in 100 (0 to 23) chain
                            // another random celebration without resetting the timer. The other 76
                            // return to idle.
                            if (dBase.random.Next(0, 100) < 24)
                            {
                                // Back to idle first, since ActivarCelebracion only starts from
                                // there.
                                estadoAmigo = cEstadoAmigo.parado;
                                ActivarCelebracion(false);
                            }
                            else
                            {
                                ActivarParado();
                            }
                        }
                    }
                    else
                    {
                        ActivarCelebracion(false);
                    }
                    temporizadorCelebrando.Update(dBase.GameTime);
                    break;
            }

            //Obtiene el LookAt
            Vector3 lookAtVector = (dBase.AvatarPrimerJugador.AvatarPosition - position);
            Vector3.Normalize(lookAtVector);
            Vector2 posicion2D = new Vector2(position.X, position.Z);
            //LookAt modelo visual
            if (lookAtVector != Vector3.Zero)
            {
                Vector2 posDstLimit = new Vector2(position.X, position.Z) + 100f * new Vector2(lookAtVector.X, lookAtVector.Z);
                // TurnToFace receives the current angle, and its result is offset by a quarter
                // turn (PI / 2) and stored. Each frame's heading therefore starts from the
                // previous one.
                lookAtAngleModel = (float)(Math.PI / 2.0) + dBase.TurnToFace(posicion2D, posDstLimit, lookAtAngleModel, 100);
            }

            // Rotates about Y by the negated angle, then scales, then moves to position. XNA
            // applies these row-vector matrices left to right, so the turn and scale happen around
            // the avatar's own origin.
            avatarRenderer.World = Matrix.CreateFromAxisAngle(Vector3.UnitY, -lookAtAngleModel) *
                                   Matrix.CreateScale(scale) *
                                   Matrix.CreateTranslation(position);
            // View and projection are copied from the first player's camera every frame, so the
            // crowd is rendered through the same camera as the player.
            avatarRenderer.View = dBase.AvatarPrimerJugador.CameraView;
            avatarRenderer.Projection = dBase.AvatarPrimerJugador.CameraProjection;
        }
        #endregion

        #region Draw
        public void Draw(cAvatar avatar)
        {
            try
            {
                //Se utiliza para que no se estropee el modelo al dibujar la sombra !!!!!!!!!!!!!!
                avatarRenderer.World = worldBeforeShadow;

                avatarRenderer.Draw(actualAnimation.BoneTransforms, actualAnimation.Expression);
            }
            catch
            {
            }
        }
        #endregion
    }
    #endregion
}
