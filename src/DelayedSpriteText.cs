using UnityEngine;

/// <summary>
/// A pooled text draw request for one draw layer. Callers fill it with SetTextToDisplay and the
/// delayed renderer draws it later.
/// </summary>
public class DelayedSpriteText
{
    /// <summary>
    /// Takes an entry from the pool of the given layer instead of allocating a new one.
    /// </summary>
    public static DelayedSpriteText GetNextFree( DrawLayer Layer )
    {
        return DelayedRenderer.listsByDrawLayer[(int)Layer].GetNextFreeDelayedSpriteText();
    }

    public string Text;
    private float X;
    private float Y;
    private int Width;
    private int Height;
    private float CharacterSize;
    private Color TextColor;
    private BitmapFontType FontType = BitmapFontType.None;
    private SpriteText.Alignment_Type Alignment;
    public int DelayedIndex = 0;
    private SpriteText sprite = null; 
    
    public DelayedSpriteText( int DelayedIndex )
    {
        this.DelayedIndex = DelayedIndex;
        this.sprite = new SpriteText();
    }
    
    
	

    public void SetTextToDisplay( string Text, float X, float Y, int Width, int Height, float CharacterSize, Color TextColor, BitmapFontType FontType, SpriteText.Alignment_Type Alignment )
    {
        this.Text = Text;
        this.X = X;
        this.Y = Y;
        this.Width = Width;
        this.Height = Height;
        this.CharacterSize = CharacterSize;
        this.TextColor = TextColor;
        this.FontType = FontType;
        this.Alignment = Alignment;
    }
    
    /// <summary>
    /// Empty text, no font, or bounds wholly outside the screen skip drawing.
    /// </summary>
    public void Render( int CurrentZIndex, int CurrentRenderQueue, bool UseDrawMeshNow )
    {
        if ( Text == null
        || Text.Length <= 0
        || this.FontType == BitmapFontType.None )
            return; //don't even draw
        
        if ( this.X > Game.Instance.ActualWidth )
            return;
        if ( this.Y > Game.Instance.ActualHeight )
            return;
        if ( this.X + this.Width < 0 )
            return;
        if ( this.Y + this.Height < 0 )
            return;
            
        //If the text changes but none of the display settings do, then we have to redo the text part of this
        bool DoesRequireLayout = false;
        
        //Always set these in case changing the texture results in us using a different font
        if ( this.sprite.SetFont( this.FontType, false ) ) DoesRequireLayout = true;
        
        // ensure that the camera matrix is called
        this.sprite.EnsureHasBeenStarted();
        
        //bail if we can't get the texture
        if ( this.sprite.fontImage == null || this.sprite.fontImage.Texture == null )
        {
            if ( this.sprite.fontImage != null )
                this.sprite.fontImage.QueueForLoading();
            return;
        }
        
        // Each setter reports a change. Any change forces a relayout when the text itself is
        // unchanged, because the glyph mesh depends on these settings.
        if ( this.sprite.SetCharacterSize( this.CharacterSize, false ) ) DoesRequireLayout = true;
        
        if ( this.sprite.SetColor( this.TextColor, false ) ) DoesRequireLayout = true;
        
        if ( this.sprite.SetAlignment( this.Alignment, false ) ) DoesRequireLayout = true;
             
        //Change the text last, so that we call layout text after having changed the font (since different fonts have different shader sets).
        if ( !this.sprite.SetText( this.Text ) )
        {
            // When SetText reports a change, no extra layout is done here.
            if ( DoesRequireLayout )
                this.sprite.LayoutText( this.sprite.removeUnsupportedCharacters );
        }
                
        //bail if we can't get the texture
        if ( this.sprite.fontImage == null )
            return;
            
        //queue for loading and return if we can't get actual sprite material texture
        if ( this.sprite.fontImage.Texture == null )
        {
            this.sprite.fontImage.QueueForLoading();
            return;
        }
        
        //make sure that the pixel - uv map is always up to date
        if ( !this.sprite.hasEverSetPixelToUV ) this.sprite.SetPixelToUV();
        this.sprite.RecordDrawn( this.X, this.Y );
        
    
        //These two have basically identical code,
        //except for calls to DrawMeshNow instead of just DrawMesh.
        //Since this is a very frequently called method, I don't like
        //using an ifstatement to choose which call to make, but if I
        //do this then I need to replicate the rest of the code!
        if ( UseDrawMeshNow )
        {
            // The material pass is set only when the font image differs from the one drawn last,
            // so consecutive text in one font shares a single SetPass.
            if ( this.sprite.fontImage.ID != DelayedRenderer.LastGameImageIDForDrawMeshNow )
            {
                this.sprite.fontImage.GetMaterial( FinalShaderType.Normal, true ).SetPass( 0 );
                DelayedRenderer.LastDirect_MaterialSetCount++;
            }
            DelayedRenderer.LastDirect_TextCount++;
            // Screen Y runs downward here while world Y runs upward, hence ActualHeight minus Y.
            // With a height of 1080, Y = 100 draws at 980.
            Graphics.DrawMeshNow( this.sprite.mesh, new Vector3( this.X, Game.Instance.ActualHeight - this.Y, (float)CurrentZIndex ), Quaternion.identity );
            DelayedRenderer.LastGameImageIDForDrawMeshNow = this.sprite.fontImage.ID;
        }
        else
        {
            DelayedRenderer.LastIndirect_TextCount++;
            // The shared property block is cleared before each use, so values set for an earlier
            // draw do not carry over.
            DelayedRenderer.ReusablePropertyBlock.Clear();
            Material SpriteMaterial = this.sprite.fontImage.GetMaterial( FinalShaderType.Normal, false );
            Matrix4x4 TheMatrix = Matrix4x4.TRS( new Vector3( this.X, Game.Instance.ActualHeight - this.Y, (float)CurrentZIndex ), Quaternion.identity, Vector3.one );
            Graphics.DrawMesh( this.sprite.mesh, TheMatrix, SpriteMaterial, 0, null, 0, DelayedRenderer.ReusablePropertyBlock );
        }
    }
}
