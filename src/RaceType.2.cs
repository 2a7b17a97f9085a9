using Zenmevel.Universal;

/// <summary>
/// Length is nine, counting None and eight races.
/// </summary>
public enum RaceType {
	None,
	Acutian,
	Andor,
	Boarine,
	Burlust,
	Evuck,
	Peltian,
	Skylaxian,
	Thoraxian,
	Length,
}
