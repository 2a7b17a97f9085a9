/*
 * Builds a static catalogue of rules for each building type once at startup, then answers gameplay
 * questions from it. Initialize runs the constructor for every NodeBuildingType value. The
 * constructor's switch sets per-type numbers, and a shared post-pass derives build times,
 * paid-construction costs and a localized Description. Initialize then files each record into
 * Lookup, the sorted ListByAlpha, and the per-resource and per-boost tables. During play,
 * GetIsValidFor decides whether a type may be started on a MetaMapNode, DoBuildingMonthLogic
 * applies monthly effects, the sabotage methods apply penalties, and the duration helpers turn
 * MonthsToBuild_Player into expected build times. Initialize must run once Language.Current can
 * supply strings, because the constructor reads localized text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One record per building type. Most fields are readonly and are set once in the constructor.
/// Records are built by Initialize and reached through Lookup or the static lists below.
/// </summary>
public class NodeBuildingTypeData
{
    /// <summary>
    /// Indexed by (int)NodeBuildingType and filled by Initialize. This includes the None record,
    /// which keeps an empty Name and default values because the constructor skips its post-pass for
    /// None.
    /// </summary>
    public static readonly NodeBuildingTypeData[] Lookup = new NodeBuildingTypeData[(int)NodeBuildingType.Length];
    /// <summary>
    /// Holds every record with a non-empty Name, so None is excluded. Initialize sorts it by
    /// SortGroup first and Name second, so the order is grouped by display group before it is
    /// alphabetical.
    /// </summary>
    public static readonly List<NodeBuildingTypeData> ListByAlpha = new List<NodeBuildingTypeData>();

    /// <summary>
    /// For each raw resource, holds the largest AI paid-construction count of any building that
    /// pays in that resource. Values start at zero and Initialize raises them record by record.
    /// Perovskite ends at 60000 from SolarShield and SolettaArray, and Cesium ends at 50000 from
    /// the processing plants.
    /// </summary>
    public static readonly int[] MaxBuildingCostPerResource_AI = new int[(int)PlanetRawResourceType.Length];
    /// <summary>
    /// Maps each resource to the processing plant whose BoostsResource is that resource. Slots for
    /// resources without a plant stay null. If two plant types named the same resource, the one
    /// later in the enum would overwrite the earlier one.
    /// </summary>
    public static readonly NodeBuildingTypeData[] ResourceProcessingPlants = new NodeBuildingTypeData[(int)PlanetRawResourceType.Length];
    /// <summary>
    /// Same layout as ResourceProcessingPlants, filled from records flagged IsResourceMine.
    /// </summary>
    public static readonly NodeBuildingTypeData[] ResourceMines = new NodeBuildingTypeData[(int)PlanetRawResourceType.Length];
    /// <summary>
    /// Holds every type whose LocalGroundCombat_Multiplier differs from 1, in enum order. This
    /// includes reductions such as TheMire's 0.3, not only boosts.
    /// </summary>
    public static readonly List<NodeBuildingTypeData> LocalGroundCombatBoosts = new List<NodeBuildingTypeData>();
    /// <summary>
    /// Types with a SystemWideGroundCombatMultiplier other than 1; in the shown cases these are
    /// AcutianWarFactory, BurlustWarIncubator and SkylaxianArmory.
    /// </summary>
    public static readonly List<NodeBuildingTypeData> SystemWideGroundCombatBoosts = new List<NodeBuildingTypeData>();
    /// <summary>
    /// Types with a SystemWideShipAttackMultiplier other than 1; in the shown cases these are
    /// BoarineFoundry, BurlustWarIncubator and SkylaxianArmory.
    /// </summary>
    public static readonly List<NodeBuildingTypeData> SystemWideShipAttackBoosts = new List<NodeBuildingTypeData>();
    /// <summary>
    /// Types with a ScientificResearchMultiplier other than 1. This includes TheMire's 0.5
    /// alongside the research buildings and SkylaxianMicroLab.
    /// </summary>
    public static readonly List<NodeBuildingTypeData> ScienceBoosts = new List<NodeBuildingTypeData>();

    public readonly NodeBuildingType Type;
    /// <summary>
    /// Stays empty for None and Length. For every other type it holds the localized value of the
    /// key NodeBuildingType_Name_ followed by the enum name.
    /// </summary>
    public readonly string Name = "";
    /// <summary>
    /// Built entirely in the constructor from the final field values. Any public field changed
    /// after construction, such as SortGroup or the paid-cost fields, is not reflected in this
    /// text.
    /// </summary>
    public readonly string Description = "";
    /// <summary>
    /// GetIsValidFor treats None as no requirement and Length as never buildable. Any other value
    /// must appear in the owner's ResearchedTechs unless tech checks are ignored.
    /// </summary>
    public readonly TechType TechPrereq;
    /// <summary>
    /// Base build time. For types that go through the post-pass, it may be overridden there (mines
    /// 100, plants 150, terraforming kits 150, Acutian industries from their benefit) before
    /// MonthsToBuild_Player is derived from it.
    /// </summary>
    public readonly int MonthsToBuild_AI;
    /// <summary>
    /// Recomputed in the post-pass as MonthsToBuild_AI raised to at least 18 months. This replaces
    /// any value a switch case wrote here. The duration and reward helpers at the end of the class
    /// read this value.
    /// </summary>
    public readonly int MonthsToBuild_Player;
    public readonly int InfluenceLostWhenSabotaged;//a positive integer
    /// <summary>
    /// Defaults to 400. GetIsValidFor refuses once a node already holds this many of the type. A
    /// value of 0 or less disables the cap.
    /// </summary>
    public readonly int MaxPerPlanet = 400;
    /// <summary>
    /// Per-bar monthly RCI gain. For non-Acutian types the post-pass multiplies every non-zero
    /// entry by 0.8 before writing the Description, so a case that writes 0.01 leaves 0.008 stored
    /// here.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RCIBarType<float> RCIMonthlyGain = new ZenmevelEnumIndexedArray_RCIBarType<float>(RCIBarType.Length);
    /// <summary>
    /// Only increases add a Description line; CompactHousing's 1.2 is printed as 1.2 with the 0.0#
    /// format.
    /// </summary>
    public readonly float EquilibriumPopulationMultiplier = 1.0f;
    /// <summary>
    /// Any value other than exactly 1 is described, so both PeltianSuperBreeder's 50 and TheMire's
    /// 0.4 appear in their Descriptions.
    /// </summary>
    public readonly float NonRoboticBirthMultiplier = 1.0f;
    public readonly float RoboticAssemblyMultiplier = 1.0f;
    /// <summary>
    /// An empty list means any planet type is allowed. Otherwise the node's PlanetTypeData.Type
    /// must be one of these, and the names are listed at the end of the Description.
    /// </summary>
    public readonly List<PlanetType> RequiresPlanetType = new List<PlanetType>();
    /// <summary>
    /// DoSabotageConsequences applies these values negated, so SolarShield's 50 Economic becomes a
    /// shift of -50.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RCIBarType<int> RCILostOnSabotage = new ZenmevelEnumIndexedArray_RCIBarType<int>(RCIBarType.Length);//positive ints
    /// <summary>
    /// Only adds the compatibility-adjuster line to the Description. The special compatibility
    /// behavior of SolarShield and SolettaArray in the methods below is keyed off their Type, not
    /// off this flag.
    /// </summary>
    public readonly bool IsCompatibilityAdjuster;
    public readonly BuildingPriority Priority = BuildingPriority.Normal;
    /// <summary>
    /// This and the building multiplier share one Description line. The line appears when either
    /// value is above 1 and prints both values.
    /// </summary>
    public readonly float LocalCitizenBombingResistance_Multiplier = 1f;
    public readonly float LocalBuildingBombingResistance_Multiplier = 1f;
    public readonly float LocalGroundCombat_Multiplier = 1f;
    public readonly float SystemWideGroundCombatMultiplier = 1f;
    public readonly float SystemWideShipAttackMultiplier = 1f;
    public readonly float ShipConstructionSpeedMultiplier = 1f;
    public readonly float ScientificResearchMultiplier = 1f;
    public readonly List<RaceType> RequiredRaces = new List<RaceType>();
    public readonly bool RequiresRawResourcesMechanicFORDISPLAY = false;
    public readonly bool CanBeSabotaged = true;
    /// <summary>
    /// Left at its enum default unless a case sets it. The Description mentions it only when it
    /// differs from RCIBarType.None.
    /// </summary>
    public readonly RCIBarType HalvesNegativeTrendsOfThis;
    /// <summary>
    /// Only PlanetaryIonCannon sets a non-zero value in the shown cases. Any positive value adds a
    /// Description line.
    /// </summary>
    public readonly float DamageDoneToLocalEnemyArmadasEveryDay;
    /// <summary>
    /// Not readonly because SetResourcesRequiredForPaidConstruction and the Acutian post-pass
    /// assign it after the field initializers. None means the type has no paid cost.
    /// </summary>
    public PlanetRawResourceType ResourceTypeRequiredForPaidConstruction = PlanetRawResourceType.None;
    /// <summary>
    /// A value of -1 means unset. The post-pass logs a debug warning when a type open to paid
    /// construction leaves this at 0 or below.
    /// </summary>
    public int ResourceCountRequiredForPaidConstruction_AI = -1;
    /// <summary>
    /// Half the AI count rounded up when set through SetResourcesRequiredForPaidConstruction.
    /// Acutian industry types keep -1, which keeps the cost line out of their Description.
    /// </summary>
    public int ResourceCountRequiredForPaidConstruction_Player = -1;
    /// <summary>
    /// Selects the Destroyed wording, rather than the Retained wording, for the required-races line
    /// of the Description.
    /// </summary>
    public readonly bool DestroyedOnCaptureByRaceWhichCannotBuildIt;
    public readonly bool DestroyedOnCaptureByAnyRace;
    /// <summary>
    /// Compared with World.Instance.GetGameSecond() in GetIsValidFor. Zero means no waiting period.
    /// </summary>
    public readonly int RequiresGameSecond;
    /// <summary>
    /// Read by GetIsValidFor for the world-wide uniqueness check and by the final Description
    /// lines. The constructor's local variable of the same name is separate, so a case that sets
    /// only the local leaves this field false.
    /// </summary>
    public readonly bool IsUnique;
    /// <summary>
    /// GetIsValidFor refuses the type while the owner's CurrentAlliance is Federation.
    /// </summary>
    public readonly bool RequiresNonFederation;
    /// <summary>
    /// Set only by the mine and processing-plant cases. It drives the per-resource tables in
    /// Initialize, the mine and plant Description lines, and the 4000 monthly income cap on random
    /// construction.
    /// </summary>
    public readonly PlanetRawResourceType BoostsResource = PlanetRawResourceType.None;
    /// <summary>
    /// Mutable display group. It is used first when sorting ListByAlpha, and None triggers a debug
    /// warning in the post-pass.
    /// </summary>
    public BuildingDisplayOnlySortGroup SortGroup = BuildingDisplayOnlySortGroup.None;
    /// <summary>
    /// Nine slots indexed by (byte)RaceType, so a race whose value casts to 9 or more would throw
    /// an index exception. For non-Acutian types the post-pass multiplies non-zero entries by 1.2,
    /// so a case value of 0.3 is stored as 0.36.
    /// </summary>
    public readonly float[] AttitudeChangesMonthlyForNonOwnerRaces = new float[9];
    /// <summary>
    /// A value other than None in this field or the Neg field marks an attitude building.
    /// GetIsValidFor refuses such buildings for owners that are betrayal-controlled or
    /// Obscura-invaded.
    /// </summary>
    public AttitudeFactorType AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.None;
    public AttitudeFactorType AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.None;
    /// <summary>
    /// A value other than None marks an Acutian industry building. For these, the post-pass derives
    /// build time and AI cost from AcutianIndustryBenefit and writes the short Acutian Description
    /// instead of effect lines.
    /// </summary>
    public readonly AcutianIndustryType RelatedAcutianIndustry;
    /// <summary>
    /// Shown in the Acutian Description. It is also reused as MonthsToBuild_AI (with a minimum of
    /// 20) and as the base of the AI cost (benefit times 11.47, rounded).
    /// </summary>
    public readonly int AcutianIndustryBenefit;
    /// <summary>
    /// The post-pass excludes terraforming kits from random and AI-paid construction and sets 150
    /// months. Their Description names RequiredRaces[0].
    /// </summary>
    public readonly bool IsTerraformingKit;
    /// <summary>
    /// Checked only when GetIsValidFor is called with IsForRandomConstruction set to true.
    /// </summary>
    public readonly bool NotEligibleForRandomConstruction;
    /// <summary>
    /// Together with the player flag below, this decides which paid-cost consistency check the
    /// post-pass runs: no cost when both are set, a cost when either is clear.
    /// </summary>
    public readonly bool NotEligibleForAIInitiatedPaidConstruction;
    public readonly bool NotEligibleForPlayerInitiatedPaidConstruction;
    /// <summary>
    /// Set in the inner switch of the resource cases. Initialize files records into
    /// ResourceProcessingPlants or ResourceMines by their BoostsResource.
    /// </summary>
    public readonly bool IsResourceProcessingPlant;
    public readonly bool IsResourceMine;
    /// <summary>
    /// A node may gain another copy of this type only while it holds strictly more of the named
    /// type. For example, 4 CesiumMines allow a fourth CesiumProcessingPlant next to 3 existing
    /// plants, but 3 mines do not.
    /// </summary>
    public readonly NodeBuildingType RequiresMoreOfTypeThanMe = NodeBuildingType.None;

    /// <summary>
    /// Fills fields per type in one large switch, then runs a post-pass for every type except None
    /// and Length. The post-pass normalizes build times, checks the paid-cost settings with debug
    /// warnings, and writes Name and Description from the final values. An enum value without a
    /// case throws.
    /// </summary>
    public NodeBuildingTypeData(NodeBuildingType Type)
    {
        this.Type = Type;

        // Local flag that only decides whether the text under key NodeBuilding_DescUnique_ plus
        // the type name opens the Description. It is distinct from the IsUnique field, which some
        // cases also set through this.IsUnique.
        bool IsUnique = false;
        // False only for None and Length, which then skip every derived value and keep an empty
        // Name and Description.
        bool UseDefaultData = true;
        switch (this.Type)
        {
            // Range markers used by Initialize's loop get a bare record with default field values.
            case NodeBuildingType.None:
            case NodeBuildingType.Length:
                UseDefaultData = false;
                break;
            // Costs 60000 Perovskite for the AI and 30000 for the player. When the owner is
            // already fully compatible with the planet type, GetIsValidFor refuses it and the
            // sabotage methods treat it specially.
            case NodeBuildingType.SolarShield:
                this.MaxPerPlanet = 1;
                TechPrereq = TechType.SolarShield;
                MonthsToBuild_AI = 30;
                InfluenceLostWhenSabotaged = 100;
                IsCompatibilityAdjuster = true;
                RequiresPlanetType.Add(PlanetType.HeliosalDesert);
                RequiresPlanetType.Add(PlanetType.Molten);
                RCILostOnSabotage[RCIBarType.Economic] = 50;
                RCILostOnSabotage[RCIBarType.PublicOrder] = 50;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 60000);
                SortGroup = BuildingDisplayOnlySortGroup.MajorStructures;
                break;
            // Same rules as SolarShield but limited to IceDwarf and DenseTurbulent planets.
            case NodeBuildingType.SolettaArray:
                this.MaxPerPlanet = 1;
                this.TechPrereq = TechType.SolettaArray;
                this.MonthsToBuild_AI = 30;
                this.InfluenceLostWhenSabotaged = 100;
                this.IsCompatibilityAdjuster = true;
                this.RequiresPlanetType.Add(PlanetType.IceDwarf);
                this.RequiresPlanetType.Add(PlanetType.DenseTurbulent);
                this.RCILostOnSabotage[RCIBarType.Economic] = 50;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 50;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 60000);
                SortGroup = BuildingDisplayOnlySortGroup.MajorStructures;
                break;
            // HalvesNegativeTrendsOfThis here only adds a Description line. The periodic
            // Environmental shift for this type is applied in DoBuildingMonthLogic.
            case NodeBuildingType.NuclearFusionPlants:
                this.MaxPerPlanet = 1;
                this.TechPrereq = TechType.NuclearFusion;
                this.MonthsToBuild_AI = 10;
                this.InfluenceLostWhenSabotaged = 10;
                this.HalvesNegativeTrendsOfThis = RCIBarType.Environmental;
                this.RCILostOnSabotage[RCIBarType.Environmental] = 20;
                this.RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Uranium, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            // The 1.4 birth multiplier is any value other than 1, so it gets its own Description
            // line.
            case NodeBuildingType.MeatVats:
                this.MaxPerPlanet = 1;
                this.TechPrereq = TechType.LabgrownMeat;
                this.MonthsToBuild_AI = 10;
                this.InfluenceLostWhenSabotaged = 10;
                this.NonRoboticBirthMultiplier = 1.4f;
                this.RCILostOnSabotage[RCIBarType.Medical] = 20;
                this.RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Molybdenum, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.Population;
                break;
            // Costs 5000 Xenotime for the AI, and SetResourcesRequiredForPaidConstruction derives
            // 2500 for the player.
            case NodeBuildingType.CompactHousing:
                this.MaxPerPlanet = 1;
                this.TechPrereq = TechType.MoreCompactLivingQuarters;
                this.MonthsToBuild_AI = 10;
                this.InfluenceLostWhenSabotaged = 10;
                this.EquilibriumPopulationMultiplier = 1.2f;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 30;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Xenotime, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.Population;
                break;
            // The AI builds this in 5 months, but the post-pass raises the player time to the
            // 18-month floor. DoBuildingMonthLogic adds +1 Public Order every sixth month while
            // that bar's impact is negative.
            case NodeBuildingType.VirtualRealityCenters:
                this.MaxPerPlanet = 1;
                this.TechPrereq = TechType.VirtualReality;
                this.MonthsToBuild_AI = 5;
                this.InfluenceLostWhenSabotaged = 5;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 20;
                this.RCILostOnSabotage[RCIBarType.Economic] = 5;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Xenotime, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.Safety;
                break;
            case NodeBuildingType.CoreCoolers:
                this.MaxPerPlanet = 1;
                this.TechPrereq = TechType.PlanetCoreCooling;
                this.MonthsToBuild_AI = 10;
                this.InfluenceLostWhenSabotaged = 10;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 20;
                this.RCILostOnSabotage[RCIBarType.Economic] = 5;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.Safety;
                break;
            // After the 0.8 scaling, the stored Economic gain is 0.008 per month, shown as 0.008.
            case NodeBuildingType.AutomatedTransitSystem:
                this.MaxPerPlanet = 5;
                this.TechPrereq = TechType.AutomatedPersonalVehicles;
                this.MonthsToBuild_AI = 10;
                this.InfluenceLostWhenSabotaged = 5;
                this.RCIMonthlyGain[RCIBarType.Economic] = 0.01f;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 10;
                this.RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Terbium, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            case NodeBuildingType.EcologyStation:
                this.MaxPerPlanet = 5;
                this.TechPrereq = TechType.EcologicalEngineering;
                this.MonthsToBuild_AI = 10;
                this.InfluenceLostWhenSabotaged = 5;
                // Same 0.01 base as the transit system, so 0.008 Environmental is stored after
                // scaling.
                this.RCIMonthlyGain[RCIBarType.Environmental] = 0.01f;
                this.RCILostOnSabotage[RCIBarType.Environmental] = 20;
                this.RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Molybdenum, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            case NodeBuildingType.AutomatedFactory:
                this.MaxPerPlanet = 5;
                this.TechPrereq = TechType.IndustrialAutomation;
                this.MonthsToBuild_AI = 10;
                this.InfluenceLostWhenSabotaged = 5;
                this.RCIMonthlyGain[RCIBarType.Economic] = 0.01f;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 10;
                this.RCILostOnSabotage[RCIBarType.Economic] = 10;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            // Both 0.33 gains are stored as 0.264 after scaling and are printed as 0.264.
            case NodeBuildingType.QuantumPowerPlants:
                this.MaxPerPlanet = 1;
                this.TechPrereq = TechType.QuantumPower;
                this.MonthsToBuild_AI = 20;
                this.InfluenceLostWhenSabotaged = 10;
                this.RCIMonthlyGain[RCIBarType.Economic] = 0.33f;
                this.RCIMonthlyGain[RCIBarType.Environmental] = 0.33f;
                this.RCILostOnSabotage[RCIBarType.Economic] = 20;
                this.RCILostOnSabotage[RCIBarType.Environmental] = 20;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Uranium, 8000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            // Sets no TechPrereq, so the field keeps its default value for the checks in
            // GetIsValidFor. The 0.02 Economic gain is stored as 0.016.
            case NodeBuildingType.SportsComplex:
                this.MaxPerPlanet = 3;
                this.MonthsToBuild_AI = 15;
                this.InfluenceLostWhenSabotaged = 5;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 5;
                this.RCILostOnSabotage[RCIBarType.Economic] = 1;
                this.Priority = BuildingPriority.Normal;
                this.RCIMonthlyGain[RCIBarType.Economic] = 0.02f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            // Sets only the local IsUnique, so the unique text opens the Description while the
            // IsUnique field, which drives the world-wide check, stays false. MaxPerPlanet 1 still
            // limits it to one per node. DoBuildingMonthLogic spawns rogue asteroids from it.
            case NodeBuildingType.PeltianAsteroidPerturber:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 180;
                this.InfluenceLostWhenSabotaged = 100;
                this.Priority = BuildingPriority.High;
                this.RequiredRaces.Add(RaceType.Peltian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                // GetIsValidFor refuses this type until 7200 game seconds have passed.
                this.RequiresGameSecond = 7200;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                IsUnique = true;
                this.SortGroup = BuildingDisplayOnlySortGroup.Ultimate;
                break;

            // Seven race-suffixed variants share one setup. GetIsValidFor maps each variant to its
            // target race through World.Instance.GetRaceForEvucksTower. Both the field and the
            // local IsUnique are set.
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Acutian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Andor:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Boarine:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Burlust:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Skylaxian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Thoraxian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Peltian:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 240;
                this.InfluenceLostWhenSabotaged = 100;
                this.Priority = BuildingPriority.High;
                this.RequiredRaces.Add(RaceType.Evuck);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                this.RequiresGameSecond = 3600;
                this.IsUnique = true;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                IsUnique = true;
                this.SortGroup = BuildingDisplayOnlySortGroup.Ultimate;
                break;
            // Requires 18000 game seconds and an owner outside the Federation. It has no branch in
            // GetIsValidFor or DoBuildingMonthLogic, so only the generic rules apply.
            case NodeBuildingType.BurlustPsyopsVirusDevelopmentCenter:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 180;
                this.InfluenceLostWhenSabotaged = 100;
                this.Priority = BuildingPriority.High;
                this.RequiredRaces.Add(RaceType.Burlust);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                this.RequiresGameSecond = 18000;
                this.IsUnique = true;
                this.RequiresNonFederation = true;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                IsUnique = true;
                this.SortGroup = BuildingDisplayOnlySortGroup.Ultimate;
                break;
            // Validity also depends on finding a robotic, disliked race outside the owner's
            // alliance; see GetIsValidFor.
            case NodeBuildingType.SkylaxianCyberwarfareFacility:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 180;
                this.InfluenceLostWhenSabotaged = 100;
                this.Priority = BuildingPriority.High;
                this.RequiredRaces.Add(RaceType.Skylaxian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                this.RequiresGameSecond = 7200;
                this.IsUnique = true;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                IsUnique = true;
                this.SortGroup = BuildingDisplayOnlySortGroup.Ultimate;
                break;
            // Needs at least two owned planets. Once built, it periodically spawns hunter fleets
            // through the node's countdown in DoBuildingMonthLogic.
            case NodeBuildingType.ThoraxianSearchAndDestroyCommandCenter:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 180;
                this.InfluenceLostWhenSabotaged = 100;
                this.Priority = BuildingPriority.High;
                this.RequiredRaces.Add(RaceType.Thoraxian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                this.RequiresGameSecond = 18000;
                this.IsUnique = true;
                this.RequiresNonFederation = true;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                IsUnique = true;
                this.SortGroup = BuildingDisplayOnlySortGroup.Ultimate;
                break;
            // Like BoarineIsolationShield below, it sets only the local IsUnique, so the IsUnique
            // field stays false. Its monthly effect lowers the Economic bar of planets outside the
            // owner's alliance.
            case NodeBuildingType.AcutianIndustrialSabotageLaunchpad:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 180;
                this.InfluenceLostWhenSabotaged = 100;
                this.Priority = BuildingPriority.High;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                this.RequiresGameSecond = 18000;
                this.RequiresNonFederation = true;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                IsUnique = true;
                this.SortGroup = BuildingDisplayOnlySortGroup.Ultimate;
                break;
            // Has the largest sabotage influence loss in the table, 500, plus 100 Public Order
            // lost.
            case NodeBuildingType.BoarineIsolationShield:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 180;
                this.InfluenceLostWhenSabotaged = 500;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 100;
                this.Priority = BuildingPriority.High;
                this.RequiredRaces.Add(RaceType.Boarine);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                this.RequiresGameSecond = 18000;
                this.RequiresNonFederation = true;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                IsUnique = true;
                this.SortGroup = BuildingDisplayOnlySortGroup.Ultimate;
                break;
            // Capped at 2 per planet. The 0.02 Economic gain becomes 0.016 after scaling.
            case NodeBuildingType.HotelAndCasinoComplex:
                this.MaxPerPlanet = 2;
                this.MonthsToBuild_AI = 20;
                this.InfluenceLostWhenSabotaged = 5;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 5;
                this.RCILostOnSabotage[RCIBarType.Economic] = 2;
                this.Priority = BuildingPriority.Normal;
                this.RCIMonthlyGain[RCIBarType.Economic] = 0.02f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Xenotime, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            // A ShipConstructionSpeedMultiplier of 1.1 is printed as 1.1. Multipliers are never
            // scaled; only RCI gains and attitude changes are.
            case NodeBuildingType.SpaceElevator:
                this.MaxPerPlanet = 4;
                this.MonthsToBuild_AI = 40;
                this.InfluenceLostWhenSabotaged = 40;
                this.RCILostOnSabotage[RCIBarType.Economic] = 20;
                this.RCILostOnSabotage[RCIBarType.Environmental] = 10;
                this.Priority = BuildingPriority.Normal;
                this.TechPrereq = TechType.SpaceElevator;
                this.ShipConstructionSpeedMultiplier = 1.1f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Terbium, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.ShipConstruction;
                break;
            // Up to 5 per planet. DamageDoneToLocalEnemyArmadasEveryDay is about 0.0667, which the
            // Description formats as 0.067.
            case NodeBuildingType.PlanetaryIonCannon:
                this.MaxPerPlanet = 5;
                this.MonthsToBuild_AI = 200;
                this.InfluenceLostWhenSabotaged = 100;
                this.Priority = BuildingPriority.High;
                this.TechPrereq = TechType.PlanetaryIonCannon;
                this.DamageDoneToLocalEnemyArmadasEveryDay = 0.25f / 3.75f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Xenotime, 50000);
                SortGroup = BuildingDisplayOnlySortGroup.Defense;
                break;
            // Both bombing multipliers are 8, and they produce one combined Description line.
            case NodeBuildingType.RegionalBlastShield:
                this.MaxPerPlanet = 3;
                this.MonthsToBuild_AI = 250;
                this.InfluenceLostWhenSabotaged = 100;
                this.Priority = BuildingPriority.High;
                this.TechPrereq = TechType.RegionalBlastShield;
                this.LocalCitizenBombingResistance_Multiplier = 8f;
                this.LocalBuildingBombingResistance_Multiplier = 8f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Xenotime, 50000);
                SortGroup = BuildingDisplayOnlySortGroup.Defense;
                break;
            // Cannot be sabotaged and is limited to Thoraxian owners. It keeps 300 months for both
            // the AI and the player, and its 4x ground multiplier puts it in
            // LocalGroundCombatBoosts.
            case NodeBuildingType.UndergroundTunnels:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 300;
                this.InfluenceLostWhenSabotaged = 0;
                this.CanBeSabotaged = false;
                this.Priority = BuildingPriority.High;
                this.TechPrereq = TechType.UndergroundTunnels;
                this.LocalCitizenBombingResistance_Multiplier = 40f;
                this.LocalBuildingBombingResistance_Multiplier = 40f;
                this.LocalGroundCombat_Multiplier = 4f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Uranium, 50000);
                SortGroup = BuildingDisplayOnlySortGroup.Defense;
                this.RequiredRaces.Add(RaceType.Thoraxian);
                break;
            // Limited to Burlust owners and cannot be sabotaged. Costs 30000 Uranium for the AI
            // and 15000 for the player.
            case NodeBuildingType.WarzoneGroundWeaponry:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 200;
                this.CanBeSabotaged = false;
                this.InfluenceLostWhenSabotaged = 0;
                this.Priority = BuildingPriority.High;
                this.TechPrereq = TechType.WarzoneGroundWeaponry;
                this.LocalGroundCombat_Multiplier = 4f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Uranium, 30000);
                SortGroup = BuildingDisplayOnlySortGroup.Defense;
                this.RequiredRaces.Add(RaceType.Burlust);
                break;
            // The post-pass replaces the 1-month times written here, so the player time becomes
            // 18. Both paid flags are set, so defining a resource cost would trigger a debug
            // warning.
            case NodeBuildingType.FederationMinistry:
                this.MaxPerPlanet = 1;
                this.InfluenceLostWhenSabotaged = 0;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                this.NotEligibleForRandomConstruction = true;
                this.CanBeSabotaged = false;
                SortGroup = BuildingDisplayOnlySortGroup.MajorStructures;
                IsUnique = true;
                this.MonthsToBuild_AI = 1;
                this.MonthsToBuild_Player = 1;
                break;
            // Lost on capture by any race. Its 0.09 RCI gains are stored as 0.072, and every non-1
            // multiplier produces its own Description line.
            case NodeBuildingType.TheArk:
                this.MaxPerPlanet = 1;
                this.InfluenceLostWhenSabotaged = 0;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                this.NotEligibleForRandomConstruction = true;
                this.CanBeSabotaged = false;
                this.SortGroup = BuildingDisplayOnlySortGroup.Unique;
                this.MonthsToBuild_AI = 1;
                this.MonthsToBuild_Player = 1;
                this.LocalGroundCombat_Multiplier = 5f;
                this.ShipConstructionSpeedMultiplier = 4f;
                this.ScientificResearchMultiplier = 2.6f;
                this.DestroyedOnCaptureByAnyRace = true;
                //Pop
                this.NonRoboticBirthMultiplier = 7f;
                this.EquilibriumPopulationMultiplier = 2f;
                this.RCIMonthlyGain[RCIBarType.Environmental] = 0.09f;
                this.RCIMonthlyGain[RCIBarType.Medical] = 0.09f;
                break;
            // Counterpart of TheArk with values below 1 and negative RCI gains (-0.072 after
            // scaling). The non-1 checks still list these values, and the 0.3 ground multiplier
            // places it in LocalGroundCombatBoosts.
            case NodeBuildingType.TheMire:
                this.MaxPerPlanet = 1;
                this.InfluenceLostWhenSabotaged = 0;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                this.NotEligibleForRandomConstruction = true;
                this.CanBeSabotaged = false;
                this.SortGroup = BuildingDisplayOnlySortGroup.Unique;
                this.MonthsToBuild_AI = 1;
                this.MonthsToBuild_Player = 1;
                this.LocalGroundCombat_Multiplier = 0.3f;
                this.ShipConstructionSpeedMultiplier = 0.4f;
                this.ScientificResearchMultiplier = 0.5f;
                this.DestroyedOnCaptureByAnyRace = true;
                //Pop
                this.NonRoboticBirthMultiplier = 0.4f;
                this.RCIMonthlyGain[RCIBarType.PublicOrder] = -0.09f;
                this.RCIMonthlyGain[RCIBarType.Medical] = -0.09f;
                break;
            // Stackable up to 500 per node at 1.003 each. The shared settings come first, and the
            // nested switch adds the one multiplier and SortGroup specific to each type.
            case NodeBuildingType.SkylaxianMicroLab:
            case NodeBuildingType.AcutianMicroFactory:
            case NodeBuildingType.BoarineGroundDefenseTurret:
                this.MaxPerPlanet = 500;
                this.InfluenceLostWhenSabotaged = 0;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                this.NotEligibleForRandomConstruction = true;
                this.CanBeSabotaged = false;
                this.MonthsToBuild_AI = 1;
                this.MonthsToBuild_Player = 1;
                switch (this.Type)
                {
                    case NodeBuildingType.SkylaxianMicroLab:
                        this.SortGroup = BuildingDisplayOnlySortGroup.Science;
                        this.ScientificResearchMultiplier = 1.003f;
                        break;
                    case NodeBuildingType.AcutianMicroFactory:
                        this.SortGroup = BuildingDisplayOnlySortGroup.ShipConstruction;
                        this.ShipConstructionSpeedMultiplier = 1.003f;
                        break;
                    case NodeBuildingType.BoarineGroundDefenseTurret:
                        this.SortGroup = BuildingDisplayOnlySortGroup.Defense;
                        this.LocalGroundCombat_Multiplier = 1.003f;
                        break;
                }
                break;
            // Eight race war buildings with MaxPerPlanet 7, the unique text set through the local
            // IsUnique, and destruction on capture by a race that cannot build them. The nested
            // switch binds each one to its race and its boosts.
            case NodeBuildingType.AcutianWarFactory:
            case NodeBuildingType.AndorAssemblyLine:
            case NodeBuildingType.BoarineFoundry:
            case NodeBuildingType.BurlustWarIncubator:
            case NodeBuildingType.EvuckCrystalCity:
            case NodeBuildingType.PeltianSuperBreeder:
            case NodeBuildingType.ThoraxianDeepTunnels:
            case NodeBuildingType.SkylaxianArmory:
                this.MaxPerPlanet = 7;
                this.InfluenceLostWhenSabotaged = 0;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForPlayerInitiatedPaidConstruction = true;
                this.NotEligibleForRandomConstruction = true;
                this.CanBeSabotaged = false;
                this.SortGroup = BuildingDisplayOnlySortGroup.Unique;
                IsUnique = true;
                this.MonthsToBuild_AI = 1;
                this.MonthsToBuild_Player = 1;
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                switch (this.Type)
                {
                    case NodeBuildingType.AcutianWarFactory:
                        this.RequiredRaces.Add(RaceType.Acutian);
                        this.ShipConstructionSpeedMultiplier = 1.5f;
                        this.SystemWideGroundCombatMultiplier = 1.3f;
                        break;
                    case NodeBuildingType.AndorAssemblyLine:
                        this.RequiredRaces.Add(RaceType.Andor);
                        this.ShipConstructionSpeedMultiplier = 1.2f;
                        // RoboticAssemblyMultiplier is any value other than 1, so 3 gets its own
                        // Description line, formatted as 3.0.
                        this.RoboticAssemblyMultiplier = 3f;
                        break;
                    case NodeBuildingType.BoarineFoundry:
                        this.RequiredRaces.Add(RaceType.Boarine);
                        this.ShipConstructionSpeedMultiplier = 1.1f;
                        this.SystemWideShipAttackMultiplier = 1.4f;
                        break;
                    case NodeBuildingType.BurlustWarIncubator:
                        this.RequiredRaces.Add(RaceType.Burlust);
                        this.SystemWideGroundCombatMultiplier = 1.2f;
                        this.SystemWideShipAttackMultiplier = 1.2f;
                        this.NonRoboticBirthMultiplier = 4f;
                        break;
                    case NodeBuildingType.EvuckCrystalCity:
                        this.RequiredRaces.Add(RaceType.Evuck);
                        this.LocalGroundCombat_Multiplier = 1.3f;
                        this.LocalCitizenBombingResistance_Multiplier = 1.4f;
                        this.LocalBuildingBombingResistance_Multiplier = 1.4f;
                        break;
                    case NodeBuildingType.PeltianSuperBreeder:
                        this.RequiredRaces.Add(RaceType.Peltian);
                        this.NonRoboticBirthMultiplier = 50f;
                        this.LocalGroundCombat_Multiplier = 1.1f;
                        this.ShipConstructionSpeedMultiplier = 1.1f;
                        break;
                    case NodeBuildingType.ThoraxianDeepTunnels:
                        this.RequiredRaces.Add(RaceType.Thoraxian);
                        this.LocalCitizenBombingResistance_Multiplier = 2.5f;
                        this.LocalBuildingBombingResistance_Multiplier = 2.5f;
                        this.LocalGroundCombat_Multiplier = 1.1f;
                        break;
                    case NodeBuildingType.SkylaxianArmory:
                        this.RequiredRaces.Add(RaceType.Skylaxian);
                        this.SystemWideGroundCombatMultiplier = 1.7f;
                        this.SystemWideShipAttackMultiplier = 1.4f;
                        break;
                }
                break;
            // Only the citizen multiplier is above 1, but the shared bombing line still prints
            // both values, giving 1.1 and 1.0.
            case NodeBuildingType.BombShelter:
                this.MaxPerPlanet = 10;
                this.MonthsToBuild_AI = 250;
                this.InfluenceLostWhenSabotaged = 100;
                this.Priority = BuildingPriority.Normal;
                this.TechPrereq = TechType.BombShelter;
                this.LocalCitizenBombingResistance_Multiplier = 1.1f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Xenotime, 5000);
                SortGroup = BuildingDisplayOnlySortGroup.Defense;
                break;
            // The 1.05 research multiplier places this type in ScienceBoosts.
            case NodeBuildingType.AIEnhancedResearchCenter:
                this.MaxPerPlanet = 3;
                this.MonthsToBuild_AI = 50;
                this.InfluenceLostWhenSabotaged = 50;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 10;
                this.RCILostOnSabotage[RCIBarType.Economic] = 2;
                this.Priority = BuildingPriority.Normal;
                this.ScientificResearchMultiplier = 1.05f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 10000);
                SortGroup = BuildingDisplayOnlySortGroup.Science;
                break;
            // Limited to six races, and the DestroyedOnCapture flag switches the race line to the
            // Destroyed wording. DoBuildingMonthLogic adds +1 Public Order every twentieth month
            // on top of the scaled 0.008 Economic gain.
            case NodeBuildingType.WirelessCommunicationsInfrastructure:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 40;
                this.InfluenceLostWhenSabotaged = 200;
                this.RCILostOnSabotage[RCIBarType.Economic] = 5;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 15;
                this.Priority = BuildingPriority.Normal;
                this.RCIMonthlyGain[RCIBarType.Economic] = 0.01f;
                this.RequiredRaces.AddRange(new RaceType[] { RaceType.Acutian, RaceType.Andor, RaceType.Boarine, RaceType.Evuck, RaceType.Peltian, RaceType.Skylaxian });
                DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 8000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            // Gains 0.01 Public Order and 0.02 Environmental, stored as 0.008 and 0.016.
            case NodeBuildingType.ExoZoologicalPark:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 40;
                this.InfluenceLostWhenSabotaged = 100;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 5;
                this.RCILostOnSabotage[RCIBarType.Environmental] = 5;
                this.Priority = BuildingPriority.Normal;
                this.RCIMonthlyGain[RCIBarType.PublicOrder] = 0.01f;
                this.RCIMonthlyGain[RCIBarType.Environmental] = 0.02f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Molybdenum, 8000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            // Lists required races without the destroy-on-capture flag, so its Description uses
            // the Retained wording.
            case NodeBuildingType.TeachingHospital:
                this.MaxPerPlanet = 4;
                this.MonthsToBuild_AI = 35;
                this.InfluenceLostWhenSabotaged = 75;
                this.RCILostOnSabotage[RCIBarType.Medical] = 5;
                this.RCILostOnSabotage[RCIBarType.Environmental] = 5;
                this.Priority = BuildingPriority.Normal;
                this.RCIMonthlyGain[RCIBarType.Medical] = 0.02f;
                this.RequiredRaces.AddRange(new RaceType[] { RaceType.Boarine, RaceType.Evuck, RaceType.Peltian, RaceType.Skylaxian });
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 8000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            // Gains 0.02 on all four bars, each stored as 0.016 after scaling.
            case NodeBuildingType.PlanetaryHistoryMuseum:
                this.MaxPerPlanet = 1;
                this.MonthsToBuild_AI = 14;
                this.InfluenceLostWhenSabotaged = 30;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 5;
                this.RCILostOnSabotage[RCIBarType.Economic] = 1;
                this.Priority = BuildingPriority.Normal;
                this.RCIMonthlyGain[RCIBarType.Medical] = 0.02f;
                this.RCIMonthlyGain[RCIBarType.Economic] = 0.02f;
                this.RCIMonthlyGain[RCIBarType.Environmental] = 0.02f;
                this.RCIMonthlyGain[RCIBarType.PublicOrder] = 0.02f;
                this.RequiredRaces.AddRange(new RaceType[] { RaceType.Boarine, RaceType.Burlust, RaceType.Evuck, RaceType.Peltian, RaceType.Skylaxian });
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Xenotime, 8000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            case NodeBuildingType.University:
                this.MaxPerPlanet = 3;
                this.MonthsToBuild_AI = 18;
                this.InfluenceLostWhenSabotaged = 100;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 10;
                this.Priority = BuildingPriority.Normal;
                this.RCIMonthlyGain[RCIBarType.Medical] = 0.02f;
                this.RCIMonthlyGain[RCIBarType.Economic] = 0.02f;
                this.RCIMonthlyGain[RCIBarType.Environmental] = 0.02f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 8000);
                SortGroup = BuildingDisplayOnlySortGroup.RCI;
                break;
            // Joins ScienceBoosts through its 1.05 research multiplier.
            case NodeBuildingType.SpaceBasedTelescope:
                this.MaxPerPlanet = 2;
                this.MonthsToBuild_AI = 25;
                this.InfluenceLostWhenSabotaged = 30;
                this.RCILostOnSabotage[RCIBarType.PublicOrder] = 3;
                this.Priority = BuildingPriority.Normal;
                this.ScientificResearchMultiplier = 1.05f;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 8000);
                SortGroup = BuildingDisplayOnlySortGroup.Science;
                break;
            // Twelve mine and plant types share these settings: 45 per planet, and 3 influence and
            // 3 Economic lost on sabotage. The first nested switch maps each type to its resource,
            // and the second separates plants from mines and sets the cost. The post-pass later
            // overrides MonthsToBuild_AI to 100 for mines and 150 for plants.
            case NodeBuildingType.CesiumProcessingPlant:
            case NodeBuildingType.MolybdenumProcessingPlant:
            case NodeBuildingType.PerovskiteProcessingPlant:
            case NodeBuildingType.TerbiumProcessingPlant:
            case NodeBuildingType.UraniumProcessingPlant:
            case NodeBuildingType.XenotimeProcessingPlant:
            case NodeBuildingType.CesiumMine:
            case NodeBuildingType.MolybdenumMine:
            case NodeBuildingType.PerovskiteMine:
            case NodeBuildingType.TerbiumMine:
            case NodeBuildingType.UraniumMine:
            case NodeBuildingType.XenotimeMine:
                this.RequiresRawResourcesMechanicFORDISPLAY = true;
                this.InfluenceLostWhenSabotaged = 3;
                this.MaxPerPlanet = 45;
                this.RCILostOnSabotage[RCIBarType.Economic] = 3;
                SortGroup = BuildingDisplayOnlySortGroup.Resources;
                // Pairs each plant and mine with the resource it boosts. Initialize uses this
                // resource to index ResourceProcessingPlants and ResourceMines.
                switch (this.Type)
                {
                    case NodeBuildingType.CesiumProcessingPlant:
                    case NodeBuildingType.CesiumMine:
                        this.BoostsResource = PlanetRawResourceType.Cesium;
                        break;
                    case NodeBuildingType.MolybdenumProcessingPlant:
                    case NodeBuildingType.MolybdenumMine:
                        this.BoostsResource = PlanetRawResourceType.Molybdenum;
                        break;
                    case NodeBuildingType.PerovskiteProcessingPlant:
                    case NodeBuildingType.PerovskiteMine:
                        this.BoostsResource = PlanetRawResourceType.Perovskite;
                        break;
                    case NodeBuildingType.TerbiumProcessingPlant:
                    case NodeBuildingType.TerbiumMine:
                        this.BoostsResource = PlanetRawResourceType.Terbium;
                        break;
                    case NodeBuildingType.UraniumProcessingPlant:
                    case NodeBuildingType.UraniumMine:
                        this.BoostsResource = PlanetRawResourceType.Uranium;
                        break;
                    case NodeBuildingType.XenotimeProcessingPlant:
                    case NodeBuildingType.XenotimeMine:
                        this.BoostsResource = PlanetRawResourceType.Xenotime;
                        break;
                }
                // Each plant also requires the node to hold more mines of its resource than
                // plants, through RequiresMoreOfTypeThanMe.
                switch (this.Type)
                {
                    case NodeBuildingType.CesiumProcessingPlant:
                        this.IsResourceProcessingPlant = true;
                        this.RequiresMoreOfTypeThanMe = NodeBuildingType.CesiumMine;
                        SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 50000);
                        break;
                    case NodeBuildingType.MolybdenumProcessingPlant:
                        this.IsResourceProcessingPlant = true;
                        this.RequiresMoreOfTypeThanMe = NodeBuildingType.MolybdenumMine;
                        SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 50000);
                        break;
                    case NodeBuildingType.PerovskiteProcessingPlant:
                        this.IsResourceProcessingPlant = true;
                        this.RequiresMoreOfTypeThanMe = NodeBuildingType.PerovskiteMine;
                        SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 50000);
                        break;
                    case NodeBuildingType.TerbiumProcessingPlant:
                        this.IsResourceProcessingPlant = true;
                        this.RequiresMoreOfTypeThanMe = NodeBuildingType.TerbiumMine;
                        SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 50000);
                        break;
                    case NodeBuildingType.UraniumProcessingPlant:
                        this.IsResourceProcessingPlant = true;
                        this.RequiresMoreOfTypeThanMe = NodeBuildingType.UraniumMine;
                        SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 50000);
                        break;
                    case NodeBuildingType.XenotimeProcessingPlant:
                        this.IsResourceProcessingPlant = true;
                        this.RequiresMoreOfTypeThanMe = NodeBuildingType.XenotimeMine;
                        SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 50000);
                        break;
                    case NodeBuildingType.CesiumMine:
                    case NodeBuildingType.MolybdenumMine:
                    case NodeBuildingType.PerovskiteMine:
                    case NodeBuildingType.TerbiumMine:
                    case NodeBuildingType.UraniumMine:
                    case NodeBuildingType.XenotimeMine:
                        this.IsResourceMine = true;
                        // Mines cost 15000 Cesium for the AI and 7500 for the player.
                        SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 15000);
                        break;
                }
                break;
            // Terraforming kits get the rest of their rules from the post-pass: no random or
            // AI-paid construction, and 150 months. The Description reads RequiredRaces[0], so
            // each kit must add its race here.
            case NodeBuildingType.TerraformingKit_Acutian:
                RequiredRaces.Add(RaceType.Acutian);
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 50000);
                SortGroup = BuildingDisplayOnlySortGroup.Terraforming;
                break;
            case NodeBuildingType.TerraformingKit_Andor:
                RequiredRaces.Add(RaceType.Andor);
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 30000);
                SortGroup = BuildingDisplayOnlySortGroup.Terraforming;
                break;
            case NodeBuildingType.TerraformingKit_Boarine:
                RequiredRaces.Add(RaceType.Boarine);
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Terbium, 50000);
                SortGroup = BuildingDisplayOnlySortGroup.Terraforming;
                break;
            case NodeBuildingType.TerraformingKit_Burlust:
                RequiredRaces.Add(RaceType.Burlust);
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Uranium, 50000);
                SortGroup = BuildingDisplayOnlySortGroup.Terraforming;
                break;
            case NodeBuildingType.TerraformingKit_Evuck:
                RequiredRaces.Add(RaceType.Evuck);
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Xenotime, 50000);
                SortGroup = BuildingDisplayOnlySortGroup.Terraforming;
                break;
            case NodeBuildingType.TerraformingKit_Peltian:
                RequiredRaces.Add(RaceType.Peltian);
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Molybdenum, 25000);
                SortGroup = BuildingDisplayOnlySortGroup.Terraforming;
                break;
            case NodeBuildingType.TerraformingKit_Thoraxian:
                RequiredRaces.Add(RaceType.Thoraxian);
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Molybdenum, 50000);
                SortGroup = BuildingDisplayOnlySortGroup.Terraforming;
                break;
            case NodeBuildingType.TerraformingKit_Skylaxian:
                RequiredRaces.Add(RaceType.Skylaxian);
                IsTerraformingKit = true;
                SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Terbium, 50000);
                SortGroup = BuildingDisplayOnlySortGroup.Terraforming;
                break;
            // Acutian industry cases set only race, industry and benefit. For benefit 100, the
            // post-pass derives 100 months for the AI and the player and an AI cost of
            // RoundToInt(100 * 11.47) = 1147, paid in Xenotime because the industry is
            // Transportation.
            case NodeBuildingType.AcutianIndustry_DroneServiceStation:
                RelatedAcutianIndustry = AcutianIndustryType.Transportation;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            // With benefit 25, the post-pass gives 25 months and an AI cost of RoundToInt(286.75)
            // = 287 Xenotime.
            case NodeBuildingType.AcutianIndustry_GPSSatellite:
                RelatedAcutianIndustry = AcutianIndustryType.Transportation;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_SubwayDepot:
                RelatedAcutianIndustry = AcutianIndustryType.Transportation;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_SwitchingStation:
                RelatedAcutianIndustry = AcutianIndustryType.Communications;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            // Benefit 20 sits exactly on the 20-month minimum, so the clamp leaves it unchanged.
            // The AI cost is RoundToInt(229.4) = 229 Perovskite, since Communications maps to
            // Perovskite.
            case NodeBuildingType.AcutianIndustry_CommTower:
                RelatedAcutianIndustry = AcutianIndustryType.Communications;
                this.AcutianIndustryBenefit = 20;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_BroadcastStation:
                RelatedAcutianIndustry = AcutianIndustryType.Communications;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_ElectricSubStation:
                RelatedAcutianIndustry = AcutianIndustryType.PublicUtilities;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_OilPumps:
                RelatedAcutianIndustry = AcutianIndustryType.PublicUtilities;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_OilTreatmentsystem:
                RelatedAcutianIndustry = AcutianIndustryType.PublicUtilities;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            // The Mining industry maps to Cesium in the post-pass, so benefit 100 costs 1147
            // Cesium.
            case NodeBuildingType.AcutianIndustry_Mine:
                RelatedAcutianIndustry = AcutianIndustryType.Mining;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_OreTreatmentPlant:
                RelatedAcutianIndustry = AcutianIndustryType.Mining;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_Foundry:
                RelatedAcutianIndustry = AcutianIndustryType.Mining;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_MunicipalSupplyStation:
                RelatedAcutianIndustry = AcutianIndustryType.Services;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_RechargeStation:
                RelatedAcutianIndustry = AcutianIndustryType.Services;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_TuneUpShop:
                RelatedAcutianIndustry = AcutianIndustryType.Services;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_DistributionCenter:
                RelatedAcutianIndustry = AcutianIndustryType.WholesaleTrade;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_Warehouse:
                RelatedAcutianIndustry = AcutianIndustryType.WholesaleTrade;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_TransportTruck:
                RelatedAcutianIndustry = AcutianIndustryType.WholesaleTrade;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_Bank:
                RelatedAcutianIndustry = AcutianIndustryType.Finance;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_StockExchange:
                RelatedAcutianIndustry = AcutianIndustryType.Finance;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_CurrencyMint:
                RelatedAcutianIndustry = AcutianIndustryType.Finance;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_AgentsOffice:
                RelatedAcutianIndustry = AcutianIndustryType.Insurance;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_ClaimsBuilding:
                RelatedAcutianIndustry = AcutianIndustryType.Insurance;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_PayoutsOffice:
                RelatedAcutianIndustry = AcutianIndustryType.Insurance;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_RealtorsStation:
                RelatedAcutianIndustry = AcutianIndustryType.RealEstate;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_SurveyorsPost:
                RelatedAcutianIndustry = AcutianIndustryType.RealEstate;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_ArchitectsOffice:
                RelatedAcutianIndustry = AcutianIndustryType.RealEstate;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_PartsFactory:
                RelatedAcutianIndustry = AcutianIndustryType.Construction;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_AssemblyLine:
                RelatedAcutianIndustry = AcutianIndustryType.Construction;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_EngineeringOffice:
                RelatedAcutianIndustry = AcutianIndustryType.Construction;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_Store:
                RelatedAcutianIndustry = AcutianIndustryType.RetailTrade;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_ShoppingMall:
                RelatedAcutianIndustry = AcutianIndustryType.RetailTrade;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_UpgradeShop:
                RelatedAcutianIndustry = AcutianIndustryType.RetailTrade;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_TargetRange:
                RelatedAcutianIndustry = AcutianIndustryType.Entertainment;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_DigitalLibrary:
                RelatedAcutianIndustry = AcutianIndustryType.Entertainment;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_ZooofBreathers:
                RelatedAcutianIndustry = AcutianIndustryType.Entertainment;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_BinaryPoetryNook:
                RelatedAcutianIndustry = AcutianIndustryType.Arts;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_DigitalOrchestraHall:
                RelatedAcutianIndustry = AcutianIndustryType.Arts;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_HolographicArtMuseum:
                RelatedAcutianIndustry = AcutianIndustryType.Arts;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_Laboratory:
                RelatedAcutianIndustry = AcutianIndustryType.Scientific;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_Telescope:
                RelatedAcutianIndustry = AcutianIndustryType.Scientific;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_DataCenter:
                RelatedAcutianIndustry = AcutianIndustryType.Scientific;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_ComputationalComplex:
                RelatedAcutianIndustry = AcutianIndustryType.Technical;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_TechincalSupportCenter:
                RelatedAcutianIndustry = AcutianIndustryType.Technical;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_RepairDrone:
                RelatedAcutianIndustry = AcutianIndustryType.Technical;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_RecyclingCenter:
                RelatedAcutianIndustry = AcutianIndustryType.WasteManagement;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_DisassemblyPlant:
                RelatedAcutianIndustry = AcutianIndustryType.WasteManagement;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_ChemicalTreatmentFacility:
                RelatedAcutianIndustry = AcutianIndustryType.WasteManagement;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            // The Defense industry is the only one that maps to Uranium in the post-pass.
            case NodeBuildingType.AcutianIndustry_SpySatellite:
                RelatedAcutianIndustry = AcutianIndustryType.Defense;
                this.AcutianIndustryBenefit = 25;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_Weaponsmith:
                RelatedAcutianIndustry = AcutianIndustryType.Defense;
                this.AcutianIndustryBenefit = 50;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            case NodeBuildingType.AcutianIndustry_TrainingFacility:
                RelatedAcutianIndustry = AcutianIndustryType.Defense;
                this.AcutianIndustryBenefit = 100;
                this.RequiredRaces.Add(RaceType.Acutian);
                this.DestroyedOnCaptureByRaceWhichCannotBuildIt = true;
                SortGroup = BuildingDisplayOnlySortGroup.AcutianIndustry;
                break;
            // Attitude buildings cannot be built randomly or by the AI's paid construction, and
            // are lost on any capture. The MonthsToBuild_Player of 30 set here is later replaced
            // by the AI's 40 in the post-pass.
            case NodeBuildingType.GladitorialArena:
            case NodeBuildingType.PastoralHideaway:
            case NodeBuildingType.InteractiveTeachingMuseum:
            case NodeBuildingType.HydroponicsPlant:
            case NodeBuildingType.ProteinVats:
            case NodeBuildingType.ArmsDealer:
            case NodeBuildingType.Confectionary:
            case NodeBuildingType.PhilosophicAcademy:
            case NodeBuildingType.CryoStorageWarren:
            case NodeBuildingType.HologramChannel_Documentaries:
            case NodeBuildingType.HologramChannel_Sports:
            case NodeBuildingType.HologramChannel_RealityProgramming:
            case NodeBuildingType.HologramChannel_InappropriateContent:
            case NodeBuildingType.HologramChannel_FamilyStories:
            case NodeBuildingType.HologramChannel_Adventure:
                this.InfluenceLostWhenSabotaged = 10;
                this.MaxPerPlanet = 3;
                this.NotEligibleForRandomConstruction = true;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.MonthsToBuild_Player = 30;
                this.DestroyedOnCaptureByAnyRace = true;
                this.SortGroup = BuildingDisplayOnlySortGroup.Attitude;
                this.MonthsToBuild_AI = 40;
                // Attitude steps before the 1.2 scaling: A marks decreases and P marks increases.
                // A1 and P3 are the largest magnitudes and A3 and P1 the smallest, giving stored
                // values of ±0.36, ±0.18 and ±0.06 per month.
                const float A1 = -0.3f;
                const float A2 = -0.15f;
                const float A3 = -0.05f;
                const float P1 = 0.05f;
                const float P2 = 0.15f;
                const float P3 = 0.3f;
                // Each case fills all eight race slots explicitly, with zero meaning no effect. It
                // also names the attitude factor types used for gains and losses and sets a 10000
                // AI cost.
                switch (this.Type)
                {
                    // After scaling: Burlust 0.36, Acutian 0.18, Andor -0.18, Thoraxian -0.36. The
                    // Description lists them in that order.
                    case NodeBuildingType.GladitorialArena:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = A2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.OurKindOfLiveEntertainment;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.DisgustingAbuseOfSentientLife;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Xenotime, 10000);
                        break;
                    case NodeBuildingType.PastoralHideaway:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = P1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = A2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.WonderfulSpotsToVisit;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.SloppySentimentalism;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Molybdenum, 10000);
                        break;
                    case NodeBuildingType.InteractiveTeachingMuseum:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = P1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = A3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ExcellentAttentionToAcademia;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.Bookishness;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 10000);
                        break;
                    case NodeBuildingType.HydroponicsPlant:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = P1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = A3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ExportsFoodThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ExportsFoodsWeDisagreeWith;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Molybdenum, 10000);
                        break;
                    case NodeBuildingType.ProteinVats:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = A2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ExportsFoodThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ExportsFoodsWeDisagreeWith;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Molybdenum, 10000);
                        break;
                    case NodeBuildingType.ArmsDealer:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = A2;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ExportsEquipmentThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ExportsEquipmentWeDisagreeWith;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Uranium, 10000);
                        break;
                    case NodeBuildingType.Confectionary:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ExportsFoodThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ExportsFoodsWeDisagreeWith;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Cesium, 10000);
                        break;
                    case NodeBuildingType.PhilosophicAcademy:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = A3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ExcellentAttentionToAcademia;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.Bookishness;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 10000);
                        break;
                    case NodeBuildingType.CryoStorageWarren:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = A2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ExcellentAttentionPreservationOfLife;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.SloppySentimentalism;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Terbium, 10000);
                        break;
                    case NodeBuildingType.HologramChannel_Documentaries:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = A2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ProducesHologramChannelsThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ProducesHologramChannelsThatWeDisike;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 10000);
                        break;
                    case NodeBuildingType.HologramChannel_Sports:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = A2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ProducesHologramChannelsThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ProducesHologramChannelsThatWeDisike;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 10000);
                        break;
                    case NodeBuildingType.HologramChannel_RealityProgramming:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = A2;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ProducesHologramChannelsThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ProducesHologramChannelsThatWeDisike;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 10000);
                        break;
                    // Burlust and Evuck tie at 0.36 here, so the Description orders those two by
                    // race Name.
                    case NodeBuildingType.HologramChannel_InappropriateContent:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = A3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ProducesHologramChannelsThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ProducesHologramChannelsThatWeDisike;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 10000);
                        break;
                    case NodeBuildingType.HologramChannel_FamilyStories:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = A2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ProducesHologramChannelsThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ProducesHologramChannelsThatWeDisike;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 10000);
                        break;
                    case NodeBuildingType.HologramChannel_Adventure:
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Acutian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Andor] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Boarine] = P3;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Burlust] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Evuck] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Peltian] = A1;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Skylaxian] = P2;
                        this.AttitudeChangesMonthlyForNonOwnerRaces[(byte)RaceType.Thoraxian] = 0.0f;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos = AttitudeFactorType.ProducesHologramChannelsThatWeLike;
                        this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg = AttitudeFactorType.ProducesHologramChannelsThatWeDisike;
                        this.SetResourcesRequiredForPaidConstruction(PlanetRawResourceType.Perovskite, 10000);
                        break;
                }
                break;
            // Any NodeBuildingType without a case throws. A new enum value therefore needs a case
            // here, or Initialize fails when it reaches that value.
            default:
                throw new Exception("NodeBuildingTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!");
        }

        // Derives the remaining values from what the switch set. Order matters: build-time
        // overrides must come before the player-time copy, and every numeric field must be final
        // before the Description is written.
        if (UseDefaultData)
        {
            if (this.IsTerraformingKit)
            {
                this.NotEligibleForRandomConstruction = true;
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.MonthsToBuild_AI = 150;
            }
            // For Acutian industries, build time equals the benefit with a floor of 20 months, and
            // the AI cost is the benefit times 11.47, rounded. The player count is left at -1.
            if (this.RelatedAcutianIndustry != AcutianIndustryType.None)
            {
                this.NotEligibleForAIInitiatedPaidConstruction = true;
                this.NotEligibleForRandomConstruction = true;
                this.MonthsToBuild_AI = AcutianIndustryBenefit;
                if (this.MonthsToBuild_AI < 20)
                    this.MonthsToBuild_AI = 20;
                // Written directly rather than through SetResourcesRequiredForPaidConstruction, so
                // ResourceCountRequiredForPaidConstruction_Player stays -1 and the cost line near
                // the end of the Description is skipped for these types.
                ResourceCountRequiredForPaidConstruction_AI = Mathf.RoundToInt(this.AcutianIndustryBenefit * 11.47f);
                // Maps each industry to the resource it is paid in. An industry without a case
                // leaves the resource at None, which the check for payable types below would log.
                switch (this.RelatedAcutianIndustry)
                {
                    case AcutianIndustryType.Communications:
                    case AcutianIndustryType.Entertainment:
                    case AcutianIndustryType.Arts:
                        this.ResourceTypeRequiredForPaidConstruction = PlanetRawResourceType.Perovskite;
                        break;
                    case AcutianIndustryType.Mining:
                    case AcutianIndustryType.Finance:
                    case AcutianIndustryType.Insurance:
                    case AcutianIndustryType.Construction:
                        this.ResourceTypeRequiredForPaidConstruction = PlanetRawResourceType.Cesium;
                        break;
                    case AcutianIndustryType.Defense:
                        this.ResourceTypeRequiredForPaidConstruction = PlanetRawResourceType.Uranium;
                        break;
                    case AcutianIndustryType.PublicUtilities:
                    case AcutianIndustryType.RealEstate:
                    case AcutianIndustryType.Scientific:
                        this.ResourceTypeRequiredForPaidConstruction = PlanetRawResourceType.Terbium;
                        break;
                    case AcutianIndustryType.Services:
                    case AcutianIndustryType.WholesaleTrade:
                    case AcutianIndustryType.RetailTrade:
                    case AcutianIndustryType.WasteManagement:
                        this.ResourceTypeRequiredForPaidConstruction = PlanetRawResourceType.Molybdenum;
                        break;
                    case AcutianIndustryType.Transportation:
                    case AcutianIndustryType.Technical:
                        this.ResourceTypeRequiredForPaidConstruction = PlanetRawResourceType.Xenotime;
                        break;
                    default:
                        break;
                }
            }
            // Mines and plants override their switch values here: 100 and 150 months for the AI,
            // which are then copied to the player time below.
            if (this.IsResourceMine)
                this.MonthsToBuild_AI = 100;
            if (this.IsResourceProcessingPlant)
                this.MonthsToBuild_AI = 150;
            // Debug warning only. Construction continues with 0, which the next lines raise to 18
            // for the player.
            if (this.MonthsToBuild_AI == 0)
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("No MonthsToBuild_AI for " + Type,Verbosity.Displayed);
            // Player time is the AI time with a floor of 18 months, so 5 becomes 18 and 250 stays
            // 250. This replaces values assigned earlier in the switch.
            this.MonthsToBuild_Player = this.MonthsToBuild_AI;
            if (this.MonthsToBuild_Player < 18)
                this.MonthsToBuild_Player = 18;
            // These consistency checks only log through ZenmevelDebugLogSingleLine. They never
            // change fields or throw.
            if (this.NotEligibleForAIInitiatedPaidConstruction && this.NotEligibleForPlayerInitiatedPaidConstruction)
            {
                if (this.ResourceTypeRequiredForPaidConstruction != PlanetRawResourceType.None ||
                    this.ResourceCountRequiredForPaidConstruction_AI > 0)
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine("ResourceTypeRequiredForPaidConstruction defined for " + Type + " and should not be!", Verbosity.Displayed);
            }
            else
            {
                // A type open to paid construction by the AI or the player must have both a
                // resource and a positive AI count.
                if (this.ResourceTypeRequiredForPaidConstruction == PlanetRawResourceType.None ||
                    this.ResourceCountRequiredForPaidConstruction_AI <= 0)
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine("No ResourceTypeRequiredForPaidConstruction defined for " + Type, Verbosity.Displayed);
            }
            // A SortGroup of None would sort such records ahead of or among others arbitrarily, so
            // it is logged.
            if
                ( this.SortGroup == BuildingDisplayOnlySortGroup.None)
                    ZenmevelDebugging.ZenmevelDebugLogSingleLine("SortGroup not defined for " + Type + "!", Verbosity.Displayed);
                
            // Key is NodeBuildingType_Name_ followed by the enum name. ListByAlpha sorts by this
            // value within each SortGroup.
            this.Name = Language.Current.GetValue("NodeBuildingType_Name_" + this.Type);
            if (this.RelatedAcutianIndustry != AcutianIndustryType.None)
            {
                // Acutian industry Description: the format receives the localized industry name
                // and the benefit, and none of the effect lines in the else branch are added.
                this.Description = string.Format(Language.Current.GetValue("NodeBuildingType_AcutianDesc"), Language.Current.GetValue("AcutianIndustryType_" + RelatedAcutianIndustry), AcutianIndustryBenefit);
            }
            else
            {
                // These factors change the stored data, not only the text. RCI gains shrink to 80
                // percent and attitude changes grow to 120 percent, and only for non-Acutian
                // types.
                const float VanillaNerfFactor = 0.8f;
                const float VanillaAttitudeNerfFactor = 1.2f;
                

                this.Description = "";

                // Reads the local IsUnique, so whether this text appears depends on which of the
                // two flags a case set.
                if (IsUnique)
                {
                    this.Description += Language.Current.GetValue("NodeBuilding_DescUnique_" + this.Type);
                    this.Description += "\n";
                }

                //NERF VANILLA BUILDINGS
                for (int i = 0; i < RCIMonthlyGain.Length; i++)
                {
                    // Changes the stored value, so EcologyStation's 0.01 remains 0.008 in the
                    // field after construction. Zero entries are left untouched.
                    if (this.RCIMonthlyGain[(RCIBarType)i] != 0)
                    {
                        this.RCIMonthlyGain[(RCIBarType)i] *= VanillaNerfFactor;
                    }
                }

                if (this.IsCompatibilityAdjuster)
                {
                    this.Description += Language.Current.GetValue("NodeBuilding_IsCompatibilityAdjuster");
                    this.Description += "\n";
                }
                // Collects one localized fragment per non-zero bar. The fragments are joined with
                // no separator, so any spacing must come from the localized strings.
                string extraBuffDebuffsRCI = "";
                for (int i = 0; i < RCIMonthlyGain.Length; i++)
                {
                    if (this.RCIMonthlyGain[(RCIBarType)i] != 0)
                    {
                        // Formats the already scaled gain with up to three decimals, so 0.008
                        // prints as 0.008 and 0.264 as 0.264.
                        extraBuffDebuffsRCI += string.Format(Language.Current.GetValue("TechType_Part_RCIMonthlyGain_" + ((RCIBarType)i)), this.RCIMonthlyGain[(RCIBarType)i].ToString("0.###") );
                    }
                }
                // The line and its newline are added only when at least one bar has a gain.
                if (extraBuffDebuffsRCI != "")
                {
                    this.Description += extraBuffDebuffsRCI;
                    this.Description += "\n";
                }

                // Multiplies stored attitude changes by 1.2 before they are listed, so the field
                // keeps the scaled values, such as 0.36 for P3.
                for (int i = 0; i < AttitudeChangesMonthlyForNonOwnerRaces.Length; i++)
                {
                    if (this.AttitudeChangesMonthlyForNonOwnerRaces[i] != 0)
                    {
                        this.AttitudeChangesMonthlyForNonOwnerRaces[i] *= VanillaAttitudeNerfFactor;
                    }
                }

                // Created lazily, so types without attitude effects skip the sort and text
                // building.
                List<RefPair<RaceType, float>> list = null;
                for (int i = 0; i < AttitudeChangesMonthlyForNonOwnerRaces.Length; i++)
                {
                    if (this.AttitudeChangesMonthlyForNonOwnerRaces[i] != 0)
                    {
                        if (list == null)
                            list = new List<RefPair<RaceType, float>>();
                        list.Add(RefPair<RaceType, float>.Create((RaceType)i, AttitudeChangesMonthlyForNonOwnerRaces[i]));
                    }
                }
                if (list != null)
                {
                    // Sorts by change in descending order, so the largest gains come first and the
                    // deepest losses last. Equal changes fall back to comparing the race Name.
                    list.Sort(delegate(RefPair<RaceType, float> Left, RefPair<RaceType, float> Right)
                    {
                        int result = Right.RightItem.CompareTo(Left.RightItem);
                        if (result != 0)
                            return result;
                        else return Left.LeftItem.GetData().Name.CompareTo(Right.LeftItem.GetData().Name);
                    });
                    // Entries are joined with a comma in the color cccccc. The whole line ends by
                    // resetting the color tag to white.
                    string attitudeChangeText = "";
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (attitudeChangeText.Length > 0)
                            attitudeChangeText += "[#cccccc], ";
                        // Positive values use the Up template and negative values the Down
                        // template; zeros never reach the list. Each race is prefixed with its
                        // ColorHex before NamePlural, and the value is printed with up to two
                        // decimals.
                        if (list[i].RightItem > 0)
                            attitudeChangeText += string.Format(Language.Current.GetValue("TechType_Part_AttitudeChangesMonthly_Up"), list[i].RightItem.ToString("0.##"), list[i].LeftItem.GetData().ColorHex + list[i].LeftItem.GetData().NamePlural);
                        else
                            attitudeChangeText += string.Format(Language.Current.GetValue("TechType_Part_AttitudeChangesMonthly_Down"), list[i].RightItem.ToString("0.##"), list[i].LeftItem.GetData().ColorHex + list[i].LeftItem.GetData().NamePlural);
                    }
                    if (attitudeChangeText != "")
                    {
                        // The opening fragment, the race list and the white color reset form one
                        // line.
                        this.Description += Language.Current.GetValue("TechType_Part_AttitudeChangesMonthly_Start") + attitudeChangeText + "[#ffffff]";
                        this.Description += "\n";
                    }
                }
                // Prints the localized name of the bar whose negative trends this building halves,
                // for example Environmental for NuclearFusionPlants.
                if (this.HalvesNegativeTrendsOfThis != RCIBarType.None)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_HalvesNegativeTrendsOfThis"), this.HalvesNegativeTrendsOfThis.GetData().Name);
                    this.Description += "\n";
                }
                // Only increases are announced; a multiplier of 1 or below adds no line.
                if (this.EquilibriumPopulationMultiplier > 1f)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_EquilibriumPopulationMultiplier"), this.EquilibriumPopulationMultiplier.ToString("0.0#"));
                    this.Description += "\n";
                }
                if (this.IsTerraformingKit)
                {
                    // Reads the first required race, so a terraforming kit with an empty
                    // RequiredRaces would throw here.
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_IsTerraformingKit"), this.RequiredRaces[0].GetData().NamePlural);
                    this.Description += "\n";
                }
                if (this.LocalCitizenBombingResistance_Multiplier > 1f || this.LocalBuildingBombingResistance_Multiplier > 1f)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_BombingProtection"), this.LocalCitizenBombingResistance_Multiplier.ToString("0.0#"), this.LocalBuildingBombingResistance_Multiplier.ToString("0.0#"));
                    this.Description += "\n";
                }
                // Only positive damage is printed, using up to three decimals.
                if (this.DamageDoneToLocalEnemyArmadasEveryDay > 0)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_DamageDoneToLocalEnemyArmadasEveryDay"), this.DamageDoneToLocalEnemyArmadasEveryDay.ToString("0.0##"));
                    this.Description += "\n";
                }
                // Unlike the population multiplier above, any value other than exactly 1 is
                // listed, including reductions such as TheMire's 0.4.
                if (this.NonRoboticBirthMultiplier != 1.0f)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_NonRoboticBirthMultiplier"), this.NonRoboticBirthMultiplier.ToString("0.0##"));
                    this.Description += "\n";
                }
                if (this.RoboticAssemblyMultiplier != 1.0f)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_RoboticAssemblyMultiplier"), this.RoboticAssemblyMultiplier.ToString("0.0##"));
                    this.Description += "\n";
                }
                if (this.ShipConstructionSpeedMultiplier != 1.0f)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_ShipConstructionSpeedMultiplier"), this.ShipConstructionSpeedMultiplier.ToString("0.0##"));
                    this.Description += "\n";
                }
                // As with the other multipliers, a reduction such as TheMire's 0.3 is printed the
                // same way as a boost.
                if (this.LocalGroundCombat_Multiplier != 1.0f)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_LocalGroundCombatMultiplier"), this.LocalGroundCombat_Multiplier.ToString("0.0##"));
                    this.Description += "\n";
                }
                if (this.SystemWideGroundCombatMultiplier != 1.0f)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_SystemWideGroundCombatMultiplier"), this.SystemWideGroundCombatMultiplier.ToString("0.0##"));
                    this.Description += "\n";
                }
                if (this.SystemWideShipAttackMultiplier != 1.0f)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_SystemWideShipAttackMultiplier"), this.SystemWideShipAttackMultiplier.ToString("0.0##"));
                    this.Description += "\n";
                }
                if (this.ScientificResearchMultiplier != 1.0f)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_ScientificResearchMultiplier"), this.ScientificResearchMultiplier.ToString("0.0##"));
                    this.Description += "\n";
                }
                // Mines and processing plants name the boosted resource through its
                // GetData().Name.
                if (this.IsResourceMine)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_IsResourceMine"), this.BoostsResource.GetData().Name);
                    this.Description += "\n";
                }
                if (this.IsResourceProcessingPlant)
                {
                    this.Description += string.Format(Language.Current.GetValue("NodeBuilding_IsResourceProcessingPlant"), this.BoostsResource.GetData().Name);
                    this.Description += "\n";
                }
            }
            // Common tail for every described type. The cost line appears only when the AI count,
            // the player count and the resource are all set, which excludes Acutian industries and
            // types with no paid cost. For example, SolarShield prints 60000 and 30000 Perovskite.
            if (ResourceCountRequiredForPaidConstruction_AI > 0 && ResourceCountRequiredForPaidConstruction_Player > 0 && ResourceTypeRequiredForPaidConstruction != PlanetRawResourceType.None)
                this.Description += "\n" + string.Format(Language.Current.GetValue("NodeBuilding_ResourceCosts"), this.ResourceCountRequiredForPaidConstruction_AI, this.ResourceCountRequiredForPaidConstruction_Player, this.ResourceTypeRequiredForPaidConstruction.GetData().Name);
            this.Description += "\n";
            // The months line shows the AI time and then the player time, for example 5 and 18 for
            // VirtualRealityCenters.
            this.Description += string.Format(Language.Current.GetValue("NodeBuilding_MonthsToBuild"), this.MonthsToBuild_AI,this.MonthsToBuild_Player);
            // Appended on the same line as the months, separated by four spaces.
            if (this.RequiresNonFederation)
                this.Description += "    " + Language.Current.GetValue("NodeBuilding_RequiresNonFederation");
            // The IsUnique field, not the local, selects the unique wording. Otherwise
            // MaxPerPlanet is shown, for example 400 for a type that keeps the default.
            if (this.IsUnique)
                this.Description += "    " + Language.Current.GetValue("NodeBuilding_IsUnique");
            else
                this.Description += "    " + string.Format(Language.Current.GetValue("NodeBuilding_MaxPerPlanet"), this.MaxPerPlanet);
            this.Description += "\n";
            // Appended without a trailing newline, so the RCI losses text below continues the same
            // line when present. Types with 0 influence loss skip it.
            if (this.InfluenceLostWhenSabotaged > 0)
                this.Description += "    " + string.Format(Language.Current.GetValue("NodeBuilding_InfluenceLostWhenSabotaged"), this.InfluenceLostWhenSabotaged);
            string rciLossesText = "";
            // Lists each non-zero loss as the amount followed by the bar's display name, separated
            // by commas. SolarShield, for example, gives two entries of 50.
            for (int i = 0; i < RCILostOnSabotage.Length; i++)
            {
                if (this.RCILostOnSabotage[(RCIBarType)i] != 0)
                {
                    if (rciLossesText != "")
                        rciLossesText += ", ";
                    rciLossesText += this.RCILostOnSabotage[(RCIBarType)i] + " " + ((RCIBarType)i).GetData().Name;
                }
            }
            // A newline follows only when losses were listed. Otherwise the planet-type and race
            // requirements continue the same line.
            if (rciLossesText != "")
            {
                this.Description += string.Format(Language.Current.GetValue("NodeBuilding_RCILostWhenSabotaged"), rciLossesText);
                this.Description += "\n";
            }

            // Planet-type and race requirements are appended with leading spaces and no trailing
            // newline, and they end the Description.
            if (this.RequiresPlanetType.Count > 0)
            {
                string text = "";
                for (int i = 0; i < this.RequiresPlanetType.Count; i++)
                {
                    if (text.Length > 0)
                        text += ", ";
                    text += this.RequiresPlanetType[i].GetData().Name;
                }
                this.Description += "    " + string.Format(Language.Current.GetValue("NodeBuilding_RequiresPlanetType"), text);
            }
            if (this.RequiredRaces.Count > 0)
            {
                string text = "";
                for (int i = 0; i < this.RequiredRaces.Count; i++)
                {
                    if (text.Length > 0)
                        text += ", ";
                    text += this.RequiredRaces[i].GetData().Name;
                }
                // The wording tells the player whether capture by another race destroys or keeps
                // the building, chosen by DestroyedOnCaptureByRaceWhichCannotBuildIt.
                this.Description += "    " + string.Format(Language.Current.GetValue(DestroyedOnCaptureByRaceWhichCannotBuildIt ? "NodeBuilding_RequiresRaceType_Destroyed" : "NodeBuilding_RequiresRaceType_Retained"), text);
            }
        }
    }
    /// <summary>
    /// Sets the paid-construction resource and the AI count, and derives the player count as half
    /// the AI count rounded up. For example, 5000 gives 2500, 15000 gives 7500, and an odd count
    /// such as 5001 would give 2501. Calling it again overwrites all three fields.
    /// </summary>
    public void SetResourcesRequiredForPaidConstruction(PlanetRawResourceType ResourceType, int Count)
    {
        this.ResourceTypeRequiredForPaidConstruction = ResourceType;
        this.ResourceCountRequiredForPaidConstruction_AI = Count;
        this.ResourceCountRequiredForPaidConstruction_Player = Mathf.CeilToInt(Count / 2.0f);
    }

    /// <summary>
    /// Set before the loop runs. If a constructor throws, later calls to Initialize return
    /// immediately and the tables stay only partly filled.
    /// </summary>
    static bool HasInitialized = false;
    /// <summary>
    /// Builds every record and the derived static tables in one pass over the enum, then sorts
    /// ListByAlpha. Repeated calls return at once, so the tables are filled only once per run.
    /// </summary>
    public static void Initialize()
    {
        if (HasInitialized)
            return;
        HasInitialized = true;
        // Walks from None up to Length, excluding Length. None's record is stored in Lookup, but
        // its empty Name keeps it out of ListByAlpha.
        for (NodeBuildingType i = NodeBuildingType.None; i < NodeBuildingType.Length; i++)
        {
            NodeBuildingTypeData buildingType = new NodeBuildingTypeData(i);
            Lookup[(int)i] = buildingType;
            if (buildingType.Name.Length > 0)
                ListByAlpha.Add(buildingType);

            if (buildingType.ResourceTypeRequiredForPaidConstruction != PlanetRawResourceType.None)
            {
                if (MaxBuildingCostPerResource_AI[(int)buildingType.ResourceTypeRequiredForPaidConstruction] < buildingType.ResourceCountRequiredForPaidConstruction_AI)//we're figuring out what part of the budget this thing might occupy at maximum
                    MaxBuildingCostPerResource_AI[(int)buildingType.ResourceTypeRequiredForPaidConstruction] = buildingType.ResourceCountRequiredForPaidConstruction_AI;
            }
            // Only mines and plants set BoostsResource, and their flags decide which of the two
            // tables receives the record.
            if (buildingType.BoostsResource != PlanetRawResourceType.None)
            {
                if (buildingType.IsResourceProcessingPlant)
                    ResourceProcessingPlants[(int)buildingType.BoostsResource] = buildingType;
                if (buildingType.IsResourceMine)
                    ResourceMines[(int)buildingType.BoostsResource] = buildingType;
            }
            // A type joins a boost list when its multiplier is anything other than 1, so penalties
            // such as TheMire's are included too.
            if (buildingType.LocalGroundCombat_Multiplier != 1.0f)
            {
                LocalGroundCombatBoosts.Add(buildingType);
            }
            if (buildingType.ScientificResearchMultiplier != 1.0f)
            {
                ScienceBoosts.Add(buildingType);
            }
            if (buildingType.SystemWideGroundCombatMultiplier != 1.0f)
            {
                SystemWideGroundCombatBoosts.Add(buildingType);
            }
            if (buildingType.SystemWideShipAttackMultiplier != 1.0f)
            {
                SystemWideShipAttackBoosts.Add(buildingType);
            }
        }
        // Sorts by the SortGroup enum value, then by localized Name using string.CompareTo, which
        // is culture-sensitive.
        ListByAlpha.Sort(delegate(NodeBuildingTypeData Left, NodeBuildingTypeData Right)
        {
            int result = Left.SortGroup.CompareTo(Right.SortGroup);
            if (result != 0)
                return result;
            return Left.Name.CompareTo(Right.Name);
        });
    }

    public void PreloadAllImages()
    {
    }

    /// <summary>
    /// Decides whether this building type may be started on Node. Checks run in a fixed order and
    /// return false at the first failed rule: tech sentinel, per-node cap, tech, planet type, owner
    /// race, game time, world uniqueness, alliance, random eligibility, owner state, prerequisite
    /// counts, resource income, and finally the per-type conditions. IgnoreTechRequirements skips
    /// only the ResearchedTechs test.
    /// </summary>
    public bool GetIsValidFor(MetaMapNode Node, bool IsForRandomConstruction, bool IgnoreTechRequirements)
    {
        // TechType.Length acts as a never-buildable marker. It is checked before
        // IgnoreTechRequirements, so it still applies when tech requirements are ignored.
        if (this.TechPrereq == TechType.Length)
            return false;
        // Node.Buildings counts existing copies of this type on the node. With MaxPerPlanet 1, one
        // existing copy blocks another.
        if (this.MaxPerPlanet > 0 && this.MaxPerPlanet <= Node.Buildings[this.Type])
            return false;
        if (!IgnoreTechRequirements)
        {
            if (this.TechPrereq != TechType.None && !Node.Owner.State.ResearchedTechs.Contains(this.TechPrereq))
                return false;
        }
        // Compares against the node's own planet type, not the owner's preferences.
        if (this.RequiresPlanetType.Count > 0 && !this.RequiresPlanetType.Contains(Node.PlanetTypeData.Type))
            return false;
        // The owner's race Type must be in the list. For example, UndergroundTunnels is refused
        // for every owner except Thoraxian.
        if (this.RequiredRaces.Count > 0 && !this.RequiredRaces.Contains(Node.Owner.Type))
            return false;
        // For example, RequiresGameSecond 7200 blocks the type until GetGameSecond() reaches 7200.
        if (this.RequiresGameSecond > 0 && World.Instance.GetGameSecond() < this.RequiresGameSecond)
            return false;
        // Uses the IsUnique field, so types that set only the local flag skip this world-wide
        // check.
        if (this.IsUnique && World.Instance.GetBuildingExistsOrIsUnderConstructionAnywhere(this.Type, true))
            return false;
        if (this.RequiresNonFederation && Node.Owner.State.CurrentAlliance == AllianceType.Federation)
            return false;
        if (this.NotEligibleForRandomConstruction && IsForRandomConstruction)
            return false;

        // Owners under betrayal control or Obscura invasion cannot start Acutian industry
        // buildings or attitude buildings.
        if (Node.Owner.State.IsBetrayalControlledRace || Node.Owner.State.IsObscuraInvadedRace)
        {
            if (this.RelatedAcutianIndustry != AcutianIndustryType.None)
                return false;
            if (this.AttitudeChangesMonthlyForNonOwnerRace_Type_Neg != AttitudeFactorType.None)
                return false;
            if (this.AttitudeChangesMonthlyForNonOwnerRace_Type_Pos != AttitudeFactorType.None)
                return false;
        }

        if (this.RequiresMoreOfTypeThanMe != NodeBuildingType.None)
        {
            // Counts are compared per node, and equal counts fail, so each new plant needs more
            // existing mines than existing plants.
            if (Node.Buildings[this.RequiresMoreOfTypeThanMe] <= Node.Buildings[this.Type])
                return false;
        }

        // Random construction skips a resource building once the node already earns 4000 or more
        // of that resource per month directly. Paid construction has no such cap.
        if (this.BoostsResource != PlanetRawResourceType.None && IsForRandomConstruction)
        {
            if (Node.GetMonthlyDirectResourceIncome(BoostsResource) >= 4000)
                return false;
        }

        switch (this.Type)
        {
            case NodeBuildingType.SolarShield:
            case NodeBuildingType.SolettaArray:
                // SolarShield and SolettaArray are refused once the owner's compatibility with
                // this planet type is already 1 or more.
                if (Node.Owner.Compatibility[Node.PlanetTypeData.Type] >= 1)
                    return false;
                break;
            case NodeBuildingType.PeltianAsteroidPerturber:
                // The Peltian perturber needs the owner to be attacking someone or to be under
                // attack, and also needs Environmental compatibility of at least 1 for this node.
                if (!Node.Owner.State.GetIsAttackingAny() && !Node.Owner.State.GetIsUnderAttack())
                    return false;
                if (Node.Owner.State.GetCompatibilityFor(RCIBarType.Environmental, Node, RCIImpact.TooNicheToCareAboutIndividuallyReporting_CompatibilityValue) < 1)
                    return false;
                break;
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Acutian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Andor:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Boarine:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Burlust:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Skylaxian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Thoraxian:
            case NodeBuildingType.EvucksPsyopsBroadcastTower_Peltian:
                // Each tower variant targets one race, and the owner's attitude toward that race
                // must be -100 or lower.
                RaceType requiredRace = World.Instance.GetRaceForEvucksTower(this.Type);
                if (Node.Owner.State.GetAttitude(requiredRace) > -100)
                    return false;
                break;
            case NodeBuildingType.SkylaxianCyberwarfareFacility:
                bool foundEligibleTarget = false;
                // The callback cannot stop the iteration, so the flag makes every remaining call
                // return at once. A valid target must be robotic, must not share a non-None
                // alliance with the owner, and must be viewed at -100 or lower.
                World.Instance.DoForRacesMeeting(null, delegate(RaceState race)
                {
                    if (foundEligibleTarget)
                        return;
                    if (!race.TypeData.IsRobotic)
                        return;
                    // An alliance of None never counts as shared, even when the owner's alliance
                    // is also None.
                    if (race.CurrentAlliance != AllianceType.None)
                        if (race.CurrentAlliance == Node.Owner.State.CurrentAlliance)
                            return;
                    if (Node.Owner.State.GetAttitude(race.TypeData.Type) > -100)
                        return;
                    foundEligibleTarget = true;
                });
                if (!foundEligibleTarget)
                    return false;
                break;
            case NodeBuildingType.ThoraxianSearchAndDestroyCommandCenter:
                // Refused while the owner holds fewer than two planets.
                if (Node.Owner.State.GetNumberOfOwnedPlanets() < 2)
                    return false;
                break;
            case NodeBuildingType.AcutianIndustrialSabotageLaunchpad:
                bool foundBadEconPlanet = false;
                // Valid only if at least one of the owner's planets has a negative Economic RCI
                // impact. The flag again short-circuits the remaining callbacks.
                Node.Owner.State.DoForPlanets(delegate (MetaMapNode planet)
                {
                    if (foundBadEconPlanet)
                        return;
                    if (planet.GetRCIImpact(RCIBarType.Economic, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) >= 0)
                        return;
                    foundBadEconPlanet = true;
                });
                if (!foundBadEconPlanet)
                    return false;
                break;
            case NodeBuildingType.BoarineIsolationShield:
                bool foundTroll = false;
                // Any met race that the owner regards at -50 or lower makes the shield valid.
                // Unlike the Skylaxian check, alliances and robotic status do not matter here.
                World.Instance.DoForRacesMeeting(null, delegate (RaceState race)
                {
                    if (foundTroll)
                        return;
                    if (Node.Owner.State.GetAttitude(race.TypeData.Type) > -50)
                        return;
                    foundTroll = true;
                });
                if (!foundTroll)
                    return false;
                break;
            default:
                break;
        }
        return true;
    }
    /// <summary>
    /// Runs the monthly effect of one building on Node; types without a case do nothing. Periodic
    /// effects are selected by the remainder of Month, so Month 0 triggers every periodic case.
    /// </summary>
    public void DoBuildingMonthLogic(MetaMapNode Node, int Month)
    {
        switch (this.Type)
        {
            case NodeBuildingType.NuclearFusionPlants:
                // Every ninth month, if Node's Environmental impact is negative, shifts
                // Environmental by +5. Prediction mode is never used here.
                if (Month % 9 == 0)
                {
                    if (Node.GetRCIImpact(RCIBarType.Environmental, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) < 0)
                        Node.ShiftRCIValue(RCIBarType.Environmental, 5, false);
                }
                break;
            case NodeBuildingType.VirtualRealityCenters:
                // Every sixth month, adds +1 Public Order when that bar's impact is negative.
                if (Month % 6 == 0)
                    if (Node.GetRCIImpact(RCIBarType.PublicOrder, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) < 0)
                        Node.ShiftRCIValue(RCIBarType.PublicOrder, 1, false);
                break;
            case NodeBuildingType.PeltianAsteroidPerturber:
                // Countdown held in MonthsUntilNextRogueAsteroidOrThoraxianHunter. At 0 it is
                // re-rolled with NextInclus(30, 90); otherwise it drops by one, and on reaching 0
                // it spawns. The following month sees 0 again and re-rolls, so a roll of 30 spawns
                // 30 months later and the countdown restarts one month after that.
                if (Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter == 0)
                    Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter = Configuration.PermanentRandom.NextInclus(30, 90);
                else
                {
                    Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter--;
                    if (Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter == 0)
                    {
                        // Picks one of World.Instance.PotentialPirateSpawnPoints with Next(0,
                        // Count) and creates the rogue asteroid there through
                        // CreateNewOnServerOnly, owned by Node.Owner.
                        MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.RogueAsteroid, World.Instance.PotentialPirateSpawnPoints[Configuration.PermanentRandom.Next(0, World.Instance.PotentialPirateSpawnPoints.Count)].ToVector2(),  Node.Owner);
                    }
                }
                break;
            case NodeBuildingType.ThoraxianSearchAndDestroyCommandCenter:
                // Uses the same countdown on the same node field as the perturber, but the hunter
                // fleet spawns at the node's own Location.
                if (Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter == 0)
                    Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter = Configuration.PermanentRandom.NextInclus(30, 90);
                else
                {
                    Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter--;
                    if (Node.MonthsUntilNextRogueAsteroidOrThoraxianHunter == 0)
                    {
                        MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.ThoraxianHunterFleet, Node.Location, Node.Owner);
                    }
                }
                break;
            case NodeBuildingType.AcutianIndustrialSabotageLaunchpad:
                // Every month, each planet that is not owned by this owner and is not in the same
                // non-None alliance loses 1 Economic. There is no prediction mode.
                World.Instance.DoForPlanets(delegate (MetaMapNode planet)
                {
                    if (planet.Owner == Node.Owner)
                        return;
                    if (planet.Owner.State.CurrentAlliance != AllianceType.None)
                        if (planet.Owner.State.CurrentAlliance == Node.Owner.State.CurrentAlliance)
                            return;

                    planet.ShiftRCIValue(RCIBarType.Economic, -1, false);
                });
                break;
            case NodeBuildingType.WirelessCommunicationsInfrastructure:
                // Adds +1 Public Order every twentieth month regardless of the bar's current
                // impact.
                if (Month % 20 == 0)
                    Node.ShiftRCIValue(RCIBarType.PublicOrder, 1, false);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Applies the effects of sabotaging one building: records the month, charges influence when
    /// the player did it, then shifts the node's RCI bars. DoPredictionOnly is passed on to
    /// ShiftInfluence and ShiftRCIValue, but LastDateSabotaged,
    /// InfluenceChangeFromAcutianBuildingsDestroyed and the random draws are updated or consumed
    /// regardless.
    /// </summary>
    public void DoSabotageConsequences(MetaMapNode Node, bool FromPlayerSabotage, bool DoPredictionOnly)
    {
        Node.LastDateSabotaged = World.Instance.SolarMonths;
        if (FromPlayerSabotage)
        {
            // Acutian industry buildings use a chance-based influence loss that scales with the
            // node's industry value, instead of InfluenceLostWhenSabotaged.
            if (this.RelatedAcutianIndustry != AcutianIndustryType.None)
            {
                float howBiga = Node.GetAcutianIndustryValue(this.RelatedAcutianIndustry);
                // This first roll gates everything below. With an industry value of 40, a draw
                // from Next(0, 100) of 40 or below proceeds.
                if (Configuration.PermanentRandom.Next(0, 100) <= howBiga)
                {
                    // With a CEO, a second draw below 0.75 times the value costs CeilToInt(value /
                    // 10) influence as ActsOfTerrorism. For a value of 40, a draw below 30 costs
                    // 4.
                    if (Node.GetHasAcutianCEOForIndustry(this.RelatedAcutianIndustry))
                    {
                        if (Configuration.PermanentRandom.Next(0, 100) < howBiga * 0.75)
                        {
                            int influenceLost = Mathf.CeilToInt(howBiga / 10f);
                            Node.Owner.State.ShiftInfluence(InfluenceFactorType.ActsOfTerrorism, influenceLost, DoPredictionOnly);
                            // Running total kept on the node, added to even in prediction mode.
                            Node.InfluenceChangeFromAcutianBuildingsDestroyed += influenceLost;
                        }
                    }
                    else if (Configuration.PermanentRandom.Next(0, 100) < howBiga * 0.25)
                    {
                        // Without a CEO, a draw below 0.25 times the value costs CeilToInt(value /
                        // 20). For a value of 40, that means a draw below 10 and a loss of 2.
                        int influenceLost = Mathf.CeilToInt(howBiga / 20f);
                        Node.Owner.State.ShiftInfluence(InfluenceFactorType.ActsOfTerrorism, influenceLost, DoPredictionOnly);
                        Node.InfluenceChangeFromAcutianBuildingsDestroyed += influenceLost;
                    }
                    else if (Configuration.PermanentRandom.Next(0, 100) < howBiga * 0.15)
                    {
                        // Only if that draw fails, a fresh draw below 0.15 times the value costs
                        // CeilToInt(value / 25) as BackhandedDiplomacy. For a value of 40, that
                        // means a draw below 6 and a loss of CeilToInt(1.6) = 2.
                        int influenceLost = Mathf.CeilToInt(howBiga / 25f);
                        Node.Owner.State.ShiftInfluence(InfluenceFactorType.BackhandedDiplomacy, influenceLost, DoPredictionOnly);
                        Node.InfluenceChangeFromAcutianBuildingsDestroyed += influenceLost;
                    }
                }
            }
            else
            {
                // Other buildings charge GetInfluenceLostWhenSabotaged, which returns -5 for a
                // SolarShield or SolettaArray whose owner is already compatible with the planet
                // type.
                Node.Owner.State.ShiftInfluence(InfluenceFactorType.ActsOfTerrorism, GetInfluenceLostWhenSabotaged(Node), DoPredictionOnly);
            }
        }
        switch (this.Type)
        {
            case NodeBuildingType.SolarShield:
            case NodeBuildingType.SolettaArray:
                // When the owner is already compatible with this planet type, sabotaging either
                // building gives +40 Medical and returns before the RCILostOnSabotage losses are
                // applied.
                if (Node.Owner.Compatibility[Node.PlanetTypeData.Type] >= 1)
                {
                    Node.ShiftRCIValue(RCIBarType.Medical, 40, DoPredictionOnly);
                    return;
                }
                break;
        }
        // Each non-zero loss is negated, so SolarShield's 50 Economic and 50 Public Order become
        // shifts of -50 each.
        for (RCIBarType i = RCIBarType.Economic; i < RCIBarType.Length; i++)
            if (this.RCILostOnSabotage[i] != 0)
                Node.ShiftRCIValue(i, -this.RCILostOnSabotage[i], DoPredictionOnly);
    }
    /// <summary>
    /// Returns the configured influence loss, except that SolarShield and SolettaArray return -5
    /// when the owner's compatibility with the planet type is at least 1. This matches the branch
    /// in DoSabotageConsequences.
    /// </summary>
    public int GetInfluenceLostWhenSabotaged(MetaMapNode Node)
    {
        switch (this.Type)
        {
            case NodeBuildingType.SolarShield:
            case NodeBuildingType.SolettaArray:
                if (Node.Owner.Compatibility[Node.PlanetTypeData.Type] >= 1)
                {
                    return -5;
                }
                break;
        }
        return this.InfluenceLostWhenSabotaged;
    }
    /// <summary>
    /// Ratio of the nominal player build time to the tech-adjusted one. For example, 40 nominal
    /// months finished in 30 effective months gives about 1.333. Returns 1 when either value is 0
    /// or less, or when techs change nothing.
    /// </summary>
    public float GetEffectiveRewardMultiplierPerMonth()
    {
        // Uses the player's techs and RaceType.None, so the result reflects the player rather than
        // any node's owner.
        int effective = World.Instance.GetManufacturingEffectiveMonths(MonthsToBuild_Player, World.Instance.PlayerTechs, RaceType.None);
        if (effective <= 0 || MonthsToBuild_Player <= 0)
            return 1.0f;
        if (effective == MonthsToBuild_Player)
            return 1.0f;
        return (float)MonthsToBuild_Player / (float)effective;
    }
    /// <summary>
    /// Returns how the MonthsToBuild_Player time would be modified by researched techs.
    /// </summary>
    public int GetEffectiveDispatchDurationToBuild()
    {
        return World.Instance.GetManufacturingEffectiveMonths(MonthsToBuild_Player, World.Instance.PlayerTechs, RaceType.None);
    }
    /// <summary>
    /// Convenience overload that discards both the worker count and the months saved.
    /// </summary>
    public float GetExpectedBuildingDispatchDurationWithConstructionWorkers(MetaMapNode Node)
    {
        float unused;
        return GetExpectedBuildingDispatchDurationWithConstructionWorkers(Node, out unused);
    }
    /// <summary>
    /// Discards only the months-saved output.
    /// </summary>
    public float GetExpectedBuildingDispatchDurationWithConstructionWorkers(MetaMapNode Node, out float NumberOfWorkersThatWouldBeConsumed)
    {
        float unused;
        return GetExpectedBuildingDispatchDurationWithConstructionWorkers(Node, out NumberOfWorkersThatWouldBeConsumed, out unused);
    }
    /// <summary>
    /// Returns the remaining months after partial progress, rounded up, then shortened by
    /// contracted construction workers down to a floor of 1 month. It only reports how many workers
    /// would be used; it does not consume them.
    /// </summary>
    public float GetExpectedBuildingDispatchDurationWithConstructionWorkers(MetaMapNode Node, out float NumberOfWorkersThatWouldBeConsumed, out float MonthsThatWouldBeSaved)
    {
        // For example, 40 effective months with 12.5 already completed gives CeilToInt(27.5) = 28.
        float result = Mathf.CeilToInt(GetEffectiveDispatchDurationToBuild() - Node.PartialConstructionDispatchProgress[this.Type]);
        // At 1 month or less nothing can be saved, so both outputs are 0 and the remainder is
        // returned unchanged.
        if (result > 1)
        {
            // Months above the 1-month floor; with 28 months remaining this is 27.
            float neededWorkers = result - 1;
            float savedMonthsPerWorker = GetMonthsSavedPerConstructionWorker();
            float maxThatCanBeSpent = neededWorkers / savedMonthsPerWorker;
            // Limited by the player's contracted workers. Ten workers save 10 months, leaving 18;
            // fifty workers are capped at 27, leaving 1.
            NumberOfWorkersThatWouldBeConsumed = (float)Math.Min(maxThatCanBeSpent, World.Instance.PlayerContractedConstructionWorkers);
            MonthsThatWouldBeSaved = NumberOfWorkersThatWouldBeConsumed * savedMonthsPerWorker;
            // This cap keeps the result at 1 month or more, whatever
            // GetMonthsSavedPerConstructionWorker returns.
            if (MonthsThatWouldBeSaved > neededWorkers)
                MonthsThatWouldBeSaved = neededWorkers;
            result -= MonthsThatWouldBeSaved;
        }
        else
        {
            NumberOfWorkersThatWouldBeConsumed = 0;
            MonthsThatWouldBeSaved = 0;
        }
        return result;
    }
    /// <summary>
    /// Fixed at 1 month per worker, which makes the worker count and the months saved equal in the
    /// method above.
    /// </summary>
    public static float GetMonthsSavedPerConstructionWorker()
    {
        return 1;
    }
}
