using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using AvatarPunch;

/// <summary>
/// Two-pass separable Gaussian blur. Call ComputeKernel, then ComputeOffsets, before either
/// PerformGaussianBlur method.
/// </summary>
public class GaussianBlur
{
    // Gaussian Kernel properties
    private Game game;
    private Effect effect;
    private int radius;
    private float amount;       
    private float sigma;        
    private float[] kernel;
    private Vector2[] offsetsHoriz;
    private Vector2[] offsetsVert;

    /// <summary>
    /// Gets the blur radius.
    /// </summary>
    public int Radius
    {
        get { return radius; }
    }

    /// <summary>
    /// Gets the amount of Blur to apply.
    /// </summary>
    public float Amount
    {
        get { return amount; }
    }
    
    /// <summary>
    /// Gets the sigma falloff.
    /// </summary>
    public float Sigma
    {
        get { return sigma; }
    }

    /// <summary>
    /// Gets the kernel.
    /// </summary>
    public float[] Kernel
    {
        get { return kernel; }
    }

    /// <summary>
    /// Gets the Texture x-offsets.
    /// </summary>
    public Vector2[] TextureOffsetsX
    {
        get { return offsetsHoriz; }
    }

    /// <summary>
    /// Gets the Texture y-offsets.
    /// </summary>
    public Vector2[] TextureOffsetsY
    {
        get { return offsetsVert; }
    }

    /// <summary>
    /// GaussianBlur constructor.
    /// </summary>
    public GaussianBlur()
    {
    }

    /// <summary>
    /// The parameterless constructor leaves effect null, so both blur methods throw
    /// InvalidOperationException for an instance built that way.
    /// </summary>
    public GaussianBlur(Game game)
    {
        // Set accessible Game variable
        this.game = game;
        // Load the Gaussian Blur effect
        try
        {
            this.effect = game.Content.Load<Effect>("Effects\\GaussianBlur");
        }
        catch (ContentLoadException)
        {
            // Falls back to a root-level asset when the effect is not under the Effects folder; a
            // failure here is not caught.
            this.effect = game.Content.Load<Effect>("GaussianBlur");
        }        
    }

    /// <summary>
    /// Compute the kernel weights.
    /// </summary>
    /// <param name="blurRadius">The kernel radius.</param>
    /// <param name="blurAmount">The amount of blur to apply.</param>
    public void ComputeKernel(int blurRadius, float blurAmount)
    {
        this.radius = blurRadius;
        this.amount = blurAmount;

        kernel = null;
        kernel = new float[radius * 2 + 1];
        // blurAmount must be positive. Example: radius 2, amount 2 gives sigma 1 and a kernel of 5
        // weights.
        sigma = radius / amount;

        float twoSigmaSquare = 2.0f * sigma * sigma;
        // This factor divides every weight equally, so the normalization below cancels it.
        float sigmaRoot = (float)Math.Sqrt(twoSigmaSquare * Math.PI);
        float total = 0.0f;
        float distance = 0.0f;
        int index = 0;

        for (int i = -radius; i <= radius; i++)
        {
            distance = i * i;
            index = i + radius;
            // Example with sigma 1: the raw weights are proportional to 1, 0.6065 and 0.1353 for
            // distances 0, 1 and 2.
            kernel[index] = (float)Math.Exp(-distance / twoSigmaSquare) / sigmaRoot;
            total += kernel[index];
        }

        // Scaling by the total makes the weights add up to 1, so the blur keeps overall
        // brightness. With the example above the weights become 0.0545, 0.2442, 0.4026, 0.2442,
        // 0.0545.
        for (int i = 0; i < kernel.Length; i++)
            kernel[i] /= total;
    }

    /// <summary>
    /// Compute the texture coordinate offsets for the Gaussian Blur.
    /// </summary>
    /// <param name="textureWidth">The texture width.</param>
    /// <param name="textureHeight">The texture height.</param>
    public void ComputeOffsets(float textureWidth, float textureHeight)
    {
        // Uses the radius from the last ComputeKernel call, so both offset arrays have the same
        // length as the kernel.
        offsetsHoriz = null;
        offsetsHoriz = new Vector2[radius * 2 + 1];

        offsetsVert = null;
        offsetsVert = new Vector2[radius * 2 + 1];

        int index = 0;
        float tu = 1.0f / textureWidth;
        // One texel in UV units. Example: width 800 gives tu 0.00125, so radius 2 gives horizontal
        // offsets from -0.0025 to 0.0025.
        float tv = 1.0f / textureHeight;

        for (int i = -radius; i <= radius; i++)
        {           
            index = i + radius;
            offsetsHoriz[index] = new Vector2(i * tu, 0.0f);
            offsetsVert[index] = new Vector2(0.0f, i * tv);
        }        
    }

    /// <summary>
    /// Perform the Gaussian blur.
    /// </summary>
    /// <param name="srcTexture">The source texture.</param>
    /// <param name="renderTarget1">First render target.</param>
    /// <param name="renderTarget2">Second render target.</param>
    /// <param name="spriteBatch">Used for drawing the blurred images.</param>
    /// <returns>Texture with gaussian blur applied.</returns>
    public Texture2D PerformGaussianBlur(Texture2D srcTexture,
        RenderTarget2D renderTarget1, RenderTarget2D renderTarget2, SpriteBatch spriteBatch)
    {
        // Ensure the effect was loaded
        if (this.effect == null)
            throw new InvalidOperationException("GaussianBlur.fx effect not loaded.");

        Texture2D outputTexture = null;
        Rectangle rectSrc = new Rectangle(0, 0, srcTexture.Width, srcTexture.Height);
        Rectangle rectFirstPass = new Rectangle(0, 0, renderTarget1.Width, renderTarget1.Height);
        Rectangle rectSecondPass = new Rectangle(0, 0, renderTarget2.Width, renderTarget2.Height);

        // 1. Horizontal Blur        
        game.GraphicsDevice.SetRenderTarget(renderTarget1);

        // Configure effect for horizontal blur
        effect.CurrentTechnique = effect.Techniques["GaussianBlur"];
        // Parameters are set before Begin because in Immediate mode SpriteBatch applies the effect
        // when the batch begins.
        effect.Parameters["weights"].SetValue(kernel);
        effect.Parameters["colorMapTexture"].SetValue(srcTexture);
        effect.Parameters["offsets"].SetValue(offsetsHoriz);
        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, null, null, null, effect);
        spriteBatch.Draw(srcTexture, rectFirstPass, Color.White);
        spriteBatch.End();

        // 2. Vertical Blur      
        game.GraphicsDevice.SetRenderTarget(renderTarget2);

        // Grab the texture created in pass 1 and configure effect for vertical blur
        outputTexture = renderTarget1;
        // renderTarget1 is no longer bound at this point, so it can be read as the source texture
        // for the vertical pass.
        effect.Parameters["colorMapTexture"].SetValue(outputTexture);
        effect.Parameters["offsets"].SetValue(offsetsVert);
        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, null, null, null, effect);
        spriteBatch.Draw(outputTexture, rectSecondPass, Color.White);
        spriteBatch.End();

                        
        // A render target must be unbound before it is used as a texture, so the device returns to
        // the back buffer before the result is handed out.
        game.GraphicsDevice.SetRenderTarget(null);
        
        // Grab the output texture from the second pass render target and return it
        outputTexture = renderTarget2;
        // The result is renderTarget2 itself, so the next blur that uses the same targets
        // overwrites it.
        return outputTexture;
    }

    public Texture2D PerformGaussianBlur2(cBase dBase, Texture2D srcTexture,
        RenderTarget2D renderTarget1, RenderTarget2D renderTarget2, SpriteBatch spriteBatch)
    {
        // Ensure the effect was loaded
        if (this.effect == null)
            throw new InvalidOperationException("GaussianBlur.fx effect not loaded.");

        Texture2D outputTexture = null;
        Rectangle rectSrc = new Rectangle(0, 0, srcTexture.Width, srcTexture.Height);
        Rectangle rectFirstPass = new Rectangle(0, 0, renderTarget1.Width, renderTarget1.Height);
        Rectangle rectSecondPass = new Rectangle(0, 0, renderTarget2.Width, renderTarget2.Height);

        // 1. Horizontal Blur        
        game.GraphicsDevice.SetRenderTarget(renderTarget1);
        // Each target is cleared to transparent because AlphaBlend would otherwise blend the new
        // pass over the target's previous contents.
        dBase.game.GraphicsDevice.Clear(Color.Transparent);

        // Configure effect for horizontal blur
        effect.CurrentTechnique = effect.Techniques["GaussianBlur"];
        effect.Parameters["weights"].SetValue(kernel);
        effect.Parameters["colorMapTexture"].SetValue(srcTexture);
        effect.Parameters["offsets"].SetValue(offsetsHoriz);
        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, effect);
        spriteBatch.Draw(srcTexture, rectFirstPass, Color.Transparent);
        spriteBatch.End();

        // 2. Vertical Blur      
        game.GraphicsDevice.SetRenderTarget(renderTarget2);
        dBase.game.GraphicsDevice.Clear(Color.Transparent);

        // Grab the texture created in pass 1 and configure effect for vertical blur
        outputTexture = renderTarget1;
        effect.Parameters["colorMapTexture"].SetValue(outputTexture);
        effect.Parameters["offsets"].SetValue(offsetsVert);
        spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, effect);
        spriteBatch.Draw(outputTexture, rectSecondPass, Color.Transparent);
        spriteBatch.End();


        game.GraphicsDevice.SetRenderTarget(null);

        // Grab the output texture from the second pass render target and return it
        outputTexture = renderTarget2;
        return outputTexture;
    }
}
