/*
 * Defines a particle effect that emits a single motionless particle with the "ostia" texture. The
 * particle lives a fixed 0.25 seconds at a fixed scale of 0.0065, with no rotation and alpha
 * blending. The constructor ignores the particle list and passes true to the base class. Particle
 * setup is left entirely to the base class.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#region Usings
#endregion

namespace AvatarPunch

  {
  public class cOstiaDebil : cParticleSystemFake3D

    {
    #region Atributos
    #endregion

    #region Metodos
    #region Inicialitzacio
    public cOstiaDebil(cBase dBase, List<ParticleSystem3D> listaParticulas)
      : base(dBase, true)
      {
      }

    protected override void InitializeConstants()
      {
      textureFilename = "Texturas/Particulas/ostia";
      minInitialSpeed = 0.00f;
      maxInitialSpeed = 0.00f;
      minAcceleration = 0.0f;
      maxAcceleration = 0.0f;
      minLifetime = 0.25f;
      maxLifetime = 0.25f;
      minScale = 0.0065f;
      maxScale = 0.0065f;
      // Min and max are equal, so every burst emits exactly one particle.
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
