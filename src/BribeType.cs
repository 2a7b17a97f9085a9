/// <summary>
/// None is 0, RoboticPersonalAssistant is 1 and Kitchen is 21, and Length is 22, the count of the
/// members before it.
/// </summary>
public enum BribeType
{
	None,
	RoboticPersonalAssistant,
	BookOfCael,
	WoodValleyVenisonSteak,
	ChaliceOfRikhas,
	DaggerOfArgheg,
	ShieldOfArgheg,
	RawAspMeat,
	NytakMireTeak,
	CircletOfViGrelciol,
	BourForestCocoa,
	RiskelCastlePaleAle,
	UncsannableHandheldPhaser,
	SorulDarkChocolate,
	OorulGoat,
	GiantMarmot,
	DornaFamilyPortrait,
	ElpoStraplessGown,
	KE43Rover,
	KE43Yacht,
	VacationHome,
	Kitchen,
	Length
}
