/*
 * Runs the menu's avatar, which slides right into view while the menu is active and slides left
 * out of view when it is not. While the menu is active, a small state machine switches between a
 * guard pose and quick jabs, with random pauses between them. Update moves the avatar, advances
 * that state machine, its timer and the animation handler, and fades the background according to
 * Showing. Each frame, GenerateRTT renders the avatar into an offscreen target with a second
 * camera and has the background object build a blurred version from it. Draw then shows that
 * background with RTT as its texture and draws the avatar over it through SubDraw, with boxing
 * gloves fixed to the hand bones.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
namespace AvatarPunch
{
#region Usings
#endregion

public class cAvatarMenu
    {
    /// <summary>
    /// Start position. Its X of 1.30 is beyond both clamp limits, so the first Update with the menu
    /// on snaps X straight to -0.6, while with the menu off X slides down toward -1.6.
    /// </summary>
    private Vector3 posicionAvatar = new Vector3(1.30f, -0.66f, 1.50f);
    /// <summary>
    /// Resting X while the menu is on. From -1.6, at 0.0025 per ms, the avatar takes 400 ms to get
    /// here.
    /// </summary>
    private Vector3 posicionAvatarMenu = new Vector3(-0.6f, -0.66f, 0f);
    /// <summary>
    /// Parked X while the menu is off. At 0.010 per ms the exit from -0.6 takes 100 ms, four times
    /// faster than the entry.
    /// </summary>
    private Vector3 posicionAvatarFuera = new Vector3(-1.6f, -0.66f, 0f);
    private cBase dBase;
    private Matrix world, projection;
    private List<Matrix> bonesWorldSpace;
    private cManejadorAnimacionesAvatar manejadorAnimaciones;
    private Entity guanteIzquierda, guanteDerecha;
    /// <summary>
    /// Counts down in seconds through cTimer. It starts at zero, so the first guard Update starts a
    /// jab at once.
    /// </summary>
    private cTimer temporizadorEntreAnimaciones = new cTimer();
    enum cAnimacionMenu
      {
      guardia,
      punetazoIda,
      punetazoVuelta
      };
    /// <summary>
    /// Starts as guardia, the enum's default value.
    /// </summary>
    cAnimacionMenu animacionMenu;
    RenderTarget2D RTT;
    /// <summary>
    /// A black 1024 by 768 object that shows RTT's blurred content behind the avatar. Its fading
    /// rises while Showing is true and falls otherwise.
    /// </summary>
    cObject2D fondoParaDibujarRTT;


    public cAvatarMenu(cBase dBase)
      {        
      this.dBase = dBase;
      projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45f), dBase.game.GraphicsDevice.Viewport.AspectRatio, 0.1f, 10000f);
      // Never changed from identity, so world.Translation in SubDraw's camera targets is the
      // origin.
      world = Matrix.Identity;
      // One slot per avatar bone. BonesToWorldSpace fills it, and the hand slots place the gloves.
      bonesWorldSpace = new List<Matrix>(AvatarRenderer.BoneCount);
      for (int i = 0; i < AvatarRenderer.BoneCount; i++)
        bonesWorldSpace.Add(Matrix.Identity);
      manejadorAnimaciones = new cManejadorAnimacionesAvatar(dBase,"Menu");
      manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.guardia,false,30);
      guanteIzquierda = new Entity(dBase,null,"guanteIzquierda",cTipoRender.normal,"NO_TEXTURA");
      // Both gloves get their LocalWorld from the hand bone matrices in SubDraw on every draw.
      guanteIzquierda.AutoLocalWorld = false;
      guanteDerecha = new Entity(dBase,null,"guanteDerecha",cTipoRender.normal,"NO_TEXTURA");
      guanteDerecha.AutoLocalWorld = false;
      // Same size, depth format, multisample count and usage as the back buffer, so the offscreen
      // avatar pass matches the on-screen one.
      RTT = new RenderTarget2D(dBase.game.GraphicsDevice, dBase.game.GraphicsDevice.PresentationParameters.BackBufferWidth, dBase.game.GraphicsDevice.PresentationParameters.BackBufferHeight, false, SurfaceFormat.Color, dBase.game.GraphicsDevice.PresentationParameters.DepthStencilFormat, dBase.game.GraphicsDevice.PresentationParameters.MultiSampleCount, dBase.game.GraphicsDevice.PresentationParameters.RenderTargetUsage);
      fondoParaDibujarRTT = new cObject2D(dBase, "invisible", new Vector2(512, -384), new Vector2(1024, 768));
      fondoParaDibujarRTT.DiffuseColor = Color.Black.ToVector3();
      }
      

    /// <summary>
    /// The avatar's X moves only on the menu flag; the animation handler and background fade update
    /// every call. Jab out leads to jab back once the animation ends. After jab back, the state
    /// returns to guard if the timer is zero, or repeats the jab if not.
    /// </summary>
    public void Update(bool menu)
      {
      if (menu)
        {
        // Frame-rate independent: a 16 ms frame moves the avatar by 0.04, and the clamp stops it
        // at -0.6.
        posicionAvatar.X += 0.0025f * dBase.GameTime.ElapsedGameTime.Milliseconds;
        if (posicionAvatar.X > posicionAvatarMenu.X) posicionAvatar.X = posicionAvatarMenu.X;
        switch (animacionMenu)
          {

          case cAvatarMenu.cAnimacionMenu.punetazoIda:
            {
            if (manejadorAnimaciones.EndState)
              {
              animacionMenu = cAvatarMenu.cAnimacionMenu.punetazoVuelta;
              manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.punetazoRapidoVuelta, false, 22);
              }
            break;
            }

          case cAvatarMenu.cAnimacionMenu.punetazoVuelta:
            {
            if (manejadorAnimaciones.EndState)
              {
              if (temporizadorEntreAnimaciones.GetZero())
                {
                animacionMenu = cAvatarMenu.cAnimacionMenu.guardia;
                manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.guardia,false,30);
                // Next(1, 9) gives 1 to 8, and the setter turns that into milliseconds, so the
                // guard holds 1 to 8 seconds.
                temporizadorEntreAnimaciones.ActualTime = dBase.random.Next(1, 9);
                }
              else
                {
                animacionMenu = cAvatarMenu.cAnimacionMenu.punetazoIda;
                manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.punetazoRapidoIda, false, 22);
                }
              }
            break;
            }

          case cAvatarMenu.cAnimacionMenu.guardia:
            {
            // The guard holds until the timer runs out, then the jab starts.
            if (temporizadorEntreAnimaciones.GetZero())
              {
              animacionMenu = cAvatarMenu.cAnimacionMenu.punetazoIda;
              manejadorAnimaciones.Activate(cManejadorAnimacionesAvatar.cAnimationAction.punetazoRapidoIda, false, 22);
              }
            break;
            }
          }
        // Runs after the switch, so a pause set this frame already loses this frame's elapsed
        // time.
        temporizadorEntreAnimaciones.Update(dBase.GameTime);
        }
      else
        {
        posicionAvatar.X -= 0.010f * dBase.GameTime.ElapsedGameTime.Milliseconds;
        if (posicionAvatar.X < posicionAvatarFuera.X) posicionAvatar.X = posicionAvatarFuera.X;
        }
      manejadorAnimaciones.Update();
      if (this.Showing)
        fondoParaDibujarRTT.IncrementarFading(2 * dBase.GameTime.ElapsedGameTime.Milliseconds);
      else fondoParaDibujarRTT.DecrementarFading(4 * dBase.GameTime.ElapsedGameTime.Milliseconds);
      }


    /// <summary>
    /// The threshold -1 lies between the resting and parked X values. During the exit, Showing
    /// turns false partway through the slide, at which point the background starts fading out and
    /// GenerateRTT stops rendering.
    /// </summary>
    public bool Showing
      { get { return posicionAvatar.X >= -1; } }
      

    /// <summary>
    /// Clears the back buffer first, so it has to run before anything is drawn in the frame. When
    /// visible, the avatar is drawn with the alternate camera into a transparent RTT. The back
    /// buffer is then restored and cleared again, and the background object builds its blurred
    /// image.
    /// </summary>
    public void GenerateRTT()
      {
      dBase.game.GraphicsDevice.Clear(Color.Black);
      if (Showing)
        {
        dBase.game.GraphicsDevice.SetRenderTarget(RTT);
        dBase.game.GraphicsDevice.Clear(Color.Transparent);
        SubDraw(false);
        dBase.game.GraphicsDevice.SetRenderTarget(null);
        dBase.game.GraphicsDevice.Clear(Color.Black);
        fondoParaDibujarRTT.GenerateRTTBlurMenu();
        }
      }


    public void Draw()
      {
      // Reassigned on every call. Draw shows whatever GenerateRTT last rendered, even if that
      // render is from an earlier frame.
      fondoParaDibujarRTT.Texture = RTT;
      fondoParaDibujarRTT.DrawRTTMenu();
      SubDraw(true);
      }


    /// <summary>
    /// normal is true for the on-screen pass. When it is false (the RTT pass), the camera aims at
    /// (0.2, 1.6, 0) instead of (0, 1.2, 0) and the avatar is scaled by 1.1. Any exception is
    /// swallowed, so a failing frame just leaves the avatar and gloves out.
    /// </summary>
    void SubDraw(bool normal)
      {
      try
        {
        // Nothing is set up or drawn until the first player's avatar renderer is ready.
        if (dBase.AvatarRendererPrimerJugador.Ready)
          {
          // Scales every bone from the left hand up to 70 to minimum, except the two hands, whose
          // matrices position the gloves.
          for (int i = (int)AvatarBone.HandLeft; i <= 70; i++)
            {
            if (i == (int)AvatarBone.HandLeft) continue;
            else
              if (i == (int)AvatarBone.HandRight) continue;
              else dBase.EscalarHuesoAMinimo(manejadorAnimaciones, (AvatarBone)i);
            }
          dBase.AvatarRendererPrimerJugador.AmbientLightColor = dBase.AvatarRendererPrimerJugador.DefaultAmbientColor;
          dBase.AvatarRendererPrimerJugador.LightColor = dBase.AvatarRendererPrimerJugador.DefaultLightColor;
          // Replaces the renderer's projection on every draw, with a 0.01 to 200 depth range.
          dBase.AvatarRendererPrimerJugador.Projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), dBase.game.GraphicsDevice.Viewport.AspectRatio,
          0.01f, 200);
          if (normal)
            {
            dBase.AvatarRendererPrimerJugador.View = Matrix.CreateLookAt(2.7f * Vector3.UnitZ, world.Translation + new Vector3(0, 1.2f, 0), Vector3.Up);
            // Turns the avatar 270 degrees about Y before moving it to posicionAvatar; the scale
            // and translation come after the rotation.
            dBase.AvatarRendererPrimerJugador.World = Matrix.CreateRotationY(MathHelper.ToRadians(270)) *
            Matrix.CreateTranslation(posicionAvatar);
         
          }
          else
            {
            dBase.AvatarRendererPrimerJugador.View = Matrix.CreateLookAt(2.7f * Vector3.UnitZ, world.Translation + new Vector3(0.2f, 1.6f, 0), Vector3.Up);
            dBase.AvatarRendererPrimerJugador.World = Matrix.CreateRotationY(MathHelper.ToRadians(270)) * Matrix.CreateScale(1.1f)*
            Matrix.CreateTranslation(posicionAvatar);
          }
          // Fills the per-bone list from the current animation frame. The two hand entries then
          // become the glove transforms, so the gloves follow the punch.
          cBase.BonesToWorldSpace(dBase.AvatarRendererPrimerJugador.Renderer, manejadorAnimaciones.GetActualAnimationBoneTransforms(), bonesWorldSpace, true);
          guanteIzquierda.LocalWorld = bonesWorldSpace[(int)AvatarBone.HandLeft];
          guanteDerecha.LocalWorld = bonesWorldSpace[(int)AvatarBone.HandRight];
          guanteIzquierda.texture = dBase.TexturaGuantesPrimerJugador;
          guanteDerecha.texture = dBase.TexturaGuantesPrimerJugador;
          guanteIzquierda.Draw(dBase.AvatarRendererPrimerJugador.View, dBase.AvatarRendererPrimerJugador.Projection);
          guanteDerecha.Draw(dBase.AvatarRendererPrimerJugador.View, dBase.AvatarRendererPrimerJugador.Projection);
          // The gloves are drawn first, with the same view and projection that the body uses here.
          dBase.AvatarRendererPrimerJugador.Draw(manejadorAnimaciones.CurrentBoneTransforms, manejadorAnimaciones.CustomExpression);
          }
        }
      catch
        {
        }
      }
    }
}
