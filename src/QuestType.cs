using Zenmevel.Universal;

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
}
