/*
 * Loads localized strings from XML files into a per-instance dictionary keyed by the id attribute
 * of each "ln" element, and keeps two shared instances: one for the main text and one for
 * translated dynamic text. Initialize must run first: it sets the error log path, builds both
 * instances, then copies a fixed set of keys into static fields, removing them from Current. Each
 * load reads the file in the "trans" folder first, then the file in the language-named folder
 * unless transonly.txt exists. Lookups of absent ids are logged once per id per instance and
 * return a placeholder or an empty value.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

public class Language {
    // these CANNOT be readonly
    public static Language Current = null;
    public static Language TranslatedDynamicText = null;

    /// <summary>
    /// Initialize fills this only while it is still empty, so a path set beforehand is kept.
    /// </summary>
    public static string LanguageErrorsFile = "";
    /// <summary>
    /// Shared by every instance and only increased in test mode. It counts tokens split on space,
    /// period, comma and hyphen with empty pieces dropped, so "Hello, world." adds 2.
    /// </summary>
    public static int WordsLoaded = 0;
    /// <summary>
    /// Only read by GetTranslatedSceneTextIfAny, which logs absent scene keys only when this is
    /// true.
    /// </summary>
    public static bool LogMissingTranslations = false;

    /// <summary>
    /// These hold "" until InitializeFromCurrent fills them from Current.
    /// </summary>
    public static string NoneSelected = "";
    public static string LoadingImage = "";
    public static string Start_version = "";
    public static string Start_server = "";
    public static string Start_client = "";
    public static string Start_host = "";
    public static string Start_trial = "";
    public static string Start_trial_expansion = "";
    public static string Start_Steam = "";
    public static string ConnectionLost = "";
    public static string FPS = "";
    public static string MetersAbbrev = "";
    public static string HoursAbbrev = "";
    public static string MinutesAbbrev = "";
    public static string SecondsAbbrev = "";
    public static string MillisecondsAbbrev = "";
    public static string FoundUpdates = "";
    public static string Official = "";
    public static string Beta = "";


    public string LanguageName = "";
    public string LanguageFile = "";
    /// <summary>
    /// Set after any non-trans file parses, even if it has no root element or no "ln" nodes.
    /// </summary>
    public bool WasFileOpened = false;

    public Dictionary<string, string> Dictionary {
        get {
            return this.valuesDictionary;
        }
    }
    private Dictionary<string, string> valuesDictionary = new Dictionary<string, string>();
    /// <summary>
    /// Also used by LogUselessLocaKeyIfExists and GetTranslatedSceneTextIfAny, so an id logged by
    /// one of them is not logged again by the others.
    /// </summary>
    private Dictionary<string, bool> missingValues = new Dictionary<string, bool>(); //just used to make sure we only log missing values once
    /// <summary>
    /// Once true, later non-trans files only add ids that are not already present, so trans values
    /// take precedence.
    /// </summary>
    public bool HasLoadedTrans = false;

    /// <summary>
    /// Loads a single file pair with no expansion prefix, and loads it even in UI-less mode.
    /// </summary>
    public Language( string LanguageName, string LanguageFile ) {
        this.LanguageName = LanguageName;
        this.LanguageFile = LanguageFile;

        // If this marker file exists, only trans files are read and the language-folder file is
        // skipped.
        bool ts = File.Exists( Configuration.CurrentDirectory + "Language/trans/transonly.txt" );

        OpenLanguageFile( true );
        if ( !ts )
            OpenLanguageFile( false );
    }

    public Language( string LanguageName, string LanguageFile, bool IncludeInUILess ) {
        this.LanguageName = LanguageName;
        this.LanguageFile = LanguageFile;

        // In UI-less mode an excluded instance keeps an empty dictionary, so each GetValue returns
        // the placeholder.
        if ( Game.IsUILess && IncludeInUILess == false )
            return;

        bool ts = File.Exists(Configuration.CurrentDirectory + "Language/trans/transonly.txt");
        // Files are read in expansion order, trans then language folder for each one. A trans
        // entry whose id an earlier file already added makes Add throw, which is caught and logged
        // for that node.
        for ( Expansion exp = Expansion.None; exp < Expansion.Length; exp++ ) {
            OpenLanguageFile( (int)exp, true ); // trans
            if ( !ts )
                OpenLanguageFile( (int)exp, false );
        }
    }

    private void OpenLanguageFile( bool Trans ) {
        string path;

        if ( Trans )
            path = Configuration.CurrentDirectory + "Language/trans/" + this.LanguageFile + ".xml";
        else
            path = Configuration.CurrentDirectory + "Language/" + this.LanguageName + "/" + this.LanguageFile + ".xml";

        // A missing trans file is silent. Only a missing language-folder file is logged.
        if ( !File.Exists( path ) ) {
            if ( !Trans )
                Configuration.WriteToErrorFile( LanguageErrorsFile, "Missing file", path );
        } else {
            XmlDocument doc = null;
            XmlElement xmlRoot = null;

            try {
                doc = new XmlDocument();
                doc.Load( path );
                xmlRoot = doc.DocumentElement;
            }
            catch {
                if ( !Trans )
                    Configuration.WriteToErrorFile( LanguageErrorsFile, "Error Opening file", path );
                return;
            }
            // The flag is set as soon as the document loads, before any node is read.
            if ( Trans )
                HasLoadedTrans = true;
            else
                WasFileOpened = true;
            if ( xmlRoot == null ) {
                Configuration.WriteToErrorFile( LanguageErrorsFile, "Missing root xml element in file", path );
            } else {
                char[] split = new char[4] { ' ', '.', ',', '-' };
                string id = "";
                foreach ( XmlNode node in xmlRoot.GetElementsByTagName( "ln" ) ) {
                    try {
                        // A node without an id attribute throws here. The catch below logs it and
                        // moves on to the next node.
                        id = node.Attributes["id"].Value;
                        if ( Trans ) {
                            // A duplicate id makes Add throw an ArgumentException. That is caught
                            // and logged, and the first value is kept.
                            valuesDictionary.Add( id, FormatInnerText( node.InnerText ) );
                            if ( Game.Instance.TestMode )
                                WordsLoaded += node.InnerText.Split( split, StringSplitOptions.RemoveEmptyEntries ).Length;
                        } else if ( HasLoadedTrans == false ) {
                            valuesDictionary.Add( id, FormatInnerText( node.InnerText ) );
                            if ( Game.Instance.TestMode )
                                WordsLoaded += node.InnerText.Split( split, StringSplitOptions.RemoveEmptyEntries ).Length;
                        } else {
                            // Fills only the gaps left by trans files.
                            if ( !valuesDictionary.ContainsKey( id ) ) {
                                valuesDictionary.Add( id, FormatInnerText( node.InnerText ) );
                                if ( Game.Instance.TestMode )
                                    WordsLoaded += node.InnerText.Split( split, StringSplitOptions.RemoveEmptyEntries ).Length;
                            }
                        }
                    } catch ( Exception e ) {
                        Configuration.WriteToErrorFile( LanguageErrorsFile, "Node add error", "Error adding " + id + "(" + path + "): " + e );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Line endings are normalized to "\n" and tabs become five spaces, so "a\r\nb\tc" becomes
    /// "a\nb     c". Text without \r or \n is returned untouched, tabs included.
    /// </summary>
    public static string FormatInnerText(string InnerText) {
        if (InnerText.IndexOf('\r') < 0 && InnerText.IndexOf('\n') < 0)
            return InnerText;
        return InnerText.Replace("\r\n", "\n").Replace("\n\r", "\n").Replace("\r", "\n").Replace("\t", "     ");
    }

    public bool Contains( string ID ) {
        return valuesDictionary.ContainsKey(ID);
    }

    /// <summary>
    /// Logs when the key does exist, once per id.
    /// </summary>
    public void LogUselessLocaKeyIfExists( string ID ) {
        if ( valuesDictionary.ContainsKey( ID ) == false ) return;

        if ( !missingValues.ContainsKey( ID ) ) {
            missingValues[ID] = true;
            Configuration.WriteToErrorFileSingleLine( LanguageErrorsFile, "USELESS LOCALIZATION KEY", ID );
        }
    }

    /// <summary>
    /// An absent id is logged once and returns a placeholder, for example "MISSING
    /// LOCALIZATION:Foo".
    /// </summary>
    public string GetValue( string ID ) {
        if ( valuesDictionary.ContainsKey( ID ) ) {
            return valuesDictionary[ID];
        } else {
            if ( !missingValues.ContainsKey( ID ) ) {
                missingValues[ID] = true;
                Configuration.WriteToErrorFileSingleLine( LanguageErrorsFile, "MISSING LOCALIZATION", ID );
                ZenmevelDebugging.ZenmevelDebugLog( "MISSING LOCALIZATION: " + ID, Verbosity.Silent );
            }
            return "MISSING LOCALIZATION:" + ID;
        }
    }

    /// <summary>
    /// A fancy little trick.  Will erase the value from memory after you get the first call.  The idea is to use this for very large things that should only be loaded or needed once.
    /// </summary>
    public string GetValueOnce( string ID ) {
        // The entry is removed after reading. A second call for the same id falls into the missing
        // branch, gets logged as missing, and returns the placeholder.
        if ( valuesDictionary.ContainsKey( ID ) ) {
            string ToReturn = valuesDictionary[ID];
            valuesDictionary.Remove( ID );
            return ToReturn;
        } else {
            if ( !missingValues.ContainsKey( ID ) ) {
                missingValues[ID] = true;
                Configuration.WriteToErrorFileSingleLine( LanguageErrorsFile, "MISSING LOCALIZATION", ID );
                ZenmevelDebugging.ZenmevelDebugLog( "MISSING LOCALIZATION: " + ID );
            }
            return "MISSING LOCALIZATION:" + ID;
        }
    }

    /// <summary>
    /// An absent id returns "" without logging.
    /// </summary>
    public string GetValueIfExists( string ID ) {
        if ( valuesDictionary.ContainsKey( ID ) ) {
            return valuesDictionary[ID];
        } else {
            return "";
        }
    }

    public static void Initialize( string LanguageSet ) {
        if ( Language.LanguageErrorsFile == "" )
            Language.LanguageErrorsFile = Configuration.GetLocalApplicationDataFolder() + "LocalizationMissingErrors.txt";

        // Current is excluded from UI-less mode and the dynamic text instance is not, so only the
        // second one loads there.
        Current = new Language( LanguageSet, "a_bionic",false );
        TranslatedDynamicText = new Language( LanguageSet, "translateddynamictext", true );
        if(TranslatedDynamicText.valuesDictionary.Count>0) {
            ZenmevelDebugging.ZenmevelDebugLog("TranslatedDynamicText Count: "+TranslatedDynamicText.valuesDictionary.Count);
        }
        // This must follow the assignment of Current, because InitializeFromCurrent reads from it.
        InitializeFromCurrent();
    }

    /// <summary>
    /// Each key is removed from Current as it is read. Calling this a second time sets every field
    /// to its placeholder and logs each key as missing.
    /// </summary>
    public static void InitializeFromCurrent() {
        NoneSelected = Current.GetValueOnce( "NoneSelected" );
        LoadingImage = Current.GetValueOnce( "LoadingImage" );
        Start_version = Current.GetValueOnce( "Start_version" );
        Start_server = Current.GetValueOnce( "Start_server" );
        Start_client = Current.GetValueOnce( "Start_client" );
        Start_host = Current.GetValueOnce( "Start_host" );
        Start_trial = Current.GetValueOnce( "Start_trial" );
        Start_trial_expansion = Current.GetValueOnce( "Start_trial_expansion" );
        Start_Steam = Current.GetValueOnce( "Start_Steam" );
        ConnectionLost = Current.GetValueOnce( "ConnectionLost" );
        FPS = Current.GetValueOnce( "FPS" );
        MetersAbbrev = Current.GetValueOnce( "MetersAbbrev" );
        HoursAbbrev = Current.GetValueOnce( "HoursAbbrev" );
        MinutesAbbrev = Current.GetValueOnce( "MinutesAbbrev" );
        SecondsAbbrev = Current.GetValueOnce( "SecondsAbbrev" );
        MillisecondsAbbrev = Current.GetValueOnce( "MillisecondsAbbrev" );
        FoundUpdates = Current.GetValueOnce( "FoundUpdates" );
        Official = Current.GetValueOnce( "Official" );
        Beta = Current.GetValueOnce( "Beta" );
    }

    /// <summary>
    /// Non-positive expansion numbers use the bare file name, and others are prefixed by the
    /// number. With number 2, name "Lang" and file "a_bionic", the language-folder path is
    /// "Language/Lang/2a_bionic.xml".
    /// </summary>
    private void OpenLanguageFile( int ExpansionNumber, bool Trans ) {
        string path;

        if ( Trans ) {
            if ( ExpansionNumber <= 0 )
                path = Configuration.CurrentDirectory + "Language/trans/" + this.LanguageFile + ".xml";
            else
                path = Configuration.CurrentDirectory + "Language/trans/" + ExpansionNumber + this.LanguageFile + ".xml";
        } else {
            if ( ExpansionNumber <= 0 )
                path = Configuration.CurrentDirectory + "Language/" + this.LanguageName + "/" + this.LanguageFile + ".xml";
            else
                path = Configuration.CurrentDirectory + "Language/" + this.LanguageName + "/" + ExpansionNumber + this.LanguageFile + ".xml";
        }



        if ( !File.Exists( path ) ) {
            // Only the base language-folder file is reported as missing, and the
            // translateddynamictext file is exempt. Absent expansion files and trans files are
            // silent.
            if ( ExpansionNumber <= 0 && !Trans && this.LanguageFile != "translateddynamictext" ) {

                ZenmevelDebugging.ZenmevelDebugLog( "Missing LF: " + this.LanguageFile + " : " + ExpansionNumber, Verbosity.Displayed );
                Configuration.WriteToErrorFile( LanguageErrorsFile, "MISSING FILE", path );
            }
        } else {
            XmlDocument doc = null;
            XmlElement xmlRoot = null;

            try {
                doc = new XmlDocument();
                doc.Load( path );
                xmlRoot = doc.DocumentElement;
            }
            catch {
                // A parse failure in a trans file returns silently, and the non-trans file for
                // this expansion is still attempted by the caller.
                if ( !Trans )
                    Configuration.WriteToErrorFile( LanguageErrorsFile, "Error Opening file", path );
                return;
            }
            if ( Trans )
                HasLoadedTrans = true;
            else
                WasFileOpened = true;
            if ( xmlRoot == null ) {
                Configuration.WriteToErrorFile( LanguageErrorsFile, "Missing root xml element in file", path );
            } else {
                // This word-count split matches the single-file loader above.
                char[] split = new char[4] { ' ', '.', ',', '-' };
                string id = "";
                foreach ( XmlNode node in xmlRoot.GetElementsByTagName( "ln" ) ) {
                    try {
                        id = node.Attributes["id"].Value;
                        if ( Trans ) {
                            valuesDictionary.Add( id, FormatInnerText( node.InnerText ) );
                            if ( Game.Instance.TestMode )
                                WordsLoaded += node.InnerText.Split( split, StringSplitOptions.RemoveEmptyEntries ).Length;
                        } else if ( HasLoadedTrans == false ) {
                            valuesDictionary.Add( id, FormatInnerText( node.InnerText ) );
                            if ( Game.Instance.TestMode )
                                WordsLoaded += node.InnerText.Split( split, StringSplitOptions.RemoveEmptyEntries ).Length;
                        } else {
                            if ( !valuesDictionary.ContainsKey( id ) ) {
                                valuesDictionary.Add( id, FormatInnerText( node.InnerText ) );
                                if ( Game.Instance.TestMode )
                                    WordsLoaded += node.InnerText.Split( split, StringSplitOptions.RemoveEmptyEntries ).Length;
                            }
                        }
                    } catch ( Exception e ) {
                        Configuration.WriteToErrorFile( LanguageErrorsFile, "Error adding node " + id, "Error adding " + id + "(" + path + "): " + e );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Builds a key such as "SceneLoca_intro_1_0_2" from the four arguments. It returns the
    /// translation or null, unlike GetValue, which returns a placeholder. Because Contains is
    /// checked first, GetValue never logs from here.
    /// </summary>
    public static string GetTranslatedSceneTextIfAny( string SceneFileName, int SceneSegmentIndex, int SegmentTextDisplayIndex, int TextDisplaySegmentIndex ) {
        string Locakey = "SceneLoca_" + SceneFileName + "_"
            + SceneSegmentIndex + "_"
            + SegmentTextDisplayIndex + "_"
            + TextDisplaySegmentIndex;
        if ( TranslatedDynamicText.Contains( Locakey ) )
            return TranslatedDynamicText.GetValue( Locakey );
        else {
            if ( LogMissingTranslations ) {
                // This uses the dynamic text instance's missingValues, so each absent scene key is
                // logged at most once.
                if ( !TranslatedDynamicText.missingValues.ContainsKey( Locakey ) ) {
                    TranslatedDynamicText.missingValues[Locakey] = true;
                    Configuration.WriteToErrorFile( LanguageErrorsFile, "MISSING TRANSLATION", Locakey );
                }
            }
            return null;
        }
    }
}
