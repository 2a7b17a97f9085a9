/// <summary>
/// Values follow declaration order: None is 0, Normal is 1, and the Political_ members start with
/// LocalPlanetIssues at 2. Members that share a sub-prefix form contiguous ranges:
/// Political_Acutian_ runs from Transportation at 7 to Defense at 23, and Political_AndorParty_
/// runs from Roboticists at 26 to Abstainers at 38. SecondNonPrimeWarlord is 42, so Length is 43,
/// the count of the members before it.
/// </summary>
public enum ContractCategory
{
	None,
	Normal,
	Political_LocalPlanetIssues,
	Political_Military,
	Political_Trade,
	Political_Federation,
	Political_InterplanetaryRelations,
	Political_Acutian_Transportation,
	Political_Acutian_Communications,
	Political_Acutian_PublicUtilities,
	Political_Acutian_Mining,
	Political_Acutian_Services,
	Political_Acutian_WholesaleTrade,
	Political_Acutian_Finance,
	Political_Acutian_Insurance,
	Political_Acutian_RealEstate,
	Political_Acutian_Construction,
	Political_Acutian_RetailTrade,
	Political_Acutian_Entertainment,
	Political_Acutian_Arts,
	Political_Acutian_Scientific,
	Political_Acutian_Technical,
	Political_Acutian_WasteManagement,
	Political_Acutian_Defense,
	Political_GeneralAgenda,
	Political_Speeches,
	Political_AndorParty_Roboticists,
	Political_AndorParty_Samaritans,
	Political_AndorParty_TradeUnion,
	Political_AndorParty_Technologists,
	Political_AndorParty_Pluralists,
	Political_AndorParty_Federationists,
	Political_AndorParty_Pacifiers,
	Political_AndorParty_Environmentalists,
	Political_AndorParty_Economists,
	Political_AndorParty_Criminologists,
	Political_AndorParty_Pharmacists,
	Political_AndorParty_Peacebrokers,
	Political_AndorParty_Abstainers,
	Political_MilitaryIndustrialComplex,
	Political_PrimeWarlord,
	Political_FirstNonPrimeWarlord,
	Political_SecondNonPrimeWarlord,
	Length
}
