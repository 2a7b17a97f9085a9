/*
 * Lets a DebrisType fetch its descriptor from DebrisTypeData.Lookup, which holds null until
 * Initialize runs.
 */
using System;


public static class DebrisTypeExtensionMethods
{
	public static DebrisTypeData GetData( this DebrisType Type )
	{
		return DebrisTypeData.Lookup[(int)Type];
	}
}
