/*
 * Holds one localized name and description per key bind, stored in a static array indexed by the
 * bind's integer value. Initialize must run before GetDataForBind, or the lookup returns null.
 */
using System;
using UnityEngine;


public class KeyBindData
{
	private const int KeyBindCount = 71;
	private static readonly KeyBindData[] internalArray = new KeyBindData[ KeyBindCount ];
	public static void Initialize()
	{
		for ( KeyBind i = KeyBind.None; ( int ) i < KeyBindCount; i++ )
			internalArray[ ( int ) i ] = new KeyBindData( i );
	}
	public static KeyBindData GetDataForBind( KeyBind Bind )
	{
		return internalArray[(int)Bind];
	}
	public readonly KeyBind Bind;
	public readonly string Name;
	public readonly string Description;

	public KeyBindData( KeyBind Bind )
	{
		this.Bind = Bind;
		if ( Bind == KeyBind.None )
		{
			this.Name = "";
			this.Description = "";
			return;
		}

		string FinalKeyName = Bind.ToString();
		// Everything from the first "_UKB" onward is cut off, so a bind named A_UKB1 uses the
		// language tag A.
		int UKBIndex = FinalKeyName.IndexOf( "_UKB" );
		string BaseForLanguageTag;
		if ( UKBIndex >= 0 )
			BaseForLanguageTag = FinalKeyName.Substring( 0, UKBIndex );
		else
			BaseForLanguageTag = FinalKeyName;

		// Binds whose names start with "Unused" keep Name and Description as null rather than
		// empty strings.
		if (!Bind.ToString().StartsWith("Unused"))
		{
			Name = Language.Current.GetValueOnce("KeyBind_Name_"+BaseForLanguageTag);
			Description = Language.Current.GetValueOnce("KeyBind_Description_"+BaseForLanguageTag);
		}
	}
}
