/*
 * Builds one QuestTypeData per quest type and stores it in a static array indexed by the enum's
 * int value. Each entry holds start conditions, timing windows, influence gains and losses,
 * allowed client races and localized text. Initialize constructs every entry, and if any entry was
 * flagged as a forced debug test, it marks all other entries as disallowed.
 * TryToBlindlyCreateAQuest then filters the entries by current year, tutorial conduct, the debug
 * flags and each type's cooldown in World. It draws one by SeedingWeight and hands its type to
 * Quest.TryToBlindlyCreate. If Initialize has not run, the loop sees only null entries and the
 * draw returns null.
 */
using System;
using System.Collections.Generic;

public static class QuestTypeExtensionMethods {
    /// <summary>
    /// Null until Initialize fills the slot; out-of-range values throw from the array index.
    /// </summary>
    public static QuestTypeData GetData( this QuestType Type ) {
        return QuestTypeData.Lookup[ (int)Type ];
    }
}
public class ZenmevelEnumIndexedArray_QuestType<T> {
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_QuestType( QuestType Length )
    {
        internalArray = new T[(int)Length];
    }
    public T this[QuestType key] {
		get { return this.internalArray[(int) key]; }
		set { this.internalArray[(int) key] = value; }
	}
}
public class QuestTypeData {
    public readonly QuestType Type;
    public readonly string BaseName = "";
    public readonly string BaseExpiredText= "";
    public readonly string BaseFailedText= "";
    public readonly string BaseOptionNotChosenText = "";
    /// <summary>
    /// Indexed by each race's int value, so every race in ValidClientRaces must have a value below
    /// 9; slots for races not in that list stay null.
    /// </summary>
    public readonly string[] BaseDescriptions = new string[9];

    /// <summary>
    /// The constructor loads one description per race in this list, so races left out get no
    /// description text.
    /// </summary>
    public System.Collections.Generic.List<RaceType> ValidClientRaces = new System.Collections.Generic.List<RaceType>();
    public bool ClientRaceMustBeSpacefaring = true;
    public bool ClientRaceMustBeNonSpacefaringToStart = false;
    public bool ClientRaceMustBeNonSpacefaringEntireTime = false;
    public bool ClientRaceShouldHaveBestPossibleRacialCompatibilityToStart = false;
    public bool ClientRaceShouldHaveWorstPossibleRacialCompatibilityToStart = false;
    public int ClientRaceMustHaveAtLeastXMonthsUntilSpacefaring = 0;
    public int FederationPointsToGainWithClientRace = 0;
    public int InfluenceToGainWithClientRaceOnWin = 0;
    public InfluenceFactorType InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.None;
    public int InfluenceToLoseWithClientRaceOnLoss = 0;
    public InfluenceFactorType InfluenceTypeToLoseWithClientRaceOnLoss = InfluenceFactorType.None;

    /// <summary>
    /// Compared in TryToBlindlyCreateAQuest against the current year converted from World's solar
    /// months; the defaults allow a start from year 1 up to year 10000.
    /// </summary>
    public float MinSolarYearBeforeCanStart = 1f;
    public float MaxSolarYearBeforeCanStart = 10000f;
    public float MinSolarMonthsBetweenCanHappenAgain = 100f;
    /// <summary>
    /// Default gap bounds are 100 and 240 months; SpacefaringThroughDestruction and
    /// DeliverTerraformingSpecs override both, to 50 and 120.
    /// </summary>
    public float MaxSolarMonthsBetweenCanHappenAgain = 40 * 6;
    /// <summary>
    /// Relative weight in the random draw. No case changes it, so with three eligible quests at 100
    /// each, each has a one in three chance.
    /// </summary>
    public int SeedingWeight = 100;

    /// <summary>
    /// Per-type debug switches. ALLOWED lets the type skip the year and tutorial checks in the draw
    /// and, through Initialize, shuts out every other type. NOTALLOWED removes the type from every
    /// draw.
    /// </summary>
    public RaceType DEBUG_FORCETESTWITH_RACETYPE = RaceType.None;
    public bool DEBUG_FORCETESTIS_ALLOWED = false;
    public bool DEBUG_FORCETESTIS_NOTALLOWED = false;

    public float MinSolarMonthsForQuestToLast = 40*1;
    /// <summary>
    /// The defaults give a duration range of 40 to 60 months; the two non-spacefaring quests narrow
    /// it to 30 to 35.
    /// </summary>
    public float MaxSolarMonthsForQuestToLast = 40*1.5f;

    /// <summary>
    /// Five slots, one per RCIBarType value. A start needs a planet whose value is no
    /// higher than this.
    /// </summary>
    public int[] MustHavePlanetWithRCIValueAtMostToStart = new int[5];
    /// <summary>
    /// Same five slots as the at-most array, but used as a floor. The constructor starts every slot
    /// here at -1000000 and every at-most slot at 1000000, so an untouched slot sits far outside
    /// any threshold the switch sets.
    /// </summary>
    public int[] MustHavePlanetWithRCIValueAtLeastToStart = new int[5];
    /// <summary>
    /// Each slot stays 0 unless a case sets it; for example, FreighterDistressCall sets Economic to
    /// -20.
    /// </summary>
    public int[] RCIChangeOnAllRacePlanetsIfFailed = new int[5];
    public bool MustBeInFederation = false;
    public bool RequiresNonTutorialMode = false;

    /// <summary>
    /// Default 4; ScientistDefection and BioTerroristPlottingEscapeAndAttack raise it to 99.
    /// </summary>
    public int MaxFlagshipsPerSide = 4;

    public QuestTypeData( QuestType Type ) {
        this.Type = Type;
        for ( int i = 0; i < MustHavePlanetWithRCIValueAtMostToStart.Length; i++ )
            MustHavePlanetWithRCIValueAtMostToStart[i] = 1000000;
        // Both loops use the at-most array's length; the two arrays both have five slots, so every
        // slot of each gets its default.
        for ( int i = 0; i < MustHavePlanetWithRCIValueAtMostToStart.Length; i++ )
            MustHavePlanetWithRCIValueAtLeastToStart[i] = -1000000;
        // None and Length clear this, leaving their text empty and every BaseDescriptions slot
        // null.
        bool GotStrings = true;
        string tempString;
        switch ( this.Type ) {
            case QuestType.None: case QuestType.Length:
                GotStrings = false;
                break;
            case QuestType.FreighterDistressCall:
                MustHavePlanetWithRCIValueAtLeastToStart[(int)RCIBarType.Economic] = 20;
                RCIChangeOnAllRacePlanetsIfFailed[(int)RCIBarType.Economic] = -20;
                InfluenceToGainWithClientRaceOnWin = 15;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.ProtectingOurCivilians;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Andor, RaceType.Boarine, RaceType.Evuck, RaceType.Peltian, RaceType.Skylaxian } );
                break;
            case QuestType.ExamineHydralTechToGainNewTech:
                MustHavePlanetWithRCIValueAtLeastToStart[(int)RCIBarType.Medical] = 100;
                InfluenceToGainWithClientRaceOnWin = 4;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.AnsweredOurCallForHelp;
                InfluenceToLoseWithClientRaceOnLoss = 12;
                InfluenceTypeToLoseWithClientRaceOnLoss = InfluenceFactorType.RefusedOurCallForHelp;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Andor, RaceType.Evuck, RaceType.Skylaxian, RaceType.Thoraxian } );
                break;
            case QuestType.TransferRCI_Economic:
                // Each TransferRCI case caps one RCI bar at -100 as its start condition and uses
                // the same influence numbers: 12 gained on a win and 8 lost on a loss.
                MustHavePlanetWithRCIValueAtMostToStart[(int)RCIBarType.Economic] = -100;
                InfluenceToGainWithClientRaceOnWin = 12;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.AnsweredOurCallForHelp;
                InfluenceToLoseWithClientRaceOnLoss = 8;
                InfluenceTypeToLoseWithClientRaceOnLoss = InfluenceFactorType.RefusedOurCallForHelp;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Burlust, RaceType.Boarine, RaceType.Evuck, RaceType.Peltian, RaceType.Thoraxian } );
                break;
            case QuestType.TransferRCI_Medical:
                MustHavePlanetWithRCIValueAtMostToStart[(int)RCIBarType.Medical] = -100;
                InfluenceToGainWithClientRaceOnWin = 12;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.AnsweredOurCallForHelp;
                InfluenceToLoseWithClientRaceOnLoss = 8;
                InfluenceTypeToLoseWithClientRaceOnLoss = InfluenceFactorType.RefusedOurCallForHelp;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Burlust, RaceType.Boarine, RaceType.Evuck, RaceType.Peltian, RaceType.Thoraxian } );
                break;
            case QuestType.TransferRCI_Environmental:
                MustHavePlanetWithRCIValueAtMostToStart[(int)RCIBarType.Environmental] = -100;
                InfluenceToGainWithClientRaceOnWin = 12;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.AnsweredOurCallForHelp;
                InfluenceToLoseWithClientRaceOnLoss = 8;
                InfluenceTypeToLoseWithClientRaceOnLoss = InfluenceFactorType.RefusedOurCallForHelp;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Burlust, RaceType.Boarine, RaceType.Evuck, RaceType.Peltian, RaceType.Thoraxian } );
                break;
            case QuestType.TransferRCI_PublicOrder:
                MustHavePlanetWithRCIValueAtMostToStart[(int)RCIBarType.PublicOrder] = -100;
                InfluenceToGainWithClientRaceOnWin = 12;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.AnsweredOurCallForHelp;
                InfluenceToLoseWithClientRaceOnLoss = 8;
                InfluenceTypeToLoseWithClientRaceOnLoss = InfluenceFactorType.RefusedOurCallForHelp;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Boarine, RaceType.Evuck, RaceType.Peltian } );
                break;
            case QuestType.JointBombingRun:
                InfluenceToGainWithClientRaceOnWin = 12;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.HelpedAttackOurEnemies;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Burlust, RaceType.Boarine, RaceType.Evuck, RaceType.Peltian, RaceType.Thoraxian } );
                break;
            case QuestType.JointGroundInvasion:
                InfluenceToGainWithClientRaceOnWin = 12;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.HelpedAttackOurEnemies;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Burlust, RaceType.Boarine, RaceType.Evuck, RaceType.Skylaxian, RaceType.Thoraxian } );
                break;
            case QuestType.ScientistDefection:
                MaxFlagshipsPerSide = 99;
                MustHavePlanetWithRCIValueAtMostToStart[(int)RCIBarType.Economic] = -80;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Boarine, RaceType.Burlust, RaceType.Evuck } );
                break;
            case QuestType.BioTerroristPlottingEscapeAndAttack:
                MaxFlagshipsPerSide = 99;
                MustBeInFederation = true;
                MustHavePlanetWithRCIValueAtMostToStart[(int)RCIBarType.PublicOrder] = -80;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Evuck, RaceType.Peltian, RaceType.Skylaxian } );
                break;
            case QuestType.SpacefaringThroughDestruction:
                MinSolarYearBeforeCanStart = 0f;
                MinSolarMonthsBetweenCanHappenAgain = 50;
                MaxSolarMonthsBetweenCanHappenAgain = 120;
                // These two cases swap the spacefaring requirement for non-spacefaring ones and
                // start from year 0. TryToBlindlyCreateAQuest does not read the client-race flags;
                // it checks only year, conduct, debug flags and cooldown.
                ClientRaceMustBeSpacefaring = false;
                ClientRaceMustBeNonSpacefaringEntireTime = true;
                ClientRaceShouldHaveBestPossibleRacialCompatibilityToStart = true;
                MinSolarMonthsForQuestToLast = 30;
                MaxSolarMonthsForQuestToLast = 35;
                ClientRaceMustHaveAtLeastXMonthsUntilSpacefaring = 40;
                InfluenceToGainWithClientRaceOnWin = 50;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.GiftOfSpacefaringTech;
                InfluenceToLoseWithClientRaceOnLoss = 5;
                InfluenceTypeToLoseWithClientRaceOnLoss = InfluenceFactorType.RefusedOurCallForHelp;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Andor, RaceType.Boarine, RaceType.Burlust, RaceType.Evuck, RaceType.Peltian, RaceType.Skylaxian, RaceType.Thoraxian } );
                break;
            case QuestType.DeliverTerraformingSpecs:
                MinSolarYearBeforeCanStart = 0f;
                MinSolarMonthsBetweenCanHappenAgain = 50;
                MaxSolarMonthsBetweenCanHappenAgain = 120;
                ClientRaceMustBeSpacefaring = false;
                ClientRaceMustBeNonSpacefaringToStart = true;
                // Makes the draw skip this type unless the world's enabled conducts include
                // AllGameMechanicsOnFromStart.
                RequiresNonTutorialMode = true;
                ClientRaceShouldHaveWorstPossibleRacialCompatibilityToStart = true;
                MinSolarMonthsForQuestToLast = 30;
                MaxSolarMonthsForQuestToLast = 35;
                ClientRaceMustHaveAtLeastXMonthsUntilSpacefaring = 40;
                InfluenceToGainWithClientRaceOnWin = 80;
                InfluenceTypeToGainWithClientRaceOnWin = InfluenceFactorType.HelpedUsImproveOurWorld;
                InfluenceToLoseWithClientRaceOnLoss = 5;
                InfluenceTypeToLoseWithClientRaceOnLoss = InfluenceFactorType.RefusedOurCallForHelp;
                ValidClientRaces.AddRange( new RaceType[] { RaceType.Acutian, RaceType.Andor, RaceType.Boarine, RaceType.Burlust, RaceType.Evuck, RaceType.Peltian, RaceType.Skylaxian, RaceType.Thoraxian } );
                break;
            default:
                throw new Exception("QuestTypeData.ctor: no switch case defined for '" + this.Type + "'!");
        }

        // Text keys are built from enum names, e.g. QuestType_Desc_FreighterDistressCall_Acutian,
        // with one description key for each race in ValidClientRaces.
        if ( GotStrings ) {
            BaseName = Language.Current.GetValue("QuestType_Name_" + this.Type);
            BaseExpiredText = Language.Current.GetValue("QuestType_ExpiredText_" + this.Type);
            BaseFailedText = Language.Current.GetValue("QuestType_FailedText_" + this.Type);
            BaseOptionNotChosenText = Language.Current.GetValue("QuestType_OptionNotChosenText_" + this.Type);
            for ( int i = 0; i < ValidClientRaces.Count; i++ ) {
                tempString = Language.Current.GetValue("QuestType_Desc_" + this.Type + "_" + ValidClientRaces[i]);
                BaseDescriptions[(int)ValidClientRaces[i]] = tempString;
            }
        }

        // DID_FORCE_ANY_ON is static, so a single forced type is enough for Initialize to disallow
        // all others. DID_FORCE_ANY_ON_OR_OFF latches, so only the first forced type across all
        // constructions writes a log line.
        if ( DEBUG_FORCETESTIS_ALLOWED ) {
            DID_FORCE_ANY_ON = true;
            if ( !DID_FORCE_ANY_ON_OR_OFF ) {
                DID_FORCE_ANY_ON_OR_OFF = true;
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("DID_FORCE_ANY_ON_OR_OFF", Verbosity.Displayed );
            }
        }
        // Forcing a type off or naming a test race also triggers that one-time notice, but does
        // not set DID_FORCE_ANY_ON.
        if ( DEBUG_FORCETESTIS_NOTALLOWED || 
             this.DEBUG_FORCETESTWITH_RACETYPE != RaceType.None ) {
            if ( !DID_FORCE_ANY_ON_OR_OFF ) {
                DID_FORCE_ANY_ON_OR_OFF = true;
                ZenmevelDebugging.ZenmevelDebugLogSingleLine("DID_FORCE_ANY_ON_OR_OFF:", Verbosity.Displayed );
            }
        }
    }
    /// <summary>
    /// One slot per enum value; None gets an instance as well, which the draw skips by its type.
    /// </summary>
    public static QuestTypeData[] Lookup = new QuestTypeData[(int)QuestType.Length];
    private static bool HasInitialized = false;
    public static bool DID_FORCE_ANY_ON_OR_OFF = false;
    public static bool DID_FORCE_ANY_ON = false;
    public static void Initialize() {
        if ( HasInitialized )
            return;
        HasInitialized = true;

        for ( QuestType type = QuestType.None; type < QuestType.Length; type++ ) {
            Lookup[ (int)type ] = new QuestTypeData( type );
        }

        // Runs only after every instance exists, so it sees every forced type. For example, if
        // only JointBombingRun is forced on, every other non-null entry, None included, gets
        // NOTALLOWED. The draw can then pick only JointBombingRun, and only once its cooldown has
        // run out.
        if ( DID_FORCE_ANY_ON ) {
            for ( int i = 0; i < Lookup.Length; i++ ) {
                QuestTypeData typeData = Lookup[i];
                if ( typeData == null || typeData.DEBUG_FORCETESTIS_ALLOWED )
                    continue;
                typeData.DEBUG_FORCETESTIS_NOTALLOWED = true;
            }
        }
    }
    /// <summary>
    /// Shared across calls, so each call clears it before filling it and again after the pick.
    /// </summary>
    private static ZenmevelRandomDrawBag<QuestTypeData> workingPotentialQuests = new ZenmevelRandomDrawBag<QuestTypeData>();
    public static Quest TryToBlindlyCreateAQuest() {
        workingPotentialQuests.Clear();
        // Converts the world's elapsed solar months into years for the start-window check.
        float currentYear = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);

        for ( int i = 0; i < QuestTypeData.Lookup.Length; i++ ) {
            QuestTypeData potential = QuestTypeData.Lookup[i];
            if ( potential == null || potential.Type == QuestType.None )
                continue;
            // A forced-off type is never added. A forced-on type skips the year window and the
            // tutorial check, but still waits out its cooldown.
            if ( !potential.DEBUG_FORCETESTIS_NOTALLOWED ) {
                if ( !potential.DEBUG_FORCETESTIS_ALLOWED ) {
                    if ( currentYear < potential.MinSolarYearBeforeCanStart || currentYear > potential.MaxSolarYearBeforeCanStart )
                        continue;
                    if ( potential.RequiresNonTutorialMode && !World.Instance.EnabledConducts.Contains( ConductType.AllGameMechanicsOnFromStart ) )
                        continue;
                }
                // World keeps one cooldown per quest type; any positive time left excludes the
                // type from this draw.
                if ( World.Instance.Quests_TimeRemainingUntilCanBeTakenAgain_AtAll[(int)potential.Type] > 0 )
                    continue;
                workingPotentialQuests.AddItem( potential, potential.SeedingWeight );
            }
        }

        // Returns null when no type is eligible, e.g. when every type is still on cooldown.
        if ( !workingPotentialQuests.GetHasItems() )
            return null;

        // Picks one entry, weighted by SeedingWeight, using Configuration.PermanentRandom, and
        // passes only its type on; whatever Quest.TryToBlindlyCreate returns is returned
        // unchanged.
        Quest result = Quest.TryToBlindlyCreate( workingPotentialQuests.PickRandomItemAndReplace( Configuration.PermanentRandom ).Type );
        workingPotentialQuests.Clear();

        return result;
    }
}
