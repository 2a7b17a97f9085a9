/// <summary>
/// How one input context relates to another: none, overriding it, or overridden by it.
/// </summary>
public enum InputContextRelationship
{
	None,
	Overrides,
	OverridedBy
}
