
/// <summary>
/// Profiling levels by value, from None at 0 to InnerLoopStuff at 4, with no Length member.
/// </summary>
public enum ProfilingLevel {
	None,
	BasicPerStepStuff,
	BasicPerNodeOrPerShipStuff,
	AdvancedPerNodeOrPerShipStuff,
	InnerLoopStuff,
}
