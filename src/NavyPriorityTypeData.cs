/*
 * Describes navy strategies as a percentage split of ships across ship priority roles, such as
 * defending planets, raiding or picketing. Initialize builds one entry per NavyPriorityType into
 * Lookup, and collects the entries flagged as peacetime into PeacetimeTypes. The constructor
 * checks that each real strategy's percentages total 100. When they do not, it only logs an error,
 * and the split is still stored and used.
 */
using System;
using System.Collections.Generic;
using System.Xml;             //XmlNode
using System.Diagnostics;     //Stopwatch
using System.Text;            //StringBuilder
using System.IO;              //File IO, Path
using System.Globalization;   //TryParse( Enum )
using UnityEngine;
using Object = UnityEngine.Object;
public class NavyPriorityTypeData
{
	/// <summary>
	/// Initialize fills indices None up to NavyPriorityType.Length minus one, so this fixed size of
	/// 10 must be at least Length.
	/// </summary>
	public static NavyPriorityTypeData[] Lookup = new NavyPriorityTypeData[10];
	public readonly NavyPriorityType Type;
	/// <summary>
	/// A role not set in a case stays 0, so each case lists only the roles it uses.
	/// </summary>
	public readonly ZenmevelEnumIndexedArray_ShipPriorityType<int> Percents = new ZenmevelEnumIndexedArray_ShipPriorityType<int>(ShipPriorityType.Length);
	public bool IsPeacetimeType = false;
	/// <summary>
	/// Filled only by Initialize, whose early return on a second call keeps entries from being
	/// added twice.
	/// </summary>
	public static List<NavyPriorityTypeData> PeacetimeTypes = new List<NavyPriorityTypeData>();
	public NavyPriorityTypeData( NavyPriorityType Type )
	{
	    const int targetValue = 100;

		this.Type = Type;
		bool mainLogicIsRelevant = true;
		switch ( this.Type )
		{
		case NavyPriorityType.None:
		case NavyPriorityType.Length:
			{ mainLogicIsRelevant = false; break; }
		// PreAgitated, FullAttack and HalfAttack are the only strategies left out of
		// PeacetimeTypes.
		case NavyPriorityType.PreAgitated:
			    {
			        Percents[ShipPriorityType.DefendPlanet] = 60;
			        Percents[ShipPriorityType.DefendOutpost] = 30;
			        Percents[ShipPriorityType.PeacefulPatrolling] = 10;
			        break;
			    }
		case NavyPriorityType.DefendPlanets:
			    {
			        Percents[ShipPriorityType.DefendPlanet] = 70;
			        Percents[ShipPriorityType.DefendOutpost] = 10;
			        Percents[ShipPriorityType.PeacefulPatrolling] = 20;
			        IsPeacetimeType = true;
			        break;
			    }
		case NavyPriorityType.DefendAlliedPlanets:
			    {
					Percents[ShipPriorityType.DefendPlanet] = 40;
					Percents[ShipPriorityType.DefendOutpost] = 5;
					Percents[ShipPriorityType.Raiding] = 5;
					Percents[ShipPriorityType.DefendAlliedPlanet] = 50;
					IsPeacetimeType = true;
			        break;
			    }
		case NavyPriorityType.DefendEverything:
			    {
			        Percents[ShipPriorityType.DefendPlanet] = 50;
			        Percents[ShipPriorityType.DefendOutpost] = 30;
			        Percents[ShipPriorityType.PeacefulPatrolling] = 20;
			        IsPeacetimeType = true;
			        break;
			    }
		case NavyPriorityType.Picket:
			    {
			        Percents[ShipPriorityType.DefendPlanet] = 40;
			        Percents[ShipPriorityType.DefendOutpost] = 20;
			        Percents[ShipPriorityType.Picket] = 40;
			        IsPeacetimeType = true;
			        break;
			    }
		case NavyPriorityType.Raid:
			    {
			        Percents[ShipPriorityType.DefendPlanet] = 40;
			        Percents[ShipPriorityType.DefendOutpost] = 10;
			        Percents[ShipPriorityType.Raiding] = 40;
			        Percents[ShipPriorityType.Picket] = 10;
			        IsPeacetimeType = true;
			        break;
			    }
		case NavyPriorityType.Suppress:
			    {
			        Percents[ShipPriorityType.DefendPlanet] = 40;
			        Percents[ShipPriorityType.DefendOutpost] = 10;
			        Percents[ShipPriorityType.Suppressing] = 40;
			        Percents[ShipPriorityType.Picket] = 10;
			        IsPeacetimeType = true;
			        break;
			    }
		case NavyPriorityType.FullAttack:
			    {
			        Percents[ShipPriorityType.DefendPlanet] = 10;
			        Percents[ShipPriorityType.Raiding] = 90;
			        break;
			    }
		case NavyPriorityType.HalfAttack:
			    {
					Percents[ShipPriorityType.DefendOutpost] = 5;
			        Percents[ShipPriorityType.DefendPlanet] = 45;
			        Percents[ShipPriorityType.Raiding] = 50;
			        break;
			    }
		default:
			{
				throw new System.Exception( "NavyPriorityTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
			}
		}
        if (mainLogicIsRelevant)
        {
            int total = 0;
            // Sums every role from DefendPlanet up to Length. For example, Raid gives 40 + 10 + 40
            // + 10 = 100, so nothing is logged.
            for (ShipPriorityType i = ShipPriorityType.DefendPlanet; i < ShipPriorityType.Length; i++)
                total += Percents[i];
            if (total != targetValue)
                ZenmevelDebugging.ZenmevelDebugLog("Error! NavyPriorityType." + this.Type + " ship priority type percents do not add up to 100!", Verbosity.Displayed);
        }
	}
	public static void Initialize()
	{
		if ( HasInitialized ) return;
		HasInitialized = true;
		NavyPriorityTypeData data;
		for ( NavyPriorityType typeLoop = NavyPriorityType.None; (int)typeLoop < (int)NavyPriorityType.Length; typeLoop++ )
		{
			data = new NavyPriorityTypeData(typeLoop);
			Lookup[(int)typeLoop] = data;
			// None is stored in Lookup but never added to the peacetime list.
			if (data != null && data.Type != NavyPriorityType.None)
			{
				if (data.IsPeacetimeType)
					PeacetimeTypes.Add(data);
			}
		}
	}
	private static bool HasInitialized = false;
    public void PreloadAllImages()
    {
    }
}
