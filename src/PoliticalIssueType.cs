
/// <summary>
/// Political issues, with None and Length framing the nine real ones.
/// </summary>
public enum PoliticalIssueType {
	None,
	ProWar,
	ProTechnologySpread,
	ProTrade,
	ProFederation,
	ProInfrastructure,
	AntiTax,
	AntiCrime,
	ProEnvironment,
	ProHealthcare,
	Length,
}
