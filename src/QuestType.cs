
/// <summary>
/// Length counts None plus every quest before it; new quests go just before it.
/// </summary>
public enum QuestType {
	None,
	FreighterDistressCall,
	ExamineHydralTechToGainNewTech,
	ScientistDefection,
	BioTerroristPlottingEscapeAndAttack,
	SpacefaringThroughDestruction,
	DeliverTerraformingSpecs,
	TransferRCI_Economic,
	TransferRCI_Medical,
	TransferRCI_Environmental,
	TransferRCI_PublicOrder,
	JointBombingRun,
	JointGroundInvasion,
	Length,
	/// <summary>
	/// Named by the code for a quest this game does not have. It sits past Length, so it has no
	/// QuestTypeData and no quest of this type is ever offered.
	/// </summary>
	Destroy_NodeType_Generic,
}
