/// <summary>
/// NotConcluded is 0, so the default value is NotConcluded, and Won is 1 and Lost is 2.
/// </summary>
public enum CampaignConclusionType
{
	NotConcluded,
	Won,
	Lost
}
