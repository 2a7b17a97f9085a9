/*
 * Builds localized display names and descriptions for control modes by adding each mode's enum
 * name to a fixed language-key prefix.
 */
using UnityEngine;

public static class ControlModeExtensionMethods
{
	public static ControlMode[] AllControlModes = new ControlMode[] { ControlMode.KeyboardAction, ControlMode.GamepadAction };

	public static string GetDisplayName( this ControlMode ControlMode )
	{
		return Language.Current.GetValue("ControlMode_Name_"+ControlMode);
	}

	public static string GetDescription( this ControlMode ControlMode )
	{
		return Language.Current.GetValue("ControlMode_Description_"+ControlMode);
	}
}
