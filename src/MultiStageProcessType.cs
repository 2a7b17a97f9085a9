/// <summary>
/// Kinds of multi-stage process; GameInit is the only member besides None.
/// </summary>
public enum MultiStageProcessType
{
	None,
	GameInit
}
