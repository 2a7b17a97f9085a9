/// <summary>
/// Fog is declared first, so it is 0 and the default value, not None.
/// </summary>
public enum Brightness
{
	Fog,
	None
}
