/// <summary>
/// The values are None 0, Low 1, Medium 2 and High 3, and Length is 4, the count of the members
/// before it.
/// </summary>
public enum BleatPriority
{
	None,
	Low,
	Medium,
	High,
	Length
}
