/// <summary>
/// None is 0 and the default, and Cloaking is 1 and Shadow is 2.
/// </summary>
public enum CloakingType
{
	None,
	Cloaking,
	Shadow
}
