/// <summary>
/// The possible modes for how the thoraxian hive queen can be feeling.
/// Note that these must start with 0
/// </summary>
public enum ThoraxianHiveQueenMood : int
{
    None = 0,
    Warlike = 1,
    Neutral = 2,
    Cooperative = 3,
    Defensive = 4,
    Brooding = 5,
    Contemplative = 6,
    Length
}
