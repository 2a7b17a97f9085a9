/// <summary>
/// The values are None 0, StrangeLoop 1, SideX1 2 and SideX2 3, and Length is 4.
/// </summary>
public enum BulletPattern
{
	None,
	StrangeLoop,
	SideX1,
	SideX2,
	Length
}
