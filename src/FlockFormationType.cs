/// <summary>
/// Flock formation shapes, from None = 0 to Ring = 5, with Length = 6 after them.
/// </summary>
public enum FlockFormationType
{
	None,
	Orbiting,
	FollowTheLeader,
	Calm,
	Diamond,
	Ring,
	Length
}
