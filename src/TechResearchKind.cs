/// <summary>
/// Who researches a given tech: a race, the player, or both.
/// </summary>
public enum TechResearchKind : int
{
    /// <summary>
    /// Zero means the race researches the tech alone.
    /// </summary>
    RaceAlone = 0,
    RaceAndPlayer = 1,
    PlayerLearningFromRace = 2,
    PlayerAlone = 3
}
