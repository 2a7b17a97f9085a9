/// <summary>
/// Short-backed input device kinds, with None as the 0 default.
/// </summary>
public enum InputSource : short
{
		None,
		Mouse,
		Keyboard,
		Gamepad,
}
