/*
 * Builds one descriptor per game mode, holding its localized name and description and the
 * expansion that unlocks it, and decides when a mode ends the game. Initialize fills the static
 * Lookup by the enum's integer value and collects the playable modes into ValidModeTypes; GetData
 * reads straight from Lookup, so it returns null for every mode until Initialize has run.
 * CheckForModeSpecificVictoryOrLossConditions acts only for Betrayal mode and returns false for
 * the rest. The enum-indexed array wraps a plain array so callers index it by GameModeType instead
 * of casting.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class GameModeTypeExtensionMethods
{
  public static GameModeTypeData GetData( this GameModeType Type )
  {
    // Casts to int and indexes directly, so a value at or past the array size throws
    // IndexOutOfRangeException.
    return GameModeTypeData.Lookup[(int)Type];
  }
}
public class ZenmevelEnumIndexedArray_GameModeType<T>
{
  private readonly T[] internalArray = null;
  /// <summary>
  /// The array gets (int)Length slots, so passing GameModeType.Length gives one slot per enum
  /// value, None included.
  /// </summary>
  public ZenmevelEnumIndexedArray_GameModeType( GameModeType Length )
  {
    internalArray = new T[(int)Length];
  }
  public T this[ GameModeType key ]
  {
    get { return internalArray[(int)key]; }
    set { internalArray[(int)key] = value; }
  }
}


public class GameModeTypeData
{
  /// <summary>
  /// Four slots, one for each value from None to Invasion_EXP1; Length itself is never stored.
  /// </summary>
  public static GameModeTypeData[] Lookup = new GameModeTypeData[4];
  /// <summary>
  /// Filled by Initialize with every mode except None whose related expansion is not reported
  /// Missing.
  /// </summary>
  public static List<GameModeTypeData> ValidModeTypes = new List<GameModeTypeData>(); 
  public readonly GameModeType Type;
  public readonly string Name = "";
  public readonly string Description = "";
  public Expansion RelatedExpansion = Expansion.None; //the expansion needed to unlock this mode

  public GameModeTypeData( GameModeType Type )
  {
    this.Type = Type;
    bool doRCIDefault = true;
    // None and Length keep empty strings; each real mode reads localized text keyed by its enum
    // name, e.g. GameModeType_Name_Standard. Any value not listed here throws.
    switch ( this.Type )
    {
      case GameModeType.None:
      case GameModeType.Length:
        doRCIDefault = false;
        break;
      case GameModeType.Standard: break;
      case GameModeType.Betrayal_EXP1:
        this.RelatedExpansion = Expansion.BetrayedHope;
        break;
      case GameModeType.Invasion_EXP1:
        this.RelatedExpansion = Expansion.BetrayedHope;
        break;
      default: throw new System.Exception( "GameModeTypeData.ctor: no switch case defined for '" + this.Type + "'!" );
    }
    if ( doRCIDefault )
    {
      this.Name = Language.Current.GetValue( "GameModeType_Name_" + this.Type );
      this.Description = Language.Current.GetValue( "GameModeType_Desc_" + this.Type );
    } 
  }

  private static bool HasInitialized = false;
  public static void Initialize()
  {
    if ( HasInitialized )
      return;
    // Set before the loop, so any later call returns at once.
    HasInitialized = true;
    for ( GameModeType type = GameModeType.None; type < GameModeType.Length; type++ )
    {
        GameModeTypeData data = new GameModeTypeData(type);
         Lookup[(int)type] = data;
        // None still gets a Lookup entry but is never offered in ValidModeTypes.
        if (type != GameModeType.None && Game.Instance.GetExpansionStatus(data.RelatedExpansion) != ExpansionsStatus.Missing)
          ValidModeTypes.Add(data); 
    }
  }

  public void PreloadAllImages()
  {
  }

  public bool CheckForModeSpecificVictoryOrLossConditions()
    //return true if the game is over
  {
    switch (this.Type)
    {
      case GameModeType.Betrayal_EXP1:
        bool foundAnyPlanets = false;
        bool foundAnyAllyPlanets = false;
        bool foundAnyEnemyPlanets = false;
        // Scans every planet; with no planets at all the ally flag stays false, which counts as a
        // loss below.
        World.Instance.DoForPlanets((planet) => { 
          foundAnyPlanets = true;
          if (planet.Owner.Type == World.Instance.PlayerRace)
            foundAnyAllyPlanets = true;
          else
            foundAnyEnemyPlanets = true;
        });
        if (!foundAnyAllyPlanets)
        { //they lost
          World.Instance.ConclusionType = CampaignConclusionType.Lost;
          // The identifier is recorded once per game, and the profile is written to disk only when
          // it is new.
          if (!Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Contains(World.Instance.UniqueGameIdentifier))
          {
            Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Add(World.Instance.UniqueGameIdentifier);
            Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
          }
          // Once the result is stored, the game is torn down and the run returns to GameStart.
          Game.Instance.ClearAllTraceOfExistingGame();
          Game.Instance.CancelAllQueuedAbilityUses();
          Game.Instance.SetRunStatus(RunStatus.GameStart);
          NotificationTypeData.Hook_GameLostViaChosenRaceDestroyed_BetrayalMode();
          return true;
        }
        else if (foundAnyPlanets && !foundAnyEnemyPlanets)
        { //you won
          World.Instance.ConclusionType = CampaignConclusionType.Won;
          List<NarrativePage> pages = null;
          if (!Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersWon.Contains(World.Instance.UniqueGameIdentifier))
          {
            Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersWon.Add(World.Instance.UniqueGameIdentifier);
            Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
          }
          // The win hook and achievement check run before the game is cleared; the pages the hook
          // returns are queued only after the reset.
          pages = NotificationTypeData.Hook_GameWon_BetrayalMode();
          Achievement.CheckUpon_GameWin();
          Game.Instance.ClearAllTraceOfExistingGame();
          Game.Instance.CancelAllQueuedAbilityUses();
          Game.Instance.SetRunStatus(RunStatus.GameStart);
          if (pages != null)
          {
            for (int i = 0; i < pages.Count; i++)
              World.Instance.QueueNarrativePage(pages[i], true);
          }
          return true;
        }
        // Planets remain on both sides, so play goes on.
        return false;
      default:
        //The mode doesn't care, so you have not lost/won
        return false;
    }
  }
}
