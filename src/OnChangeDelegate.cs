
/// <param name="OldValue">The original value stored in the variable, before it was changed.</param>
/// <param name="NewValue">The new value stored in the variable, which the variable was changed to.</param>
public delegate void OnChangeDelegate( string OldValue, string NewValue );
