/*
 * Builds one metadata record per conduct option, with a sort index and a localized name and
 * description, and stores it in an array indexed by the enum value. Initialize runs only once. It
 * then sorts the records whose required expansion is installed by sort index, then by name.
 */
using System;
using System.Collections.Generic;


public class ConductTypeData
{
    public ConductType Type;

    public string Name;
    public string Description;

    public Expansion RequiredExpansion = Expansion.None;

    /// <summary>
    /// Lower values sort first. The default is 100 unless a constructor case lowers it.
    /// </summary>
    public int SortIndex = 100;

    /// <summary>
    /// Indexed by (int)ConductType. Slots that the Initialize loop does not reach stay null.
    /// </summary>
    public static ConductTypeData[] Lookup = new ConductTypeData[(int)ConductType.Length];

    public static readonly List<ConductTypeData> SortedListFromInstalledExpansions = new List<ConductTypeData>();

    private static bool HasInitialized = false;

    /// <summary>
    /// Any type without a case throws, so each new ConductType needs a case here. None and Length
    /// return early and leave Name and Description null.
    /// </summary>
    public ConductTypeData( ConductType Type )
    {
        this.Type = Type;
        
        switch ( this.Type )
        {
            //these are special cases, and maybe defined elsewhere, so just bail now
            case ConductType.None:
            case ConductType.Length:
                return;

            case ConductType.ObserverMode:
                this.SortIndex = 1;
                break;

            case ConductType.AllGameMechanicsOnFromStart:
            case ConductType.SkipIntroStory:
                this.SortIndex = 10;
                break;

            case ConductType.Permadeath:
                break;

            case ConductType.ExtraDangerousAlliances:
                break;

            case ConductType.DisableRCITrends:
                break;

            case ConductType.DisableRCICompletely:
                break;

            default:
                throw new Exception("ConductTypeData.ctor: no switch case defined for ConductType '" + this.Type + "'!" );
        }

        this.Name = Language.Current.GetValue( "Conduct_Name_" + this.Type );
        this.Description = Language.Current.GetValue( "Conduct_Desc_" + this.Type );
    }

    public static void Initialize()
    {
        // The guard makes repeat calls do nothing, so the sorted list is never filled twice.
        if ( HasInitialized )
            return;
        HasInitialized = true;

        for ( ConductType type = ConductType.ObserverMode; type < ConductType.Length; type++ )
        {
            ConductTypeData data = new ConductTypeData( type );
            Lookup[ (int)type ] = data;

            //only put it in the sorted list if we have the appropriate expansion
            if ( Game.Instance.GetExpansionStatus( data.RequiredExpansion ) == ExpansionsStatus.Installed )
                SortedListFromInstalledExpansions.Add( data );
        }

        //now sort the sorted list
        SortedListFromInstalledExpansions.Sort( delegate ( ConductTypeData Left, ConductTypeData Right )
        {
            // Ties break on Name. For example, AllGameMechanicsOnFromStart and SkipIntroStory,
            // both at 10, are ordered by their localized names and come after ObserverMode at 1.
            int sortIndexComparison = Left.SortIndex.CompareTo( Right.SortIndex );
            if ( sortIndexComparison == 0 )
                return Left.Name.CompareTo( Right.Name );
            else
                return sortIndexComparison;
        } );
    }

    public void PreloadAllImages()
    {
    }
}
