/// <summary>
/// None is 0, the five dispositions take 1 to 5, and Length is 6.
/// </summary>
public enum EvuckCouncilMemberDisposition {

    None,
    Warmonger,
    Defensive,
    BusinessMinded,
    Peaceable,
    Isolationist,

    Length
}
