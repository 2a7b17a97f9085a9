/// <summary>
/// Which way the text should be aligned given the constraints of the GUITextLabel.
/// </summary>
public enum TextAlign : int
{
    /// <summary>
    /// Zero means centered, so default text is centered.
    /// </summary>
    Center = 0,
    Left = 1,
    Right = 2
}
