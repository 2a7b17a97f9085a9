/*
 * Stores fixed settings for floating text shown on a hit: the text, its vertical speed, its
 * lifetime and its colour, all set once through Create.
 */
using UnityEngine;

public class NonSimFloatingTextTemplate
{
    public readonly string TextToDisplayOnHit;
    public readonly float TextMovementSpeedY;
    public readonly float TextTimeToLive;
    public readonly Color TextColor;

    private NonSimFloatingTextTemplate(string TextToDisplayOnHit, float TextMovementSpeedY, float TextTimeToLive, Color TextColor)
    {
        this.TextToDisplayOnHit = TextToDisplayOnHit;
        this.TextMovementSpeedY = TextMovementSpeedY;
        this.TextTimeToLive = TextTimeToLive;
        this.TextColor = TextColor;
    }

    /// <summary>
    /// Only forwards to the private constructor; no value is checked or clamped.
    /// </summary>
    public static NonSimFloatingTextTemplate Create(string TextToDisplayOnHit, float TextMovementSpeedY, float TextTimeToLive, Color TextColor)
    {
        return new NonSimFloatingTextTemplate(TextToDisplayOnHit, TextMovementSpeedY, TextTimeToLive, TextColor);
    }
}
