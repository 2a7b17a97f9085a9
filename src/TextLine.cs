/*
 * Holds one line of display text together with an optional image, tag, background box definitions,
 * mouse callbacks and timing flags. The text constructors all chain to the full constructor, which
 * measures the text through the game renderer: it word-wraps the text in place when MaxTextWidth
 * is positive and only measures it otherwise, storing the result in TextSize. SetDrawnText repeats
 * the same measurement whenever the text changes. The image-only constructors skip measurement
 * entirely. AddImageAndTag and AddBackgroundBoxTypes return the same instance, so they can be
 * chained after construction.
 */
using System;
using UnityEngine;

public class TextLine
{   
    public string DrawnText;
    /// <summary>
    /// A value of zero or less means the text is measured without wrapping; empty text forces this
    /// to 0.
    /// </summary>
    public int MaxTextWidth = 500;
    
    public BitmapFontType DrawnFontType;
    public float DrawnFontCharacterSize;
    public Color InnerColor;

    /// <summary>
    /// Calculated at construction time
    /// </summary>
    public ZenmevelSize TextSize;

    public const int TextPadding = 0;
    public const int TextPadding2x = 0 + 0;
    
    public object Tag = null;
    public string SecondaryText = "";
    public IGameImage Image = null;
    public IGameImage OverlayImage = null;
    public float HueShift = -1;

    public Sprite9PartMeshDefinition defNormal;
    
    public Sprite9PartMeshDefinition defHighlighted;

    public bool IsNew = false;
    
    public bool IsDisplayUntilSet = false;
    public DateTime DisplayUntil = DateTime.Now;
    
    public ZenmevelControlMouseoverDelegate MouseoverDelegate = null;
    
    public ZenmevelButtonClickDelegate ClickDelegate = null;

    public Rect LastAdjustedScreenBounds;
    
    /// <summary>
    /// The shorter overloads pass a null image, a width of 500 unless one is given, and a null tag
    /// unless one is given.
    /// </summary>
    public TextLine( string DrawnText, BitmapFontType DrawnFontType, float DrawnFontCharacterSize, Color InnerColor ) : this( null, DrawnText, DrawnFontType, DrawnFontCharacterSize, InnerColor, 500, null )
    {
    }
    
    public TextLine( string DrawnText, BitmapFontType DrawnFontType, float DrawnFontCharacterSize, Color InnerColor, int MaxTextWidth ) : this( null, DrawnText, DrawnFontType, DrawnFontCharacterSize, InnerColor, MaxTextWidth, null )
    {
    }
    
    public TextLine( string DrawnText, BitmapFontType DrawnFontType, float DrawnFontCharacterSize, Color InnerColor, object Tag ) : this( null, DrawnText, DrawnFontType, DrawnFontCharacterSize, InnerColor, 500, Tag )
    {
    }
    
    public TextLine( IGameImage Image, string DrawnText, BitmapFontType DrawnFontType, float DrawnFontCharacterSize, Color InnerColor, int MaxTextWidth, object Tag )
    {
        this.Image = Image;
        this.DrawnText = DrawnText;
        this.DrawnFontType = DrawnFontType;
        this.DrawnFontCharacterSize = DrawnFontCharacterSize;
        this.InnerColor = InnerColor;
        this.MaxTextWidth = MaxTextWidth;
        this.Tag = Tag;
        
        // Empty text gets a fixed 0 by 24 size without calling the renderer, and the width is set
        // to 0, so any text assigned later through SetDrawnText is measured but never wrapped.
        if ( this.DrawnText == "" )
        {
            TextSize = ZenmevelSize.Create( 0, 24 );
            this.MaxTextWidth = 0;
        }
        else
        {
            if ( MaxTextWidth > 0 )
                TextSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref this.DrawnText, MaxTextWidth, this.DrawnFontType, this.DrawnFontCharacterSize );
            else
                TextSize = Game.Instance.renderer.MeasureSpriteText( this.DrawnText, this.DrawnFontType, this.DrawnFontCharacterSize );
        }
        TextSize.Height += 0;
    }
    
    /// <summary>
    /// No measurement happens here, so DrawnText stays null and TextSize keeps its default value.
    /// </summary>
    public TextLine( IGameImage Image ) : this( Image, null )
    {}
	
    public TextLine( IGameImage Image, object Tag )
    {
        this.Image = Image;
        this.Tag = Tag;
    }
    
    public TextLine AddImageAndTag( IGameImage Image, object Tag )
    {
        this.Image = Image;
        this.Tag = Tag;
        return this;
    }
    
    public TextLine AddBackgroundBoxTypes( Sprite9PartMeshDefinition Normal, Sprite9PartMeshDefinition Highlighted )
    {
        defNormal = Normal;
        defHighlighted = Highlighted;
        return this;
    }
    
    public void SetDrawnText( string NewText )
    {
        // The comparison is against the stored, possibly wrapped text, so passing the original
        // unwrapped string again triggers a fresh measure.
        if ( DrawnText == NewText )
            return;
        
        DrawnText = NewText;
        
        if ( DrawnText == "" )
        {
            TextSize = ZenmevelSize.Create( 0, 24 );
            MaxTextWidth = 0;
        }
        else
        {
            if ( MaxTextWidth > 0 )
                TextSize = Game.Instance.renderer.MeasureAndWordWrapSpriteText( ref DrawnText, MaxTextWidth, this.DrawnFontType, this.DrawnFontCharacterSize );
            else
                TextSize = Game.Instance.renderer.MeasureSpriteText( DrawnText, this.DrawnFontType, this.DrawnFontCharacterSize );
        }
        TextSize.Height += 0;
    }
}
