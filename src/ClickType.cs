/// <summary>
/// Unrecognized is 0 and the default, and Left is 1, Right is 2 and Middle is 3.
/// </summary>
public enum ClickType
{
	Unrecognized,
	Left,
	Right,
	Middle
}
