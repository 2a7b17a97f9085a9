/// <summary>
/// None is 0, the three warlord kinds take 1 to 3, and Length is 4. These members and values match
/// EvidenceJudgeType.
/// </summary>
public enum EvidenceBlackmailType {

    None,
    AnyWarlord,
    PrimeWarlord,
    NonPrimeWarlord,

    Length
}
