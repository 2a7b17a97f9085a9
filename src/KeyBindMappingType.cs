/// <summary>
/// Int-backed slots a binding can map to: two keys, two modifiers, mouse, or joystick or axis.
/// </summary>
public enum KeyBindMappingType : int
{
	None,
	Keyboard1,
	Keyboard2,
	KeyboardModifier1,
	KeyboardModifier2,
	Mouse,
	JoystickOrAxis
}
