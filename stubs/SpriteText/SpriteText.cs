// Stand-in for the text renderer's SpriteText (global namespace as src uses it; it takes the game's
// BitmapFontType and GameImage, so it builds into the game assembly). It keeps its text, font, character
// size, colour and alignment and lays the text out into a mesh of one quad per glyph cell of its SpriteFont;
// the mesh is handed to the (stand-in) engine, which draws nothing.
// Host hook for the Player's `screen` command: every text drawn in a frame is kept in DrawnThisFrame as
// "{x},{y}: {text}" (screen position, rounded; the text as shown, without colour tags); BeginFrame clears it.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SpriteText
{
    public enum Alignment_Type
    {
        Left,
        Center,
        Right
    }

    public static readonly List<string> DrawnThisFrame = new List<string>();

    public static void BeginFrame()
    {
        DrawnThisFrame.Clear();
    }

    public string text = "";
    public BitmapFontType fontType = BitmapFontType.None;
    public SpriteFont font;
    public GameImage fontImage;
    public float characterSize = 1;
    public Color color = Color.white;
    public Alignment_Type alignment = Alignment_Type.Left;
    public bool removeUnsupportedCharacters = true;
    public bool hasEverSetPixelToUV = false;
    public Vector2 pixelToUV;
    public Mesh mesh;

    /// <summary>
    /// The first call builds the mesh the text is laid out into.
    /// </summary>
    public void EnsureHasBeenStarted()
    {
        if ( mesh != null )
            return;
        mesh = new Mesh();
        LayoutText( removeUnsupportedCharacters );
    }

    /// <summary>
    /// Each setter returns whether the value changed; LayoutNow lays the text out again at once.
    /// </summary>
    public bool SetFont( BitmapFontType Type, bool LayoutNow )
    {
        if ( Type == fontType && font != null )
            return false;
        fontType = Type;
        font = SpriteFont.GetFont( Type );
        fontImage = font == null ? null : font.FontImage;
        hasEverSetPixelToUV = false;
        if ( LayoutNow )
            LayoutText( removeUnsupportedCharacters );
        return true;
    }

    public bool SetCharacterSize( float Size, bool LayoutNow )
    {
        if ( Size == characterSize )
            return false;
        characterSize = Size;
        if ( LayoutNow )
            LayoutText( removeUnsupportedCharacters );
        return true;
    }

    public bool SetColor( Color NewColor, bool LayoutNow )
    {
        if ( NewColor == color )
            return false;
        color = NewColor;
        if ( LayoutNow )
            LayoutText( removeUnsupportedCharacters );
        return true;
    }

    public bool SetAlignment( Alignment_Type NewAlignment, bool LayoutNow )
    {
        if ( NewAlignment == alignment )
            return false;
        alignment = NewAlignment;
        if ( LayoutNow )
            LayoutText( removeUnsupportedCharacters );
        return true;
    }

    /// <summary>
    /// A changed text is laid out at once; returns whether it changed.
    /// </summary>
    public bool SetText( string NewText )
    {
        if ( NewText == null )
            NewText = "";
        if ( NewText == text )
            return false;
        text = NewText;
        LayoutText( removeUnsupportedCharacters );
        return true;
    }

    /// <summary>
    /// Works out the UV size of one pixel of the font image.
    /// </summary>
    public void SetPixelToUV()
    {
        if ( fontImage == null || fontImage.Texture == null )
            return;
        pixelToUV = new Vector2( 1f / fontImage.Texture.width, 1f / fontImage.Texture.height );
        hasEverSetPixelToUV = true;
        LayoutText( removeUnsupportedCharacters );
    }

    /// <summary>
    /// One quad per glyph cell, lines running down from the origin, each line placed by the alignment
    /// (Left starts at the origin, Center is centred on it, Right ends at it); colour tags recolour what
    /// follows them.
    /// </summary>
    public void LayoutText( bool RemoveUnsupportedCharacters )
    {
        if ( mesh == null )
            return;
        mesh.Clear();
        if ( font == null || text.Length == 0 )
            return;
        float ratio = characterSize / font.PixelSize;
        float cellWidth = font.GlyphWidth * ratio;
        float cellHeight = font.LineHeight * ratio;
        List<Vector3> vertices = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        List<Color> colors = new List<Color>();
        List<int> triangles = new List<int>();
        Color current = color;
        string[] lines = text.Split( '\n' );
        for ( int l = 0; l < lines.Length; l++ )
        {
            string line = lines[l];
            float height;
            float lineWidth = font.GetWidthAndHeight( line, ratio, out height, RemoveUnsupportedCharacters );
            float x = alignment == Alignment_Type.Left ? 0 : ( alignment == Alignment_Type.Center ? -lineWidth / 2f : -lineWidth );
            float top = -l * cellHeight;
            for ( int i = 0; i < line.Length; i++ )
            {
                int tag = SpriteFont.GetColorTagLength( line, i );
                if ( tag > 0 )
                {
                    current = ParseColorTag( line.Substring( i + 2, tag - 3 ), color.a );
                    i += tag - 1;
                    continue;
                }
                char c = line[i];
                if ( RemoveUnsupportedCharacters && SpriteFont.IsUnsupportedCharacter( c ) )
                    continue;
                int first = vertices.Count;
                vertices.Add( new Vector3( x, top, 0 ) );
                vertices.Add( new Vector3( x + cellWidth, top, 0 ) );
                vertices.Add( new Vector3( x + cellWidth, top - cellHeight, 0 ) );
                vertices.Add( new Vector3( x, top - cellHeight, 0 ) );
                // The glyph's cell in the font image: character codes run along rows of 16 cells.
                float u = ( c % 16 ) * font.GlyphWidth * pixelToUV.x;
                float v = 1f - ( ( c / 16 ) % 16 ) * font.LineHeight * pixelToUV.y;
                float du = font.GlyphWidth * pixelToUV.x;
                float dv = font.LineHeight * pixelToUV.y;
                uvs.Add( new Vector2( u, v ) );
                uvs.Add( new Vector2( u + du, v ) );
                uvs.Add( new Vector2( u + du, v - dv ) );
                uvs.Add( new Vector2( u, v - dv ) );
                for ( int k = 0; k < 4; k++ )
                    colors.Add( current );
                triangles.Add( first );
                triangles.Add( first + 1 );
                triangles.Add( first + 2 );
                triangles.Add( first + 2 );
                triangles.Add( first + 3 );
                triangles.Add( first );
                x += cellWidth;
            }
        }
        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.colors = colors.ToArray();
        mesh.triangles = triangles.ToArray();
    }

    private static Color ParseColorTag( string Hex, float DefaultAlpha )
    {
        float r = Convert.ToInt32( Hex.Substring( 0, 2 ), 16 ) / 255f;
        float g = Convert.ToInt32( Hex.Substring( 2, 2 ), 16 ) / 255f;
        float b = Convert.ToInt32( Hex.Substring( 4, 2 ), 16 ) / 255f;
        float a = Hex.Length == 8 ? Convert.ToInt32( Hex.Substring( 6, 2 ), 16 ) / 255f : DefaultAlpha;
        return new Color( r, g, b, a );
    }

    /// <summary>
    /// Records this text as drawn this frame at screen position X, Y.
    /// </summary>
    public void RecordDrawn( float X, float Y )
    {
        StringBuilder shown = new StringBuilder( text.Length );
        for ( int i = 0; i < text.Length; i++ )
        {
            int tag = SpriteFont.GetColorTagLength( text, i );
            if ( tag > 0 )
            {
                i += tag - 1;
                continue;
            }
            if ( removeUnsupportedCharacters && SpriteFont.IsUnsupportedCharacter( text[i] ) )
                continue;
            shown.Append( text[i] );
        }
        DrawnThisFrame.Add( Mathf.RoundToInt( X ) + "," + Mathf.RoundToInt( Y ) + ": " + shown.ToString() );
    }
}
