/// <summary>
/// Two fade kinds, None at 0 and Top at 1, so the default value is None.
/// </summary>
public enum FadeType {
    None, Top
}
