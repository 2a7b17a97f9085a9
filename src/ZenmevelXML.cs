/*
 * Extension helpers for System.Xml. They load a file's root element, list direct child elements,
 * and read attributes as bool, string, int, float, float array or enum, returning the caller's
 * default when an attribute is absent or unparseable. While recording is switched on by
 * StartRememberingRequestedAttributeNames, each typed reader adds the name it was asked for to a
 * shared static list, which GetRememberedRequestedAttributeNames stops and returns. Both that list
 * and the one from ZenmevelGetAllAttributeNames are single static instances that are cleared and
 * reused on later calls, so callers must copy them before calling again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

public static class ZenmevelXML{
    public static XmlElement ZenmevelLoadRootElement( string Filepath ) {
        // A null or empty path returns null without logging anything.
        if( Filepath == null || Filepath == "" )
            return null;

        XmlDocument XML = null;
        XmlElement RootElement = null;
        
        //try to load this file, must be well formed xml, or it will fail entirely
        try {
            XML = new XmlDocument();
            // With no resolver, the document's external DTDs or entities are not fetched during
            // Load.
            XML.XmlResolver = null;
                        XML.Load( Filepath );
            RootElement = XML.DocumentElement;
                } catch ( System.Exception e ) {
            // Missing files and malformed XML both end here: the path and exception are logged and
            // null is returned.
            ZenmevelDebugging.ZenmevelDebugLog( "ZenmevelXML::ZenmevelLoadRootElement(), error opening file " + Filepath + ":" + e.ToString() , Verbosity.Displayed );
            return null;
                }

        if ( RootElement == null ) {
            ZenmevelDebugging.ZenmevelDebugLog( "ZenmevelXML::ZenmevelLoadRootElement(), Missing root xml element in file " + Filepath, Verbosity.Displayed );
            return null;
        }

        return RootElement;
    }

    public static List<XmlElement> ZenmevelGetChildrenOfType( this XmlElement Element, string Type ) {
        List<XmlElement> Result = new List<XmlElement>();
        if ( Element.ChildNodes == null )
            return Result;

        // Only direct children are checked, and the name match is exact and case-sensitive,
        // including any namespace prefix.
        foreach ( XmlNode Child in Element.ChildNodes ) {
            if ( Child is XmlElement && Child.Name == Type )
                Result.Add( (XmlElement)Child );
        }

        return Result;
    }

    public static List<XmlElement> ZenmevelGetChildren( this XmlElement Element ) {
        List<XmlElement> Result = new List<XmlElement>();

        // Text, comment and whitespace nodes are skipped, so only elements are returned.
        foreach ( XmlNode Child in Element.ChildNodes ) {
            if ( !( Child is XmlElement ) )
                continue;

            Result.Add( (XmlElement)Child );
        }

        return Result;
    }

    public static bool ZenmevelGetAttributeAsBool( this XmlElement Element, string AttributeName ) {
        return ZenmevelGetAttributeAsBool( Element, AttributeName, false );
    }

    public static bool ZenmevelGetAttributeAsBool( this XmlElement Element, string AttributeName, bool DefaultValue ) {
        // Each name is recorded once per session; Contains is a linear scan over the names seen so
        // far.
        if( rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains( AttributeName ) )
            tempList_StartRememberingRequestedAttributeNames.Add( AttributeName );

        if ( Element.HasAttribute( AttributeName ) ) {
            
            // Only the exact lowercase strings "false" and "true" are recognised; "True", "1" or
            // "yes" fall through to DefaultValue.
            if ( Element.GetAttribute( AttributeName ) == "false" )
                return false;

            if ( Element.GetAttribute( AttributeName ) == "true" )
                return true;
        }

        return DefaultValue;
    }

    public static string ZenmevelGetAttributeAsString( this XmlElement Element, string AttributeName ) {
        return ZenmevelGetAttributeAsString( Element, AttributeName, "" );
    }

    public static string ZenmevelGetAttributeAsString( this XmlElement Element, string AttributeName, string DefaultValue ) {
        if( rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains( AttributeName ) )
            tempList_StartRememberingRequestedAttributeNames.Add( AttributeName );

        // An attribute that is present but empty returns "" rather than DefaultValue.
        if ( Element.HasAttribute( AttributeName ) )
            return Element.GetAttribute( AttributeName );

        return DefaultValue;
    }

    public static int ZenmevelGetAttributeAsInt( this XmlElement Element, string AttributeName ) {
        return ZenmevelGetAttributeAsInt( Element, AttributeName, 0 );
    }

    public static int ZenmevelGetAttributeAsInt( this XmlElement Element, string AttributeName, int DefaultValue ) {
        if( rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains( AttributeName ) )
            tempList_StartRememberingRequestedAttributeNames.Add( AttributeName );

        if ( Element.HasAttribute( AttributeName ) ) {
            Int32 Result;
            // This uses the current culture with integer style, so "3.5" or "12x" fail to parse
            // and give DefaultValue.
            if ( Int32.TryParse( Element.GetAttribute( AttributeName ), out Result ) )
                return Result;
        }

        return DefaultValue;
    }

    public static float ZenmevelGetAttributeAsFloat( this XmlElement Element, string AttributeName, float DefaultValue ) {
        if( rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains( AttributeName ) )
            tempList_StartRememberingRequestedAttributeNames.Add( AttributeName );

        if ( Element.HasAttribute( AttributeName ) ) {
            // AllowThousands lets "1,000.5" read as 1000.5.
            float Result;
            // Parsing uses the invariant culture, so the decimal separator is always a dot
            // whatever the machine's locale.
            if ( float.TryParse( Element.GetAttribute( AttributeName ), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out Result ) )
                return Result;
        }

        return DefaultValue;
    }

    public static float[] ZenmevelGetAttributeAsFloatList( this XmlElement Element, string AttributeName ) {
        if( rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains( AttributeName ) )
            tempList_StartRememberingRequestedAttributeNames.Add( AttributeName );

        if ( Element.HasAttribute( AttributeName ) ) {
            // Splitting on commas means "1.5,2,3" gives [1.5, 2, 3]. A trailing comma, as in
            // "1,2,", leaves an empty piece that fails to parse and makes the whole result null,
            // as does a missing attribute.
            string[] strings = Element.GetAttribute( AttributeName ).Split( new[] { ',' } );
            float[] floats = new float[strings.Length];
            for ( int i = 0; i < strings.Length; i++ ) {
                float Result;
                if ( float.TryParse( strings[i], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out Result ) )
                    floats[i] = Result;
                else
                    //if one fails, they all fail 
                    return null;
            }
            return floats;
        }

        return null;
    }

    public static T ZenmevelGetAttributeAsEnum<T>( this XmlElement Element, string AttributeName ) {
        // default(T) for an enum is its zero value.
        return ZenmevelGetAttributeAsEnum<T>( Element, AttributeName, default(T) );
    }

    public static T ZenmevelGetAttributeAsEnum<T>( this XmlElement Element, string AttributeName, T DefaultValue ) {
        if( rememberingRequestedAttributeNames && !tempList_StartRememberingRequestedAttributeNames.Contains( AttributeName ) )
            tempList_StartRememberingRequestedAttributeNames.Add( AttributeName );

        if ( Element.HasAttribute( AttributeName ) ) {
            try {
                // Matching ignores case, and Enum.Parse also accepts numeric strings such as "3"
                // even when no member has that value.
                return (T)System.Enum.Parse( typeof( T ), Element.GetAttribute( AttributeName ), true );
            } catch {
                // The message names the enum type and the attribute name, not the rejected value;
                // execution then falls through to DefaultValue.
                ZenmevelGUIManager.Instance.AddLocalMessage( "Unknown " + typeof( T ) + " '" + AttributeName + "'", ColorMath.LightRed );
                ZenmevelDebugging.ZenmevelDebugLog( "Unknown " + typeof( T ) + " '" + AttributeName + "'", Verbosity.Displayed );
            }
        }

        return DefaultValue;
    }
    
    public static void StartRememberingRequestedAttributeNames()
    {
        // Clearing first means each recording session starts empty.
        tempList_StartRememberingRequestedAttributeNames.Clear();
        rememberingRequestedAttributeNames = true;
    }

    public static List<string> GetRememberedRequestedAttributeNames()
    {
        // Recording stops here, and the live shared list is returned, so the next Start call
        // empties it.
        rememberingRequestedAttributeNames = false;
        return tempList_StartRememberingRequestedAttributeNames;
    }
    
    private static readonly List<string> tempList_ZenmevelGetAllAttributeNames = new List<string>();
    private static readonly List<string> tempList_StartRememberingRequestedAttributeNames = new List<string>();
    private static bool rememberingRequestedAttributeNames = false;
    /// <summary>
    /// Reading names this way does not add them to the remembered list.
    /// </summary>
    public static List<string> ZenmevelGetAllAttributeNames( this XmlElement Element ) {
        tempList_ZenmevelGetAllAttributeNames.Clear();
        for( int index = 0; index < Element.Attributes.Count; index++ )
        {
            tempList_ZenmevelGetAllAttributeNames.Add( Element.Attributes[index].Name );
        }

        return tempList_ZenmevelGetAllAttributeNames;
    }
}
