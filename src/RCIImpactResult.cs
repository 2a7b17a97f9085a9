using System;

/// <summary>
/// None is the default value zero, so an unset result reads as no impact.
/// </summary>
public enum RCIImpactResult {
	/// <summary>
	/// This is for cases where there's no valid impact to be had at the
	/// level you are doing the check (eg, checking an impact of +birth you do not have, etc)
	/// </summary>
	None,
	/// <summary>
	/// This is for impact like eventlikelihood, which are directly focused
	/// on multipliers.
	/// </summary>
	Multiplicative,
	/// <summary>
	/// This is for impact that is added directly to a value.
	/// </summary>
	Additive,
	/// <summary>
	/// This is for impact used as an eligibility check.
	/// </summary>
	Boolean,
}
