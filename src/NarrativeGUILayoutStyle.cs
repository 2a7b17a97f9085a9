/// <summary>
/// Layout styles for narrative pages, Normal = 0 or Center = 1.
/// </summary>
public enum NarrativeGUILayoutStyle
{
	Normal,
	Center
}
