/// <summary>
/// Node event categories, with None first and no Length member.
/// </summary>
public enum NodeEventCategory
{
	None,
	Military,
	Commercial,
	Residential,
	Industrial,
	Medical,
	Environmental,
	SpaceInstallationBased
}
