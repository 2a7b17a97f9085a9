/// <summary>
/// Two input modes, KeyboardAction at 0 and GamepadAction at 1, so the default value is
/// KeyboardAction.
/// </summary>
public enum ControlMode {

    KeyboardAction,
    GamepadAction,

}
