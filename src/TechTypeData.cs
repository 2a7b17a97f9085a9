/*
 * Builds one data record per research technology, filling its effects, costs, race limits and
 * localized text from a large switch over the tech enum, and then answers the research checks made
 * for a race or the player. Initialize constructs a record for every enum value and stores it in
 * Lookup. It also keeps a display-ordered Sorted list and a GroundCombatBoosts list. In a second
 * pass over Sorted it expands each tech's direct prerequisites into the full transitive set and
 * pushes prerequisite year limits and race exclusions down onto the dependent tech. The instance
 * methods combine that derived state with World.Instance and a RaceState to collect blocking
 * reasons, test eligibility and turn the base month cost into effective months. Two of them hand
 * back shared static lists that are cleared on their next call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DateTime = System.DateTime;

/// <summary>
/// There is one instance per TechType. Most fields are readonly and set only in the constructor,
/// but RequiredPreviousTechCount and MinYearForResearchStart stay writable because Initialize
/// rewrites both after construction.
/// </summary>
public class TechTypeData {
  /// <summary>
  /// This is the display name. Ship upgrade techs get it from a formatted template inside the
  /// switch, and every other real tech falls back to the TechType_Name_ key after the switch. None
  /// and Length keep the empty string.
  /// </summary>
  public readonly string Name = "";
  public readonly string Description = "";
  public readonly TechType Type;
  /// <summary>
  /// These are the prerequisites named directly in the constructor switch. Initialize sorts them
  /// and expands them into AllPrerequisites.
  /// </summary>
  public readonly List<TechType> DirectPrerequisites = new List<TechType>();
  /// <summary>
  /// Initialize builds the full transitive prerequisite set here. Until it runs the list is empty,
  /// so the prerequisite loops in the check methods report nothing missing.
  /// </summary>
  public readonly List<TechType> AllPrerequisites = new List<TechType>();
  /// <summary>
  /// This is set only for Unique-scale ship upgrades. Together with CanBeDirectlyResearched it
  /// decides whether the constructor expects a PriorityGroup.
  /// </summary>
  public readonly bool RacesWillNotChooseToResearchOnTheirOwn;
  /// <summary>
  /// When this is false, the check method reports CV_TechCannotBeDirectlyResearched unless the
  /// caller passes SkipNotAllowingDirectResearch. GetMayEverBeResearchedBy rejects such a tech on
  /// the same terms unless the race already holds it.
  /// </summary>
  public readonly bool CanBeDirectlyResearched;
  /// <summary>
  /// Lists the races this tech excludes. The SetEligibleRaces helpers fill it in the constructor,
  /// and Initialize extends it with every prerequisite's exclusions.
  /// </summary>
  public readonly List<RaceType> IneligibleRaces = new List<RaceType>();
  /// <summary>
  /// Holds every race not in IneligibleRaces, computed last in Initialize. GetMayEverBeResearchedBy
  /// treats an empty list as no restriction at all.
  /// </summary>
  public readonly List<RaceType> FinalEligibleRaces = new List<RaceType>();
  /// <summary>
  /// Gives the minimum number of researched techs a race or the player must hold. Initialize may
  /// raise it to a prerequisite's count, then resets it to 0 when the full prerequisite set is at
  /// least that large. A value of 0 disables both count checks.
  /// </summary>
  public int RequiredPreviousTechCount = 0;
  public readonly bool PreventsFloodingDeaths;
  public readonly bool IsAutoLearnedAsSoonAsBecomesAvailableToRace;
  /// <summary>
  /// Holds the monthly gain per bar. The constructor multiplies every positive entry by 0.8 in
  /// place before describing it, so the stored value is the scaled one; for example, 0.02 becomes
  /// 0.016.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_RCIBarType<float> RCIMonthlyGain = new ZenmevelEnumIndexedArray_RCIBarType<float>( RCIBarType.Length );
  /// <summary>
  /// The multipliers below default to 1.0, the neutral value. The description gains a line only for
  /// those that end above 1.0, so reductions such as a 0.8 death rate add no text.
  /// </summary>
  public readonly float ScientificResearchMultiplier = 1.0f;
  public readonly float DeathRateMultiplier = 1.0f;
  public readonly float BirthRateMultiplier = 1.0f;
  public readonly float GroundCombatMultiplier = 1.0f;
  public readonly float OrbitalBombardmentMultiplier = 1.0f;
  /// <summary>
  /// Holds one flag per bar. Each true entry appends the matching
  /// TechType_Part_HalvesNegativeTrendsOf_ text to the description.
  /// </summary>
  public readonly ZenmevelEnumIndexedArray_RCIBarType<bool> HalvesNegativeTrendsOfThis = new ZenmevelEnumIndexedArray_RCIBarType<bool>( RCIBarType.Length );
  /// <summary>
  /// Only this value is set per tech. The _Shield companion below is derived from it in the
  /// constructor when it exceeds 1.0.
  /// </summary>
  public readonly float ShipMultiplier_AttackForAI_DefenseForPlayer = 1.0f;
  /// <summary>
  /// Derived as half of the base multiplier's excess over 1.0, plus 1.0: 1.3 gives 1.15 and 1.8
  /// gives 1.4. It stays 1.0 when the base multiplier is not above 1.0.
  /// </summary>
  public readonly float ShipMultiplier_AttackForAI_DefenseForPlayer_Shield = 1.0f;
  public readonly float ScienceOutpostBenefitMultiplier = 1.0f;
  public readonly float ShipConstructionSpeedMultiplier = 1.0f;
  public readonly float OutpostAndBuildingConstructionSpeedMultiplier = 1.0f;
  /// <summary>
  /// Only MindReading assigns this. Every other tech keeps the enum's default value, and the
  /// description adds a doubling line only when this differs from RCIBarType.None.
  /// </summary>
  public readonly RCIBarType DoublesPositiveTrends;
  public readonly int MinimumCreditForPlayer = 0;
  /// <summary>
  /// ShipScale.Length means no ship-scale boost. Only the Mark hull and weapon upgrades set a real
  /// scale, and the scientist estimate doubles months saved per scientist whenever this is not
  /// Length.
  /// </summary>
  public readonly ShipScale SpecialBoostForScale = ShipScale.Length;
  public readonly float SpecialBoost_AttackMultiplier = 1f;
  public readonly float SpecialBoost_HullMultiplier = 1f;
  public readonly float SpecialBoost_ShieldMultiplier = 1f;
  /// <summary>
  /// The upgrade branch sets this from the enum name's numeral, 2 through 7. It stays 1 for every
  /// other tech.
  /// </summary>
  public readonly int SpecialBoost_MarkLevel = 1;
  /// <summary>
  /// Base research cost in months, before world, race, black-market and scientist adjustments. A
  /// value left at 0 triggers a debug log in the constructor.
  /// </summary>
  public readonly int MonthsRequiredForDispatchResearch = 0;
  /// <summary>
  /// Normal for most techs, None for the None and Length placeholders, and ShipUpgrade for the Mark
  /// upgrades.
  /// </summary>
  public readonly TechResearchCategory ResearchCategory;
  /// <summary>
  /// Primary key for ordering Sorted and every prerequisite list. The Mark upgrade branch also
  /// switches on it to pick multipliers, prerequisites, years and costs.
  /// </summary>
  public DisplayOnlySortGroup SortGroup = DisplayOnlySortGroup.None;
  public readonly bool OnlyForBetrayalControlledRace = false;
  public readonly int IncreasesBetrayalControlledRaceArmadaCap = 0;
  /// <summary>
  /// The constructor logs when a directly researchable tech that races may pick on their own lacks
  /// a group. It also logs when any other tech has one.
  /// </summary>
  public TechnologyPriorityType PriorityGroup = TechnologyPriorityType.None;
  /// <summary>
  /// Gives the earliest solar year in which research may start. Initialize raises it to the largest
  /// value among all prerequisites.
  /// </summary>
  public int MinYearForResearchStart = 0;
  /// <summary>
  /// Works in two phases. The switch sets per-tech values; then, unless the type is None or Length,
  /// shared steps fill the name and description, log missing configuration, derive the shield
  /// multiplier and rescale RCI gains. Every TechType needs a case, since the default branch
  /// throws.
  /// </summary>
  public TechTypeData( TechType Type ) {
    this.Type = Type;
    this.ResearchCategory = TechResearchCategory.Normal;
    // Cleared only for None and Length, which skip all localization, derivation and validation
    // after the switch.
    bool ProcessDescriptionAndNameForLanguage = true;
    switch ( this.Type ) {
      case TechType.None:
      case TechType.Length:
        ProcessDescriptionAndNameForLanguage = false;
        this.ResearchCategory = TechResearchCategory.None;
        break;
      case TechType.SolettaArray:
        this.SortGroup = DisplayOnlySortGroup.MajorPlanetaryStructures;
        this.PriorityGroup = TechnologyPriorityType.MajorStructures;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 200;
        break;
      case TechType.WirelessCommunications:
        this.SortGroup = DisplayOnlySortGroup.PlanetaryImprovement;
        this.PriorityGroup = TechnologyPriorityType.PlanetaryImprovement;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 20;
        // The Except helper adds only the named races to IneligibleRaces, so here only Thoraxian
        // and Burlust are excluded.
        this.SetEligibleRacesExcept( RaceType.Thoraxian, RaceType.Burlust );
        this.HalvesNegativeTrendsOfThis[RCIBarType.PublicOrder] = true;
        this.MonthsRequiredForDispatchResearch = 20;
        break;
      case TechType.GeneSplicing:
        this.SortGroup = DisplayOnlySortGroup.PlanetaryImprovement;
        this.PriorityGroup = TechnologyPriorityType.PlanetaryImprovement;
        this.CanBeDirectlyResearched = true;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.HalvesNegativeTrendsOfThis[RCIBarType.Medical] = true;
        this.MonthsRequiredForDispatchResearch = 20;
        this.MinYearForResearchStart = 18;
        break;
      case TechType.SaferNuclearPowerGeneration:
        this.SortGroup = DisplayOnlySortGroup.Safety;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 40;
        this.MinYearForResearchStart = 27;
        break;
      // AntiGravSuit and PersonalJetPacks give the same effects to complementary race sets. The
      // suit excludes Acutian and Andor, while the jet packs allow only those two.
      case TechType.AntiGravSuit:
        this.SortGroup = DisplayOnlySortGroup.Safety;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.PreventsFloodingDeaths = true;
        this.RCIMonthlyGain[RCIBarType.Economic] = 0.02f;
        this.MonthsRequiredForDispatchResearch = 20;
        this.MinYearForResearchStart = 12;
        break;
      case TechType.PersonalJetPacks:
        this.SortGroup = DisplayOnlySortGroup.Safety;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        // SetEligibleRaces is the inverse helper: every race in the scanned range that is not
        // named becomes ineligible.
        this.SetEligibleRaces( RaceType.Acutian, RaceType.Andor );
        this.PreventsFloodingDeaths = true;
        this.RCIMonthlyGain[RCIBarType.Economic] = 0.02f;
        this.MonthsRequiredForDispatchResearch = 20;
        this.MinYearForResearchStart = 12;
        break;
      case TechType.QuantumComputers:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitaryPower;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryPower;
        this.CanBeDirectlyResearched = true;
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.3f;
        this.DirectPrerequisites.Add( TechType.AdvancedSubAtomicTheory );
        this.MonthsRequiredForDispatchResearch = 140;
        this.MinYearForResearchStart = 9;
        break;
      case TechType.LabgrownMeat:
        this.SortGroup = DisplayOnlySortGroup.PopulationGrowth;
        this.PriorityGroup = TechnologyPriorityType.PopulationGrowth;
        this.CanBeDirectlyResearched = true;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.MonthsRequiredForDispatchResearch = 40;
        break;
      case TechType.NanoRepairBots:
        this.SortGroup = DisplayOnlySortGroup.PopulationGrowth;
        this.PriorityGroup = TechnologyPriorityType.PopulationGrowth;
        this.CanBeDirectlyResearched = true;
        this.BirthRateMultiplier = 1.2f;
        this.DeathRateMultiplier = 0.8f;
        this.MonthsRequiredForDispatchResearch = 200;
        // The prerequisite IndustrialNanoRobotics allows only Acutian and Andor. Initialize copies
        // its exclusions here, so this tech ends up limited to those two races as well.
        this.DirectPrerequisites.Add( TechType.IndustrialNanoRobotics );
        break;
      case TechType.DigitalSentience:
        this.SortGroup = DisplayOnlySortGroup.PlanetaryImprovement;
        this.PriorityGroup = TechnologyPriorityType.PlanetaryImprovement;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 40;
        this.RCIMonthlyGain[RCIBarType.Economic] = 0.03f;
        this.RCIMonthlyGain[RCIBarType.PublicOrder] = 0.03f;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        break;
      case TechType.MoreCompactLivingQuarters:
        this.SortGroup = DisplayOnlySortGroup.PopulationGrowth;
        this.PriorityGroup = TechnologyPriorityType.PopulationGrowth;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 200;
        this.MinYearForResearchStart = 18;
        this.SetEligibleRacesExcept( RaceType.Boarine );
        break;
      case TechType.FasterSateliteCommunications:
        this.SortGroup = DisplayOnlySortGroup.ScienceBoost;
        this.PriorityGroup = TechnologyPriorityType.ScienceBoost;
        this.CanBeDirectlyResearched = true;
        this.ScienceOutpostBenefitMultiplier = 1.3f;
        this.ScientificResearchMultiplier = 1.2f;
        this.MonthsRequiredForDispatchResearch = 120;
        break;
      case TechType.VirtualReality:
        this.SortGroup = DisplayOnlySortGroup.Buildings;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 20;
        this.MinYearForResearchStart = 27;
        this.SetEligibleRacesExcept( RaceType.Burlust, RaceType.Thoraxian );
        break;
      case TechType.NanoTubes:
        this.SortGroup = DisplayOnlySortGroup.GroundMilitary;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.Nanometallurgy );
        this.GroundCombatMultiplier = 1.1f;
        this.MonthsRequiredForDispatchResearch = 75;
        this.MinYearForResearchStart = 27;
        break;
      case TechType.NuclearFusion:
        this.SortGroup = DisplayOnlySortGroup.Buildings;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.SaferNuclearPowerGeneration );
        this.MonthsRequiredForDispatchResearch = 80;
        this.MinYearForResearchStart = 36;
        break;
      case TechType.AutomatedPersonalVehicles:
        this.SortGroup = DisplayOnlySortGroup.Buildings;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 40;
        this.MinYearForResearchStart = 36;
        this.SetEligibleRacesExcept( RaceType.Thoraxian );
        break;
      case TechType.MindReading:
        this.SortGroup = DisplayOnlySortGroup.PlanetaryImprovement;
        this.PriorityGroup = TechnologyPriorityType.PlanetaryImprovement;
        this.CanBeDirectlyResearched = true;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.DoublesPositiveTrends = RCIBarType.PublicOrder;
        this.GroundCombatMultiplier = 1.25f;
        this.MonthsRequiredForDispatchResearch = 180;
        this.MinYearForResearchStart = 9;
        break;
      case TechType.Psionics:
        this.SortGroup = DisplayOnlySortGroup.ScienceBoost;
        this.PriorityGroup = TechnologyPriorityType.ScienceBoost;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.MindReading );
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.ScientificResearchMultiplier = 1.8f;
        this.GroundCombatMultiplier = 1.25f;
        this.MonthsRequiredForDispatchResearch = 240;
        this.MinYearForResearchStart = 18;
        break;
      case TechType.Teleportation:
        this.SortGroup = DisplayOnlySortGroup.GroundMilitary;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.Psionics );
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.GroundCombatMultiplier = 1.25f;
        this.RCIMonthlyGain[RCIBarType.PublicOrder] = 0.02f;
        this.MonthsRequiredForDispatchResearch = 320;
        this.MinYearForResearchStart = 27;
        break;
      case TechType.Vibroblades:
        this.SortGroup = DisplayOnlySortGroup.GroundMilitary;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.GroundCombatMultiplier = 1.05f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.SetEligibleRacesExcept( RaceType.Andor, RaceType.Peltian, RaceType.Thoraxian );
        break;
      case TechType.LaserPistols:
        this.SortGroup = DisplayOnlySortGroup.GroundMilitary;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.GroundCombatMultiplier = 1.05f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.SetEligibleRacesExcept( RaceType.Andor, RaceType.Peltian, RaceType.Thoraxian );
        break;
      case TechType.PersonalShields:
        this.SortGroup = DisplayOnlySortGroup.GroundMilitary;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.GroundCombatMultiplier = 1.3f;
        this.MinYearForResearchStart = 18;
        this.MonthsRequiredForDispatchResearch = 190;
        break;
      case TechType.BioMachinery:
        this.SortGroup = DisplayOnlySortGroup.GroundMilitary;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        // Initialize raises this tech's minimum year from 0 to 27, the largest among NanoTubes
        // (27), PersonalShields (18) and Nanometallurgy (0), which is reached through NanoTubes.
        this.DirectPrerequisites.Add( TechType.NanoTubes );
        this.DirectPrerequisites.Add( TechType.PersonalShields );
        this.GroundCombatMultiplier = 1.4f;
        this.MonthsRequiredForDispatchResearch = 250;
        break;
      case TechType.AdvancedSubAtomicTheory:
        this.SortGroup = DisplayOnlySortGroup.ScienceBoost;
        this.PriorityGroup = TechnologyPriorityType.ScienceBoost;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.BasicSubAtomicTheory );
        this.ScientificResearchMultiplier = 1.7f;
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.3f;
        this.MonthsRequiredForDispatchResearch = 140;
        break;
      case TechType.GravitonTheory:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitaryPower;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryPower;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.NanoTubes );
        // Initialize keeps this count at 10, because the full prerequisite set here, NanoTubes and
        // Nanometallurgy, has only 2 entries.
        this.RequiredPreviousTechCount = 10;
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.8f;
        this.MonthsRequiredForDispatchResearch = 400;
        break;
      case TechType.AdvancedGravitonics:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitaryPower;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryPower;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.GravitonTheory );
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.8f;
        this.MonthsRequiredForDispatchResearch = 700;
        break;
      case TechType.BasicSubAtomicTheory:
        this.SortGroup = DisplayOnlySortGroup.ScienceBoost;
        this.PriorityGroup = TechnologyPriorityType.ScienceBoost;
        this.CanBeDirectlyResearched = true;
        this.ScientificResearchMultiplier = 1.7f;
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.3f;
        this.MonthsRequiredForDispatchResearch = 100;
        break;
      case TechType.GravitonGun:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitaryPower;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryPower;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.AdvancedGravitonics );
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.4f;
        this.GroundCombatMultiplier = 1.5f;
        this.MonthsRequiredForDispatchResearch = 200;
        break;
      case TechType.EcologicalEngineering:
        this.SortGroup = DisplayOnlySortGroup.Buildings;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 40;
        this.MinYearForResearchStart = 36;
        this.SetEligibleRacesExcept( RaceType.Burlust, RaceType.Acutian );
        break;
      case TechType.TemporalMechanics:
        this.SortGroup = DisplayOnlySortGroup.Penultimate;
        this.PriorityGroup = TechnologyPriorityType.MajorStructures;
        this.CanBeDirectlyResearched = true;
        // Through GrandUnifiedTheory, SuperstringTheory and NonLinearMathematics, Initialize gives
        // this tech three prerequisites and raises its minimum year to 45, taken from
        // GrandUnifiedTheory. The count of 35 stays because 3 is less.
        this.DirectPrerequisites.Add( TechType.GrandUnifiedTheory );
        this.RequiredPreviousTechCount = 35;
        // Sets every bar from Economic up to Length to 0.3. The post-switch step later scales each
        // one to 0.24.
        for(RCIBarType i = RCIBarType.Economic; i < RCIBarType.Length; i++) this.RCIMonthlyGain[i] = 0.3f;
        this.BirthRateMultiplier = 4.0f;
        this.ShipConstructionSpeedMultiplier = 2.0f;
        this.MonthsRequiredForDispatchResearch = 2000;
        break;
      case TechType.TimeTravel:
        this.SortGroup = DisplayOnlySortGroup.Ultimate;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitarySpeed;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.TemporalMechanics );
        this.RequiredPreviousTechCount = 50;
        this.ShipConstructionSpeedMultiplier = 1000f;
        this.OutpostAndBuildingConstructionSpeedMultiplier = 1000f;
        this.BirthRateMultiplier = 1000f;
        this.MonthsRequiredForDispatchResearch = 4000;
        // This is the only tech with a credit floor. The description prints it with the #,##0
        // format, which gives 1,000,000 under a culture that uses comma separators.
        this.MinimumCreditForPlayer = 1000000;
        this.MinYearForResearchStart = 90;
        break;
      case TechType.GodMote:
        this.SortGroup = DisplayOnlySortGroup.Ultimate;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.TemporalMechanics );
        this.RequiredPreviousTechCount = 50;
        // A death-rate multiplier of 0 adds no description text, since only values above 1.0 are
        // described.
        this.DeathRateMultiplier = 0f;
        this.GroundCombatMultiplier = 100f;
        this.MonthsRequiredForDispatchResearch = 4000;
        this.MinYearForResearchStart = 90;
        break;
      case TechType.IndustrialAutomation:
        this.SortGroup = DisplayOnlySortGroup.Buildings;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 40;
        this.MinYearForResearchStart = 36;
        this.SetEligibleRaces( RaceType.Acutian, RaceType.Evuck, RaceType.Skylaxian );
        break;
      case TechType.IndustrialNanoRobotics:
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.AdvancedSubAtomicTheory );
        this.SetEligibleRaces( RaceType.Acutian, RaceType.Andor );
        this.BirthRateMultiplier = 1.2f;
        this.DeathRateMultiplier = 0.8f;
        this.MonthsRequiredForDispatchResearch = 100;
        this.SortGroup = DisplayOnlySortGroup.PopulationGrowth;
        this.PriorityGroup = TechnologyPriorityType.PopulationGrowth;
        break;
      case TechType.MatterCompression:
        this.SortGroup = DisplayOnlySortGroup.ConstructionBoost;
        this.PriorityGroup = TechnologyPriorityType.SpaceConstruction;
        this.CanBeDirectlyResearched = true;
        this.OutpostAndBuildingConstructionSpeedMultiplier = 1.8f;
        this.MonthsRequiredForDispatchResearch = 150;
        this.MinYearForResearchStart = 9;
        break;
      case TechType.MatterTransmission:
        this.SortGroup = DisplayOnlySortGroup.ConstructionBoost;
        this.PriorityGroup = TechnologyPriorityType.SpaceConstruction;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.MatterCompression );
        this.OutpostAndBuildingConstructionSpeedMultiplier = 2.3f;
        this.MonthsRequiredForDispatchResearch = 300;
        break;
      case TechType.Nanometallurgy:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitarySpeed;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitarySpeed;
        this.CanBeDirectlyResearched = true;
        this.ShipConstructionSpeedMultiplier = 1.1f;
        this.MonthsRequiredForDispatchResearch = 50;
        break;
      case TechType.MonopoleMagnets:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitaryPower;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryPower;
        this.CanBeDirectlyResearched = true;
        this.SetEligibleRaces( RaceType.Acutian, RaceType.Andor );
        this.DirectPrerequisites.Add( TechType.SuperstringTheory );
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.2f;
        this.MonthsRequiredForDispatchResearch = 300;
        break;
      case TechType.NanoMiniturization:
        this.SortGroup = DisplayOnlySortGroup.GroundMilitary;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.SetEligibleRaces( RaceType.Acutian, RaceType.Burlust, RaceType.Thoraxian );
        this.DirectPrerequisites.Add( TechType.NanoTubes );
        this.GroundCombatMultiplier = 1.1f;
        this.MonthsRequiredForDispatchResearch = 300;
        break;
      case TechType.NonLinearMathematics:
        this.SortGroup = DisplayOnlySortGroup.PlanetaryImprovement;
        this.PriorityGroup = TechnologyPriorityType.PlanetaryImprovement;
        this.CanBeDirectlyResearched = true;
        for(RCIBarType i = RCIBarType.Economic; i < RCIBarType.Length; i++) this.RCIMonthlyGain[i] = 0.02f;
        this.MonthsRequiredForDispatchResearch = 90;
        this.MinYearForResearchStart = 18;
        break;
      case TechType.OpticalComputers:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitarySpeed;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitarySpeed;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.PhotonMechanics );
        this.ShipConstructionSpeedMultiplier = 1.1f;
        this.MonthsRequiredForDispatchResearch = 80;
        break;
      case TechType.PhotonMechanics:
        this.SortGroup = DisplayOnlySortGroup.ScienceBoost;
        this.PriorityGroup = TechnologyPriorityType.ScienceBoost;
        this.CanBeDirectlyResearched = true;
        this.ScienceOutpostBenefitMultiplier = 1.2f;
        this.ScientificResearchMultiplier = 1.1f;
        this.MonthsRequiredForDispatchResearch = 130;
        break;
      case TechType.QuantumPower:
        this.SortGroup = DisplayOnlySortGroup.Buildings;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 40;
        this.DirectPrerequisites.Add( TechType.QuantumComputers );
        this.MinYearForResearchStart = 15;
        break;
      case TechType.SpaceElevator:
        this.SortGroup = DisplayOnlySortGroup.Buildings;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 20;
        break;
      case TechType.BombShelter:
        this.SortGroup = DisplayOnlySortGroup.Safety;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 30;
        break;
      case TechType.PlanetaryIonCannon:
        this.SortGroup = DisplayOnlySortGroup.Safety;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 100;
        break;
      case TechType.RegionalBlastShield:
        this.SortGroup = DisplayOnlySortGroup.Safety;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 400;
        this.DirectPrerequisites.Add( TechType.PlanetaryIonCannon );
        this.DirectPrerequisites.Add( TechType.BombShelter );
        this.DirectPrerequisites.Add( TechType.BasicSubAtomicTheory );
        this.MinYearForResearchStart = 72;
        break;
      case TechType.UndergroundTunnels:
        this.SortGroup = DisplayOnlySortGroup.Safety;
        // Not directly researchable and with no PriorityGroup, which matches what the post-switch
        // validation expects for such techs, so nothing is logged.
        this.CanBeDirectlyResearched = false;
        this.MonthsRequiredForDispatchResearch = 40000;
        this.SetEligibleRaces( RaceType.Thoraxian );
        break;
      case TechType.WarzoneGroundWeaponry:
        this.SortGroup = DisplayOnlySortGroup.GroundMilitary;
        this.CanBeDirectlyResearched = false;
        this.MonthsRequiredForDispatchResearch = 40000;
        this.SetEligibleRaces( RaceType.Burlust );
        break;
      case TechType.SuperstringTheory:
        this.SortGroup = DisplayOnlySortGroup.Penultimate;
        this.PriorityGroup = TechnologyPriorityType.PlanetaryImprovement;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.NonLinearMathematics );
        this.RequiredPreviousTechCount = 10;
        for(RCIBarType i = RCIBarType.Economic; i < RCIBarType.Length; i++) this.RCIMonthlyGain[i] = 0.01f;
        this.MonthsRequiredForDispatchResearch = 180;
        this.MinYearForResearchStart = 27;
        break;
      case TechType.SyntheticFossilFuels:
        this.SortGroup = DisplayOnlySortGroup.PlanetaryImprovement;
        this.PriorityGroup = TechnologyPriorityType.PlanetaryImprovement;
        this.CanBeDirectlyResearched = true;
        this.HalvesNegativeTrendsOfThis[RCIBarType.Environmental] = true;
        this.MonthsRequiredForDispatchResearch = 40;
        this.SetEligibleRacesExcept( RaceType.Acutian );
        break;
      case TechType.GrandUnifiedTheory:
        this.SortGroup = DisplayOnlySortGroup.Penultimate;
        this.PriorityGroup = TechnologyPriorityType.PlanetaryImprovement;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.SuperstringTheory );
        this.RequiredPreviousTechCount = 20;
        for(RCIBarType i = RCIBarType.Economic; i < RCIBarType.Length; i++) this.RCIMonthlyGain[i] = 0.03f;
        this.MonthsRequiredForDispatchResearch = 1000;
        this.MinYearForResearchStart = 45;
        break;
      case TechType.PassificationGas:
        this.SortGroup = DisplayOnlySortGroup.PlanetaryImprovement;
        this.PriorityGroup = TechnologyPriorityType.PlanetaryImprovement;
        this.CanBeDirectlyResearched = true;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor, RaceType.Thoraxian );
        this.RequiredPreviousTechCount = 5;
        this.MonthsRequiredForDispatchResearch = 300;
        this.MinYearForResearchStart = 45;
        break;
      case TechType.PlanetCoreCooling:
        this.SortGroup = DisplayOnlySortGroup.Buildings;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 20;
        this.MinYearForResearchStart = 36;
        break;
      case TechType.AntiMeteorSystem:
        this.SortGroup = DisplayOnlySortGroup.Safety;
        this.PriorityGroup = TechnologyPriorityType.BuildingsAndSafety;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 20;
        this.MinYearForResearchStart = 36;
        break;
      case TechType.GluonComputers:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitaryPower;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryPower;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.QuantumComputers );
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.2f;
        this.GroundCombatMultiplier = 1.2f;
        this.MonthsRequiredForDispatchResearch = 300;
        this.MinYearForResearchStart = 30;
        break;
      case TechType.MesonComputers:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitaryPower;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryPower;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.QuantumComputers );
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.3f;
        this.MonthsRequiredForDispatchResearch = 300;
        this.MinYearForResearchStart = 24;
        break;
      case TechType.ThickerCarapaces:
        this.SortGroup = DisplayOnlySortGroup.ThoraxianEvolution;
        this.CanBeDirectlyResearched = false;
        this.GroundCombatMultiplier = 1.2f;
        this.MonthsRequiredForDispatchResearch = 60;
        // The Thoraxian evolution techs are auto-learned and have no PriorityGroup. Each one has
        // its own MinYearForResearchStart, running from 8 to 80.
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Thoraxian );
        this.MinYearForResearchStart = 8;
        break;
      case TechType.StrongerMandibles:
        this.SortGroup = DisplayOnlySortGroup.ThoraxianEvolution;
        this.CanBeDirectlyResearched = false;
        this.GroundCombatMultiplier = 1.3f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Thoraxian );
        this.MinYearForResearchStart = 17;
        break;
      case TechType.LongerTarsalClaws:
        this.SortGroup = DisplayOnlySortGroup.ThoraxianEvolution;
        this.CanBeDirectlyResearched = false;
        this.GroundCombatMultiplier = 1.3f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Thoraxian );
        this.MinYearForResearchStart = 25;
        break;
      case TechType.LargerPronotum:
        this.SortGroup = DisplayOnlySortGroup.ThoraxianEvolution;
        this.CanBeDirectlyResearched = false;
        this.GroundCombatMultiplier = 1.1f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Thoraxian );
        this.MinYearForResearchStart = 32;
        break;
      case TechType.SpinedPatella:
        this.SortGroup = DisplayOnlySortGroup.ThoraxianEvolution;
        this.CanBeDirectlyResearched = false;
        this.GroundCombatMultiplier = 1.2f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Thoraxian );
        this.MinYearForResearchStart = 42;
        break;
      case TechType.LongerFangs:
        this.SortGroup = DisplayOnlySortGroup.ThoraxianEvolution;
        this.CanBeDirectlyResearched = false;
        this.GroundCombatMultiplier = 1.2f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Thoraxian );
        this.MinYearForResearchStart = 53;
        break;
      case TechType.EnvenomatedChelicera:
        this.SortGroup = DisplayOnlySortGroup.ThoraxianEvolution;
        this.CanBeDirectlyResearched = false;
        this.GroundCombatMultiplier = 1.6f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Thoraxian );
        this.MinYearForResearchStart = 67;
        break;
      case TechType.TertiaryPedipalps:
        this.SortGroup = DisplayOnlySortGroup.ThoraxianEvolution;
        this.CanBeDirectlyResearched = false;
        this.GroundCombatMultiplier = 1.2f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Thoraxian );
        this.MinYearForResearchStart = 80;
        break;
      // Vaccines are split by race: these five exclude Acutian and Andor, and the last three allow
      // only those two.
      case TechType.VaccineForMaggotPox:
        this.SortGroup = DisplayOnlySortGroup.Vaccines;
        this.CanBeDirectlyResearched = false;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.MonthsRequiredForDispatchResearch = 400;
        break;
      case TechType.VaccineForBlackBubbles:
        this.SortGroup = DisplayOnlySortGroup.Vaccines;
        this.CanBeDirectlyResearched = false;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.MonthsRequiredForDispatchResearch = 400;
        break;
      case TechType.VaccineForRedRash:
        this.SortGroup = DisplayOnlySortGroup.Vaccines;
        this.CanBeDirectlyResearched = false;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.MonthsRequiredForDispatchResearch = 400;
        break;
      case TechType.VaccineForPlumpingTubers:
        this.SortGroup = DisplayOnlySortGroup.Vaccines;
        this.CanBeDirectlyResearched = false;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.MonthsRequiredForDispatchResearch = 400;
        break;
      case TechType.VaccineForTeethworms:
        this.SortGroup = DisplayOnlySortGroup.Vaccines;
        this.CanBeDirectlyResearched = false;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.MonthsRequiredForDispatchResearch = 400;
        break;
      case TechType.VaccineFori42:
        this.SortGroup = DisplayOnlySortGroup.Vaccines;
        this.CanBeDirectlyResearched = false;
        this.SetEligibleRaces( RaceType.Acutian, RaceType.Andor );
        this.MonthsRequiredForDispatchResearch = 400;
        break;
      case TechType.VaccineForLxa:
        this.SortGroup = DisplayOnlySortGroup.Vaccines;
        this.CanBeDirectlyResearched = false;
        this.SetEligibleRaces( RaceType.Acutian, RaceType.Andor );
        this.MonthsRequiredForDispatchResearch = 400;
        break;
      case TechType.VaccineForAdai4870:
        this.SortGroup = DisplayOnlySortGroup.Vaccines;
        this.CanBeDirectlyResearched = false;
        this.SetEligibleRaces( RaceType.Acutian, RaceType.Andor );
        this.MonthsRequiredForDispatchResearch = 400;
        break;
      case TechType.SolarShield:
        this.SortGroup = DisplayOnlySortGroup.MajorPlanetaryStructures;
        this.PriorityGroup = TechnologyPriorityType.MajorStructures;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 200;
        break;
      case TechType.SuperSplicing:
        this.SortGroup = DisplayOnlySortGroup.GroundMilitary;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.SetEligibleRacesExcept( RaceType.Acutian, RaceType.Andor );
        this.GroundCombatMultiplier = 2.0f;
        this.MonthsRequiredForDispatchResearch = 80;
        this.DirectPrerequisites.Add( TechType.GeneSplicing );
        this.MinYearForResearchStart = 36;
        break;
      case TechType.FleetConstructionNanoRobotics:
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitaryPower;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryPower;
        this.CanBeDirectlyResearched = true;
        this.DirectPrerequisites.Add( TechType.AdvancedSubAtomicTheory );
        this.ShipConstructionSpeedMultiplier = 1.2f;
        this.ShipMultiplier_AttackForAI_DefenseForPlayer = 1.1f;
        this.MonthsRequiredForDispatchResearch = 220;
        break;
      case TechType.LowDragCasings:
        this.SortGroup = DisplayOnlySortGroup.OrbitalBombardment;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.OrbitalBombardmentMultiplier = 1.2f;
        this.MonthsRequiredForDispatchResearch = 75;
        this.SetEligibleRacesExcept( RaceType.Andor, RaceType.Skylaxian );
        break;
      case TechType.BombletSubmitions:
        this.SortGroup = DisplayOnlySortGroup.OrbitalBombardment;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.OrbitalBombardmentMultiplier = 1.2f;
        this.MonthsRequiredForDispatchResearch = 75;
        this.MinYearForResearchStart = 9;
        this.SetEligibleRacesExcept( RaceType.Andor, RaceType.Skylaxian );
        break;
      case TechType.FragmentationSubmitions:
        this.SortGroup = DisplayOnlySortGroup.OrbitalBombardment;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.OrbitalBombardmentMultiplier = 1.2f;
        this.MonthsRequiredForDispatchResearch = 100;
        this.MinYearForResearchStart = 18;
        this.SetEligibleRacesExcept( RaceType.Andor, RaceType.Skylaxian );
        break;
      case TechType.DelayedBurstSubmitions:
        this.SortGroup = DisplayOnlySortGroup.OrbitalBombardment;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.OrbitalBombardmentMultiplier = 1.3f;
        this.MonthsRequiredForDispatchResearch = 200;
        this.MinYearForResearchStart = 27;
        this.SetEligibleRacesExcept( RaceType.Andor, RaceType.Skylaxian );
        break;
      case TechType.BunkerBusters:
        this.SortGroup = DisplayOnlySortGroup.OrbitalBombardment;
        this.PriorityGroup = TechnologyPriorityType.GroundMilitaryAndOrbitalBombardment;
        this.CanBeDirectlyResearched = true;
        this.OrbitalBombardmentMultiplier = 5f;
        this.MonthsRequiredForDispatchResearch = 500;
        this.MinYearForResearchStart = 45;
        this.SetEligibleRacesExcept( RaceType.Andor, RaceType.Skylaxian );
        break;
      case TechType.Firebombs:
        this.SortGroup = DisplayOnlySortGroup.OrbitalBombardment;
        // The three Peltian bombardment techs are auto-learned, not directly researchable, and
        // limited to Peltian.
        this.CanBeDirectlyResearched = false;
        this.OrbitalBombardmentMultiplier = 5f;
        this.MonthsRequiredForDispatchResearch = 30;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Peltian );
        break;
      case TechType.GroundShockBombs:
        this.SortGroup = DisplayOnlySortGroup.OrbitalBombardment;
        this.CanBeDirectlyResearched = false;
        this.OrbitalBombardmentMultiplier = 5f;
        this.MonthsRequiredForDispatchResearch = 60;
        this.MinYearForResearchStart = 8;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Peltian );
        break;
      case TechType.HighAltitudeAreaExplosives:
        this.SortGroup = DisplayOnlySortGroup.OrbitalBombardment;
        this.CanBeDirectlyResearched = false;
        this.OrbitalBombardmentMultiplier = 5f;
        this.MonthsRequiredForDispatchResearch = 80;
        this.MinYearForResearchStart = 16;
        this.IsAutoLearnedAsSoonAsBecomesAvailableToRace = true;
        this.SetEligibleRaces( RaceType.Peltian );
        break;
      case TechType.BetrayalArmadaCapUpgrade1:
      case TechType.BetrayalArmadaCapUpgrade2:
      case TechType.BetrayalArmadaCapUpgrade3:
      case TechType.BetrayalArmadaCapUpgrade4:
      case TechType.BetrayalArmadaCapUpgrade5:
      case TechType.BetrayalArmadaCapUpgrade6:
      case TechType.BetrayalArmadaCapUpgrade7:
      case TechType.BetrayalArmadaCapUpgrade8:
      case TechType.BetrayalArmadaCapUpgrade9:
      case TechType.BetrayalArmadaCapUpgrade10:
      case TechType.BetrayalArmadaCapUpgrade11:
      // All twelve cap upgrades share one body that differs only by the number at the end of the
      // enum name. Each raises the armada cap by 1 and is limited to the betrayal-controlled race.
      case TechType.BetrayalArmadaCapUpgrade12: {
        string Prefix = "BetrayalArmadaCapUpgrade"; // This needs to match TechType, and be the first part of the enum value
        // For example, BetrayalArmadaCapUpgrade3 leaves "3" after the prefix, which parses to 3
        // and sets the minimum year to 8 * 3 = 24.
        string ValueAsString = this.Type.ToString().Substring(Prefix.Length);
        int ValueConverted = 1;
        int.TryParse(ValueAsString, out ValueConverted);
        this.SortGroup = DisplayOnlySortGroup.SpaceMilitaryPower;
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryPower;
        this.CanBeDirectlyResearched = true;
        this.MonthsRequiredForDispatchResearch = 80;
        this.MinYearForResearchStart = 8 * ValueConverted;
        this.OnlyForBetrayalControlledRace = true;
        this.IncreasesBetrayalControlledRaceArmadaCap = 1;
      } break;
      case TechType.MarkIIHulls_SM:
      case TechType.MarkIIHulls_MED:
      case TechType.MarkIIHulls_LRG:
      case TechType.MarkIIHulls_GI:
      case TechType.MarkIIHulls_UNI:
      case TechType.MarkIIWeapons_SM:
      case TechType.MarkIIWeapons_MED:
      case TechType.MarkIIWeapons_LRG:
      case TechType.MarkIIWeapons_GI:
      case TechType.MarkIIWeapons_UNI:
      case TechType.MarkIIIHulls_SM:
      case TechType.MarkIIIHulls_MED:
      case TechType.MarkIIIHulls_LRG:
      case TechType.MarkIIIHulls_GI:
      case TechType.MarkIIIHulls_UNI:
      case TechType.MarkIIIWeapons_SM:
      case TechType.MarkIIIWeapons_MED:
      case TechType.MarkIIIWeapons_LRG:
      case TechType.MarkIIIWeapons_GI:
      case TechType.MarkIIIWeapons_UNI:
      case TechType.MarkIVHulls_SM:
      case TechType.MarkIVHulls_MED:
      case TechType.MarkIVHulls_LRG:
      case TechType.MarkIVHulls_GI:
      case TechType.MarkIVHulls_UNI:
      case TechType.MarkIVWeapons_SM:
      case TechType.MarkIVWeapons_MED:
      case TechType.MarkIVWeapons_LRG:
      case TechType.MarkIVWeapons_GI:
      case TechType.MarkIVWeapons_UNI:
      case TechType.MarkVHulls_SM:
      case TechType.MarkVHulls_MED:
      case TechType.MarkVHulls_LRG:
      case TechType.MarkVHulls_GI:
      case TechType.MarkVHulls_UNI:
      case TechType.MarkVWeapons_SM:
      case TechType.MarkVWeapons_MED:
      case TechType.MarkVWeapons_LRG:
      case TechType.MarkVWeapons_GI:
      case TechType.MarkVWeapons_UNI:
      case TechType.MarkVIHulls_SM:
      case TechType.MarkVIHulls_MED:
      case TechType.MarkVIHulls_LRG:
      case TechType.MarkVIHulls_GI:
      case TechType.MarkVIHulls_UNI:
      case TechType.MarkVIWeapons_SM:
      case TechType.MarkVIWeapons_MED:
      case TechType.MarkVIWeapons_LRG:
      case TechType.MarkVIWeapons_GI:
      case TechType.MarkVIWeapons_UNI:
      case TechType.MarkVIIHulls_SM:
      case TechType.MarkVIIHulls_MED:
      case TechType.MarkVIIHulls_LRG:
      case TechType.MarkVIIHulls_GI:
      case TechType.MarkVIIHulls_UNI:
      case TechType.MarkVIIWeapons_SM:
      case TechType.MarkVIIWeapons_MED:
      case TechType.MarkVIIWeapons_LRG:
      case TechType.MarkVIIWeapons_GI:
      case TechType.MarkVIIWeapons_UNI:
        // Mark ship upgrades derive everything from their enum name, such as MarkIVHulls_LRG. The
        // numeral gives the SortGroup, prerequisite, year and cost; the suffix gives the ship
        // scale; and Hulls or Weapons picks the boosted stats.
        this.ResearchCategory = TechResearchCategory.ShipUpgrade;
        // This local holds the enum name. Inside this case, plain Name means this string, while
        // this.Name is the display-name field.
        string Name = this.Type.ToString();
        // Prefixes are tested from longest to shortest because shorter numerals are prefixes of
        // longer ones. MarkVIIHulls_SM also starts with MarkVI and MarkV, and MarkIII starts with
        // MarkII.
        if ( Name.StartsWith( "MarkVII" ) ) this.SortGroup = DisplayOnlySortGroup.MarkVIIShips;
        else if ( Name.StartsWith( "MarkVI" ) ) this.SortGroup = DisplayOnlySortGroup.MarkVIShips;
        else if ( Name.StartsWith( "MarkV" ) ) this.SortGroup = DisplayOnlySortGroup.MarkVShips;
        else if ( Name.StartsWith( "MarkIV" ) ) this.SortGroup = DisplayOnlySortGroup.MarkIVShips;
        else if ( Name.StartsWith( "MarkIII" ) ) this.SortGroup = DisplayOnlySortGroup.MarkIIIShips;
        else if ( Name.StartsWith( "MarkII" ) ) this.SortGroup = DisplayOnlySortGroup.MarkIIShips;
        else throw new Exception("TechTypeData.ctor: no SortGroup able to be found for '" + this.Type + "'!");
        // The scale comes from the suffix. A name with no known suffix throws, just as a name with
        // no known numeral throws above.
        if ( Name.Contains( "_UNI" ) ) this.SpecialBoostForScale = ShipScale.Unique;
        else if ( Name.Contains( "_GI" ) ) this.SpecialBoostForScale = ShipScale.Giant;
        else if ( Name.Contains( "_LRG" ) ) this.SpecialBoostForScale = ShipScale.Large;
        else if ( Name.Contains( "_MED" ) ) this.SpecialBoostForScale = ShipScale.Medium;
        else if ( Name.Contains( "_SM" ) ) this.SpecialBoostForScale = ShipScale.Small;
        else throw new Exception("TechTypeData.ctor: no SpecialBoostForScale able to be found for '" + this.Type + "'!");
        this.PriorityGroup = TechnologyPriorityType.SpaceMilitaryUpgradedShips;
        this.CanBeDirectlyResearched = true;
        // Unique-scale upgrades are kept out of races' own choices by clearing the priority group
        // and setting the opt-out flag. That combination also passes the post-switch validation
        // without a log.
        if ( this.SpecialBoostForScale == ShipScale.Unique ) {
          this.PriorityGroup = TechnologyPriorityType.None;
          this.RacesWillNotChooseToResearchOnTheirOwn = true;
        }
        // Any name containing Weapons boosts attack. Every other upgrade name is treated as a hull
        // upgrade that boosts hull and shield.
        bool IsWeaponsResearch = Name.Contains( "Weapons" );
        if ( IsWeaponsResearch ) {
          switch ( this.SortGroup ) {
            case DisplayOnlySortGroup.MarkIIShips:
              this.SpecialBoost_AttackMultiplier = 1.2f;
              break;
            case DisplayOnlySortGroup.MarkIIIShips:
              this.SpecialBoost_AttackMultiplier = 1.2f;
              break;
            case DisplayOnlySortGroup.MarkIVShips:
              this.SpecialBoost_AttackMultiplier = 1.3f;
              break;
            case DisplayOnlySortGroup.MarkVShips:
              this.SpecialBoost_AttackMultiplier = 1.3f;
              break;
            case DisplayOnlySortGroup.MarkVIShips:
              this.SpecialBoost_AttackMultiplier = 1.4f;
              break;
            case DisplayOnlySortGroup.MarkVIIShips:
              this.SpecialBoost_AttackMultiplier = 2.4f;
              break;
          }
          // Name and description are built here from templates with the localized scale, so the
          // generic TechType_Name_ fallback after the switch is skipped for these techs. The
          // multiplier is printed with one decimal, for example 1.3.
          this.Name = string.Format( Language.Current.GetValue("TechType_Name_SpecialBoost_AttackMultiplier"), Language.Current.GetValue("ShipScale_" + this.SpecialBoostForScale) );
          this.Description = string.Format( Language.Current.GetValue("TechType_Part_SpecialBoost_AttackMultiplier"), this.SpecialBoost_AttackMultiplier.ToString("0.0"), Language.Current.GetValue("ShipScale_" + this.SpecialBoostForScale) );
        } else {
          switch ( this.SortGroup ) {
            case DisplayOnlySortGroup.MarkIIShips:
              this.SpecialBoost_HullMultiplier = 1.2f;
              this.SpecialBoost_ShieldMultiplier = 1.15f;
              break;
            case DisplayOnlySortGroup.MarkIIIShips:
              this.SpecialBoost_HullMultiplier = 1.2f;
              this.SpecialBoost_ShieldMultiplier = 1.15f;
              break;
            case DisplayOnlySortGroup.MarkIVShips:
              this.SpecialBoost_HullMultiplier = 1.3f;
              this.SpecialBoost_ShieldMultiplier = 1.22f;
              break;
            case DisplayOnlySortGroup.MarkVShips:
              this.SpecialBoost_HullMultiplier = 1.3f;
              this.SpecialBoost_ShieldMultiplier = 1.22f;
              break;
            case DisplayOnlySortGroup.MarkVIShips:
              this.SpecialBoost_HullMultiplier = 1.4f;
              this.SpecialBoost_ShieldMultiplier = 1.3f;
              break;
            case DisplayOnlySortGroup.MarkVIIShips:
              this.SpecialBoost_HullMultiplier = 2.4f;
              this.SpecialBoost_ShieldMultiplier = 2.0f;
              break;
          }
          this.Name = string.Format( Language.Current.GetValue("TechType_Name_SpecialBoost_HullMultiplier"), Language.Current.GetValue("ShipScale_" + this.SpecialBoostForScale) );
          // The format arguments are the hull multiplier, the scale name and the shield
          // multiplier, in that order, so the template has to expect that order. A MarkIV hull
          // prints 1.3 and 1.2, because 1.22 rounds to one decimal.
          this.Description = string.Format( Language.Current.GetValue("TechType_Part_SpecialBoost_HullMultiplier"), this.SpecialBoost_HullMultiplier.ToString("0.0"), Language.Current.GetValue("ShipScale_" + this.SpecialBoostForScale), this.SpecialBoost_ShieldMultiplier.ToString("0.0") );
        }
        // Each level above II depends on the same kind and scale one level lower, built by
        // swapping the numeral: MarkIVHulls_LRG becomes MarkIIIHulls_LRG. MarkII keeps an empty
        // string and so gets no prerequisite.
        string Prereq = "";
        switch ( this.SortGroup ) {
          case DisplayOnlySortGroup.MarkIIShips:
            this.SpecialBoost_MarkLevel = 2;
            break;
          case DisplayOnlySortGroup.MarkIIIShips:
            this.SpecialBoost_MarkLevel = 3;
            Prereq = Name.Replace( "MarkIII", "MarkII" );
            break;
          case DisplayOnlySortGroup.MarkIVShips:
            this.SpecialBoost_MarkLevel = 4;
            Prereq = Name.Replace( "MarkIV", "MarkIII" );
            break;
          case DisplayOnlySortGroup.MarkVShips:
            this.SpecialBoost_MarkLevel = 5;
            Prereq = Name.Replace( "MarkV", "MarkIV" );
            break;
          case DisplayOnlySortGroup.MarkVIShips:
            this.SpecialBoost_MarkLevel = 6;
            Prereq = Name.Replace( "MarkVI", "MarkV" );
            break;
          case DisplayOnlySortGroup.MarkVIIShips:
            this.SpecialBoost_MarkLevel = 7;
            Prereq = Name.Replace( "MarkVII", "MarkVI" );
            break;
        }
        // The case-insensitive Enum.Parse throws if the rebuilt name is not a TechType value.
        if ( Prereq != "" ) this.DirectPrerequisites.Add( (TechType)Enum.Parse( typeof( TechType ), Prereq, true ) );
        // Later marks unlock later and cost more months. Mark VI excludes three races, and Mark
        // VII allows only three.
        switch ( this.SortGroup ) {
          case DisplayOnlySortGroup.MarkIIShips:
            this.MinYearForResearchStart = 9;
            this.MonthsRequiredForDispatchResearch = 320;
            break;
          case DisplayOnlySortGroup.MarkIIIShips:
            this.MinYearForResearchStart = 23;
            this.MonthsRequiredForDispatchResearch = 600;
            break;
          case DisplayOnlySortGroup.MarkIVShips:
            this.MinYearForResearchStart = 36;
            this.MonthsRequiredForDispatchResearch = 1200;
            break;
          case DisplayOnlySortGroup.MarkVShips:
            this.MinYearForResearchStart = 50;
            this.MonthsRequiredForDispatchResearch = 2000;
            break;
          case DisplayOnlySortGroup.MarkVIShips:
            this.MinYearForResearchStart = 68;
            this.MonthsRequiredForDispatchResearch = 3400;
            this.SetEligibleRacesExcept( RaceType.Burlust, RaceType.Boarine, RaceType.Peltian );
            break;
          case DisplayOnlySortGroup.MarkVIIShips:
            this.MinYearForResearchStart = 90;
            this.MonthsRequiredForDispatchResearch = 5200;
            this.SetEligibleRaces( RaceType.Skylaxian, RaceType.Evuck, RaceType.Thoraxian );
            break;
        }
        // Unique-scale upgrades take half the months, rounded with Mathf.RoundToInt: MarkIV's 1200
        // becomes 600, and MarkVII's 5200 becomes 2600.
        switch ( this.SpecialBoostForScale ) {
          case ShipScale.Unique:
            this.MonthsRequiredForDispatchResearch = Mathf.RoundToInt( this.MonthsRequiredForDispatchResearch * (1.0f/2.0f) );
            break;
        }
        break;
      default:
        // Every TechType value needs an explicit case. A new enum value without one makes
        // construction, and therefore Initialize, throw.
        throw new Exception("TechTypeData.ctor: no switch case defined for '" + this.Type + "'!");
    }
    // Post-processing for every real tech. The order matters: the shield value is derived before
    // the description prints it, and RCI gains are scaled before they are printed.
    if ( ProcessDescriptionAndNameForLanguage ) {
      // Ship upgrades already set a name in the switch, and all others use the TechType_Name_ key.
      if ( this.Name == null || this.Name == "" )
        this.Name = Language.Current.GetValue( "TechType_Name_" + this.Type );
      // These consistency checks only log. A tech that races may pick on their own should have a
      // PriorityGroup, and any other tech should not.
      if ( this.CanBeDirectlyResearched && !this.RacesWillNotChooseToResearchOnTheirOwn ) {
        if ( this.PriorityGroup == TechnologyPriorityType.None )
          ZenmevelDebugging.ZenmevelDebugLogSingleLine( "PriorityGroup not set for "+this.Type, Verbosity.Displayed );
      } else {
        if ( this.PriorityGroup != TechnologyPriorityType.None )
          ZenmevelDebugging.ZenmevelDebugLogSingleLine( "PriorityGroup WAS set for "+this.Type+" and should not have been.", Verbosity.Displayed );
      }
      if ( this.SortGroup == DisplayOnlySortGroup.None )
        ZenmevelDebugging.ZenmevelDebugLogSingleLine( "SortGroup not set for "+this.Type, Verbosity.Displayed );
      // This runs before the description fragments so that the ship line below can print both the
      // base value and the shield value.
      if ( this.ShipMultiplier_AttackForAI_DefenseForPlayer > 1.0f ) {
        this.ShipMultiplier_AttackForAI_DefenseForPlayer_Shield = this.ShipMultiplier_AttackForAI_DefenseForPlayer - 1.0f;
        this.ShipMultiplier_AttackForAI_DefenseForPlayer_Shield /= 2.0f;
        this.ShipMultiplier_AttackForAI_DefenseForPlayer_Shield += 1.0f;
      }
      if ( this.MonthsRequiredForDispatchResearch == 0 )
        ZenmevelDebugging.ZenmevelDebugLogSingleLine( "MonthsRequiredForDispatchResearch_Player not set for "+this.Type, Verbosity.Displayed );
      // When the switch gave no description, a tech that unlocks a building borrows that
      // building's sort group, name and description. Otherwise the TechType_Desc_ key is used.
      // This reads building data during construction.
      if ( this.Description == null || this.Description == "" ) {
        NodeBuildingType Building = this.GetBuildingThisAllows();
        if ( Building != NodeBuildingType.None ) {
          this.Description = string.Format( Language.Current.GetValue("Tech_BuildingRelated"), Language.Current.GetValue( "BuildingSortGroup_" + Building.GetData().SortGroup ) + Building.GetData().Name, Building.GetData().Description );
        } else {
          this.Description = Language.Current.GetValue( "TechType_Desc_" + this.Type );
        }
      }
      // Each effect above its neutral value appends one localized fragment. The final description
      // is therefore the base text followed by every qualifying effect in this fixed order.
      if ( this.ScientificResearchMultiplier > 1.0f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_ScientificResearchMultiplier"), this.ScientificResearchMultiplier.ToString("0.0") );
      if ( this.ScienceOutpostBenefitMultiplier > 1.0f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_ScienceOutpostBenefitMultiplier"), this.ScienceOutpostBenefitMultiplier.ToString("0.0") );
      if ( this.OutpostAndBuildingConstructionSpeedMultiplier > 1.0f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_OutpostAndBuildingConstructionSpeedMultiplier"), this.OutpostAndBuildingConstructionSpeedMultiplier.ToString("0.0") );
      if ( this.ShipMultiplier_AttackForAI_DefenseForPlayer > 1.0f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_ShipMultiplier_AttackForAI_DefenseForPlayer"), this.ShipMultiplier_AttackForAI_DefenseForPlayer.ToString("0.0"), this.ShipMultiplier_AttackForAI_DefenseForPlayer_Shield.ToString("0.0") );
      if ( this.GroundCombatMultiplier > 1.0f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_GroundCombatMultiplier"), this.GroundCombatMultiplier.ToString("0.0") );
      if ( this.OrbitalBombardmentMultiplier > 1.0f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_OrbitalBombardmentMultiplier"), this.OrbitalBombardmentMultiplier.ToString("0.0") );
      if ( this.ShipConstructionSpeedMultiplier > 1.0f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_ShipConstructionSpeedMultiplier"), this.ShipConstructionSpeedMultiplier.ToString("0.0") );
      if ( this.DeathRateMultiplier > 1.0f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_DeathRateMultiplier"), this.DeathRateMultiplier.ToString("0.0") );
      if ( this.BirthRateMultiplier > 1.0f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_BirthRateMultiplier"), this.BirthRateMultiplier.ToString("0.0") );
      // Walks every index below the array's Length, casting back to RCIBarType for both the lookup
      // and the text key.
      for( int i = 0; i < this.HalvesNegativeTrendsOfThis.Length; i++ ) {
        if ( this.HalvesNegativeTrendsOfThis[(RCIBarType)i] )
          this.Description += Language.Current.GetValue("TechType_Part_HalvesNegativeTrendsOf_" + (RCIBarType)i );
      }
      // Scales each positive gain by 0.8 in place before printing up to three decimals: 0.3 is
      // stored and shown as 0.24, and 0.02 as 0.016. Because the field changes in place, every
      // later reader sees the scaled value.
      for( int i = 0; i < this.RCIMonthlyGain.Length; i++ ) {
        if ( this.RCIMonthlyGain[(RCIBarType)i] > 0f ) {
          this.RCIMonthlyGain[(RCIBarType)i] *= 0.8f;
          this.Description += string.Format( Language.Current.GetValue("TechType_Part_RCIMonthlyGain_" + (RCIBarType)i), this.RCIMonthlyGain[(RCIBarType)i].ToString("0.###") );
        }
      }
      if ( this.PreventsFloodingDeaths )
        this.Description += Language.Current.GetValue("TechType_Part_PreventsFloodingDeaths");
      if ( this.DoublesPositiveTrends != RCIBarType.None )
        this.Description += Language.Current.GetValue("TechType_Part_DoublesPositiveTrends_" + this.DoublesPositiveTrends );
      // The int is compared with 1f, so only credit floors of 2 or more are described. The #,##0
      // format adds group separators.
      if ( this.MinimumCreditForPlayer > 1f )
        this.Description += string.Format( Language.Current.GetValue("TechType_Part_MinimumCreditForPlayer"), this.MinimumCreditForPlayer.ToString("#,##0") );
    }
  }
  /// <summary>
  /// Marks only the listed races as ineligible, scanning from Acutian up to Length, and leaves
  /// every other race eligible. Each call appends to IneligibleRaces rather than replacing it.
  /// </summary>
  private void SetEligibleRacesExcept( params RaceType[] ExcludeList ) {
    for ( RaceType Race = RaceType.Acutian; Race < RaceType.Length; Race++ ) {
      if ( Configuration.ArrayContains( ExcludeList, Race ) ) this.IneligibleRaces.Add( Race );
    }
  }
  /// <summary>
  /// The inverse of SetEligibleRacesExcept: every race in the scanned range that is not listed is
  /// marked ineligible. With a single listed race, such as Thoraxian, all others become ineligible.
  /// </summary>
  private void SetEligibleRaces( params RaceType[] List ) {
    for ( RaceType Race = RaceType.Acutian; Race < RaceType.Length; Race++ ) {
      if ( !Configuration.ArrayContains( List, Race ) ) this.IneligibleRaces.Add( Race );
    }
  }

  #region static properties and methods
  /// <summary>
  /// Indexed by the integer value of TechType, with one slot per value below Length. Initialize
  /// fills it, including the None entry.
  /// </summary>
  public static TechTypeData[] Lookup = new TechTypeData[(int)TechType.Length];
  /// <summary>
  /// Holds every constructed tech except None, ordered by SortGroup and then Name once Initialize
  /// has run.
  /// </summary>
  public static List<TechTypeData> Sorted = new List<TechTypeData>();
  /// <summary>
  /// Holds the techs whose GroundCombatMultiplier is above 1.0, in construction order rather than
  /// Sorted order.
  /// </summary>
  public static readonly List<TechTypeData> GroundCombatBoosts = new List<TechTypeData>();
  private static bool HasInitialized = false;
  /// <summary>
  /// Runs once: later calls return at once because the flag is set before any work. If a
  /// constructor throws, the flag is already set, so a second call does not retry. The work is two
  /// passes: construct every entry, then walk Sorted to derive transitive prerequisites, counts,
  /// years and eligibility.
  /// </summary>
  public static void Initialize() {
    if ( TechTypeData.HasInitialized ) return;
    TechTypeData.HasInitialized = true;
    // Starting at None means Lookup also holds an entry for it. Length itself is never
    // constructed.
    TechType TechType = TechType.None;
    TechTypeData Data;
    for ( ; TechType < TechType.Length; TechType++ ) {
      Data = new TechTypeData( TechType );
      TechTypeData.Lookup[(int)TechType] = Data;
      if ( Data.Type != TechType.None ) TechTypeData.Sorted.Add( Data );
      if ( Data.GroundCombatMultiplier > 1.0f ) TechTypeData.GroundCombatBoosts.Add( Data );
    }
    // Orders by SortGroup enum order, then by localized name using string.CompareTo, which follows
    // the current culture's ordering.
    TechTypeData.Sorted.Sort( (Left, Right) => {
      int Diff = Left.SortGroup.CompareTo( Right.SortGroup );
      if ( Diff != 0 ) return Diff;
      return Left.Name.CompareTo( Right.Name );
    } );
    // In this second pass every entry already exists in Lookup before any prerequisite data is
    // read. Entries are processed in Sorted order, and the RequiredPreviousTechCount values read
    // from prerequisites include any change already made to them earlier in this pass.
    for ( int i = 0; i < TechTypeData.Sorted.Count; i++ ) {
      Data = TechTypeData.Sorted[i];
      // Gives the direct prerequisites the same SortGroup-then-Name order as Sorted.
      Data.DirectPrerequisites.Sort( (Left, Right) => {
        int Diff = Left.GetData().SortGroup.CompareTo( Right.GetData().SortGroup );
        if ( Diff != 0 ) return Diff;
        return Left.GetData().Name.CompareTo( Right.GetData().Name );
      } );
      TechType BaseType;
      int AddedCount;
      int OpportunisticLoopFailsafe;
      TechType NextType;
      // For each direct prerequisite, adds it and then grows AllPrerequisites to a fixed point by
      // appending the direct prerequisites of everything already collected.
      for ( int j = 0; j < Data.DirectPrerequisites.Count; j++ ) {
        BaseType = Data.DirectPrerequisites[j];
        Data.AllPrerequisites.Add( BaseType );
        //Recursively go through all the techs to add all the other prereqs, with failsafes
        //Also, update the required previous count to be the greatest of any we see
        AddedCount = 0;
        // Caps the number of passes at 100 for this direct prerequisite.
        OpportunisticLoopFailsafe = 100;
        // The list grows while it is scanned, so a chain often completes in one pass. For
        // Teleportation, Psionics is scanned and MindReading is appended and scanned in the same
        // pass; the next pass adds nothing, and the loop ends.
        do {
          AddedCount = 0;
          for ( int k = 0; k < Data.AllPrerequisites.Count; k++ ) {
            NextType = Data.AllPrerequisites[k];
            if ( NextType.GetData().DirectPrerequisites != null ) {
              for ( int l = 0; l < NextType.GetData().DirectPrerequisites.Count; l++ ) {
                // The Contains test keeps duplicates out, so a cycle among prerequisites cannot
                // add the same tech again and again.
                if ( !Data.AllPrerequisites.Contains( NextType.GetData().DirectPrerequisites[l] ) ) {
                  Data.AllPrerequisites.Add( NextType.GetData().DirectPrerequisites[l] );
                  // Keeps the largest count seen among the prerequisites this walk discovers.
                  if ( Data.RequiredPreviousTechCount < NextType.GetData().DirectPrerequisites[l].GetData().RequiredPreviousTechCount )
                    Data.RequiredPreviousTechCount = NextType.GetData().DirectPrerequisites[l].GetData().RequiredPreviousTechCount;
                  AddedCount++;
                }
              }
            }
          }
          OpportunisticLoopFailsafe--;
        } while ( AddedCount > 0 && OpportunisticLoopFailsafe > 0 );
      }
      //sort for cleanliness
      Data.AllPrerequisites.Sort( (Left, Right) => {
        // Uses the same ordering as the direct prerequisites and Sorted.
        int Diff = Left.GetData().SortGroup.CompareTo( Right.GetData().SortGroup );
        if ( Diff != 0 ) return Diff;
        return Left.GetData().Name.CompareTo( Right.GetData().Name );
      } );
      // For example, GravitonTheory keeps 10 because its set holds only 2 techs, while a tech with
      // 3 prerequisites and a count of 3 or less drops to 0.
      if ( Data.AllPrerequisites.Count >= Data.RequiredPreviousTechCount )
        Data.RequiredPreviousTechCount = 0; //holding all the prerequisites already satisfies the count, so clear it out
      // Pushes prerequisite limits down. The minimum year becomes the largest among this tech and
      // all its prerequisites, and every race excluded by any prerequisite is excluded here too,
      // without duplicates.
      for ( int j = 0; j < Data.AllPrerequisites.Count; j++ ) {
        if ( Data.AllPrerequisites[j].GetData().MinYearForResearchStart > Data.MinYearForResearchStart )
          Data.MinYearForResearchStart = Data.AllPrerequisites[j].GetData().MinYearForResearchStart;
        for ( int k = 0; k < Data.AllPrerequisites[j].GetData().IneligibleRaces.Count; k++ ) {
          if ( !Data.IneligibleRaces.Contains( Data.AllPrerequisites[j].GetData().IneligibleRaces[k] ) )
            Data.IneligibleRaces.Add( Data.AllPrerequisites[j].GetData().IneligibleRaces[k] );
        }
      }
      //If not marked as ineligible by any prereq, this means it IS eligible.
      for ( RaceType Race = RaceType.Acutian; Race < RaceType.Length; Race++ ) {
        // For NanoRepairBots this leaves only Acutian and Andor, inherited from
        // IndustrialNanoRobotics. If every race ends up ineligible, this list is empty, which
        // GetMayEverBeResearchedBy reads as unrestricted.
        if ( !Data.IneligibleRaces.Contains( Race ) ) Data.FinalEligibleRaces.Add( Race );
      }
    }
  }
  public void PreloadAllImages() {
  }
  /// <summary>
  /// Shared result list for the check below, reused across every call and every instance.
  /// </summary>
  static List<AbilityUseResultType> tempStatic_WhyThisIsInvalidList = new List<AbilityUseResultType>();
  /// <summary>
  /// Will return an empty list if it is possible to attempt directly researching this tech for this race.  Otherwise, the specific reasons that it CANNOT be researched are added to the list.
  /// </summary>
  public List<AbilityUseResultType> CheckForInvalidatingReasonsForDirectResearchBy( RaceState Race, bool SkipNotAllowingDirectResearch, TechResearchKind TechResearchKind ) {
    // The shared list is cleared and then returned, so a caller must read or copy the reasons
    // before the next call wipes them. Reasons are appended without removing duplicates.
    List<AbilityUseResultType> WhyThisIsInvalidList = TechTypeData.tempStatic_WhyThisIsInvalidList;
    WhyThisIsInvalidList.Clear();
    // The betrayal-only limit is not applied when the race's type is None.
    if ( this.OnlyForBetrayalControlledRace && Race.TypeData.Type != RaceType.None && !Race.IsBetrayalControlledRace ) {
      WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechRequiresBetrayalControlledRace );
    }
    // The research kind sets which checks run. PlayerAlone checks only the player's techs.
    // PlayerLearningFromRace checks the player, the race and the planets, and needs the race to
    // hold the tech already. RaceAlone checks the race and the planets and is blocked if the race
    // holds the tech. RaceAndPlayer checks both tech sets but not the planets, and is also blocked
    // if the race holds the tech.
    bool CheckPlayerTechs = false;
    bool CheckRaceTechs = true;
    bool CheckForSpecialNodeOnPlanet = true;
    switch ( TechResearchKind ) {
      case TechResearchKind.PlayerAlone:
        CheckPlayerTechs = true;
        CheckRaceTechs = false;
        CheckForSpecialNodeOnPlanet = false;
        //since this is the player, there won't be a tech already researched notice here
        break;
      case TechResearchKind.PlayerLearningFromRace:
        CheckPlayerTechs = true;
        if ( !Race.ResearchedTechs.Contains( this.Type ) )
          WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechNotHeldByRaceBlocking );
        break;
      case TechResearchKind.RaceAlone:
        //since this is the race itself, a tech already researched WOULD block this
        if ( Race.ResearchedTechs.Contains( this.Type ) )
          WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechAlreadyHeldByRaceBlocking );
        break;
      case TechResearchKind.RaceAndPlayer:
        CheckPlayerTechs = true;
        CheckForSpecialNodeOnPlanet = false;
        //since this is the race itself, a tech already researched WOULD block this
        if ( Race.ResearchedTechs.Contains( this.Type ) )
          WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechAlreadyHeldByRaceBlocking );
        break;
    }
    if ( !this.CanBeDirectlyResearched && !SkipNotAllowingDirectResearch )
      WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechCannotBeDirectlyResearched );
    // Compares the tech's minimum year with whole years derived from the world's elapsed solar
    // months.
    if ( this.MinYearForResearchStart > Configuration.GetYearsForSolarMonths( World.Instance.SolarMonths ) ) {
      WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechCannotBeResearchedUntilLaterSolarYear );
    }
    if ( CheckRaceTechs ) {
      // Passes true so the direct-research flag, already handled above, is not tested twice. This
      // call checks only whether the race holds the tech or is eligible for it.
      if ( !this.GetMayEverBeResearchedBy( Race, true ) ) {
        WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechNotValidForThisRace );
      }
      // Adds one reason per missing prerequisite, so three missing techs add three identical
      // entries.
      for ( int i = 0; i < AllPrerequisites.Count; i++ ) {
        if ( !Race.ResearchedTechs.Contains( AllPrerequisites[i] ) )
          WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechMissingPrerequisite_Race );
      }
      // A count of 0 skips this test.
      if ( RequiredPreviousTechCount > 0 && Race.ResearchedTechs.Count < RequiredPreviousTechCount )
        WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechRequiresPreviousTechCount_Race );
    }
    if ( CheckPlayerTechs ) {
      for ( int i = 0; i < AllPrerequisites.Count; i++ ) {
        if ( !World.Instance.PlayerTechs.Contains( AllPrerequisites[i] ) )
          WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechMissingPrerequisite_Player );
      }
      if ( RequiredPreviousTechCount > 0 && World.Instance.PlayerTechs.Count < RequiredPreviousTechCount )
        WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechRequiresPreviousTechCount_Player );
    }
    // Two groups of techs also need something on the race's planets, tested only when the research
    // kind allows planet checks.
    switch( this.Type ) {
      case TechType.SolettaArray:
      case TechType.SolarShield:
        if ( CheckForSpecialNodeOnPlanet ) {
          // Passes when at least one of the race's planets is a valid site for the building this
          // tech unlocks.
          NodeBuildingType BuildingType = this.GetBuildingThisAllows();
          bool FoundEligibleNode = false;
          Race.DoForPlanets( delegate( MetaMapNode node ) {
            if ( BuildingType.GetData().GetIsValidFor( node, false, false ) )
              FoundEligibleNode = true;
            // This return leaves only the callback for the current planet.
            return;
          } );
          if ( !FoundEligibleNode )
            WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechRequiresValidPlanetTypeForResultantBuildings );
        }
        break;
      case TechType.MoreCompactLivingQuarters:
        if ( CheckForSpecialNodeOnPlanet ) {
          bool FoundNearlyFullPlanet = false;
          Race.DoForPlanets( delegate( MetaMapNode node ) {
            // A planet qualifies at 80% of its equilibrium population or more: with an equilibrium
            // of 1000, a population of 800 qualifies and 799 does not.
            if ( node.GetTotalPopulation( true ) < node.GetEquilibriumPopulation() * 0.8f )
              return;
            FoundNearlyFullPlanet = true;
          } );
          if ( !FoundNearlyFullPlanet )
            WhyThisIsInvalidList.Add( AbilityUseResultType.CV_TechRequiresNearlyFullEquilibriumPlanet );
        }
        break;
    }
    return WhyThisIsInvalidList;
  }
  /// <summary>
  /// Scans building types from SolarShield up to Length in enum order and returns the first one
  /// whose TechPrereq is this tech, or None if there is none. Types before SolarShield are not
  /// examined.
  /// </summary>
  private NodeBuildingType GetBuildingThisAllows() {
    for ( int i = (int)NodeBuildingType.SolarShield; i < (int)NodeBuildingType.Length; i++ ) {
      NodeBuildingType Building = (NodeBuildingType)i;
      if ( Building.GetData().TechPrereq == this.Type ) return Building;
    }
    return NodeBuildingType.None;
  }
  #endregion

  /// <remarks>May be a major source of bad performance in the future, but works for now, but would be good to do once per cycle like other race-based stuff.</remarks>
  public bool GetMayEverBeResearchedBy( RaceState Race, bool SkipNotAllowingDirectResearch ) {
    // A race that already holds the tech may always research it, regardless of flags or
    // eligibility.
    if ( Race.ResearchedTechs.Contains( this.Type ) ) return true;
    if ( !this.CanBeDirectlyResearched && !SkipNotAllowingDirectResearch ) return false;
    // Eligibility is skipped for a race whose type is None, and an empty FinalEligibleRaces list
    // means no restriction.
    if ( Race.TypeData.Type != RaceType.None ) {
      if ( this.FinalEligibleRaces.Count > 0 && !this.FinalEligibleRaces.Contains(Race.TypeData.Type) ) return false;
    }
    return true;
  }
  public void DoTechMonthLogic( MetaMapNode Node, int Month ) {
  }
  static readonly List<TechType> tempList_GetAllPrereqsNeededBy = new List<TechType>();
  /// <summary>
  /// Mostly for use in the GUI where it wants a nice complete picture of all prereq techs and their values.
  /// </summary>
  public List<TechType> GetAllPrereqsNeededBy( RaceState Race, out int NumberOfOtherTechsNeeded ) {
    // Clears and refills a shared static list, so the next call overwrites the returned result.
    tempList_GetAllPrereqsNeededBy.Clear();
    NumberOfOtherTechsNeeded = 0;
    // If the race already holds this tech, the list comes back empty. Otherwise it holds the
    // prerequisites the race lacks, in AllPrerequisites order.
    if ( !Race.ResearchedTechs.Contains(Type) ) {
      for( int i = 0; i < this.AllPrerequisites.Count; i++ ) {
        TechType Prereq = this.AllPrerequisites[i];
        if ( Race.ResearchedTechs.Contains(Prereq) ) continue;
        tempList_GetAllPrereqsNeededBy.Add( Prereq );
      }
    }
    return tempList_GetAllPrereqsNeededBy;
  }
  /// <summary>
  /// Checks the player's techs against the same count and full prerequisite set that the research
  /// check uses. With a count of 0, only the prerequisite list matters.
  /// </summary>
  public bool GetDoesPlayerHavePrerequisites() {
    if ( World.Instance.PlayerTechs.Count < RequiredPreviousTechCount ) return false;
    for( int i = 0; i < this.AllPrerequisites.Count; i++ ) {
      if ( !World.Instance.PlayerTechs.Contains(this.AllPrerequisites[i]) ) return false;
    }
    return true;
  }
  /// <summary>
  /// Convenience overload that writes no log.
  /// </summary>
  public int GetEffectiveDispatchDurationToResearchWithRace( RaceType Race, MetaMapNodeType NodeType ) {
    return GetEffectiveDispatchDurationToResearchWithRace( Race, NodeType, null );
  }
  public int GetEffectiveDispatchDurationToResearchWithRace( RaceType Race, MetaMapNodeType NodeType, ZenmevelCharacterBuffer LogTarget ) {
    // Starts from world-adjusted months computed from the player's techs, not the race's.
    int Months = World.Instance.GetScienceEffectiveMonths( this.MonthsRequiredForDispatchResearch, World.Instance.PlayerTechs, RaceType.None, LogTarget );
    if ( LogTarget != null )
      LogTarget.Add( Environment.NewLine ).Add( "= GetEffectiveDispatchDurationToResearchWithRace" );
    // The black market doubles the months and takes precedence. Otherwise a race that already
    // holds the tech cuts the months to a third with integer division, so 100 becomes 33. Either
    // way the result is raised to at least 1.
    if ( NodeType == MetaMapNodeType.BlackMarket ) {
      Months *= 2;
    } else if ( Race != RaceType.None && Race.GetData().State.ResearchedTechs.Contains( this.Type ) ) {
      Months /= 3;
      if ( LogTarget != null )
        LogTarget.Add( Environment.NewLine ).Add( "since race already has that tech, months /= 3 = " ).Add( Months );
    }
    if ( Months < 1 ) {
      Months = 1;
      if ( LogTarget != null )
        LogTarget.Add( Environment.NewLine ).Add( "months = Max(1,months) = " ).Add( Months );
    }
    return Months;
  }
  /// <summary>
  /// All the shorter overloads funnel into the full version and discard the out values they do not
  /// return.
  /// </summary>
  public float GetExpectedTechDispatchDurationWithScientists( RaceType ClientRace, MetaMapNodeType NodeType ) {
    return GetExpectedTechDispatchDurationWithScientists( ClientRace, NodeType, null );
  }
  public float GetExpectedTechDispatchDurationWithScientists( RaceType ClientRace, MetaMapNodeType NodeType, ZenmevelCharacterBuffer LogTarget ) {
    float NumberOfScientistsThatWouldBeConsumed;
    float MonthsThatWouldBeSaved;
    return GetExpectedTechDispatchDurationWithScientists( ClientRace, NodeType, out NumberOfScientistsThatWouldBeConsumed, out MonthsThatWouldBeSaved, LogTarget );
  }
  public float GetExpectedTechDispatchDurationWithScientists( RaceType ClientRace, MetaMapNodeType NodeType, out float NumberOfScientistsThatWouldBeConsumed ) {
    float MonthsThatWouldBeSaved;
    return GetExpectedTechDispatchDurationWithScientists( ClientRace, NodeType, out NumberOfScientistsThatWouldBeConsumed, out MonthsThatWouldBeSaved, null );
  }
  /// <summary>
  /// A worked trace with a ship upgrade, 100 effective months, 20 months already progressed and 10
  /// contracted scientists: 80 months are left, 79 can be saved, and each scientist saves 2. Full
  /// reduction would need 39.5 scientists, so all 10 are used, saving 20 and leaving 60. With 50
  /// scientists, 39.5 are used and the saving reaches the cap of 79, leaving 1.
  /// </summary>
  public float GetExpectedTechDispatchDurationWithScientists( RaceType ClientRace, MetaMapNodeType NodeType, out float NumberOfScientistsThatWouldBeConsumed, out float MonthsThatWouldBeSaved, ZenmevelCharacterBuffer LogTarget = null ) {
    int NormalDuration = GetEffectiveDispatchDurationToResearchWithRace( ClientRace, NodeType, LogTarget );
    if ( LogTarget != null )
      LogTarget.Add( Environment.NewLine ).Add( "= GetEffectiveDispatchDurationToResearchWithRace" );
    // Subtracts progress already banked for this tech, then raises the result to at least 1 month.
    float MonthsLeft = NormalDuration - World.Instance.PartialTechDispatchProgress[this.Type];
    if ( LogTarget != null )
      LogTarget.Add( Environment.NewLine ).Add( "monthsLeft = Mathf.CeilToInt( normalDuration - World.Instance.PartialTechDispatchProgress[this.Type] ) = " ).Add( MonthsLeft );
    if ( MonthsLeft < 1 ) {
      MonthsLeft = 1;
      if ( LogTarget != null )
        LogTarget.Add( Environment.NewLine ).Add( "monthsLeft = Max(1,monthsLeft) = " ).Add( MonthsLeft );
    }
    NumberOfScientistsThatWouldBeConsumed = 0;
    MonthsThatWouldBeSaved = 0;
    // Scientists can cut the time only down to 1 month, so nothing is saved when 1 month or less
    // is left.
    if ( MonthsLeft > 1 ) {
      float MonthsCanSaveViaScientists = MonthsLeft - 1; //can always subtract months to get minimum to 1
      if ( LogTarget != null )
        LogTarget.Add( Environment.NewLine ).Add( "monthsCanSaveViaScientists = monthsLeft - 5 = " ).Add( MonthsCanSaveViaScientists );
      float MonthsSavedPerScientist = TechTypeData.GetMonthsSavedPerScientist();
      if ( LogTarget != null )
        LogTarget.Add( Environment.NewLine ).Add( "monthsSavedPerScientist = GetMonthsSavedPerScientist() = " ).Add( MonthsSavedPerScientist );
      // Only the Mark ship upgrades have a real scale, so they save twice as many months per
      // scientist.
      if ( this.SpecialBoostForScale != ShipScale.Length ) {
        MonthsSavedPerScientist *= 2.0f;
        if ( LogTarget != null )
          LogTarget.Add( Environment.NewLine ).Add( "because tech has SpecialBoostForScale, monthsSavedPerScientist *= 2 = " ).Add( MonthsSavedPerScientist );
      }
      float ScientistsRequiredForMaxReduction = (float)MonthsCanSaveViaScientists / MonthsSavedPerScientist;
      if ( LogTarget != null )
        LogTarget.Add( Environment.NewLine ).Add( "scientistsRequiredForMaxReduction = Mathf.CeilToInt( (float)monthsCanSaveViaScientists / monthsSavedPerScientist ) = " ).Add( ScientistsRequiredForMaxReduction );
      // Scientist counts here can be fractional. The amount consumed is the smaller of what full
      // reduction needs and what the player has contracted.
      NumberOfScientistsThatWouldBeConsumed = Math.Min( ScientistsRequiredForMaxReduction, World.Instance.PlayerContractedScientists );
      if ( LogTarget != null )
        LogTarget.Add( Environment.NewLine ).Add( "NumberOfScientistsThatWouldBeConsumed = Math.Min( scientistsRequiredForMaxReduction, World.Instance.PlayerContractedScientists ) = " ).Add( NumberOfScientistsThatWouldBeConsumed );
      // The per-scientist saving is rounded up to a whole number before multiplying, so the total
      // can exceed what is allowed; the cap below clips it.
      MonthsThatWouldBeSaved += NumberOfScientistsThatWouldBeConsumed * Mathf.CeilToInt( MonthsSavedPerScientist );
      if ( LogTarget != null )
        LogTarget.Add( Environment.NewLine ).Add( "MonthsThatWouldBeSaved += NumberOfScientistsThatWouldBeConsumed * Mathf.CeilToInt( monthsSavedPerScientist ) = " ).Add( MonthsThatWouldBeSaved );
      if ( MonthsThatWouldBeSaved > MonthsCanSaveViaScientists ) {
        MonthsThatWouldBeSaved = MonthsCanSaveViaScientists;
        if ( LogTarget != null )
          LogTarget.Add( Environment.NewLine ).Add( "MonthsThatWouldBeSaved = Min(MonthsThatWouldBeSaved, monthsCanSaveViaScientists) = " ).Add( MonthsThatWouldBeSaved );
      }
      MonthsLeft -= MonthsThatWouldBeSaved;
      if ( LogTarget != null )
        LogTarget.Add( Environment.NewLine ).Add( "monthsLeft -= MonthsThatWouldBeSaved = " ).Add( MonthsLeft );
    }
    return MonthsLeft;
  }
  /// <summary>
  /// The Commerce outpost and armory outpost effects may have diminished the actual time that it took to research this.
  /// So, this method determines the proportion between this tech's duration and the effective duration, for multiplying an entity's payout properly.
  /// This means that if you research something super quickly, you will gain proportionally more from it, which is the reward for fast research.
  /// Alternatively, if it is taking you a long time because you don't do thing, you will get proportionally less.
  /// </summary>
  public float GetEffectiveRewardMultiplierPerMonth() {
    // Returns the base months divided by the effective months after manufacturing modifiers: 200
    // base and 100 effective gives 2.0, and 400 effective gives 0.5. Non-positive months on either
    // side, or an unchanged count, give 1.0.
    int Months = World.Instance.GetManufacturingEffectiveMonths( this.MonthsRequiredForDispatchResearch, World.Instance.PlayerTechs, RaceType.None );
    if ( Months <= 0 || MonthsRequiredForDispatchResearch <= 0 ) return 1.0f;
    if ( Months == MonthsRequiredForDispatchResearch ) return 1.0f;
    return (float)MonthsRequiredForDispatchResearch / (float)Months;
  }
  
  #region scientist-related
  /// <summary>
  /// Fixed at one month per scientist. The scientist estimate doubles it for ship upgrades.
  /// </summary>
  public static float GetMonthsSavedPerScientist() {
    return 1.0f;
  }

  #endregion
}
