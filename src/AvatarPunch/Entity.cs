/*
 * Wraps one loaded model and draws it with one of several XNA effect setups, chosen by its
 * cTipoRender, with an optional skinned animation player. The constructor loads the mesh and
 * texture through the game's content manager. Clips must be registered with
 * AddAnimationToDictionary before PasarAAnimacion can start them. Each frame, Draw rebuilds
 * localWorld from the angle, scale and position when autoLocalWorld is on, brackets SubDraw with
 * render-state resets, and dispatches to the matching draw method. GenerateShadow reuses that
 * localWorld, so it shows the pose of the most recent Draw, and Fading at zero skips both.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using SkinnedModel;

namespace AvatarPunch
{
    /// <summary>
    /// Chooses both the draw path and the effect class that every mesh part is cast to: normal and
    /// normalNoCulled expect BasicEffect, the alphaTest types AlphaTestEffect, skinned
    /// SkinnedEffect and enviroment EnvironmentMapEffect. A model built with any other effect makes
    /// the foreach casts throw InvalidCastException.
    /// </summary>
    public enum cTipoRender
    {
        normal,
        normalNoCulled,
        skinned,
        alphaTestCulled,
        alphaTestNoCulled,
        enviroment
    }

    public class Entity
    {        
        /// <summary>
        /// Read by SubDraw and GenerateShadow on every call. Changing it after construction
        /// switches the draw path but not the effect type of the model that is already loaded.
        /// </summary>
        public cTipoRender tipoRender;
        public bool LightEnabled;
        public Vector3 SpecularColor = Vector3.Zero;
        /// <summary>
        /// Filled by GuardarEstadosDeRender with the device states that were current when Draw
        /// began.
        /// </summary>
        private BlendState BlendState;
        private RasterizerState RasterizerState;
        private DepthStencilState DepthStencilState;
        private SamplerState SamplerState;
        protected Vector3 position = Vector3.Zero;
        private Vector3 rotation = Vector3.Zero;
        private Vector3 scale = Vector3.One;
        private cBase dBase;
        /// <summary>
        /// Yaw in radians, negated by Draw and turned into a rotation about the Y axis; it is
        /// protected, so subclasses set it.
        /// </summary>
        protected float lookAtAngleModel;
        /// <summary>
        /// When true, Draw overwrites localWorld every frame; set it false through AutoLocalWorld
        /// to keep a matrix given through LocalWorld.
        /// </summary>
        private bool autoLocalWorld = true;
        private Model modelShadow = null;
        /// <summary>
        /// Kept within [0, 1] by the Fading setter; it starts at 1, so a new entity is drawn.
        /// </summary>
        private float fading = 1.0f;
        private Matrix localWorld;
        /// <summary>
        /// Passing this as the texture path skips the texture load and leaves texture null, so each
        /// draw method keeps the texture the model's effects already carry.
        /// </summary>
        public const string NO_TEXTURA = "NO_TEXTURA";
        public Texture2D texture;
        private string modelName = null;
        private Model modeloGPU;
        private string animacionActual;
        /// <summary>
        /// Set only for skinned entities and null for every other type, so the animation methods
        /// need a skinned entity.
        /// </summary>
        private SkinningData skinningData;
        private AnimationPlayer animationPlayer;

        /// <summary>
        /// The entity adds itself to scene when one is given. Both branches load the same "Mallas/"
        /// asset. The skinned branch also requires SkinningData in the model's Tag and throws
        /// InvalidOperationException without it, while the other types reuse the model as
        /// modelShadow.
        /// </summary>
        public Entity(cBase dBase, List<Entity> scene, string path, cTipoRender tipoRender,string texturePath)
        {
            this.dBase = dBase;
            this.modelName = path;
            if(scene != null) 
            scene.Add(this);
            this.tipoRender = tipoRender;
            this.localWorld = Matrix.Identity;

            if (texturePath != Entity.NO_TEXTURA)
                this.texture = dBase.game.Content.Load <Texture2D>("Texturas/" + texturePath);

            if (tipoRender == cTipoRender.skinned)
            {
                this.modeloGPU = dBase.game.Content.Load<Model>("Mallas/" + path);

                // Look up the bone transform matrices.
                skinningData = modeloGPU.Tag as SkinningData;
                if (skinningData == null)
                    throw new InvalidOperationException
                        ("This model does not contain a SkinningData tag.");
                animationPlayer = new AnimationPlayer(skinningData);

            }
            else
            {
                this.modeloGPU = dBase.game.Content.Load<Model>("Mallas/" + path);
                this.modelShadow = modeloGPU;
            }
        }
        /// <summary>
        /// Holds only the clips registered by name. The draw code uploads bone transforms only when
        /// this holds at least one clip; with none, the effect keeps whatever bone matrices it
        /// already has.
        /// </summary>
        private Dictionary<string, AnimationClip> clipDictionary = new Dictionary<string, AnimationClip>();
        
        /// <summary>
        /// Copies one named clip from the model's SkinningData. A duplicate name, a name the model
        /// lacks, or a non-skinned entity with null skinningData all end in the same Exception
        /// carrying the name.
        /// </summary>
        public void AddAnimationToDictionary(string animationName)
        {
            try
            {
                clipDictionary.Add(animationName, this.skinningData.AnimationClips[animationName]);
            }
            catch
            {
                throw new Exception("AddAnimationToDictionary: " + animationName);
            }
        }
        /// <summary>
        /// Returns null for a name that was never registered instead of throwing.
        /// </summary>
        private AnimationClip GetAnimationFromDictionary(string animationName)
        {
            AnimationClip c = null;
            clipDictionary.TryGetValue(animationName,out c);            
            return c;
        }
        /// <summary>
        /// Records the name and restarts the player on the registered clip; an unregistered name
        /// passes null to StartClip.
        /// </summary>
        public void PasarAAnimacion(string animationName)
        {
            this.animacionActual = animationName;            
            this.animationPlayer.StartClip(GetAnimationFromDictionary(animationName));
        }
        /// <summary>
        /// Returns false until a clip has been started, so a fresh entity never reports an ended
        /// animation.
        /// </summary>
        public bool AnimationEnded()
        {
            return animationPlayer.CurrentClip != null && animationPlayer.EndState;
        }
      

        /// <summary>
        /// Advances by the frame's elapsed time with an identity root transform; world placement
        /// comes only from localWorld at draw time. Call it before Draw so that SkinTransforms
        /// match the current frame.
        /// </summary>
        public void UpdateAnimation(GameTime gameTime)
        {
            this.animationPlayer.Update(gameTime.ElapsedGameTime, true, Matrix.Identity);
        }
    
        /// <summary>
        /// Takes the same inputs as UpdateAnimation but goes through the player's UpdateUntilEnd.
        /// </summary>
        public void UpdateAnimationUntilEnd(GameTime gameTime)
        {
            this.animationPlayer.UpdateUntilEnd(gameTime.ElapsedGameTime, true, Matrix.Identity);
        }

      
        

        /// <summary>
        /// Draws the entity again as a flat black silhouette: localWorld is followed by the shadow
        /// matrix, and texture and fog are turned off. Only normal, enviroment and skinned produce
        /// a shadow; normalNoCulled and the alphaTest types draw nothing. Effect parameters are
        /// changed in place and render states are left as they are, and later Draw calls undo those
        /// changes because every draw method sets diffuse, fog and, for BasicEffect, TextureEnabled
        /// again.
        /// </summary>
        public void GenerateShadow(Matrix View, Matrix Projection, Matrix shadow)
        {
            if (Fading > 0)
            {
                switch (tipoRender)
                {

                    case cTipoRender.normalNoCulled:                                
                        break;
                    
                    case cTipoRender.normal:
                        foreach (ModelMesh mesh in this.modeloGPU.Meshes)
                        {
                            foreach (BasicEffect effect in mesh.Effects)
                            {                                
                                effect.World = this.localWorld * shadow;
                                effect.View = View;
                                effect.Projection = Projection;
                                effect.TextureEnabled = false;                                

                                effect.DiffuseColor = Color.Black.ToVector3();
                                effect.FogEnabled = false;
                            }
                            mesh.Draw();
                        }
                        break;
                    case cTipoRender.enviroment:
                        foreach (ModelMesh mesh in this.modeloGPU.Meshes)
                        {
                            // EnvironmentMapEffect has no TextureEnabled: the black diffuse blacks
                            // the texture out.
                            foreach (EnvironmentMapEffect effect in mesh.Effects)
                            {
                                effect.World = this.localWorld * shadow;                                
                                effect.View = View;
                                effect.Projection = Projection;

                                effect.DiffuseColor = Color.Black.ToVector3();                                
                                effect.FogEnabled = false;
                            }
                            mesh.Draw();
                        }
                        break;
                    // Bone transforms are uploaded here as well so that the silhouette follows the
                    // current pose.
                    case cTipoRender.skinned:
                        foreach (ModelMesh mesh in this.modeloGPU.Meshes)
                        {
                            foreach (SkinnedEffect effect in mesh.Effects)
                            {
                                if (this.clipDictionary.Count > 0)
                                    effect.SetBoneTransforms(this.animationPlayer.SkinTransforms);
                                
                                effect.World = this.localWorld * shadow;
                                effect.View = View;
                                effect.Projection = Projection;

                                effect.DiffuseColor = Color.Black.ToVector3();  
                                effect.FogEnabled = false;
                            }
                            mesh.Draw();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Captures the device's blend, rasterizer and depth-stencil states and the state of
        /// sampler 0 into the fields of the same names.
        /// </summary>
        protected void GuardarEstadosDeRender()
        {
            this.BlendState = this.dBase.game.GraphicsDevice.BlendState;
            this.RasterizerState = this.dBase.game.GraphicsDevice.RasterizerState;
            this.DepthStencilState = this.dBase.game.GraphicsDevice.DepthStencilState;
            this.SamplerState = this.dBase.game.GraphicsDevice.SamplerStates[0];         
        }
        /// <summary>
        /// Forces the starting state that every draw path assumes: opaque blending,
        /// counter-clockwise culling, default depth testing and linear wrap sampling on sampler 0.
        /// </summary>
        protected void ResetearEstadosDeRender()
        {            
            this.dBase.game.GraphicsDevice.BlendState = BlendState.Opaque;            
            this.dBase.game.GraphicsDevice.RasterizerState = RasterizerState.CullCounterClockwise;
            this.dBase.game.GraphicsDevice.DepthStencilState = DepthStencilState.Default;
            this.dBase.game.GraphicsDevice.SamplerStates[0] = SamplerState.LinearWrap;
        }

        /// <summary>
        /// Nothing is drawn at zero fading. Resetting both before and after SubDraw gives every
        /// path the same starting state, and it keeps the CullNone set by the NoCulled paths from
        /// leaking into whatever is drawn next.
        /// </summary>
        public void Draw(Matrix view, Matrix projection)
        {
            if (Fading > 0)
            {                
                // With angle 0, scale 2 and position (10, 0, 0), the model point (1, 0, 0) becomes
                // (2, 0, 0) and then (12, 0, 0). Because rotation comes before scale, a
                // non-uniform scale stretches along world axes, not along the model's own.
                if (this.autoLocalWorld)
                {
                    // Scale is applied before translation, so the model stays at its position
                    // whatever its scale. The rotation array is not used here.
                    localWorld = Matrix.CreateFromAxisAngle(Vector3.UnitY, -this.lookAtAngleModel) *
                         Matrix.CreateScale(this.scale) *
                         Matrix.CreateTranslation(position);
                }
                GuardarEstadosDeRender();
                ResetearEstadosDeRender();
                SubDraw(view, projection);
                ResetearEstadosDeRender();                
            }
        }        
        
        /// <summary>
        /// A tipoRender value with no case here draws nothing.
        /// </summary>
        protected void SubDraw(Matrix view, Matrix projection)
        {
            switch (tipoRender)
            {                        
                case cTipoRender.normal:
                    DrawNormal(view, projection);
                    break;
                    
                case cTipoRender.normalNoCulled:
                    DrawNormalNoCulled(view, projection);
                    break;

                case cTipoRender.alphaTestCulled:
                    DrawAlphaTestCulled(view, projection);
                    break;

                case cTipoRender.alphaTestNoCulled:
                    DrawAlphaTestNoCulled(view, projection);
                    break;

                case cTipoRender.skinned:
                    DrawSkinned(view, projection);
                    break;
                            
                case cTipoRender.enviroment:
                    DrawEnviroment(view, projection);
                    break;

            }
        }

        public bool drawBloqueado = false;

        /// <summary>
        /// The texture is replaced only when one was loaded, and the environment map comes from
        /// dBase, so all such entities share it. Fog values are copied but fog stays off.
        /// EnableDefaultLighting sets up the three lights, which are then enabled explicitly.
        /// </summary>
        protected virtual void DrawEnviroment(Matrix view, Matrix projection)
        {            
            foreach (ModelMesh mesh in this.modeloGPU.Meshes)
            {
                foreach (EnvironmentMapEffect effect in mesh.Effects)
                {
                    effect.DiffuseColor = Vector3.One;
                    if(this.texture != null)
                        effect.Texture = this.texture;
                    effect.EnableDefaultLighting();
                    effect.EnvironmentMapAmount = 1.0f;                    
                    effect.FresnelFactor = 1.0f;                    
                    effect.EnvironmentMapSpecular = Vector3.Zero;                                       
                    effect.EnvironmentMap = this.dBase.TexturaEnviroment;

                    effect.World = this.localWorld;                    
                    effect.View = view;
                    effect.Projection = projection;
                    
                    effect.FogEnabled = false;
                    effect.FogColor = dBase.FogColor;
                    effect.FogStart = dBase.FogStart;
                    effect.FogEnd = dBase.FogEnd;
                    effect.DirectionalLight0.Enabled = true;
                    effect.DirectionalLight1.Enabled = true;
                    effect.DirectionalLight2.Enabled = true;
                }
                mesh.Draw();
            }
        }

        /// <summary>
        /// With lighting on, light 0 points straight down, while lights 1 and 2 are enabled with
        /// whatever direction the effect already holds. With lighting off, all three are disabled
        /// and the texture shows under white diffuse. Fog follows the shared dBase settings.
        /// </summary>
        protected virtual void DrawNormal(Matrix view, Matrix projection)
        {            
            foreach (ModelMesh mesh in this.modeloGPU.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.SpecularColor = SpecularColor;
                    effect.DiffuseColor = Vector3.One;
                    effect.TextureEnabled = true;                    
                    if (this.texture != null)
                        effect.Texture = this.texture;
                    effect.World = this.localWorld;
                    effect.View = view;
                    effect.Projection = projection;

                    effect.FogEnabled = dBase.FogEnabled;                    
                    effect.FogColor = dBase.FogColor;
                    effect.FogStart = dBase.FogStart;
                    effect.FogEnd = dBase.FogEnd;
                    if (LightEnabled)
                    {
                        effect.LightingEnabled = true;
                        effect.DirectionalLight0.Direction = -Vector3.UnitY;                        
                        effect.DirectionalLight0.Enabled = true;
                        effect.DirectionalLight1.Enabled = true;
                        effect.DirectionalLight2.Enabled = true;
                    }
                    else
                    {
                        effect.LightingEnabled = false;
                        effect.DirectionalLight0.Enabled = false;
                        effect.DirectionalLight1.Enabled = false;
                        effect.DirectionalLight2.Enabled = false;                        
                    }
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Differs from DrawNormal in two ways: CullNone draws both faces of each triangle, and all
        /// three lights get fixed directions. Draw's second reset puts culling back.
        /// </summary>
        protected virtual void DrawNormalNoCulled(Matrix view, Matrix projection)
        {                         
            this.dBase.game.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
            foreach (ModelMesh mesh in this.modeloGPU.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.SpecularColor = SpecularColor;
                    effect.DiffuseColor = Vector3.One;
                    effect.TextureEnabled = true;
                    if (this.texture != null)
                        effect.Texture = this.texture;
                    effect.World = this.localWorld;
                    effect.View = view;
                    effect.Projection = projection;

                    effect.FogEnabled = dBase.FogEnabled;
                    effect.FogColor = dBase.FogColor;
                    effect.FogStart = dBase.FogStart;
                    effect.FogEnd = dBase.FogEnd;

                    if (LightEnabled)
                    {
                        effect.LightingEnabled = true;
                        effect.DirectionalLight0.Direction = new Vector3(0.5f, 0.5f, 0.5f);
                        effect.DirectionalLight0.Enabled = true;

                        effect.DirectionalLight1.Direction = new Vector3(-0.5f, 0.5f, -0.5f);
                        effect.DirectionalLight1.Enabled = true;

                        effect.DirectionalLight2.Direction = new Vector3(-0.5f, 0.5f, 0.5f);
                        effect.DirectionalLight2.Enabled = true;
                    }
                    else
                    {
                        effect.LightingEnabled = false;
                        effect.DirectionalLight0.Enabled = false;
                        effect.DirectionalLight1.Enabled = false;
                        effect.DirectionalLight2.Enabled = false;
                    }
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Sets no lighting or specular and keeps the culling from the reset; texture, transforms
        /// and fog are handled as in DrawNormal.
        /// </summary>
        protected virtual void DrawAlphaTestCulled(Matrix view, Matrix projection)
        {
            foreach (ModelMesh mesh in this.modeloGPU.Meshes)
            {
                foreach (AlphaTestEffect effect in mesh.Effects)
                {                    
                    effect.DiffuseColor = Vector3.One;                    
                    if (this.texture != null)
                        effect.Texture = this.texture;
                    effect.World = this.localWorld;
                    effect.View = view;
                    effect.Projection = projection;

                    effect.FogEnabled = dBase.FogEnabled;
                    effect.FogColor = dBase.FogColor;
                    effect.FogStart = dBase.FogStart;
                    effect.FogEnd = dBase.FogEnd;
                }
                mesh.Draw();
            }
        }
        /// <summary>
        /// Culling is turned off so that both faces of alpha-tested surfaces are drawn; Draw's
        /// second reset restores it.
        /// </summary>
        protected virtual void DrawAlphaTestNoCulled(Matrix view, Matrix projection)
        {            
            this.dBase.game.GraphicsDevice.RasterizerState = RasterizerState.CullNone;
            foreach (ModelMesh mesh in this.modeloGPU.Meshes)
            {
                foreach (AlphaTestEffect effect in mesh.Effects)
                {                   
                    effect.DiffuseColor = Vector3.One;
                    
                    if (this.texture != null)
                        effect.Texture = this.texture;
                    effect.World = this.localWorld;
                    effect.View = view;
                    effect.Projection = projection;

                    effect.FogEnabled = dBase.FogEnabled;
                    effect.FogColor = dBase.FogColor;
                    effect.FogStart = dBase.FogStart;
                    effect.FogEnd = dBase.FogEnd;
                }

                mesh.Draw();
            }           
        }

        /// <summary>
        /// Specular is always zero here, whatever SpecularColor holds. With lighting off, the
        /// lights are disabled and white ambient plus white diffuse keep the model at full
        /// brightness, because SkinnedEffect lighting cannot be switched off.
        /// </summary>
        private void DrawSkinned(Matrix view, Matrix projection)
        {
            foreach (ModelMesh mesh in this.modeloGPU.Meshes)
            {
                foreach (SkinnedEffect effect in mesh.Effects)
                {
                    if (this.clipDictionary.Count > 0)
                        effect.SetBoneTransforms(this.animationPlayer.SkinTransforms);
                    effect.SpecularColor = Vector3.Zero;
                    effect.DiffuseColor = Vector3.One;
                    if (this.texture != null)
                        effect.Texture = this.texture;
                    effect.World = this.localWorld;
                    effect.View = view;
                    effect.Projection = projection;

                    effect.FogEnabled = dBase.FogEnabled;
                    effect.FogColor = dBase.FogColor;
                    effect.FogStart = dBase.FogStart;
                    effect.FogEnd = dBase.FogEnd;

                    if (LightEnabled)
                    {                        
                        effect.EnableDefaultLighting();
                        effect.DirectionalLight0.Direction = Vector3.Forward;
                        effect.DirectionalLight0.Enabled = true;
                        effect.DirectionalLight1.Enabled = true;
                        effect.DirectionalLight2.Enabled = true;
                    }
                    else
                    {
                        effect.AmbientLightColor = Color.White.ToVector3(); 
                        effect.DiffuseColor = Color.White.ToVector3();
                        effect.DirectionalLight0.Enabled = false;
                        effect.DirectionalLight1.Enabled = false;
                        effect.DirectionalLight2.Enabled = false;
                    }
                }

                mesh.Draw();
            }
        }

        /// <summary>
        /// Returns the asset path given to the constructor, without the "Mallas/" prefix.
        /// </summary>
        public string ModelName
        {
            get
            {
                return modelName;
            }
        }

        public bool AutoLocalWorld
        {
            get
            {
                return autoLocalWorld;
            }
            set
            {
                autoLocalWorld = value;
            }
        }

        /// <summary>
        /// Goes through the clamped Fading setter: at 0.8, IncrementarFading(0.5) gives 1.0, not
        /// 1.3.
        /// </summary>
        public void IncrementarFading(float f)
        {
            this.Fading += f;
        }
        /// <summary>
        /// Clamped the same way, so the value stops at 0 and the entity is then skipped by Draw and
        /// GenerateShadow.
        /// </summary>
        public void DecrementarFading(float f)
        {
            this.Fading -= f;
        }

        /// <summary>
        /// Deactivating sets fading to zero, which makes Draw and GenerateShadow skip the entity,
        /// and moves it to 999999 on each axis. Both branches assign through the virtual Position,
        /// so an override runs as well.
        /// </summary>
        public virtual void SetActive(bool active, Vector3 pos)
        {
            if (active)
            {
                Fading = 1.0f;
                Position = pos;
            }
            else
            {
                Fading = 0.0f;
                Position = 999999 * Vector3.One;
            }
        }

        /// <summary>
        /// Clamps to [0, 1]: setting -0.2 stores 0 and setting 1.5 stores 1.
        /// </summary>
        public float Fading
        {
            set
            {
                this.fading = value;
                if (this.fading < 0)
                    this.fading = 0;
                
                if (this.fading > 1)
                    this.fading = 1;                
                
            }
            get
            {
                return this.fading;
            }
        }
       
        /// <summary>
        /// A value set here is kept only while AutoLocalWorld is false; otherwise the next Draw
        /// overwrites it.
        /// </summary>
        public Matrix LocalWorld
        {
            set
            {
                this.localWorld = value;
            }
            get
            {
                return this.localWorld;
            }
        }


        public Vector3 Scale 
        { 
            set 
            { 
                this.scale = value; 
            } 
            get 
            { 
                return this.scale; 
            } 
        }

        /// <summary>
        /// Swapping the model keeps tipoRender and skinningData, so the new model must use the
        /// effect type that tipoRender expects.
        /// </summary>
        public Model Model 
        { 
            set 
            { 
                this.modeloGPU = value; 
            } 
            get 
            { 
                return this.modeloGPU; 
            } 
        }
        
        public Vector3 Rotation 
        { 
            set 
            {
                rotation = value; 
            } 
            get 
            { 
                return rotation; 
            } 
        }
        
        public void RotationX(float rotX)
        {
            rotation.X = rotX;
        }
        public void RotationY(float rotY)
        {
            rotation.Y = rotY;
        }
        public void RotationZ(float rotZ)
        {
            rotation.Z = rotZ;
        }
        /// <summary>
        /// SetActive assigns through this property, so an override also sees those moves.
        /// </summary>
        public virtual Vector3 Position
        {
            set
            {
                position = value;
            }
            get
            {
                return position;
            }

        }
    }
}
