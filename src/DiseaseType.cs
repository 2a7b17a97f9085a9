/// <summary>
/// None is 0 and the nine diseases take 1 to 9, so Length is 10.
/// </summary>
public enum DiseaseType
{
    None,
    MaggotPox,
    Teethworms,
    BlackBubbles,
    Redrash,
    PlumpingTubers,
    i42,
    LxA,
    Adai4870,
    TheFuzz,

    Length
}
