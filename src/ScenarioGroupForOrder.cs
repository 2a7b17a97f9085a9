
/// <summary>
/// Six scenario groups in value order, VeryBasic at 0 through BlahCombat at 5.
/// </summary>
public enum ScenarioGroupForOrder {
	VeryBasic,
	Unusual,
	Attacked,
	Outposts,
	Quests,
	BlahCombat,
}
