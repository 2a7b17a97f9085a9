/// <summary>
/// Wait is declared first, so it is 0 and the default value, and Loop is 4.
/// </summary>
public enum BulletActionType
{
	Wait,
	Die,
	Change,
	Spawn,
	Loop
}
