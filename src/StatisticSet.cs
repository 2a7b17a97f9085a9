/*
 * Keeps counters and flags about play, such as seconds played, diseases started, contract
 * outcomes, alliance memberships and achievements, in two sets: an all-time set on the game
 * settings and an in-game set on the world. The static Record methods update one or both sets and
 * then call a throttled check that saves the game settings to disk once at least 58 seconds have
 * passed since the last save. Each set writes itself as labelled text lines between a
 * BeginningOfStatisticSet line and an EndOfStatisticSet line, and ReadFromStringArray parses those
 * lines back while advancing a line index shared with its caller. Achievements exist only on
 * per-installation sets.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class StatisticSet {
    //these are not versions, it's a dev change marker, not a version
        //if you change anything, append a new value here
    //note that this does not necessarily update when you just change a file - just when you add to this list below
    private const int STATS_VERSION = 1;

    public StatisticsSetType Type = StatisticsSetType.PerInstallation;
    /// <summary>
    /// Null unless the set was built as PerInstallation; every method here that touches it checks
    /// Type or null first.
    /// </summary>
    public readonly Dictionary<AchievementType, DateTime> Achievements = null;
    public int YearCreated = 0;
    public int DayOfYearCreated = 0;
    public int SecondsPlayed = 0;
    public readonly List<DiseaseType> DiseasesStarted = new List<DiseaseType>();
    /// <summary>
    /// Counts every concluded contract, won or not, while ContractsWonByType counts only wins.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_ContractType<int> ContractsAttemptedByType = new ZenmevelEnumIndexedArray_ContractType<int>( ContractType.Length );
    public readonly ZenmevelEnumIndexedArray_ContractType<int> ContractsWonByType = new ZenmevelEnumIndexedArray_ContractType<int>( ContractType.Length );
    public bool LostAContract = false;
    public bool UnlockedHydralTechAfterGameStart = false;
    /// <summary>
    /// Holds one race list per alliance, each created in the constructor so callers can add without
    /// a null check; RecordRaceJoiningAlliance adds a given race only once per alliance.
    /// </summary>
    public readonly ZenmevelEnumIndexedArray_AllianceType<List<RaceType>> AllianceRacePairsThatEverOccurred = new ZenmevelEnumIndexedArray_AllianceType<List<RaceType>>( AllianceType.Length );
    public bool PirateBaseWasDestroyed = false;
    public bool PlanetEverChangedHands = false;
    public int CowardlyFlightTriggersFromPlayerAction = 0;
    /// <summary>
    /// Stamps the creation year and day from the local clock; a set read from text overwrites these
    /// whenever the stored lines are present.
    /// </summary>
    public StatisticSet( StatisticsSetType Type ) {
        this.YearCreated = DateTime.Now.Year;
        this.DayOfYearCreated = DateTime.Now.DayOfYear;

        this.Type = Type;
        if ( Type == StatisticsSetType.PerInstallation ) {
            Achievements = new Dictionary<AchievementType, DateTime>();
        }

        // Starts at None, so indexing with None never finds a null list, even though serialization
        // skips values before Federation.
        for ( AllianceType allianceType = AllianceType.None; allianceType < AllianceType.Length; allianceType++ ) //this just pre-initializes them
            this.AllianceRacePairsThatEverOccurred[allianceType] = new List<RaceType>();
    }//ctor

    /// <summary>
    /// Adds to both the all-time and the in-game set through DoForStatisticSets.
    /// </summary>
    public static void RecordSecondPlayed( int Seconds ) {
        DoForStatisticSets( ( Stats ) => {
            Stats.SecondsPlayed += Seconds;
        } );
        CheckForNeedingToSaveStatisticsToDisk();
    }//RecordSecondPlayed

    /// <summary>
    /// Only the in-game set tracks diseases, and a disease already listed is ignored, so the count
    /// is of distinct diseases; from the eighth one on, the achievement is marked.
    /// </summary>
    public static void RecordDiseaseStarted( DiseaseType Disease ) {
        if ( World.Instance.InGameStatistics.DiseasesStarted.Contains( Disease ) )
            return;

        World.Instance.InGameStatistics.DiseasesStarted.Add( Disease );
        if ( World.Instance.InGameStatistics.DiseasesStarted.Count >= 8 )
            Achievement.ImmediatelyMarkComplete( AchievementType.EightDiseasesIn1game );
        CheckForNeedingToSaveStatisticsToDisk();
    }//RecordDiseaseStarted

    /// <summary>
    /// Every conclusion, whatever its kind, bumps the attempted count. A Lost conclusion also sets
    /// LostAContract, and a Won one bumps the won count first, so the duel sum below already
    /// includes this win.
    /// </summary>
    public static void RecordContractConclusion( ContractType ContractType, ContractConclusionType ConclusionType ) {
        switch ( ConclusionType ) {
            case ContractConclusionType.Won:
                World.Instance.InGameStatistics.ContractsWonByType[ContractType]++;
                switch ( ContractType ) {
                    case ContractType.Burlust_ChallengePrimeWarlordToDuel:
                    case ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel:
                    case ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel:
                        // Sums wins across the three duel contract types; for example 2 prime
                        // duels, 1 first non-prime and 1 second non-prime give 4, which marks
                        // Defeat4Burlust.
                        int wonBurlust =
                            World.Instance.InGameStatistics.ContractsWonByType[ContractType.Burlust_ChallengePrimeWarlordToDuel] +
                            World.Instance.InGameStatistics.ContractsWonByType[ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel] +
                            World.Instance.InGameStatistics.ContractsWonByType[ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel];
                        if ( wonBurlust >= 4 )
                            Achievement.ImmediatelyMarkComplete( AchievementType.Defeat4Burlust );
                        break;
                }
                break;
            case ContractConclusionType.Lost:
                World.Instance.InGameStatistics.LostAContract = true;
                break;
        }
        World.Instance.InGameStatistics.ContractsAttemptedByType[ContractType]++;
        CheckForNeedingToSaveStatisticsToDisk();
    }//RecordContractConclusion

    /// <summary>
    /// Only a premature end of the gas giant ignition marks an achievement; every other action type
    /// returns before the save check.
    /// </summary>
    public static void RecordActionEndedPrematurely( RaceActionType ActionType ) {
        switch ( ActionType ) {
            case RaceActionType.EvuckGasGiantIgnition:
                Achievement.ImmediatelyMarkComplete( AchievementType.PreventGasPlanetIgnition );
                break;
            default:
                return;
        }
        CheckForNeedingToSaveStatisticsToDisk();
    }//RecordActionEndedPrematurely

    /// <summary>
    /// Sets the in-game flag once; later calls return early without touching the save timer.
    /// </summary>
    public static void RecordUnlockedHydralTech( ShipSystemType SystemType ) {
        if ( World.Instance.InGameStatistics.UnlockedHydralTechAfterGameStart == true )
        {
            return;
        }
        
        World.Instance.InGameStatistics.UnlockedHydralTechAfterGameStart = true;
        CheckForNeedingToSaveStatisticsToDisk();
    }//RecordUnlockedHydralTech

    /// <summary>
    /// Records each race once per alliance in the in-game set; a repeat returns before the save
    /// check.
    /// </summary>
    public static void RecordRaceJoiningAlliance( RaceType Race, AllianceType Alliance ) {
        if ( World.Instance.InGameStatistics.AllianceRacePairsThatEverOccurred[Alliance].Contains( Race ) )
            return;
        
        World.Instance.InGameStatistics.AllianceRacePairsThatEverOccurred[Alliance].Add( Race );
        CheckForNeedingToSaveStatisticsToDisk();
    }//RecordRaceJoiningAlliance

    public static void RecordPirateBaseDestroyed() {
        if ( World.Instance.InGameStatistics.PirateBaseWasDestroyed == true )
        {
            return;
        }
        
        World.Instance.InGameStatistics.PirateBaseWasDestroyed = true;
        CheckForNeedingToSaveStatisticsToDisk();
    }

    public static void RecordPlanetTakeover() {
        if ( World.Instance.InGameStatistics.PlanetEverChangedHands == true )
        {
            return;
        }
        
        World.Instance.InGameStatistics.PlanetEverChangedHands = true;
        CheckForNeedingToSaveStatisticsToDisk();
    }

    /// <summary>
    /// Counts on the all-time set only, so the 10000 threshold accumulates across games.
    /// </summary>
    public static void RecordCowardlyFlightTriggeredByPlayer() {
        Game.Instance.GameSettings.AllTimeStatistics.CowardlyFlightTriggersFromPlayerAction++;
        if ( Game.Instance.GameSettings.AllTimeStatistics.CowardlyFlightTriggersFromPlayerAction >= 10000 )
            Achievement.ImmediatelyMarkComplete( AchievementType.TenThousandCowards );
        CheckForNeedingToSaveStatisticsToDisk();
    }//RecordCowardlyFlightTriggeredByPlayer

    public static void RecordDiedInCombat() {
        Achievement.ImmediatelyMarkComplete( AchievementType.Die );
        CheckForNeedingToSaveStatisticsToDisk();
    }


    /// <summary>
    /// Set when the class is first initialized, so the first throttled save comes at least 58
    /// seconds after that; SaveAllSetsToDisk resets it.
    /// </summary>
    public static DateTime TimeOfLastSaveAllSetsToDisk = DateTime.Now;
    /// <summary>
    /// If the last save was 57 seconds ago nothing happens; at 58 seconds or more the settings are
    /// saved and the window restarts.
    /// </summary>
    private static void CheckForNeedingToSaveStatisticsToDisk() {
        TimeSpan span = DateTime.Now - TimeOfLastSaveAllSetsToDisk;
        if ( span.TotalSeconds >= 58.0 )
            SaveAllSetsToDisk();
    }//CheckForNeedingToSaveStatisticsToDisk
    public static void SaveAllSetsToDisk() {
        // The all-time set lives on the game settings, so it is written as part of this save.
        Game.Instance.GameSettings.SaveToDisk();
        TimeOfLastSaveAllSetsToDisk = DateTime.Now;
    }//SaveAllSetsToDisk


    /// <summary>
    /// Goes to the all-time set; the instance method stores nothing unless that set is
    /// PerInstallation, and its result is discarded here.
    /// </summary>
    public static void AddAchievement( AchievementType AchievementType ) {
        Game.Instance.GameSettings.AllTimeStatistics.AddAchievement_Instance( AchievementType );
    }//AddAchievement
    public static void ClearAllAchievements() {
        if ( Game.Instance.GameSettings.AllTimeStatistics != null &&
             Game.Instance.GameSettings.AllTimeStatistics.Achievements != null ) {
            Game.Instance.GameSettings.AllTimeStatistics.Achievements.Clear();
            ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "ClearedAllLocalAchievements" ), ColorMath.White );
        }
    }//ClearAllAchievements

    /// <summary>
    /// Returns true only when the achievement is newly stored with the current local time; a repeat
    /// keeps its first timestamp and returns false.
    /// </summary>
    private bool AddAchievement_Instance( AchievementType AchievementType ) {
        if ( this.Type == StatisticsSetType.PerInstallation ) //not implemented per mission now
        {
            if ( this.Achievements.ContainsKey( AchievementType ) )
                return false;
            else {
                this.Achievements[AchievementType] = DateTime.Now;
                return true;
            }
        }
        return false;
    }//AddAchievement_Instance

    /// <summary>
    /// Writes one line per field in the form Name:value, for example SecondsPlayed:3600. Empty
    /// lists and zero counts are left out, while the bool lines and the cowardly flight count are
    /// always written. Attempted contracts go out under the name ContractsStartedByType, which is
    /// the name ReadFromStringArray expects.
    /// </summary>
    public void SerializeToStringBuilder( StringBuilder Builder, string StatisticSetName ) {
        Builder.Append( "BeginningOfStatisticSet:" ).AppendLine( StatisticSetName );

        Builder.Append( "StatsVersion:" ).AppendLine( STATS_VERSION.ToString() );
        this.SerializeIntToStringBuilder( Builder, "YearCreated:", this.YearCreated );
        this.SerializeIntToStringBuilder( Builder, "DayOfYearCreated:", this.DayOfYearCreated );
        this.SerializeIntToStringBuilder( Builder, "SecondsPlayed:", this.SecondsPlayed );
        // Type is tested first, so a null dictionary on a non-per-installation set is never read;
        // an empty dictionary writes no line.
        if ( Type == StatisticsSetType.PerInstallation &&
             this.Achievements.Count > 0 ) //not serialized this way per mission currently
            this.SerializeIntToDateTimeDictionaryToStringBuilder( Builder, "Achievements", this.Achievements );
        // Writes the disease values as ints joined by commas, for example DiseasesStarted:2,5.
        if ( this.DiseasesStarted.Count > 0 ) {
            Builder.Append( "DiseasesStarted:" );
            for ( int i = 0; i < this.DiseasesStarted.Count; i++ ) {
                if ( i > 0 )
                    Builder.Append( "," );
                Builder.Append( (int)this.DiseasesStarted[i] );
            }
            Builder.AppendLine();
        }
        // Pairs are type,count joined by semicolons, for example ContractsStartedByType:3,2;7,1;
        // the label is written only before the first nonzero count, and the line end only if
        // something was written.
        bool havePrinted = false;
        // Contract values below SurpriseAttackFleet are never written.
        ContractType contractType = ContractType.SurpriseAttackFleet; //first real one
        for ( ; contractType < ContractType.Length; contractType++ ) {
            int value = this.ContractsAttemptedByType[contractType];
            if ( value <= 0 )
                continue;
            if ( !havePrinted ) {
                Builder.Append( "ContractsStartedByType:" );
                havePrinted = true;
            } else
                Builder.Append( ";" );
            Builder.Append( (int)contractType ).Append( "," ).Append( value );
        }
        if ( havePrinted )
            Builder.AppendLine();
        havePrinted = false;
        contractType = ContractType.SurpriseAttackFleet; //first real one
        for ( ; contractType < ContractType.Length; contractType++ ) {
            int value = this.ContractsWonByType[contractType];
            if ( value <= 0 )
                continue;
            if ( !havePrinted ) {
                Builder.Append( "ContractsWonByType:" );
                havePrinted = true;
            } else
                Builder.Append( ";" );
            Builder.Append( (int)contractType ).Append( "," ).Append( value );
        }
        if ( havePrinted )
            Builder.AppendLine();
        Builder.Append( "LostAContract:" ).Append( Configuration.WriteBool( this.LostAContract ) ).AppendLine();
        Builder.Append( "UnlockedHydralTechAfterGameStart:" ).Append( Configuration.WriteBool( this.UnlockedHydralTechAfterGameStart ) ).AppendLine();
        havePrinted = false;
        // Each group is the alliance value followed by its races, for example 1,4,7;2,3 for
        // alliance 1 with races 4 and 7 and alliance 2 with race 3.
        AllianceType allianceType = AllianceType.Federation; //first real one
        for ( ; allianceType < AllianceType.Length; allianceType++ ) {
            List<RaceType> list = this.AllianceRacePairsThatEverOccurred[allianceType];
            if ( list.Count <= 0 )
                continue;
            if ( !havePrinted ) {
                Builder.Append( "AllianceRacePairsThatEverOccurred:" );
                havePrinted = true;
            } else
                Builder.Append( ";" );
            Builder.Append( (int)allianceType );
            for ( int i = 0; i < list.Count; i++ )
                Builder.Append( "," ).Append( (int)list[i] );
        }
        if ( havePrinted )
            Builder.AppendLine();
        Builder.Append( "PirateBaseWasDestroyed:" ).Append( Configuration.WriteBool( this.PirateBaseWasDestroyed ) ).AppendLine();
        Builder.Append( "PlanetEverChangedHands:" ).Append( Configuration.WriteBool( this.PlanetEverChangedHands ) ).AppendLine();
        this.SerializeIntToStringBuilder( Builder, "CowardlyFlightTriggersFromPlayerAction:", CowardlyFlightTriggersFromPlayerAction );

        // The closing line carries the version after the colon; ReadFromStringArray stops on this
        // name.
        Builder.AppendLine( "EndOfStatisticSet:" + STATS_VERSION );

    }//SerializeToStringBuilder
    private void SerializeIntToStringBuilder( StringBuilder Builder, string IntName, int Int ) {
        Builder.Append( IntName ).Append( Int ).AppendLine();
    }//SerializeIntToStringBuilder
    /// <summary>
    /// Writes every index from zero up as index,value pairs joined by semicolons.
    /// </summary>
    private void SerializeIntArrayToStringBuilder( StringBuilder Builder, string ArrayName, int[] Array ) {
        Builder.Append( ArrayName ).Append( ":" );
        bool havePrinted = false;
        for ( int i = 0; i < Array.Length; i++ ) {
            if ( havePrinted )
                Builder.Append( ";" );
            else
                havePrinted = true;
            Builder.Append( i ).Append( "," ).Append( Array[i] );
        }
        Builder.AppendLine();
    }//SerializeIntArrayToStringBuilder

    private void SerializeLongToStringBuilder( StringBuilder Builder, string LongName, long Long ) {
        Builder.Append( LongName ).Append( Long ).AppendLine();
    }//SerializeLongToStringBuilder
    private void SerializeLongArrayToStringBuilder( StringBuilder Builder, string ArrayName, long[] Array ) {
        Builder.Append( ArrayName ).Append( ":" );
        bool havePrinted = false;
        for ( int i = 0; i < Array.Length; i++ ) {
            if ( havePrinted )
                Builder.Append( ";" );
            else
                havePrinted = true;
            Builder.Append( i ).Append( "," ).Append( Array[i] );
        }
        Builder.AppendLine();
    }//SerializeLongArrayToStringBuilder

    /// <summary>
    /// Each pair is the achievement value followed by DateTime.ToBinary, which keeps the DateTime
    /// kind so FromBinary restores it on reading.
    /// </summary>
    private void SerializeIntToDateTimeDictionaryToStringBuilder( StringBuilder Builder, string ArrayName, Dictionary<AchievementType,DateTime> Dictionary ) {
        Builder.Append( ArrayName ).Append( ":" );
        bool havePrinted = false;
        foreach ( KeyValuePair<AchievementType, DateTime> set in Dictionary ) {
            if ( havePrinted )
                Builder.Append( ";" );
            else
                havePrinted = true;
            Builder.Append( (int)set.Key ).Append( "," ).Append( set.Value.ToBinary().ToString() );
        }
        Builder.AppendLine();
    }//SerializeIntToDateTimeDictionaryToStringBuilder

    /// <summary>
    /// Reads from CurrentLineIndex until an EndOfStatisticSet line or the end of the array. On the
    /// end line it returns without advancing, so the index handed back still points at that line.
    /// Fields missing from the text keep the constructor's values, including the current date.
    /// </summary>
    public static StatisticSet ReadFromStringArray( string[] Lines, ref int CurrentLineIndex, StatisticsSetType Type ) {
        StatisticSet toReturn = new StatisticSet( Type );
        int statVersion = 1;
        while ( CurrentLineIndex >= 0 && CurrentLineIndex < Lines.Length ) {
            string line = Lines[CurrentLineIndex];
            {
                // Splits on every colon and uses only the first two parts, so Name:a:b yields the
                // value a; a line with no colon is skipped.
                string[] pairs = line.Split( ':' );
                if ( pairs.Length < 2 ) {
                    CurrentLineIndex++;
                    continue; //this is NOT possibly the end of the file, at least not while there is data saved!
                }
                string lineName = pairs[0];
                string lineValue = pairs[1];
                
                switch ( lineName ) {
                    case "EndOfStatisticSet":
                        return toReturn;
                    case "BeginningOfStatisticSet":
                        break; //discard
                    case "StatsVersion":
                        statVersion = Convert.ToInt32( lineValue );
                        break;
                    case "YearCreated":
                        toReturn.YearCreated = Convert.ToInt32( lineValue );
                        break;
                    case "DayOfYearCreated":
                        toReturn.DayOfYearCreated = Convert.ToInt32( lineValue );
                        break;
                    case "SecondsPlayed":
                        toReturn.SecondsPlayed = Convert.ToInt32( lineValue );
                        break;
                    case "Achievements":
                        // Other set types have no dictionary, so their Achievements line is
                        // ignored.
                        if ( toReturn.Type == StatisticsSetType.PerInstallation )
                            DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoIntToDateTimeDictionary( lineValue, toReturn.Achievements );
                        break;
                    case "DiseasesStarted":
                        if ( lineValue.Length <= 0 )
                            break;
                        // Entries are appended as read, with no duplicate check; a non-numeric
                        // entry makes Convert.ToInt32 throw FormatException out of this method.
                        string[] intSplit = lineValue.Split( ',' );
                        for ( int i = 0; i < intSplit.Length; i++ ) {
                            toReturn.DiseasesStarted.Add( (DiseaseType)Convert.ToInt32( intSplit[i] ) );
                        }
                        break;
                    case "ContractsStartedByType":
                        if ( lineValue.Length <= 0 )
                            break;
                        string[] firstPairSplit = lineValue.Split( ';' );
                        for ( int i = 0; i < firstPairSplit.Length; i++ ) {
                            string[] secondPairSplit = firstPairSplit[i].Split( ',' );
                            // A pair missing its count is skipped; a read count replaces the
                            // constructor's zero rather than adding to it.
                            if ( secondPairSplit.Length < 2 )
                                continue;
                            toReturn.ContractsAttemptedByType[(ContractType)Convert.ToInt32( secondPairSplit[0] )] = Convert.ToInt32( secondPairSplit[1] );
                        }
                        break;
                    case "ContractsWonByType":
                        if ( lineValue.Length <= 0 )
                            break;
                        string[] firstPairSplit2 = lineValue.Split( ';' );
                        for ( int i = 0; i < firstPairSplit2.Length; i++ ) {
                            string[] secondPairSplit = firstPairSplit2[i].Split( ',' );
                            if ( secondPairSplit.Length < 2 )
                                continue;
                            toReturn.ContractsWonByType[(ContractType)Convert.ToInt32( secondPairSplit[0] )] = Convert.ToInt32( secondPairSplit[1] );
                        }
                        break;
                    case "LostAContract":
                        toReturn.LostAContract = Configuration.ReadBool( lineValue );
                        break;
                    case "UnlockedHydralTechAfterGameStart":
                        toReturn.UnlockedHydralTechAfterGameStart = Configuration.ReadBool( lineValue );
                        break;
                    case "PirateBaseWasDestroyed":
                        toReturn.PirateBaseWasDestroyed = Configuration.ReadBool( lineValue );
                        break;
                    case "PlanetEverChangedHands":
                        toReturn.PlanetEverChangedHands = Configuration.ReadBool( lineValue );
                        break;
                    case "AllianceRacePairsThatEverOccurred":
                        if ( lineValue.Length <= 0 )
                            break;
                        string[] firstPairSplit3 = lineValue.Split( ';' );
                        for ( int i = 0; i < firstPairSplit3.Length; i++ ) {
                            string[] secondPairSplit = firstPairSplit3[i].Split( ',' );
                            // The first number is the alliance and the rest are its races; a group
                            // with only an alliance adds nothing.
                            AllianceType allianceType = (AllianceType)Convert.ToInt32( secondPairSplit[0] );
                            for ( int j = 1; j < secondPairSplit.Length; j++ )
                                toReturn.AllianceRacePairsThatEverOccurred[allianceType].Add( (RaceType)Convert.ToInt32( secondPairSplit[j] ) );
                        }
                        break;
                    case "CowardlyFlightTriggersFromPlayerAction":
                        toReturn.CowardlyFlightTriggersFromPlayerAction = Convert.ToInt32( lineValue );
                        break;
                    default:
                        // Unknown names are logged and skipped, so reading carries on with the
                        // next line.
                        ZenmevelDebugging.ZenmevelDebugLog( "Warning Only: Unrecognized lineName in reading statistics:" + Environment.NewLine +
                            lineName + Environment.NewLine + line, Verbosity.Silent );
                        break;
                }
            }
            CurrentLineIndex++;
        }//while
        return toReturn;
    }//ReadFromStringArray

    /// <summary>
    /// Pairs are index,value; index 0 and indexes at or past the array length are skipped.
    /// </summary>
    private static void DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoIntArray( string String, int[] Array ) {
        foreach ( string pair in String.Split( ';' ) ) {
            string[] intSplit = pair.Split( ',' );
            int whichIndex = Convert.ToInt32( intSplit[0] );
            if ( whichIndex > 0 && whichIndex < Array.Length )
                Array[whichIndex] = Convert.ToInt32( intSplit[1] );
        }
    }//DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoIntArray

    private static void DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoLongArray( string String, long[] Array ) {
        foreach ( string pair in String.Split( ';' ) ) {
            string[] stringSplit = pair.Split( ',' );
            int whichIndex = Convert.ToInt32( stringSplit[0] );
            if ( whichIndex > 0 && whichIndex < Array.Length )
                Array[whichIndex] = Convert.ToInt64( stringSplit[1] );
        }
    }//DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoLongArray

    /// <summary>
    /// A repeated achievement key keeps the date from the last pair; an empty string splits into
    /// one empty pair, and Convert.ToInt32 throws on it.
    /// </summary>
    private static void DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoIntToDateTimeDictionary( string String, Dictionary<AchievementType, DateTime> Dictionary ) {
        foreach ( string pair in String.Split( ';' ) ) {
            string[] stringSplit = pair.Split( ',' );
            int whichIndex = Convert.ToInt32( stringSplit[0] );
            long date = Convert.ToInt64( stringSplit[1] );
            Dictionary[(AchievementType)whichIndex] = DateTime.FromBinary( date );
        }
    }//DeserializeSemicolonDelimitedListOfCommaDelimitedPairsIntoIntToDateTimeDictionary
    #region DoForStatisticSets

    /// <summary>
    /// Runs the processor on the all-time set first, then on the in-game set.
    /// </summary>
    public static void DoForStatisticSets( ProcessStatisticSetDelegate Processor ) {
        Processor( Game.Instance.GameSettings.AllTimeStatistics );
        Processor( World.Instance.InGameStatistics );
    }//DoForStatisticSets
    #endregion
}
