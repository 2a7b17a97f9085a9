/*
 * Keeps, for each ParticlePattern, four lists of effect spawning profiles, grouped by when they
 * fire: on trigger, every frame, on death and always-on repeating. Initialize builds one instance
 * per pattern into the static Lookup, then loads Particles.xml from the Configuration folder and
 * after that from the current texture pack's Configuration folder. Each "g" element names a
 * pattern and clears that pattern's lists before its "p" children are parsed into profiles, so the
 * texture pack file replaces, rather than extends, the patterns it lists. Bad attribute values are
 * reported on screen and in the debug log, and defaults are used in their place.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Xml;
using System.Globalization;
using UnityEngine;

public class ParticlePatternData
{
    public ParticlePattern Pattern;
    /// <summary>
    /// A list may hold the same profile several times: a count of 3 in the XML adds it three times.
    /// </summary>
    public List<NonSimEffectSpawningProfile> OnTriggerNonSimEffectSpawningProfiles = new List<NonSimEffectSpawningProfile>();
    public List<NonSimEffectSpawningProfile> PerFrameNonSimEffectSpawningProfiles = new List<NonSimEffectSpawningProfile>();
    public List<NonSimEffectSpawningProfile> OnDeathNonSimEffectSpawningProfiles = new List<NonSimEffectSpawningProfile>();
    public List<NonSimEffectSpawningProfile> AlwaysOnRepeatingNonSimEffectSpawningProfiles = new List<NonSimEffectSpawningProfile>();

    public ParticlePatternData( ParticlePattern Pattern )
    {
        this.Pattern = Pattern;

    }

    /// <summary>
    /// Called by ProcessPattern before a pattern is reloaded, so entries from an earlier file do
    /// not stay.
    /// </summary>
    public void Clear()
    {
        OnTriggerNonSimEffectSpawningProfiles.Clear();
        PerFrameNonSimEffectSpawningProfiles.Clear();
        OnDeathNonSimEffectSpawningProfiles.Clear();
        AlwaysOnRepeatingNonSimEffectSpawningProfiles.Clear();
    }

    public void AddPerFrameNonSimEffectSpawningProfiles( NonSimEffectSpawningProfile Profile, int TimesToAdd )
    {
        // Zero or negative counts add nothing.
        if ( TimesToAdd <= 0 )
            return;

        for ( int i = 0; i < TimesToAdd; i++ )
            PerFrameNonSimEffectSpawningProfiles.Add( Profile );
    }

    public void AddOnDeathNonSimEffectSpawningProfiles( NonSimEffectSpawningProfile Profile, int TimesToAdd )
    {
        if ( TimesToAdd <= 0 )
            return;

        for ( int i = 0; i < TimesToAdd; i++ )
            OnDeathNonSimEffectSpawningProfiles.Add( Profile );
    }

    public void AddOnTriggerNonSimEffectSpawningProfiles( NonSimEffectSpawningProfile Profile, int TimesToAdd )
    {
        if ( TimesToAdd <= 0 )
            return;

        for ( int i = 0; i < TimesToAdd; i++ )
            OnTriggerNonSimEffectSpawningProfiles.Add( Profile );
    }

    public void AddAlwaysOnRepeatingNonSimEffectSpawningProfiles( NonSimEffectSpawningProfile Profile, int TimesToAdd )
    {
        if ( TimesToAdd <= 0 )
            return;

        for ( int i = 0; i < TimesToAdd; i++ )
            AlwaysOnRepeatingNonSimEffectSpawningProfiles.Add( Profile );
    }

    public static ParticlePattern ParseFromString( string Value )
    {
        try
        {
            // Letter case is ignored. Any failure, including null input, reports the value and
            // yields None, which ProcessPattern treats as a reason to skip the element.
            return (ParticlePattern)Enum.Parse( typeof( ParticlePattern ), Value, true );
        }
        catch
        {
            ZenmevelGUIManager.Instance.AddLocalMessage( "Unknown ParticlePattern '" + Value + "'", ColorMath.LightRed );
            ZenmevelDebugging.ZenmevelDebugLog( "Unknown ParticlePattern '" + Value + "'", Verbosity.Displayed );
            return ParticlePattern.None;
        }
    }

    /// <summary>
    /// Works like ParseFromString, with ShaderType.Normal as the fallback; the NonSimEffectLevel
    /// parser below falls back to PreCentral the same way.
    /// </summary>
    public static ShaderType ParseShaderTypeFromString( string Value )
    {
        try
        {
            return (ShaderType)Enum.Parse( typeof( ShaderType ), Value, true );
        }
        catch
        {
            ZenmevelGUIManager.Instance.AddLocalMessage( "Unknown ShaderType '" + Value + "'", ColorMath.LightRed );
            ZenmevelDebugging.ZenmevelDebugLog( "Unknown ShaderType '" + Value + "'", Verbosity.Displayed );
            return ShaderType.Normal;
        }
    }

    public static NonSimEffectLevel ParseNonSimEffectLevelFromString( string Value )
    {
        try
        {
            return (NonSimEffectLevel)Enum.Parse( typeof( NonSimEffectLevel ), Value, true );
        }
        catch
        {
            ZenmevelGUIManager.Instance.AddLocalMessage( "Unknown NonSimEffectLevel '" + Value + "'", ColorMath.LightRed );
            ZenmevelDebugging.ZenmevelDebugLog( "Unknown NonSimEffectLevel '" + Value + "'", Verbosity.Displayed );
            return NonSimEffectLevel.PreCentral;
        }
    }

    /// <summary>
    /// Indexed by (int)ParticlePattern. Initialize fills one slot for every value from None up to,
    /// but not including, Length, so the 16 slots have to cover that range.
    /// </summary>
    public static readonly ParticlePatternData[] Lookup = new ParticlePatternData[16];
    private static bool HasInitialized = false;

    public static void Initialize()
    {
        if ( HasInitialized )
            return;

        // Set before anything is built or read, so any later call returns at once, even if reading
        // the files threw partway.
        HasInitialized = true;

        ParticlePatternData data;
        // The loop increments the enum itself, so an entry is created for every integer from None
        // to Length - 1.
        for ( ParticlePattern Pattern = ParticlePattern.None; Pattern < ParticlePattern.Length; Pattern++ )
        {
            data = new ParticlePatternData(Pattern);
            Lookup[(int)Pattern] = data;
        }

        // Must come after the loop, because ProcessPattern looks up the existing entry and skips a
        // pattern whose slot is null.
        ReadAllExternalConfigurationDataFromDisk();
        
    }

    public static void ReadAllExternalConfigurationDataFromDisk()
    {
        // The base file loads first, so the texture pack's Particles.xml, read second, wins for
        // any pattern that both define.
        ReadAllExternalConfigurationDataFromDiskInner(Configuration.CurrentDirectory + "Configuration/");
        
        //now read any overrides from tex packs
        if (Game.Instance.GameSettings != null && Game.Instance.GameSettings.CurrentTexturePack != null && Game.Instance.GameSettings.CurrentTexturePack != "")
            ReadAllExternalConfigurationDataFromDiskInner(Configuration.CurrentDirectory + "TexturePacks/" + Game.Instance.GameSettings.CurrentTexturePack + "/Configuration/");
        
    }

    private static void ReadAllExternalConfigurationDataFromDiskInner( string DirectoryPath )
    {
        // A missing folder or a missing Particles.xml is not treated as an error; nothing is
        // loaded and the lists keep their current content.
        if (!Directory.Exists(DirectoryPath))
            return;
        
        string FilePath = DirectoryPath + "Particles.xml";
        if ( !File.Exists( FilePath ) )
            return;

        XmlDocument DataDocument = null;
        XmlElement Root = null;
        // Only opening and parsing the XML is guarded. Load errors go to ParticleScriptErrors.txt
        // and the file is skipped, while exceptions thrown by ProcessLoadedXml for unknown element
        // names pass out to the caller.
        try
        {
            DataDocument = new XmlDocument();
            DataDocument.Load( FilePath );
            Root = DataDocument.DocumentElement;
        }
        catch ( Exception e )
        {
            Configuration.WriteToErrorFile( "ParticleScriptErrors.txt", "Error Opening file: " + e, FilePath );
            return;
        }
        if ( Root == null )
        {
            Configuration.WriteToErrorFile( "ParticleScriptErrors.txt", "Missing root xml element in file", FilePath );
            return;
        }

        ProcessLoadedXml( Root );
    }

    protected static void ProcessLoadedXml( XmlElement Root )
    {
        // Only "g" elements and comments are allowed directly under the root. Any other name
        // throws and stops the rest of the file, after earlier patterns in it have already been
        // applied.
        foreach ( XmlNode node in Root.ChildNodes )
        {
            switch ( node.Name )
            {
                case "#comment":
                    break;
                case "g":
                    ProcessPattern( node );
                    break;
                default:
                    throw new Exception( "Unknown particle pattern node name '" + node.Name + "'" );
            }
        }
    }

    private static void ProcessPattern( XmlNode PatternNode )
    {
        ParticlePattern Pattern = ParticlePattern.None;
        // A missing or unknown pattern attribute leaves None, and the element is skipped together
        // with all its children.
        if ( PatternNode.Attributes[ "pattern" ] != null )
            Pattern = ParticlePatternData.ParseFromString( PatternNode.Attributes[ "pattern" ].Value );

        if ( Pattern == ParticlePattern.None )
            return;

        ParticlePatternData PatternData = Lookup[(int)Pattern];
        if ( PatternData == null )
            return;

        // Clearing here means that the last "g" element for a pattern, across both files, alone
        // decides its lists.
        PatternData.Clear();

        foreach ( XmlNode node in PatternNode.ChildNodes )
        {
            switch ( node.Name )
            {
                case "#comment":
                    break;
                case "p":
                    ProcessParticle( PatternData, node );
                    break;
                default:
                    throw new Exception( "Unknown particle node name '" + node.Name + "'" );
            }
        }
    }

    /// <summary>
    /// Hold the pattern and effect type currently being parsed, so ParseFloat and ParseInt can name
    /// them in their error messages.
    /// </summary>
    private static ParticlePattern lastParticlePattern = ParticlePattern.None;
    private static NonSimEffectType lastNonSimEffectType = NonSimEffectType.None;
    private static void ProcessParticle( ParticlePatternData PatternData, XmlNode Node )
    {
        lastParticlePattern = PatternData.Pattern;
        string[] KeyValues = null;
        XmlAttribute Attribute = null;
        NonSimEffectType EffectType = NonSimEffectType.None;
        int Y = 0, OnDeath = 0, PerFrame = 0, OnTrigger = 0, AlwaysOn = 0;

        #region required attributes

        Attribute = Node.Attributes[ "name" ];
        if ( Attribute != null )
            EffectType = NonSimEffectTypeData.ParseFromString( Attribute.Value );
        lastNonSimEffectType = EffectType;
        // An element whose name attribute is missing or parses to None is dropped.
        if ( EffectType == NonSimEffectType.None )
            return;

        Attribute = Node.Attributes[ "y" ];
        if ( Attribute != null )
            Y = ParseInt( Attribute.Value );

        Attribute = Node.Attributes[ "ondeath" ];
        if ( Attribute != null )
            OnDeath = ParseInt( Attribute.Value );

        Attribute = Node.Attributes[ "perframe" ];
        if ( Attribute != null )
            PerFrame = ParseInt( Attribute.Value );

        Attribute = Node.Attributes[ "ontrigger" ];
        if ( Attribute != null )
            OnTrigger = ParseInt( Attribute.Value );

        Attribute = Node.Attributes[ "alwayson" ];
        if ( Attribute != null )
            AlwaysOn = ParseInt( Attribute.Value );

        // With all four counts at zero the profile would sit in no list, so it is not created.
        // Example: ondeath="2" with the others absent puts the profile twice in the on-death list
        // only. Negative counts pass this test but add nothing.
        if ( OnDeath == 0 && PerFrame == 0 && OnTrigger == 0 && AlwaysOn == 0 )
            return;
        NonSimEffectSpawningProfile Profile = NonSimEffectSpawningProfile.Create( EffectType, Y );
        PatternData.AddOnDeathNonSimEffectSpawningProfiles( Profile, OnDeath );
        PatternData.AddPerFrameNonSimEffectSpawningProfiles( Profile, PerFrame );
        PatternData.AddOnTriggerNonSimEffectSpawningProfiles( Profile, OnTrigger );
        PatternData.AddAlwaysOnRepeatingNonSimEffectSpawningProfiles( Profile, AlwaysOn );

        // Looping is switched on exactly when the profile is in the always-on list.
        Profile.LoopAnimation = AlwaysOn > 0;

        #endregion

        #region optional attributes

        // Every comma list below first strips all whitespace, then needs an exact part count; a
        // wrong count is ignored with no message. Example: offs=" 1, 2,3 ,4" becomes "1,2,3,4",
        // four parts, so SetOffsets(1, 2, 3, 4) is called.
        Attribute = Node.Attributes[ "offs" ];
        if ( Attribute != null )
        {
            KeyValues = Regex.Replace( Attribute.Value, @"\s", "" ).Split( ',' );
            if ( KeyValues.Length == 4 )
                Profile.SetOffsets( ParseInt( KeyValues[ 0 ] ), ParseInt( KeyValues[ 1 ] ), ParseInt( KeyValues[ 2 ] ), ParseInt( KeyValues[ 3 ] ) );
        }

        Attribute = Node.Attributes[ "mov" ];
        if ( Attribute != null )
        {
            KeyValues = Regex.Replace( Attribute.Value, @"\s", "" ).Split( ',' );
            // Two parts are both read as floats. Four parts also pass two ints as the third and
            // fourth arguments of the other SetMovement overload, and any other count sets
            // nothing.
            if ( KeyValues.Length == 2 )
                Profile.SetMovement( ParseFloat( KeyValues[ 0 ] ), ParseFloat( KeyValues[ 1 ] ) );
            else if ( KeyValues.Length == 4 )
                Profile.SetMovement( ParseFloat( KeyValues[ 0 ] ), ParseFloat( KeyValues[ 1 ] ), ParseInt( KeyValues[ 2 ] ), ParseInt( KeyValues[ 3 ] ) );
        }

        Attribute = Node.Attributes[ "rot" ];
        if ( Attribute != null )
        {
            KeyValues = Regex.Replace( Attribute.Value, @"\s", "" ).Split( ',' );
            if ( KeyValues.Length == 4 )
                Profile.SetRotations( ParseFloat( KeyValues[ 0 ] ), ParseFloat( KeyValues[ 1 ] ), ParseFloat( KeyValues[ 2 ] ), ParseFloat( KeyValues[ 3 ] ) );
        }

        Attribute = Node.Attributes[ "sca" ];
        if ( Attribute != null )
        {
            KeyValues = Regex.Replace( Attribute.Value, @"\s", "" ).Split( ',' );
            // "sca" needs exactly five floats, "fade" six and "delay" two.
            if ( KeyValues.Length == 5 )
                Profile.SetScale( ParseFloat( KeyValues[ 0 ] ), ParseFloat( KeyValues[ 1 ] ), ParseFloat( KeyValues[ 2 ] ), ParseFloat( KeyValues[ 3 ] ), ParseFloat( KeyValues[ 4 ] ) );
        }

        Attribute = Node.Attributes[ "fade" ];
        if ( Attribute != null )
        {
            KeyValues = Regex.Replace( Attribute.Value, @"\s", "" ).Split( ',' );
            if ( KeyValues.Length == 6 )
                Profile.SetFades( ParseFloat( KeyValues[ 0 ] ), ParseFloat( KeyValues[ 1 ] ), ParseFloat( KeyValues[ 2 ] ), ParseFloat( KeyValues[ 3 ] ), ParseFloat( KeyValues[ 4 ] ), ParseFloat( KeyValues[ 5 ] ) );
        }

        Attribute = Node.Attributes[ "delay" ];
        if ( Attribute != null )
        {
            KeyValues = Regex.Replace( Attribute.Value, @"\s", "" ).Split( ',' );
            if ( KeyValues.Length == 2 )
                Profile.SetDelay( ParseFloat( KeyValues[ 0 ] ), ParseFloat( KeyValues[ 1 ] ) );
        }

        Attribute = Node.Attributes[ "anim" ];
        if ( Attribute != null )
            Profile.AnimatorSpeed = ParseFloat( Attribute.Value );

        Attribute = Node.Attributes[ "infront" ];
        if ( Attribute != null )
            Profile.OffsetInFrontOf = ParseInt( Attribute.Value );

        Attribute = Node.Attributes[ "infront_minspeed" ];
        if ( Attribute != null )
            Profile.OffsetInFrontOfMinSpeed = ParseInt( Attribute.Value );

        Attribute = Node.Attributes[ "first_frame" ];
        if ( Attribute != null )
            Profile.FirstFrameToUse = ParseInt( Attribute.Value );

        Attribute = Node.Attributes[ "emiss" ];
        if ( Attribute != null )
            Profile.SecondsBetweenEmissions = ParseFloat( Attribute.Value );

        Attribute = Node.Attributes[ "shad" ];
        if ( Attribute != null )
            Profile.Shader = ParseShaderTypeFromString( Attribute.Value );

        Attribute = Node.Attributes[ "level" ];
        if ( Attribute != null )
            Profile.NonSimEffectLevel = ParseNonSimEffectLevelFromString( Attribute.Value );

        Attribute = Node.Attributes[ "stayrelative" ];
        // These flags match the exact, case-sensitive string "true" only, so "True" or "1" gives
        // false.
        if ( Attribute != null )
            Profile.ShouldStayRelativeToEntity = Attribute.Value == "true";

        Attribute = Node.Attributes[ "allowmirrorx" ];
        if ( Attribute != null )
            Profile.AllowMirrorOnXAxis = Attribute.Value == "true";

        Attribute = Node.Attributes[ "allowmirrory" ];
        if ( Attribute != null )
            Profile.AllowMirrorOnYAxis = Attribute.Value == "true";

        Attribute = Node.Attributes[ "alwaysmirrorx" ];
        if ( Attribute != null )
            Profile.AlwaysMirrorOnXAxis = Attribute.Value == "true";

        Attribute = Node.Attributes[ "alwaysmirrory" ];
        if ( Attribute != null )
            Profile.AlwaysMirrorOnYAxis = Attribute.Value == "true";

        Attribute = Node.Attributes[ "hidewhenadditivedisabled" ];
        if ( Attribute != null )
            Profile.ShouldHideWhenAdditiveBlendingDisabled = Attribute.Value == "true";

        Attribute = Node.Attributes[ "diffuse" ];
        if ( Attribute != null )
        {
            KeyValues = Regex.Replace( Attribute.Value, @"\s", "" ).Split( ',' );
            // Three integer channels are handed to ColorMath.FromRGB.
            if ( KeyValues.Length == 3 )
                Profile.DiffuseColor = ColorMath.FromRGB( ParseInt( KeyValues[0] ), ParseInt( KeyValues[1] ), ParseInt( KeyValues[2] ) );
        }

        Attribute = Node.Attributes[ "spacing" ];
        if ( Attribute != null )
            Profile.Spacing = ParseInt( Attribute.Value );

        Attribute = Node.Attributes[ "gravity" ];
        if ( Attribute != null )
            Profile.GravityRate = ParseFloat( Attribute.Value );

        Attribute = Node.Attributes[ "hueshift" ];
        if ( Attribute != null )
            Profile.HueShift = ParseFloat( Attribute.Value );

        Attribute = Node.Attributes[ "fillentitybounds" ];
        if ( Attribute != null )
            Profile.FillBoundingBoxOfEntity = Attribute.Value == "true";

        Attribute = Node.Attributes[ "createextrasfromentitybounds" ];
        if ( Attribute != null )
            Profile.CreateExtrasFromBoundingBoxOfEntity = ParseInt( Attribute.Value );

        Attribute = Node.Attributes[ "skipwarningsfromcreateextrasfromentitybounds" ];
        if ( Attribute != null )
            Profile.SkipWarningsFromExtrasCreationOnBoundingBoxOfEntity = Attribute.Value == "true";

        #endregion
    }
 
    private static float ParseFloat( string Value )
    {
        try
        {
            // The invariant culture makes a '.' decimal separator parse the same on every system
            // locale. A failure reports the value with the current pattern and effect type, then
            // returns 0.
            return Convert.ToSingle( Value, CultureInfo.InvariantCulture );
        }
        catch
        {
            ZenmevelDebugging.ZenmevelDebugLog( "Could not parse value '" + Value + "' as float. lastParticlePattern=" + lastParticlePattern + ", lastNonSimEffectType=" + lastNonSimEffectType, Verbosity.Displayed );
            ZenmevelGUIManager.Instance.AddLocalMessage( "Could not parse value '" + Value + "' as float. lastParticlePattern=" + lastParticlePattern + ", lastNonSimEffectType=" + lastNonSimEffectType, ColorMath.LightRed );
            return 0.0f;
        }
    }

    private static int ParseInt( string Value )
    {
        try
        {
            // A failure reports the same context and returns 0, so a bad count acts like an absent
            // one.
            return Convert.ToInt32( Value );
        }
        catch
        {
            ZenmevelDebugging.ZenmevelDebugLog( "Could not parse value '" + Value + "' as int32. lastParticlePattern=" + lastParticlePattern + ", lastNonSimEffectType=" + lastNonSimEffectType, Verbosity.Displayed );
            ZenmevelGUIManager.Instance.AddLocalMessage( "Could not parse value '" + Value + "' as int32. lastParticlePattern=" + lastParticlePattern + ", lastNonSimEffectType=" + lastNonSimEffectType, ColorMath.LightRed );
            return 0;
        }
    }

}
