// Stand-in for the text renderer's bitmap fonts (SpriteFont, global namespace as src uses it; it takes the
// game's BitmapFontType and GameImage, so it builds into the game assembly). No font art ships, so each
// font is a fixed-size glyph cell per BitmapFontType: every character is one cell wide, every line one cell
// high, both scaled by the character size, which is what measuring and word-wrapping work from. The font
// image is a blank 1024 x 1024 atlas (a standard image size) holding 16 x 16 such cells, made in code (one per character code), so texts can be
// laid out and handed to the (stand-in) renderer.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SpriteFont
{
    private static readonly Dictionary<BitmapFontType, SpriteFont> fonts = new Dictionary<BitmapFontType, SpriteFont>();

    public BitmapFontType Type;
    /// <summary>
    /// The character size the font's cells are drawn at; a character size of PixelSize gives a ratio of 1.
    /// </summary>
    public float PixelSize;
    public float GlyphWidth;
    public float LineHeight;
    public GameImage FontImage;

    private SpriteFont( BitmapFontType Type, float PixelSize, float GlyphWidth, float LineHeight )
    {
        this.Type = Type;
        this.PixelSize = PixelSize;
        this.GlyphWidth = GlyphWidth;
        this.LineHeight = LineHeight;
        this.FontImage = new GameImage( new Texture2D( 1024, 1024, TextureFormat.ARGB32, false ) );
    }

    public static void Initialize()
    {
        fonts.Clear();
        for ( BitmapFontType type = BitmapFontType.None + 1; type < BitmapFontType.Length; type++ )
        {
            string name = type.ToString();
            // Small, Tiny and Sharp faces are cut at smaller pixel sizes than the full faces.
            float pixelSize = name.Contains( "Tiny" ) ? 12 : ( name.Contains( "Small" ) ? 16 : 32 );
            // Unispace is a wide monospace face; bold and the EarthAD display face are wider than the
            // plain faces, the Tight paragraph face narrower.
            float widthRatio = 0.55f;
            if ( name.StartsWith( "Unispace" ) || name.StartsWith( "EarthAD" ) || name.Contains( "Bold" ) )
                widthRatio = 0.6f;
            if ( name.Contains( "Tight" ) )
                widthRatio = 0.5f;
            // Paragraph faces leave more room between lines, Tight ones less.
            float heightRatio = 1.2f;
            if ( name.Contains( "ForParagraphs" ) )
                heightRatio = name.Contains( "Tight" ) ? 1.1f : 1.35f;
            fonts[type] = new SpriteFont( type, pixelSize, pixelSize * widthRatio, pixelSize * heightRatio );
        }
    }

    public static SpriteFont GetFont( BitmapFontType Type )
    {
        SpriteFont font;
        if ( fonts.TryGetValue( Type, out font ) )
            return font;
        return null;
    }

    /// <summary>
    /// Length of the colour tag ("[#rrggbb]" or "[#rrggbbaa]") starting at Index, or 0 when none starts there.
    /// Colour tags change the colour of what follows and are not drawn.
    /// </summary>
    public static int GetColorTagLength( string Text, int Index )
    {
        if ( Index + 1 >= Text.Length || Text[Index] != '[' || Text[Index + 1] != '#' )
            return 0;
        int digits = 0;
        while ( Index + 2 + digits < Text.Length && Uri.IsHexDigit( Text[Index + 2 + digits] ) )
            digits++;
        if ( ( digits == 6 || digits == 8 ) && Index + 2 + digits < Text.Length && Text[Index + 2 + digits] == ']' )
            return digits + 3;
        return 0;
    }

    /// <summary>
    /// Control characters other than the line break have no glyph.
    /// </summary>
    public static bool IsUnsupportedCharacter( char C )
    {
        return C != '\n' && char.IsControl( C );
    }

    /// <summary>
    /// Width of the widest line and (through Height) the height of all lines, in pixels at PixelRatio.
    /// Colour tags take no room; characters without a glyph take none when RemoveUnsupportedCharacters.
    /// </summary>
    public float GetWidthAndHeight( string Text, float PixelRatio, out float Height, bool RemoveUnsupportedCharacters )
    {
        Height = 0;
        if ( string.IsNullOrEmpty( Text ) )
            return 0;
        int lines = 1;
        int cellsInLine = 0;
        int widestLine = 0;
        for ( int i = 0; i < Text.Length; i++ )
        {
            int tag = GetColorTagLength( Text, i );
            if ( tag > 0 )
            {
                i += tag - 1;
                continue;
            }
            char c = Text[i];
            if ( c == '\n' )
            {
                lines++;
                cellsInLine = 0;
                continue;
            }
            if ( RemoveUnsupportedCharacters && IsUnsupportedCharacter( c ) )
                continue;
            cellsInLine++;
            if ( cellsInLine > widestLine )
                widestLine = cellsInLine;
        }
        Height = lines * LineHeight * PixelRatio;
        return widestLine * GlyphWidth * PixelRatio;
    }

    /// <summary>
    /// Breaks Text into lines no wider than MaxWidth: at the last space of a line where there is one,
    /// else inside the word. Returns the size of the wrapped text as GetWidthAndHeight does.
    /// </summary>
    public float GetWidthAndHeightAndWordwrap( ref string Text, float PixelRatio, out float Height, bool RemoveUnsupportedCharacters, float MaxWidth )
    {
        if ( string.IsNullOrEmpty( Text ) )
            return GetWidthAndHeight( Text, PixelRatio, out Height, RemoveUnsupportedCharacters );
        float cellWidth = GlyphWidth * PixelRatio;
        StringBuilder wrapped = new StringBuilder( Text.Length + 8 );
        float lineWidth = 0;
        int lastSpace = -1;
        float widthAfterLastSpace = 0;
        for ( int i = 0; i < Text.Length; i++ )
        {
            int tag = GetColorTagLength( Text, i );
            if ( tag > 0 )
            {
                wrapped.Append( Text, i, tag );
                i += tag - 1;
                continue;
            }
            char c = Text[i];
            if ( c == '\n' )
            {
                wrapped.Append( c );
                lineWidth = 0;
                lastSpace = -1;
                continue;
            }
            if ( RemoveUnsupportedCharacters && IsUnsupportedCharacter( c ) )
            {
                wrapped.Append( c );
                continue;
            }
            if ( c == ' ' )
            {
                lastSpace = wrapped.Length;
                wrapped.Append( c );
                lineWidth += cellWidth;
                widthAfterLastSpace = 0;
                continue;
            }
            while ( lineWidth > 0 && lineWidth + cellWidth > MaxWidth )
            {
                if ( lastSpace >= 0 )
                {
                    wrapped[lastSpace] = '\n';
                    lineWidth = widthAfterLastSpace;
                    lastSpace = -1;
                }
                else
                {
                    wrapped.Append( '\n' );
                    lineWidth = 0;
                }
            }
            wrapped.Append( c );
            lineWidth += cellWidth;
            widthAfterLastSpace += cellWidth;
        }
        Text = wrapped.ToString();
        return GetWidthAndHeight( Text, PixelRatio, out Height, RemoveUnsupportedCharacters );
    }
}
