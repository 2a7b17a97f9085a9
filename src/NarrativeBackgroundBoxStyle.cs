/// <summary>
/// Background box styles for narrative pages, None, Normal or Dark.
/// </summary>
public enum NarrativeBackgroundBoxStyle
{
	None,
	Normal,
	Dark
}
