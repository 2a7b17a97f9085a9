/// <summary>
/// The values are None 0, AssistLocals 1, HinderLocals 2 and BlackMarket 3, and Length is 4.
/// </summary>
public enum ContractDivision
{
	None,
	AssistLocals,
	HinderLocals,
	BlackMarket,
	Length
}
