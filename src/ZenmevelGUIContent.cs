/// <summary>
/// Bundles the main text, optional secondary text, optional bottom image and 9-part style for one
/// GUI element. GetNextFree returns a new value with every field set to a default: white bold
/// size-14 main text, a null image and no style. The overload also sets the main text. Because this
/// is a struct, each returned value is an independent copy.
/// </summary>
public struct ZenmevelGUIContent
{
    public string Text;
    public UnityEngine.Color TextColor;
    public BitmapFontType TextFont;
    public float TextSize;
    public ZenmevelPoint TextOffset;

    public string SecondaryText;
    public UnityEngine.Color SecondaryTextColor;
    public float SecondaryTextSize;
    public BitmapFontType SecondaryTextFont;
    public ZenmevelPoint SecondaryTextOffset;

    public IGameImage BottomImage;
    public UnityEngine.Color BottomImageDiffuseColor;
    public ZenmevelPoint BottomImageOffset;
    public float BottomImageScale;

    public Sprite9PartMeshDefinition Style;

    public static ZenmevelGUIContent GetNextFree()
    {
        ZenmevelGUIContent result;

        result.Text = "";
        result.TextColor = ColorMath.White;
        result.TextFont = BitmapFontType.ZektonWhiteBold;
        result.TextSize = 14;
        result.TextOffset = ZenmevelPoint.ZeroZeroPoint;
        
        // Secondary text starts as null, while the main text starts as an empty string.
        result.SecondaryText = null;
        result.SecondaryTextColor = ColorMath.AlmostWhite;
        result.SecondaryTextFont = BitmapFontType.ZektonWhiteSmall;
        result.SecondaryTextSize = 12;
        result.SecondaryTextOffset = ZenmevelPoint.ZeroZeroPoint;
        
        result.BottomImage = null;
        result.BottomImageDiffuseColor = ColorMath.White;
        result.BottomImageOffset = ZenmevelPoint.ZeroZeroPoint;
        result.BottomImageScale = 1;
        
        result.Style = null;
        
        return result;
    }
    public static ZenmevelGUIContent GetNextFree( string Text )
    {
        ZenmevelGUIContent result = ZenmevelGUIContent.GetNextFree();
        result.Text = Text;
        return result;
    }
}
