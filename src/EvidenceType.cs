/// <summary>
/// Kinds of evidence. None is zero, and Length counts the entries before it.
/// </summary>
public enum EvidenceType {

    None,
    EvidenceOfBetrayal,
    WidespreadConspiracy,
    MurderCoverup,
    MateBetrayal,
    MinorGossip,

    Length
}
