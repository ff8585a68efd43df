/*
 * Shows a number or short code as a row of sprite digits, one cObject2D slot per allowed
 * character. Digit textures sit in a shared static list: 0 to 9 at their own indices, with "i" at
 * 10 and "b" at 11 from the first instance. SetValueString maps each character to a texture,
 * truncates to the slot count, and lays the slots out centred or left-aligned. Fading and layout
 * apply only to the slots currently in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using AvatarPunch;

  public class cCypher2D
    {
    public enum cTipoReposicionado
      {
      center,
      left
      }
    private int numMaxDigits, actualLength;
    private float bDistance;
    private string stringValue;
    private Vector2 position, scale;
    private float fading;
    List<cObject2D> listaDigitos = new List<cObject2D>();
    /// <summary>
    /// Shared by all instances. Only the first instance loads 0 to 9, but every constructor appends
    /// another "i" and "b", so only indices 10 and 11 are used for those two.
    /// </summary>
    static List<Texture2D> listaTexturasDigitos = new List<Texture2D>(); 
    /// <summary>
    /// Defaults to center, the enum's first value.
    /// </summary>
    public cTipoReposicionado tipoReposicionado;

    public cCypher2D(cBase dBase, Vector2 pos,Vector2 sca,int maxDigits)
      {
      position = pos;
      scale = sca;
      bDistance = 0.65f;
      fading = 1;
      numMaxDigits = maxDigits;
      actualLength = 0;
      for (int i = 0; i < this.numMaxDigits; i++)
        {
        listaDigitos.Add(new cObject2D(dBase, "invisible", position, scale));
        // Slots start invisible. Repositionate later gives each used slot the current Fading,
        // which starts at 1.
        listaDigitos[i].Fading = 0;
        }
      if (listaTexturasDigitos.Count <= 0)
        {
        for(int i=0;i<10;i++)
          listaTexturasDigitos.Add(dBase.game.Content.Load<Texture2D>("Texturas/Digitos/" + i));
        }
      listaTexturasDigitos.Add(dBase.game.Content.Load<Texture2D>("Texturas/Digitos/i"));
      listaTexturasDigitos.Add(dBase.game.Content.Load<Texture2D>("Texturas/Digitos/b"));
      }

    public float Fading
      {
      get { return fading; }
      set
        {
        fading = value;
        if (fading <= 0) fading = 0;
        if (fading >= 1) fading = 1;
        // Clamped to 0 to 1 and pushed only to the slots in use; unused slots keep their old
        // fading.
        for (int i = 0; i < actualLength; i++) listaDigitos[i].Fading = Fading;
        }
      }

    

    public void IncrementarFading(float f)
      {
      // Takes milliseconds: passing 500 raises Fading by 0.5.
      this.Fading += f / 1000;
      }

    public void DecrementarFading(float f)
      {
      this.Fading -= f / 1000;
      }

    public void SetValue(int v)
      {
      // 999999 is shown as the single "i" texture. Negative values are ignored and leave the
      // display as it was.
      if (v == 999999) SetValueString("i");
      else 
        if (v >= 0) SetValueString(v.ToString());
      }

    /// <summary>
    /// Every character must be a digit, "i" or "b"; anything else makes int.Parse throw. A
    /// five-character string with three slots shows only its first three characters.
    /// </summary>
    public void SetValueString(string s)
      {
      stringValue = s;
      actualLength = stringValue.Length;
      if (actualLength > numMaxDigits) actualLength = numMaxDigits;
      for (int i = 0; i < actualLength; i++)
        {
        int intValue;
        if (stringValue[i].ToString() == "i") listaDigitos[i].Texture = listaTexturasDigitos[10];
        else if (stringValue[i].ToString() == "b") listaDigitos[i].Texture = listaTexturasDigitos[11]; // carácter máscara para añadir espacios
        else
          {
          intValue = int.Parse(stringValue[i].ToString());
          listaDigitos[i].Texture = listaTexturasDigitos[intValue];
          }
        }
      Repositionate();
      }

    void Repositionate()
      {
      switch(tipoReposicionado)
        {
        case cTipoReposicionado.center:
          {
          for (int i = 0; i < actualLength; i++)
            {
            listaDigitos[i].Scale = this.scale;
            // Spacing is bDistance times scale.X, and the row starts half the full string length
            // to the left. For "123" with scale.X 40, the offsets are -60, -34 and -8.
            listaDigitos[i].Position = position + new Vector2(-0.5f * stringValue.Length * scale.X + bDistance * i * scale.X, 0);
            listaDigitos[i].Fading = Fading;
            }
          break;
          }

        case cTipoReposicionado.left:
          {
          for (int i = 0; i < actualLength; i++)
            {
            listaDigitos[i].Scale = this.scale;
            listaDigitos[i].Position = position + new Vector2(bDistance * i * scale.X, 0);
            listaDigitos[i].Fading = Fading;
            }
          break;
          }
        }
      }

    public Vector2 Position2D
      {
      get { return position; }
      set
        {
        position = value;
        Repositionate();
        }
      }

    public Vector3 DiffuseColor
      {
      set
        {
        // Colours every slot, including unused ones, so it also holds for values set later.
        for (int i = 0; i < this.numMaxDigits; i++)
          this.listaDigitos[i].DiffuseColor = value;
        }
      }

    public Vector2 Scale2D
      {
      get { return scale; }
      set
        {
        scale = value;
        Repositionate();
        }        
      }

    public void Draw()
      {
        for (int i = 0; i < actualLength; i++)
          listaDigitos[i].Draw();
      }

    }
