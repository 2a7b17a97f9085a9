/*
 * Defines the game mechanics that unlock one after another during a campaign. Each mechanic has
 * the number of contracts and combat wins it needs once its prerequisites are enabled, plus the
 * narrative pages, background and music shown when it unlocks. Initialize builds one entry per
 * type into Lookup, then expands each entry's direct prerequisites into the full transitive set.
 * After each contract, DoAfterContractSucccessLogic advances counters on locked mechanics whose
 * prerequisites are all enabled. Newly qualified mechanics are only marked enabled in World after
 * the whole pass, so a mechanic unlocked in one pass cannot satisfy another's prerequisite in that
 * same pass.
 */
using System;
using System.Collections.Generic;
using System.IO;              //File IO, Path
using System.Text;            //StringBuilder
using System.Xml;             //XmlNode
public class GameMechanicTypeData
{
    /// <summary>
    /// DirectPrerequisites is filled by the constructor. AllPrerequisites is filled later by
    /// Initialize with the transitive closure of the direct lists.
    /// </summary>
    public readonly List<GameMechanicType> DirectPrerequisites = new List<GameMechanicType>();
    public readonly List<GameMechanicType> AllPrerequisites = new List<GameMechanicType>();
    /// <summary>
    /// These thresholds are compared with counters in World. Those counters only rise once every
    /// prerequisite is enabled, because the inner logic returns before incrementing until then.
    /// </summary>
    public readonly int CombatWinsRequiredAfterPrevious = 0;
    public readonly int ContractsRequiredAfterPrevious = 0;
    public readonly MusicType SpecialMusic = MusicType.None;
    public readonly string SpecialBackground = "";
    /// <summary>
    /// Chooses between the City and Orbit planet portrait when the unlock is shown at a planet.
    /// </summary>
    public readonly bool ShowPlanetCity = true;

    public readonly NarrativePageGroup NarrativePageGroup = NarrativePageGroup.None;
    /// <summary>
    /// Scratch flag set by the inner logic, and read and cleared within a single
    /// DoAfterContractSucccessLogic call.
    /// </summary>
    private bool workingWillBeEnabled = false;

	/// <summary>
	/// Initialize fills indices None up to GameMechanicType.Length minus one, so this fixed size of
	/// 11 must be at least Length.
	/// </summary>
	public static GameMechanicTypeData[] Lookup = new GameMechanicTypeData[11];
	private static bool HasInitialized = false;
	public readonly GameMechanicType Type;
	public GameMechanicTypeData( GameMechanicType Type )
	{
		this.Type = Type;
		bool mainLogicIsRelevant = true;
		switch ( this.Type )
		{
		case GameMechanicType.None:
		case GameMechanicType.Length:
			{ mainLogicIsRelevant = false; break; }
		// TechnologyTree has no prerequisites, so it starts counting at the first combat or
		// dispatch contract and unlocks after 3. Every other mechanic chains back to it.
		case GameMechanicType.TechnologyTree:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_TechnologyTree;
				this.ContractsRequiredAfterPrevious = 3;
				break;
			}
		// Each combat win also counts as a contract, and the contract requirement here is 0. Only
		// 2 wins, counted after TechnologyTree is enabled, matter.
		case GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_CombatSpecialAbilitiesAndFlagshipCustomization;
				this.CombatWinsRequiredAfterPrevious = 2;
				this.DirectPrerequisites.Add(GameMechanicType.TechnologyTree);
				this.ShowPlanetCity = false;
				break;
			}
		case GameMechanicType.FlagshipPowerManagement:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_FlagshipPowerManagement;
				this.CombatWinsRequiredAfterPrevious = 2;
				this.DirectPrerequisites.Add(GameMechanicType.CombatSpecialAbilitiesAndFlagshipCustomization);
				this.ShowPlanetCity = false;
				break;
			}
		case GameMechanicType.BlackMarket:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_BlackMarket;
				this.ContractsRequiredAfterPrevious = 2;
				this.DirectPrerequisites.Add(GameMechanicType.TechnologyTree);
				this.SpecialBackground = "OutpostPortraits/BlackMarketExterior";
				this.SpecialMusic = MusicType.BlackMarket;
				break;
			}
		case GameMechanicType.RCIData:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_RCIData;
				this.ContractsRequiredAfterPrevious = 2;
				this.DirectPrerequisites.Add(GameMechanicType.BlackMarket);
				break;
			}
		case GameMechanicType.NotificationsSidebar:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_NotificationsSidebar;
				this.ContractsRequiredAfterPrevious = 3;
				this.DirectPrerequisites.Add(GameMechanicType.RCIData);
				break;
			}
		case GameMechanicType.Graphs:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_Graphs;
				this.ContractsRequiredAfterPrevious = 2;
				this.DirectPrerequisites.Add(GameMechanicType.NotificationsSidebar);
				break;
			}
		case GameMechanicType.AlliancesIncludingFederation:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_AlliancesIncludingFederation;
				this.ContractsRequiredAfterPrevious = 2;
				this.DirectPrerequisites.Add(GameMechanicType.Graphs);
				this.SpecialBackground = "Scenes/FederationHasFormed";
				this.SpecialMusic = MusicType.TitleTheme;
				break;
			}
		case GameMechanicType.DetailedPlanetStats:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_DetailedPlanetStats;
				this.ContractsRequiredAfterPrevious = 2;
				this.DirectPrerequisites.Add(GameMechanicType.AlliancesIncludingFederation);
				break;
			}
		case GameMechanicType.PlanetaryRawResources:
			{
				this.NarrativePageGroup = NarrativePageGroup.Mechanic_PlanetaryRawResources;
				this.ContractsRequiredAfterPrevious = 4;
				this.DirectPrerequisites.Add(GameMechanicType.DetailedPlanetStats);
				break;
			}
		default:
			{
				throw new System.Exception( "GameMechanicTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
			}
		}
		// A real mechanic with no narrative page group only produces a debug log line;
		// construction still succeeds.
		if ( mainLogicIsRelevant )
		{
			if ( this.NarrativePageGroup == NarrativePageGroup.None ) ZenmevelDebugging.ZenmevelDebugLogSingleLine( "NarrativePageGroup blank for " + this.Type, Verbosity.Displayed );
		}
	}
	public static void Initialize()
	{
		if ( HasInitialized ) return;
		HasInitialized = true;
		// Every entry must exist before the second loop runs, because the closure step calls
		// GetData on other types.
		for ( GameMechanicType typeLoop = GameMechanicType.None; (int)typeLoop < (int)GameMechanicType.Length; typeLoop++ )
		{
			GameMechanicTypeData temp = new GameMechanicTypeData(typeLoop);
			Lookup[(int)typeLoop] = temp;
		}
		for ( int i = 0; i < Lookup.Length; i++ )
		{
			GameMechanicTypeData type = Lookup[i];
			if ( type == null ) continue;
			
			if ( type.DirectPrerequisites != null && type.DirectPrerequisites.Count > 0 )
			{
				for ( int j = 0; j < type.DirectPrerequisites.Count; j++ )
				{
					GameMechanicType directPrerequisite = type.DirectPrerequisites[j]; 
					// The loop rescans AllPrerequisites, adding any direct prerequisite of a
					// member that is not yet present, until a scan adds nothing. Because k runs up
					// to the growing Count, one scan usually reaches the whole chain. For example,
					// starting from DetailedPlanetStats, PlanetaryRawResources gains Alliances,
					// Graphs, NotificationsSidebar, RCIData, BlackMarket and TechnologyTree, and
					// the next scan finds none.
					type.AllPrerequisites.Add(directPrerequisite);    
					int numFound = 0;
					GameMechanicType toCheckFrom;
					// Caps the rescans at 100 passes.
					int safetyValve = 100;
					do //for each item in the AllPrereq list, we need to check if it has direct prereqs that aren't in the AllPrereq list
					{
						numFound = 0;
						for ( int k = 0; k < type.AllPrerequisites.Count; k++ )
						{
							toCheckFrom = type.AllPrerequisites[k];
							if ( toCheckFrom.GetData().DirectPrerequisites != null )
							{
								for ( int l = 0; l < toCheckFrom.GetData().DirectPrerequisites.Count; l++ )
								{
									if ( !type.AllPrerequisites.Contains( toCheckFrom.GetData().DirectPrerequisites[l] ) )
									{
										type.AllPrerequisites.Add(toCheckFrom.GetData().DirectPrerequisites[l]);
										numFound += 1;
									}
								}
							}
						}
						safetyValve -= 1;
					}
					while ( numFound > 0 && safetyValve > 0);
				}
			}
		}
	}

    public static void DoAfterContractSucccessLogic( bool WasCombat, bool WasDispatch )
    {
        // First pass: each mechanic clears its flag, counts this contract, and decides whether it
        // qualifies, while World's enabled flags stay unchanged.
        for ( int i = 0; i < Lookup.Length; i++ )
        {
            GameMechanicTypeData gameMechanicType = Lookup[i];
            if ( gameMechanicType == null || gameMechanicType.Type == GameMechanicType.None ) continue;

            gameMechanicType.workingWillBeEnabled = false;
            gameMechanicType.DoAfterContractSucccessLogic_Inner(WasCombat, WasDispatch, false);
        }

        // Second pass: every mechanic that qualified is written into World.Mechanics_Enabled, and
        // the scratch flag is cleared.
        for ( int i = 0; i < Lookup.Length; i++ )
        {
            GameMechanicTypeData gameMechanicType = Lookup[i];
            if ( gameMechanicType == null || gameMechanicType.Type == GameMechanicType.None ) continue;

            if (gameMechanicType.workingWillBeEnabled)
                World.Instance.Mechanics_Enabled[(int)gameMechanicType.Type] = true;
            gameMechanicType.workingWillBeEnabled = false;
        }
    }

    /// <summary>
    /// Unlocks at once, skipping counters and prerequisite checks, but still queues the unlock
    /// pages. It does nothing if the mechanic is already enabled.
    /// </summary>
    public void ForceEnableOfGameMechanicIfNotAlreadyEnabled( )
    {
        if (this.GetIsEnabled()) return;

        this.DoAfterContractSucccessLogic_Inner(false, false, true);

        World.Instance.Mechanics_Enabled[(int)this.Type] = true;
    }
    private void DoAfterContractSucccessLogic_Inner( bool WasCombat, bool WasDispatch, bool ForceOn )
    {
        // Once a mechanic is enabled, its counters stop changing.
        if ( this.GetIsEnabled() ) return; //can't enable if already enabled
        if (!ForceOn)
        {
            // A contract that was neither combat nor dispatch makes no progress.
            if (!WasCombat && !WasDispatch) return; //only count progress for contract completion stuff
            if (!this.GetAreAllPrerequisitesMet()) return; //can't enable if it doesn't have its prerequisites

            // For example, BlackMarket needs 2 contracts and no wins. After TechnologyTree is
            // enabled, the first dispatch raises its count to 1 and returns. The second raises it
            // to 2, and BlackMarket qualifies.
            if (WasCombat)
                World.Instance.Mechanics_CombatWins[(int)this.Type]++;
            World.Instance.Mechanics_ContractsDone[(int)this.Type]++;

            if (World.Instance.Mechanics_CombatWins[(int)this.Type] < CombatWinsRequiredAfterPrevious)
                return;

            if (World.Instance.Mechanics_ContractsDone[(int)this.Type] < ContractsRequiredAfterPrevious)
                return;
        }
        // From here the mechanic is marked to unlock; the remaining code only picks the
        // presentation and queues pages.
        workingWillBeEnabled = true;


        // In Betrayal_EXP1 mode the alliance mechanic still unlocks, but no pages are queued for
        // it.
        if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == GameMechanicType.AlliancesIncludingFederation )
            return;
        if (!Language.Current.Contains("GameMechanicType_Page_" + this.Type + "_1"))
            ZenmevelDebugging.ZenmevelDebugLogSingleLine("No mechanic pages for " + this.Type + "!", Verbosity.Displayed);

        // Defaults are outpost music and the pirate base portrait. Docked at a planet, an owner
        // race supplies its music, and the portrait is the planet type plus City or Orbit.
        // Manufacturing and science outposts get their own exteriors. A mechanic's special music
        // or background overrides all of these.
        MusicType targetMusic = MusicType.Outpost;
        string backgroundPath = "OutpostPortraits/PirateBaseExterior";
        MetaMapNode homeNode = World.Instance.GetHomeFleetDockedNode();
        if ( homeNode != null )
        {
            if ( homeNode.PlanetTypeData != null && homeNode.PlanetTypeData.Type != PlanetType.None )
            {
                if (homeNode.Owner.Type != RaceType.None)
                    targetMusic = homeNode.Owner.MusicType;
                backgroundPath = "PlanetPortraits/" + homeNode.PlanetTypeData.Type + (this.ShowPlanetCity ? "City" : "Orbit");
            }
            else
            {
                switch ( homeNode.TypeData.Type )
                {
                    case MetaMapNodeType.ManufacturingOutpost: backgroundPath = "OutpostPortraits/MilitaryOutpostExterior"; break;
                    case MetaMapNodeType.ScienceOutpost: backgroundPath = "OutpostPortraits/ScienceOutpostExterior"; break;
                }
            }
        }
        if (this.SpecialMusic != MusicType.None)
            targetMusic = this.SpecialMusic;
        if (this.SpecialBackground != "")
            backgroundPath = this.SpecialBackground;

        // Queues one page per consecutive language key _1, _2 and so on, stopping at the first
        // missing number. A page gets a top image only when the matching PNG exists under Images/;
        // otherwise the image name is set back to empty.
        int counter = 1;
        string specificImageName = "";
        while ( Language.Current.Contains("GameMechanicType_Page_" + this.Type + "_" + counter) )
        {
            specificImageName = "Scenes/GameMechanicType/" + Type + "_" + counter;
            if (!File.Exists(Configuration.CurrentDirectory + "Images/" + specificImageName + ".png"))
                specificImageName = "";
            World.Instance.QueueNarrativePage( NarrativePage.Create(
                backgroundPath,
                Language.Current.GetValue("GameMechanicType_Page_" + this.Type + "_" + counter),
                NotificationTypeData.WIDE_RECT,
                NarrativeBackgroundBoxStyle.Dark,
                OptOutType.None,
                NarrativeGUILayoutStyle.Center,
                MusicTypeData.Lookup[(int)targetMusic],
                "",
				this.NarrativePageGroup
                ).SetTopCenterImageName(specificImageName), 
                true );
            counter += 1;
        }
    }
    /// <summary>
    /// When a conduct turns every mechanic on, the flag is also written into World, so later checks
    /// read it directly.
    /// </summary>
    public bool GetIsEnabled()
    {
        if ( World.Instance.Mechanics_Enabled[(int)this.Type] == true )
            return true;
        else if ( World.Instance.EnabledConducts.Contains( ConductType.AllGameMechanicsOnFromStart ) ||
                  World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) )
        {
            World.Instance.Mechanics_Enabled[(int)this.Type] = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// Uses the transitive list, so every ancestor must be enabled, not only the direct
    /// prerequisite. The result is true for a mechanic with no prerequisites.
    /// </summary>
    public bool GetAreAllPrerequisitesMet()
    {
        for ( int i = 0; i < AllPrerequisites.Count; i++ )
        {
            if ( !AllPrerequisites[i].GetData().GetIsEnabled() )
                return false;
        }
        return true;
    }
}
