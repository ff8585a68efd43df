/*
 * Draws one string with a SpriteFont, at a size and position given in a 1024 by 768 virtual
 * screen. Draw recalculates the scale and anchor on every call. The scale comes from the target
 * line height and the font's own line height. The horizontal anchor depends on relativeTo. The
 * text is drawn in its own SpriteBatch pass, with alpha taken from Fading. Fading is clamped
 * between minFading and MaxFading, and the text is skipped while Fading is zero or below.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using AvatarPunch;
#region Usings
#endregion

public class cTextWriter
  {
  private cBase dBase;
  #region Propiedades
  private Vector2 position2D = Vector2.Zero;
  private string texto = "";
  private float size = 40;
  public cRelative relativeTo = cRelative.left;
  private SpriteFont contenedorTexto;
  private Vector2 measureString = Vector2.One;
  private float realSize = 1.0f;
  private Vector2 offset2D = Vector2.Zero;
  private Vector2 relativeToPosition2D = Vector2.Zero;
  /// <summary>
  /// minFading is never assigned, so it stays 0.
  /// </summary>
  private float maxFading = 1.0f, minFading;
  private float fading = 1.0f;
  private Vector3 diffuseColor = Color.White.ToVector3();
  #endregion

  #region Atributos
  /// <summary>
  /// Set by CalculateFinalScaleAndPosition. It is false whenever Fading is zero or below, and Draw
  /// then skips the text.
  /// </summary>
  bool dibujarEstreFrame = true;
  #endregion

  #region Constructores
  public cTextWriter(cBase dBase,string fuente)
    {
    Load(dBase, fuente);
    }

  public cTextWriter(cBase dBase)
    {
    Load(dBase, "Fuentes/Fuente1");
    }
  #endregion

  #region Metodos
  private void Load(cBase dBase,string fuente)
    {
    this.dBase = dBase;
    texto = "";
    contenedorTexto = dBase.game.Content.Load<SpriteFont>(fuente);
    position2D = new Vector2(0, 0);
    }
    

  public Vector3 DiffuseColor
    {
    get { return diffuseColor; }
    set 
      {
      diffuseColor = value; 
      }
    }

  public Vector2 Position2D
    {
    get 
      {
      return position2D; 
      }
    set
      {
      position2D = value;
      }
    }

  public float Position2DX
    {
    get
      {
      return position2D.X;
      }
    set
      {
      position2D.X = value;
      }
    }

  public float Position2DY
    {
    get
      {
      return position2D.Y;
      }
    set
      {
      position2D.Y = value;
      }
    }

  public float Size
    {
    set 
      {
      size = value; 
      }
    }

  public string Texto
    {
      get
      {
      return texto;
      }
    set
      {
      texto = value; 
      }
    }

  public float MaxFading
    {
    get { return maxFading; }
    set { maxFading = value; }
    }


  public void IncrementarFading(float f)
    {
    this.Fading += f / 1000;
    }

  public void DecrementarFading(float f)
    {
    this.Fading -= f / 1000;
    }
 
    /// <summary>
    /// Clamps on every assignment. Lowering MaxFading does not pull down the current value until
    /// Fading is set again.
    /// </summary>
    public float Fading
      {
      get { return fading; }
      set
        {
        fading = value;
        if (fading < minFading) fading = minFading;
        if (fading > maxFading) fading = maxFading;
        }
      }


  private Vector2 MeasureString
    {
    get 
      { 
      measureString.X = contenedorTexto.MeasureString(texto).X;
      // The height comes from a fixed sample string, so the scale does not change with the text's
      // content, and an empty text still has a non-zero height.
      measureString.Y = contenedorTexto.MeasureString("measureString").Y;     
      return measureString; 
      }
    }

  public void CalculateFinalScaleAndPosition()
    {
    dibujarEstreFrame = false;
    if (Fading > 0)
      {
        // calculo del tamaño final
      realSize = (dBase.OriginalPPH * size / 768) / this.MeasureString.Y;
      offset2D = Vector2.Zero; // por si en un futuro se desea devolver un offset
        // calculo de posición final
      switch (relativeTo)
        {
        case cRelative.center:
          {
          // Moves left by half the text width scaled from 1024 virtual columns to OriginalPPW. The
          // vertical shift of half of size is the same in all three cases.
          relativeToPosition2D.X = position2D.X - 0.5f * (dBase.OriginalPPW * MeasureString.X / 1024);
          relativeToPosition2D.Y = position2D.Y + 0.5f * size;
          break;
          }

        case cRelative.left:
          {
          relativeToPosition2D.X = position2D.X;
          relativeToPosition2D.Y = position2D.Y+0.5f*size;
          break;
          }

        case cRelative.right:
          {
          relativeToPosition2D.X = position2D.X - (dBase.OriginalPPW * MeasureString.X / 1024);
          relativeToPosition2D.Y = position2D.Y+0.5f*size;
          break;
          }
        }
      dibujarEstreFrame = true;
      }
    }

  public void Draw()
    {
    this.CalculateFinalScaleAndPosition();
    if (dibujarEstreFrame)
      {
      // Each call opens and closes its own immediate-mode batch, so Draw must not be called inside
      // another Begin/End pair on the same spriteBatch.
      dBase.spriteBatch.Begin(SpriteSortMode.Immediate,BlendState.NonPremultiplied);
      dBase.spriteBatch.DrawString(contenedorTexto, texto, dBase.ConvertToSC(relativeToPosition2D+offset2D),
      new Color(this.diffuseColor.X, this.diffuseColor.Y, this.diffuseColor.Z, fading), 0, new Vector2(0, 0), realSize,
      SpriteEffects.None, 0);
      dBase.spriteBatch.End();
      }
    }
  #endregion
  #region Enumerados
  #endregion
  }
