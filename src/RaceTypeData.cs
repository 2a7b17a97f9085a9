/*
 * Holds the fixed tuning values for every RaceType. Initialize builds one entry per type into the
 * static Lookup array, indexed by the enum's int value, and into List, which leaves out None. The
 * constructor starts from field defaults and fills one switch case per race. For the eight real
 * factions it then halves armada caps, zeroes self-anger, logs failed checks, and loads localized
 * names and images; None gets Hydral names instead. Most public properties wrap a Base field and
 * substitute other values for the player's race in the Betrayal_EXP1 and Invasion_EXP1 game modes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RaceTypeData
{
    //this is used for all human-coding work
    public readonly RaceType Type; //for convenient access to the type from within, and second so that it's at the top for the default VS collapsing logic

    //images expected: "Factions/{0}" would be "Factions/Federation", aka "{assets}/data/Images/Factions/{0}.png", as an example
    public readonly GameImage BaseIcon;
    public readonly GameImage BasePortrait; // "Aliens/{0}"
    public readonly GameImage BaseBackgroundImage; // "Aliens/Backgrounds/{0}"
    /// <summary>
    /// Read through the MusicType property, which substitutes BlackMarket or Outpost music for the
    /// player's race in the two special modes.
    /// </summary>
    public readonly MusicType BaseMusicType;

    //Starting construction time reductions for ALL their ships!
    public readonly float ConstructionSpeedMultiplier;
    /// <summary>
    /// Both construction multipliers are set per race. For example, Andor has 6 and 1.1, Thoraxian
    /// 0.2 and 1.5, and Burlust 0.7 and 0.9. None and Length keep 0 for both.
    /// </summary>
    public readonly float ShipConstructionMultiplier;

    /// <summary>
    /// True only for Acutian and Andor. Read through IsRobotic, which forces true for the
    /// Betrayal_EXP1 player race and false for the Invasion_EXP1 one.
    /// </summary>
    public readonly bool BaseIsRobotic;
    /// <summary>
    /// the minimum and maximum starting population that a planet for this race
    /// would have: this is automatically scaled by the scale of the planet
    /// </summary>



    public readonly int MinimumStartingPopulation;


    /// <summary>
    /// Starting population bounds run from Boarine's 4–8 up to Skylaxian's 100–200. Every race case
    /// keeps the minimum at or below the maximum.
    /// </summary>
    public readonly int MaximumStartingPopulation;

    /// <summary>
    /// Birth-rate bounds per race, from Acutian's 3–4 up to Peltian's 80–100.
    /// </summary>
    public readonly int MinimumBirthRate;

    public readonly int MaximumBirthRate;


    /// <summary>
    /// Death-rate bounds. Acutian and Andor use 0–0, and Burlust has the widest spread at 10–35.
    /// </summary>
    public readonly int MinimumDeathRate;

    public readonly int MaximumDeathRate;


    /// <summary>
    /// Ranges from 1 for Boarine to 120 for Thoraxian; Acutian uses 90.
    /// </summary>
    public readonly int EquilibriumPopulationDensity;



    /// <summary>
    /// ChanceToStayAtEquilibrium, ChanceToInternalWar and ChanceToBecomeWarlike form one percentage
    /// split. After the switch the constructor logs an error for any real faction whose three
    /// values do not sum to 100. For example, Burlust uses 0 + 70 + 30 = 100, and Skylaxian 80 + 0
    /// + 20.
    /// </summary>
    public readonly int ChanceToStayAtEquilibrium;




    /// <summary>
    /// Only Boarine (40) and Burlust (70) give this a non-zero value.
    /// </summary>
    public readonly int ChanceToInternalWar;

    public readonly int ChanceToBecomeWarlike;



    /// <summary>
    /// Ground combat factor per race, from Peltian's 0.01 to Thoraxian's 12; Burlust uses 8. None
    /// and Length keep 0.
    /// </summary>
    public readonly float BaseGroundCombatMulitplier;

    /// <summary>
    /// These four strings stay empty for Length. Real factions and None fill them from language
    /// keys after the switch.
    /// </summary>
    public readonly string BaseName = "";
    public readonly string BaseNamePlural = "";
    public readonly string BaseNameThirdPerson = "";

    public readonly string BaseDescription = "";

    /// <summary>
    /// Defaults to -1. Every race case overwrites it except Burlust, which keeps -1. None and
    /// Length use 0.35, the same value ShipHueShift returns for the Betrayal_EXP1 player race.
    /// </summary>
    public readonly float BaseShipHueShift = -1f;


    #region AI Liking Stuff
    /// <summary>
    /// Bounds on how many races this one starts out liking. Burlust, Evuck and Thoraxian allow as
    /// few as 0, and Andor as many as 7.
    /// </summary>
    public readonly int MinimumRacesToLike;

    public readonly int MaximumRacesToLike;

    /// <summary>
    /// The like and dislike attitude bounds each pair up as min ≤ max for every race. Dislike
    /// ranges are negative for most races, but Peltian's runs 0–5 and Acutian's -10–0 reaches zero.
    /// Peltian also has the warmest like range at 40–50.
    /// </summary>
    public readonly int MinimumStartingAttitudeTowardsLike;

    public readonly int MaximumStartingAttitudeTowardsLike;

    public readonly int MinimumStartingAttitudeTowardsDislike;

    public readonly int MaximumStartingAttitudeTowardsDislike;

    /// <summary>
    /// Set for Acutian, Burlust and Thoraxian. Read through NobodyPitiesMe, which forces true for
    /// the player race in both special modes.
    /// </summary>
    public readonly bool BaseNobodyPitiesMe; //e.g. if this race gets attacked, all others will just be pleased            
    /// <summary>
    /// Set for the same three races as BaseNobodyPitiesMe: Acutian, Burlust and Thoraxian.
    /// </summary>
    public readonly bool InvertedPity; //all other races will feel bad when this one is attacked, regardless of their attitude towards us
    #endregion

    #region Combat Stuff: Making actions like bombing, conquering, etc, qualitatively differerent per race

    /// <summary>
    /// Set for Andor and Skylaxian. The IsHonorable property returns false for the player race in
    /// both special modes.
    /// </summary>
    public readonly bool BaseIsHonorable; //even if a ground attack can't completely win, a race may still accept it as a loss if it's outfighting the enemy
    /// <summary>
    /// Only Andor sets BaseWillNotCapturePlanets and BaseDoesTruceInsteadOfSurrender, and only
    /// Thoraxian sets BaseNeverAllowsSurrender. All three wrapping properties return false for the
    /// player race in the special modes.
    /// </summary>
    public readonly bool BaseWillNotCapturePlanets; //will just glass planets on a ground loss/win
    public readonly bool BaseNeverAllowsSurrender; //some races, like the Skyrax, just always do a last stand on anything they lose
    public readonly bool BaseDoesTruceInsteadOfSurrender; //some races, like the Andor, never do last stands, and so will always say truce rather than 'we surrender'

    /// <summary>
    /// Set for Burlust and Thoraxian. WillAttackWhenMassivelyOutnumberingAnotherRace is set for
    /// those two plus Acutian.
    /// </summary>
    public readonly bool WillAttackCriticallyWeakPlanets; //skirmishers / pirates will often defy attitude to start an attack if we have almost no forces, or in other cases

    //This bool overrides all attitude requirements for starting massive attacks, and means that if a race just has more armadas than another one, they'll go after them
    public readonly bool WillAttackWhenMassivelyOutnumberingAnotherRace;


    /// <summary>
    /// True for Burlust and Thoraxian only.
    /// </summary>
    public readonly bool IsWarlikeRace; // changes the way planets get named, as well as who their skirmisher and pirate captains decide to attack

    /// <summary>
    /// Only Peltian sets this, and pairs it with a ground combat factor of 0.01.
    /// </summary>
    public readonly bool UsesPodsAsDirectAttack; //drops colonists every time it's their turn to attack

    #endregion


    /// <summary>
    /// Read through DesiredGroundSoldierPercentage, which returns 1 for the player race in both
    /// special modes. Race values range from 0 (Andor) to 1 (Acutian and Burlust), with Thoraxian
    /// at 0.7 and the rest at 0.1.
    /// </summary>
    public readonly float BaseDesiredGroundSoldierPercentage;

    /// <summary>
    /// how much technical progress this race makes per pop!  The inverse of this determines the "population units required to support one armada" value
    /// </summary>
    public readonly float MinTechnicalProwess = 1f;
    /// <summary>
    /// Technical prowess bounds per race; None keeps the 1–1 defaults. The lowest is Peltian at
    /// 0.3–0.5 and the highest Skylaxian at 5.5–7.5.
    /// </summary>
    public readonly float MaxTechnicalProwess = 1f;
    /// <summary>
    /// Per-race attitude threshold, from Burlust's -50 down to Skylaxian's -300. None and Length
    /// keep 0.
    /// </summary>
    public readonly int WarAttitudeThreshold;




    #region RCI Bar positive and pegative shift multipliers and immunities
    /// <summary>
    /// Both multiplier arrays are sized by RCIBarType.Length. The constructor sets every bar to 1
    /// before the switch, so a race case writes only the bars it changes, such as Acutian's
    /// Environmental negative multiplier of 1.5.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_RCIBarType<float> RCIPositiveShiftMultipliers = new ZenmevelEnumIndexedArray_RCIBarType<float>( RCIBarType.Length );

    public readonly ZenmevelEnumIndexedArray_RCIBarType<float> RCINegativeShiftMultipliers = new ZenmevelEnumIndexedArray_RCIBarType<float>( RCIBarType.Length );

    /// <summary>
    /// Both immunity lists start empty. Andor adds Economic and Peltian adds Environmental to the
    /// negative list, Skylaxian adds Medical to it, and Thoraxian adds PublicOrder to both lists.
    /// </summary>
    public readonly List<RCIBarType> RCIImmuneToNegative = new List<RCIBarType>();
    public readonly List<RCIBarType> RCIImmuneToPositive = new List<RCIBarType>();
    #endregion

    #region Name parts and languages
    /// <summary>
    /// Filled from configuration text files through World.Instance.ReadNameParts, only for Burlust,
    /// Evuck, Peltian and Skylaxian. Evuck is the only race that also fills SecondNamePartList; the
    /// other races leave both lists empty.
    /// </summary>
    public readonly List<string> FirstNamePartList = new List<string>();
    public readonly List<string> SecondNamePartList = new List<string>();
    #endregion

    /// <summary>
    /// Indexed by PlanetType. Each real faction's case writes the same eleven planet types, with
    /// values from 0.1 (for example, Boarine on Molten) to 5 (Burlust on Molten, Thoraxian on
    /// IronSilicate).
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_PlanetType<float> Compatibility = new ZenmevelEnumIndexedArray_PlanetType<float>( PlanetType.Length );





    /// <summary>
    /// Only Boarine and Burlust set this.
    /// </summary>
    public readonly bool IsAntiTrade; //if this is set it uses an alternate system with a different planet modifier and some special text
    /// <summary>
    /// ImmuneToAFA is set for Andor and Thoraxian, and NeverRaid for Peltian and Thoraxian.
    /// </summary>
    public readonly bool ImmuneToAFA;
    public readonly bool NeverRaid;

    /// <summary>
    /// Acutian adds no categories. The other races add from two (Andor) up to five (Burlust).
    /// </summary>
    public readonly List<ContractCategory> PoliticalDealCategories = new List<ContractCategory>();

    #region Flagship Shiptype
    public ShipType ShipForFlagshipDisplay = ShipType.None;
    #endregion
    #region Influence system


    /// <summary>
    /// Defaults to 1. Andor and Peltian set 3, and Skylaxian sets 2.
    /// </summary>
    public readonly int FederationPointsGainedPerMonthAfterSpacefaring = 1;
    #endregion

    #region Naming stuffs

    // these are just used for clearer names when there are multiple AI codes installed
    public readonly string ShipNamePrefixAcronym = "";
    /// <summary>
    /// Both prefixes are loaded from language keys for real factions only; None and Length keep
    /// empty strings.
    /// </summary>
    public readonly string ShipNamePrefix = "";

    #endregion
    #region Offense Stuff
    /// <summary>
    /// Default cap is -200 and default outnumber factor is 0.5. The cap ranges from Andor's -500 to
    /// Thoraxian's +200, and the factor from 0.2 (Andor) to 0.5.
    /// </summary>
    public readonly int AttacksOfOpportunity_AttitudeCannotBeHigherThan = -200;
    public readonly float AttacksOfOpportunity_MustOutnumberBy = 0.5f;
    /// <summary>
    /// Defaults to 1; only Acutian (0.75) and Peltian (0.1) change it.
    /// </summary>
    public readonly float BombingSpeedMultiplier = 1f;


    /// <summary>
    /// Defaults to 5. Boarine and Skylaxian raise it to 10, and Evuck to 20.
    /// </summary>
    public readonly int MinimumDefensiveArmadas = 5;

    public readonly int MinimumSquadronAttackThreshold;


    /// <summary>
    /// Squadron attack threshold bounds. Peltian's are the narrowest at 9–11, Thoraxian's the
    /// widest at 3–12, and Burlust's the lowest at 2–4.
    /// </summary>
    public readonly int MaximumSquadronAttackThreshold;

    public readonly int MinimumMaxArmadas;

    /// <summary>
    /// The values set in the switch are halved afterwards by integer division for real factions.
    /// For example, Acutian's 50–75 becomes 25–37, and Peltian's 35–50 becomes 17–25.
    /// </summary>
    public readonly int MaximumMaxArmadas;



    /// <summary>
    /// Ranges from 0.4 (Peltian) to 1.5 (Burlust). FlocksGoOnAttackIfFiredUpon is set only for
    /// Burlust and Thoraxian.
    /// </summary>
    public readonly float SkirmisherAndPirateFrequencyMultiplier;
    public readonly bool FlocksGoOnAttackIfFiredUpon;

    /// <summary>
    /// Ranges from 0 for Thoraxian up to 6 for Peltian; Andor uses 2.
    /// </summary>
    public readonly float CowardiceMultiplier;

    #endregion
    #region Anti-Credit-Spam value
    /// <summary>
    /// Defaults to 100; per-race values run from 100 to 400, with Evuck highest.
    /// </summary>
    public readonly int CreditIncreasePerTechTheft = 100;
    #endregion
    #region Colors!
    public readonly Color Color = ColorMath.White;
    /// <summary>
    /// Holds the same colour as Color, written as a bracketed hex tag. Each race case keeps the two
    /// in step; for example, Acutian's 201, 251, 2 becomes c9, fb, 02. None sets only this tag and
    /// leaves Color at white.
    /// </summary>
    public readonly string BaseColorHex = "[#ffffff]";
    #endregion

    #region Flagship AI Stuff
    /// <summary>
    /// negative value means "this can never spawn, for this race"
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_AIFlockType<int> FlagshipAIFrequency = new ZenmevelEnumIndexedArray_AIFlockType<int>( FlockBehaviorType.Length );
    #endregion
    #region Diplomacy
    /// <summary>
    /// Defaults to 1. Races set values from 2 (Peltian) to 10 (Evuck).
    /// </summary>
    public readonly int BetrayalFromWithinAmount = 1;

    /// <summary>
    /// Both production multipliers default to 1. Burlust's smuggler factor is 8 and Evuck's is 0.1.
    /// Evuck's spy drone factor is 4 and Andor's is 0.2.
    /// </summary>
    public readonly float SpyDroneProductionMultiplier = 1f;
    public readonly float SmugglerProductionMultiplier = 1f;

    /// <summary>
    /// Defaults to -1000 for races that never set it. Real factions use values from -25 (Andor) to
    /// 200 (Evuck and Thoraxian).
    /// </summary>
    public readonly int InfluenceRequiredToLearnTechnologyFrom = -1000;
    public readonly int BaseChanceOfFallingForFalseEvidenceOfConspiracies = 80; // ALSO, this can and should be set on a per race basis. Also note this is somewhat simulated for the plot, because plots with large degrees of randomness get very hard to balance

    /// <summary>
    /// Each race sets this together with the base chance above and the monthly value below. For
    /// example, Evuck and Thoraxian use 10, 5 and 0.01, and Burlust uses 90, 30 and 0.3.
    /// </summary>
    public readonly int AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt = 30;
    //every so many months, it degrades back to the base number

    public readonly float MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies = 0.1f;

    #endregion

    #region AI Flocks
    /// <summary>
    /// Default 2 against the player and 1 against others. Burlust sets both to 999, Thoraxian uses
    /// 4 and 2, and Acutian 3 and 2.
    /// </summary>
    public readonly int DesiredAttackSquadronsAgainstPlayer = 2;
    public readonly int DesiredAttackSquadronsAgainstOtherEnemies = 1;
    #endregion
    #region AI Diplomatic stuff per race
    /// <summary>
    /// Both arrays are indexed by (int)RaceType and sized by RaceType.Length. Each race case writes
    /// an entry for all eight real factions. For real factions the race's own anger entry is then
    /// forced to 0, so Acutian's self value of 50, for example, never survives construction.
    /// </summary>
    public readonly int[] AngerAtGrantingSpacefaringToOtherRacesByRace = new int[(int)RaceType.Length];
    /// <summary>
    /// Unlike the anger array, the race's own entry here is kept. For example, Thoraxian keeps +150
    /// toward itself and Andor keeps -50.
    /// </summary>
    public readonly int[] InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed = new int[(int)RaceType.Length];
    #endregion
    #region Techs
    public readonly int MinStartingTechs = 0;
    /// <summary>
    /// A real faction with both bounds at 0 triggers a logged error. Peltian's 0–1 passes, because
    /// the check fails only when both values are 0.
    /// </summary>
    public readonly int MaxStartingTechs = 0;
    #endregion
    #region Gameplay tweak variables
    /// <summary>
    /// Defaults to true; Acutian, Burlust and Thoraxian set it to false.
    /// </summary>
    public readonly bool IsSusceptibleToSofteningByRacesLikingUs = true;
    /// <summary>
    /// Desired outpost counts default to 1 each, with multipliers of 10. For example, Thoraxian
    /// wants 2 science, 2 manufacturing and 4 military outposts with multipliers of 80, 140 and 50.
    /// Andor and Peltian want no military outposts.
    /// </summary>
    public readonly int DesiredScienceOutposts = 1;
    public readonly int DesiredManufacturingOutposts = 1;
    public readonly int DesiredMilitaryOutposts = 1;
    public readonly int DesiredScienceOutpostsMultiplier = 10;
    public readonly int DesiredManufacturingOutpostsMultiplier = 10;
    public readonly int DesiredMilitaryOutpostsMultiplier = 10;
    /// <summary>
    /// Defaults to 0. The post-switch check logs an error for any real faction left below 1. Race
    /// values run from 1 (Boarine) to 30 (Thoraxian).
    /// </summary>
    public readonly float PopulationUnitsRequiredToSupportOneArmada = 0f; //this is how much "upkeep" each armada from this race will cost
    #region New ship type research
    /// <summary>
    /// Defaults to 3. Andor sets 10, Evuck 20 and Skylaxian 30.
    /// </summary>
    public readonly int PriorityForNewShipTypeResearch = 3;
    #endregion


    #region Prisoner of War system
    /// <summary>
    /// Ranges from 0 (Thoraxian) to 1 (Andor).
    /// </summary>
    public readonly float PrisonerTakingRatio; //how easily they make prisoners of war? (used in conjunction with surrender just below)
    /// <summary>
    /// Ranges from 0 for Acutian, Burlust and Thoraxian up to 20 for Andor and Peltian.
    /// </summary>
    public readonly int SurrenderThreshold; //how often do they surrender?
    public readonly int ChanceOutOf1000OfPOWEscape; //how lax are their guarded facilities?
    /// <summary>
    /// Both POW chances are out of 1000 and range from 0 to 950 across the races. Burlust and
    /// Thoraxian use 950 for each.
    /// </summary>
    public readonly int ChanceOutOf1000OfPOWDying; //some countries don't follow the geneva-like conventions, described below
    #endregion

    /// <summary>
    /// Loaded with the other images for real factions only. HalfBackground and FederationUnderlay
    /// return the None entry's fields instead for the Betrayal_EXP1 player race.
    /// </summary>
    public readonly GameImage BaseHalfBackground;
    public readonly GameImage BaseFederationUnderlay;
    #endregion //end Gameplay tweak variables
    /// <summary>
    /// Set for Andor and Thoraxian. IsNotPiratical returns true for the Betrayal_EXP1 player race
    /// and false for the Invasion_EXP1 one.
    /// </summary>
    public readonly bool BaseIsNotPiratical = false;







    /// <summary>
    /// Fills every field for one race type in a fixed order. Field initializers supply defaults,
    /// the loop resets bar multipliers, and the switch applies race values. The realFaction branch
    /// then derives values, runs checks and loads text and images. Any RaceType without a case
    /// throws.
    /// </summary>
    public RaceTypeData( RaceType type )
    {
        this.Type = type;

        // Sets every bar to 1 for both multipliers before the switch, so race cases override only
        // what differs.
        for ( RCIBarType i = RCIBarType.Economic; i < RCIBarType.Length; i++ )
        {
            this.RCIPositiveShiftMultipliers[i] = 1;
            this.RCINegativeShiftMultipliers[i] = 1;
        }

        // Stays true for the eight named races. None and Length clear it, which skips armada
        // halving, validation and image loading.
        bool realFaction = true;
        switch ( this.Type )
        {
            default:
                // Any enum value added without a case stops construction here, and the exception
                // also stops Initialize.
                throw new Exception( "MetaMapFactionTypeData.ctor: no switch case defined for MetaMapFactionType '" + this.Type + "'!" );

            case RaceType.None:
            case RaceType.Length:
                realFaction = false;
                BaseShipHueShift = .35f;
                //Do nothing: don't want other people randomly trying to grab images that aren't there or anything like
                //that that may have been left off of a switch type, causing a logical branching issue.
                break;
            // Acutian: robotic, with construction speed 3, ship construction 1.7, ground combat 3
            // and war threshold -90. Nobody pities them, pity is inverted, and softening by races
            // that like them is off. They want two outposts of each kind with a manufacturing
            // multiplier of 30, and need 50 influence to learn technology from. They add no
            // political deal categories and read no name parts.
            case RaceType.Acutian:
                #region setup for acutians

                this.BaseShipHueShift = .2f;
                this.Color = ColorMath.FromRGB( 201, 251, 2 );
                this.BaseColorHex = "[#c9fb02]";

                this.WillAttackWhenMassivelyOutnumberingAnotherRace = true;
                this.BaseIsRobotic = true;
                this.ConstructionSpeedMultiplier = 3;
                this.ShipConstructionMultiplier = 1.7f;
                this.BaseGroundCombatMulitplier = 3;
                this.WarAttitudeThreshold = -90;
                this.BaseMusicType = MusicType.Acutians;
                this.IsSusceptibleToSofteningByRacesLikingUs = false; //why would robots care about other viewpoints?
                this.BaseNobodyPitiesMe = true;
                this.BombingSpeedMultiplier = 0.75f;
                this.SpyDroneProductionMultiplier = 2;
                this.SmugglerProductionMultiplier = 4;

                #region Outposts and Compatibilities
                this.DesiredScienceOutposts = 2;
                this.DesiredManufacturingOutposts = 2;
                this.DesiredMilitaryOutposts = 2;
                this.DesiredScienceOutpostsMultiplier = 10;
                this.DesiredManufacturingOutpostsMultiplier = 30;
                this.DesiredMilitaryOutpostsMultiplier = 10;
                this.InfluenceRequiredToLearnTechnologyFrom = 50;


                // Ranges from 0.2 on IceDwarf to 4 on OverIndustrialized; TransitionDesert gets 3.
                this.Compatibility[PlanetType.Terrestrial] = 1;
                this.Compatibility[PlanetType.TransitionDesert] = 3;
                this.Compatibility[PlanetType.OverIndustrialized] = 4;
                this.Compatibility[PlanetType.IceDwarf] = .2f;
                this.Compatibility[PlanetType.DenseTurbulent] = 2;
                this.Compatibility[PlanetType.HeliosalDesert] = .5f;
                this.Compatibility[PlanetType.IronSilicate] = 1;
                this.Compatibility[PlanetType.Molten] = 1;
                this.Compatibility[PlanetType.HypertonicGasGiant] = 2;
                this.Compatibility[PlanetType.GaussGasGiant] = 1;
                this.Compatibility[PlanetType.EquatorialRing] = 1;
                #endregion

                #region Anger at Spacefaring
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Skylaxian] = 0;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Peltian] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Andor] = 15;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Boarine] = 25;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Evuck] = 15;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Burlust] = 15;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Thoraxian] = 35;
                // Overwritten with 0 after the switch, because each real faction's own anger entry
                // is reset there.
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Acutian] = 50;
                #endregion

                #region Federation Joinage
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Skylaxian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Peltian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Andor] = -50;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Boarine] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Evuck] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Burlust] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Thoraxian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Acutian] = -100;
                #endregion




                this.MinimumStartingPopulation = 50;
                this.MaximumStartingPopulation = 80;


                this.MinimumBirthRate = 3;
                this.MaximumBirthRate = 4;
                this.MinimumDeathRate = 0;
                this.MaximumDeathRate = 0;
                this.EquilibriumPopulationDensity = 90;
                this.PopulationUnitsRequiredToSupportOneArmada = 18;
                this.ChanceToStayAtEquilibrium = 40; //have to have it all add up to 100 or there will be error messages
                this.ChanceToInternalWar = 0; // robots aren't good at making "meat bags" like them
                // 40 + 0 + 60 = 100, so the equilibrium check passes.
                this.ChanceToBecomeWarlike = 60;


                this.MinimumRacesToLike = 3;
                this.MaximumRacesToLike = 4;
                this.MinimumStartingAttitudeTowardsLike = 0;
                this.MaximumStartingAttitudeTowardsLike = 10;
                this.MinimumStartingAttitudeTowardsDislike = -10;
                this.MaximumStartingAttitudeTowardsDislike = 0;
                this.InvertedPity = true; //competing robot races that develop supremacy really don't like each other

                this.BaseDesiredGroundSoldierPercentage = 1;
                this.MinTechnicalProwess = 2.8f;
                this.MaxTechnicalProwess = 3.4f;
                this.MinStartingTechs = 5;
                this.MaxStartingTechs = 7;

                // Only the Environmental negative multiplier changes; every other bar keeps the 1
                // set before the switch.
                this.RCINegativeShiftMultipliers[RCIBarType.Environmental] = 1.5f; //corrupt planets!


                this.PrisonerTakingRatio = 0.05f; //rare
                this.SurrenderThreshold = 0; //never do it
                this.ChanceOutOf1000OfPOWEscape = 950; //poorly defended
                this.ChanceOutOf1000OfPOWDying = 500;

                #region World balance tweaks
                this.MinimumSquadronAttackThreshold = 3;
                this.MaximumSquadronAttackThreshold = 7;
                // Halved after the switch to 25 and 37.
                this.MinimumMaxArmadas = 50;
                this.MaximumMaxArmadas = 75;
                #endregion
                #region AI Balance
                this.SkirmisherAndPirateFrequencyMultiplier = 1f;
                this.BetrayalFromWithinAmount = 5;
                this.CowardiceMultiplier = .2f;
                this.CreditIncreasePerTechTheft = 200;
                this.DesiredAttackSquadronsAgainstPlayer = 3;
                this.DesiredAttackSquadronsAgainstOtherEnemies = 2;
                #endregion


                this.FederationPointsGainedPerMonthAfterSpacefaring = 1;

                this.BaseChanceOfFallingForFalseEvidenceOfConspiracies = 40;
                this.AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt = 10;
                this.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies = .1f;

                this.AttacksOfOpportunity_AttitudeCannotBeHigherThan = -25;
                this.AttacksOfOpportunity_MustOutnumberBy = .25f;


                #endregion
                break;
            // Andor: robotic and honorable, never captures planets, and truces instead of
            // surrendering. Ground combat is only 0.3 and desired ground soldiers 0. They build
            // fastest of all (construction 6) with tech prowess 3.6–4.3. Their war threshold is
            // -200, their influence requirement for learning technology is -25, and their
            // attacks-of-opportunity cap is the lowest at -500.
            case RaceType.Andor:
                #region setup for andor


                this.BaseShipHueShift = .1f;
                this.Color = ColorMath.FromRGB( 251, 151, 2 );
                this.BaseColorHex = "[#fb9702]";

                this.BaseIsRobotic = true;
                this.BaseIsHonorable = true;
                this.BaseWillNotCapturePlanets = true;
                this.BaseDoesTruceInsteadOfSurrender = true;
                this.ConstructionSpeedMultiplier = 6;
                this.ShipConstructionMultiplier = 1.1f;
                this.BaseGroundCombatMulitplier = .3f;
                this.WarAttitudeThreshold = -200; //they take most things personally

                this.BaseMusicType = MusicType.Andors;

                #region Outposts and Compatibilities
                this.DesiredScienceOutposts = 1;
                this.DesiredManufacturingOutposts = 1;
                this.DesiredMilitaryOutposts = 0;
                this.DesiredScienceOutpostsMultiplier = 5;
                this.DesiredManufacturingOutpostsMultiplier = 5;
                this.DesiredMilitaryOutpostsMultiplier = 10;
                this.InfluenceRequiredToLearnTechnologyFrom = -25;
                #endregion

                this.SpyDroneProductionMultiplier = .2f;


                this.PriorityForNewShipTypeResearch = 10;

                // Ranges from 0.2 on OverIndustrialized to 4 on Terrestrial.
                this.Compatibility[PlanetType.Terrestrial] = 4;
                this.Compatibility[PlanetType.TransitionDesert] = 1;
                this.Compatibility[PlanetType.OverIndustrialized] = .2f;
                this.Compatibility[PlanetType.IceDwarf] = .5f;
                this.Compatibility[PlanetType.DenseTurbulent] = 1;
                this.Compatibility[PlanetType.HeliosalDesert] = 1;
                this.Compatibility[PlanetType.IronSilicate] = .5f;
                this.Compatibility[PlanetType.Molten] = .5f;
                this.Compatibility[PlanetType.HypertonicGasGiant] = 2;
                this.Compatibility[PlanetType.GaussGasGiant] = 3;
                this.Compatibility[PlanetType.EquatorialRing] = 3;

                #region Anger at Spacefaring
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Skylaxian] = 10;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Peltian] = 0;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Andor] = 10;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Boarine] = 50;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Evuck] = 50;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Burlust] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Thoraxian] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Acutian] = 50;
                #endregion

                #region Federation Joinage
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Skylaxian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Peltian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Andor] = -50;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Boarine] = 100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Evuck] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Burlust] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Thoraxian] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Acutian] = 100;
                #endregion
                this.MinimumStartingPopulation = 75;
                this.MaximumStartingPopulation = 150;

                this.MinimumBirthRate = 55;
                this.MaximumBirthRate = 64;
                this.MinimumDeathRate = 0;
                this.MaximumDeathRate = 0;
                this.EquilibriumPopulationDensity = 40;
                this.PopulationUnitsRequiredToSupportOneArmada = 12;
                // 100 + 0 + 0 = 100, so all weight is on staying at equilibrium.
                this.ChanceToStayAtEquilibrium = 100; //have to have it all add up to 100 or there will be error messages
                this.ChanceToInternalWar = 0;
                this.ChanceToBecomeWarlike = 0;

                this.MinimumRacesToLike = 5;
                this.MaximumRacesToLike = 7;
                this.MinimumStartingAttitudeTowardsLike = 20;
                this.MaximumStartingAttitudeTowardsLike = 30;
                this.MinimumStartingAttitudeTowardsDislike = -30;
                this.MaximumStartingAttitudeTowardsDislike = -20;

                //in theory never used as they have "WillNeverCapturePlanets", but we want
                //it to be zero anyway to really cripple them for armies
                this.BaseDesiredGroundSoldierPercentage = 0;
                this.MinTechnicalProwess = 3.6f;
                this.MaxTechnicalProwess = 4.3f;
                this.MinStartingTechs = 7;
                this.MaxStartingTechs = 8;

                this.RCIPositiveShiftMultipliers[RCIBarType.Economic] = 1.5f; //Rich planets!
                // Economic is both boosted on the positive side and immune on the negative side.
                this.RCIImmuneToNegative.Add( RCIBarType.Economic ); //having to do with the fact that there's never any money


                this.ImmuneToAFA = true;
                this.PoliticalDealCategories.Add( ContractCategory.Political_GeneralAgenda );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Speeches );

                #region Dealing with Prisoners of War
                this.PrisonerTakingRatio = 1f; //commonly make prisoners
                this.SurrenderThreshold = 20; //surrender often
                this.ChanceOutOf1000OfPOWEscape = 0;// They are highly secure
                this.ChanceOutOf1000OfPOWDying = 100;// They are not inhumane, but it is tempting.
                #endregion

                #region World balance tweaks
                // Shares BaseIsNotPiratical with Thoraxian; no other race sets it.
                this.BaseIsNotPiratical = true;
                this.MinimumSquadronAttackThreshold = 5;
                this.MaximumSquadronAttackThreshold = 9;
                this.MinimumMaxArmadas = 50;
                this.MaximumMaxArmadas = 75;
                #endregion



                #region AI Balance
                this.SkirmisherAndPirateFrequencyMultiplier = .6f;
                this.BetrayalFromWithinAmount = 4;
                this.CowardiceMultiplier = 2f;
                this.CreditIncreasePerTechTheft = 100;
                this.DesiredAttackSquadronsAgainstPlayer = 1;
                this.DesiredAttackSquadronsAgainstOtherEnemies = 1;
                #endregion

                this.FederationPointsGainedPerMonthAfterSpacefaring = 3;

                this.BaseChanceOfFallingForFalseEvidenceOfConspiracies = 90;
                this.AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt = 20;
                this.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies = .2f;

                this.AttacksOfOpportunity_AttitudeCannotBeHigherThan = -500; //only because basically no races like each other
                this.AttacksOfOpportunity_MustOutnumberBy = .2f;

                #endregion
                break;
            // Boarine: suited to cold worlds, with IceDwarf 4 and Molten 0.1. They have a tiny 4–8
            // starting population and a one-unit armada upkeep. They are anti-trade, hold at least
            // 10 defensive armadas, want three manufacturing outposts with a multiplier of 20, and
            // are the only race besides Burlust with non-zero internal war chance.
            case RaceType.Boarine:
                #region setup for boarine


                this.BaseShipHueShift = .75f;
                this.Color = ColorMath.FromRGB( 154, 81, 228 );
                this.BaseColorHex = "[#9a51e4]";

                this.ConstructionSpeedMultiplier = 1.5f;
                this.ShipConstructionMultiplier = .9f;
                this.BaseGroundCombatMulitplier = 2;
                this.WarAttitudeThreshold = -140;

                this.BaseMusicType = MusicType.Boarines;

                #region Outposts and Compatibilities
                this.DesiredScienceOutposts = 1;
                this.DesiredManufacturingOutposts = 3;
                this.DesiredMilitaryOutposts = 1;
                this.MinimumDefensiveArmadas = 10;
                this.DesiredScienceOutpostsMultiplier = 6;
                this.DesiredManufacturingOutpostsMultiplier = 20;
                this.DesiredMilitaryOutpostsMultiplier = 6;
                this.InfluenceRequiredToLearnTechnologyFrom = 50;
                #endregion
                this.SpyDroneProductionMultiplier = .5f;


                this.Compatibility[PlanetType.Terrestrial] = 1;
                this.Compatibility[PlanetType.TransitionDesert] = .5f;
                this.Compatibility[PlanetType.OverIndustrialized] = .7f;
                this.Compatibility[PlanetType.IceDwarf] = 4; //cold loving race
                this.Compatibility[PlanetType.DenseTurbulent] = 1;
                this.Compatibility[PlanetType.HeliosalDesert] = .2f;
                this.Compatibility[PlanetType.IronSilicate] = .2f;
                this.Compatibility[PlanetType.Molten] = .1f;
                this.Compatibility[PlanetType.HypertonicGasGiant] = 1;
                this.Compatibility[PlanetType.GaussGasGiant] = 3;
                this.Compatibility[PlanetType.EquatorialRing] = 2;

                #region Anger at Spacefaring
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Skylaxian] = 40;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Peltian] = 25;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Andor] = 0;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Boarine] = 40;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Evuck] = 30;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Burlust] = 25;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Thoraxian] = 25;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Acutian] = 50;
                #endregion

                #region Federation Joinage
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Skylaxian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Peltian] = -25;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Andor] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Boarine] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Evuck] = -25;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Burlust] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Thoraxian] = -25;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Acutian] = 0;
                #endregion

                this.MinimumStartingPopulation = 4;
                this.MaximumStartingPopulation = 8;


                this.MinimumBirthRate = 4;
                this.MaximumBirthRate = 6;
                this.MinimumDeathRate = 1;
                this.MaximumDeathRate = 2;
                this.EquilibriumPopulationDensity = 1;
                this.PopulationUnitsRequiredToSupportOneArmada = 1; //their planets are so few it's basically the same thing
                this.ChanceToStayAtEquilibrium = 40;
                this.ChanceToInternalWar = 40;
                // 40 + 40 + 20 = 100.
                this.ChanceToBecomeWarlike = 20;

                this.MinimumRacesToLike = 1;
                this.MaximumRacesToLike = 3;
                this.MinimumStartingAttitudeTowardsLike = 0;
                this.MaximumStartingAttitudeTowardsLike = 5;
                this.MinimumStartingAttitudeTowardsDislike = -50;
                this.MaximumStartingAttitudeTowardsDislike = -20;

                this.BaseDesiredGroundSoldierPercentage = .1f;
                this.MinTechnicalProwess = 1.3f;
                this.MaxTechnicalProwess = 1.8f;
                this.MinStartingTechs = 2;
                this.MaxStartingTechs = 3;

                this.RCIPositiveShiftMultipliers[RCIBarType.Environmental] = 1.5f; //Rich planets!

                //Used for factories capturing things
                //there's a bit of a hack here
                this.IsAntiTrade = true;

                this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
                this.PoliticalDealCategories.Add( ContractCategory.Political_InterplanetaryRelations );

                #region Dealing with Prisoners of War
                this.PrisonerTakingRatio = 0.2f; // they do make POWs, but rarely
                this.SurrenderThreshold = 5; //some governments are bad at war
                this.ChanceOutOf1000OfPOWEscape = 100;//They are great mushroom farmers and live outside our thermal wavelengths
                this.ChanceOutOf1000OfPOWDying = 300;
                #endregion

                #region World balance tweaks
                this.MinimumSquadronAttackThreshold = 4;
                this.MaximumSquadronAttackThreshold = 9;
                this.MinimumMaxArmadas = 50;
                this.MaximumMaxArmadas = 75;
                #endregion

                #region AI Balance
                this.SkirmisherAndPirateFrequencyMultiplier = 1.1f;
                this.BetrayalFromWithinAmount = 5;
                this.CowardiceMultiplier = 1;
                this.CreditIncreasePerTechTheft = 200;
                this.DesiredAttackSquadronsAgainstPlayer = 2;
                this.DesiredAttackSquadronsAgainstOtherEnemies = 1;
                #endregion
                this.FederationPointsGainedPerMonthAfterSpacefaring = 1;

                this.BaseChanceOfFallingForFalseEvidenceOfConspiracies = 90;
                this.AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt = 30;
                this.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies = .2f;



                this.AttacksOfOpportunity_AttitudeCannotBeHigherThan = -100;
                this.AttacksOfOpportunity_MustOutnumberBy = .25f;
                #endregion
                break;
            // Burlust: warlike and anti-trade, with ground combat 8, the lowest war threshold
            // magnitude (-50), and 999 desired attack squadrons against everyone. Tech prowess is
            // low at 0.4–0.6. This is the only race case that leaves BaseShipHueShift at its -1
            // default.
            case RaceType.Burlust:
                #region setup for burlust

                this.Color = ColorMath.FromRGB( 247, 2, 17 );
                this.BaseColorHex = "[#f70211]";

                this.WillAttackCriticallyWeakPlanets = true;
                this.WillAttackWhenMassivelyOutnumberingAnotherRace = true;
                this.ConstructionSpeedMultiplier = .7f;
                this.ShipConstructionMultiplier = .9f;
                this.BaseGroundCombatMulitplier = 8;
                this.WarAttitudeThreshold = -50;
                this.BaseNobodyPitiesMe = true;

                this.BaseMusicType = MusicType.Burlusts;
                this.IsSusceptibleToSofteningByRacesLikingUs = false; //they just always want to war and conquer

                this.IsWarlikeRace = true;
                #region Outposts and Compatibilities
                this.DesiredScienceOutposts = 1;
                this.DesiredManufacturingOutposts = 1;
                this.DesiredMilitaryOutposts = 3;
                this.DesiredScienceOutpostsMultiplier = 6;
                this.DesiredManufacturingOutpostsMultiplier = 6;
                this.DesiredMilitaryOutpostsMultiplier = 80;
                this.InfluenceRequiredToLearnTechnologyFrom = 0;
                #endregion


                // Ranges from 0.1 on IceDwarf to 5 on Molten; HeliosalDesert gets 4.
                this.Compatibility[PlanetType.Terrestrial] = 2;
                this.Compatibility[PlanetType.TransitionDesert] = 3;
                this.Compatibility[PlanetType.OverIndustrialized] = 2;
                this.Compatibility[PlanetType.IceDwarf] = .1f;
                this.Compatibility[PlanetType.DenseTurbulent] = 1;
                this.Compatibility[PlanetType.HeliosalDesert] = 4;
                this.Compatibility[PlanetType.IronSilicate] = 3;
                this.Compatibility[PlanetType.Molten] = 5;
                this.Compatibility[PlanetType.HypertonicGasGiant] = 3;
                this.Compatibility[PlanetType.GaussGasGiant] = 1;
                this.Compatibility[PlanetType.EquatorialRing] = 1;

                #region Anger at Spacefaring
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Skylaxian] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Peltian] = 40;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Andor] = 15;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Boarine] = 0;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Evuck] = 15;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Burlust] = 40;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Thoraxian] = 50;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Acutian] = 5;
                #endregion

                #region Federation Joinage
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Skylaxian] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Peltian] = 100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Andor] = -50;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Boarine] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Evuck] = -75;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Burlust] = 100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Thoraxian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Acutian] = -200;
                #endregion

                this.SmugglerProductionMultiplier = 8;

                this.MinimumStartingPopulation = 20;
                this.MaximumStartingPopulation = 25;



                this.MinimumBirthRate = 20;
                this.MaximumBirthRate = 50;
                this.MinimumDeathRate = 10;
                this.MaximumDeathRate = 35;
                this.EquilibriumPopulationDensity = 20;
                this.PopulationUnitsRequiredToSupportOneArmada = 4;
                // 0 + 70 + 30 = 100, so there is no chance at all of staying at equilibrium.
                this.ChanceToStayAtEquilibrium = 0;
                this.ChanceToInternalWar = 70; //this is effectively what leads to their rapid growth, because they want to go from warring country to warring country going nuts everywhere
                this.ChanceToBecomeWarlike = 30;

                this.MinimumRacesToLike = 0;
                this.MaximumRacesToLike = 3;
                this.MinimumStartingAttitudeTowardsLike = 0;
                this.MaximumStartingAttitudeTowardsLike = 5;
                this.MinimumStartingAttitudeTowardsDislike = -60;
                this.MaximumStartingAttitudeTowardsDislike = -50;
                this.InvertedPity = true;

                this.BaseDesiredGroundSoldierPercentage = 1;
                this.MinTechnicalProwess = .4f;
                this.MaxTechnicalProwess = .6f;
                this.MinStartingTechs = 1;
                this.MaxStartingTechs = 2;

                this.RCINegativeShiftMultipliers[RCIBarType.PublicOrder] = 1.5f;

                this.PoliticalDealCategories.Add( ContractCategory.Political_MilitaryIndustrialComplex );
                this.PoliticalDealCategories.Add( ContractCategory.Political_PrimeWarlord );
                this.PoliticalDealCategories.Add( ContractCategory.Political_FirstNonPrimeWarlord );
                this.PoliticalDealCategories.Add( ContractCategory.Political_SecondNonPrimeWarlord );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Federation );

                //this is particularly true because if the Burlust are driven off an enemy planet that isn't a Prime Warlord, they'll hop to the
                //next not-warred planet they can find and shoot that too, so the terms are activated immediately
                this.IsAntiTrade = true;

                #region Dealing with Prisoners of War
                this.PrisonerTakingRatio = 0.5f; //They make POWs often. they are war thugs and make the most of it
                this.SurrenderThreshold = 0; //but they don't surrender on the field; only when they want to end the conflict.
                this.ChanceOutOf1000OfPOWEscape = 950;// They are terrorists and do dingy business
                this.ChanceOutOf1000OfPOWDying = 950;// and often needlessly and cruelly sacrifice their prisoners. 
                #endregion

                #region World balance tweaks
                this.MinimumSquadronAttackThreshold = 2;
                this.MaximumSquadronAttackThreshold = 4;
                this.MinimumMaxArmadas = 80;
                // Halved afterwards to 40–60, the highest armada caps of any race.
                this.MaximumMaxArmadas = 120;
                #endregion
                #region AI Balance
                this.SkirmisherAndPirateFrequencyMultiplier = 1.5f;
                this.BetrayalFromWithinAmount = 3;
                this.FlocksGoOnAttackIfFiredUpon = true;
                this.CowardiceMultiplier = .1f;
                this.CreditIncreasePerTechTheft = 300;
                // 999 against both the player and others, far above every other race's 1–4.
                this.DesiredAttackSquadronsAgainstPlayer = 999;
                this.DesiredAttackSquadronsAgainstOtherEnemies = 999;
                #endregion
                this.FederationPointsGainedPerMonthAfterSpacefaring = 1;

                this.BaseChanceOfFallingForFalseEvidenceOfConspiracies = 90;
                this.AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt = 30;
                this.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies = .3f;


                // Positive, unlike most races' negative caps; only Evuck's +50 and Thoraxian's
                // +200 are also positive.
                this.AttacksOfOpportunity_AttitudeCannotBeHigherThan = 100; //lol
                this.AttacksOfOpportunity_MustOutnumberBy = .5f;

                //auto-generate burlist names
                World.Instance.ReadNameParts( this.FirstNamePartList, "Configuration/BurlustNameParts.txt" );


                #endregion
                break;
            // Evuck: high tech prowess at 4.6–7.3, 200 influence needed to learn technology from,
            // four desired science outposts with a multiplier of 40, and at least 20 defensive
            // armadas. Their POW death chance is 800 out of 1000, and they are the only race that
            // reads two name-part files.
            case RaceType.Evuck:
                #region setup for evuncian


                this.BaseShipHueShift = .65f;
                this.Color = ColorMath.FromRGB( 43, 63, 240 );
                this.BaseColorHex = "[#2b3ff0]";

                this.ConstructionSpeedMultiplier = 1.1f;
                this.ShipConstructionMultiplier = 1.1f;
                this.BaseGroundCombatMulitplier = 1;
                this.WarAttitudeThreshold = -180;

                this.BaseMusicType = MusicType.Evucks;

                this.DesiredScienceOutposts = 4;
                this.DesiredManufacturingOutposts = 1;
                this.DesiredMilitaryOutposts = 1;
                this.MinimumDefensiveArmadas = 20;
                this.DesiredScienceOutpostsMultiplier = 40;
                this.DesiredManufacturingOutpostsMultiplier = 10;
                this.DesiredMilitaryOutpostsMultiplier = 10;
                this.InfluenceRequiredToLearnTechnologyFrom = 200;
                this.SpyDroneProductionMultiplier = 4;
                this.SmugglerProductionMultiplier = .1f;

                this.Compatibility[PlanetType.Terrestrial] = 4;
                this.Compatibility[PlanetType.TransitionDesert] = 2;
                this.Compatibility[PlanetType.OverIndustrialized] = 2;
                this.Compatibility[PlanetType.IceDwarf] = .5f;
                this.Compatibility[PlanetType.DenseTurbulent] = .5f;
                this.Compatibility[PlanetType.HeliosalDesert] = .5f;
                this.Compatibility[PlanetType.IronSilicate] = 3;
                this.Compatibility[PlanetType.Molten] = 1;
                this.Compatibility[PlanetType.HypertonicGasGiant] = 1;
                this.Compatibility[PlanetType.GaussGasGiant] = 2;
                this.Compatibility[PlanetType.EquatorialRing] = 4;

                #region Anger at Spacefaring
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Skylaxian] = 50;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Peltian] = 40;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Andor] = 50;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Boarine] = 50;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Evuck] = 0;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Burlust] = 40;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Thoraxian] = 50;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Acutian] = 100;

                #endregion


                #region Federation Joinage
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Skylaxian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Peltian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Andor] = -50;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Boarine] = 100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Evuck] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Burlust] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Thoraxian] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Acutian] = 100;
                #endregion

                this.PriorityForNewShipTypeResearch = 20;

                this.MinimumStartingPopulation = 35;
                this.MaximumStartingPopulation = 55;

                this.MinimumBirthRate = 20;
                this.MaximumBirthRate = 25;
                this.MinimumDeathRate = 5;
                this.MaximumDeathRate = 10;
                this.EquilibriumPopulationDensity = 35;
                this.PopulationUnitsRequiredToSupportOneArmada = 10;
                // 100 + 0 + 0 = 100.
                this.ChanceToStayAtEquilibrium = 100;
                this.ChanceToInternalWar = 0;
                this.ChanceToBecomeWarlike = 0;

                this.MinimumRacesToLike = 0;
                this.MaximumRacesToLike = 2;
                this.MinimumStartingAttitudeTowardsLike = 0;
                this.MaximumStartingAttitudeTowardsLike = 5;
                this.MinimumStartingAttitudeTowardsDislike = -10;
                this.MaximumStartingAttitudeTowardsDislike = -5;

                this.BaseDesiredGroundSoldierPercentage = .1f;
                this.MinTechnicalProwess = 4.6f;
                this.MaxTechnicalProwess = 7.3f;
                this.MinStartingTechs = 5;
                this.MaxStartingTechs = 7;

                this.RCIPositiveShiftMultipliers[RCIBarType.Medical] = 1.5f;

                this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Trade );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Federation );

                #region Dealing with Prisoners of War
                this.PrisonerTakingRatio = 0.1f; // they rarely make POWs as they would rather fight to the bitter end
                this.SurrenderThreshold = 5; // they rarely surrender
                this.ChanceOutOf1000OfPOWEscape = 50;// They are highly secret and secure. 
                this.ChanceOutOf1000OfPOWDying = 800;// They are highly inhumane to their POWs, killing and experimenting on them, but in highly controlled ways.
                #endregion
                #region World balance tweaks
                this.MinimumSquadronAttackThreshold = 4;
                this.MaximumSquadronAttackThreshold = 8;
                this.MinimumMaxArmadas = 40;
                this.MaximumMaxArmadas = 60;
                #endregion

                #region AI Balance
                this.SkirmisherAndPirateFrequencyMultiplier = .7f;
                this.BetrayalFromWithinAmount = 10;
                this.CowardiceMultiplier = 1.3f;
                this.CreditIncreasePerTechTheft = 400;
                this.DesiredAttackSquadronsAgainstPlayer = 2;
                this.DesiredAttackSquadronsAgainstOtherEnemies = 1;
                #endregion

                this.FederationPointsGainedPerMonthAfterSpacefaring = 1;

                this.BaseChanceOfFallingForFalseEvidenceOfConspiracies = 10;
                this.AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt = 5;
                this.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies = .01f;


                this.AttacksOfOpportunity_AttitudeCannotBeHigherThan = +50; //lol
                this.AttacksOfOpportunity_MustOutnumberBy = .25f;

                World.Instance.ReadNameParts( this.FirstNamePartList, "Configuration/EvuckFirstNameParts.txt" );
                World.Instance.ReadNameParts( this.SecondNamePartList, "Configuration/EvuckLastNameParts.txt" );
                #endregion
                break;
            // Peltian: uses pods as direct attacks with near-zero ground combat (0.01) and never
            // raids. They bomb at 0.1 speed and have the highest cowardice multiplier (6). Their
            // tech prowess is the lowest at 0.3–0.5, and they start with at most one technology.
            case RaceType.Peltian:
                #region setup for pedrian


                this.BaseShipHueShift = .45f;
                this.Color = ColorMath.FromRGB( 2, 251, 176 );
                this.BaseColorHex = "[#02fbb0]";

                this.ConstructionSpeedMultiplier = 1;
                this.ShipConstructionMultiplier = 1;
                this.BaseGroundCombatMulitplier = .01f;// in case the setting is turned off, this makes them essentially useless with troops
                this.UsesPodsAsDirectAttack = true;
                this.WarAttitudeThreshold = -210;

                this.BaseMusicType = MusicType.Peltians;

                this.BombingSpeedMultiplier = .1f;
                this.SpyDroneProductionMultiplier = .75f;
                this.SmugglerProductionMultiplier = .2f;

                this.DesiredScienceOutposts = 1;
                this.DesiredManufacturingOutposts = 3;
                this.DesiredMilitaryOutposts = 0; //they don't build massive fleets, but they are vulcans though so they do build a massive number of their little ships
                this.DesiredScienceOutpostsMultiplier = 10;
                this.DesiredManufacturingOutpostsMultiplier = 10;
                this.DesiredMilitaryOutpostsMultiplier = 10;
                this.InfluenceRequiredToLearnTechnologyFrom = 0;


                this.Compatibility[PlanetType.Terrestrial] = 3;
                this.Compatibility[PlanetType.TransitionDesert] = 1;
                this.Compatibility[PlanetType.OverIndustrialized] = 3;
                this.Compatibility[PlanetType.IceDwarf] = .5f;
                this.Compatibility[PlanetType.DenseTurbulent] = 1;
                this.Compatibility[PlanetType.HeliosalDesert] = .2f;
                this.Compatibility[PlanetType.IronSilicate] = .2f;
                this.Compatibility[PlanetType.Molten] = .1f;
                this.Compatibility[PlanetType.HypertonicGasGiant] = .5f;
                this.Compatibility[PlanetType.GaussGasGiant] = 2;
                this.Compatibility[PlanetType.EquatorialRing] = 3;

                #region Anger at Spacefaring
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Skylaxian] = 15;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Peltian] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Andor] = 10;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Boarine] = 15;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Evuck] = 10;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Burlust] = 0;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Thoraxian] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Acutian] = 20;
                #endregion

                #region Federation Joinage
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Skylaxian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Peltian] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Andor] = -50;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Boarine] = 100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Evuck] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Burlust] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Thoraxian] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Acutian] = 100;
                #endregion

                this.MinimumStartingPopulation = 125;
                this.MaximumStartingPopulation = 150;

                this.MinimumBirthRate = 80;
                this.MaximumBirthRate = 100;

                this.MinimumDeathRate = 30;
                this.MaximumDeathRate = 50;
                this.EquilibriumPopulationDensity = 60;
                this.PopulationUnitsRequiredToSupportOneArmada = 15;
                // 50 + 0 + 50 = 100.
                this.ChanceToStayAtEquilibrium = 50;
                this.ChanceToInternalWar = 0;
                this.ChanceToBecomeWarlike = 50;


                this.MinimumRacesToLike = 4;
                this.MaximumRacesToLike = 6;
                this.MinimumStartingAttitudeTowardsLike = 40;
                this.MaximumStartingAttitudeTowardsLike = 50;
                // The dislike starting attitudes of 0–5 are not negative for this race.
                this.MinimumStartingAttitudeTowardsDislike = 0;
                this.MaximumStartingAttitudeTowardsDislike = 5;

                this.BaseDesiredGroundSoldierPercentage = .1f;
                this.MinTechnicalProwess = .3f;
                this.MaxTechnicalProwess = .5f;
                this.MinStartingTechs = 0;
                this.MaxStartingTechs = 1;

                this.RCIImmuneToNegative.Add( RCIBarType.Environmental );

                this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Trade );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Federation );

                this.NeverRaid = true;

                #region Dealing with Prisoners of War
                this.PrisonerTakingRatio = 0.3f;
                this.SurrenderThreshold = 20; // they try to make the most subtle and pithy war statements
                this.ChanceOutOf1000OfPOWEscape = 5;
                this.ChanceOutOf1000OfPOWDying = 50; // They are politically corrected and frown on the injuries of war.
                #endregion

                #region World balance tweaks
                this.MinimumSquadronAttackThreshold = 9;
                this.MaximumSquadronAttackThreshold = 11;
                this.MinimumMaxArmadas = 35;
                this.MaximumMaxArmadas = 50;
                #endregion

                #region AI Balance
                this.SkirmisherAndPirateFrequencyMultiplier = .4f;
                this.BetrayalFromWithinAmount = 2;
                this.CowardiceMultiplier = 6;
                this.CreditIncreasePerTechTheft = 100;
                this.DesiredAttackSquadronsAgainstPlayer = 1;
                this.DesiredAttackSquadronsAgainstOtherEnemies = 1;
                #endregion

                this.FederationPointsGainedPerMonthAfterSpacefaring = 3;

                this.BaseChanceOfFallingForFalseEvidenceOfConspiracies = 80;
                this.AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt = 10;
                this.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies = .1f;


                World.Instance.ReadNameParts( this.FirstNamePartList, "Configuration/PeltianNameParts.txt" );

                this.AttacksOfOpportunity_AttitudeCannotBeHigherThan = -200;
                this.AttacksOfOpportunity_MustOutnumberBy = .25f;

                #endregion
                break;
            // Thoraxian: warlike and never allows surrender. They are immune to PublicOrder shifts
            // in both directions, have zero cowardice, and pay the highest armada upkeep (30
            // population units). Their manufacturing outpost multiplier of 140 is the largest of
            // any race.
            case RaceType.Thoraxian:
                #region setup for thoraxian cultists


                this.BaseShipHueShift = .85f;
                this.Color = ColorMath.FromRGB( 247, 2, 222 );
                this.BaseColorHex = "[#f702de]";

                this.WillAttackCriticallyWeakPlanets = true;
                this.WillAttackWhenMassivelyOutnumberingAnotherRace = true;
                this.ConstructionSpeedMultiplier = .2f;
                this.ShipConstructionMultiplier = 1.5f;
                this.BaseGroundCombatMulitplier = 12;
                this.WarAttitudeThreshold = -100;
                this.BaseMusicType = MusicType.Thoraxians;
                this.IsSusceptibleToSofteningByRacesLikingUs = false;
                this.BaseNobodyPitiesMe = true;
                this.IsWarlikeRace = true;
                this.BaseNeverAllowsSurrender = true;

                this.DesiredScienceOutposts = 2;
                this.DesiredManufacturingOutposts = 2;
                this.DesiredMilitaryOutposts = 4;
                this.DesiredScienceOutpostsMultiplier = 80;
                this.DesiredManufacturingOutpostsMultiplier = 140;
                this.DesiredMilitaryOutpostsMultiplier = 50;
                this.InfluenceRequiredToLearnTechnologyFrom = 200;

                this.Compatibility[PlanetType.Terrestrial] = 1.5f;
                this.Compatibility[PlanetType.TransitionDesert] = 3;
                this.Compatibility[PlanetType.OverIndustrialized] = 1.5f;
                this.Compatibility[PlanetType.IceDwarf] = 1.5f;
                this.Compatibility[PlanetType.DenseTurbulent] = .9f;
                this.Compatibility[PlanetType.HeliosalDesert] = 3;
                this.Compatibility[PlanetType.IronSilicate] = 5;
                this.Compatibility[PlanetType.Molten] = .7f;
                this.Compatibility[PlanetType.HypertonicGasGiant] = 1.5f;
                this.Compatibility[PlanetType.GaussGasGiant] = 2;
                this.Compatibility[PlanetType.EquatorialRing] = 1.5f;

                #region Anger at Spacefaring
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Skylaxian] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Peltian] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Andor] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Boarine] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Evuck] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Burlust] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Thoraxian] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Acutian] = 0;
                #endregion

                #region Federation Joinage
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Skylaxian] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Peltian] = 50;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Andor] = -50;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Boarine] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Evuck] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Burlust] = 50;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Thoraxian] = 150;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Acutian] = 0;
                #endregion

                this.MinimumStartingPopulation = 8;
                this.MaximumStartingPopulation = 12;

                this.MinimumBirthRate = 12;
                this.MaximumBirthRate = 18;
                this.MinimumDeathRate = 5;
                this.MaximumDeathRate = 10;
                this.EquilibriumPopulationDensity = 120;
                this.PopulationUnitsRequiredToSupportOneArmada = 30;
                this.ChanceToStayAtEquilibrium = 0;
                this.ChanceToInternalWar = 0;
                // 0 + 0 + 100 = 100, with all weight on ChanceToBecomeWarlike.
                this.ChanceToBecomeWarlike = 100;

                this.MinimumRacesToLike = 0;
                this.MaximumRacesToLike = 2;
                this.MinimumStartingAttitudeTowardsLike = 30;
                this.MaximumStartingAttitudeTowardsLike = 40;
                this.MinimumStartingAttitudeTowardsDislike = -50;
                this.MaximumStartingAttitudeTowardsDislike = -40;
                this.InvertedPity = true;

                this.BaseDesiredGroundSoldierPercentage = .7f;
                this.MinTechnicalProwess = .8f;
                this.MaxTechnicalProwess = 1.1f;
                this.MinStartingTechs = 1;
                this.MaxStartingTechs = 2;

                this.RCIImmuneToNegative.Add( RCIBarType.PublicOrder );
                this.RCIImmuneToPositive.Add( RCIBarType.PublicOrder );

                this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
                this.PoliticalDealCategories.Add( ContractCategory.Political_InterplanetaryRelations );

                this.ImmuneToAFA = true;
                this.NeverRaid = true;

                #region Dealing with Prisoners of War
                this.PrisonerTakingRatio = 0.0f; //very rare, because they essentially don't have a code of conduct
                this.SurrenderThreshold = 0; //if they make prisoners they're within the last alternative
                this.ChanceOutOf1000OfPOWEscape = 950; //they don't know about security
                this.ChanceOutOf1000OfPOWDying = 950; //they kill prisoners
                #endregion

                #region World balance tweaks
                this.BaseIsNotPiratical = true;
                this.MinimumSquadronAttackThreshold = 3;
                this.MaximumSquadronAttackThreshold = 12;
                this.MinimumMaxArmadas = 60;
                this.MaximumMaxArmadas = 80;
                #endregion

                #region AI Balance
                this.SkirmisherAndPirateFrequencyMultiplier = 1.35f;
                this.BetrayalFromWithinAmount = 7;
                this.FlocksGoOnAttackIfFiredUpon = true;
                this.CowardiceMultiplier = 0;
                this.CreditIncreasePerTechTheft = 300;
                this.DesiredAttackSquadronsAgainstPlayer = 4;
                this.DesiredAttackSquadronsAgainstOtherEnemies = 2;
                #endregion

                this.FederationPointsGainedPerMonthAfterSpacefaring = 1;

                this.BaseChanceOfFallingForFalseEvidenceOfConspiracies = 10;
                this.AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt = 5;
                this.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies = .01f;

                this.AttacksOfOpportunity_AttitudeCannotBeHigherThan = +200; //lol
                this.AttacksOfOpportunity_MustOutnumberBy = .5f;
                #endregion
                break;
            // Skylaxian: honorable, with the lowest war threshold (-300), the highest tech prowess
            // (5.5–7.5) and the most starting techs (7–9). They give a +300 federation influence
            // adjustment for Boarine, the largest such value.
            case RaceType.Skylaxian:
                #region setup for skylaxian


                this.BaseShipHueShift = .55f;
                this.Color = ColorMath.FromRGB( 2, 173, 247 );
                this.BaseColorHex = "[#02adf7]";

                this.BaseIsHonorable = true;
                this.ConstructionSpeedMultiplier = 1.4f;
                this.ShipConstructionMultiplier = 1.2f;
                this.BaseGroundCombatMulitplier = 1;
                this.WarAttitudeThreshold = -300;
                this.BaseMusicType = MusicType.Skylaxians;
                this.SmugglerProductionMultiplier = .4f;
                this.MinimumDefensiveArmadas = 10;
                this.PriorityForNewShipTypeResearch = 30;

                this.DesiredScienceOutposts = 3;
                this.DesiredManufacturingOutposts = 3;
                this.DesiredMilitaryOutposts = 1;
                this.DesiredScienceOutpostsMultiplier = 120;
                this.DesiredManufacturingOutpostsMultiplier = 80;
                this.DesiredMilitaryOutpostsMultiplier = 10;
                this.InfluenceRequiredToLearnTechnologyFrom = 0;

                this.Compatibility[PlanetType.Terrestrial] = 3;
                this.Compatibility[PlanetType.TransitionDesert] = 2;
                this.Compatibility[PlanetType.OverIndustrialized] = 4;
                this.Compatibility[PlanetType.IceDwarf] = 1;
                this.Compatibility[PlanetType.DenseTurbulent] = 2;
                this.Compatibility[PlanetType.HeliosalDesert] = 2;
                this.Compatibility[PlanetType.IronSilicate] = .5f;
                this.Compatibility[PlanetType.Molten] = .5f;
                this.Compatibility[PlanetType.HypertonicGasGiant] = 1;
                this.Compatibility[PlanetType.GaussGasGiant] = 1;
                this.Compatibility[PlanetType.EquatorialRing] = 3;

                #region Anger at Spacefaring
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Skylaxian] = 40;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Peltian] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Andor] = 10;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Boarine] = 40;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Evuck] = 40;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Burlust] = 5;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Thoraxian] = 0;
                this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)RaceType.Acutian] = 50;
                #endregion



                #region Federation Joinage
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Skylaxian] = 100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Peltian] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Andor] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Boarine] = 300;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Evuck] = 100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Burlust] = -100;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Thoraxian] = 0;
                this.InfluenceAdjustmentsToJoiningFedBasedOnOtherRacesInFed[(int)RaceType.Acutian] = 100;
                #endregion

                this.MinimumStartingPopulation = 100;
                this.MaximumStartingPopulation = 200;

                this.MinimumBirthRate = 10;
                this.MaximumBirthRate = 28;
                this.MinimumDeathRate = 8;
                this.MaximumDeathRate = 12;
                this.EquilibriumPopulationDensity = 52;
                this.PopulationUnitsRequiredToSupportOneArmada = 10;
                // 80 + 0 + 20 = 100.
                this.ChanceToStayAtEquilibrium = 80;
                this.ChanceToInternalWar = 0;
                this.ChanceToBecomeWarlike = 20;

                this.MinimumRacesToLike = 2;
                this.MaximumRacesToLike = 5;
                this.MinimumStartingAttitudeTowardsLike = 20;
                this.MaximumStartingAttitudeTowardsLike = 30;
                this.MinimumStartingAttitudeTowardsDislike = -30;
                this.MaximumStartingAttitudeTowardsDislike = -20;

                this.BaseDesiredGroundSoldierPercentage = .1f;
                this.MinTechnicalProwess = 5.5f;
                this.MaxTechnicalProwess = 7.5f;
                this.MinStartingTechs = 7;
                this.MaxStartingTechs = 9;

                this.RCIImmuneToNegative.Add( RCIBarType.Medical );

                this.PoliticalDealCategories.Add( ContractCategory.Political_LocalPlanetIssues );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Military );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Trade );
                this.PoliticalDealCategories.Add( ContractCategory.Political_Federation );

                #region Dealing with Prisoners of War
                this.PrisonerTakingRatio = 0.4f; //They are frighteningly cold and calculating. 
                this.SurrenderThreshold = 10; // rarely, but it's the only time they do so
                this.ChanceOutOf1000OfPOWEscape = 40;//They are highly secret and secure. 
                this.ChanceOutOf1000OfPOWDying = 10;// They are careful in their experiments, not vicious.
                #endregion

                #region World balance tweaks
                this.MinimumSquadronAttackThreshold = 5;
                this.MaximumSquadronAttackThreshold = 8;
                this.MinimumMaxArmadas = 55;
                this.MaximumMaxArmadas = 65;
                #endregion

                #region AI Balance
                this.SkirmisherAndPirateFrequencyMultiplier = 1f;
                this.BetrayalFromWithinAmount = 9;
                this.CowardiceMultiplier = .7f;
                this.CreditIncreasePerTechTheft = 300;
                this.DesiredAttackSquadronsAgainstPlayer = 2;
                this.DesiredAttackSquadronsAgainstOtherEnemies = 1;
                #endregion


                this.FederationPointsGainedPerMonthAfterSpacefaring = 2;


                this.BaseChanceOfFallingForFalseEvidenceOfConspiracies = 20;
                this.AmountOfReductionOfFallingForFalseEvidenceOfConspiraciesAfterAttempt = 5;
                this.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies = .05f;

                World.Instance.ReadNameParts( this.FirstNamePartList, "Configuration/SkylaxianNameParts.txt" );
                this.AttacksOfOpportunity_AttitudeCannotBeHigherThan = -100;
                this.AttacksOfOpportunity_MustOutnumberBy = .5f;
                #endregion
                break;
        }

        if ( realFaction )
        {
            // Integer division rounds odd values down; for example, 75 / 2 = 37.
            this.MinimumMaxArmadas /= 2; //we just need these to not be bullshit high because a lot of the enemy ships are from skirmishers now
            this.MaximumMaxArmadas /= 2;

            // Adds every flock type with a positive FlagshipAIFrequency to the shared static
            // AllFlagshipAIFlockTypes list, skipping types an earlier race already added.
            // Initialize sorts the list once all races are built.
            for ( FlockBehaviorType i = FlockBehaviorType.None; i < FlockBehaviorType.Length; i++ )
            {
                if ( this.FlagshipAIFrequency[i] <= 0 )
                    continue;
                if ( AllFlagshipAIFlockTypes.Contains( i ) )
                    continue;

                AllFlagshipAIFlockTypes.Add( i );
            }

            // For real factions a race's anger at granting spacefaring to itself is always 0,
            // whatever its case wrote.
            this.AngerAtGrantingSpacefaringToOtherRacesByRace[(int)this.Type] = 0;

            // These checks only log an error; construction continues with the values as they are.
            if ( this.PopulationUnitsRequiredToSupportOneArmada < 1f )
                ZenmevelDebugging.ZenmevelDebugLog( "Error! race type " + this.Type + " does not have PopulationUnitsRequiredToSupportOneArmada!" );
            if ( this.MinStartingTechs == 0 && this.MaxStartingTechs == 0 )
                ZenmevelDebugging.ZenmevelDebugLog( "Error! race type " + this.Type + " does not have proper min and max starting techs!" );
            if ( this.ChanceToStayAtEquilibrium + this.ChanceToInternalWar + this.ChanceToBecomeWarlike != 100 )
                ZenmevelDebugging.ZenmevelDebugLog( "Error! race type " + this.Type + " does not have a total of 100% chance for what happens at equilibrium!" );

            // Each language key is the prefix plus the enum name, for example
            // "MetaMapFaction_Name_Acutian". ShipNamePrefix and its acronym use the same pattern.
            this.BaseName = Language.Current.GetValue( "MetaMapFaction_Name_" + this.Type );
            this.BaseNamePlural = Language.Current.GetValue( "MetaMapFaction_NamePlural_" + this.Type );
            this.BaseNameThirdPerson = Language.Current.GetValue( "MetaMapFaction_NameThirdPerson_" + this.Type );
            this.BaseDescription = Language.Current.GetValue( "MetaMapFaction_Desc_" + this.Type );
            this.ShipNamePrefix = Language.Current.GetValue( "MetaMapFaction_ShipNamePrefix_" + this.Type ); // this gets added to the front of modded ship names to prevent conflicts
            this.ShipNamePrefixAcronym = Language.Current.GetValue( "MetaMapFaction_ShipNamePrefixAcronym_" + this.Type ); // for names

            //images expected: "Factions/{0}" would be "{0}.png", as an example
            this.BaseIcon = Game.Instance.LoadImage( "Factions/" + this.Type, 32, CompressionType.None, TextureWrapMode.Clamp, true );

            //"Aliens/{0}"
            this.BasePortrait = Game.Instance.LoadImage( "Aliens/" + this.Type, 128, CompressionType.None, TextureWrapMode.Clamp, false );

            //"Aliens/Backgrounds/{0}"
            this.BaseBackgroundImage = Game.Instance.LoadImage( "Aliens/Backgrounds/"+this.Type, 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, false );

            //"Aliens/Halfbackgrounds/{0}"
            this.BaseHalfBackground = Game.Instance.LoadImage( "Aliens/HalfBackgrounds/"+this.Type, 960, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, false );

            //"Aliens/FederationUnderlays/{0}"
            this.BaseFederationUnderlay = Game.Instance.LoadImage( "Aliens/FederationUnderlays/"+this.Type, 960, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp, false );



        } //only applies to the races that have the rest of this junk
        else
        {
            // None takes its names from the Hydral keys and a fixed hex tag, but loads no images.
            // Length gets nothing beyond the shared defaults.
            string typeName;
            switch ( this.Type )
            {
                case RaceType.None:
                    typeName = "Hydral";
                    this.BaseColorHex = "[#1bff20]";

                    this.BaseName = Language.Current.GetValue( "MetaMapFaction_Name_" + typeName );
                    this.BaseNamePlural = Language.Current.GetValue( "MetaMapFaction_NamePlural_" + typeName );
                    this.BaseNameThirdPerson = Language.Current.GetValue( "MetaMapFaction_NameThirdPerson_" + typeName );
                    this.BaseDescription = Language.Current.GetValue( "MetaMapFaction_Desc_" + typeName );
                    break;
                default:
                    break; //ignore it
            }
        }
    }

    /// <summary>
    /// Guards Initialize against rebuilding the tables. DoOnClearGameLogic also checks it before
    /// touching Lookup.
    /// </summary>
    static bool HasInitialized = false;
    /// <summary>
    /// Indexed by (int)RaceType. It holds None but never Length, because Initialize stops before
    /// Length.
    /// </summary>
    public static RaceTypeData[] Lookup = new RaceTypeData[(int)RaceType.Length];
    /// <summary>
    /// Holds all built races except None, in enum order.
    /// </summary>
    public static readonly List<RaceTypeData> List = new List<RaceTypeData>();
    /// <summary>
    /// Shared across races, filled by each real faction's constructor, then sorted by Initialize.
    /// </summary>
    public static readonly List<FlockBehaviorType> AllFlagshipAIFlockTypes = new List<FlockBehaviorType>();
    /// <summary>
    /// Builds one RaceTypeData for each RaceType from None up to, but not including, Length. Later
    /// calls return at once. The flag is set before building starts, so if a constructor throws,
    /// the flag stays set and the tables stay partly filled.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        for ( RaceType race = RaceType.None; race < RaceType.Length; race++ )
        {
            RaceTypeData data = new RaceTypeData( race );
            Lookup[(int)race] = data;
            if ( data.Type == RaceType.None )
                continue;
            List.Add( data );
        } //end pregen per race

        // Sorted once, after every race has added its flock types.
        AllFlagshipAIFlockTypes.Sort();
    }
    /// <summary>
    /// Touches only Icon, which for the player race in the special modes is a mode-specific image
    /// rather than BaseIcon.
    /// </summary>
    public void PreloadAllImages()
    {


        if ( this.Icon != null )
            this.Icon.CheckIfNeedsToLoad();
    }

    /// <summary>
    /// Cached RaceState, filled lazily by State and reset by DoOnClearGameLogic.
    /// </summary>
    private RaceState _state = null;
    public RaceState State
    {
        get
        {
            if ( _state == null )
            {
                // None gets a fresh RaceState of its own; every other type searches
                // World.Instance.Races.
                if ( Type == RaceType.None )
                    _state = RaceState.Create( this );
                else
                {
                    // The loop does not stop at a match, so if several states share this type the
                    // last one wins. If none matches, _state stays null and the next read searches
                    // again.
                    for ( int i = 0; i < World.Instance.Races.Count; i++ )
                    {
                        RaceState state = World.Instance.Races[i];
                        if ( state.TypeData.Type != this.Type )
                            continue;
                        _state = state;
                    }
                }
            }
            return _state;
        }
    }

    /// <summary>
    /// Drops every cached state so the next State read links to the current world's races. Does
    /// nothing before Initialize, when Lookup is still empty.
    /// </summary>
    public static void DoOnClearGameLogic()
    {
        if ( !HasInitialized )
            return;
        for ( RaceType type = RaceType.None; type < RaceType.Length; type++ )
        {
            Lookup[(int)type]._state = null;
        }
    }

    /// <summary>
    /// The key is "Politics_Explanation_" plus the enum name, for example
    /// Politics_Explanation_Andor.
    /// </summary>
    public string GetPoliticalSystemExplanationString()
    {
        string key = "Politics_Explanation_" + this.Type;
        return Language.Current.GetValue( key );
    }

    /// <summary>
    /// Scans ship types in enum order starting at SpyProbe. Returns the first type that is a
    /// flagship, requires this race, can be owned by the player, and is player-only. Returns
    /// FlagshipModelX when no type qualifies.
    /// </summary>
    public ShipType GetRacialFlagshipTypeForPlayer()
    {
        for ( ShipType i = ShipType.SpyProbe; i < ShipType.Length; i++ )
        {
            if ( !i.GetData().IsFlagshipType )
                continue;
            if ( i.GetData().RequiresRaceType != this.Type )
                continue;
            if ( i.GetData().CanPlayerNeverHaveThis )
                continue;
            if ( !i.GetData().CanOnlyBePlayerShip )
                continue;
            return i;
        }
        return ShipType.FlagshipModelX; //catchall
    }

    public string GetNewGameTooltip()
    {
        // Released in finally, so the temporary buffer is handed back even if building the text
        // throws.
        ZenmevelCharacterBuffer buffer = ZenmevelCharacterBuffer.AcquireTemporaryBuffer();
        try
        {
            buffer.Add( Language.Current.GetValue( "PickingCrashlandRaceTooltip" ) ); //tooltip explains who/what they are

            // The tooltip joins three sections: the general tooltip text, the racial flagship's
            // name, long description and abilities, and the race description.
            ShipType typeToUse = GetRacialFlagshipTypeForPlayer();
            buffer.Add( "\n\n" );
            buffer.Add( Language.Current.GetValue( "PickingCrashlandRaceTooltip_RacialFlagshipHeader" ) ); //flagship info portion
            buffer.Add( "  " );
            buffer.Add( typeToUse.GetData().Name + "\n" + typeToUse.GetData().DescriptionLong + typeToUse.GetData().GetAbilitiesString() );

            // Uses the same bracketed hex form as BaseColorHex, here white, before the description
            // section starts.
            buffer.Add( "[#ffffff]\n\n" );

            buffer.Add( Language.Current.GetValue( "PickingCrashlandRaceTooltip_RaceDescriptionHeader" ) ); //general info potion
            buffer.Add( "\n" );
            // Uses Description, so the special-mode substitutions also reach the tooltip.
            buffer.Add( this.Description );


            return buffer.ToString();
        }
        finally
        {
            ZenmevelCharacterBuffer.ReleaseTemporaryBuffer();
        }
    }

    public GameImage Icon
    {
        get
        {
            // Most properties below follow the same pattern. For the player's race in
            // Betrayal_EXP1 or Invasion_EXP1 a mode-specific value is returned; otherwise the Base
            // field is returned. Here the two modes use imgPlayerOwned and imgObscura.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return Game.imgPlayerOwned;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return Game.imgObscura;
            else
                return this.BaseIcon;
        }
    }
    public GameImage Portrait
    {
        get
        {
            // Uses the crest counterparts of the images Icon picks for the same two modes.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return Game.imgPlayerOwnedCrest;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return Game.imgObscuraCrest;
            else
                return this.BasePortrait;
        }
    }
    public float ShipHueShift
    {
        get
        {
            // 0.35 is also the value None and Length store as BaseShipHueShift. Invasion_EXP1
            // keeps the race's own hue.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return .35f; // neutral
            else
                return this.BaseShipHueShift;
        }
    }
    public GameImage BackgroundImage
    {
        get
        {
            // Only Betrayal_EXP1 substitutes here; Invasion_EXP1 keeps the race's own background.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                //the None type has the RaceType base images
                return RaceType.None.GetData().BaseBackgroundImage;
            else
                return this.BaseBackgroundImage;
        }
    }
    public MusicType MusicType
    {
        get
        {
            // Betrayal_EXP1 plays BlackMarket music and Invasion_EXP1 plays Outpost music for the
            // player's race.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return MusicType.BlackMarket;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return MusicType.Outpost;
            else
                return this.BaseMusicType;
        }
    }
    public string Name
    {
        get
        {
            // Betrayal_EXP1 borrows the None entry's Hydral names, and Invasion_EXP1 reads the
            // Obscura language keys. NamePlural, NameThirdPerson and Description follow the same
            // split.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return RaceType.None.GetData().BaseName;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return Language.Current.GetValue( "MetaMapFaction_Name_Obscura" );
            else
                return this.BaseName;
        }
    }

    public string NamePlural
    {
        get
        {
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return RaceType.None.GetData().BaseNamePlural;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return Language.Current.GetValue( "MetaMapFaction_NamePlural_Obscura" );
            else
                return this.BaseNamePlural;
        }
    }
    public string NameThirdPerson
    {
        get
        {
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return RaceType.None.GetData().BaseNameThirdPerson;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return Language.Current.GetValue( "MetaMapFaction_NameThirdPerson_Obscura" );
            else
                return this.BaseNameThirdPerson;
        }
    }
    public string ColorHex
    {
        get
        {
            // Betrayal_EXP1 returns None's fixed hex tag; Invasion_EXP1 keeps the race's own
            // colour.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return RaceType.None.GetData().BaseColorHex;
            else
                return this.BaseColorHex;
        }
    }
    public string Description
    {
        get
        {
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return RaceType.None.GetData().BaseDescription;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return Language.Current.GetValue( "MetaMapFaction_Desc_Obscura" );
            else
                return this.BaseDescription;
        }
    }
    public bool IsNotPiratical
    {
        get
        {
            // Betrayal_EXP1 forces true and Invasion_EXP1 forces false, whatever
            // BaseIsNotPiratical holds.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return true;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else
                return this.BaseIsNotPiratical;
        }
    }
    /// <summary>
    /// Only the real factions can have the Ark next to them; None and Length cannot.
    /// </summary>
    public bool IsNeverArkAdjacent
    {
        get
        {
            // Initialize never builds a Length entry, so among Lookup entries only None returns
            // true.
            return this.Type == RaceType.None || this.Type == RaceType.Length;
        }
    }
    /// <summary>
    /// The bullies: Acutian, Burlust and Thoraxian.
    /// </summary>
    public bool IsStrong
    {
        get
        {
            // Boarine and Skylaxian fall in neither IsStrong nor IsWeak.
            switch ( this.Type )
            {
                case RaceType.Acutian:
                case RaceType.Burlust:
                case RaceType.Thoraxian:
                    return true;
                default:
                    return false;
            }
        }
    }
    /// <summary>
    /// The wimps: Andor, Evuck and Peltian.
    /// </summary>
    public bool IsWeak
    {
        get
        {
            switch ( this.Type )
            {
                case RaceType.Andor:
                case RaceType.Evuck:
                case RaceType.Peltian:
                    return true;
                default:
                    return false;
            }
        }
    }
    /// <summary>
    /// The Skylaxians themselves, and every race whose attitude towards them is positive.
    /// </summary>
    public bool IsFriendlyToSkylaxians
    {
        get
        {
            if ( this.Type == RaceType.Skylaxian )
                return true;
            // Depends on State resolving to a live RaceState. Any attitude above 0 counts; exactly
            // 0 does not.
            return this.State.GetAttitude( RaceType.Skylaxian ) > 0;
        }
    }
    public GameImage HalfBackground
    {
        get
        {
            // Mirrors BackgroundImage: only the Betrayal_EXP1 player race is redirected to the
            // None entry.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                //the None type has the RaceType base images
                return RaceType.None.GetData().BaseHalfBackground;
            else
                return this.BaseHalfBackground;
        }
    }
    public GameImage FederationUnderlay
    {
        get
        {
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                //the None type has the RaceType base images
                return RaceType.None.GetData().BaseFederationUnderlay;
            else
                return this.BaseFederationUnderlay;
        }
    }

    public bool IsRobotic
    {
        get
        {
            // The Betrayal_EXP1 player race reads as robotic and the Invasion_EXP1 one as not,
            // whatever BaseIsRobotic holds.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return true;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else
                return this.BaseIsRobotic;
        }
    }
    public float DesiredGroundSoldierPercentage
    {
        get
        {
            // Both special modes give the player race a value of 1, the maximum any race sets.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return 1f;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return 1f;
            else
                return this.BaseDesiredGroundSoldierPercentage;
        }
    }
    public bool NobodyPitiesMe
    {
        get
        {
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return true;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return true;
            else
                return this.BaseNobodyPitiesMe;
        }
    }
    public bool IsHonorable
    {
        get
        {
            // Both special modes force false here, as they do for WillNotCapturePlanets,
            // NeverAllowsSurrender and DoesTruceInsteadOfSurrender.
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else
                return this.BaseIsHonorable;
        }
    }
    public bool WillNotCapturePlanets
    {
        get
        {
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else
                return this.BaseWillNotCapturePlanets;
        }
    }
    public bool NeverAllowsSurrender
    {
        get
        {
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else
                return this.BaseNeverAllowsSurrender;
        }
    }
    public bool DoesTruceInsteadOfSurrender
    {
        get
        {
            if ( World.Instance.GameMode == GameModeType.Betrayal_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else if ( World.Instance.GameMode == GameModeType.Invasion_EXP1 && this.Type == World.Instance.PlayerRace )
                return false;
            else
                return this.BaseDoesTruceInsteadOfSurrender;
        }
    }
}
