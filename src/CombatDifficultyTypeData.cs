/// <summary>
/// Holds one immutable set of combat tuning values per CombatDifficultyType and builds the shared
/// tables that other code reads. Initialize must run once before any lookup. It constructs an
/// instance for each difficulty from YouAreSoOP up to Length and stores it in Lookup, which GetData
/// indexes by the enum's int value. It also adds enabled entries to SortedAdvancedStart and, for
/// sort orders in the quick-start range, to SortedQuickStart. The constructor fills the tuning
/// values from a switch on the difficulty, then assigns a sort order, scales one spy drone count
/// and fetches localized text.
/// </summary>
public class CombatDifficultyTypeData {
    /// <summary>
    /// These two constants bound the sort orders offered in quick start. The constructor assigns 1
    /// for YouAreSoOP through 6 for Misery. The half-open range 1..6 therefore admits YouAreSoOP,
    /// Easy, LowerNormal, UpperNormal and Hard, and leaves Misery only in SortedAdvancedStart.
    /// </summary>
    public const int MIN_SORT_ORDER_FOR_QUICK_START = 1; //min inclusive
    public const int MAX_SORT_ORDER_FOR_QUICK_START = 6; //max exclusive

    /// <summary>
    /// The difficulty this instance describes. It is also the secondary sort key when two entries
    /// share a SortOrder.
    /// </summary>
    public readonly CombatDifficultyType Difficulty;
    /// <summary>
    /// Filled from Language.Current at the end of the constructor. It stays empty for Length and
    /// for any value missing from the first switch, because those return before the lookup.
    /// </summary>
    public readonly string JustTheName = "";
    public readonly string Description = "";
    /// <summary>
    /// Stays 0 for values the constructor returns early on, and 0 is below the quick-start range.
    /// </summary>
    public readonly int SortOrder = 0;
    /// <summary>
    /// The field is readonly, but the list itself is filled with Add in the constructor. YouAreSoOP
    /// and Easy get 2 entries, LowerNormal gets 4, and UpperNormal, Hard and Misery get 6.
    /// </summary>
    public readonly System.Collections.Generic.List<ShipType> FirstBattleEnemySqaudrons = new System.Collections.Generic.List<ShipType>();
    public readonly int FirstBattlePower = 10;
    /// <summary>
    /// Min/Max pairs for each kind of attack check. Every case sets both, and the min is always
    /// below the max, for example 60 and 75.
    /// </summary>
    public readonly int MinAFAAttackCheckInterval;
    public readonly int MaxAFAAttackCheckInterval;
    public readonly int MinAssassinAttackCheckInterval;
    public readonly int MaxAssassinAttackCheckInterval;
    /// <summary>
    /// Any field with an initializer keeps it for a difficulty whose case does not assign it. For
    /// example, Easy leaves this at 1 and leaves InescapeableBattleEnemySpeedMultipliers at 1.
    /// </summary>
    public readonly float SpyDroneAlertRadiusMultiplier = 1f;

    public readonly float PlayerDirectDamageMultiplier = 1f;
    public readonly float AnythingButPlayerFlagshipRangeMultiplier = 1f;
    public readonly float AnythingButPlayerFlagshipShotSpeedMultiplier = 1f;
    public readonly float EveryoneDeploymentSpeedMultiplier = 1f;

    public readonly int SquadronsPerSpyDrone = 3;
    public readonly int SquadronsPerSecurityStation = 1;
    public readonly int PlayerSquadronSizeMultiplier = 1;
    public readonly float PlayerFlagshipHealthMultiplier = 1f;
    public readonly float EnemyFlagshipHealthMultiplier = 1f;
    public readonly float PlayerFlagshipHealthinessMultiplierForAutoresolve = 1f;
    public readonly float InescapeableBattleEnemySpeedMultipliers = 1f;
    /// <summary>
    /// Never assigned in the constructor, so every instance is enabled and Initialize adds all of
    /// them to SortedAdvancedStart.
    /// </summary>
    public readonly bool IsEnabled = true;
    public readonly int FleetTechCeiling;
    /// <summary>
    /// The per-case values are tripled at the end of the constructor, so Easy's 2 becomes 6 and
    /// Misery's 6 becomes 18.
    /// </summary>
    public readonly int NumberOfSpyDronesPerRaceForDeliverSpacefaring;
    public readonly int NumberOfSpyDronesForSmuggleResistance;
    public readonly float ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier;
    public readonly int MinGameSolarYearForAssassinOrAFAAttacks;

	/// <summary>
	/// Readonly fields can only be set here, so all per-difficulty tuning lives in this switch.
	/// Length is the count sentinel and gets a bare instance with defaults. An unlisted value logs
	/// and returns early, skipping the sort order, the spy drone scaling and localization.
	/// </summary>
	public CombatDifficultyTypeData( CombatDifficultyType Difficulty ) {
        this.Difficulty = Difficulty;
		switch ( this.Difficulty ) {
			// Returns before the sort order and localization steps, leaving SortOrder at 0 and
			// both text fields empty.
			case CombatDifficultyType.Length:
				return;
            case CombatDifficultyType.YouAreSoOP: //may not use this, as it's basically easy with the fleet dialed up
                //will use OP as the SortOrder 1s
                this.FirstBattlePower = 10;
                this.MinAFAAttackCheckInterval = 81;
                this.MaxAFAAttackCheckInterval = 96;
                this.MinAssassinAttackCheckInterval = 100;
                this.MaxAssassinAttackCheckInterval = 120;
                this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
                this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );

                // Only this case lowers the alert radius below 1 and the deployment speed to 0.5.
                // Its player damage, squadron size and flagship health multipliers are the highest
                // of all cases.
                this.SpyDroneAlertRadiusMultiplier = 0.8f;
                this.PlayerDirectDamageMultiplier = 3f;
                this.AnythingButPlayerFlagshipRangeMultiplier = 1.5f;
                this.SquadronsPerSpyDrone = 2;
                this.SquadronsPerSecurityStation = 1;
                this.PlayerSquadronSizeMultiplier = 4;
                this.PlayerFlagshipHealthMultiplier = 8f;
                this.EnemyFlagshipHealthMultiplier = 1f;
                this.EveryoneDeploymentSpeedMultiplier = 0.5f;
                this.PlayerFlagshipHealthinessMultiplierForAutoresolve = 20f;
                this.FleetTechCeiling = 15;
                this.NumberOfSpyDronesPerRaceForDeliverSpacefaring = 1;
                this.NumberOfSpyDronesForSmuggleResistance = 1;
                this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 0.14f;
                this.MinGameSolarYearForAssassinOrAFAAttacks = 36;
                break;
			case CombatDifficultyType.Easy:
				this.MinAFAAttackCheckInterval = 81;
				this.MaxAFAAttackCheckInterval = 96;
				this.MinAssassinAttackCheckInterval = 100;
				this.MaxAssassinAttackCheckInterval = 120;
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );
				this.FirstBattlePower = 20;

                this.AnythingButPlayerFlagshipRangeMultiplier = 1.5f;
				this.PlayerSquadronSizeMultiplier = 3;
				this.PlayerFlagshipHealthMultiplier = 4f;
				this.PlayerDirectDamageMultiplier = 1.5f;
				this.SquadronsPerSpyDrone = 4;
				this.SquadronsPerSecurityStation = 2;
                this.PlayerFlagshipHealthinessMultiplierForAutoresolve = 15f;
                this.FleetTechCeiling = 15;
                this.NumberOfSpyDronesPerRaceForDeliverSpacefaring = 2;
                this.NumberOfSpyDronesForSmuggleResistance = 3;
                this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 0.34f;
                this.MinGameSolarYearForAssassinOrAFAAttacks = 18;
                break;
			case CombatDifficultyType.LowerNormal:
				this.MinAFAAttackCheckInterval = 60;
				this.MaxAFAAttackCheckInterval = 75;
				this.MinAssassinAttackCheckInterval = 80;
				this.MaxAssassinAttackCheckInterval = 100;
				this.FirstBattlePower = 20;
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );

				this.SpyDroneAlertRadiusMultiplier = 2f;
				this.SquadronsPerSecurityStation = 3;
                this.AnythingButPlayerFlagshipRangeMultiplier = 2f;
				this.PlayerSquadronSizeMultiplier = 2;
                this.PlayerFlagshipHealthMultiplier = 2f;
				this.PlayerDirectDamageMultiplier = 1f;
				this.EnemyFlagshipHealthMultiplier = 1f;
				this.SquadronsPerSpyDrone = 8;
                this.PlayerFlagshipHealthinessMultiplierForAutoresolve = 12f;
                this.FleetTechCeiling = 25;
                this.NumberOfSpyDronesPerRaceForDeliverSpacefaring = 4;
                this.NumberOfSpyDronesForSmuggleResistance = 5;
                this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 0.67f;
                this.MinGameSolarYearForAssassinOrAFAAttacks = 9;
                break;
			case CombatDifficultyType.UpperNormal:
				this.MinAFAAttackCheckInterval = 60;
				this.MaxAFAAttackCheckInterval = 75;
				this.MinAssassinAttackCheckInterval = 80;
				this.MaxAssassinAttackCheckInterval = 100;
				this.FirstBattlePower = 30;
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );

				this.SpyDroneAlertRadiusMultiplier = 2.5f;
				this.SquadronsPerSecurityStation = 4;
				// Only UpperNormal, Hard and Misery raise this value, the deployment speed and the
				// shot speed above 1. The lower cases keep the initializer value of 1, except
				// YouAreSoOP's 0.5 deployment speed.
				this.InescapeableBattleEnemySpeedMultipliers = 1.75f;
                this.AnythingButPlayerFlagshipRangeMultiplier = 2.5f;
				this.EveryoneDeploymentSpeedMultiplier = 1.25f;
				this.AnythingButPlayerFlagshipShotSpeedMultiplier = 1.15f;
				this.PlayerSquadronSizeMultiplier = 2;
				this.PlayerFlagshipHealthMultiplier = 1.5f;
				this.PlayerDirectDamageMultiplier = 1f;
				this.EnemyFlagshipHealthMultiplier = 1.2f;
				this.SquadronsPerSpyDrone = 10;
                this.PlayerFlagshipHealthinessMultiplierForAutoresolve = 8f;
                this.FleetTechCeiling = 25;
                this.NumberOfSpyDronesPerRaceForDeliverSpacefaring = 4;
                this.NumberOfSpyDronesForSmuggleResistance = 5;
                this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 0.8f;
                this.MinGameSolarYearForAssassinOrAFAAttacks = 7;
                break;
			case CombatDifficultyType.Hard:
				this.MinAFAAttackCheckInterval = 60;
				this.MaxAFAAttackCheckInterval = 75;
				this.MinAssassinAttackCheckInterval = 80;
				this.MaxAssassinAttackCheckInterval = 100;
				this.FirstBattlePower = 40;
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );

				this.SpyDroneAlertRadiusMultiplier = 3f;
				this.SquadronsPerSecurityStation = 5;
				this.InescapeableBattleEnemySpeedMultipliers = 2.5f;
                this.AnythingButPlayerFlagshipRangeMultiplier = 3f;
				this.EveryoneDeploymentSpeedMultiplier = 1.5f;
				this.AnythingButPlayerFlagshipShotSpeedMultiplier = 1.3f;
				this.EnemyFlagshipHealthMultiplier = 1.4f;
				this.PlayerFlagshipHealthMultiplier = 1f;
				this.PlayerDirectDamageMultiplier = 0.9f;
				this.SquadronsPerSpyDrone = 12;
                this.PlayerFlagshipHealthinessMultiplierForAutoresolve = 6f;
                this.FleetTechCeiling = 30;
                this.NumberOfSpyDronesPerRaceForDeliverSpacefaring = 5;
                this.NumberOfSpyDronesForSmuggleResistance = 6;
                this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 1f;
                this.MinGameSolarYearForAssassinOrAFAAttacks = 5;
                break;
			case CombatDifficultyType.Misery:
				this.MinAFAAttackCheckInterval = 60;
				this.MaxAFAAttackCheckInterval = 75;
				this.MinAssassinAttackCheckInterval = 80;
				this.MaxAssassinAttackCheckInterval = 100;
				this.FirstBattlePower = 50;
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateInterceptor );
				this.FirstBattleEnemySqaudrons.Add( ShipType.PirateCutter );

				this.SpyDroneAlertRadiusMultiplier = 4f;
				this.SquadronsPerSecurityStation = 7;
				this.InescapeableBattleEnemySpeedMultipliers = 4f;
                this.AnythingButPlayerFlagshipRangeMultiplier = 3.5f;
				this.EveryoneDeploymentSpeedMultiplier = 2f;
				this.AnythingButPlayerFlagshipShotSpeedMultiplier = 1.6f;
				this.EnemyFlagshipHealthMultiplier = 1.8f;
				this.PlayerFlagshipHealthMultiplier = 0.5f;
				this.PlayerDirectDamageMultiplier = 0.75f;
				this.SquadronsPerSpyDrone = 12;
                this.PlayerFlagshipHealthinessMultiplierForAutoresolve = 4f;
                this.FleetTechCeiling = 30;
                this.NumberOfSpyDronesPerRaceForDeliverSpacefaring = 6;
                this.NumberOfSpyDronesForSmuggleResistance = 7;
                this.ExtraFleetBasedSpyDronesForSmuggleResistanceMultiplier = 1f;
                this.MinGameSolarYearForAssassinOrAFAAttacks = 3;
                break;
			default:
                // Reached for an enum value that has no case here. The instance keeps its
                // initializer values and SortOrder 0. Initialize still stores it in Lookup and
                // adds it to SortedAdvancedStart, because IsEnabled stays true.
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Missing definitions for CombatDifficulty " + this.Difficulty, Verbosity.Displayed );
				return;
        }
        // SortOrder is assigned in a separate switch after the tuning, so only cases that
        // completed the first switch reach it. The values run from 1 to 6 in the same order as the
        // cases.
        switch ( this.Difficulty ) {
            case CombatDifficultyType.YouAreSoOP:
                this.SortOrder = MIN_SORT_ORDER_FOR_QUICK_START;
                break;
            case CombatDifficultyType.Easy:
                this.SortOrder = MIN_SORT_ORDER_FOR_QUICK_START + 1;
                break;
            case CombatDifficultyType.LowerNormal:
                this.SortOrder = MIN_SORT_ORDER_FOR_QUICK_START + 2;
                break;
            case CombatDifficultyType.UpperNormal:
                this.SortOrder = MIN_SORT_ORDER_FOR_QUICK_START + 3;
                break;
            case CombatDifficultyType.Hard:
                this.SortOrder = MIN_SORT_ORDER_FOR_QUICK_START + 4;
                break;
            case CombatDifficultyType.Misery:
                this.SortOrder = MIN_SORT_ORDER_FOR_QUICK_START + 5;
                break;
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Missing sort order for CombatDifficulty " + this.Difficulty, Verbosity.Displayed );
                break;
        }

        // Runs once per instance after the per-case values, so the scaling applies to every
        // completed difficulty; for example, LowerNormal's 4 becomes 12.
        this.NumberOfSpyDronesPerRaceForDeliverSpacefaring *= 3;
        
        // The keys append the enum name. Hard, for example, reads
        // CombatDifficulty_JustTheName_Hard for the short name and CombatDifficulty_Hard for the
        // description.
        this.JustTheName = Language.Current.GetValue( "CombatDifficulty_JustTheName_" + this.Difficulty );
        this.Description = Language.Current.GetValue( "CombatDifficulty_" + this.Difficulty );
	}

    /// <summary>
    /// Guards Initialize so that repeat calls do not append duplicates to the two sorted lists.
    /// </summary>
    private static bool HasInitialized = false;
    /// <summary>
    /// Must run before GetData or either sorted list is used; until then Lookup holds nulls and
    /// both lists are empty. It also needs Language.Current to be ready, since each constructor
    /// fetches localized text.
    /// </summary>
    public static void Initialize() {
        if ( HasInitialized ) return;
        HasInitialized = true;
        
        // Visits every enum value from YouAreSoOP up to, but not including, the Length sentinel,
        // storing each instance at its int value.
        for ( CombatDifficultyType d = CombatDifficultyType.YouAreSoOP; d < CombatDifficultyType.Length; d++ ) {
            CombatDifficultyTypeData data = new CombatDifficultyTypeData( d );
            Lookup[(int) d] = data;
            if ( data != null && data.IsEnabled ) {
                SortedAdvancedStart.Add( data );
                if ( data.SortOrder >= MIN_SORT_ORDER_FOR_QUICK_START && data.SortOrder < MAX_SORT_ORDER_FOR_QUICK_START ) {
                    SortedQuickStart.Add( data );
                }
            }
        }

        // Ties on SortOrder fall back to enum order. List.Sort is unstable, so this tie-break
        // keeps the order fixed, for example among entries left at SortOrder 0.
        SortedAdvancedStart.Sort( ( r1, r2 ) => {
            int comparison = r1.SortOrder.CompareTo( r2.SortOrder );
            if ( comparison == 0 )
                comparison = r1.Difficulty.CompareTo( r2.Difficulty );
            return comparison;
        } );
        // Uses the same ordering as the advanced list, so quick start shows its subset in the same
        // relative order.
        SortedQuickStart.Sort( ( r1, r2 ) => {
            int comparison = r1.SortOrder.CompareTo( r2.SortOrder );
            if ( comparison == 0 )
                comparison = r1.Difficulty.CompareTo( r2.Difficulty );
            return comparison;
        } );


    }

    /// <summary>
    /// Sized by the Length sentinel so every real difficulty has a slot. GetData indexes it by the
    /// enum's int value, so it returns null for every difficulty until Initialize has run.
    /// </summary>
    public static CombatDifficultyTypeData[] Lookup = new CombatDifficultyTypeData[(int)CombatDifficultyType.Length]; 
    public static System.Collections.Generic.List<CombatDifficultyTypeData> SortedQuickStart = new System.Collections.Generic.List<CombatDifficultyTypeData>();
    public static System.Collections.Generic.List<CombatDifficultyTypeData> SortedAdvancedStart = new System.Collections.Generic.List<CombatDifficultyTypeData>();
}
