using System;
using UnityEngine;

/// <summary>
/// The game's named colours, the matching text colour codes, and small colour helpers.
/// </summary>
public static class ColorMath
{
    #region Named colours
    public static readonly Color White = FromRGB( 255, 255, 255 );
    public static readonly Color AlmostWhite = FromRGB( 240, 240, 240 );
    public static readonly Color Black = FromRGB( 0, 0, 0 );
    public static readonly Color Transparent = FromARGB( 0, 0, 0, 0 );
    public static readonly Color WhiteHalfA = FromARGB( 128, 255, 255, 255 );
    public static readonly Color WhiteQuarterA = FromARGB( 64, 255, 255, 255 );
    public static readonly Color BlackHalfA = FromARGB( 128, 0, 0, 0 );
    public static readonly Color RedHalfA = FromARGB( 128, 255, 0, 0 );

    public static readonly Color Red = FromRGB( 255, 0, 0 );
    public static readonly Color LightRed = FromRGB( 255, 102, 102 );
    public static readonly Color LightestRed = FromRGB( 255, 191, 191 );
    public static readonly Color DarkerRed = FromRGB( 128, 0, 0 );
    public static readonly Color Pink = FromRGB( 255, 192, 203 );
    /// <summary>
    /// Also the colour of the stand-in texture of an image that failed to load.
    /// </summary>
    public static readonly Color HotPink = FromRGB( 255, 105, 180 );
    public static readonly Color Purple = FromRGB( 128, 0, 128 );
    public static readonly Color LightPurple = FromRGB( 200, 150, 255 );
    public static readonly Color LightBlue = FromRGB( 135, 206, 250 );
    public static readonly Color LightGreen = FromRGB( 128, 255, 128 );
    public static readonly Color DarkGreen = FromRGB( 0, 100, 0 );
    public static readonly Color GridLineGreen1 = FromARGB( 160, 60, 140, 60 );
    public static readonly Color GridLineGreen2 = FromARGB( 96, 40, 90, 40 );
    public static readonly Color Yellow = FromRGB( 255, 255, 0 );
    public static readonly Color LightYellow = FromRGB( 255, 255, 153 );
    public static readonly Color Gold = FromRGB( 255, 215, 0 );
    public static readonly Color DarkOrange = FromRGB( 255, 140, 0 );
    public static readonly Color LightOrange = FromRGB( 255, 200, 120 );
    public static readonly Color Brown = FromRGB( 139, 69, 19 );

    public static readonly Color LightestGray = FromRGB( 224, 224, 224 );
    public static readonly Color LightGray = FromRGB( 192, 192, 192 );
    public static readonly Color Gray = FromRGB( 128, 128, 128 );
    public static readonly Color LessDarkGray = FromRGB( 96, 96, 96 );
    public static readonly Color DarkerGray = FromRGB( 64, 64, 64 );
    /// <summary>
    /// Half-see-through gray for highlighted table cells.
    /// </summary>
    public static readonly Color HazeGray = FromARGB( 160, 90, 90, 90 );

    public static readonly Color MenuTextColor = FromRGB( 220, 220, 220 );
    public static readonly Color DropdownTextColor = FromRGB( 200, 200, 200 );
    /// <summary>
    /// Outline of the visible area on the combat minimap.
    /// </summary>
    public static readonly Color MinimapBox = FromARGB( 180, 255, 255, 255 );
    #endregion

    #region Text colour codes
    // The "[#rrggbb]" codes the sprite text reads inline; each matches the named colour above.
    public const string WhiteString = "[#ffffff]";
    public const string LightRedString = "[#ff6666]";
    public const string LightGreenString = "[#80ff80]";
    public const string LightPurpleString = "[#c896ff]";
    #endregion

    #region Building colours
    public static Color FromRGB( int R, int G, int B )
    {
        return new Color( R / 255f, G / 255f, B / 255f, 1f );
    }

    public static Color FromARGB( int A, int R, int G, int B )
    {
        return new Color( R / 255f, G / 255f, B / 255f, A / 255f );
    }

    /// <summary>
    /// The colour with its alpha replaced by A (0 to 255).
    /// </summary>
    public static Color FromARGB( int A, Color Color )
    {
        return new Color( Color.r, Color.g, Color.b, A / 255f );
    }

    /// <summary>
    /// The colour with its alpha replaced by Alpha (0 to 1).
    /// </summary>
    public static Color FromAlphaAndColor( Color Color, float Alpha )
    {
        return new Color( Color.r, Color.g, Color.b, Alpha );
    }

    /// <summary>
    /// Takes Offset, weighted by Multiplier, off each colour channel of Original (not below 0);
    /// the alpha of Original is kept.
    /// </summary>
    public static Color SubtractColors( Color Original, Color Offset, float Multiplier )
    {
        return new Color( Math.Max( 0f, Original.r - Offset.r * Multiplier ),
                          Math.Max( 0f, Original.g - Offset.g * Multiplier ),
                          Math.Max( 0f, Original.b - Offset.b * Multiplier ),
                          Original.a );
    }
    #endregion

    #region Textures
    /// <summary>
    /// A texture of the given size filled with one colour.
    /// </summary>
    public static Texture2D CreateColoredTexture( int Width, int Height, Color Color, bool UseMipMaps )
    {
        Texture2D texture = new Texture2D( Width, Height, TextureFormat.ARGB32, UseMipMaps );
        Color[] pixels = new Color[Width * Height];
        for ( int i = 0; i < pixels.Length; i++ )
            pixels[i] = Color;
        texture.SetPixels( pixels );
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// The smallest rectangle, in image pixels measured from the top left, holding every pixel
    /// that is not fully transparent. All zeros while the texture is not loaded yet, or when the
    /// image is fully transparent.
    /// </summary>
    public static ZenmevelRectangle FindBoundsOfNonTransparentPixels( GameImage Image )
    {
        if ( Image == null || Image.CheckIfNeedsToLoad() )
            return ZenmevelRectangle.AllZerosInstance;
        Texture2D texture = Image.GetTexture();
        int width = texture.width;
        int height = texture.height;
        // Rows run from the bottom of the image up.
        Color[] pixels = texture.GetPixels();
        int minX = width, maxX = -1, minRowFromBottom = height, maxRowFromBottom = -1;
        for ( int row = 0; row < height; row++ )
        {
            for ( int x = 0; x < width; x++ )
            {
                if ( pixels[row * width + x].a <= 0f )
                    continue;
                if ( x < minX ) minX = x;
                if ( x > maxX ) maxX = x;
                if ( row < minRowFromBottom ) minRowFromBottom = row;
                if ( row > maxRowFromBottom ) maxRowFromBottom = row;
            }
        }
        if ( maxX < 0 )
            return ZenmevelRectangle.AllZerosInstance;
        return ZenmevelRectangle.Create( minX, height - 1 - maxRowFromBottom, maxX - minX + 1, maxRowFromBottom - minRowFromBottom + 1 );
    }
    #endregion
}
