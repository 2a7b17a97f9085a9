/*
 * Keeps totals that last across playthroughs for one named profile and moves them to and from a
 * text file in the Save folder. SaveToDisk first moves any file under the old name into
 * Save/Backup, then serializes the fields in a fixed order and writes them under the current name.
 * LoadFromDisk reads that file and passes it to DeserializePlayerProfileMetadataFrom, which must
 * read the same fields in the same order. FactionStats holds kill and death counts for each
 * faction and is written inside the profile record. PopulateLabels and PopulateValues fill
 * parallel lists for a statistics display, so their entries must line up one to one.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// This class stores all the metadata stuff for a given player profile. The profile is the thing
/// that stores total for achievements and the like across multiple playthroughs.
/// </summary>
public class PlayerProfile
{
    /// <summary>
    /// Name the file on disk currently has. After a rename it differs from ProfileName until a save
    /// succeeds, and SaveToDisk uses it to find the old file to back up.
    /// </summary>
    private string OriginalProfileName = "";

    public string ProfileName = "";

    public long TotalGameSecondsPlayed = 0;
    public int TopScore = 0;
    /// <summary>
    /// The private constructor leaves these null. CreateBrandNew and
    /// DeserializePlayerProfileMetadataFrom are the paths here that fill them.
    /// </summary>
    public FactionStats RedStats = null, BlueStats = null, YellowStats = null;

    /// <summary>
    /// PopulateValues shows the counts of these lists, not their contents, as games played, won and
    /// lost.
    /// </summary>
    public List<string> UniqueFullGameIdentifiersPlayed = new List<string>();
    public List<string> UniqueFullGameIdentifiersWon = new List<string>();
    public List<string> UniqueFullGameIdentifiersLost = new List<string>();

    /// <summary>
    /// Private, so instances come only from CreateBrandNew or the deserializer, and both set both
    /// name fields.
    /// </summary>
    private PlayerProfile()
    {

    }
    public static PlayerProfile CreateBrandNew( string ProfileName )
    {
        PlayerProfile returnThis = new PlayerProfile();
        returnThis.OriginalProfileName = ProfileName;
        returnThis.ProfileName = ProfileName;
        returnThis.RedStats = new FactionStats();
        returnThis.BlueStats = new FactionStats();
        returnThis.YellowStats = new FactionStats();

        return returnThis;
    }

    public void SaveToDisk()
    {
        // An empty name would give a file named only ".profile", so a new GUID string is used
        // instead. MakeValidFilename then adjusts the name so it can be used as a file name.
        if ( this.ProfileName == "" ) this.ProfileName = Guid.NewGuid().ToString();
        this.ProfileName = Configuration.MakeValidFilename( this.ProfileName );

        string SavesFolder = Configuration.CurrentDirectory + "Save/";
        string BackupFolder = Configuration.CurrentDirectory + "Save/Backup/";
        if (!Directory.Exists(SavesFolder))
            Directory.CreateDirectory(SavesFolder);
        if (!Directory.Exists(BackupFolder))
            Directory.CreateDirectory(BackupFolder);

        string OriginalFN, NewFN, BackupFN;

        OriginalFN = SavesFolder + this.OriginalProfileName + ".profile";
        NewFN = SavesFolder + this.ProfileName + ".profile";
        // The backup name carries only year, month and day. Several saves on one day share one
        // backup slot, and the existing backup is deleted before each move, so the most recent
        // earlier copy is the one kept.
        BackupFN = BackupFolder + this.OriginalProfileName + "_" + DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + ".profile";

        try
        {
            // Moving rather than copying removes the file under the original name. After a rename,
            // this is why no file under the old name stays in the Save folder.
            if ( File.Exists( OriginalFN ) )
            {
                if ( File.Exists( BackupFN ) )
                    File.Delete( BackupFN );

                File.Move( OriginalFN, BackupFN );
            }
        }
        catch { } //no worries if we can't move the file, just write over it!

        // All fields are serialized into memory before anything is written to the new file name.
        ZenmevelSerializationBuffer profileMetadataBuffer = new ZenmevelSerializationBuffer();
        this.SerializePlayerProfileMetadataTo( profileMetadataBuffer );

        try
        {
            Configuration.AppendTextToFile( NewFN, profileMetadataBuffer.ToString(), 0 );
            // The on-disk name becomes the current name only after a successful write. If the
            // write fails, the next save still backs up from the old name.
            this.OriginalProfileName = this.ProfileName;
        }
        catch ( Exception e )
        {
            // Failures are logged and shown to the player as a local message rather than rethrown,
            // so the caller gets no return signal that the save failed.
            ZenmevelDebugging.ZenmevelDebugLog( e );
            ZenmevelGUIManager.Instance.AddLocalMessage( Language.Current.GetValue( "CouldNotSaveProfile" ), ColorMath.LightRed );
        }
    }

    public static PlayerProfile LoadFromDisk( string ProfileName )
    {
        PlayerProfile returnThis = null;

        // Built the same way as SaveToDisk's path, but ProfileName is used as given, without
        // MakeValidFilename.
        string Path = Configuration.CurrentDirectory + "Save/" + ProfileName + ".profile";

        // The result stays null in three cases: the file is missing, the version check rejects the
        // file, or deserialization throws, which is only logged.
        if ( File.Exists( Path ) )
        {
            ZenmevelDeserializationBuffer profileMetadataBuffer = ZenmevelDeserializationBuffer.Create( File.ReadAllText( Path ) );

            try
            {
                returnThis = DeserializePlayerProfileMetadataFrom( profileMetadataBuffer, ProfileName );
            }
            catch ( Exception e )
            {
                ZenmevelDebugging.ZenmevelDebugLog( e );
            }
        }
        else
            ZenmevelDebugging.ZenmevelDebugLogSingleLine( string.Format( Language.Current.GetValue( "MissingProfile" ), ProfileName ), Verbosity.Displayed );

        return returnThis;
    }


    /// <summary>
    /// The write order is the file format: game version name, profile layout version, seconds
    /// played, top score, the Red, Blue and Yellow stats, then three count-prefixed string lists
    /// for games played, won and lost. DeserializePlayerProfileMetadataFrom reads in exactly this
    /// order.
    /// </summary>
    public void SerializePlayerProfileMetadataTo( ZenmevelSerializationBuffer OutputBuffer )
    {
        OutputBuffer.AddItem( Game._GameVersion.ToString() );
        OutputBuffer.AddItem( (int)Configuration.GetCurrentProfileVersion() );
        OutputBuffer.AddItem( this.TotalGameSecondsPlayed );
        OutputBuffer.AddItem( this.TopScore );
        this.RedStats.SerializeMetadataTo( OutputBuffer );
        this.BlueStats.SerializeMetadataTo( OutputBuffer );
        this.YellowStats.SerializeMetadataTo( OutputBuffer );

        OutputBuffer.AddItem( this.UniqueFullGameIdentifiersPlayed.Count );
        for ( int i = 0; i < this.UniqueFullGameIdentifiersPlayed.Count; i++ )
        {
            OutputBuffer.AddItem( this.UniqueFullGameIdentifiersPlayed[i] );
        }
        OutputBuffer.AddItem( this.UniqueFullGameIdentifiersWon.Count );
        for ( int i = 0; i < this.UniqueFullGameIdentifiersWon.Count; i++ )
        {
            OutputBuffer.AddItem( this.UniqueFullGameIdentifiersWon[i] );
        }
        OutputBuffer.AddItem( this.UniqueFullGameIdentifiersLost.Count );
        for ( int i = 0; i < this.UniqueFullGameIdentifiersLost.Count; i++ )
        {
            OutputBuffer.AddItem( this.UniqueFullGameIdentifiersLost[i] );
        }
    }

    public static PlayerProfile DeserializePlayerProfileMetadataFrom( ZenmevelDeserializationBuffer InputBuffer, string OriginalProfileName )
    {
        PlayerProfile returnThis = new PlayerProfile();
        returnThis.OriginalProfileName = OriginalProfileName;
        returnThis.ProfileName = OriginalProfileName;

        // The first item is the GameVersion enum name as text, and Enum.Parse turns it back into
        // the enum.
        string profileVersionString = InputBuffer.ReadString();
        GameVersion curProfileVersion = GameVersion.None;
        bool isProfileGameVersionOlderOrEqualToThisGameVersion = false;
        // If parsing throws, the flag stays false, so an unreadable version is treated like a
        // newer one and the profile is rejected. profileVersionString then keeps the raw text for
        // the message.
        try
        {
            curProfileVersion = (GameVersion)Enum.Parse( typeof( GameVersion ), profileVersionString );
            isProfileGameVersionOlderOrEqualToThisGameVersion = curProfileVersion <= Game._GameVersion;
            // On success the raw enum name is replaced with its display string, so the popup shows
            // a readable version.
            profileVersionString = Configuration.GetStringForGameVersion( curProfileVersion );
        }
        catch
        {
        }

        if ( !isProfileGameVersionOlderOrEqualToThisGameVersion )
        {
            // Shows a popup naming both versions and returns null without reading the remaining
            // fields.
            Popup.Instance.Show( "", string.Format( Language.Current.GetValue( "CannotLoadLaterVersionProfile" ), profileVersionString, Game.GameVersionString ), false, OptOutType.None );
            return null;
        }
        else
        {
            // This second number describes the profile layout itself, separate from the game
            // version. It controls the skip below and is passed to each FactionStats read.
            PlayerProfileSerializationVersion profileVersion = (PlayerProfileSerializationVersion)InputBuffer.ReadInt32();
            returnThis.TotalGameSecondsPlayed = InputBuffer.ReadInt64();
            returnThis.TopScore = InputBuffer.ReadInt32();
            returnThis.RedStats = FactionStats.DeserializeMetadataFrom( InputBuffer, profileVersion );
            returnThis.BlueStats = FactionStats.DeserializeMetadataFrom( InputBuffer, profileVersion );
            returnThis.YellowStats = FactionStats.DeserializeMetadataFrom( InputBuffer, profileVersion );

            int tempCount;
            int i;

            // Profiles written before this layout version carry three extra count-prefixed string
            // lists. They are read and thrown away so that the buffer position lands on the
            // game-identifier lists.
            if ( profileVersion < PlayerProfileSerializationVersion._2_GoodbyCombatPractice )
            {
                tempCount = InputBuffer.ReadInt32();
                for ( i = 0; i < tempCount; i++ ) InputBuffer.ReadString();
                tempCount = InputBuffer.ReadInt32();
                for ( i = 0; i < tempCount; i++ ) InputBuffer.ReadString();
                tempCount = InputBuffer.ReadInt32();
                for ( i = 0; i < tempCount; i++ ) InputBuffer.ReadString();
            }
            // The identifier lists depend on the game version, not the layout version. Profiles
            // from game versions before Version_0_91_23 end here and keep empty lists.
            if ( curProfileVersion >= GameVersion.Version_0_91_23 )
            {
                tempCount = InputBuffer.ReadInt32();
                for ( i = 0; i < tempCount; i++ ) returnThis.UniqueFullGameIdentifiersPlayed.Add( InputBuffer.ReadString() );
                tempCount = InputBuffer.ReadInt32();
                for ( i = 0; i < tempCount; i++ ) returnThis.UniqueFullGameIdentifiersWon.Add( InputBuffer.ReadString() );
                tempCount = InputBuffer.ReadInt32();
                for ( i = 0; i < tempCount; i++ ) returnThis.UniqueFullGameIdentifiersLost.Add( InputBuffer.ReadString() );
            }
            return returnThis;
        }
    }

    /// <summary>
    /// Adds labels in the same order PopulateValues adds values: four general statistics, then
    /// deaths and kills. To keep the lists aligned, IncludeFactionStats should be true exactly when
    /// PopulateValues gets at least one faction flag.
    /// </summary>
    public void PopulateLabels( List<string> ListToPopulate, bool IncludeNonFactionStats, bool IncludeFactionStats )
    {
        if ( IncludeNonFactionStats )
        {
            ListToPopulate.Add( Language.Current.GetValue( "Statistic_TimePlayed" ) );
            ListToPopulate.Add( Language.Current.GetValue( "Statistic_FullGamesPlayed" ) );
            ListToPopulate.Add( Language.Current.GetValue( "Statistic_FullGamesWon" ) );
            ListToPopulate.Add( Language.Current.GetValue( "Statistic_FullGamesLost" ) );
        }
        if ( IncludeFactionStats )
        {
            ListToPopulate.Add( Language.Current.GetValue( "Statistic_TotalDeaths" ) );
            ListToPopulate.Add( Language.Current.GetValue( "Statistic_TotalKills" ) );
        }
    }
    public void PopulateValues( List<string> ListToPopulate, bool IncludeNonFactionStats, bool IncludeBlueStats, bool IncludeRedStats, bool IncludeYellowStats )
    {
        if ( IncludeNonFactionStats )
        {
            ListToPopulate.Add( Configuration.ToHoursAndMinutesString( (int)(this.TotalGameSecondsPlayed) ) );
            ListToPopulate.Add( this.UniqueFullGameIdentifiersPlayed.Count.ToString() );
            ListToPopulate.Add( this.UniqueFullGameIdentifiersWon.Count.ToString() );
            ListToPopulate.Add( this.UniqueFullGameIdentifiersLost.Count.ToString() );
        }
        FactionStats DisplayFaction = null;
        // Only one faction is shown. When several flags are set, Blue wins over Red and Red wins
        // over Yellow; with no faction flag set, nothing more is added.
        if ( IncludeBlueStats )
            DisplayFaction = this.BlueStats;
        else if ( IncludeRedStats )
            DisplayFaction = this.RedStats;
        else if ( IncludeYellowStats )
            DisplayFaction = this.YellowStats;

        if ( DisplayFaction != null )
        {
            ListToPopulate.Add( DisplayFaction.TotalDeaths.ToString() );
            ListToPopulate.Add( DisplayFaction.TotalKills.ToString() );
        }
    }

    /// <summary>
    /// Totals for one faction. Its serialized form is four ints, and only the first two carry data.
    /// </summary>
    public class FactionStats
    {
        public int TotalDeaths = 0, TotalKills = 0;

        public FactionStats()
        {
        }

        public void SerializeMetadataTo( ZenmevelSerializationBuffer OutputBuffer )
        {
            OutputBuffer.AddItem( this.TotalDeaths );
            OutputBuffer.AddItem( this.TotalKills );
            // Two zeros fill the record out to four ints. DeserializeMetadataFrom reads and drops
            // the matching pair, so both sides must change together.
            OutputBuffer.AddItem( 0 );
            OutputBuffer.AddItem( 0 );
        }
        public static FactionStats DeserializeMetadataFrom( ZenmevelDeserializationBuffer InputBuffer, PlayerProfileSerializationVersion DeserializingPlayerProfileVersion )
        {
            FactionStats returnThis = new FactionStats();

            returnThis.TotalDeaths = InputBuffer.ReadInt32();
            returnThis.TotalKills = InputBuffer.ReadInt32();
            // Reads and drops the two zero ints written by SerializeMetadataTo, which keeps the
            // buffer aligned for the next faction.
            InputBuffer.ReadInt32();
            InputBuffer.ReadInt32();

            return returnThis;
        }
    }
}
