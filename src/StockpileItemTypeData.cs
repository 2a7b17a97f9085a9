using System;
using UnityEngine;

/// <summary>
/// Each of these instances represents a class of an item or resource type- most of the time it'll be a resource now, but who knows if that will always be true in the future.  Defines some attributes of the data type, and has the logic for displaying aspects of it in the empire summary area.
/// 
/// This will get initialized relatively early on, because I want to be able to look up basic info about a resource from in various nooks and crannies, and not get loaded down with having to track down dependencies.  A resource here should be mostly static and ephemeral data.
/// </summary>
public class StockpileItemTypeData
{
    /// <summary>
    /// Sized by the Length member so any item type cast to int is a valid index; slots stay null
    /// until Initialize runs.
    /// </summary>
    public static StockpileItemTypeData[] Lookup = new StockpileItemTypeData[(int)StockpileItemType.Length];
    private static bool HasInitialized = false;
    
    
    public readonly StockpileItemType Type;
    public readonly string Name = "";
    public bool OnlyShowIfHasAny = false;
    public bool OnlyShowIfFederationHasFormed = false;
	public bool RequiresRawResourcesUnlocked = false;
    
    public StockpileItemTypeData( StockpileItemType Type )
    {
        this.Type = Type;
        
        // Any new item type must get a case here, or construction throws through the default
        // branch.
        switch ( this.Type )
        {
            case StockpileItemType.None:
            case StockpileItemType.Length:
                break;
            case StockpileItemType.UncolonizedMoons:
                RequiresRawResourcesUnlocked = true;
                break;
            case StockpileItemType.Smugglers:
                break;
            case StockpileItemType.AntiFederationDemonstrators:
            case StockpileItemType.AntiFederationInsurgents:
                OnlyShowIfFederationHasFormed = true;
                break;
            case StockpileItemType.PersonnelTransports:
                break;
            case StockpileItemType.InfectedPopulation:
                OnlyShowIfHasAny = true;
                break;
            default:
                throw new Exception( "PlanetaryResourceTypeData.ctor: no switch case defined for '" + this.Type + "'!" );
        }
        // The display name comes from the language table, keyed by the enum member's name after a
        // fixed prefix.
        Name = Language.Current.GetValue( "PlanetaryResourceType_Name_" + this.Type );
    }
    
    /// <summary>
    /// All three flags must pass; a type with no flags set always shows.
    /// </summary>
    public bool CalculateShouldShowFor( MetaMapNode Node )
    {
        if ( this.OnlyShowIfFederationHasFormed && !World.Instance.HasFederationFormed )
            return false;
        // Zero or negative stock hides types flagged OnlyShowIfHasAny.
        if ( OnlyShowIfHasAny && Node.Stockpile[Type] <= 0 )
            return false;
        
        if ( RequiresRawResourcesUnlocked && !GameMechanicType.PlanetaryRawResources.GetData().GetIsEnabled() )
            return false;
        
        return true;
    }
    
    /// <summary>
    /// Call this once, during play initialization.
    /// </summary>
    public static void Initialize()
    {
        // Repeat calls are ignored, so the table is built once per process.
        if ( HasInitialized )
            return;
        HasInitialized = true;
        
        // Starts at UncolonizedMoons, so None and any member declared before it stay null in
        // Lookup; this loop assumes the item types follow it in declaration order up to Length.
        for ( StockpileItemType i = StockpileItemType.UncolonizedMoons; i < StockpileItemType.Length; i++ )
        {
            StockpileItemTypeData Data = new StockpileItemTypeData( i );
            Lookup[(int)i] = Data;
        }
    }
    
    /// <summary>
    /// Called from message handlers after artwork is changed in package load.
    /// </summary>
    public void PreloadAllImages()
    {
    }
    
}
