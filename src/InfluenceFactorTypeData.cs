/*
 * Builds one fixed record of hard-coded flags and localized text for each InfluenceFactorType
 * value, and keeps these records in a static array indexed by the enum's integer value. Initialize
 * fills that array once by constructing a record for each value from None up to, but not
 * including, Length. The constructor sets the flags in a switch and then, unless the value is None
 * or Length, reads a name and a grid of descriptions by mode and race from Language.Current, so
 * Language.Current must be usable when Initialize runs. GetRaceSpecificDescription reads that grid
 * at call time, picks the mode from World.Instance.GameMode, and falls back in a fixed order to
 * the Standard mode and to the race-neutral entry.
 */
using System;
using UnityEngine;

/// <summary>
/// This is where you put the hardcoded details for each InfluenceFactorType.
/// </summary>
public class InfluenceFactorTypeData
{
    /// <summary>
    /// Indexed by the InfluenceFactorType value.
    /// </summary>
    public static InfluenceFactorTypeData[] Lookup = new InfluenceFactorTypeData[(int)InfluenceFactorType.Length];
    /// <summary>
    /// Set before the records are built and never cleared, so only the first Initialize call builds
    /// Lookup. Later calls keep the records from that first run even if Language.Current has
    /// changed since. If a constructor throws partway, later calls still return early and leave the
    /// remaining slots unfilled.
    /// </summary>
    private static bool HasInitialized = false;

    /// <summary>
    /// The enum value this record describes. Initialize stores the record at Lookup[(int)Type], so
    /// a record built there always sits at the index of its own type.
    /// </summary>
    public readonly InfluenceFactorType Type;

    #region readonly fields
    /// <summary>
    /// Defaults to false, so any case that does not set it, along with None, Length and the default
    /// branch, yields a non-negative record. Many cases set it to false explicitly, which matches
    /// that default.
    /// </summary>
    public readonly bool IsNegative;
    /// <summary>
    /// Set to true only for the four HostileAlliance values, AbettingTheEnemy, HarmingMyFriends and
    /// DisgruntledAtLackOfAttention. Every other type keeps false.
    /// </summary>
    public readonly bool IsDisabledOnEasyMode;
    /// <summary>
    /// Set to true only together with AllowsHarmingMyFriends and IsNegative, in five cases:
    /// AttacksAgainstOurShips, CapturedOurOutposts, ActsOfTerrorism, AidedAResistanceAgainstUs and
    /// OpposedUsInWar.
    /// </summary>
    public readonly bool AllowsEnemyOfMyEnemy;
    /// <summary>
    /// Set to true in exactly the same five cases as AllowsEnemyOfMyEnemy, so for every record
    /// built here the two flags have equal values.
    /// </summary>
    public readonly bool AllowsHarmingMyFriends;
    /// <summary>
    /// Set to true only in cases that also set IsNegative to false. The sanity check at the end of
    /// the constructor logs a message if a record ever ends up with both this flag and IsNegative
    /// set to true.
    /// </summary>
    public readonly bool AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance;
    /// <summary>
    /// Starts empty. None and Length keep the empty string because the constructor skips the
    /// language lookup for them.
    /// </summary>
    public readonly string Name = "";
    /// <summary>
    /// The outer index is the game mode and the inner index is the race. When text processing runs,
    /// the constructor replaces every outer slot with a fresh race array before writing
    /// descriptions into it.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_GameModeType<ZenmevelEnumIndexedArray_RaceType<string>> ModeAndRaceSpecificDescription = new ZenmevelEnumIndexedArray_GameModeType<ZenmevelEnumIndexedArray_RaceType<string>>(GameModeType.Length);
    /// <summary>
    /// Defaults to true, so only the cases that assign false opt out of difficulty scaling.
    /// Assigning true, as RCIDispatchesAgainstUs does, leaves the record the same as one that never
    /// touches this field.
    /// </summary>
    public readonly bool IsMultipliedByDifficulty = true;
    #endregion


    /// <summary>
    /// Use Initialize() to fill the Lookup rather than calling the constructor manually.
    /// </summary>
    public InfluenceFactorTypeData( InfluenceFactorType Type )
    {
        this.Type = Type;
        // Cleared only for None and Length. Every other value, including one that lands in the
        // default branch, still gets its name and descriptions loaded and still goes through the
        // sanity check.
        bool doTextProcessing = true;
        // Each case assigns only the flags it cares about, and the rest keep their field defaults.
        // Stacked labels, such as the four HostileAlliance values or the three
        // BetrayalFromWithinFederation values, share one body and so get identical flags.
        switch ( this.Type )
        {
            case InfluenceFactorType.None:
            case InfluenceFactorType.Length:
                doTextProcessing = false;
                break; //nothing here, but they exist in the enum

            #region Defined Types
            #region Expansion 1 - Treachery
            #region Core

            case InfluenceFactorType.HatredFromFirstRace:
                IsNegative = true;
                break;
            case InfluenceFactorType.ShockAtMurderOfFirstRace:
                IsNegative = true;
                break;
            case InfluenceFactorType.ObscuraHatred:
                IsNegative = true;
                break;
            case InfluenceFactorType.HydralOppression:
                IsNegative = true;
                break;
                
            // Attack-style factors set the full trio of IsNegative, AllowsEnemyOfMyEnemy and
            // AllowsHarmingMyFriends. The same trio recurs for CapturedOurOutposts,
            // ActsOfTerrorism, AidedAResistanceAgainstUs and OpposedUsInWar.
            case InfluenceFactorType.AttacksAgainstOurShips:
                IsNegative = true;
                AllowsEnemyOfMyEnemy = true;
                AllowsHarmingMyFriends = true;
                break;
            case InfluenceFactorType.CapturedOurOutposts:
                IsNegative = true;
                AllowsEnemyOfMyEnemy = true;
                AllowsHarmingMyFriends = true;
                break;
            // Helping-style positive factors turn on
            // AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance. Pairing that flag with
            // IsNegative = true would trigger the sanity-check log below.
            case InfluenceFactorType.CameToOurDefense:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.ActsOfTerrorism:
                IsNegative = true;
                AllowsEnemyOfMyEnemy = true;
                AllowsHarmingMyFriends = true;
                break;

            case InfluenceFactorType.GiftOfSpacefaringTech:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.DisseminationOfSpacefaringTech:
                IsNegative = true;
                break;
            case InfluenceFactorType.StoleOurTechnology:
                IsNegative = true;
                break;
            case InfluenceFactorType.StoleOurRawResources:
                IsNegative = true;
                break;

            case InfluenceFactorType.BenevolentDiplomacy:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.Gifts:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.OutsourcingHelp:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;

            case InfluenceFactorType.Cheat_Positive:
                IsNegative = false;
                break;
            case InfluenceFactorType.EnemyOfMyEnemy:
                IsNegative = false;
                break;

            // The four alliance labels share one body, so each gets a negative, easy-mode-disabled
            // record that is still multiplied by difficulty.
            case InfluenceFactorType.HostileAlliance_SolarAxisPact:
            case InfluenceFactorType.HostileAlliance_ThoraxianProtectorate:
            case InfluenceFactorType.HostileAlliance_UnionOfIndependentStates:
            case InfluenceFactorType.HostileAlliance_TrifectaOfSuperiority:
                IsNegative = true;
                IsDisabledOnEasyMode = true;
                break;
            
            case InfluenceFactorType.TheGreatPeacebroker:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.MyFavoriteWarmonger:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.TradeBroker:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.AskingForFavors:
                IsNegative = true;
                break;
            case InfluenceFactorType.GoodAdvisor:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.PoliticalMeddler:
                IsNegative = true;
                break;

            // AbettingTheEnemy and HarmingMyFriends join the alliance factors as the only other
            // types disabled on easy mode, apart from DisgruntledAtLackOfAttention.
            case InfluenceFactorType.AbettingTheEnemy:
                IsNegative = true;
                IsDisabledOnEasyMode = true;
                break;
            case InfluenceFactorType.FoundingPartner:
                IsNegative = false;
                break;
            case InfluenceFactorType.HarmingMyFriends:
                IsNegative = true;
                IsDisabledOnEasyMode = true;
                break;
            case InfluenceFactorType.FriendInNeed:
                IsNegative = false;
                break;
            
            case InfluenceFactorType.ExcellentBribes:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.BackhandedDiplomacy:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.HatesWimps:
                IsNegative = true;
                break;
            case InfluenceFactorType.FearsBullies:
                IsNegative = true;
                break;

            case InfluenceFactorType.TerrorizedOurEnemies:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.ExcellentFighter:
                IsNegative = false;
                break;
            case InfluenceFactorType.AidedAResistanceAgainstUs:
                IsNegative = true;
                AllowsEnemyOfMyEnemy = true;
                AllowsHarmingMyFriends = true;
                break;
            #endregion
            #region Faction-Specific

            // The orbital attack factors stay negative but opt out of difficulty scaling by
            // setting IsMultipliedByDifficulty to false.
            case InfluenceFactorType.UsageOfNuclearWeaponsInOrbit:
                IsNegative = true;
                IsMultipliedByDifficulty = false;
                break;
            case InfluenceFactorType.BombedUsFromOrbit:
                IsNegative = true;
                IsMultipliedByDifficulty = false;
                break;
            case InfluenceFactorType.FailedToLiveUpToYourEndOfAContract:
                IsNegative = true;
                break;
            // This is the only case that combines IsDisabledOnEasyMode with
            // IsMultipliedByDifficulty = false. The other easy-mode-disabled types keep difficulty
            // scaling.
            case InfluenceFactorType.DisgruntledAtLackOfAttention:
                IsNegative = true;
                IsDisabledOnEasyMode = true;
                IsMultipliedByDifficulty = false;
                break;
            case InfluenceFactorType.IntimidatedByExtremeViolence:
                IsNegative = false;
                break;

            case InfluenceFactorType.HelpedAttackOurEnemies:
                IsNegative = false;
                break;
            case InfluenceFactorType.YouRanFromTheAFA:
                IsNegative = true;
                break;
            case InfluenceFactorType.YouRanFromOurAssassins:
                IsNegative = true;
                break;
            case InfluenceFactorType.ActsOfCowardice:
                IsNegative = true;
                break;

            case InfluenceFactorType.BetrayedUsDuringCombat:
                IsNegative = true;
                break;
            case InfluenceFactorType.BrokeNeutralityDuringCombat:
                IsNegative = true;
                break;

            case InfluenceFactorType.DestroyingOurSatellites:
                IsNegative = true;
                break;
            case InfluenceFactorType.AidedUsInWar:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;

            case InfluenceFactorType.OpposedUsInWar:
                IsNegative = true;
                AllowsEnemyOfMyEnemy = true;
                AllowsHarmingMyFriends = true;
                break;
            case InfluenceFactorType.EnabledAttacksAgainstUs:
                IsNegative = true;
                break;

            // The three betrayal labels share one body, giving each a negative record that is not
            // scaled by difficulty.
            case InfluenceFactorType.BetrayalFromWithinFederation_AttackingUs:
            case InfluenceFactorType.BetrayalFromWithinFederation_GrumbleAboutHydral:
            case InfluenceFactorType.BetrayalFromWithinFederation_HostileActsAgainstUs:
                IsNegative = true;
                IsMultipliedByDifficulty = false;
                break;

            case InfluenceFactorType.DestroyingOurOrbitalMilitaryFacilities:
                IsNegative = true;
                break;
            case InfluenceFactorType.DestroyingOurOrbitalCivilianFacilities:
                IsNegative = true;
                break;
            case InfluenceFactorType.DispersalOfPoisonsIntoOurAtmosphere:
                IsNegative = true;
                break;
            case InfluenceFactorType.CollateralDamageAgainstOurShips:
                IsNegative = true;
                break;
            #endregion
            #region Pirates and Rebels / Police

            case InfluenceFactorType.HelpingUsCleanUpAntiFederationScum:
                IsNegative = false;
                break;
            case InfluenceFactorType.HelpingUsCleanUpPirateScum:
                IsNegative = false;
                break;

            case InfluenceFactorType.AttackedOurAntiFederationPopulace:
                IsNegative = true;
                break;
            case InfluenceFactorType.MistrustDespiteExtremeBrutality:
                IsNegative = true;
                break;
            case InfluenceFactorType.LoathingFromExtremeBrutality:
                IsNegative = true;
                break;
            case InfluenceFactorType.MercenaryScum:
                IsNegative = true;
                break;
            case InfluenceFactorType.GotInOurWay:
                IsNegative = true;
                break;
            case InfluenceFactorType.HelpedWithInternalMatters:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            #endregion


            #endregion
            #region Expansion 2 - Empire

            case InfluenceFactorType.KillingOurQueens:
                IsNegative = true;
                break;
            case InfluenceFactorType.KillingOurCouncilMembers:
                IsNegative = true;
                break;
            case InfluenceFactorType.KillingOurRegents:
                IsNegative = true;
                break;
            case InfluenceFactorType.KillingOurWarlords:
                IsNegative = true;
                break;
            case InfluenceFactorType.DuellingOurWarlords:
                IsNegative = false;
                break;
            case InfluenceFactorType.AttackingOurSenate:
                IsNegative = true;
                break;
            case InfluenceFactorType.AttackingOurParliament:
                IsNegative = true;
                break;
            case InfluenceFactorType.ScaryMurderer:
                IsNegative = true;
                break;
            case InfluenceFactorType.ImpressiveMurderer:
                IsNegative = false;
                break;

            // The two positive SlaveTrader variants share a body. SlaveTrader_Negative is a
            // separate case because it needs IsNegative set to true.
            case InfluenceFactorType.SlaveTrader_LikesIt:
            case InfluenceFactorType.SlaveTrader_FearsIt:
                IsNegative = false;
                break;
            case InfluenceFactorType.SlaveTrader_Negative:
                IsNegative = true;
                break;
            
            case InfluenceFactorType.ReturnedOurPilots:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.FirstMissionGaveTech:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.ProtectingOurCivilians:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.AnsweredOurCallForHelp:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            case InfluenceFactorType.RefusedOurCallForHelp:
                IsNegative = true;
                break;
            #endregion
            #region Expansion 3 - Imperator

            case InfluenceFactorType.RCIDispatchesForTheEnemy:
                IsNegative = true;
                IsMultipliedByDifficulty = false;
                break;
            case InfluenceFactorType.RCIDispatchesAgainstMyFriends:
                IsNegative = true;
                IsMultipliedByDifficulty = false;
                break;
            case InfluenceFactorType.RCIDispatchesForUs:
                IsNegative = false;
                AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance = true;
                break;
            // Unlike the other negative RCI dispatch cases just above, this one keeps difficulty
            // scaling. Its explicit true equals the field default.
            case InfluenceFactorType.RCIDispatchesAgainstUs:
                IsNegative = true;
                IsMultipliedByDifficulty = true;
                break;

            case InfluenceFactorType.HelpedUsImproveOurWorld:
                IsNegative = false;
                break;


            case InfluenceFactorType.HorribleBeing_Negative:
                IsNegative = true;
                break;
            case InfluenceFactorType.HorribleBeing_PositiveLikesIt:
                IsNegative = false;
                break;
            case InfluenceFactorType.HorribleBeing_PositiveScaredOf:
                IsNegative = false;
                break;


            case InfluenceFactorType.Thief:
                IsNegative = true;
                break;
            #endregion
            #region Other Data Set

            case InfluenceFactorType.HelpedUsDespiteOurBeingInAHostileAlliance:
                IsNegative = false;
                break;


            // These three factors, like the Trifecta discontent case further down, are negative
            // and excluded from difficulty scaling.
            case InfluenceFactorType.FederationBeforeSpacefaring:
                IsNegative = true;
                IsMultipliedByDifficulty = false;
                break;
            case InfluenceFactorType.WarinessFromFearEmpire:
                IsNegative = true;
                IsMultipliedByDifficulty = false;
                break;
            case InfluenceFactorType.AtWarWithFederation:
                IsNegative = true;
                IsMultipliedByDifficulty = false;
                break;


            case InfluenceFactorType.FeelingsOfDiscontentTowardsFederation_ToFormTrifecta:
                IsNegative = true;
                IsMultipliedByDifficulty = false;
                break;
            case InfluenceFactorType.DislikeOfOtherMembersOfUnionOfIndependentStates:
                IsNegative = false;
                break;
            case InfluenceFactorType.DislikeOfOtherMembersOfTrifectaOfSuperiority:
                IsNegative = false;
                break;
            case InfluenceFactorType.DislikeOfOtherMembersOfSolarAxisPact:
                IsNegative = false;
                break;
            case InfluenceFactorType.MistrustSpreadFromEvucks:
                IsNegative = true;
                break;
            case InfluenceFactorType.FearSpreadFromThoraxians:
                IsNegative = true;
                break;
            case InfluenceFactorType.CalmSpreadFromPeltians:
                IsNegative = false;
                break;

            // All four AngerAtTransferRCI labels share one body, so they differ only in the text
            // loaded for each.
            case InfluenceFactorType.AngerAtTransferRCI_Economic:
            case InfluenceFactorType.AngerAtTransferRCI_Medical:
            case InfluenceFactorType.AngerAtTransferRCI_Environmental:
            case InfluenceFactorType.AngerAtTransferRCI_PublicOrder:
                IsNegative = true;
                break;
            case InfluenceFactorType.Disillusionment:
                IsNegative = true;
                break;
            case InfluenceFactorType.War:
                IsNegative = true;
                break;
            case InfluenceFactorType.ShipKillOutsideWar:
                IsNegative = true;
                break;
            case InfluenceFactorType.Warmonger:
                IsNegative = true;
                break;
            case InfluenceFactorType.PlanetEnvy:
                IsNegative = true;
                break;
            case InfluenceFactorType.Weakling:
                IsNegative = true;
                break;
            case InfluenceFactorType.DeclarationOfWar:
                IsNegative = true;
                break;
            case InfluenceFactorType.ResentfulOfIntrusionIntoLocalSpace:
                IsNegative = true;
                break;
            case InfluenceFactorType.DestroyedOurSpaceInstallations:
                IsNegative = true;
                break;
            case InfluenceFactorType.AngryAtPOWDeaths:
                IsNegative = true;
                break;
            case InfluenceFactorType.DisgustedAtWarCrimes:
                IsNegative = true;
                break;
            case InfluenceFactorType.ImpressedByWarCrimes:
                IsNegative = false;
                break;
            case InfluenceFactorType.InvadedOurPlanet:
                IsNegative = true;
                break;

            case InfluenceFactorType.HateSpreadFromBurlusts:
                IsNegative = true;
                break;
            case InfluenceFactorType.DiscontentFromHavingOnePlanet:
                IsNegative = true;
                break;
            case InfluenceFactorType.JealousyOfHavingMultiplePlanets:
                IsNegative = true;
                break;
            case InfluenceFactorType.AngerAtHavingMultiplePlanets:
                IsNegative = true;
                break;
            case InfluenceFactorType.ActingLikeGoodGuys:
                IsNegative = false;
                break;
            case InfluenceFactorType.PeaceNotViolated:
                IsNegative = false;
                break;
            case InfluenceFactorType.AtrocityLevel_Minor:
                IsNegative = true;
                break;

            #endregion
            #endregion

            // An enum value with no case still gets a record, with every flag at its field
            // default: not negative, multiplied by difficulty, and no alliance permissions.
            // Because doTextProcessing stays true, its text is still loaded, and this log line is
            // the only sign that the case is missing.
            default:
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "InfluenceFactorTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!", Verbosity.Displayed
                    );
                break;
        }


        if (doTextProcessing)
        { //this is placed after the switch so that the textual processing isn't done if there was an enum def that did nothing

            //in the Language file:
            //Each InfluenceFactorType should have a section in the Language .txt file in the form
            //InfluenceFactorType_XYZ = ABC

            #region Get Some Values
            this.Name = Language.Current.GetValue("InfluenceFactorType_Name_" + this.Type);

            #region Mode/Race-Specific
            //note: the race-specific values are only filled where they were specified, so they stay null otherwise, meaning we 
            //will fall back to Standard (and return/use that) if ours is null
            for (var mode = GameModeType.None; mode < GameModeType.Length; mode++)
            {
                // Every mode slot, None included, gets a fresh race array before any description
                // is written. The writes below and the lookups in GetRaceSpecificDescription
                // therefore find an array for each mode.
                this.ModeAndRaceSpecificDescription[mode] = new ZenmevelEnumIndexedArray_RaceType<string>(RaceType.Length);
            }
            // The Standard mode's race-neutral slot is read with GetValue under a key such as
            // "InfluenceFactorType_Desc_Gifts", built from the enum name. Every other slot in the
            // grid is read with GetValueIfExists.
            this.ModeAndRaceSpecificDescription[GameModeType.Standard][RaceType.None] = Language.Current.GetValue("InfluenceFactorType_Desc_" + this.Type);
            // Races are read from Acutian upward, so the RaceType.None slot filled just above is
            // not overwritten. An example key is "InfluenceFactorType_Desc_Gifts_Acutian".
            for ( var race = RaceType.Acutian; race < RaceType.Length; race++ )
            {
                // A race with no entry of its own leaves its cell as GetValueIfExists returns it.
                // GetRaceSpecificDescription treats a null or empty cell as absent and moves on to
                // the next fallback.
                this.ModeAndRaceSpecificDescription[GameModeType.Standard][race] = Language.Current.GetValueIfExists("InfluenceFactorType_Desc_" + this.Type + "_" + race);
            }




            // Only modes from Betrayal_EXP1 up to Length are read here, and modes ordered below
            // Betrayal_EXP1 keep what the earlier loops left in them. For each mode read here, the
            // RaceType.None cell holds the mode-wide text, under a key such as
            // "InfluenceFactorType_Desc_Gifts_Betrayal_EXP1".
            for (var mode = GameModeType.Betrayal_EXP1; mode < GameModeType.Length; mode++)
            {
                //None race gets the non-race version of the mode
                this.ModeAndRaceSpecificDescription[mode][RaceType.None] = Language.Current.GetValueIfExists("InfluenceFactorType_Desc_" + this.Type + "_" + mode);
                //and everyone else can override with their own
                for (var race = RaceType.Acutian; race < RaceType.Length; race++)
                {
                    // The key appends both the mode and the race, for example
                    // "InfluenceFactorType_Desc_Gifts_Betrayal_EXP1_Acutian". This cell takes
                    // priority over the mode-wide cell when both are present.
                    var gameModeRaceSpecificValue = Language.Current.GetValueIfExists("InfluenceFactorType_Desc_" + this.Type + "_" + mode + "_" + race);
                    this.ModeAndRaceSpecificDescription[mode][race] = gameModeRaceSpecificValue;
                }
            }
            #endregion
            #endregion

            #region Sanity Checks
            // The check runs only on the text-processing path, so None and Length are never
            // checked. It only logs, and the record keeps both flags as set.
            if (this.IsNegative && this.AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance)
            {
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("InfluenceFactorTypeData.ctor: IsNegative and AllowsSwappingToHelpedUsDespiteOurBeingInAHostileAlliance for '" + this.Type.ToString() + "'!", Verbosity.Displayed);
            }
            #endregion
        }
    }

    /// <summary>
    /// Builds one record per enum value, None included, and stores each at its integer index.
    /// Lookup has Length slots and the loop stops before Length, so the constructor's Length case
    /// is never reached from here, and the last slot is left unassigned by this loop.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( InfluenceFactorType type = InfluenceFactorType.None; type < InfluenceFactorType.Length; type++ )
            Lookup[( int ) type] = new InfluenceFactorTypeData( type );
    }

    /// <summary>
    /// Should only be called after loading each image up!
    /// </summary>
    public void PreloadAllImages()
    {
    }

    /// <summary>
    /// The lookup order is current mode with the given race, then current mode with RaceType.None,
    /// then Standard with the given race, then Standard with RaceType.None, and finally an empty
    /// string. Null and empty strings both count as missing at each step. For example, in
    /// Betrayal_EXP1 with race Acutian, where only the Standard neutral text exists, the first
    /// three checks fail and the fourth returns that text.
    /// </summary>
    public String GetRaceSpecificDescription(RaceType Race)
    {
        // A null mode array skips this mode's two checks and falls through to the Standard checks.
        if (this.ModeAndRaceSpecificDescription[World.Instance.GameMode] != null)
        {
            String temp = this.ModeAndRaceSpecificDescription[World.Instance.GameMode][Race];
            if (temp != null && temp.Length > 0)
                return temp;
            temp = this.ModeAndRaceSpecificDescription[World.Instance.GameMode][RaceType.None];
            if (temp != null && temp.Length > 0)
                return temp;
        }
        // Reached when the current mode produced nothing. When the current mode is Standard, these
        // two checks repeat the ones above and fail the same way.
        if (this.ModeAndRaceSpecificDescription[GameModeType.Standard] != null)
        {
            String temp = this.ModeAndRaceSpecificDescription[GameModeType.Standard][Race];
            if (temp != null && temp.Length > 0)
                return temp;
            temp = this.ModeAndRaceSpecificDescription[GameModeType.Standard][RaceType.None];
            if (temp != null && temp.Length > 0)
                return temp;
        }
        //Default to no description
        return "";
    }
}
