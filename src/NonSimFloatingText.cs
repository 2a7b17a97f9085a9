/*
 * Draws short-lived text outside the simulation that drifts vertically and expires after a set
 * time. Create builds an instance. Each frame, UpdateNonSim subtracts MovementSpeedY times the
 * game delta from y and counts down TimeToLive, returning false once it has run out. Render draws
 * the text centred on LocationCenter, using a size measured once and cached.
 */
using UnityEngine;

public class NonSimFloatingText
{
    public Vector2 LocationCenter;
    public readonly string Text;
    public readonly BitmapFontType FontType;
    public readonly float CharacterSize;
    public Color Color;
    public DrawIn DrawIn = DrawIn.GameUnits;

    private float MovementSpeedY;
    private float TimeToLive;
    private DrawLayer Layer;

    /// <summary>
    /// Text, font and character size are readonly, so the first measurement stays valid for the
    /// object's life.
    /// </summary>
    private bool haveComputedSize = false;
    private ZenmevelSize computedSize = ZenmevelSize.ZeroZeroInstance;

    private NonSimFloatingText(string Text, BitmapFontType FontType, float CharacterSize, float MovementSpeedY, float TimeToLive, DrawLayer Layer)
    {
        this.Text = Text;
        this.FontType = FontType;
        this.CharacterSize = CharacterSize;
        this.MovementSpeedY = MovementSpeedY;
        this.TimeToLive = TimeToLive;
        this.Layer = Layer;
    }

    public static NonSimFloatingText Create(string Text, BitmapFontType FontType, float CharacterSize, float MovementSpeedY, float TimeToLive, DrawLayer Layer)
    {
        return new NonSimFloatingText(Text, FontType, CharacterSize, MovementSpeedY, TimeToLive, Layer);
    }

    public ZenmevelSize GetSize(UnityRenderer R)
    {
        if (!haveComputedSize)
        {
            computedSize = R.MeasureSpriteText(Text, this.FontType, CharacterSize);
            haveComputedSize = true;
        }
        return computedSize;
    }

    /// <summary>
    /// Returns false once it should be removed
    /// </summary>
    public bool UpdateNonSim()
    {
        // A positive speed lowers y every frame, scaled by the same game delta used for the
        // lifetime countdown.
        LocationCenter.y -= MovementSpeedY * World.Instance.GetGameDeltaTime(false);

        TimeToLive -= World.Instance.GetGameDeltaTime(false);
        // A lifetime of exactly zero also counts as expired.
        if (TimeToLive <= 0)
            return false;

        return true;
    }

    public void Render(UnityRenderer R)
    {
        ZenmevelSize Size = GetSize(R);
        // Half-sizes come from integer right shifts; for a width of 15, the half is 7, so a centre
        // x of 100 starts drawing at 93.
        R.DrawSpriteText(Text, Mathf.RoundToInt(LocationCenter.x - (Size.Width >> 1)), Mathf.RoundToInt(LocationCenter.y - (Size.Height >> 1)), CharacterSize, Color, this.FontType, SpriteText.Alignment_Type.Center, this.DrawIn, Layer);
    }
}
