using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// Game-wide settings and helpers: where the data and the per-user files live, the shared random
/// generators, the log and error file writers, the text formatters for time, dates and numbers, the
/// version helpers, and the fixed tables and sound/particle lists the rest of the game reads.
/// </summary>
public class Configuration
{
    #region Directories
    /// <summary>
    /// The RuntimeData folder, always ending in "/". Worked out by Game.LoadFirstCriticalData.
    /// </summary>
    public static string CurrentDirectory = "";
    /// <summary>
    /// CurrentDirectory with "/RuntimeData" taken out, i.e. the install folder. Set by
    /// Game.LoadFirstCriticalData.
    /// </summary>
    public static string CurrentBaseDirectory = "";

    /// <summary>
    /// Name of the per-user folder; the same name the players' data folders carry (AVVW_Data,
    /// AVVW.app).
    /// </summary>
    private const string LOCAL_APPLICATION_DATA_FOLDER_NAME = "AVVW";
    private static string localApplicationDataFolder = null;

    /// <summary>
    /// The per-user folder for settings, profiles, logs and screenshots. Always ends in "/", since
    /// callers append file names straight onto it, and is created if missing.
    /// </summary>
    public static string GetLocalApplicationDataFolder()
    {
        if ( localApplicationDataFolder == null )
        {
            string root = Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify ).Replace( "\\", "/" );
            if ( !root.EndsWith( "/" ) )
                root += "/";
            localApplicationDataFolder = root + LOCAL_APPLICATION_DATA_FOLDER_NAME + "/";
        }
        if ( !Directory.Exists( localApplicationDataFolder ) )
            Directory.CreateDirectory( localApplicationDataFolder );
        return localApplicationDataFolder;
    }

    public static RuntimePlatform GetApplicationPlatform()
    {
        return Application.platform;
    }
    #endregion

    #region Instance settings
    /// <summary>
    /// The settings that are read through an instance rather than statically.
    /// </summary>
    public static Configuration CurrentConfiguration = new Configuration();

    /// <summary>
    /// Largest value of an armada's base power times 20 that still lets it pacify a pirate base.
    /// 800 is 20 times the power of 40 that every pirate base armada is given
    /// (World.CreateNewPirateBaseArmada).
    /// </summary>
    public int PirateBaseDestructionMax = 800;
    #endregion

    #region Random
    /// <summary>
    /// For everything that affects the simulation.
    /// </summary>
    public static MersenneTwister PermanentRandom = new MersenneTwister();
    /// <summary>
    /// For cosmetic choices only (which tip, which sound), so they never disturb PermanentRandom.
    /// </summary>
    public static MersenneTwister FrivolousRandom = new MersenneTwister();

    /// <summary>
    /// Shuffles the list in place (Fisher-Yates), drawing from the given generator.
    /// </summary>
    public static void Randomize<T>( IList<T> List, MersenneTwister Random )
    {
        for ( int i = List.Count - 1; i > 0; i-- )
        {
            int j = Random.Next( 0, i + 1 );
            T temp = List[i];
            List[i] = List[j];
            List[j] = temp;
        }
    }

    /// <summary>
    /// Returns 0 one time in X, and 1 to X-1 otherwise.
    /// </summary>
    public static int GetOneInXChance( int X )
    {
        return PermanentRandom.Next( 0, X );
    }
    #endregion

    #region Logging and file writing
    /// <summary>
    /// Shared buffer for building one log text at a time; cleared before and after each use.
    /// </summary>
    public static readonly ZenmevelCharacterBuffer loggingBuffer = new ZenmevelCharacterBuffer();

    /// <summary>
    /// The detailed computation logs that are switched on (none by default).
    /// </summary>
    private static LoggingType enabledLoggingTypes = LoggingType.None;

    public static bool GetShouldLog( LoggingType Type )
    {
        return ( enabledLoggingTypes & Type ) != LoggingType.None;
    }

    private static readonly object fileWritingLock = new object();

    /// <summary>
    /// A bare file name goes into the per-user folder; a full path is used as it is.
    /// </summary>
    private static string GetPathForLogFile( string Filename )
    {
        if ( Path.IsPathRooted( Filename ) )
            return Filename;
        return GetLocalApplicationDataFolder() + Filename;
    }

    /// <summary>
    /// Appends a dated entry (a separator line, the time and the header, then the body) to the
    /// given error file in the per-user folder. A failure to write is swallowed, because this is
    /// called from error handlers.
    /// </summary>
    public static void WriteToErrorFile( string Filename, string Header, string Body )
    {
        StringBuilder entry = new StringBuilder();
        entry.Append( "-----------" ).Append( Environment.NewLine );
        entry.Append( DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) );
        if ( !string.IsNullOrEmpty( Header ) )
            entry.Append( " " ).Append( Header );
        entry.Append( Environment.NewLine );
        entry.Append( Body ).Append( Environment.NewLine );
        WriteLogText( Filename, entry.ToString() );
    }

    /// <summary>
    /// Appends one line, "time header: body", to the given error file.
    /// </summary>
    public static void WriteToErrorFileSingleLine( string Filename, string Header, string Body )
    {
        WriteLogText( Filename, DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) + " " + Header + ": " + Body + Environment.NewLine );
    }

    /// <summary>
    /// Appends the text to the given file in the per-user folder, after a line with the time when
    /// IncludeTimestamp is set (left out for data exports such as csv files).
    /// </summary>
    public static void WriteToInfoFile( string Filename, string Text, bool IncludeTimestamp )
    {
        if ( IncludeTimestamp )
            Text = DateTime.Now.ToString( "yyyy-MM-dd HH:mm:ss" ) + Environment.NewLine + Text;
        WriteLogText( Filename, Text );
    }

    private static void WriteLogText( string Filename, string Text )
    {
        try
        {
            string path = GetPathForLogFile( Filename );
            lock ( fileWritingLock )
                File.AppendAllText( path, Text );
        }
        catch ( IOException ) { }
        catch ( UnauthorizedAccessException ) { }
    }

    /// <summary>
    /// Appends the text to the file at the full path given, creating the file if needed. A file
    /// that is briefly held by another writer is retried a few times, NumberOfPriorAttempts
    /// counting the tries made so far; after that the error goes to the caller.
    /// </summary>
    public static void AppendTextToFile( string FilePath, string Text, int NumberOfPriorAttempts )
    {
        try
        {
            lock ( fileWritingLock )
                File.AppendAllText( FilePath, Text );
        }
        catch ( IOException )
        {
            if ( NumberOfPriorAttempts >= 3 )
                throw;
            Thread.Sleep( 50 );
            AppendTextToFile( FilePath, Text, NumberOfPriorAttempts + 1 );
        }
    }

    /// <summary>
    /// Characters refused in save and profile names. The set is the one Windows refuses, so that a
    /// save made on any system can be copied to any other.
    /// </summary>
    private static readonly char[] InvalidFilenameCharacters = { '<', '>', ':', '"', '/', '\\', '|', '?', '*' };

    private static bool GetIsInvalidFilenameCharacter( char C )
    {
        return C < ' ' || Array.IndexOf( InvalidFilenameCharacters, C ) >= 0;
    }

    public static bool ValidateFilename( string Filename )
    {
        if ( string.IsNullOrEmpty( Filename ) )
            return false;
        for ( int i = 0; i < Filename.Length; i++ )
        {
            if ( GetIsInvalidFilenameCharacter( Filename[i] ) )
                return false;
        }
        return true;
    }

    /// <summary>
    /// Replaces every character refused by ValidateFilename with an underscore.
    /// </summary>
    public static string MakeValidFilename( string Filename )
    {
        StringBuilder result = new StringBuilder( Filename.Length );
        for ( int i = 0; i < Filename.Length; i++ )
            result.Append( GetIsInvalidFilenameCharacter( Filename[i] ) ? '_' : Filename[i] );
        return result.ToString();
    }

    /// <summary>
    /// File-name-safe stamp, e.g. 2014-03-09_17-05-42.
    /// </summary>
    public static string GetFormattedDateTimeStamp( DateTime Time )
    {
        return Time.ToString( "yyyy-MM-dd_HH-mm-ss" );
    }
    #endregion

    #region Reading and writing values
    /// <summary>
    /// The form WriteBool writes and ReadBool reads ("true"/"false"); "1" also reads as true.
    /// </summary>
    public static string WriteBool( bool Value )
    {
        return Value ? "true" : "false";
    }

    public static bool ReadBool( string Value )
    {
        if ( Value == null )
            return false;
        Value = Value.Trim();
        return Value == "1" || string.Equals( Value, "true", StringComparison.OrdinalIgnoreCase );
    }

    public static bool ArrayContains<T>( T[] Array, T Item )
    {
        EqualityComparer<T> comparer = EqualityComparer<T>.Default;
        for ( int i = 0; i < Array.Length; i++ )
        {
            if ( comparer.Equals( Array[i], Item ) )
                return true;
        }
        return false;
    }
    #endregion

    #region Time and dates
    /// <summary>
    /// Real seconds of solar-map time per solar month.
    /// </summary>
    public const float SECONDS_PER_SOLAR_MONTH = 20f;
    /// <summary>
    /// Solar months per year (MainMenu starts a game at StartingYears * 20).
    /// </summary>
    private const int SOLAR_MONTHS_PER_YEAR = 20;
    /// <summary>
    /// The year is split into these five named parts of four solar months each. The solar-map
    /// calendar bar picks its icon by finding one of these names in the date text.
    /// </summary>
    private static readonly string[] SolarMonthNames = { "Helia", "Proto", "Pyran", "Thermo", "Ultra" };

    public static float GetSecondsForSolarMonths( double SolarMonths )
    {
        return (float)( SolarMonths * SECONDS_PER_SOLAR_MONTH );
    }

    public static float GetYearsForSolarMonths( double SolarMonths )
    {
        return (float)( SolarMonths / SOLAR_MONTHS_PER_YEAR );
    }

    /// <summary>
    /// 0 at the start of a year, approaching 1 at its end.
    /// </summary>
    public static float GetPercentThroughTheYear( double SolarMonths )
    {
        return (float)( ( SolarMonths % SOLAR_MONTHS_PER_YEAR ) / SOLAR_MONTHS_PER_YEAR );
    }

    /// <summary>
    /// The calendar date for a count of solar months, e.g. 67.5 gives "Proto 4, Year 4" (the
    /// short form "Proto 4 Y4"). Years are counted from 1.
    /// </summary>
    public static string GetStringForSolarMonths( double SolarMonths, bool IsShortForm = false )
    {
        int wholeMonths = (int)Math.Floor( SolarMonths );
        if ( wholeMonths < 0 )
            wholeMonths = 0;
        int year = wholeMonths / SOLAR_MONTHS_PER_YEAR + 1;
        int monthInYear = wholeMonths % SOLAR_MONTHS_PER_YEAR;
        int monthsPerName = SOLAR_MONTHS_PER_YEAR / SolarMonthNames.Length;
        string name = SolarMonthNames[monthInYear / monthsPerName];
        int numberWithinName = monthInYear % monthsPerName + 1;
        if ( IsShortForm )
            return name + " " + numberWithinName + " Y" + year;
        return name + " " + numberWithinName + ", Year " + year;
    }

    /// <summary>
    /// e.g. 3725 gives "1h 2m" (with the language's abbreviations); under an hour only the
    /// minutes are given.
    /// </summary>
    public static string ToHoursAndMinutesString( int Seconds )
    {
        if ( Seconds < 0 )
            Seconds = 0;
        int hours = Seconds / 3600;
        int minutes = ( Seconds % 3600 ) / 60;
        if ( hours > 0 )
            return hours + Language.HoursAbbrev + " " + minutes + Language.MinutesAbbrev;
        return minutes + Language.MinutesAbbrev;
    }

    /// <summary>
    /// The two largest units down to seconds, e.g. 3725 gives "1h 2m", 125 gives "2m 5s" and 40
    /// gives "40s".
    /// </summary>
    public static string ToVerySmallTimespanString( int Seconds )
    {
        if ( Seconds < 0 )
            Seconds = 0;
        int hours = Seconds / 3600;
        int minutes = ( Seconds % 3600 ) / 60;
        int seconds = Seconds % 60;
        if ( hours > 0 )
            return hours + Language.HoursAbbrev + " " + minutes + Language.MinutesAbbrev;
        if ( minutes > 0 )
            return minutes + Language.MinutesAbbrev + " " + seconds + Language.SecondsAbbrev;
        return seconds + Language.SecondsAbbrev;
    }

    /// <summary>
    /// Clock time for message timestamps, e.g. 17:05:42.
    /// </summary>
    public static string ToTimeWithSecondsString( DateTime Time )
    {
        return Time.ToString( "HH:mm:ss" );
    }
    #endregion

    #region Number formatting
    /// <summary>
    /// Formats a count given in millions (population). With the unit: below 1000 as millions
    /// ("850m"), from 1000 as billions ("1.5b"); without it, the count of millions with thousands
    /// separators ("1,500"). AllowFractions keeps one decimal place.
    /// </summary>
    public static string GetNumberFormattedMillionsBillions( double ValueInMillions, bool IncludeUnit, bool AllowFractions = true )
    {
        return GetNumberFormattedWithThousandsUnit( ValueInMillions, "m", "b", IncludeUnit, AllowFractions );
    }

    /// <summary>
    /// As GetNumberFormattedMillionsBillions, for a value given in billions ("b", then "t").
    /// </summary>
    public static string GetNumberFormattedBillionsTrillions( double ValueInBillions, bool IncludeUnit, bool AllowFractions = true )
    {
        return GetNumberFormattedWithThousandsUnit( ValueInBillions, "b", "t", IncludeUnit, AllowFractions );
    }

    private static string GetNumberFormattedWithThousandsUnit( double Value, string Unit, string ThousandsUnit, bool IncludeUnit, bool AllowFractions )
    {
        string format = AllowFractions ? "#,##0.#" : "#,##0";
        if ( !IncludeUnit )
            return Value.ToString( format );
        if ( Math.Abs( Value ) >= 1000 )
            return ( Value / 1000 ).ToString( format ) + ThousandsUnit;
        return Value.ToString( format ) + Unit;
    }

    /// <summary>
    /// "st", "nd", "rd" or "th" for the number, e.g. 1st, 12th, 22nd, 113th.
    /// </summary>
    public static string GetOrdinalSuffixForNumber( int Number )
    {
        int lastTwo = Math.Abs( Number ) % 100;
        if ( lastTwo >= 11 && lastTwo <= 13 )
            return "th";
        switch ( lastTwo % 10 )
        {
            case 1: return "st";
            case 2: return "nd";
            case 3: return "rd";
            default: return "th";
        }
    }

    private static readonly int[] RomanNumeralValues = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
    private static readonly string[] RomanNumeralSymbols = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };

    /// <summary>
    /// e.g. 4 gives "IV" and 14 gives "XIV".
    /// </summary>
    public static string GetRomanNumeralStringForInteger( int Number )
    {
        StringBuilder result = new StringBuilder();
        for ( int i = 0; i < RomanNumeralValues.Length; i++ )
        {
            while ( Number >= RomanNumeralValues[i] )
            {
                result.Append( RomanNumeralSymbols[i] );
                Number -= RomanNumeralValues[i];
            }
        }
        return result.ToString();
    }
    #endregion

    #region Versions
    /// <summary>
    /// The newest real version: the one just above each enum's Next.
    /// </summary>
    public static GameVersion GetCurrentGameVersion()
    {
        return (GameVersion)( (int)GameVersion.Next - 1 );
    }

    public static WorldSerializationVersion GetCurrentWorldVersion()
    {
        return (WorldSerializationVersion)( (int)WorldSerializationVersion.Next - 1 );
    }

    public static PlayerProfileSerializationVersion GetCurrentProfileVersion()
    {
        return (PlayerProfileSerializationVersion)( (int)PlayerProfileSerializationVersion.Next - 1 );
    }

    /// <summary>
    /// The number a version's name carries, e.g. _1027 gives 1027 (the numbers in the update
    /// list). A version without a number gives 0.
    /// </summary>
    public static int GetIntForGameVersion( GameVersion Version )
    {
        int result;
        if ( int.TryParse( Version.ToString().TrimStart( '_' ), out result ) )
            return result;
        return 0;
    }

    /// <summary>
    /// The version as shown to players, e.g. _1027 gives "1.027" and _0850 gives "0.850".
    /// </summary>
    public static string GetStringForGameVersion( GameVersion Version )
    {
        int number = GetIntForGameVersion( Version );
        if ( number <= 0 )
            return Version.ToString();
        return ( number / 1000 ) + "." + ( number % 1000 ).ToString( "000" );
    }
    #endregion

    #region Fixed values
    /// <summary>
    /// Middle of the combat space; seeding, debris and the space partitions are placed around it.
    /// The partition grid (65536 units a side) then starts at 0, so every combat position is positive.
    /// </summary>
    public static readonly ZenmevelPoint CombatCenter = ZenmevelPoint.Create( 32768, 32768 );

    /// <summary>
    /// The combat speeds the player steps through (1 is normal speed).
    /// </summary>
    public static readonly float[] COMBAT_SPEED_INCREMENTS = { 0.5f, 1f, 1.5f, 2f, 3f, 4f };

    /// <summary>
    /// The volume levels the settings sliders offer, 0 to 100 in steps of 10 (the default levels
    /// 70, 20, 90 and 50 are among them).
    /// </summary>
    public static readonly int[] ValidVolumes = { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100 };

    /// <summary>
    /// Base hull strength by ShipScale (Small, Medium, Large, Giant, Unique), doubling at each
    /// step; Medium equals the flat shield base of ShipDesign.GetMaxShieldStrength.
    /// </summary>
    public static readonly float[] SpaceCombatBaseHullStrengths = { 4000f, 8000f, 16000f, 32000f, 64000f };

    /// <summary>
    /// The speed restored on unpausing, unless a fast-forward speed was chosen.
    /// </summary>
    public static float SimulationSpeedSavedFromBeforePause = 1f;
    #endregion

    #region Sounds and particles
    // Sound names are looked up by Game.InitializeSound under InstantSounds/ (and
    // InstantSounds/Weapons/); particles are ParticlePattern values. An empty name is a pick that
    // plays nothing.
    public static readonly string[] EventSounds_GeneralNewEvent = { "ComputerSound2" };
    public static readonly string[] EventSounds_ExplosiveEvent = { "Explosion", "Explosion2", "DistantExplosion" };

    public static readonly string[] ActionTypeSounds_AttackDeclared = { "ScaryEnemy" };
    public static readonly string[] ActionTypeSounds_ReallyBadThing = { "Ominous" };
    public static readonly string[] ActionTypeSounds_LostPlanet = { "DistantExplosion" };
    public static readonly string[] ActionTypeSounds_RaceLostLastPlanet = { "Ominous" };
    public static readonly string[] ActionTypeSounds_RaceBecomesSpacefaring = { "CivilizationLevelUp" };
    public static readonly string[] ActionTypeSounds_FederationHappiness = { "WinMission" };
    public static readonly string[] ActionTypeSounds_BadAlliance = { "ZapScary" };

    public static readonly string[] InterfaceSounds_ChatterOpen = { "ComputerSound2" };
    public static readonly string[] InterfaceSounds_Flyby = { "WarpOut1", "WarpOut2", "WarpOut3" };
    public static readonly string[] InterfaceSounds_ConfirmFlagshipCustomization = { "CivilizationLevelUp" };

    public static readonly string[] CombatSounds_OurFlagshipTakesAnyDamage = { "SparksHit" };
    public static readonly string[] CombatSounds_OurFlagshipTakesHullSpecificDamage = { "Sparks1", "Sparks2" };

    /// <summary>
    /// Played on each whole point of shield recharge of the player ship.
    /// </summary>
    public static readonly string[] PlayerBoostShieldsSounds = { "Electric1", "Electric2", "Electric3", "Electric4" };
    /// <summary>
    /// None: only the player ship recharges its shields (Ship.DoShieldChargeLogic), and a null
    /// list makes any other ship use the player's list.
    /// </summary>
    public static readonly string[] EnemyBoostShieldsSounds = null;

    public static readonly ParticlePattern[] MetaMapArmadaDeath_Particles = { ParticlePattern.ArmadaDeath1 };
    public static readonly string[] MetaMapArmadaDeath_Sounds = { "Explosion", "Explosion2" };
    public static readonly ParticlePattern[] MetaMapArmadaAttackArmada_Particles = { ParticlePattern.ArmadaAttackArmada1 };
    public static readonly string[] MetaMapArmadaAttackArmada_Sounds = { "LowShot1", "LowShot2", "TinySnapShot", "TinySnapShot2" };
    public static readonly ParticlePattern[] MetaMapPlanetBombed_Particles = { ParticlePattern.PlanetBombed1 };
    public static readonly string[] MetaMapPlanetBombed_Sounds = { "Artillery", "DistantExplosion" };
    public static readonly ParticlePattern[] MetaMapPlanetGroundAssault_Particles = { ParticlePattern.PlanetGroundAssault1 };
    public static readonly string[] MetaMapPlanetGroundAssault_Sounds = { "Gunshot", "Gunshot2" };
    public static readonly ParticlePattern[] MetaMapOutpostDestroyed_Particles = { ParticlePattern.OutpostDestroyed1 };
    public static readonly string[] MetaMapOutpostDestroyed_Sounds = { "Explosion", "Explosion2" };
    #endregion
}
