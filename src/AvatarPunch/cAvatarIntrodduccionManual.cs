/*
 * Plays a short intro scene in which the first player's avatar, wearing boxing gloves attached to
 * its hand bones, slides along a spline, throws a punch and then fades out behind an animated
 * background. Update advances the spline, cycles the background frames and runs a three-step state
 * machine (guard, punch, finishing), while Acabado reports when the scene is done. Each frame
 * GenerateRTT must run before Draw, because DrawAvatar renders into the RTT target that Draw then
 * puts on screen. The avatar is drawn only when GenerateRTT gets active = true; otherwise RTT
 * stays cleared to transparent.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace AvatarPunch
{
    public class cAvatarIntrodduccionManual
    {
        /// <summary>
        /// Scene steps, advanced only forward by Update: guardia until the spline ends, punetazoIda
        /// until the punch animation ends, then acabando until the fades finish.
        /// </summary>
        enum cEstadosIntroduccionManual
        {
            guardia = 0,
            punetazoIda,
            acabando
        }

        /// <summary>
        /// Bone indices of the two hands where the gloves sit; they must be constants because
        /// DrawAvatar uses them as switch case labels.
        /// </summary>
        const int HUESO_GUANTE_IZQUIERDO = (int)AvatarBone.HandLeft;
        const int HUESO_GUANTE_DERECHO = (int)AvatarBone.HandRight;

        private cBase dBase;

        private Matrix world;
        private Matrix projection;

        /// <summary>
        /// World matrices of the avatar's bones, rewritten by BonesToWorldSpace on each frame the
        /// avatar is drawn.
        /// </summary>
        List<Matrix> bonesWorldSpace;
        /// <summary>
        /// Its current point is the translation of the avatar's world matrix, and its progress also
        /// drives the background's size and height.
        /// </summary>
        cSpline splineCamera;

        cManejadorAnimacionesAvatar manejadorAnimaciones;
        
        Entity guanteIzquierda;
        Entity guanteDerecha;

        cEstadosIntroduccionManual estadosIntroduccionManual;

        /// <summary>
        /// Off-screen target as large as the back buffer, holding the avatar image that Draw shows
        /// through fondoParaDibujarRTT.
        /// </summary>
        RenderTarget2D RTT;

        cObject2D fondoParaDibujarRTT;

        

        /// <summary>
        /// Starts at 2.0 and is updated only in the acabando step, so it delays the final fade
        /// after the punch lands.
        /// </summary>
        cTimer temporizadorAntesDeAcabarAutomaticamente = new cTimer();


        /// <summary>
        /// Fractional frame position in the nine background textures; its integer part picks the
        /// texture.
        /// </summary>
        float contadorFrameFondoIntroduccionManual;
        List<Texture2D> listaTexturasFondoIntroduccionManual = new List<Texture2D>();

        /// <summary>
        /// Created with Fading 0, so it stays hidden until the punch lands and sets it to 1.
        /// </summary>
        cObject2D fondoIntroduccionManual;

        cObject2D fondoMenuBase;
        cObject2D fondoMenuCuerdas;
        



        public cAvatarIntrodduccionManual(cBase dBase)
        {
            this.dBase = dBase;

            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                                                             dBase.game.GraphicsDevice.Viewport.AspectRatio, 0.1f, 10000.0f);
            world = Matrix.Identity;

            // Filled to MaxBones entries so that BonesToWorldSpace and the glove lookups at the
            // hand bones can index it directly.
            bonesWorldSpace = new List<Matrix>((int)AvatarBone.MaxBones);

            for (int i = 0; i < (int)AvatarBone.MaxBones; i++)
            {
                bonesWorldSpace.Add(Matrix.Identity);
            }

            manejadorAnimaciones = new cManejadorAnimacionesAvatar(dBase, "Introduccion");
            manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.guardia, false, 30);

            guanteIzquierda = new Entity(dBase, null, "guanteIzquierda", cTipoRender.normal, "NO_TEXTURA");
            guanteIzquierda.AutoLocalWorld = false;
            guanteDerecha = new Entity(dBase, null, "guanteDerecha", cTipoRender.normal, "NO_TEXTURA");
            guanteDerecha.AutoLocalWorld = false;


            RTT = new RenderTarget2D(
                        dBase.game.GraphicsDevice,
                        dBase.game.GraphicsDevice.PresentationParameters.BackBufferWidth,
                        dBase.game.GraphicsDevice.PresentationParameters.BackBufferHeight,
                        false,
                        SurfaceFormat.Color,
                        dBase.game.GraphicsDevice.PresentationParameters.DepthStencilFormat,
                        dBase.game.GraphicsDevice.PresentationParameters.MultiSampleCount,
                        dBase.game.GraphicsDevice.PresentationParameters.RenderTargetUsage);

            fondoParaDibujarRTT = new cObject2D(dBase, "invisible", new Vector2(512, -384), new Vector2(1024, 768));


            // Loads the nine numbered background frames in order, so the counter's values 0 to 8
            // map to frames 1 to 9.
            for (int i = 0; i < 9; i++) listaTexturasFondoIntroduccionManual.Add(dBase.game.Content.Load<Texture2D>("Texturas/fondoIntroduccionManual_" + (i + 1).ToString()));
            fondoIntroduccionManual = new cObject2D(dBase, "fondoIntroduccionManual_1", new Vector2(512, -384), new Vector2(1024, 768));
            fondoIntroduccionManual.Fading = 0.0f;



            splineCamera = new cSpline(dBase);
            splineCamera.AddPoint(new Vector3(0.0f, 0.0f, 1.0f), false);
            splineCamera.AddPoint(new Vector3(0.0f, 0.0f, 1.0f), true);

            temporizadorAntesDeAcabarAutomaticamente.ActualTime = 2.0f;

            fondoMenuBase = new cObject2D(dBase, "fondoMenuBase", new Vector2(512, -384), 1.25f * new Vector2(1024, 768));
            fondoMenuCuerdas = new cObject2D(dBase, "fondoMenuCuerdas", new Vector2(512, -384), 1.25f * new Vector2(1024, 768));
        }

        public void Update()
        {
            // These two backgrounds follow positions kept on dBase, so they line up with wherever
            // those shared splines currently are.
            fondoMenuBase.Position = dBase.SplinePosicionMenuBase.GetActualPoint2D();
            fondoMenuCuerdas.Position = dBase.SplinePosicionMenuCuerdas.GetActualPoint2D();
            splineCamera.UpdateUntilEnd(0.76f * dBase.GameTime.ElapsedGameTime.Milliseconds);

            // The spline's progress ratio times 1.2; at a ratio of 1 valor is 1.2, giving a scale
            // of 0.5 × 1.95 = 0.975 of 1024×768, i.e. 998.4×768×0.975 wide by 748.8 high, and a y
            // of -384 - 48 = -432.
            float valor = 1.2f * (splineCamera.ActualLength / splineCamera.TotalLength);
            // At 0.03 per millisecond each frame texture lasts about 33 ms; with 16 ms frames the
            // counter rises by 0.48, and on reaching 9 or more it resets to exactly 0 rather than
            // wrapping the excess.
            contadorFrameFondoIntroduccionManual += 0.03f * dBase.GameTime.ElapsedGameTime.Milliseconds;
            if (contadorFrameFondoIntroduccionManual >= 9) contadorFrameFondoIntroduccionManual = 0;
            fondoIntroduccionManual.Texture = listaTexturasFondoIntroduccionManual[(int)contadorFrameFondoIntroduccionManual];
            fondoIntroduccionManual.Scale = 0.5f * (0.75f + valor) * new Vector2(1024, 768);
            fondoIntroduccionManual.Position = new Vector2(512, -384 - valor * 40);

            switch (estadosIntroduccionManual)
            {
                case cEstadosIntroduccionManual.guardia:
                    // The guard pose holds until the spline reports EndState, then the punch
                    // animation starts.
                    if (splineCamera.EndState)
                    {
                        estadosIntroduccionManual = cEstadosIntroduccionManual.punetazoIda;
                        manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.circularIzquierdaIda, false, 22);
                    }
                    break;
                case cEstadosIntroduccionManual.punetazoIda:
                    // When the punch animation finishes, the hit sound plays and the background
                    // becomes fully visible at the moment of impact.
                    if (manejadorAnimaciones.EndState)
                    {
                        dBase.SonidoPunetazoFuerte1.RestartAndPlay();
                        fondoIntroduccionManual.Fading = 1.0f;
                        estadosIntroduccionManual = cEstadosIntroduccionManual.acabando;
                    }
                    break;
                case cEstadosIntroduccionManual.acabando:
                    // Fading starts only once the timer reads zero; the timer is updated after
                    // this check, so the first fade step comes on the frame after it reaches zero.
                    // Each step removes 4 × elapsed milliseconds from both fades.
                    if (temporizadorAntesDeAcabarAutomaticamente.GetZero())
                    {
                        fondoParaDibujarRTT.DecrementarFading(4 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                        fondoIntroduccionManual.DecrementarFading(4 * dBase.GameTime.ElapsedGameTime.Milliseconds);
                    }

                    temporizadorAntesDeAcabarAutomaticamente.Update(dBase.GameTime);

                    break;

                default:
                    break;
            }

            // Runs after the state changes so an animation activated this frame is already
            // advanced before drawing.
            manejadorAnimaciones.Update();
        }

        /// <summary>
        /// True only once the delay timer is at zero and both the avatar image and the background
        /// have faded to 0 or below.
        /// </summary>
        public bool Acabado { get { return (temporizadorAntesDeAcabarAutomaticamente.GetZero() && 
                                            fondoParaDibujarRTT.Fading <= 0.0f && 
                                            fondoIntroduccionManual.Fading <= 0.0f); } }


        /// <summary>
        /// Renders the avatar into RTT and restores the back buffer, which is cleared to black both
        /// before and after; Draw must follow to show the result.
        /// </summary>
        public void GenerateRTT(bool active)
        {
            dBase.game.GraphicsDevice.Clear(Color.Black);
            
            dBase.game.GraphicsDevice.SetRenderTarget(RTT);
            dBase.game.GraphicsDevice.Clear(Color.Transparent);
            DrawAvatar(active);
            dBase.game.GraphicsDevice.SetRenderTarget(null);
            dBase.game.GraphicsDevice.Clear(Color.Black);
        }
        /// <summary>
        /// Draws the avatar image first and the animated background over it.
        /// </summary>
        public void Draw() 
        {
            fondoParaDibujarRTT.Texture = RTT;
            fondoParaDibujarRTT.DrawRTT();

            fondoIntroduccionManual.Draw();
        }

        /// <summary>
        /// When active is false nothing is drawn, so RTT keeps the transparent clear from
        /// GenerateRTT; when true, the black clear here replaces that transparency inside RTT.
        /// </summary>
        private void DrawAvatar(bool active)
        {
            if (active)
            {
                dBase.game.GraphicsDevice.Clear(Color.Black);

                fondoMenuBase.Draw();
                fondoMenuCuerdas.Draw();

                // Any exception thrown while drawing the avatar is caught and discarded, ending
                // avatar drawing for that frame.
                try
                {
                    if (dBase.AvatarRendererPrimerJugador.Ready)
                    {
                        // Passes every bone from HandLeft's index up to MaxBones, except the two
                        // glove bones, to dBase.EscalarHuesoAMinimo; continue inside the switch
                        // skips to the next bone.
                        for (int i = HUESO_GUANTE_IZQUIERDO; i < (int)AvatarBone.MaxBones; i++)
                        {
                            switch (i)
                            {
                                case HUESO_GUANTE_IZQUIERDO:
                                    continue;
                                case HUESO_GUANTE_DERECHO:
                                    continue;
                                default:
                                    {
                                        dBase.EscalarHuesoAMinimo(manejadorAnimaciones, (AvatarBone)i);

                                        break;
                                    }
                            }
                        }

                        dBase.AvatarRendererPrimerJugador.AmbientLightColor = dBase.AvatarRendererPrimerJugador.DefaultAmbientColor;
                        dBase.AvatarRendererPrimerJugador.LightColor = dBase.AvatarRendererPrimerJugador.DefaultLightColor;
                        dBase.AvatarRendererPrimerJugador.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                                                                                                            dBase.game.GraphicsDevice.Viewport.AspectRatio, 0.01f, 200.0f);
                        // Camera at (0, 1.2, 2.7) looking at the world origin raised by 1.2, since
                        // world is the identity.
                        dBase.AvatarRendererPrimerJugador.View = Matrix.CreateLookAt(2.7f * Vector3.UnitZ + new Vector3(0, 1.2f, 0), 
                                                                                     world.Translation + new Vector3(0,1.2f,0), 
                                                                                     Vector3.Up);
                        // Turns the avatar 180° about Y to face the camera, enlarges it by 1.1 and
                        // places it at the spline's current point.
                        dBase.AvatarRendererPrimerJugador.World = Matrix.CreateRotationY(MathHelper.ToRadians(180)) * 
                                                                  Matrix.CreateScale(1.1f) * 
                                                                  Matrix.CreateTranslation(splineCamera.GetActualPoint());

                        // Must follow the World assignment so the hand matrices read next match
                        // this frame's placement.
                        cBase.BonesToWorldSpace(dBase.AvatarRendererPrimerJugador.Renderer, manejadorAnimaciones.GetActualAnimationBoneTransforms(), bonesWorldSpace, true);

                        guanteIzquierda.LocalWorld = bonesWorldSpace[HUESO_GUANTE_IZQUIERDO];
                        guanteDerecha.LocalWorld = bonesWorldSpace[HUESO_GUANTE_DERECHO];

                        guanteIzquierda.texture = dBase.TexturaGuantesPrimerJugador;
                        guanteDerecha.texture = dBase.TexturaGuantesPrimerJugador;

                        guanteIzquierda.Draw(dBase.AvatarRendererPrimerJugador.View, dBase.AvatarRendererPrimerJugador.Projection);
                        guanteDerecha.Draw(dBase.AvatarRendererPrimerJugador.View, dBase.AvatarRendererPrimerJugador.Projection);
                        // The gloves use the same View and Projection as the avatar so they line
                        // up with its hands.
                        dBase.AvatarRendererPrimerJugador.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);
                    }
                }
                catch
                {
                }
            }
        }
    }
}
