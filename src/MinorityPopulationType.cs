/// <summary>
/// Int-backed minority population kinds, bracketed by None and Length.
/// </summary>
public enum MinorityPopulationType : int
{
	None,
	Expatriate,
	Refugee,
	Prisoner,
	ResistanceFighter,
	InvadingGroundTroop,
	Length
}
