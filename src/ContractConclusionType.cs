/// <summary>
/// NotConcluded is 0 and the default, and Won is 1, Lost is 2 and OverButInconclusive is 3.
/// </summary>
public enum ContractConclusionType
{
	NotConcluded,
	Won,
	Lost,
	OverButInconclusive
}
