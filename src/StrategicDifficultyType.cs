/// <summary>
/// Difficulty levels whose integer values index difficulty arrays; Length counts them.
/// </summary>
public enum StrategicDifficultyType : int
{
    Easy = 0,
    Normal = 1,
    Hardest = 2,
    Harder = 3,
    Nightmare = 4,
    Length
}
