/*
 * Same as cOstiaDebil, but with the "ostiaFallada" texture and a fixed scale of 0.0052, which is
 * 80 percent of that effect's size. It emits one motionless, alpha-blended particle that lives
 * 0.25 seconds. The list argument is unused, and particle setup is left to the base class.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#region Usings
#endregion

namespace AvatarPunch

  {
  public class cOstiaFallida : cParticleSystemFake3D

    {
    #region Atributos
    #endregion

    #region Metodos
    #region Inicialitzacio
    public cOstiaFallida(cBase dBase, List<ParticleSystem3D> listaParticulas)
      : base(dBase, true)
      {
      }

    protected override void InitializeConstants()
      {
      textureFilename = "Texturas/Particulas/ostiaFallada";
      minInitialSpeed = 0.00f;
      maxInitialSpeed = 0.00f;
      minAcceleration = 0.0f;
      maxAcceleration = 0.0f;
      minLifetime = 0.25f;
      maxLifetime = 0.25f;
      minScale = 0.0052f;
      maxScale = 0.0052f;
      minNumParticles = 1;
      maxNumParticles = 1;
      minRotationSpeed = 0.0f;
      maxRotationSpeed = 0.0f;
      blendState = BlendState.AlphaBlend;
      }
    #endregion
    #endregion

    protected override void InitializeParticle(Particle p, Vector2 where, Vector2 v)
      {
      base.InitializeParticle(p, where, v);
      }
    }
  }
