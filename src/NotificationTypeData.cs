/*
 * Reacts to game and story events by queueing narrative pages, sidebar notifications, race action
 * log entries and voice lines, all through the shared World.Instance and Game.Instance singletons.
 * Most hooks queue pages themselves with QueueNarrativePage, while the game-over and victory hooks
 * build page lists and return them to the caller instead. Every page is built with STANDARD_RECT
 * and picks its music by indexing MusicTypeData.Lookup. Several hooks stop early when certain
 * conducts are enabled or the race involved is betrayal-controlled or obscura-invaded. The
 * planet-loss hooks chain into Hook_RaceCapturedPlanet so the capturing race's line can follow the
 * loser's.
 */
using System;
using System.Xml.XPath;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using System.Runtime.CompilerServices;

public class NotificationTypeData {
    
    /// <summary>
    /// Box rectangle passed to every NarrativePage created in this class. WIDE_RECT differs from it
    /// only in the third argument, 700 instead of 500.
    /// </summary>
    public static ZenmevelRectangle STANDARD_RECT = ZenmevelRectangle.Create( 40, 40, 500, 150 );
    public static ZenmevelRectangle WIDE_RECT = ZenmevelRectangle.Create( 40, 40, 700, 150 );

    /// <summary>
    /// Queues the seven intro story pages in this order. It returns early, with nothing queued, if
    /// the SkipIntroStory conduct is on. It also returns early if the home fleet or its design is
    /// null, because the fifth page reads HomeFleet.Design.TypeData.Name and would fail otherwise.
    /// StartingRace is not read; the race-specific page uses World.Instance.PlayerRace instead.
    /// </summary>
    public static void Hook_GameStart( RaceType StartingRace ) {
        if ( World.Instance.EnabledConducts.Contains(ConductType.SkipIntroStory ) ) return;
        if ( World.Instance.HomeFleet == null ) {
            ZenmevelDebugging.ZenmevelDebugLog("No home fleet, somehow!", Verbosity.Displayed);
            return;
        }
        if (World.Instance.HomeFleet.Design == null ) {
            ZenmevelDebugging.ZenmevelDebugLog("No home fleet design, somehow!", Verbosity.Displayed);
            return;
        }
        // The first four pages use fixed backgrounds and fixed text keys A to D. Like the rest of
        // the intro they use music Lookup[1] and the IntroStory page group.
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Aliens/Backgrounds/Hydral", Language.Current.GetValue( "Story_Intro_A" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 1 ], "", NarrativePageGroup.IntroStory ), true );
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/PersonnelPodLands", Language.Current.GetValue( "Story_Intro_B" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 1 ], "", NarrativePageGroup.IntroStory ), true );
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FederationHasFormed", Language.Current.GetValue( "Story_Intro_C" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 1 ], "", NarrativePageGroup.IntroStory ), true );
        World.Instance.QueueNarrativePage( NarrativePage.Create( "PlanetPortraits/IceDwarfCity", Language.Current.GetValue( "Story_Intro_D" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 1 ], "", NarrativePageGroup.IntroStory ), true );

        // Story_Intro is a format string filled with three arguments in this order: the
        // solar-month text, the player race's plural name and the home fleet design's name.
        // SolarMonths is read here, before the small bump at the end of the method, so the page
        // shows the unbumped value.
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/RaceBecomesSpacefaring", string.Format( Language.Current.GetValue( "Story_Intro" ), Configuration.GetStringForSolarMonths( World.Instance.SolarMonths, false ), World.Instance.PlayerRace.GetData().NamePlural, World.Instance.HomeFleet.Design.TypeData.Name ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 1 ], "", NarrativePageGroup.IntroStory ), true );
        // Both the background and the text key are built from the race enum's name. For a player
        // race of Peltian this gives "Aliens/Backgrounds/Peltian" and "Story_Intro_Peltian", so
        // every playable race needs a matching image and language key.
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Aliens/Backgrounds/" + World.Instance.PlayerRace, Language.Current.GetValue( "Story_Intro_" + World.Instance.PlayerRace ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 1 ], "", NarrativePageGroup.IntroStory ), true );
        // Fallback background, used when there is no docked node or the node has no planet type
        // data.
        string HomeFleetBackgroundPath = "BattleBackgrounds/Light/Omega";
        MetaMapNode HomeNode = World.Instance.GetHomeFleetDockedNode( false, false );
        // With a planet, the path becomes "PlanetPortraits/" plus the planet type plus "Orbit",
        // for example a type IceDwarf gives "PlanetPortraits/IceDwarfOrbit".
        if ( HomeNode != null && HomeNode.PlanetTypeData != null ) HomeFleetBackgroundPath = "PlanetPortraits/" + HomeNode.PlanetTypeData.Type + "Orbit";
        World.Instance.QueueNarrativePage( NarrativePage.Create( HomeFleetBackgroundPath, Language.Current.GetValue( "Story_Intro3" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 1 ], "", NarrativePageGroup.IntroStory ), true );

        // Advances the in-game month counter by 0.01 after all intro pages are queued. It is only
        // reached when the early returns above were not taken.
        World.Instance.SolarMonths += 0.01f;
    }

    /// <summary>
    /// Returns a one-page list instead of queueing, so the caller decides when to show it. The text
    /// depends on real seconds played: up to 600 gives Under10Min, up to 3600 gives UnderAnHour,
    /// 18000 or more gives Over5Hours, and anything between 3600 and 18000 gives the plain key. For
    /// example, 7200 seconds (two hours) fails the first three tests and falls to
    /// Story_LostFlagship.
    /// </summary>
    public static List<NarrativePage> Hook_GameLostViaFlagshipDeath() {
        // Every branch below overwrites this, so the empty start value never reaches the page.
        string StoryText = "";
        if ( World.Instance.CampaignRealSecondsPlayed <= 60 * 10 ) {
            StoryText = Language.Current.GetValue( "Story_LostFlagship_Under10Min" );
        } else if ( World.Instance.CampaignRealSecondsPlayed <= 60 * 60 ) {
            StoryText = Language.Current.GetValue ( "Story_LostFlagship_UnderAnHour" );
        } else if ( World.Instance.CampaignRealSecondsPlayed >= 60 * 60 * 5 ) {
            StoryText = Language.Current.GetValue ( "Story_LostFlagship_Over5Hours" );
        } else {
            StoryText = Language.Current.GetValue( "Story_LostFlagship" );
        }

        List<NarrativePage> ToReturn = new List<NarrativePage>();
        // Loss pages use music Lookup[14] and the GameOverLoss group, like the other loss hooks.
        ToReturn.Add( NarrativePage.Create( "Scenes/FlagshipDestroyed", StoryText, STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 14 ], "", NarrativePageGroup.GameOverLoss ) );

        return ToReturn;
    }

    /// <summary>
    /// Queues the same FederationHasFallen page and picks from the same three-line voice pool as
    /// Hook_GameLostViaFederationFall.
    /// </summary>
    public static void Hook_GameLostViaChosenRaceDestroyed_BetrayalMode() {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FederationHasFallen", Language.Current.GetValue( "Story_LostFederation" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 14 ], "", NarrativePageGroup.GameOverLoss ), true );
        // Picks one of the listed voice tracks. All the game-loss hooks pass true for both flags,
        // while most other voice calls here pass false for both.
        Game.Instance.PlayRandomVoiceTrack( true, true, "106there", "107 plan", "108whoa" );
    }

    public static void Hook_GameLostViaFederationFall() {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FederationHasFallen", Language.Current.GetValue( "Story_LostFederation" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 14 ], "", NarrativePageGroup.GameOverLoss ), true );
        Game.Instance.PlayRandomVoiceTrack( true, true, "106there", "107 plan", "108whoa" );
    }

    /// <summary>
    /// Reuses the FlagshipDestroyed scene but with its own text key for this loss condition.
    /// </summary>
    public static void Hook_GameLostViaAllRacesInNonFederationAlliances() {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FlagshipDestroyed", Language.Current.GetValue( "Story_LostViaAllRacesInNonFederationAlliances" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 14 ], "", NarrativePageGroup.GameOverLoss ), true );
        Game.Instance.PlayRandomVoiceTrack( true, true, "106there", "107 plan", "108whoa" );
    }

    /// <summary>
    /// Same shape as the hook above, with a text key for the single-race planet hold.
    /// </summary>
    public static void Hook_GameLostViaAllPlanetsHeldBySingleNonFederationRace() {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FlagshipDestroyed", Language.Current.GetValue( "Story_LostViaAllPlanetsHeldBySingleNonFederationRace" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 14 ], "", NarrativePageGroup.GameOverLoss ), true );
        Game.Instance.PlayRandomVoiceTrack( true, true, "106there", "107 plan", "108whoa" );
    }

    #region BadAllianceFormed_Hook
    /// <summary>
    /// First logs one passive race action for each founding race, then plays a voice line. Only the
    /// six alliance types listed get log entries; any other type, including TheBetrayed, logs
    /// nothing. SmugglerEmpire logs DevolvedIntoSmugglerEmpire rather than a Formed action. An
    /// empty FoundingRaces array skips the logging, but the voice line still plays.
    /// </summary>
    public static void Hook_BadAllianceFormed( AllianceType Alliance, params RaceType[] FoundingRaces ) {
        switch ( Alliance ) {
            case AllianceType.SolarAxisPact:
                for ( int i = 0; i < FoundingRaces.Length; i++ )
                    FoundingRaces[ i ].GetData().State.PassiveLogAction( RaceActionType.FormedSolarAxisPact );
                break;
            case AllianceType.FearEmpire:
                for ( int i = 0; i < FoundingRaces.Length; i++ )
                    FoundingRaces[ i ].GetData().State.PassiveLogAction( RaceActionType.FormedFearEmpire );
                break;
            case AllianceType.SmugglerEmpire:
                for ( int i = 0; i < FoundingRaces.Length; i++ )
                    FoundingRaces[ i ].GetData().State.PassiveLogAction( RaceActionType.DevolvedIntoSmugglerEmpire );
                break;
            case AllianceType.UnionOfIndependentStates:
                for ( int i = 0; i < FoundingRaces.Length; i++ ) {
                    FoundingRaces[ i ].GetData().State.PassiveLogAction( RaceActionType.FormedUnionOfIndependentStates );
                }
                break;
            case AllianceType.ThoraxianProtectorate:
                for ( int i = 0; i < FoundingRaces.Length; i++ ) {
                    FoundingRaces[i].GetData().State.PassiveLogAction( RaceActionType.FormedThoraxianProtectorate );
                }
                break;
            case AllianceType.TrifectaOfSuperiority:
                for ( int i = 0; i < FoundingRaces.Length; i++ ) {
                    FoundingRaces[i].GetData().State.PassiveLogAction( RaceActionType.FormedTrifectaOfSuperiority );
                }
                break;
        }
        // Placing default first does not change matching. TheBetrayed plays only "042hey", and
        // every other alliance type picks one of four lines, including "042hey".
        switch ( Alliance ) {
            default:
                Game.Instance.PlayRandomVoiceTrack( false, false, "039good", "040alliance", "041looks", "042hey" );
                break;
            case AllianceType.TheBetrayed:
                Game.Instance.PlayVoiceTrack( false, false, "042hey" );
                break;
        } 
    }
    #endregion

    public static void Hook_RaceBecomesSpacefaring( RaceType Race, bool DidItOnTheirOwn ) {
        // Logs only when the race reached spaceflight without help; the other case records
        // nothing.
        if ( DidItOnTheirOwn ) Race.GetData().State.PassiveLogAction( RaceActionType.RaceBecomesSpacefaringOnOwn );
    }

    #region Disease_Hooks
    /// <summary>
    /// Each known disease or virus logs its own CaughtDisease or CaughtVirus action for the
    /// afflicted race and plays a matching line. PlumpingTubers shares "044great" with the default
    /// branch. An unlisted disease still plays that line but logs no race action, only a debug
    /// message naming the disease.
    /// </summary>
    public static void Hook_DiseaseStarts( RaceType AfflictedRace, DiseaseType Disease, MetaMapNode AfflictedPlanet ) {
        switch ( Disease ) {
            case DiseaseType.MaggotPox:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_MaggotPox );
                Game.Instance.PlayVoiceTrack( false, false, "045maggot" );
                break;
            case DiseaseType.Teethworms:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_Teethworms );
                Game.Instance.PlayVoiceTrack( false, false, "046teethworms" );
                break;
            case DiseaseType.BlackBubbles:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_BlackBubbles );
                Game.Instance.PlayVoiceTrack( false, false, "047bubbles" );
                break;
            case DiseaseType.Redrash:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_Redrash );
                Game.Instance.PlayVoiceTrack( false, false, "048redrash" );
                break;
            case DiseaseType.PlumpingTubers:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_PlumpingTubers );
                Game.Instance.PlayVoiceTrack( false, false, "044great" );
                break;

            //Viruses start here.
            case DiseaseType.i42:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtVirus_i42 );
                Game.Instance.PlayVoiceTrack( false, false, "049somebody" );
                break;
            case DiseaseType.LxA:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtVirus_LxA );
                Game.Instance.PlayVoiceTrack( false, false, "050virus" );
                break;
            case DiseaseType.Adai4870:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtVirus_Adai4870 );
                Game.Instance.PlayVoiceTrack( false, false, "051wrong" );
                break;
            // TheFuzz sits among the viruses but logs a CaughtDisease action, not a CaughtVirus
            // one.
            case DiseaseType.TheFuzz:
                AfflictedRace.GetData().State.PassiveLogAction( RaceActionType.CaughtDisease_TheFuzz );
                Game.Instance.PlayVoiceTrack( false, false, "052yes" );
                break;
            default:
                Game.Instance.PlayVoiceTrack( false, false, "044great" );
                ZenmevelDebugging.ZenmevelDebugLogSingleLine( "No notification for disease " + Disease, Verbosity.Displayed );
                break;
        }
    }
    #endregion


    #region War_Hooks

    public static void Hook_DeclarationOfWar( RaceType AggressorRace, RaceType DefenderRace, MetaMapNode InitialTargetPlanet ) {
        
    
        // The rate limit uses wall-clock DateTime.Now, not game time, and is kept per aggressor
        // race, so another aggressor is not held back. For example, a call 10 minutes after the
        // last stamp compares last > now minus 15 minutes, which is true, and returns. A call 20
        // minutes after passes and restamps.
        if (AggressorRace.GetData().State.TimeOfLastWarNotification > DateTime.Now.AddMinutes(-15)) return; //War notification spam limit
        // The stamp is written only when the limit passes. This timestamp update is the method's
        // only effect.
        AggressorRace.GetData().State.TimeOfLastWarNotification = DateTime.Now;
    
    }


    public static void Hook_WarEnded( RaceType AggressorRace, RaceType DefenderRace ) {  }
    #endregion


    /// <summary>
    /// Logs one action for the joining race; IsFormation picks which action.
    /// </summary>
    public static void Hook_RaceJoinsFederation( RaceType NewMemberRace, bool IsFormation ) {
        // The founding race gets FormedFederation. Later joiners get JoinedFederation.
        NewMemberRace.GetData().State.PassiveLogAction( IsFormation ? RaceActionType.FormedFederation : RaceActionType.JoinedFederation );
    }

    public static void Hook_FederationFormed( List<RaceState> FoundingRaces ) {

    }

    /// <summary>
    /// Shows a race's introduction page the first time its politics screen is opened. It is skipped
    /// in ObserverMode, when all mechanics are on from the start, and for betrayal-controlled or
    /// obscura-invaded races.
    /// </summary>
    public static void Hook_FirstTimePoliticsScreenForRace( RaceType Race ) {
        if ( World.Instance.EnabledConducts.Contains(ConductType.ObserverMode) ) return;
        if ( World.Instance.EnabledConducts.Contains( ConductType.AllGameMechanicsOnFromStart ) ) return;
        if ( Race.GetData().State.IsBetrayalControlledRace || Race.GetData().State.IsObscuraInvadedRace ) return;
        // The music index is the race's MusicType enum cast to int. The page group is parsed
        // case-insensitively from "Politics_" plus the race name, and Enum.Parse throws
        // ArgumentException if no such NarrativePageGroup member exists. Any race that reaches
        // this line needs a matching group, image and text key.
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Aliens/Backgrounds/" + Race, Language.Current.GetValue( "Story_Politics_" + Race ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ (int)Race.GetData().MusicType ], "", (NarrativePageGroup)Enum.Parse( typeof(NarrativePageGroup), "Politics_" + Race, true ) ), true );
    }

    /// <summary>
    /// Queues the contract tutorial pages for the AssistLocals or HinderLocals divisions only. It
    /// does nothing for other divisions, for a null docked node, or under the same two conducts as
    /// the politics hook.
    /// </summary>
    public static void Hook_FirstTimeContractsScreen( MetaMapNode DockedNode, ContractDivision Division ) {
        if ( World.Instance.EnabledConducts.Contains( ConductType.ObserverMode ) ) return;
        if ( World.Instance.EnabledConducts.Contains( ConductType.AllGameMechanicsOnFromStart ) ) return;
        switch ( Division ) {
            case ContractDivision.AssistLocals:
            case ContractDivision.HinderLocals:
            // Both divisions fall through to this shared portrait and music setup.
            // DockedNode.Owner is dereferenced without a null check, so the node must have an
            // Owner object, even if its Type is RaceType.None.
            if ( DockedNode != null ) {
                MusicType MusicType = MusicType.Outpost;
                string HeadshotPath = "OutpostPortraits/PirateBaseExterior";
                // An owned node uses the owner's portrait and music. An unowned node keeps Outpost
                // music, and its image depends on the node type, defaulting to the pirate base for
                // types not listed.
                if ( DockedNode.Owner.Type != RaceType.None ) {
                    MusicType = DockedNode.Owner.MusicType;
                    HeadshotPath = "Aliens/Backgrounds/" + DockedNode.Owner.Type;
                } else {
                    switch ( DockedNode.TypeData.Type ) {
                        case MetaMapNodeType.ManufacturingOutpost:
                            HeadshotPath = "OutpostPortraits/MilitaryOutpostExterior";
                            break;
                        case MetaMapNodeType.ScienceOutpost:
                            HeadshotPath = "OutpostPortraits/ScienceOutpostExterior";
                            break;
                    }
                }

                // Repeats the division test because the outer cases share one body. AssistLocals
                // queues four pages with keys _1 to _4 in the FriendlyActions group, and
                // HinderLocals queues six pages with keys _1 to _6 in the HostileActions group.
                switch ( Division ) {
                    case ContractDivision.AssistLocals:
                        for ( int i = 1; i <= 4; i++ ) World.Instance.QueueNarrativePage( NarrativePage.Create( HeadshotPath, Language.Current.GetValue( "Story_Contracts_AssistLocals_" + i ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ (int)MusicType ], "", NarrativePageGroup.FriendlyActions ), true );
                        break;
                    case ContractDivision.HinderLocals:
                        for ( int i = 1; i <= 6; i++ ) World.Instance.QueueNarrativePage( NarrativePage.Create( HeadshotPath, Language.Current.GetValue( "Story_Contracts_HinderLocals_" + i ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ (int)MusicType ], "", NarrativePageGroup.HostileActions ), true );
                        break;
                }
            }
            break;
        }
    }

    public static void Hook_FirstTimeFlagshipCustomizationScreen() { }

    #region Hooks for notifications 

    /// <summary>
    /// Turns a passively logged race action into a sidebar notification. A null action only writes
    /// a debug line. Actions flagged to skip the sidebar are dropped while the acting race is not
    /// spacefaring.
    /// </summary>
    public static void Hook_RaceActionPassiveLogged( RaceAction NewAction, RaceType ActingRace, string ExtraTitleText, string ExtraDescriptionText ) {
        if ( NewAction == null ) {
            ZenmevelDebugging.ZenmevelDebugLogSingleLine( "Null NewAction in Hook_RaceActionPassiveLogged!", Verbosity.Displayed );
            return;
        }
        if ( NewAction.TypeData.SkipsNotificationSidebarIfNotSpacefaring && ActingRace.GetData().State.IsNotSpacefaring ) return;
            // Null extras become empty strings before they are appended to the title and
            // description.
            if ( ExtraTitleText == null ) ExtraTitleText = "";
            if ( ExtraDescriptionText == null ) ExtraDescriptionText = "";
            Notification Note = Notification.CreateForRaceAction( NewAction, ActingRace, false );
            // The title is the action name, then the extra title text, then " - ", then the race's
            // plural name preceded by its color hex and followed by the "[#ffffff] " tag. For
            // example, with an empty extra, the result is "<action> - <hex><plural>[#ffffff] ".
            Note.Name = NewAction.GetFormattedName() + ExtraTitleText + " - " + ActingRace.GetData().ColorHex + ActingRace.GetData().NamePlural + "[#ffffff] ";
            Note.Description += ExtraDescriptionText;
            // The minor-action flag from the action's type data is passed along to the queue.
            World.Instance.QueueNotification( Note, NewAction.TypeData.IsConsideredMinorAction );
    }
    #endregion

    #region BeginAndEnd_Hooks
    /// <summary>
    /// Two action types also queue a story page when they begin. Their finishing pages come from
    /// Hook_GasGiantBoom and Hook_PlanetCrackerBoom, which use the same scenes and music indices.
    /// </summary>
    public static void Hook_RaceActionStarted( RaceAction NewAction, RaceType ActingRace ) {
        switch ( NewAction.TypeData.Type ) {
            case RaceActionType.EvuckGasGiantIgnition:
                World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FlagshipDestroyed", Language.Current.GetValue( "Story_EvuckGasGiantIgnition_Start" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 6 ], "", NarrativePageGroup.EvuckGasGiantIgnitionStart ), true );
                break;
            case RaceActionType.BuildAcutianPlanetCracker:
                World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/PlanetcrackerStrikes", Language.Current.GetValue( "Story_BuildAcutianPlanetCracker_Start" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 2 ], "", NarrativePageGroup.BuildAcutianPlanetCrackerStart ), true );
                break;
        }

        // A start notification goes out only for OnBegin or OnBeginAndEnd actions. Unlike the
        // passive and end hooks, there is no not-spacefaring skip here, and Create is called with
        // true rather than false.
        bool DoStart = false;
        switch ( NewAction.TypeData.LogType ) {
            case RaceActionLogType.OnBegin:
            case RaceActionLogType.OnBeginAndEnd:
                DoStart = true;
            break;
        }
        if ( DoStart ) {
            Notification Note = Notification.CreateForRaceAction( NewAction, ActingRace, true );
            World.Instance.QueueNotification( Note, NewAction.TypeData.IsConsideredMinorAction );
        }
    }

    /// <summary>
    /// Sends the end notification for OnEnd or OnBeginAndEnd actions. Actions logged only on begin
    /// get nothing here.
    /// </summary>
    public static void Hook_RaceActionEnded( RaceAction EndedAction, RaceType ActingRace ) {
        switch ( EndedAction.TypeData.LogType ) {
            case RaceActionLogType.OnEnd:
            case RaceActionLogType.OnBeginAndEnd:
                // This return leaves the whole method, so a flagged action by a non-spacefaring
                // race ends silently.
                if ( EndedAction.TypeData.SkipsNotificationSidebarIfNotSpacefaring && ActingRace.GetData().State.IsNotSpacefaring ) return;
                    Notification Note = Notification.CreateForRaceAction( EndedAction, ActingRace, false );
                    World.Instance.QueueNotification( Note, EndedAction.TypeData.IsConsideredMinorAction );
                break;
        }
    }

    /// <summary>
    /// Finishing page paired with the EvuckGasGiantIgnition start page, using the same scene and
    /// music Lookup[6].
    /// </summary>
    public static void Hook_GasGiantBoom( MetaMapNode GasGiant ) {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/FlagshipDestroyed", Language.Current.GetValue( "Story_EvuckGasGiantIgnition_End" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 6 ], "", NarrativePageGroup.EvuckGasGiantIgnitionFinish ), true );
    }

    /// <summary>
    /// Finishing page paired with the planet-cracker start page, using the same scene and music
    /// Lookup[2].
    /// </summary>
    public static void Hook_PlanetCrackerBoom( MetaMapNode CrackedPlanet ) {
        World.Instance.QueueNarrativePage( NarrativePage.Create( "Scenes/PlanetcrackerStrikes", Language.Current.GetValue( "Story_BuildAcutianPlanetCracker_End" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 2 ], "", NarrativePageGroup.BuildAcutianPlanetCrackerFinish ), true );
    }

    #endregion

    /// <summary>
    /// Queues a notification for every node event start, with no filtering. The minor flag comes
    /// from the event type's data.
    /// </summary>
    public static void Hook_EventStarted( NodeEvent NewEvent, MetaMapNode EventLocation ) {
        Notification Note = Notification.CreateForNodeEventStart( NewEvent, EventLocation );
        World.Instance.QueueNotification( Note, NewEvent.Type.GetData().IsConsideredMinorEvent );
    }

    #region GameWin_Hook
    /// <summary>
    /// The betrayal-mode win shows only the first victory page; Hook_GameWon below adds the rest of
    /// the sequence.
    /// </summary>
    public static List<NarrativePage> Hook_GameWon_BetrayalMode() {
        List<NarrativePage> ToReturn = new List<NarrativePage>();
        ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_1" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        return ToReturn;
    }
    /// <summary>
    /// Builds the full victory sequence: pages 1 to 3, one page chosen by the count of Federation
    /// races, then pages 5 to 9.
    /// </summary>
    public static List<NarrativePage> Hook_GameWon() {
        List<NarrativePage> ToReturn = new List<NarrativePage>();
        ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_1" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_2" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_3" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        // Counts races whose current alliance is Federation. For example, 6 such races fail the
        // first three tests and choose LessThanEight.
        int numFederation = 0;
        for ( int i = 0; i < World.Instance.Races.Count; i++ ) {
            RaceState state = World.Instance.Races[ i ];
            if ( state.CurrentAlliance == AllianceType.Federation ) numFederation++;
        }
        // The chain covers every integer, so exactly one fourth page is added: 0 or 1 gives
        // OneRace, 2 gives TwoRaces, 3 to 4 gives FourOrFewer, 5 to 7 gives LessThanEight, and 8
        // or more gives EightRaces. The returned list always holds nine pages.
        if (numFederation <= 1) {
            ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_4_OneRace" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        }
        else if (numFederation <= 2) {
            ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_4_TwoRaces" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        }
        else if ( numFederation <= 4 ) {
            ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_4_FourOrFewer" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        }
        else if ( numFederation <= 7 ) {
            ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_4_LessThanEight" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        }
        else if ( numFederation >= 8 ) {
            ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_4_EightRaces" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        }
        ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_5" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_6" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_7" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_8" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        ToReturn.Add( NarrativePage.Create( "Scenes/VictoryFederationIsUniversal", Language.Current.GetValue( "Story_GameWon_9" ), STANDARD_RECT, NarrativeBackgroundBoxStyle.Normal, OptOutType.None, NarrativeGUILayoutStyle.Normal, MusicTypeData.Lookup[ 13 ], "", NarrativePageGroup.GameOverWin ) );
        return ToReturn;
    }
    #endregion

    #region PlanetHeldCount_Hooks
    /// <summary>
    /// Destroyed planet types play nothing, not even the capture line. For other planets, a
    /// betrayal-controlled or obscura-invaded loser returns before the capture hook runs, so the
    /// gaining race's line is skipped as well.
    /// </summary>
    public static void Hook_RaceLostPlanet( RaceType RaceLosingPlanet, RaceType RaceGainingPlanet, MetaMapNode PlanetChangingHands ) {
        switch ( PlanetChangingHands.TypeData.Type ) {
            case MetaMapNodeType.DestroyedPlanet1:
            case MetaMapNodeType.DestroyedPlanet2:
            case MetaMapNodeType.DestroyedPlanet3:
            case MetaMapNodeType.DestroyedHydralPlanet:
                //No quote, probably.
                break;
            default:
                if ( RaceLosingPlanet.GetData().State.IsBetrayalControlledRace ) return;
                if ( RaceLosingPlanet.GetData().State.IsObscuraInvadedRace ) return;
                switch ( RaceLosingPlanet ) {
                    case RaceType.Acutian: Game.Instance.PlayRandomVoiceTrack( false, false, "77looks" ); break;
                    // Andor and any race not listed play no loss line, but the capture line below
                    // still runs.
                    case RaceType.Andor: break;
                    case RaceType.Boarine: Game.Instance.PlayRandomVoiceTrack( false, false, "78boarines" ); break;
                    case RaceType.Burlust: Game.Instance.PlayRandomVoiceTrack( false, false, "79burlusts" ); break;
                    case RaceType.Evuck: Game.Instance.PlayRandomVoiceTrack( false, false, "80evucks" ); break;
                    case RaceType.Peltian: Game.Instance.PlayRandomVoiceTrack( false, false, "81peltians" ); break;
                    case RaceType.Skylaxian: Game.Instance.PlayRandomVoiceTrack( false, false, "83skylaxians" ); break;
                    case RaceType.Thoraxian: Game.Instance.PlayRandomVoiceTrack( false, false, "82thoraxians" ); break;
                }
                // Chains to the gaining race's capture line after the loss line.
                Hook_RaceCapturedPlanet( RaceGainingPlanet, PlanetChangingHands );
                break;
        }

    }

    /// <summary>
    /// Unlike Hook_RaceLostPlanet, there is no destroyed-planet check here. The voice calls pass
    /// true as the first flag, and each race picks from two lines.
    /// </summary>
    public static void Hook_RaceLostLastPlanet( RaceType RaceLosingPlanet, RaceType RaceGainingPlanet, MetaMapNode PlanetChangingHands ) {
        // These early returns also skip the chained capture line.
        if ( RaceLosingPlanet.GetData().State.IsBetrayalControlledRace ) return;
        if ( RaceLosingPlanet.GetData().State.IsObscuraInvadedRace ) return;
        switch ( RaceLosingPlanet ) {
            case RaceType.Acutian: Game.Instance.PlayRandomVoiceTrack( true, false, "60whoops", "61ooh" ); break;
            case RaceType.Andor: Game.Instance.PlayRandomVoiceTrack( true, false, "62andors", "63always" ); break;
            case RaceType.Boarine: Game.Instance.PlayRandomVoiceTrack( true, false, "64boarines", "65friends" ); break;
            case RaceType.Burlust: Game.Instance.PlayRandomVoiceTrack( true, false, "66hahaha", "67live" ); break;
            case RaceType.Evuck: Game.Instance.PlayRandomVoiceTrack( true, false, "68laugh", "69evucks" ); break;
            case RaceType.Peltian: Game.Instance.PlayRandomVoiceTrack( true, false, "70look", "71yeah" ); break;
            case RaceType.Skylaxian: Game.Instance.PlayRandomVoiceTrack( true, false, "74gee", "75oops" ); break;
            case RaceType.Thoraxian: Game.Instance.PlayRandomVoiceTrack( true, false, "72well", "73queen" ); break;
        }
        Hook_RaceCapturedPlanet( RaceGainingPlanet, PlanetChangingHands );
    }

    /// <summary>
    /// Plays the capturing race's line unless the planet is a destroyed type or the gainer is
    /// betrayal-controlled or obscura-invaded. Andor and unlisted races stay silent.
    /// </summary>
    public static void Hook_RaceCapturedPlanet( RaceType RaceGainingPlanet, MetaMapNode PlanetChangingHands ) {
        switch ( PlanetChangingHands.TypeData.Type ) {
            case MetaMapNodeType.DestroyedPlanet1:
            case MetaMapNodeType.DestroyedPlanet2:
            case MetaMapNodeType.DestroyedPlanet3:
            case MetaMapNodeType.DestroyedHydralPlanet:
                //No quote, probably.
                break;
            default:
                if ( RaceGainingPlanet.GetData().State.IsBetrayalControlledRace ) return;
                if ( RaceGainingPlanet.GetData().State.IsObscuraInvadedRace ) return;
                switch ( RaceGainingPlanet ) {
                    case RaceType.Acutian: Game.Instance.PlayRandomVoiceTrack( false, false, "085acutians" ); break;
                    case RaceType.Andor: break;
                    case RaceType.Boarine: Game.Instance.PlayRandomVoiceTrack( false, false, "086boarines" ); break;
                    case RaceType.Burlust: Game.Instance.PlayRandomVoiceTrack( false, false, "087news", "088look" ); break;
                    case RaceType.Evuck: Game.Instance.PlayRandomVoiceTrack( false, false, "089evucks" ); break;
                    case RaceType.Peltian: Game.Instance.PlayRandomVoiceTrack( false, false, "090peltians" ); break;
                    case RaceType.Skylaxian: Game.Instance.PlayRandomVoiceTrack( false, false, "094skylaxians" ); break;
                    // Thoraxian picks among three capture lines, Burlust among two, and the others
                    // have one each.
                    case RaceType.Thoraxian: Game.Instance.PlayRandomVoiceTrack( false, false, "091thoraxians", "092captured", "093planet" ); break;
                }
                break;
        }
    }
    #endregion

    #region Combat_Start_Hook
    /// <summary>
    /// Shows a popup with the scenario's name and description only when an AFA or assassin attack
    /// scenario meets one of the two defend-yourself contracts. Either contract matches either
    /// scenario.
    /// </summary>
    public static void Hook_CombatJustAboutToStart( ScenarioType Scenario, ContractType Contract ) {
        switch ( Scenario ) {
            case ScenarioType.AttackedByAFA:
            case ScenarioType.AttackedByAssassins:
                switch ( Contract ) {
                    case ContractType.DefendYourselfFromAFAFleet:
                    case ContractType.DefendYourselfFromAssassinFleet:
                        Popup.Instance.Show( Scenario.GetData().Name, Scenario.GetData().Description, false, OptOutType.None );
                        break;
                }
                break;
        }
        bool DoIt = false;
        // A voice line plays when the scenario blocks withdrawal for some turns, except
        // FirstEncounter and DuelingBurlustWarlord, or when its post-combat cost grows with
        // surviving enemy flagship health. For example, FirstEncounter still plays a line if it
        // has the cost flag set.
        if ( Scenario.GetData().PreventsWithdrawForXTurns > 0 && Scenario.GetData().Type != ScenarioType.FirstEncounter && Scenario.GetData().Type != ScenarioType.DuelingBurlustWarlord ) DoIt = true;
        else if ( Scenario.GetData().PostCombatCostIncreasesBySurvivingEnemyFlagshipHealth ) DoIt = true;
        if ( DoIt ) Game.Instance.PlayRandomVoiceTrack( false, false, "110hooboy", "111gah", "112visitors", "113think", "114friends" );
    }
    #endregion
}
