/*
 * Builds one Achievement per AchievementType, checks them against the state of a won game, and
 * records unlocks locally and on Steam. Initialize must run before any marking call, because
 * ImmediatelyMarkComplete reads the static Achievements dictionary that Initialize fills.
 * CheckUpon_GameWin reads World.Instance and its in-game statistics, decides each condition, and
 * sends every unlock through ImmediatelyMarkComplete. ImmediatelyMarkComplete skips types already
 * in the all-time statistics and otherwise calls MarkComplete. MarkComplete adds the type to the
 * statistics, sends it to Steam once per saved settings, and queues an on-screen notice.
 * CheckUpon_GameWin ends by saving the game settings to disk.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// If you're going to make a new achievement label in this list,
/// make sure to take an extra step to add an entry in Initialize,
/// and associate it with an expansion in the constructor if applicable
/// </summary>
public class Achievement
{
    /// <summary>
    /// Keyed by every type the constructor loop reaches, including invalid ones, so a lookup by any
    /// such type finds an entry.
    /// </summary>
    public static Dictionary<AchievementType, Achievement> Achievements = new Dictionary<AchievementType, Achievement>();

    /// <summary>
    /// Holds only the valid achievements, in enum order. This is the list that the display-order
    /// assertion at the end of Initialize checks.
    /// </summary>
    public static List<Achievement> AllAchievements = new List<Achievement>();

    /// <summary>
    /// Filled by hand in Initialize. Every valid type must appear here, or Initialize reports an
    /// assertion failure for it.
    /// </summary>
    public static List<AchievementType> AchievementTypesInDisplayOrder = new List<AchievementType>();

    public AchievementType Type = AchievementType.None;
    public string Name = "";
    public string Description = "";
    public GameImage OnImage = null;
    public GameImage OffImage = null;
    public AchievementLevel Level = AchievementLevel.Bronze;
    /// <summary>
    /// Set false by the constructor when the associated expansion is not installed.
    /// </summary>
    public bool IsToBeDisplayed = true;
    /// <summary>
    /// Parsed from an EXP-prefixed type name. It stays None otherwise, so the installed-status
    /// check then uses the status of Expansion.None.
    /// </summary>
    public Expansion AssociatedExpansion = Expansion.None;
    /// <summary>
    /// False for types whose name starts with Unused. Those stay in Achievements but are left out
    /// of AllAchievements.
    /// </summary>
    public bool IsValid = true;
    /// <summary>
    /// Appended once per first-time unlock in MarkComplete. Nothing in this class removes entries.
    /// </summary>
    public static readonly List<Achievement> RecentlyUnlockedAchievements = new List<Achievement>();

    /// <summary>
    /// Clears and rebuilds both achievement collections, then fills the display order by hand. A
    /// closing loop reports any valid achievement that was not placed in that order.
    /// </summary>
    public static void Initialize()
    {
        Achievements.Clear();
        AllAchievements.Clear();
        // Starts just past None and stops before the Length sentinel, so only real types are
        // constructed.
        for ( AchievementType a = (AchievementType)( (int)AchievementType.None + 1 ); a < AchievementType.Length; a++ )
        {
            if ( a == AchievementType.None )
                continue;
            Achievement newAch = new Achievement( a );
            Achievements[ a ] = newAch;
            // Invalid entries are already stored in the dictionary, so lookups by type still find
            // them, but they are kept out of the list that gets displayed and checked.
            if ( !newAch.IsValid )
                continue;
            AllAchievements.Add( newAch );
        }

        #region Add to Display Order
        //the difficulties
        AchievementTypesInDisplayOrder.Add( AchievementType.EasyStrategyDifficulty );
        AchievementTypesInDisplayOrder.Add( AchievementType.MediumStrategyDifficulty );
        AchievementTypesInDisplayOrder.Add( AchievementType.HardestStrategyDifficulty );
        
        AchievementTypesInDisplayOrder.Add( AchievementType.OPCombatDifficulty );
        AchievementTypesInDisplayOrder.Add( AchievementType.EasyCombatDifficulty );
        AchievementTypesInDisplayOrder.Add( AchievementType.LowerNormalCombatDifficulty );
        AchievementTypesInDisplayOrder.Add( AchievementType.UpperNormalCombatDifficulty );
        AchievementTypesInDisplayOrder.Add( AchievementType.HardCombatDifficulty );

        //simple wins first
        AchievementTypesInDisplayOrder.Add( AchievementType.FullFederationWin );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithSkylaxiansAndorsPeltiansInFederation );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithAcutiansBurlustsThoraxianInFederations );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithNoMoreThan4PlanetsIntact );
        AchievementTypesInDisplayOrder.Add( AchievementType.AllOutposts );

        //influence
        AchievementTypesInDisplayOrder.Add( AchievementType.PositiveInfluence );
        AchievementTypesInDisplayOrder.Add( AchievementType.NegativeInfluence );

        //win game with pirate empire
        AchievementTypesInDisplayOrder.Add( AchievementType.WinGameWithPirateEmpire );

        //lone ranger
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Acutian );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Andor );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Boarine );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Burlust );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Evuck );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Peltian );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Skylaxian );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithOnlyOneLiving_Thoraxian );

        //DLC 1 is disease
        AchievementTypesInDisplayOrder.Add( AchievementType.EightDiseasesIn1game );

        //DLC 2 is a revolt
        AchievementTypesInDisplayOrder.Add( AchievementType.Defeat4Burlust );

        //now the lighter ones
        AchievementTypesInDisplayOrder.Add( AchievementType.NoFriendlyActions );
        AchievementTypesInDisplayOrder.Add( AchievementType.PreventGasPlanetIgnition );
        AchievementTypesInDisplayOrder.Add( AchievementType.NoUnlockingAblities );
        AchievementTypesInDisplayOrder.Add( AchievementType.TrifectaOfSuperiority );
        AchievementTypesInDisplayOrder.Add( AchievementType.ThoraxianProtectorate );
        AchievementTypesInDisplayOrder.Add( AchievementType.UnionOfIndependentStates );
        AchievementTypesInDisplayOrder.Add( AchievementType.FearEmpire );
        AchievementTypesInDisplayOrder.Add( AchievementType.SolarAxisPact );
        AchievementTypesInDisplayOrder.Add( AchievementType.NoAFASupression );
        AchievementTypesInDisplayOrder.Add( AchievementType.NoPlanetaryAdvice );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinAfterBringingSpacefaringTo7Races );
        AchievementTypesInDisplayOrder.Add( AchievementType.TenThousandCowards );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinWithAcutianPlanetCrackers );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinGameWithoutDestroyingAnyPirateBases );
        AchievementTypesInDisplayOrder.Add( AchievementType.NoPlanetExchanges );
        AchievementTypesInDisplayOrder.Add( AchievementType.NoFailedContracts );
        AchievementTypesInDisplayOrder.Add( AchievementType.TwoJoinedTheBetrayed );

        //start option stuff
        AchievementTypesInDisplayOrder.Add( AchievementType.WinAfterStartingWith_Acutian );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinAfterStartingWith_Andor );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinAfterStartingWith_Burlust );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinAfterStartingWith_Boarine );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinAfterStartingWith_Evuck );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinAfterStartingWith_Peltian );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinAfterStartingWith_Skylaxian );
        AchievementTypesInDisplayOrder.Add( AchievementType.WinAfterStartingWith_Thoraxian );
        AchievementTypesInDisplayOrder.Add( AchievementType.Die );

        // Only valid achievements are checked, so Unused types need no display slot. Types hidden
        // for a missing expansion are still in AllAchievements and must be listed.
        for ( int i = 0; i < AllAchievements.Count; i++ )
        {
            if ( !AchievementTypesInDisplayOrder.Contains( AllAchievements[ i ].Type ) )
                ZenmevelDebugging.ProcessAssertionFailure( "Achievement::Initialize(): AchievementType." + AllAchievements[ i ].Type + " is not added to AchievementTypesInDisplayOrder!" );
        }
        #endregion
    }

    /// <summary>
    /// Derives everything from the enum name. An Unused prefix marks the achievement invalid, an
    /// EXP prefix sets the expansion, and the full name builds the localization keys and image
    /// paths.
    /// </summary>
    public Achievement( AchievementType Type )
    {
        this.Type = Type;

        string key = this.Type.ToString();
        string baseKeyString = key;
        // Returns before any text or image is loaded, so invalid achievements keep an empty Name
        // and Description.
        if ( key.StartsWith( "Unused" ) )
        {
            this.IsValid = false;
            return;
        }

        if ( key.StartsWith( "EXP" ) )
        {
            // Takes the text before the first underscore and strips EXP. For a name like
            // EXP2_Something that leaves "2", which is cast to the Expansion value 2. Without
            // digits there, Convert.ToInt32 would throw.
            this.AssociatedExpansion = (Expansion)Convert.ToInt32( key.Split( '_' )[ 0 ].Replace( "EXP", "" ) );
        }

        // For types without an EXP prefix, this queries the status of Expansion.None.
        ExpansionsStatus status = Game.Instance.GetExpansionStatus( this.AssociatedExpansion );
        string[] parts = key.Split( '_' );
        // When installed, the name comes from the key AchievementType_ plus the type name, and the
        // description from that key plus _Desc. The On and Off images load from the Achievements
        // folder with the same arguments.
        if ( status == ExpansionsStatus.Installed )
        {
            string key2 = "AchievementType_" + key;
            this.Name = Language.Current.GetValue( key2 );
            this.Description = Language.Current.GetValue( key2 + "_Desc" );

            this.OnImage = Game.Instance.LoadImage( "Achievements/" + baseKeyString + "_On", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
            this.OffImage = Game.Instance.LoadImage( "Achievements/" + baseKeyString + "_Off", 64, CompressionType.OptionalCompressed, TextureWrapMode.Clamp, false );
        }
        else
        {
            // When not installed, Name is the raw enum name with a trailing asterisk. There is no
            // description and no images, and the achievement is hidden from display.
            this.Name = key + "*";
            this.IsToBeDisplayed = false;
        }
    }

    /// <summary>
    /// Records an unlock and plays feedback. Trial mode, and observer mode outside developer mode,
    /// return before anything is recorded or played.
    /// </summary>
    private void MarkComplete()
    {
        if ( Game.Instance.IsTrialModeEffective )
            return;
        if ( World.Instance.ObserverMode && !Game.Instance.IsDeveloperMode )
            return;

        // Read before AddAchievement so it reflects the state from before this call. It gates the
        // notice at the end.
        bool haveAlreadyMarked = Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey( this.Type );
        StatisticSet.AddAchievement( this.Type );
        // The sound plays on every call that gets past the early returns, even for a type that is
        // already recorded.
        Game.Instance.PlayRandomSound( SoundType.Interface, "Achievement1", "Achievement2", "Achievement3", "Achievement4", "Achievement5", "Achievement6" );
        if ( SteamworksController.IsRunningAchievements )
        {
            // The flag is stored before the Steam calls. So each type is sent to Steam at most
            // once per saved settings, independently of the local statistics.
            if ( !Game.Instance.GameSettings.CompletedAchievementsSteam.ContainsKey( this.Type ) )
            {
                Game.Instance.GameSettings.CompletedAchievementsSteam[ this.Type ] = true;
                SteamworksController.SetAchievement( Type.ToString() );
                SteamworksController.FinishSetAchievements();
            }
        }
        // Only a first unlock adds the achievement to RecentlyUnlockedAchievements and shows the
        // localized unlocked text with the name appended.
        if ( haveAlreadyMarked )
            return;
        RecentlyUnlockedAchievements.Add( this );
        ZenmevelGUIManager.Instance.AddLocalMessage(
            Language.Current.GetValue( "AchievementUnlocked" ) + this.Name,
            ColorMath.LightYellow );
    }

    /// <summary>
    /// Entry point for every unlock in CheckUpon_GameWin. Types already in the all-time statistics
    /// return at once, so no sound, Steam call or message repeats for them. The dictionary indexer
    /// throws KeyNotFoundException if Initialize has not filled it.
    /// </summary>
    public static void ImmediatelyMarkComplete( AchievementType AchievementType )
    {
        if ( Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey( AchievementType ) )
            return; //already did it previously, don't need all this
        Achievements[ AchievementType ].MarkComplete();
    }

    /// <summary>
    /// Reads the same all-time statistics record that ImmediatelyMarkComplete checks.
    /// </summary>
    public static bool GetIsAlreadyComplete( AchievementType AchievementType )
    {
        if ( Game.Instance.GameSettings.AllTimeStatistics.Achievements.ContainsKey( AchievementType ) )
            return true;
        return false;
    }

    /// <summary>
    /// Evaluates every achievement condition once a game has been won, using the final world state
    /// and the in-game statistics, then saves the settings. The conditions are independent, so any
    /// number of them may unlock from one win.
    /// </summary>
    public static void CheckUpon_GameWin()
    {
        //first, combat and strategy difficulty
        switch ( World.Instance.DifficultyCombat.Difficulty )
        {
            // Difficulties cascade: winning at a tier also unlocks every easier tier. For example,
            // an UpperNormal win marks OP, Easy, LowerNormal and UpperNormal. Any combat value not
            // listed unlocks nothing.
            case CombatDifficultyType.YouAreSoOP:
                ImmediatelyMarkComplete( AchievementType.OPCombatDifficulty );
                break;
            case CombatDifficultyType.Easy:
                ImmediatelyMarkComplete( AchievementType.OPCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.EasyCombatDifficulty );
                break;
            case CombatDifficultyType.LowerNormal:
                ImmediatelyMarkComplete( AchievementType.OPCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.EasyCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.LowerNormalCombatDifficulty );
                break;
            case CombatDifficultyType.UpperNormal:
                ImmediatelyMarkComplete( AchievementType.OPCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.EasyCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.LowerNormalCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.UpperNormalCombatDifficulty );
                break;
            case CombatDifficultyType.Hard:
            case CombatDifficultyType.Misery: //why, I don't know, but whatever
                ImmediatelyMarkComplete( AchievementType.OPCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.EasyCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.LowerNormalCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.UpperNormalCombatDifficulty );
                ImmediatelyMarkComplete( AchievementType.HardCombatDifficulty );
                break;
        }
        // The same cascade applies to strategy, so a Hardest win marks Easy, Medium and Hardest.
        switch ( World.Instance.DifficultyStrategic.Difficulty )
        {
            case StrategicDifficultyType.Easy:
                ImmediatelyMarkComplete( AchievementType.EasyStrategyDifficulty );
                break;
            case StrategicDifficultyType.Normal:
                ImmediatelyMarkComplete( AchievementType.EasyStrategyDifficulty );
                ImmediatelyMarkComplete( AchievementType.MediumStrategyDifficulty );
                break;
            case StrategicDifficultyType.Hardest:
                ImmediatelyMarkComplete( AchievementType.EasyStrategyDifficulty );
                ImmediatelyMarkComplete( AchievementType.MediumStrategyDifficulty );
                ImmediatelyMarkComplete( AchievementType.HardestStrategyDifficulty );
                break;
        }

        RaceState race;
        // Counts and flags are gathered in one pass over all races. Each flag, once true, blocks
        // its achievement.
        int federationPlayersAlive = 0;
        int playerInfluenceNegative = 0;
        int playerInfluencePositive = 0;
        // Becomes true once any race breaks the Acutian, Burlust and Thoraxian federation
        // condition. hasPlayerOnAlliance does the same for Andor, Peltian and Skylaxian.
        bool hasPlayerOnNonFederation = false;
        bool hasPlayerOnAlliance = false;
        //so now check which victory condition they met.
        for ( int i = 0; i < World.Instance.Races.Count; i++ )
        {
            race = World.Instance.Races[ i ];
            // A race is out if it is dead or in another alliance. An out race of one group's three
            // types sets that group's flag; out races of other types change neither flag.
            if ( !race.GetIsStillAlive( true ) || race.CurrentAlliance != AllianceType.Federation )
            {
                //if not alive or not in federation, check for necessary non-victory conditions
                switch ( race.TypeData.Type )
                {
                    case RaceType.Acutian:
                    case RaceType.Burlust:
                    case RaceType.Thoraxian:
                        hasPlayerOnNonFederation = true;
                        break;
                    case RaceType.Andor:
                    case RaceType.Peltian:
                    case RaceType.Skylaxian:
                        hasPlayerOnAlliance = true;
                        break;
                }
                continue;
            }

            //it IS alive and in the federation, so check stats
            federationPlayersAlive++;

            // Influence of exactly zero counts toward neither tally, so such a member keeps both
            // influence achievements from unlocking.
            if ( race.Influence > 0 )
                playerInfluencePositive++;
            else if ( race.Influence < 0 )
                playerInfluenceNegative++;

            // Any living federation member outside a group also sets that group's flag, so each
            // group condition needs exactly its three types in the federation and no one else. For
            // example, if Acutian, Burlust and Thoraxian are alive in the federation and all other
            // races are dead or elsewhere, hasPlayerOnNonFederation stays false.
            switch ( race.TypeData.Type )
            {
                case RaceType.Acutian:
                case RaceType.Burlust:
                case RaceType.Thoraxian:
                    //do nothing, these need to BE in Federation
                    break;
                default:
                    hasPlayerOnNonFederation = true;
                    break;
            }
            switch ( race.TypeData.Type )
            {
                case RaceType.Andor:
                case RaceType.Peltian:
                case RaceType.Skylaxian:
                    //do nothing, these need to BE in Federation
                    break;
                default:
                    hasPlayerOnAlliance = true;
                    break;
            }
        }

        //if you won, and there's only 1 race left, and you're that race, and it's in the 
        //federation (thanks to the requirements of winning), you win!
        if ( federationPlayersAlive == 1 )
        {
            // Finds the single living federation member and marks its race's lone-survivor
            // achievement. This pass calls GetIsStillAlive with false rather than true, and the
            // break after the switch stops at the first match.
            for ( int i = 0; i < World.Instance.Races.Count; i++ )
            {
                race = World.Instance.Races[ i ];
                if ( !race.GetIsStillAlive( false ) || race.CurrentAlliance != AllianceType.Federation )
                    continue;
                switch ( race.TypeData.Type )
                {
                    case RaceType.Acutian:
                        ImmediatelyMarkComplete( AchievementType.WinWithOnlyOneLiving_Acutian );
                        break;
                    case RaceType.Andor:
                        ImmediatelyMarkComplete( AchievementType.WinWithOnlyOneLiving_Andor );
                        break;
                    case RaceType.Boarine:
                        ImmediatelyMarkComplete( AchievementType.WinWithOnlyOneLiving_Boarine );
                        break;
                    case RaceType.Burlust:
                        ImmediatelyMarkComplete( AchievementType.WinWithOnlyOneLiving_Burlust );
                        break;
                    case RaceType.Evuck:
                        ImmediatelyMarkComplete( AchievementType.WinWithOnlyOneLiving_Evuck );
                        break;
                    case RaceType.Peltian:
                        ImmediatelyMarkComplete( AchievementType.WinWithOnlyOneLiving_Peltian );
                        break;
                    case RaceType.Skylaxian:
                        ImmediatelyMarkComplete( AchievementType.WinWithOnlyOneLiving_Skylaxian );
                        break;
                    case RaceType.Thoraxian:
                        ImmediatelyMarkComplete( AchievementType.WinWithOnlyOneLiving_Thoraxian );
                        break;
                }
                break;
            }
        }

        if ( !hasPlayerOnNonFederation )
            ImmediatelyMarkComplete( AchievementType.WinWithAcutiansBurlustsThoraxianInFederations );
        if ( !hasPlayerOnAlliance )
            ImmediatelyMarkComplete( AchievementType.WinWithSkylaxiansAndorsPeltiansInFederation );
        // Needs eight or more living federation members.
        if ( federationPlayersAlive >= 8 )
            ImmediatelyMarkComplete( AchievementType.FullFederationWin );
        // Each equality means every living federation member had influence of that sign. With no
        // living members, both counts are zero and both equalities hold.
        if ( federationPlayersAlive == playerInfluenceNegative )
            ImmediatelyMarkComplete( AchievementType.NegativeInfluence );
        if ( federationPlayersAlive == playerInfluencePositive )
            ImmediatelyMarkComplete( AchievementType.PositiveInfluence );


        // Walks all non-derelict map nodes. Major dockable nodes count as intact systems, and
        // outposts are split by player ownership.
        int systemsLeftIntact = 0;
        int playerOutpostsLeft = 0;
        int notPlayerOutpostsLeft = 0;
        for ( int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++ )
        {
            MetaMapNode node = World.Instance.AllMetaMapNodes[ i ];
            if ( node.IsDerelict )
                continue;
            if ( node.TypeData.IsMajorDockableNode )
                systemsLeftIntact++;
            if ( node.TypeData.IsOutpost )
            {
                if ( node.GetIsPlayerOwned( true ) )
                    playerOutpostsLeft++;
                else
                    notPlayerOutpostsLeft++;
            }
        }
        if ( systemsLeftIntact <= 4 )
            ImmediatelyMarkComplete( AchievementType.WinWithNoMoreThan4PlanetsIntact );

        // Requires at least one player outpost and none held by anyone else, so a map with no
        // outposts does not qualify.
        if ( playerOutpostsLeft > 0 && notPlayerOutpostsLeft == 0 )
            ImmediatelyMarkComplete( AchievementType.AllOutposts );

        // Needs the pirate empire flag and at least one pirate base still present at the end.
        if ( World.Instance.PirateEmpireExists && World.Instance.PirateBases.Count > 0 )
            ImmediatelyMarkComplete( AchievementType.WinGameWithPirateEmpire );

        bool hasPlayerAssistedAnyNative = false;
        bool hasPlayerUsedPlanetaryAdvice = false;
        bool hasPlayerSuppressedAFA = false;
        // Only contract types attempted at least once are inspected. Each can set one or more of
        // the three flags, and a flag left unset grants its matching abstinence achievement.
        for ( ContractType type = ContractType.SurpriseAttackFleet; type < ContractType.Length; type++ )
        {
            if ( World.Instance.InGameStatistics.ContractsAttemptedByType[ type ] <= 0 )
                continue;

            if ( type.GetData().Division == ContractDivision.AssistLocals )
                hasPlayerAssistedAnyNative = true;
            if ( type.GetData().SortAndDisplay == ContractSortAndDisplayCategory.Political_PlanetaryAdvice )
                hasPlayerUsedPlanetaryAdvice = true;
            if ( type.GetData().SortAndDisplay == ContractSortAndDisplayCategory.Political_AFA )
                hasPlayerSuppressedAFA = true;
            // These three types count as AFA suppression whatever their display category.
            switch ( type )
            {
                case ContractType.AttackAFAOnFederationPlanet:
                case ContractType.AttackAFAOnNonFederationPlanet:
                case ContractType.ActualFight_AttackAFA:
                    hasPlayerSuppressedAFA = true;
                    break;
            }
        }
        if ( !hasPlayerAssistedAnyNative )
            ImmediatelyMarkComplete( AchievementType.NoFriendlyActions );
        if ( !hasPlayerUsedPlanetaryAdvice )
            ImmediatelyMarkComplete( AchievementType.NoPlanetaryAdvice );
        if ( !hasPlayerSuppressedAFA )
            ImmediatelyMarkComplete( AchievementType.NoAFASupression );
        // Counts wins, not attempts: seven or more successful spacefaring deliveries are needed.
        if ( World.Instance.InGameStatistics.ContractsWonByType[ ContractType.DeliverSpacefaringTech ] >= 7 )
            ImmediatelyMarkComplete( AchievementType.WinAfterBringingSpacefaringTo7Races );

        // Any attempt counts here, even one that was not won.
        if ( World.Instance.InGameStatistics.ContractsAttemptedByType[ ContractType.LaunchPlanetcrackerAtPlanet ] > 0 )
            ImmediatelyMarkComplete( AchievementType.WinWithAcutianPlanetCrackers );
        if ( !World.Instance.InGameStatistics.UnlockedHydralTechAfterGameStart )
            ImmediatelyMarkComplete( AchievementType.NoUnlockingAblities );

        // Federation is skipped; each other alliance is checked up to Length.
        for ( AllianceType type = AllianceType.Federation; type < AllianceType.Length; type++ )
        {
            if ( type == AllianceType.Federation )
                continue;
            // TheBetrayed needs at least two recorded race pairs, while each other alliance needs
            // only one. The continue inside the default branch moves on to the next alliance type.
            switch ( type )
            {
                case AllianceType.TheBetrayed:
                    if ( World.Instance.InGameStatistics.AllianceRacePairsThatEverOccurred[ type ].Count >= 2 )
                        ImmediatelyMarkComplete( AchievementType.TwoJoinedTheBetrayed );
                    break;
                default:
                    if ( World.Instance.InGameStatistics.AllianceRacePairsThatEverOccurred[ type ].Count <= 0 )
                        continue;
                    //If they existed AT ALL and the player was at least part of their inception, they get this achievement!
                    switch ( type )
                    {
                        case AllianceType.FearEmpire:
                            ImmediatelyMarkComplete( AchievementType.FearEmpire );
                            break;
                        case AllianceType.SolarAxisPact:
                            ImmediatelyMarkComplete( AchievementType.SolarAxisPact );
                            break;
                        case AllianceType.ThoraxianProtectorate:
                            ImmediatelyMarkComplete( AchievementType.ThoraxianProtectorate );
                            break;
                        case AllianceType.TrifectaOfSuperiority:
                            ImmediatelyMarkComplete( AchievementType.TrifectaOfSuperiority );
                            break;
                        case AllianceType.UnionOfIndependentStates:
                            ImmediatelyMarkComplete( AchievementType.UnionOfIndependentStates );
                            break;
                    }
                    break;
            }
        }

        // Each of these three checks reads a single boolean kept by the in-game statistics over
        // the whole game.
        if ( !World.Instance.InGameStatistics.PirateBaseWasDestroyed )
            ImmediatelyMarkComplete( AchievementType.WinGameWithoutDestroyingAnyPirateBases );

        if ( !World.Instance.InGameStatistics.PlanetEverChangedHands )
            ImmediatelyMarkComplete( AchievementType.NoPlanetExchanges );

        if ( !World.Instance.InGameStatistics.LostAContract )
            ImmediatelyMarkComplete( AchievementType.NoFailedContracts );

        // Keyed on the race the player started as. Any race not listed unlocks nothing.
        switch ( World.Instance.PlayerRace )
        {
            case RaceType.Acutian:
                ImmediatelyMarkComplete( AchievementType.WinAfterStartingWith_Acutian );
                break;
            case RaceType.Andor:
                ImmediatelyMarkComplete( AchievementType.WinAfterStartingWith_Andor );
                break;
            case RaceType.Boarine:
                ImmediatelyMarkComplete( AchievementType.WinAfterStartingWith_Boarine );
                break;
            case RaceType.Burlust:
                ImmediatelyMarkComplete( AchievementType.WinAfterStartingWith_Burlust );
                break;
            case RaceType.Evuck:
                ImmediatelyMarkComplete( AchievementType.WinAfterStartingWith_Evuck );
                break;
            case RaceType.Peltian:
                ImmediatelyMarkComplete( AchievementType.WinAfterStartingWith_Peltian );
                break;
            case RaceType.Skylaxian:
                ImmediatelyMarkComplete( AchievementType.WinAfterStartingWith_Skylaxian );
                break;
            case RaceType.Thoraxian:
                ImmediatelyMarkComplete( AchievementType.WinAfterStartingWith_Thoraxian );
                break;
        }
        // Saves the game settings, which hold the all-time statistics and the Steam record read
        // and written above.
        Game.Instance.GameSettings.SaveToDisk();
    }
}; //end Achievement class
