/// <summary>
/// Lists meta map kinds backed by int, with Length as the final member.
/// </summary>
public enum MetaMapType : int
{
	None,
	Default,
	Length
}
