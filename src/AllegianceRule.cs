/// <summary>
/// One rule saying how the Source group treats the Target group; fields are set once and never
/// change.
/// </summary>
public class AllegianceRule
{
	public readonly AllegianceRuleGroup Source;
	public readonly AllegianceRuleGroup Target;
	public readonly AllegianceRuleResult Result;
	public AllegianceRule( AllegianceRuleGroup Source, AllegianceRuleGroup Target, AllegianceRuleResult Result )
	{
		this.Source = Source;
		this.Target = Target;
		this.Result = Result;
	}
}
