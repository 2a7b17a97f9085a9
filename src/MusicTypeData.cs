/*
 * Builds, for each music category, the list of audio file paths that can play for it, and keeps
 * one instance per category in a static table indexed by the category's integer value. Initialize
 * fills that table once, and any later call returns at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MusicTypeData
{
	/// <summary>
	/// Indexed by (int)MusicType; slots stay null until Initialize runs.
	/// </summary>
	public static MusicTypeData[] Lookup = new MusicTypeData[17];

	private static bool HasInitialized = false;
	public static void Initialize()
	{
		if ( HasInitialized )
			return;
		HasInitialized = true;
		for ( MusicType i = MusicType.None; i < MusicType.Length; i++ )
			Lookup[(int)i] = new MusicTypeData( i );
	}

	public MusicType Type;
	public readonly List<string> MusicListFull = new List<string>();
	public readonly List<string> MusicListWorking = new List<string>();

	public MusicTypeData( MusicType Type )
	{
		this.Type = Type;

		switch ( this.Type )
		{
			case MusicType.None:
				break;
			case MusicType.TitleTheme:
				MusicListFull.Add(Configuration.CurrentDirectory + "Music/TitleTheme.ogg" );
				break;
			case MusicType.VictoryBattle:
				MusicListFull.Add(Configuration.CurrentDirectory + "Music/Ingame/Victory.ogg" );
				break;
			case MusicType.VictoryEntireGame:
				MusicListFull.Add(Configuration.CurrentDirectory + "Music/LayDownYourArms.ogg" );
				break;
			case MusicType.Acutians:
			case MusicType.Andors:
			case MusicType.Burlusts:
			case MusicType.Boarines:
			case MusicType.Evucks:
			case MusicType.Peltians:
			case MusicType.Thoraxians:
			case MusicType.Skylaxians:
			case MusicType.BlackMarket:
			case MusicType.DefeatEntireGame:
			case MusicType.BurlustsBattleTheme:
				// The category's enum name becomes the file name, so Andors resolves to
				// Music/Ingame/Andors.ogg under the current directory.
				MusicListFull.Add(Configuration.CurrentDirectory + "Music/Ingame/" + this.Type + ".ogg" );
				break;
			case MusicType.Outpost:
				MusicListFull.Add(Configuration.CurrentDirectory + "Music/Ingame/BlackMarket.ogg" );
				break;
			case MusicType.GeneralCombatMusic:
				// Every .ogg file in the combat folder joins the list, in the order
				// Directory.GetFiles returns them.
				string[] files = Directory.GetFiles(Configuration.CurrentDirectory + "Music/Ingame/Combat/", "*.ogg");
				for ( int i = 0; i < files.Length; i++ )
					MusicListFull.Add( files[i] );
				break;
		}
	}
}
