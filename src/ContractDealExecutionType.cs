/// <summary>
/// TakeAction is declared first, so it is 0 and the default value, and TakeContract is 5.
/// </summary>
public enum ContractDealExecutionType
{
	TakeAction,
	ExecuteDeal,
	DefendYourself,
	MakeSpeech,
	StartDuel,
	TakeContract
}
