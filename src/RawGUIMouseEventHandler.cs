
/// <param name="MouseInput">The mouse input state</param>
/// <returns>True if the command was consumed, false if it was not.</returns>
public delegate bool RawGUIMouseEventHandler( ZenmevelMouseInput MouseInput );
