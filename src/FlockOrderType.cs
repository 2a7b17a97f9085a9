/// <summary>
/// Order kinds for a flock, Move and Attack, bracketed by None and Length.
/// </summary>
public enum FlockOrderType
{
	None,
	Move,
	Attack,
	Length
}
