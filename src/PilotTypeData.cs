/*
 * Defines pilot types. Each is tied to one race and has a localized name, short name and
 * description, plus a flag saying whether players may pick it. Initialize builds one entry per
 * PilotType into Lookup, adds every type except None to List, and groups all entries by race in
 * PilotTypesByRace. GetRandomPilotTypeForRace draws from those groups using the combat random
 * generator. Language.Current and RaceTypeData.Lookup must be ready before Initialize, because the
 * constructor reads both.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
public class PilotTypeData
{
	public static PilotTypeData[] Lookup = new PilotTypeData[9];
	public static readonly List<PilotTypeData> List = new List<PilotTypeData>();
	/// <summary>
	/// Indexed by RaceType value. A race with no pilot keeps a null slot, and the None pilot is
	/// grouped under RaceType.None.
	/// </summary>
	public static readonly List<PilotTypeData>[] PilotTypesByRace = new List<PilotTypeData>[9];
	public readonly PilotType Type;
	public bool CanBeSelectedByPlayer = true;
	public readonly RaceTypeData RelatedRace;
	public readonly string Name = "";
	public readonly string ShortName = "";
	public readonly string Description = "";
	public PilotTypeData( PilotType Type )
	{
		this.Type = Type;
		RaceType raceType = RaceType.None;
		bool mainLogicIsRelevant = true;
		switch ( this.Type )
		{
		case PilotType.None:
		case PilotType.Length:
			{ mainLogicIsRelevant = false; break; }
		case PilotType.AcutianSpeed:
			{
				raceType = RaceType.Acutian;
				break;
			}
		case PilotType.AndorDefensive:
			{
				raceType = RaceType.Andor;
				break;
			}
		case PilotType.BoarineTanklike:
			{
				raceType = RaceType.Boarine;
				break;
			}
		case PilotType.BurlustPulverizer:
			{
				raceType = RaceType.Burlust;
				break;
			}
		case PilotType.EvuckSplitters:
			{
				raceType = RaceType.Evuck;
				break;
			}
		case PilotType.PeltianExplosive:
			{
				raceType = RaceType.Peltian;
				break;
			}
		case PilotType.SkylaxianSnipers:
			{
				raceType = RaceType.Skylaxian;
				break;
			}
		case PilotType.ThoraxianTerrors:
			{
				raceType = RaceType.Thoraxian;
				// Thoraxian pilots are built and grouped with their race, but marked as not
				// selectable by the player.
				this.CanBeSelectedByPlayer = false;
				break;
			}
		default:
			{
				throw new Exception( "MetaMapFactionTypeData.ctor: no switch case defined for MetaMapFactionType '" + this.Type.ToString() + "'!" );
			}
		}
        // For None, raceType stays RaceType.None, so the None pilot links to the None race entry.
        RelatedRace = RaceTypeData.Lookup[(int)raceType];
		if ( mainLogicIsRelevant )
		{
            Name = Language.Current.GetValue("PilotType_Name_" + this.Type);    
            ShortName = Language.Current.GetValue("PilotType_ShortName_" + this.Type);
            Description = Language.Current.GetValue("PilotType_Description_" + this.Type);
		}
		switch ( this.Type )
		{
		// The None pilot skips the main text lookup above and takes its texts from the Hydral keys
		// instead.
		case PilotType.None:
			{
				string suffix = "Hydral";
				this.Name = Language.Current.GetValue("PilotType_Name_" + suffix);      
				this.ShortName = Language.Current.GetValue("PilotType_ShortName_" + suffix);
				this.Description = Language.Current.GetValue("PilotType_Description_" + suffix);
				break;
			}
		}
	}
	public static void Initialize()
	{
		if ( HasInitialized ) return;
		    HasInitialized = true;
		List<PilotTypeData> tempRaceList = null;
		for ( PilotType typeLoop = PilotType.None; (int)typeLoop < (int)PilotType.Length; typeLoop++ )
		{
		    PilotTypeData data = new PilotTypeData(typeLoop);
		    Lookup[(int)typeLoop] = data;
		    if (data.Type != PilotType.None)
		        List.Add(data);
		    if (PilotTypesByRace[(int)data.RelatedRace.Type] == null)
		        PilotTypesByRace[(int)data.RelatedRace.Type] = new List<PilotTypeData>();
		    tempRaceList = PilotTypesByRace[(int)data.RelatedRace.Type];
		    tempRaceList.Add(data);
		}
	}
    public static PilotType GetRandomPilotTypeForRace( RaceType Race )
    {
        // Returns None for a race with no pilots. Otherwise Next's upper bound is exclusive, so
        // each pilot in the list is equally likely, and a race with one pilot always gets that
        // pilot.
        if ( PilotTypesByRace[(int)Race] == null ) return PilotType.None;
        
        List<PilotTypeData> list = PilotTypesByRace[(int)Race];

		return list[World.Instance.CombatRandom.Next(0, list.Count)].Type;
    }
	private static bool HasInitialized = false;
    public void PreloadAllImages()
    {
    }
}
