
/// <summary>
/// Value bands ordered worst to best, Bad9 lowest, between None and Length.
/// </summary>
public enum RCIRangeType {
	None,
	Bad9,
	Bad8,
	Bad7,
	Bad6,
	Bad5,
	Bad4,
	Bad3,
	Bad2,
	Bad1,
	Good1,
	Good2,
	Good3,
	Good4,
	Good5,
	Good6,
	Good7,
	Good8,
	Good9,
	Good10,
	Length,
}
