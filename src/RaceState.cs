/*
 * Holds one race's campaign state: diplomacy, attitudes and influence toward other races,
 * research, politics, name generation, graph history, modifiers and ship designs. Create rolls the
 * random traits once from the race's type data. DeserializeFrom rebuilds the fields from a buffer
 * written by SerializeTo, so the two must read and write the same items in the same order, with
 * reads gated by save version. Both end by calling RecalculateHullAndShieldMultipliers.
 * RecalculatePreCyclePerCycleStuff rebuilds the cached ground combat multiplier each cycle,
 * GetDesignOrNull builds ship designs on first request, and action timing uses an inverted counter
 * array read through two accessors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class RaceState
{
    /// <summary>
    /// Set only by the constructor, and it supplies the base values that Create rolls from and that
    /// the ground combat and conspiracy calculations start from.
    /// </summary>
    public readonly RaceTypeData TypeData;
    public bool IsSpacefaring = false;
    public int NumberOfGroundCombatKills = 0;
    public int NumberOfGroundCombatDeaths = 0;
    /// <summary>
    /// One float per InfluenceFactorType. It is saved with a length prefix so that older or larger
    /// saves can still be read.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_InfluenceFactorType<float> InfluenceFactors = new ZenmevelEnumIndexedArray_InfluenceFactorType<float>( InfluenceFactorType.Length );
    private RaceStatus _currentState = RaceStatus.Normal;
    /// <summary>
    /// Crowded is only a placeholder here, because Create always replaces it with a weighted roll
    /// from the type data.
    /// </summary>
    public RaceStatus EqulibriumConsequenceState = RaceStatus.Crowded;
    public AllianceType _currentAlliance = AllianceType.None;
    /// <summary>
    /// The outer index is the other race and the inner index is the attitude factor. The
    /// constructor creates every inner array, so reading any race's factors never finds a null
    /// entry.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_AttitudeFactorType<float>> AttitudeFactors = new ZenmevelEnumIndexedArray_RaceType<ZenmevelEnumIndexedArray_AttitudeFactorType<float>>( RaceType.Length ); 
    public NavyPriorityType CurrentNavalPriority = NavyPriorityType.PreAgitated;
    public float TechnicalProwess = 0;
    /// <summary>
    /// Kept in research order. Each tech's ground combat multiplier is folded into the cached
    /// multiplier every cycle, and the list is saved as integers in the same order.
    /// </summary>
    public readonly List<TechType> ResearchedTechs = new List<TechType>();
    public int ForcedIntoTruceForXMonths = 0;
    public int ForcedIntoUneasyTruceForXMonths = 0;
    public int SuppressRaidBehaviorForXMonths = 0;
    public float InfluenceLostWithRacesIDislike = 0;
    public float InfluenceLostWithRacesILike = 0;
    public int CurrentHomeworldID = 0;
    public int NumberOfTimesLostAPlanet = 0;
    /// <summary>
    /// Each entry holds one power block's yes or no stance on every PoliticalIssueType. The number
    /// of blocks can vary, so the list is saved with its own count.
    /// </summary>
    public readonly List<ZenmevelEnumIndexedArray_PoliticalIssueType<bool>> PolitcalPowerBlockPositions = new List<ZenmevelEnumIndexedArray_PoliticalIssueType<bool>>();
    public int CreditCostFromPriorMeddling = 0;
    public int CreditCostFromPriorTechThefts = 0;
    public int RemainingMonthsOfBurlustTurmoil = 0;
    public int CurrentFederationPoints = 0;
    public List<string> PreviouslyGeneratedNames = new List<string>();
    /// <summary>
    /// Saved as key and value pairs in index order. On load, a repeated key keeps the last value
    /// read.
    /// </summary>
    public ZenmevelSparseLookup<string, int> CurrentSuffixIntegerByName = ZenmevelSparseLookup<string, int>.Create();
    /// <summary>
    /// New races start at 3000, and a loaded race takes its saved value instead.
    /// </summary>
    public int CurrentSuffixItntegerForAllNames = 3000;
    /// <summary>
    /// The constructor creates one list per display type, and each list is saved with its own count
    /// of points.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_PopulationGraphWindowDisplayType<List<HistoricalDataPoint>> HistoricalPopulationGraphData = new ZenmevelEnumIndexedArray_PopulationGraphWindowDisplayType<List<HistoricalDataPoint>>( PopulationGraphWindowDisplayType.Length );
    public readonly ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<List<HistoricalDataPoint>> HistoricalShipsDataByScale = new ZenmevelEnumIndexedArray_FleetGraphWindowDisplayType<List<HistoricalDataPoint>>( FleetGraphWindowDisplayType.Length );
    public float RageMomentum = 0;
    public readonly List<MetagameModifier> Modifiers = new List<MetagameModifier>();
    public bool HasPlayerOpenedPoliticsScreenForThisRace = false;
    public readonly List<RaceAction> CurrentPeaceableActions = new List<RaceAction>();
    public readonly List<RaceAction> CurrentMilitaryActions = new List<RaceAction>();
    /// <summary>
    /// Paired by category with ProgressTowardsCurrentTechnology: the tech in a slot and the
    /// progress stored under the same category belong together.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_TechResearchCategory<TechType> TechnologyCurrentlyBeingResearched = new ZenmevelEnumIndexedArray_TechResearchCategory<TechType>( TechResearchCategory.Length );
    public readonly ZenmevelEnumIndexedArray_TechResearchCategory<float> ProgressTowardsCurrentTechnology = new ZenmevelEnumIndexedArray_TechResearchCategory<float>( TechResearchCategory.Length );
    public readonly ZenmevelEnumIndexedArray_RaceType<float> MonthTruceStartedTowardsRace = new ZenmevelEnumIndexedArray_RaceType<float>( RaceType.Length );
    /// <summary>
    /// Stored as floats. Saves older than _135 held whole numbers here, which are converted when
    /// read.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_MetaMapNodeType<float> PartialOutpostDispatchProgress = new ZenmevelEnumIndexedArray_MetaMapNodeType<float>( MetaMapNodeType.Length );
    public readonly ZenmevelEnumIndexedArray_RaceType<float> MonthForcedWarStartedTowardsRace = new ZenmevelEnumIndexedArray_RaceType<float>( RaceType.Length ); 
    public float ReducedChanceOfFallingForFalseEvidenceOfConspiracies = 0;
    public RaceType RaceThatTookOurLastPlanet = RaceType.None;
    public int MaxArmadas = 0;
    public int MonthsSinceContractLastDoneForUs = 0;

    /// <summary>
    /// The base of the inverted action counters. A stored value v reads as 1000 minus v months, so
    /// a just-used action reads as 0 and a stored 995 reads as 5.
    /// </summary>
    private const int MONTHS_SINCE_ACTION_INVERSE = 1000;
    public readonly int[] MonthsSinceActionLastUsedInvertedInternal = new int[ (int)RaceActionType.Length ]; //to make it so that the game's start is acting like they have already waited it all out
    public readonly ZenmevelEnumIndexedArray_RaceType<float> MonthMostRecentlyAtWarWithRace = new ZenmevelEnumIndexedArray_RaceType<float>( RaceType.Length );
    public readonly ZenmevelEnumIndexedArray_RaceType<bool> HasEverTakenPlanetFrom = new ZenmevelEnumIndexedArray_RaceType<bool>( RaceType.Length ); //Note: this is ONLY updated on MYSELF; for other races I had to make an expensive check

    /// <summary>
    /// Rolled once in Create. Saves older than _133 did not store it, so loading one rolls a fresh
    /// seed.
    /// </summary>
    public int RandomSeedForShipSpawns = 0;
    
    public float ProgressTowardsNextSpyProbe = 0;

    public float MonthBecameSpacefaring;
    public bool WantsFleetPriorityRecalculation;

    // Nodes this race counts as its combos, and the crop timer range that the end of a combat at
    // one of them resets.
    public readonly List<MetaMapNode> CurrentCombos = new List<MetaMapNode>();
    public float CropTimerMonthsMin = 0;
    public float CropTimerMonthsMax = 0;
    // Raised once for every Evuck council member the player assassinates.
    public int NumberOfXEvuckCouncilMembersAssassinated = 0;
    // What this race makes of the player's murders: the sum of the influence shifts, scaled by
    // how much this race comments on them, and the race whose leader was murdered last.
    public float ImpressedByMurderer_EvilQuad = 0;
    public float ScaryMurdererWhoCommentsMoreAndOthersLess = 1f;
    public RaceType MostFearedMurderer_EvilQuad = RaceType.None;

    //This is called every cycle, including at start/end of game; calculates everything and caches it
    public void RecalculatePreCyclePerCycleStuff()
    {
        // Starts again from the type's base on every call, so multipliers from earlier cycles
        // never compound. Worked example: base 1.0, one tech at 1.2, two copies of a 1.1 building,
        // RageMomentum 0.5, turmoil active and two 10% penalties gives 1.2 × 1.21 × 1.5 × 2 × 0.81
        // ≈ 3.53.
        PrecalculatedGroundCombatMultiplier = TypeData.BaseGroundCombatMulitplier;
        {

            for ( int index = 0; index < ResearchedTechs.Count; index++ )
            {
                TechType tech = ResearchedTechs[index];
                // A multiplier of exactly 1 would leave the product unchanged, so it is skipped.
                if ( tech.GetData().GroundCombatMultiplier == 1f )
                    continue;

                PrecalculatedGroundCombatMultiplier *= tech.GetData().GroundCombatMultiplier;
            }

            // Multiplies once for each copy of every system-wide boost building on the node it is
            // given. Two copies of a 1.1 boost give 1.21 from that node.
            MetaMapNode.ProcessorDelegate groundCombatBoostProcessor = ( MetaMapNode P ) =>
                {
                    for ( int buildingsIndex = 0; buildingsIndex <NodeBuildingTypeData.SystemWideGroundCombatBoosts.Count; buildingsIndex++ )
                    {
                        int count = P.Buildings[NodeBuildingTypeData.SystemWideGroundCombatBoosts[buildingsIndex].Type];
                        if ( count <= 0 )
                            continue;
                        float mult = NodeBuildingTypeData.SystemWideGroundCombatBoosts[buildingsIndex].SystemWideGroundCombatMultiplier;
                        for ( int i = 0; i < count; i++ )
                            PrecalculatedGroundCombatMultiplier *= mult;
                    }

                };
            // Runs the building boost delegate over each planet node that DoForPlanets visits, and
            // the product builds up across all of them.
            DoForPlanets(groundCombatBoostProcessor);
        }
        
        
        // Momentum adds to 1, so 0.25 gives ×1.25 and -0.5 gives ×0.5.
        if ( this.RageMomentum != 0 )
            PrecalculatedGroundCombatMultiplier *= 1f + this.RageMomentum;
        // Any remaining turmoil month doubles the multiplier. The number of months left does not
        // change the size of the boost.
        if ( this.RemainingMonthsOfBurlustTurmoil > 0 )
            PrecalculatedGroundCombatMultiplier *= 2f;
        // Each active penalty modifier multiplies by 0.9 again, so three of them give 0.9 cubed,
        // which is 0.729.
        int modifierCount = GetCountOfActiveModifiersOfType( MetagameModifierType.GroundSoldierEffectiveness_Penalty_10 );
        for ( int i = 0; i < modifierCount; i++ )
            PrecalculatedGroundCombatMultiplier *= 0.9f;
        

        // The test also catches exactly zero, so a zero product is also raised to the 0.1 floor.
        if ( PrecalculatedGroundCombatMultiplier <= 0 )
            PrecalculatedGroundCombatMultiplier = 0.1f; //niche: if something brought us down to less than 0 here, force it back to 0.1 as a minimum
    }

    /// <summary>
    /// The attack, hull and shield arrays have one entry per ShipScale and are indexed by casting
    /// the scale to int. None of these cached values are written by SerializeTo.
    /// </summary>
    public float PrecalculatedAutoresolveAttackPowerMultiplier_Base = 0f;
    public readonly float[] PrecalculatedAttackPowerMultiplier = new float[ (int)ShipScale.Length ];
    public readonly float[] PrecalculatedHullMultiplier = new float[ (int)ShipScale.Length ];
    public readonly float[] PrecalculatedShieldMultiplier = new float[ (int)ShipScale.Length ];
    /// <summary>
    /// Rebuilt from scratch each cycle by RecalculatePreCyclePerCycleStuff, so any value assigned
    /// elsewhere lasts only until the next call.
    /// </summary>
    public float PrecalculatedGroundCombatMultiplier = 0f;
    public DateTime TimeOfLastWarNotification = DateTime.Now.AddHours( -10 ); //so the first one is always fine

    public double WorkingScoreForSortOnlyD = 0; //do not use this for anything other than sorting
    public int WorkingScoreForSortOnlyI = 0; //do not use this for anything other than sorting
    /// <summary>
    /// Rolled evenly in Create across the priority values below Length. Saves older than _35 get a
    /// fresh roll on load.
    /// </summary>
    public TechnologyPriorityType BaseTechnologyPreference = TechnologyPriorityType.None;

    /// <summary>
    /// Filled one ship type at a time by GetDesignOrNull. This array is not serialized, so after a
    /// load every design is built again on request.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_ShipType<ShipDesign> Designs_DoNotDirectlyReference = new ZenmevelEnumIndexedArray_ShipType<ShipDesign>( ShipType.Length );
    public string DebugText = "";

    /// <summary>
    /// Private, so instances come only from Create or DeserializeFrom. It sets up every per-type
    /// list and inner array so that later indexing finds no null entries.
    /// </summary>
    private RaceState( RaceTypeData RaceTypeData )
    {
        TypeData = RaceTypeData;
        // The loop starts at EffectivePower and runs up to Length, matching the range that
        // SerializeTo writes.
        for ( FleetGraphWindowDisplayType type = FleetGraphWindowDisplayType.EffectivePower; type < FleetGraphWindowDisplayType.Length; type++ )
        {
            HistoricalShipsDataByScale[type] = new List<HistoricalDataPoint>();
        }
        for ( PopulationGraphWindowDisplayType type = PopulationGraphWindowDisplayType.Population; type < PopulationGraphWindowDisplayType.Length; type++ )
        {
            HistoricalPopulationGraphData[type] = new List<HistoricalDataPoint>();
        }
        // Starts at RaceType.None, so the None slot also gets an attitude array, just as
        // SerializeTo writes a block for it.
        for ( RaceType type = RaceType.None; type < RaceType.Length; type++ )
        {
            AttitudeFactors[type] = new ZenmevelEnumIndexedArray_AttitudeFactorType<float>( AttitudeFactorType.Length );
        }
    }

    /// <summary>
    /// Builds a new race and makes all of its one-time random rolls from
    /// Configuration.PermanentRandom, so the number and order of these calls decide the values each
    /// race receives.
    /// </summary>
    public static RaceState Create( RaceTypeData RaceTypeData )
    {
        RaceState toReturn = new RaceState( RaceTypeData );
        // The roll is compared with cumulative thresholds. With ChanceToStayAtEquilibrium 50 and
        // ChanceToInternalWar 30, a roll of 42 gives Crowded, 65 gives InternalWar and 90 gives
        // Warlike.
        int random = Configuration.PermanentRandom.Next( 0, 100 );
        if ( random < RaceTypeData.ChanceToStayAtEquilibrium )
            toReturn.EqulibriumConsequenceState = RaceStatus.Crowded;
        else if ( random < RaceTypeData.ChanceToStayAtEquilibrium + RaceTypeData.ChanceToInternalWar )
            toReturn.EqulibriumConsequenceState = RaceStatus.InternalWar;
        else
            toReturn.EqulibriumConsequenceState = RaceStatus.Warlike;


        toReturn.RandomSeedForShipSpawns = Configuration.PermanentRandom.Next();
        // The cast picks one TechnologyPriorityType by its integer position below Length.
        toReturn.BaseTechnologyPreference = (TechnologyPriorityType)Configuration.PermanentRandom.Next( 0, (int)TechnologyPriorityType.Length );
        toReturn.TechnicalProwess = Configuration.PermanentRandom.NextFloat(RaceTypeData.MinTechnicalProwess, RaceTypeData.MaxTechnicalProwess);
        toReturn.MaxArmadas = Configuration.PermanentRandom.Next(RaceTypeData.MinimumMaxArmadas, RaceTypeData.MaximumMaxArmadas);
        // Run last so the cached ship multipliers reflect the rolled values before the race is
        // first used.
        toReturn.RecalculateHullAndShieldMultipliers();
        return toReturn;
    }

    /// <summary>
    /// Writes every saved field in a fixed order that DeserializeFrom reads back. Enum-indexed
    /// blocks are prefixed with their current enum length so that a reader with a different enum
    /// size can stay aligned. IsForSendingOverNetwork is only passed on to the nested serializers.
    /// </summary>
    public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
    {
        // The type goes first because DeserializeFrom reads it before anything else to look up the
        // RaceTypeData that the constructor needs.
        Buffer.AddItem( (int)this.TypeData.Type );
        Buffer.AddItem( this.IsSpacefaring );

        Buffer.AddItem( (int)this._currentState );
        Buffer.AddItem( (int)EqulibriumConsequenceState );
        Buffer.AddItem( this.NumberOfGroundCombatKills );
        Buffer.AddItem( this.NumberOfGroundCombatDeaths );
        Buffer.AddItem( (int)this.CurrentAlliance );
        Buffer.AddItem( (int)this.CurrentNavalPriority );
        Buffer.AddItem( this.TechnicalProwess );
        Buffer.AddItem( this.ForcedIntoTruceForXMonths );
        Buffer.AddItem( this.ForcedIntoUneasyTruceForXMonths );
        Buffer.AddItem( this.CurrentSuffixItntegerForAllNames );
        Buffer.AddItem( this.SuppressRaidBehaviorForXMonths );
        Buffer.AddItem( this.InfluenceLostWithRacesIDislike );
        Buffer.AddItem( this.InfluenceLostWithRacesILike );
        Buffer.AddItem( this.CurrentHomeworldID );
        Buffer.AddItem( this.NumberOfTimesLostAPlanet );
        Buffer.AddItem( this.CreditCostFromPriorMeddling );
        Buffer.AddItem( this.CreditCostFromPriorTechThefts );
        Buffer.AddItem( this.RemainingMonthsOfBurlustTurmoil );
        Buffer.AddItem( this.RageMomentum );
        Buffer.AddItem( this.HasPlayerOpenedPoliticsScreenForThisRace );
        Buffer.AddItem( (int)this.RaceThatTookOurLastPlanet );
        Buffer.AddItem( MaxArmadas );
        Buffer.AddItem( MonthsSinceContractLastDoneForUs );
        Buffer.AddItem(ProgressTowardsNextSpyProbe);
        Buffer.AddItem( (int) BaseTechnologyPreference );
        Buffer.AddItem( MonthBecameSpacefaring );
        Buffer.AddItem( this.CurrentFederationPoints );
        Buffer.AddItem( WantsFleetPriorityRecalculation );
        // HasPlayerDiplomat is written between the fleet recalculation flag and the conspiracy
        // reduction, and the reader keeps that same order.
        Buffer.AddItem( HasPlayerDiplomat );
        Buffer.AddItem( ReducedChanceOfFallingForFalseEvidenceOfConspiracies );
        Buffer.AddItem( RandomSeedForShipSpawns );

        // An exists flag of true is written for every race, while the reader still checks the flag
        // and skips absent entries.
        Buffer.AddItem( (int)RaceType.Length ); //Attitude factors
        for ( RaceType otherRaceType = RaceType.None; otherRaceType < RaceType.Length; otherRaceType++ )
        {
            Buffer.AddItem( true ); //exists check
            Buffer.AddItem( (int)AttitudeFactorType.Length );
            for ( AttitudeFactorType attitudeFactor = AttitudeFactorType.None; attitudeFactor < AttitudeFactorType.Length; attitudeFactor++ )
            {
                Buffer.AddItem( AttitudeFactors[otherRaceType][attitudeFactor] );
            }
        }

        Buffer.AddItem( (int)InfluenceFactorType.Length ); //Influence factors
        for ( InfluenceFactorType count = InfluenceFactorType.None; count < InfluenceFactorType.Length; count++ )
        {
            Buffer.AddItem( InfluenceFactors[count] );
        }

        // Written as the count followed by each tech as an int, in list order.
        Buffer.AddItem( this.ResearchedTechs.Count ); //researched techs
        for ( int i = 0; i < ResearchedTechs.Count; i++ )
        {
            Buffer.AddItem( (int)ResearchedTechs[i] );
        }

        // Raw inverted values are stored, not months, so the reader restores them without
        // converting.
        Buffer.AddItem( this.MonthsSinceActionLastUsedInvertedInternal.Length ); //last used actions array
        for ( int i = 0; i < MonthsSinceActionLastUsedInvertedInternal.Length; i++ )
        {
            Buffer.AddItem( MonthsSinceActionLastUsedInvertedInternal[i] );
        }

        // Each block carries its own issue count, so blocks saved with a different number of
        // issues can still be read.
        Buffer.AddItem( PolitcalPowerBlockPositions.Count ); //political power
        for ( int count = 0; count < PolitcalPowerBlockPositions.Count; count++ )
        {
            Buffer.AddItem( (int)PoliticalIssueType.Length );
            for ( PoliticalIssueType type = PoliticalIssueType.None; type < PoliticalIssueType.Length; type++ )
            {
                Buffer.AddItem( PolitcalPowerBlockPositions[count][type] );
            }
        }

        Buffer.AddItem( PreviouslyGeneratedNames.Count );
        for ( int i = 0; i < PreviouslyGeneratedNames.Count; i++ )
        {
            Buffer.AddItem( PreviouslyGeneratedNames[i] );
        }

        // Pairs are written by index as key then value, and the reader assigns them back in the
        // same order.
        Buffer.AddItem( CurrentSuffixIntegerByName.GetPairCount() );
        for ( int i = 0; i < CurrentSuffixIntegerByName.GetPairCount(); i++ )
        {
            Buffer.AddItem( CurrentSuffixIntegerByName.GetPairByIndex( i ).Key );
            Buffer.AddItem( CurrentSuffixIntegerByName.GetPairByIndex( i ).Value );
        }

        // One count and then that many points for each display type. The fleet block below follows
        // the same layout.
        Buffer.AddItem( (int) PopulationGraphWindowDisplayType.Length );
        for ( PopulationGraphWindowDisplayType type = PopulationGraphWindowDisplayType.Population; type < PopulationGraphWindowDisplayType.Length; type++ )
        {
            List<HistoricalDataPoint> points = HistoricalPopulationGraphData[type];
            Buffer.AddItem( points.Count );
            for ( int i = 0; i < points.Count; i++ )
            {
                points[i].SerializeTo( Buffer, IsForSendingOverNetwork );
            }
        }

        Buffer.AddItem( (int)FleetGraphWindowDisplayType.Length ); //historical ship data
        for ( FleetGraphWindowDisplayType type = FleetGraphWindowDisplayType.EffectivePower; type < FleetGraphWindowDisplayType.Length; type++ )
        {
            List<HistoricalDataPoint> points = HistoricalShipsDataByScale[type];
            Buffer.AddItem( points.Count );
            for ( int i = 0; i < points.Count; i++ )
            {
                points[i].SerializeTo( Buffer, IsForSendingOverNetwork );
            }
        }
        // Each modifier serializes itself, so its internal layout is defined by MetagameModifier.
        Buffer.AddItem( Modifiers.Count ); //metagame modifiers
        for ( int i = 0; i < Modifiers.Count; i++ )
            Modifiers[i].SerializeTo( Buffer, IsForSendingOverNetwork );
        // The next five blocks are plain per-enum arrays, each with a length prefix. The reader
        // only accepts them from the save versions that introduced each one.
        Buffer.AddItem( (int)RaceType.Length ); //months since war became truce
        for ( RaceType otherRaceType = RaceType.None; otherRaceType < RaceType.Length; otherRaceType++ )
            Buffer.AddItem( this.MonthTruceStartedTowardsRace[otherRaceType] );
        Buffer.AddItem( (int)MetaMapNodeType.Length ); //partial outpost progress recorded
        for ( MetaMapNodeType nodeTypeType = MetaMapNodeType.None; nodeTypeType < MetaMapNodeType.Length; nodeTypeType++ )
            Buffer.AddItem( PartialOutpostDispatchProgress[nodeTypeType] );
        Buffer.AddItem( (int)RaceType.Length ); //months since ai/player was uneasy truce forced to be enemies
        for ( RaceType otherRaceType = RaceType.None; otherRaceType < RaceType.Length; otherRaceType++ )
            Buffer.AddItem( this.MonthForcedWarStartedTowardsRace[otherRaceType] );
        Buffer.AddItem( (int)RaceType.Length ); //months since ai/player was at war
        for ( RaceType otherRaceType = RaceType.None; otherRaceType < RaceType.Length; otherRaceType++ )
            Buffer.AddItem( this.MonthMostRecentlyAtWarWithRace[otherRaceType] );
        Buffer.AddItem( (int)RaceType.Length ); //has taken a planet before
        for ( RaceType otherRaceType = RaceType.None; otherRaceType < RaceType.Length; otherRaceType++ )
            Buffer.AddItem( this.HasEverTakenPlanetFrom[otherRaceType] );
        // Techs and their progress are written as two separate arrays, both indexed by
        // TechResearchCategory.
        Buffer.AddItem( (int)TechResearchCategory.Length ); //techs being researched
        for ( TechResearchCategory category = TechResearchCategory.None; category < TechResearchCategory.Length; category++ )
            Buffer.AddItem( (int)TechnologyCurrentlyBeingResearched[category] );
        Buffer.AddItem( (int)TechResearchCategory.Length ); //current tech research progress
        for ( TechResearchCategory category = TechResearchCategory.None; category < TechResearchCategory.Length; category++ )
            Buffer.AddItem( ProgressTowardsCurrentTechnology[category] );
    }
    /// <summary>
    /// Reads back what SerializeTo wrote, following its order exactly. Fields that a save version
    /// lacks keep the constructor's defaults or get a fresh roll. Blocks from obsolete versions are
    /// read and then dropped so that the buffer position stays aligned for the fields after them.
    /// </summary>
    public static RaceState DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork,
                                             WorldSerializationVersion DeserializingWorldVersion )
    {
        // The first int selects the type data through RaceTypeData.Lookup, and the constructor
        // then allocates all the lists and arrays.
        RaceState toReturn = new RaceState(RaceTypeData.Lookup[InputBuffer.ReadInt32()]);

        toReturn.IsSpacefaring = InputBuffer.ReadBool();
            
        toReturn._currentState = (RaceStatus)InputBuffer.ReadInt32();
        toReturn.EqulibriumConsequenceState = (RaceStatus)InputBuffer.ReadInt32();
        toReturn.NumberOfGroundCombatKills = InputBuffer.ReadInt32();
        toReturn.NumberOfGroundCombatDeaths = InputBuffer.ReadInt32();
        // Only saves older than _133 hold this extra int. It is read and ignored so that the
        // following fields line up.
        if ( DeserializingWorldVersion < WorldSerializationVersion._133_ShipDesignRejiggering )
            InputBuffer.ReadInt32(); // Obsolete: in < 103 there was a count of force soldier kills
        toReturn.CurrentAlliance = (AllianceType)InputBuffer.ReadInt32();
        toReturn.CurrentNavalPriority = (NavyPriorityType)InputBuffer.ReadInt32();
        toReturn.TechnicalProwess = InputBuffer.ReadFloat();
        toReturn.ForcedIntoTruceForXMonths = InputBuffer.ReadInt32();
        toReturn.ForcedIntoUneasyTruceForXMonths = InputBuffer.ReadInt32();
        toReturn.CurrentSuffixItntegerForAllNames = InputBuffer.ReadInt32();
        toReturn.SuppressRaidBehaviorForXMonths = InputBuffer.ReadInt32();
        toReturn.InfluenceLostWithRacesIDislike = InputBuffer.ReadFloat();
        toReturn.InfluenceLostWithRacesILike = InputBuffer.ReadFloat();
        toReturn.CurrentHomeworldID = InputBuffer.ReadInt32();
        toReturn.NumberOfTimesLostAPlanet = InputBuffer.ReadInt32();
        toReturn.CreditCostFromPriorMeddling = InputBuffer.ReadInt32();
        // Both ints are gated by the same version, so older saves leave tech theft cost and
        // turmoil months at 0.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._110_CreditCostFromPriorTechThefts )
        {
            toReturn.CreditCostFromPriorTechThefts = InputBuffer.ReadInt32();
            toReturn.RemainingMonthsOfBurlustTurmoil = InputBuffer.ReadInt32();
        }
        toReturn.RageMomentum = InputBuffer.ReadFloat();
        toReturn.HasPlayerOpenedPoliticsScreenForThisRace = InputBuffer.ReadBool();
        toReturn.RaceThatTookOurLastPlanet = (RaceType)InputBuffer.ReadInt32();
        toReturn.MaxArmadas = InputBuffer.ReadInt32();
        toReturn.MonthsSinceContractLastDoneForUs = InputBuffer.ReadInt32();
        toReturn.ProgressTowardsNextSpyProbe = InputBuffer.ReadFloat();
        if (DeserializingWorldVersion >= WorldSerializationVersion._35)
            toReturn.BaseTechnologyPreference = (TechnologyPriorityType) InputBuffer.ReadInt32();
        else
            toReturn.BaseTechnologyPreference = (TechnologyPriorityType) Configuration.PermanentRandom.Next( 0, (int)TechnologyPriorityType.Length );

        // Saves from _37 up to just before _136 held a single tech being researched and its
        // progress. That pair is moved into the slot for the tech's own research category, and it
        // is dropped when the tech or its category is None.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._37 && DeserializingWorldVersion < WorldSerializationVersion._136_TechResearchCategory )
        {
            //Obsolete, no longer used: FutureResearchedTech > V106
            TechType futureTech = (TechType)InputBuffer.ReadInt32();
            float amountOfFutureResearchComplete = InputBuffer.ReadFloat();
            if ( futureTech != TechType.None )
            {
                TechResearchCategory category = futureTech.GetData().ResearchCategory;
                if ( category != TechResearchCategory.None )
                {
                    toReturn.TechnologyCurrentlyBeingResearched[category] = futureTech;
                    toReturn.ProgressTowardsCurrentTechnology[category] = amountOfFutureResearchComplete;
                }
            }
        }

        if ( DeserializingWorldVersion >= WorldSerializationVersion._63_RaceMonthBecameSpacefaring )
        {
            toReturn.MonthBecameSpacefaring = InputBuffer.ReadFloat();
        }

        if ( DeserializingWorldVersion >= WorldSerializationVersion._83_QuestSerialization )
        {
            toReturn.CurrentFederationPoints = InputBuffer.ReadInt32();
        }

        if ( DeserializingWorldVersion >= WorldSerializationVersion._115_WantsFleetPriorityRecalculation )
        {
            toReturn.WantsFleetPriorityRecalculation = InputBuffer.ReadBool();
        }

        if (DeserializingWorldVersion >= WorldSerializationVersion._120_HasPlayerDiplomat)
        {
            toReturn.HasPlayerDiplomat = InputBuffer.ReadBool();
        }

        if (DeserializingWorldVersion >= WorldSerializationVersion._117_ReducedChanceOfFallingForFalseEvidenceOfConspiracies)
        {
            toReturn.ReducedChanceOfFallingForFalseEvidenceOfConspiracies = InputBuffer.ReadFloat();
        }

        // Saves older than _133 did not store the seed, so a new one is rolled. This also uses up
        // one draw from PermanentRandom.
        if (DeserializingWorldVersion >= WorldSerializationVersion._133_ShipDesignRejiggering)
            toReturn.RandomSeedForShipSpawns = InputBuffer.ReadInt32();
        else
            toReturn.RandomSeedForShipSpawns = Configuration.PermanentRandom.Next();

        //Obsolete, 103 and before had race-specific design container here

        int count;
        int index;

        // Saves older than _133 held a design block for each race. Each design present is parsed
        // through ShipDesign.DeserializeFromOld only to move past its bytes, and the result is not
        // kept.
        if ( DeserializingWorldVersion < WorldSerializationVersion._133_ShipDesignRejiggering )
        {
            count = InputBuffer.ReadInt32();
            for ( int otherRaceTypeIndex = 0; otherRaceTypeIndex < count; otherRaceTypeIndex++ )
            {
                bool isPresent = InputBuffer.ReadBool();
                if ( isPresent )
                {
                    ShipDesign.DeserializeFromOld( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
                }
            }
        }

        // The saved count can differ from the current RaceType.Length. An entry flagged absent is
        // skipped, and its inner array stays the one the constructor created.
        count = InputBuffer.ReadInt32();
        for ( int otherRaceTypeIndex = 0; otherRaceTypeIndex < count; otherRaceTypeIndex++ )
        {
            bool isPresent = InputBuffer.ReadBool();
            if ( !isPresent )
                continue;
            // Values for race indexes beyond the current enum are still read, so the buffer stays
            // aligned, but they are thrown away. The same applies to factor indexes beyond
            // AttitudeFactorType.Length.
            bool isKnownRace = otherRaceTypeIndex < (int)RaceType.Length;
            if ( isKnownRace )
                toReturn.AttitudeFactors[(RaceType)otherRaceTypeIndex] =
                    new ZenmevelEnumIndexedArray_AttitudeFactorType<float>( AttitudeFactorType.Length );
            int attitudeFactorCount = InputBuffer.ReadInt32();
            // From _107 the values are floats. Older saves held ints, which are read and widened
            // to float.
            if ( DeserializingWorldVersion >= WorldSerializationVersion._107_FloatAttitudeAndInfluence )
            {
                for ( index = 0; index < attitudeFactorCount; index++ )
                {
                    float value = InputBuffer.ReadFloat();
                    if ( isKnownRace && index < (int)AttitudeFactorType.Length )
                        toReturn.AttitudeFactors[(RaceType)otherRaceTypeIndex][(AttitudeFactorType)index] = value;
                }
            }
            else
            {
                for ( index = 0; index < attitudeFactorCount; index++ )
                {
                    float value = InputBuffer.ReadInt32();
                    if ( isKnownRace && index < (int)AttitudeFactorType.Length )
                        toReturn.AttitudeFactors[(RaceType)otherRaceTypeIndex][(AttitudeFactorType)index] = value;
                }
            }
        }

        // Uses the same float or int split at _107 as the attitude block, and indexes beyond the
        // current enum are dropped.
        count = InputBuffer.ReadInt32();
        if ( DeserializingWorldVersion >= WorldSerializationVersion._107_FloatAttitudeAndInfluence )
        {
            for ( index = 0; index < count; index++ )
            {
                float value = InputBuffer.ReadFloat();
                if ( index < (int)InfluenceFactorType.Length )
                    toReturn.InfluenceFactors[(InfluenceFactorType)index] = value;
            }
        }
        else
        {
            for ( index = 0; index < count; index++ )
            {
                float value = InputBuffer.ReadInt32();
                if ( index < (int)InfluenceFactorType.Length )
                    toReturn.InfluenceFactors[(InfluenceFactorType)index] = value;
            }
        }

        count = InputBuffer.ReadInt32();
        for ( index = 0; index < count; index++ )
        {
            toReturn.ResearchedTechs.Add( (TechType) InputBuffer.ReadInt32() );
        }

        // Saves older than _124 leave the array at zeros, which read as 1000 months since every
        // action.
        if ( DeserializingWorldVersion >= WorldSerializationVersion._124_MonthsSinceActionLastUsedByRace )
        {
            count = InputBuffer.ReadInt32();
            for ( index = 0; index < count; index++ )
            {
                int value = InputBuffer.ReadInt32();
                if ( index < toReturn.MonthsSinceActionLastUsedInvertedInternal.Length )
                    toReturn.MonthsSinceActionLastUsedInvertedInternal[index] = value;
            }
        }

        count = InputBuffer.ReadInt32();
        for ( index = 0; index < count; index++ )
        {
            // A fresh issue array is added for each block before it is filled, so issues the save
            // did not cover stay false.
            toReturn.PolitcalPowerBlockPositions.Add(
                new ZenmevelEnumIndexedArray_PoliticalIssueType<bool>( PoliticalIssueType.Length ) );
            int subCount = InputBuffer.ReadInt32();
            for ( int subIndex = 0; subIndex < subCount; subIndex++ )
            {
                bool value = InputBuffer.ReadBool();
                if ( subIndex < (int)PoliticalIssueType.Length )
                    toReturn.PolitcalPowerBlockPositions[index][(PoliticalIssueType)subIndex] = value;
            }
        }

        count = InputBuffer.ReadInt32();
        for ( index = 0; index < count; index++ )
        {
            toReturn.PreviouslyGeneratedNames.Add(
                InputBuffer.ReadString() );
        }

        count = InputBuffer.ReadInt32();
        for ( index = 0; index < count; index++ )
        {
            // C# evaluates the indexer argument before the right-hand side, so the key string is
            // read before its int value, which matches the write order.
            toReturn.CurrentSuffixIntegerByName[(InputBuffer.ReadString())] = InputBuffer.ReadInt32();
        }

        count = InputBuffer.ReadInt32();
        for ( index = 0; index < count; index++ )
        {
            PopulationGraphWindowDisplayType type = (PopulationGraphWindowDisplayType)index;
            // Types beyond the current enum read their points into a temporary list, so the buffer
            // stays aligned while the data is discarded.
            List<HistoricalDataPoint> points = index < (int)PopulationGraphWindowDisplayType.Length ? toReturn.HistoricalPopulationGraphData[type] : new List<HistoricalDataPoint>();
            int subCount = InputBuffer.ReadInt32();
            for ( int subIndex = 0; subIndex < subCount; subIndex++ )
            {
                points.Add( HistoricalDataPoint.DeserializeFrom( InputBuffer,
                                                                 IsLoadingFromNetwork,
                                                                 DeserializingWorldVersion ) );
            }
        }

        count = InputBuffer.ReadInt32();
        for ( index = 0; index < count; index++ )
        {
            FleetGraphWindowDisplayType type = (FleetGraphWindowDisplayType)index;
            List<HistoricalDataPoint> points = index < (int)FleetGraphWindowDisplayType.Length ? toReturn.HistoricalShipsDataByScale[type] : new List<HistoricalDataPoint>();
            int subCount = InputBuffer.ReadInt32();
            for ( int subIndex = 0; subIndex < subCount; subIndex++ )
            {
                points.Add( HistoricalDataPoint.DeserializeFrom( InputBuffer,
                                                                 IsLoadingFromNetwork,
                                                                 DeserializingWorldVersion ) );
            }
            // The version check runs after the points are read, so old BasePower entries are kept
            // in the list with their values set to zero.
            if ( type == FleetGraphWindowDisplayType.BasePower )
            {
                if ( DeserializingWorldVersion < WorldSerializationVersion._128_GoodbyFlotillasAndCombatPractice )
                {
                    for ( int subIndex = 0; subIndex < points.Count; subIndex++ )
                        points[subIndex].Value = 0; //force this for old base power entries, since they are all horrible
                }
            }
        }
        count = InputBuffer.ReadInt32(); //metagame modifiers
        for ( index = 0; index < count; index++ )
            toReturn.Modifiers.Add( MetagameModifier.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );

        // The remaining blocks each exist only from the version named in their guard. Older saves
        // leave these arrays at zero or false.
        if (DeserializingWorldVersion >= WorldSerializationVersion._64_RaceMonthTruceStarted)
        {
            count = InputBuffer.ReadInt32(); ;
            for (int i = 0; i < count; i++)
            {
                float value = InputBuffer.ReadFloat();
                if ( i < (int)RaceType.Length )
                    toReturn.MonthTruceStartedTowardsRace[(RaceType)i] = value;
            }
        }

        if (DeserializingWorldVersion >= WorldSerializationVersion._67_DispatchPartialProgressForBuildingsAndOutposts)
        {
            count = InputBuffer.ReadInt32(); ;
            for ( int i = 0; i < count; i++ )
            {
                float value;
                // Ints and floats take separate reads, so the wrong choice here would shift every
                // field that follows.
                if ( DeserializingWorldVersion < WorldSerializationVersion._135_ScienceAndConstructionGoonsMadeFloat )
                    value = InputBuffer.ReadInt32(); //This switched to float in 105
                else
                    value = InputBuffer.ReadFloat();
                if ( i < (int)MetaMapNodeType.Length )
                    toReturn.PartialOutpostDispatchProgress[(MetaMapNodeType)i] = value;
            }
        }

        if (DeserializingWorldVersion >= WorldSerializationVersion._102_MonthForcedWarStartedTowardsRace)
        {
            count = InputBuffer.ReadInt32(); ;
            for (int i = 0; i < count; i++)
            {
                float value = InputBuffer.ReadFloat();
                if ( i < (int)RaceType.Length )
                    toReturn.MonthForcedWarStartedTowardsRace[(RaceType)i] = value;
            }
        }

        if (DeserializingWorldVersion >= WorldSerializationVersion._129_MonthMostRecentlyAtWarWithRace )
        {
            count = InputBuffer.ReadInt32(); ;
            for (int i = 0; i < count; i++)
            {
                float value = InputBuffer.ReadFloat();
                if ( i < (int)RaceType.Length )
                    toReturn.MonthMostRecentlyAtWarWithRace[(RaceType)i] = value;
            }
        }
        if (DeserializingWorldVersion >= WorldSerializationVersion._131_HasEverTakenPlanetFrom )
        {
            count = InputBuffer.ReadInt32(); ;
            for (int i = 0; i < count; i++)
            {
                bool value = InputBuffer.ReadBool();
                if ( i < (int)RaceType.Length )
                    toReturn.HasEverTakenPlanetFrom[(RaceType)i] = value;
            }
        }

        // From _136 the per-category arrays replace the single-tech pair handled earlier. For _37
        // up to _136, that earlier pair is the only research data loaded.
        if (DeserializingWorldVersion >= WorldSerializationVersion._136_TechResearchCategory)
        {
            count = InputBuffer.ReadInt32(); ;
            for ( int i = 0; i < count; i++ )
            {
                TechType value = (TechType)InputBuffer.ReadInt32();
                if ( i < (int)TechResearchCategory.Length )
                    toReturn.TechnologyCurrentlyBeingResearched[(TechResearchCategory)i] = value;
            }
            count = InputBuffer.ReadInt32(); ;
            for ( int i = 0; i < count; i++ )
            {
                float value = InputBuffer.ReadFloat();
                if ( i < (int)TechResearchCategory.Length )
                    toReturn.ProgressTowardsCurrentTechnology[(TechResearchCategory)i] = value;
            }
        }

        // The ShipScale multiplier arrays are not saved, so they are rebuilt here from the loaded
        // fields.
        toReturn.RecalculateHullAndShieldMultipliers();
        return toReturn;
    }

    private List<Armada> workingArmadas = new List<Armada>();
    /// <summary>
    /// True when some planet's RCI bar of the given type is low enough for the quest. The threshold
    /// test itself is in RCIAtMostCheckScope.
    /// </summary>
    public bool GetHasPlanetWithRCILowEnoughForQuest( RCIBarType BarType, QuestType Quest )
    {
        return GetHasPlanetWithRCIXForQuestInternal( BarType, Quest, ifLowNotHigh: true );
    }
    public bool GetHasPlanetWithRCIHighEnoughForQuest( RCIBarType BarType, QuestType Quest )
    {
        return GetHasPlanetWithRCIXForQuestInternal( BarType, Quest, ifLowNotHigh: false );
    }
    /// <summary>
    /// Fills a small scope object with the bar type and quest, passes its check method to
    /// DoForPlanets, and returns the foundIt flag that the check sets.
    /// </summary>
    private bool GetHasPlanetWithRCIXForQuestInternal( RCIBarType BarType, QuestType Quest, bool ifLowNotHigh )
    {
        if ( ifLowNotHigh )
        {
            RCIAtMostCheckScope atMost = new RCIAtMostCheckScope();
            atMost.BarType = BarType;
            atMost.Quest = Quest;
            DoForPlanets( atMost.CheckNodeBelowMaximum );
            return atMost.foundIt;
        }
        // Taken when ifLowNotHigh is false. It mirrors the branch above, using the at-least scope
        // instead.
        RCIAtLeastCheckScope atLeast = new RCIAtLeastCheckScope();
        atLeast.BarType = BarType;
        atLeast.Quest = Quest;
        DoForPlanets( atLeast.CheckNodeAboveMinimum );
        return atLeast.foundIt;
    }

    public bool HasPlayerDiplomat;

    /// <summary>
    /// Returns the type's base chance minus the rounded-up reduction, with a floor of zero. With
    /// base 30 and reduction 4.2, CeilToInt gives 5 and the result is 25. A reduction of 31 gives
    /// -1, which returns 0.
    /// </summary>
    public int GetCurrentChanceOfFallingForFalseEvidenceOfConspiracies()
    {
        int chance = TypeData.BaseChanceOfFallingForFalseEvidenceOfConspiracies - Mathf.CeilToInt( this.ReducedChanceOfFallingForFalseEvidenceOfConspiracies );
        if ( chance < 0 )
            return 0;
        return chance;
    }

    /// <summary>
    /// Returns the cached design for a ship type, or builds one on first request. Nothing is built
    /// or cached while the type's related expansion is disabled, so a later call after the
    /// expansion is enabled can still build it.
    /// </summary>
    public ShipDesign GetDesignOrNull(ShipType Type)
    {
        if (Designs_DoNotDirectlyReference[Type] != null)
            return Designs_DoNotDirectlyReference[Type];

        if ( !World.Instance.GetIsExpansionEnabled( Type.GetData().RelatedExpansion ) )
            return null;

        // The design is stored before its random rolls are made, and DoRandomRolls runs only in
        // this first-build path, so each cached design is rolled once.
        ShipDesign toReturn = Designs_DoNotDirectlyReference[Type] = ShipDesign.Create( Type.GetData(), this.TypeData.Type );
        toReturn.DoRandomRolls( this.TypeData.Type );
        return toReturn;
    }

    /// <summary>
    /// Sets the stored value to the full constant so that GetMonthsSinceActionLastUsed then reads 0
    /// for this action.
    /// </summary>
    public void SetMonthsSinceActionLastUsedToCurrent( RaceActionType ActionType )
    {
        MonthsSinceActionLastUsedInvertedInternal[(int)ActionType] = MONTHS_SINCE_ACTION_INVERSE;
    }
    /// <summary>
    /// Converts the inverted value back into months: 1000 minus the stored value. An action that
    /// was never set reads as 1000.
    /// </summary>
    public int GetMonthsSinceActionLastUsed( RaceActionType ActionType )
    {
        return MONTHS_SINCE_ACTION_INVERSE - MonthsSinceActionLastUsedInvertedInternal[(int)ActionType];
    }
}
