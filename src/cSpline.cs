using System.Collections.Generic;
using AvatarPunch;
using Microsoft.Xna.Framework;

#region Usings
#endregion

/// <summary>
/// A path walked through its points in order. Progress does not depend on the distance between the
/// points: each segment is 1000 units long, so Update(4 * ms) over four segments takes a second.
/// The point at the current progress moves smoothly (Catmull-Rom) through every point.
/// </summary>
public class cSpline
  {
  #region Atributos
  private const float LONGITUD_SEGMENTO = 1000;
  private cBase dBase;
  private List<Vector3> listaPuntos = new List<Vector3>();
  private float actualLength;
  #endregion

  #region Constructores
  public cSpline(cBase dBase)
    {
    this.dBase = dBase;
    }
  #endregion

  #region Propiedades
  public float ActualLength
    {
    get { return actualLength; }
    }

  public float TotalLength
    {
    get { return LONGITUD_SEGMENTO * (listaPuntos.Count - 1); }
    }

  /// <summary>
  /// True once UpdateUntilEnd has reached the last point; Restart clears it.
  /// </summary>
  public bool EndState
    {
    get { return actualLength >= TotalLength; }
    }
  #endregion

  #region Metodos
  /// <summary>
  /// ultimo marks the last point of the path.
  /// </summary>
  public void AddPoint(Vector3 punto, bool ultimo)
    {
    listaPuntos.Add(punto);
    }

  public void AddPoint2D(Vector2 punto, bool ultimo)
    {
    AddPoint(new Vector3(punto, 0), ultimo);
    }

  public void Restart()
    {
    actualLength = 0;
    }

  /// <summary>
  /// Advances and wraps back to the start past the end, so the path loops.
  /// </summary>
  public void Update(float incremento)
    {
    actualLength += incremento;
    if (actualLength >= TotalLength)
      actualLength %= TotalLength;
    }

  /// <summary>
  /// Advances and stops at the end, where EndState then holds.
  /// </summary>
  public void UpdateUntilEnd(float incremento)
    {
    actualLength += incremento;
    if (actualLength > TotalLength)
      actualLength = TotalLength;
    }

  public Vector3 GetActualPoint()
    {
    int segmento = (int)(actualLength / LONGITUD_SEGMENTO);
    if (segmento >= listaPuntos.Count - 1)
      return listaPuntos[listaPuntos.Count - 1];
    float t = (actualLength - segmento * LONGITUD_SEGMENTO) / LONGITUD_SEGMENTO;
    return Vector3.CatmullRom(GetPunto(segmento - 1), GetPunto(segmento), GetPunto(segmento + 1), GetPunto(segmento + 2), t);
    }

  public Vector2 GetActualPoint2D()
    {
    Vector3 punto = GetActualPoint();
    return new Vector2(punto.X, punto.Y);
    }

  private Vector3 GetPunto(int indice)
    {
    return listaPuntos[MathHelper.Clamp(indice, 0, listaPuntos.Count - 1)];
    }
  #endregion
  }
