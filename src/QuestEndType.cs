
/// <summary>
/// Four quest end kinds, Failed at 0 as the default through Rejected at 3.
/// </summary>
public enum QuestEndType {
	Failed,
	Expired,
	OptionNotChosen,
	Rejected,
}
