/// <summary>
/// Message log display modes, with Off first as the 0 default.
/// </summary>
public enum MessageLogScale
{
	Off,
	Normal,
	Disappears,
	Full
}
