
/// <summary>
/// Holds one overlay kind after None at 0, so Length equals 2.
/// </summary>
public enum OverlayType {
	None,
	AdvancedNodeDetails,
	Length,
}
