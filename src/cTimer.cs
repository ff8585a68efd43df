/*
 * Counts down in milliseconds while ActualTime reads and writes seconds, so setting 3 stores 3000.
 * Update subtracts the elapsed game time and clamps at zero. GetZero is true at the start and once
 * the countdown has reached zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#region Usings
#endregion

public class cTimer
  {
  #region Propiedades
  #endregion

  #region Atributos
  private float actualTime;
  #endregion

  #region Constructores
  public cTimer()
    {
    actualTime = 0;
    }
  #endregion

  #region Metodos
  public float ActualTime
    {
    get { return actualTime/1000; }
    set { actualTime = 1000 * value; }
    }

  public bool GetZero()
    {
    return actualTime == 0;
    }

  public void Update(GameTime gameTime)
    {
    actualTime -= (float)gameTime.ElapsedGameTime.TotalMilliseconds;
    if (actualTime <= 0) actualTime = 0;
    }
  #endregion
  }
