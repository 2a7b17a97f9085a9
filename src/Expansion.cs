/// <summary>
/// None is 0 and BetrayedHope is 1, so Length is 2, the number of members before it.
/// </summary>
public enum Expansion
{

    None,
    BetrayedHope,

    Length
}
