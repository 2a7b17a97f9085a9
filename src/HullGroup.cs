/// <summary>
/// Hull size groups, Normal and Large, with None as 0 and no Length member.
/// </summary>
public enum HullGroup
{
	None,
	Normal,
	Large
}
