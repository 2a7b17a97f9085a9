/// <summary>
/// Contract for an entry that reports its time as a float solar month.
/// </summary>
public interface ILogBookLineItem
{
	float GetSolarMonth();
}
