/*
 * Draws one textured screen quad laid out in a fixed 1024 by 768 reference space whose Y axis
 * points up, rescaling to the current back buffer on every draw. Position is the quad's centre and
 * Scale its size in reference units. Fading, clamped between 0 and MaxFading, becomes the alpha of
 * DiffuseColor. The Gaussian paths blur the texture through shared blur objects and render targets
 * on dBase, and the shadow and menu blurs must be generated before their matching draw. Each draw
 * opens and closes its own SpriteBatch pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


public class cObject2D
{
    AvatarPunch.cBase dBase;

    Texture2D texture;
    Texture2D resultShadows;
    Texture2D resultMenu;

    /// <summary>
    /// The defaults place the centre at reference (512, -384) with size 1024 by 768, so the quad
    /// covers the whole screen.
    /// </summary>
    Vector2 pos = new Vector2(512, -384); 
    Vector2 sca = new Vector2(1024, 768);
    /// <summary>
    /// Tint combined with Fading into the draw colour at draw time, so changes show on the next
    /// draw.
    /// </summary>
    public Vector3 DiffuseColor = new Vector3(1, 1, 1);
    Color color = Color.White;
    Vector2 origin = Vector2.Zero;
    float maxFading = 1;
    float minFading = 0;
    /// <summary>
    /// Alpha level kept in [minFading, maxFading]; the draws guarded by fading &gt; 0 are skipped
    /// entirely at zero.
    /// </summary>
    float fading = 1;

    public cObject2D(AvatarPunch.cBase dBase, string textureName, Vector2 pos, Vector2 sca)
    {
        this.dBase = dBase;
        texture = dBase.game.Content.Load<Texture2D>("Texturas/" + textureName);
        this.pos = pos;
        this.sca = sca;
        // Only a starting value: each draw except DrawRTTShadow rebuilds color from DiffuseColor
        // and Fading.
        color = new Color(DiffuseColor.X, DiffuseColor.Y, DiffuseColor.Z, 1);
    }

    public Vector2 Scale
    {
        set
        {
            sca = value;

        }
    }

    public Texture2D Texture
    {
        set { texture = value; }
    }

    public float MaxFading
    {
        get { return maxFading;}
        // Lowering MaxFading does not re-clamp the current fading until Fading is next set.
        set { maxFading = value; }
    }

    public void IncrementarFading(float f)
    {
        // The step is divided by 1000, so f = 16 raises fading by 0.016 before clamping.
        Fading += f/1000;
    }

    public void DecrementarFading(float f)
    {
        Fading -= f/1000;
    }

    
    
    public float Fading
    {
        get { return fading; }
        set
        {
            fading = value;
            if (fading < minFading)
            {
                fading = minFading;
            }
            if (fading > maxFading)
            {
                fading = maxFading;
            }
        }
    }

    public Vector2 Position
    {
        get { return pos; }
        set { pos = value; }
    }

    public void Draw()
    {
        if (fading > 0)
        {
            // NonPremultiplied blending treats both the texture alpha and Fading as straight
            // alpha.
            dBase.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            color = new Color(DiffuseColor.X, DiffuseColor.Y, DiffuseColor.Z, Fading);

            PresentationParameters pp = dBase.game.GraphicsDevice.PresentationParameters;
            // Worked case on a 1280 by 720 back buffer with the defaults: the size becomes (1280,
            // 720), and the centre (512, -384) becomes (640, 360) because Y is divided by -768.
            // Subtracting half the size puts the rectangle at (0, 0).
            Vector2 sca2 = new Vector2((pp.BackBufferWidth * sca.X) / 1024f, (pp.BackBufferHeight * sca.Y) / 768f);
            Vector2 posatual2 = new Vector2((pp.BackBufferWidth * pos.X) / 1024f, (pp.BackBufferHeight * pos.Y) / -768f);
            posatual2 -= sca2 / 2;
            // Casting to int truncates, so fractional pixels are dropped from both the corner and
            // the size.
            Rectangle rec = new Rectangle((int)(posatual2.X), (int)(posatual2.Y), (int)(sca2.X), (int)(sca2.Y));

            dBase.spriteBatch.Draw(texture, rec, null, color,0,origin,SpriteEffects.None,0);
            dBase.spriteBatch.End();
        }
    }

    public void DrawNoBlend()
    {
        if (fading > 0)
        {
            // Uses the same NonPremultiplied state as Draw, so the output matches it.
            dBase.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            color = new Color(DiffuseColor.X, DiffuseColor.Y, DiffuseColor.Z, Fading);

            PresentationParameters pp = dBase.game.GraphicsDevice.PresentationParameters;
            Vector2 sca2 = new Vector2((pp.BackBufferWidth * sca.X) / 1024f, (pp.BackBufferHeight * sca.Y) / 768f);
            Vector2 posatual2 = new Vector2((pp.BackBufferWidth * pos.X) / 1024f, (pp.BackBufferHeight * pos.Y) / -768f);
            posatual2 -= sca2 / 2;
            Rectangle rec = new Rectangle((int)(posatual2.X), (int)(posatual2.Y), (int)(sca2.X), (int)(sca2.Y));

            dBase.spriteBatch.Draw(texture, rec, null, color, 0, origin, SpriteEffects.None, 0);
            dBase.spriteBatch.End();
        }
    }

    public void DrawGaussian()
    {
        //apply our blur to the texture
        Texture2D resultBlur = dBase.gaussianBlurNormal.PerformGaussianBlur(texture, dBase.renderTarget1Normal, dBase.renderTarget2Normal, dBase.spriteBatch);

        PresentationParameters pp = dBase.game.GraphicsDevice.PresentationParameters;
        Vector2 sca2 = new Vector2((pp.BackBufferWidth * sca.X) / 1024f, (pp.BackBufferHeight * sca.Y) / 768f);
        Vector2 posatual2 = new Vector2((pp.BackBufferWidth * pos.X) / 1024f, (pp.BackBufferHeight * pos.Y) / -768f);
        posatual2 -= sca2 / 2;
        Rectangle rec = new Rectangle((int)(posatual2.X), (int)(posatual2.Y), (int)(sca2.X), (int)(sca2.Y));

        // The device is cleared to black first, erasing anything drawn earlier on that target.
        // Unlike the other draws, this path has no fading > 0 check.
        dBase.game.GraphicsDevice.Clear(Color.Black);                   //BACKGROUND COLOR
        color = new Color(DiffuseColor.X, DiffuseColor.Y, DiffuseColor.Z, Fading);
        dBase.spriteBatch.Begin();
        dBase.spriteBatch.Draw(resultBlur, rec, color);
        dBase.spriteBatch.End();
    }

    public void DrawRTT()
    {
        if (fading > 0)
        {
            // AlphaBlend expects premultiplied colour, unlike the NonPremultiplied state used by
            // Draw.
            dBase.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

            color = new Color(DiffuseColor.X, DiffuseColor.Y, DiffuseColor.Z, Fading);

            PresentationParameters pp = dBase.game.GraphicsDevice.PresentationParameters;
            Vector2 sca2 = new Vector2((pp.BackBufferWidth * sca.X) / 1024f, (pp.BackBufferHeight * sca.Y) / 768f);
            Vector2 posatual2 = new Vector2((pp.BackBufferWidth * pos.X) / 1024f, (pp.BackBufferHeight * pos.Y) / -768f);
            posatual2 -= sca2 / 2;
            Rectangle rec = new Rectangle((int)(posatual2.X), (int)(posatual2.Y), (int)(sca2.X), (int)(sca2.Y));

            dBase.spriteBatch.Draw(texture, rec, null, color, 0, origin, SpriteEffects.None, 0);
            dBase.spriteBatch.End();
        }
    }

    public void GenerateRTTBlurShadow()
    {
        // Stores the blurred texture for DrawRTTShadow, so it has to run before the first shadow
        // draw and again whenever the texture changes.
        resultShadows = dBase.gaussianBlurShadows.PerformGaussianBlur2(dBase,texture, dBase.renderTarget1Shadows, dBase.renderTarget2Shadows, dBase.spriteBatch);
    }

    public void DrawRTTShadow()
    {
        PresentationParameters pp = dBase.game.GraphicsDevice.PresentationParameters;
        Vector2 sca2 = new Vector2((pp.BackBufferWidth * sca.X) / 1024f, (pp.BackBufferHeight * sca.Y) / 768f);
        Vector2 posatual2 = new Vector2((pp.BackBufferWidth * pos.X) / 1024f, (pp.BackBufferHeight * pos.Y) / -768f);
        posatual2 -= sca2 / 2;
        Rectangle rec = new Rectangle((int)(posatual2.X), (int)(posatual2.Y), (int)(sca2.X), (int)(sca2.Y));
       
        dBase.spriteBatch.Begin();
        // Tinted pure black, so only the blurred alpha shape shows; DiffuseColor and Fading are
        // ignored here.
        dBase.spriteBatch.Draw(resultShadows, rec, Color.Black);
        dBase.spriteBatch.End();
    }

    public void DrawShadow()
    {
        if (fading > 0)
        {
            dBase.spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);

            color = new Color(DiffuseColor.X, DiffuseColor.Y, DiffuseColor.Z, Fading);

            PresentationParameters pp = dBase.game.GraphicsDevice.PresentationParameters;
            Vector2 sca2 = new Vector2((pp.BackBufferWidth * sca.X) / 1024f, (pp.BackBufferHeight * sca.Y) / 768f);
            Vector2 posatual2 = new Vector2((pp.BackBufferWidth * pos.X) / 1024f, (pp.BackBufferHeight * pos.Y) / -768f);
            posatual2 -= sca2 / 2;
            Rectangle rec = new Rectangle((int)(posatual2.X), (int)(posatual2.Y), (int)(sca2.X), (int)(sca2.Y));

            dBase.spriteBatch.Draw(texture, rec, null, color, 0, origin, SpriteEffects.None, 0);
            dBase.spriteBatch.End();
        }
    }


    public void GenerateRTTBlurMenu()
    {
        // Same pattern as the shadow blur but with the menu blur object and render targets;
        // DrawRTTMenu reads resultMenu.
        resultMenu = dBase.gaussianBlurMenu.PerformGaussianBlur2(dBase, texture, dBase.renderTarget1Menu, dBase.renderTarget2Menu, dBase.spriteBatch);
    }

    public void DrawRTTMenu()
    {
        PresentationParameters pp = dBase.game.GraphicsDevice.PresentationParameters;
        Vector2 sca2 = new Vector2((pp.BackBufferWidth * sca.X) / 1024f, (pp.BackBufferHeight * sca.Y) / 768f);
        Vector2 posatual2 = new Vector2((pp.BackBufferWidth * pos.X) / 1024f, (pp.BackBufferHeight * pos.Y) / -768f);
        posatual2 -= sca2 / 2;
        Rectangle rec = new Rectangle((int)(posatual2.X), (int)(posatual2.Y), (int)(sca2.X), (int)(sca2.Y));
        color = new Color(DiffuseColor.X, DiffuseColor.Y, DiffuseColor.Z, Fading);
        dBase.spriteBatch.Begin();
        // Unlike DrawRTTShadow, this draw keeps DiffuseColor and Fading in its tint, but it still
        // draws even when fading is zero.
        dBase.spriteBatch.Draw(resultMenu, rec, color);
        dBase.spriteBatch.End();
    }
}
