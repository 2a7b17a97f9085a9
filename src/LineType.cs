/// <summary>
/// Int-backed line styles with explicit values, Continuous = 0 and Discrete = 1.
/// </summary>
public enum LineType : int
{
	Continuous = 0,
	Discrete = 1
}
