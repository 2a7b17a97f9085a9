/// <summary>
/// Music tracks: title theme, one theme per race, general combat, black market and outpost themes,
/// and victory and defeat themes, with Length last.
/// </summary>
public enum MusicType
{
	None, 
	TitleTheme,
	Acutians,
	Andors,
	Burlusts,
	Boarines,
	Evucks,
	Peltians,
	Thoraxians,
	Skylaxians,
	GeneralCombatMusic,
	BlackMarket,
	Outpost,
	VictoryEntireGame,
	DefeatEntireGame,
	VictoryBattle,
	BurlustsBattleTheme,
	Length 
}
