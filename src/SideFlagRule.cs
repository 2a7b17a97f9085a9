/// <summary>
/// Holds a target group, a scenario flag and a boolean result, set once by the constructor.
/// </summary>
public class SideFlagRule
{
	public readonly AllegianceRuleGroup Target;
	public readonly SideScenarioFlag Flag;
	public readonly bool Result;
	public SideFlagRule( AllegianceRuleGroup Target, SideScenarioFlag Flag, bool Result )
	{
		this.Target = Target;
		this.Flag = Flag;
		this.Result = Result;
	}
}
