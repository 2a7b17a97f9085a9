/*
 * Processes what a multiplayer client receives from the server, handles in-game chat and host-side
 * admin commands, and does the per-frame display work. ClientReceivingData decompresses each
 * server message and dispatches it by type: login replies, refusals, kicks, world data, ability
 * uses, chat and pause state. Chat is written by ComposeAndSendIngameChat and passed to
 * SendIngameChat. A host reads it back to run "cmd:" admin commands or to show and broadcast it,
 * while a client forwards it to the server. ContinueMultiStageProcess runs one step for each
 * SetLastGUIMultiStageProcess call, so each step waits for a GUI frame. The remaining members
 * center screen layouts, spawn floating text and debris, draw the frame and place the camera.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class Game {

/// <summary>
/// Decompression runs before the try block, so only failures inside the switch are caught and
/// logged, never rethrown. An empty message is passed on as "" without decompression.
/// </summary>
public void ClientReceivingData(NetworkMessageType Type, string Message) {
  if ( Message != "" ) {
    Message = Compressor.DecompressStringGZip( Message, true );
  }
  try {
    string returnString;
    ZenmevelSerializationBuffer Buffer;
    string message;
    string[] messageParts;
    string neededVersion, thisPlayerVersion;
    switch ( Type ) {
      case NetworkMessageType.C_ReceiveRequestForCustomerID: {
        // The server's first request puts this process into client mode and clears the
        // disconnected flag before the reply is built.
        this.SetProcessMode( ProcessMode.MultiplayerClient );
        this.DisconnectedFromServer = false;
        // The reply fields are written in a fixed order: profile name, game version as int,
        // developer flag. The server must read them in the same order. The temporary buffer is
        // released in finally, and its text has already been copied into returnString.
        Buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
        try {
          Buffer.AddItem( this.CurrentLocalPlayerProfile.ProfileName );
          Buffer.AddItem( (int)_GameVersion );
          Buffer.AddItem( this.IsDeveloperMode );
          returnString = Buffer.ToString();
        } finally {
          ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
        }
        NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ReceiveCustomerID, returnString );
        break;
      }
      case NetworkMessageType.C_NotifyOfRefusedLoginDueToPlayerAccountAlreadyInUse: {
        // The raw message text fills the first placeholder of the localized format string.
        message = string.Format( Language.Current.GetValue( "MessageToShowFor_C_NotifyOfRefusedLoginDueToPlayerAccountAlreadyInUse" ), Message );
        ZenmevelGUIManager.Instance.AddLocalMessage( message, ColorMath.LightRed );
        ConnectionStatusWindow.Instance.SetStatus( message );
        this.SetProcessMode( ProcessMode.SinglePlayerOrMultiplayerHost );
        DisconnectedFromServer = true;
        NetworkClientWrapper.Instance.ShutDown( false );
        break;
      }
      case NetworkMessageType.C_NotifyOfRefusedLoginDueToVersionMismatch: {
        // The message is expected as "needed,current". Missing parts fall back to "?.???". For
        // example, "1.2,1.1" shows needed 1.2 and current 1.1, while "1.2" leaves the current
        // version as "?.???".
        messageParts = Message.Split( ',' );
        neededVersion = "?.???";
        if ( messageParts.Length > 0 )
          neededVersion = messageParts[0];
        thisPlayerVersion = "?.???";
        if ( messageParts.Length > 1 )
          thisPlayerVersion = messageParts[1];
        message = string.Format( Language.Current.GetValue( "MessageToShowFor_C_NotifyOfRefusedLoginDueToVersionMismatch" ), neededVersion, thisPlayerVersion );
        ZenmevelGUIManager.Instance.AddLocalMessage( message, ColorMath.LightRed );
        ConnectionStatusWindow.Instance.SetStatus( message );
        // Every refusal ends the same way: back to single-player/host mode, marked disconnected,
        // client shut down.
        this.SetProcessMode( ProcessMode.SinglePlayerOrMultiplayerHost );
        DisconnectedFromServer = true;
        NetworkClientWrapper.Instance.ShutDown( false );
        break;
      }
      case NetworkMessageType.C_NotifyOfRefusedLoginDueToLackOfRoom:
      case NetworkMessageType.C_NotifyOfRefusedLoginDueToBan:
      case NetworkMessageType.C_NotifyOfRefusedLoginDueToTrialPlayer:
      case NetworkMessageType.C_NotifyOfRefusedLoginDueToSameProfileNameAsHost: {
        // The localization key is built from the enum name, for example
        // "MessageToShowFor_C_NotifyOfRefusedLoginDueToBan", so each of these four types needs its
        // own key.
        message = Language.Current.GetValue( "MessageToShowFor_" + Type );
        ZenmevelGUIManager.Instance.AddLocalMessage( message, ColorMath.LightRed );
        ConnectionStatusWindow.Instance.SetStatus( message );
        this.SetProcessMode( ProcessMode.SinglePlayerOrMultiplayerHost );
        DisconnectedFromServer = true;
        NetworkClientWrapper.Instance.ShutDown( false );
        break;
      }
      case NetworkMessageType.C_NotifyOfAdminKick:
      case NetworkMessageType.C_NotifyOfAdminKickDueToSomeoneElseConnectingWithSameName: {
        // The flag is set before quitting. The quit shuts down both client and server wrappers,
        // and the kick message is added after the return to the main menu.
        DisconnectedFromServer = true;
        QuitGameAndTransitionToMainMenu();
        message = Language.Current.GetValue( "MessageToShowFor_" + Type );
        ZenmevelGUIManager.Instance.AddLocalMessage( message, ColorMath.LightRed );
        break;
      }
      case NetworkMessageType.C_SendWorldData: {
        // World data is wrapped twice. The outer buffer holds one string, which is itself
        // compressed serialized data, decompressed into a second buffer. That buffer is read as
        // account primary key, slot index, first-data flag, then world metadata.
        ZenmevelDeserializationBuffer wholeBuffer = ZenmevelDeserializationBuffer.Create( Message );
        string byteString = wholeBuffer.ReadString();
        ZenmevelDeserializationBuffer subBuffer = ZenmevelDeserializationBuffer.Create( Compressor.DecompressStringGZip( byteString, false ) );
        int localPlayerPrimaryKeyID = subBuffer.ReadInt32();
        int localPlayerIndex = subBuffer.ReadInt32();
        bool isFirstWorldData = subBuffer.ReadBool();
        // Negative values mean not supplied and fall back to the current local account, if one
        // exists. Otherwise they stay negative and the lookups below are skipped.
        if ( localPlayerPrimaryKeyID < 0 && LocalPlayerAccount != null )
          localPlayerPrimaryKeyID = LocalPlayerAccount.PlayerPrimaryKeyID;
        if ( localPlayerIndex < 0 && LocalPlayerAccount != null )
          localPlayerIndex = LocalPlayerAccount.SlotOnServer;
        // Old state is cleared before deserializing. A full collection is forced only when the
        // managed heap is above a fixed threshold.
        World.Instance.ClearAllState();
        if ( System.GC.GetTotalMemory( false ) > 576716800L )
          System.GC.Collect();
        World.Instance.DeserializeWorldMetadataFrom(subBuffer, true);
        if ( RunStatus != RunStatus.Running )
          this.SetRunStatus( RunStatus.Running ); //if it is in startup mode, the first time it gets world data, switch it to running mode
        // The local account is looked up again in the newly loaded world rather than kept from the
        // cleared state.
        if ( localPlayerPrimaryKeyID >= 0 )
          this.SetLocalPlayerAccount(World.Instance.GetPlayerAccountByPrimaryID( localPlayerPrimaryKeyID ));
        if ( localPlayerIndex >= 0 ) {
          // The slot index from the server overrides the slot on whichever account is now local.
          LocalPlayerAccount.SlotOnServer = localPlayerIndex;
        }
        // Patch-up runs after the local account and slot are set.
        World.Instance.PerformPostWorldDeserializationDataPatchup();
        if ( QueuedCrossChunkEffects.Count > 0 )
          QueuedCrossChunkEffects.Clear();//clear all queued cross-chunk effects...we are in the menu right now, so we only need our own effect, and it is cross-chunk, so...
        // Cancel comes before queue so the exit effect is the only queued ability left. The world
        // is then started, asset loading is awaited before drawing, and windows are hidden.
        if ( !isFirstWorldData ) {//if we are starting chunk->menu, make sure we start off the done process
          QueuedAbilityUse abilityToQueue = QueuedAbilityUse.Create( AbilityType.PlayExitCrossChunkEffectFromMainMenu );
          this.CancelAllQueuedAbilityUses();//clear all requests and so on related to the multiplayer map
          this.QueueAbilityUse( abilityToQueue );
          World.Instance.HandleLocalWorldStart();
          this.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw = true; //now that they actually have the world data, they might need to reload assets owned by the world
          ZenmevelGUIManager.Instance.HideAllWindows();
        }
        break;
      }
      case NetworkMessageType.C_NotifyOfNewPlayerAccount: {
        // Temporary buffer pattern: acquire, switch to the message text, release in finally. The
        // deserialized account is used after release.
        ZenmevelDeserializationBuffer innerBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
        PlayerAccount playerAccount;
        try {
          innerBuffer.ClearAndSwitchTo( Message );
          // The account is read with the current world and game versions.
          playerAccount = PlayerAccount.DeserializeFrom( innerBuffer, Configuration.GetCurrentWorldVersion(), true, Configuration.GetCurrentGameVersion() );
        } finally {
          ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
        }
        World.Instance.AllPlayerAccounts.Add( playerAccount );
        break;
      }
      case NetworkMessageType.C_NotifyOfAbilityUse: {
        ZenmevelDeserializationBuffer innerBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
        QueuedAbilityUse abilityUse;
        try {
          innerBuffer.ClearAndSwitchTo( Message );
          // A null result is skipped below without queuing or counting.
          abilityUse = QueuedAbilityUse.DeserializeFrom( innerBuffer );
        } finally {
          ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
        }
        if ( abilityUse == null ) {
          //this should not happen, but it has. Will ignore it.
          break;
        }
        // Every received use is counted and queued, including uses this client itself sent and now
        // gets back from the server.
        abilityUse.HasAlreadyBeenProcessed = true;
        NumberAbilityUsesInMultiplayer++;
        this.QueueAbilityUse( abilityUse );
        // When the echo is for this client's own ability, every pending entry with the same
        // MessageID is removed. The i-- keeps the loop on the element that shifted into slot i.
        // For example, with IDs [5,5,7] and MessageID 5, both 5s are removed and [7] remains.
        if (
          ProcessMode == ProcessMode.MultiplayerClient &&
          LocalPlayerAccount.PlayerPrimaryKeyID == abilityUse.SendingPlayerAccountID
        ) {
          //remove from the list that the client sends,
          for ( int i = 0; i < queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.Count; i++ ) {
            QueuedAbilityUse otherAbilityUse = queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse[i];
            if ( otherAbilityUse.MessageID == abilityUse.MessageID ) {
              queuedAbilityUsesThisProcessHasSentAndIsWaitingOnResponse.RemoveAt( i );
              i--;
            }
          }
        }
        break;
      }
      case NetworkMessageType.C_ChatMessage: {
        ZenmevelDeserializationBuffer innerBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
        try {
          innerBuffer.ClearAndSwitchTo( Message );
          // The chat payload is an int sender ID followed by the text, read by the buffer overload
          // of AddIngameChatMessageRaw.
          AddIngameChatMessageRaw( innerBuffer );
        } finally {
          ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
        }
        break;
      }
      case NetworkMessageType.C_ReportPause:
        // Only "1" pauses. Any other value, including "", sets the run status to Running.
        if ( Message=="1" ) {
          IsPausing = true;
        } else {
          this.SetRunStatus( RunStatus.Running );
        }
        break;
      case NetworkMessageType.C_ReconnectPlayer:
        // The message is split on '|' and only the first part is used. A non-numeric value throws,
        // and the outer catch logs it. A negative player number sends no reply.
        string[] playerNumberAndPeerIDInfo = Message.Split( '|' );
        LocalPlayerNumber = Convert.ToInt32( playerNumberAndPeerIDInfo[0] );
        if ( LocalPlayerNumber >= 0 )
          NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.C_ReconnectPlayer, LocalPlayerNumber.ToString() );
        break;
      case NetworkMessageType.C_PingResponse:
        break;
      case NetworkMessageType.C_NotifyOfServerHadFatalError:
        this.HasLoggedServerUnhandledException = true;
        break;
      case NetworkMessageType.C_Heartbeat:
        //nothing
        break;
      default: {
        // Unknown types are logged with their payload and otherwise ignored.
        Configuration.WriteToErrorFile( "ClientReceivingData.txt", "Unknown client message type", Type + "|" + Message );
        break;
      }
    }
  } catch ( Exception e ) {
    // Any handler exception is logged with the type, message and exception text, and processing
    // continues.
    Configuration.WriteToErrorFile( "ClientReceivingData.txt", "Client Receiving Data:" + Type.ToString(), Message + "\n\n" + e.ToString() );
  }
}

/// <summary>
/// Quits through the static Instance. Game state, narrative pages and notifications are cleared,
/// the run status goes to GameStart, and client mode drops to single-player/host mode. Both network
/// wrappers are then shut down, whichever was running.
/// </summary>
public static void QuitGameAndTransitionToMainMenu() {//something has gone wrong with the server, so we are going to quit the game and transition back to the main menu? or player has attempted to do so?
  Instance.ClearAllTraceOfExistingGame();
  World.Instance.QueuedNarrativePages.Clear();//if they quit mid-way through cutscene, whatever
  World.Instance.SidebarNotifications.Clear();
  World.Instance.AllNotifications.Clear();
  NarrativeSceneHandler.End();//if they quit mid-way through cutscene, whatever
  Instance.SetRunStatus( RunStatus.GameStart ); //go from whatever to the main menu
  if ( Instance.ProcessMode == ProcessMode.MultiplayerClient )
    Instance.SetProcessMode( ProcessMode.SinglePlayerOrMultiplayerHost );
  MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
  NetworkClientWrapper.Instance.ShutDown( false );
  NetworkServerWrapper.Instance.ShutDown( false );
}

/// <summary>
/// Reads the fields in the order ComposeAndSendIngameChat and
/// IfServerThenSendStringAsChatMessageToPlayer write them: sender ID, then text.
/// </summary>
public void AddIngameChatMessageRaw(ZenmevelDeserializationBuffer InputBuffer) {
  int messageFromPlayerAccount = InputBuffer.ReadInt32();
  string chatMessage = InputBuffer.ReadString();
  this.AddIngameChatMessageRaw( messageFromPlayerAccount, chatMessage );
}

private void AddIngameChatMessageRaw(int FromPlayerAccountID, string ChatMessage) {
  // Messages are dropped while there is no renderer or while at the main menu.
  if ( this.renderer == null || this.RunStatus == RunStatus.GameStart ) return;
  PlayerAccount account = World.Instance.GetPlayerAccountByPrimaryID( FromPlayerAccountID );
  string name;
  // Sender -57 is shown as the localized server console name. An ID with no matching account is
  // shown as "?".
  if ( FromPlayerAccountID == -57 )
    name = Language.Current.GetValue( "ServerConsole" );
  else if ( account == null )
    name = "?";
  else
    name = account.GetNameForShowingToOtherPlayers();
  // Color tags make the timestamp gray, the sender name green and the text white.
  string finalMessage = "[#999999]" + Configuration.ToTimeWithSecondsString( DateTime.Now ) + " [#26ff26]" + name + ": [#ffffff]" + ChatMessage;
  TextLine line = new TextLine( finalMessage, BitmapFontType.ZektonWhiteBoldForParagraphs, 14.0f, ColorMath.White );
  line.IsDisplayUntilSet = true;
  // Each chat line is shown until 30 seconds after it was added.
  line.DisplayUntil = DateTime.Now.AddSeconds( 30 );
  ZenmevelGUIManager.Instance.AddLocalMessage( line );
}

/// <summary>
/// On the host, the buffer is read back locally. "cmd:" messages run as admin commands and are
/// never broadcast, and other messages are shown locally and then broadcast. On a client, the
/// serialized text is forwarded to the server unchanged.
/// </summary>
public void SendIngameChat(ZenmevelSerializationBuffer Buffer) {
  switch ( this.ProcessMode ) {
    case ProcessMode.SinglePlayerOrMultiplayerHost: {
      bool handledAsCommand = false;
      ZenmevelDeserializationBuffer inputBuffer = ZenmevelDeserializationBuffer.AcquireTemporaryBuffer();
      try {
        // Reading goes through a separate deserialization buffer, so Buffer itself is left intact
        // for the broadcast after the finally.
        inputBuffer.ClearAndSwitchTo( Buffer.ToString() );
        int fromPlayerAccountID = inputBuffer.ReadInt32();
        string chatMessage = inputBuffer.ReadString();
        string commandPrefix = "cmd:";
        if ( chatMessage.StartsWith( commandPrefix ) ) {
          handledAsCommand = true;
          PlayerAccount callingPlayerAccount = World.Instance.GetPlayerAccountByPrimaryID( fromPlayerAccountID );
          // This break leaves the outer ProcessMode switch. The finally still releases the buffer,
          // and handledAsCommand is already true, so nothing is broadcast.
          if ( callingPlayerAccount == null || !callingPlayerAccount.DoNotReferenceOnClient_IsConnected )
            break;//security error
          string commandWithoutPrefix = chatMessage.Substring( commandPrefix.Length );
          // Words are split on single spaces, trimmed, and empty entries dropped. For example,
          // "cmd:  kick_player   12" gives ["kick_player","12"].
          string[] inputWords = commandWithoutPrefix.Split( ' ' );
          List<string> words = new List<string>();
          for ( int i = 0; i < inputWords.Length; i++ ) {
            inputWords[i] = inputWords[i].Trim();
            if ( inputWords[i].Length > 0 )
              words.Add( inputWords[i] );
          }
          if ( words.Count > 0 ) {
            string firstWord = words[0];
            AdminCommandType adminType = AdminCommandType.None;
            AdminCommandType type = AdminCommandType.None;
            // Linear search of enum names from None up to, but not including, Length, using exact
            // case-sensitive matching. No match leaves None, which falls to the default case and
            // does nothing.
            while ( type < AdminCommandType.Length ) {
              if ( firstWord.Equals( type.ToString() ) ) {
                adminType = type;
                break;
              }
              type++;
            }
            switch ( adminType ) {
              case AdminCommandType.kick_player: {
                if ( words.Count<=1 ) {
                  // Replies use keys of the form "CmdResponse_<command>_Failure_<reason>" and are
                  // sent only to the calling account.
                  IfServerThenSendStringAsChatMessageToPlayer( callingPlayerAccount, Language.Current.GetValue( "CmdResponse_" + adminType.ToString() + "_Failure_TargetParameterMissing" ) );
                  break;
                }
                int targetPlayerAccountPrimaryID;
                // The second word must parse as an int and is taken as the target's primary key
                // ID.
                if ( !int.TryParse( words[1], out targetPlayerAccountPrimaryID ) ) {
                  IfServerThenSendStringAsChatMessageToPlayer( callingPlayerAccount, Language.Current.GetValue( "CmdResponse_" + adminType.ToString() + "_Failure_TargetParameterNotInteger" ) );
                  break;
                }
                if ( adminType == AdminCommandType.kick_player && !NetworkServerWrapper.Instance.IsServerRunning ) {
                  IfServerThenSendStringAsChatMessageToPlayer( callingPlayerAccount, Language.Current.GetValue( "CmdResponse_" + adminType.ToString() + "_Failure_ProcessModeIsSinglePlayer" ) );
                  break;                  
                }
                PlayerAccount targetPlayerAccount = World.Instance.GetPlayerAccountByPrimaryID( targetPlayerAccountPrimaryID );
                if ( targetPlayerAccount == null ) {
                  IfServerThenSendStringAsChatMessageToPlayer( callingPlayerAccount, Language.Current.GetValue( "CmdResponse_" + adminType.ToString() + "_Failure_TargetPlayerAccountDoesNotExist" ) );
                  break;
                }
                // hasSentOwnMessage stops the generic Success reply from following a specific
                // failure reply.
                bool hasSentOwnMessage = false;
                switch ( adminType ) {
                  case AdminCommandType.kick_player: {
                    if ( !targetPlayerAccount.DoNotReferenceOnClient_IsConnected ) {
                      IfServerThenSendStringAsChatMessageToPlayer( callingPlayerAccount, Language.Current.GetValue( "CmdResponse_" + adminType.ToString() + "_Failure_TargetPlayerAccountIsNotConnected" ) );
                      hasSentOwnMessage = true;                      
                    } else {
                      targetPlayerAccount.KickPlayer( false );
                    }
                    break;
                  }
                  default:
                    break;
                }
                if ( !hasSentOwnMessage )
                  IfServerThenSendStringAsChatMessageToPlayer( callingPlayerAccount, Language.Current.GetValue( "CmdResponse_" + adminType.ToString() + "_Success" ) );
                break;
              }
              case AdminCommandType.reset_all_achievements: {
                //make all achievements incomplete
                Instance.GameSettings.CompletedAchievementsSteam.Clear();
                //clear all stats
                StatisticSet.ClearAllAchievements();
                // Statistics are replaced with a fresh per-installation set, and the settings are
                // saved so the reset persists.
                Instance.GameSettings.AllTimeStatistics = new StatisticSet( StatisticsSetType.PerInstallation );
                Instance.GameSettings.SaveToDisk();
                break;
              }
              default:
                break;
            }
          }
        } else {
          // Ordinary chat is shown locally on the host before the broadcast below.
          AddIngameChatMessageRaw( fromPlayerAccountID, chatMessage );
        }
      } finally {
        ZenmevelDeserializationBuffer.ReleaseTemporaryBuffer();
      }
      // The original Buffer is broadcast. The deserialization copy has already been released.
      if ( this.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost && !handledAsCommand ) {
        World.Instance.ServerOnlySendToAllPlayers( NetworkMessageType.C_ChatMessage, Buffer );
      }
      break;
    }
    case ProcessMode.MultiplayerClient: {
      NetworkClientWrapper.Instance.SendMessageToServer( NetworkMessageType.S_ChatMessage, Buffer.ToString() );
      break;
    }
  }
}

/// <summary>
/// Does nothing unless this process is the host. The message is sent to one account with sender -57
/// and also shown locally. The shared static buffer is cleared first so no earlier content is sent.
/// </summary>
public static void IfServerThenSendStringAsChatMessageToPlayer( PlayerAccount playerAccount, string Message ) {
  if ( Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost ) {
    tempBuffer_IfServerThenSendStringAsChatMessageToPlayer.Clear();
    tempBuffer_IfServerThenSendStringAsChatMessageToPlayer.AddItem( -57 );
    tempBuffer_IfServerThenSendStringAsChatMessageToPlayer.AddItem( Message );
    playerAccount.ServerOnlySendMessageToThisAccount( NetworkMessageType.C_ChatMessage, tempBuffer_IfServerThenSendStringAsChatMessageToPlayer );
    Instance.AddIngameChatMessageRaw( -57, Message );
  }
}

public void ComposeAndSendIngameChat(string InputText) {
  // Null or empty input is ignored.
  if ( InputText != null && InputText != "" ) {
    ZenmevelSerializationBuffer Buffer = ZenmevelSerializationBuffer.AcquireTemporaryBuffer();
    try {
      // At the main menu there is no local account, so sender -57 is used. Otherwise the local
      // account's primary key is used.
      if ( Instance.RunStatus == RunStatus.GameStart )
        Buffer.AddItem( -57 );
      else
        Buffer.AddItem( Instance.LocalPlayerAccount.PlayerPrimaryKeyID );
      Buffer.AddItem( InputText );
      this.SendIngameChat( Buffer );
    } finally {
      // The buffer is released after SendIngameChat returns, so that call must finish with it
      // synchronously.
      ZenmevelSerializationBuffer.ReleaseTemporaryBuffer();
    }
  }
}

/// <summary>
/// Only one process can run at a time. A second start plays "Buzz" and is ignored.
/// </summary>
public void StartMultiStageProcess(MultiStageProcessType Process) {
  if ( CurrentMultiStageProcess != MultiStageProcessType.None ) {
    Instance.PlaySound( "Buzz", SoundType.Interface );
    return;
  }
  CurrentMultiStageProcess = Process;
  CurrentMultiStageProcessStep = 0;
  // Setting the last-GUI markers to None/-1 makes the first Continue call wait until
  // SetLastGUIMultiStageProcess has recorded the new process.
  LastGUIMultiStageProcess = MultiStageProcessType.None;
  LastGUIMultiStageProcessStep = -1;
}

public void StopMultiStageProcess() {
  CurrentMultiStageProcess = MultiStageProcessType.None;
  CurrentMultiStageProcessStep = -1;
}

/// <summary>
/// A step runs only when the markers recorded by SetLastGUIMultiStageProcess match the current
/// process and step. For example, after Start the state is (GameInit,0) with markers (None,-1), so
/// Continue returns. After SetLast the markers are (GameInit,0), so step 0 runs and the step
/// becomes 1. Continue then waits again.
/// </summary>
public void ContinueMultiStageProcess() {
  if ( LastGUIMultiStageProcess != CurrentMultiStageProcess ||
       LastGUIMultiStageProcessStep != CurrentMultiStageProcessStep )
    return;//we are waiting for another draw frame before we refresh the GUI stuff and allow the next step to run
  switch ( CurrentMultiStageProcess ) {
    case MultiStageProcessType.GameInit: {
      // A false return from the init step ends the process, and the step increment below is
      // skipped because the process is now None.
      if ( !this.ContinueInitializeGame() )
        this.StopMultiStageProcess();
      break;
    }
    default:
      // Any process type without a case throws.
      throw new Exception( CurrentMultiStageProcess + " not defined!" );
  }
  if ( CurrentMultiStageProcess != MultiStageProcessType.None )
    CurrentMultiStageProcessStep++;
  // Same heap threshold as the world-data path, but only generation 0 is collected.
  if ( System.GC.GetTotalMemory( false ) > 576716800L )
    System.GC.Collect( 0 );
}

public void SetLastGUIMultiStageProcess() {
  this.LastGUIMultiStageProcess = this.CurrentMultiStageProcess;
  this.LastGUIMultiStageProcessStep = this.CurrentMultiStageProcessStep;
}

/// <summary>
/// Linear scan using ZenmevelPoint's == operator on each recorded point.
/// </summary>
public bool NonSimPointsLoggedRecentlyContains(ZenmevelPoint Point) {
  for ( int i = 0; i < NonSimPointsLoggedRecently.Count; i++ ) {
    RefPair<ZenmevelPoint, DateTime> p = NonSimPointsLoggedRecently[i];
    if ( p.LeftItem == Point )
      return true;
  }
  return false;
}

/// <summary>
/// Centers a layout designed for a MAX_OPTIMAL_WIDTH by 1080 area by subtracting half the size
/// difference, using integer division. For example, with an actual height of 900, Y=100 becomes
/// 100-90=10. With a height of 1200, Y=100 becomes 160.
/// </summary>
public ZenmevelPoint GetOffsetBasedOn1920x1080Display_Outer(int X, int Y) {
  ZenmevelPoint ToReturn = ZenmevelPoint.Create( X, Y );
  ToReturn.X -= ( MAX_OPTIMAL_WIDTH-Instance.ActualWidth ) / 2;
  ToReturn.Y -= ( 1080 - Instance.ActualHeight ) / 2;
  return ToReturn;
}

/// <summary>
/// Same centering, using MIN_WIDTH and MIN_HEIGHT as the design size.
/// </summary>
public ZenmevelPoint GetOffsetBasedOn1024x720Display_Inner(int X, int Y) {
  ZenmevelPoint ToReturn = ZenmevelPoint.Create( X, Y );
  ToReturn.X -= ( MIN_WIDTH - Instance.ActualWidth ) / 2;
  ToReturn.Y -= ( MIN_HEIGHT - Instance.ActualHeight ) / 2;
  return ToReturn;
}

public ZenmevelPoint GetOffsetBasedOn1024x720Display_Inner_ShiftLeft(int X, int Y, int ShiftAmount) {
  ZenmevelPoint ToReturn = ZenmevelPoint.Create( X, Y );
  ToReturn.X -= ( MIN_WIDTH - Instance.ActualWidth ) / 2;
  ToReturn.Y -= ( MIN_HEIGHT - Instance.ActualHeight ) / 2;
  // The shift applies only after centering has produced a positive X, and it is clamped so X never
  // ends left of the caller's value. For example, X=50 centered to 150 with shift 80 gives 70, and
  // with shift 200 it is clamped to 50.
  if ( ToReturn.X > 0 ) {//if we have extra left-over space, don't protrude into it, move it left instead
    ToReturn.X -= ShiftAmount;
    if ( ToReturn.X < X )
      ToReturn.X = X; //don't let me shift it off the bedge, that's just sad
  }
  return ToReturn;
}

public void AddNonSimFloatingText(string Text, ZenmevelPoint LocationCenter, BitmapFontType FontType, float CharacterSize, float MovementSpeedY, float TimeToLive, Color Color, DrawLayer Layer, DrawIn DrawIn) {
  // Nothing is spawned while the game HUD is hidden.
  if ( !Instance.ShowGameHUD ) return;
  // Each recently used point pushes the text up by round(15/zoom) until a free spot is found. That
  // is 15 units at zoom 1, 8 at zoom 2 (7.5 rounded to even) and 30 at zoom 0.5.
  while ( NonSimPointsLoggedRecentlyContains( LocationCenter ) )
    LocationCenter.Y -= Mathf.RoundToInt( ( 15f / zoom ) );
  // The chosen point is recorded with the current time so later texts at the same spot stack above
  // it.
  NonSimPointsLoggedRecently.Add( RefPair<ZenmevelPoint, DateTime>.Create( LocationCenter, DateTime.Now ) );
  NonSimFloatingText newFloatingText = NonSimFloatingText.Create( Text, FontType, CharacterSize, MovementSpeedY, TimeToLive, Layer );
  newFloatingText.DrawIn = DrawIn;
  newFloatingText.LocationCenter = LocationCenter.ToVector2();
  newFloatingText.Color = Color;
  this.NonSimFloatingTexts.Add( newFloatingText );
}
/// <summary>
/// Returns the same object so callers can chain setup calls.
/// </summary>
public NonSimLargeDebris AddNonSimLargeDebris(NonSimLargeDebris LargeDebris) {
  NonSimDebris.Add(LargeDebris);
  return LargeDebris;
}
public void DoStandardDebrisDrop(ZenmevelPoint LocationCenter, IGameImage Img, bool SlowlyRise, bool ShouldJustFadeOut, bool DoGiantSmite, float RotationDegrees) {
  // A random sign, ±1, sets which way thrown debris flies horizontally.
  int direction = Configuration.PermanentRandom.NextBool() ? 1 : -1;
  // The flags are checked in priority order: slow rise, then plain fade-out, then giant smite,
  // then the default throw. Only the first true flag applies.
  if ( SlowlyRise )
    Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 0, 2.0f, 0, 999.0f ) ).SetToRiseSlowly( 100.0f, 50.0f );
  else if ( ShouldJustFadeOut )
    Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 0, 8.0f, 0, 999.0f ) );
  else if ( DoGiantSmite )
    Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 300.0f, 1.0f, 0, 999.0f ) ).SetToFlyOffInAnUpwardsDirection( 800 * direction, 1600 * direction );
  else
    Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 200.0f, 0.0f, 0, 0.5f) ).SetToFlyOffInAnUpwardsDirection( 600 * direction, MAX_OPTIMAL_HEIGHT * direction );
}

/// <summary>
/// Spawns two copies of the image, each limited to half the sprite width: the left half at offset 0
/// and the right half at offset SpriteHalfWidth. The true/false flag sends the halves in opposite
/// directions, and both are whitened. Giant smite uses larger values than the normal split.
/// </summary>
public void DoStandardDebrisDropSplitInHalf(ZenmevelPoint LocationCenter, IGameImage Img, bool DoGiantSmite, float RotationDegrees) {
  if ( DoGiantSmite ) {
    Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 20.0f, 1.5f, 0, 999.0f ) ).SetToFlyOffInAnUpwardsHalfDirection( 300f, 300f, true ).SetWhiteness( 1f, 3f ).ForceXOffsetAndWidth( 0, Img.SpriteHalfWidth );
    Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 20.0f, 1.5f, 0, 999.0f ) ).SetToFlyOffInAnUpwardsHalfDirection( 300f, 300f, false ).SetWhiteness( 1f, 3f ).ForceXOffsetAndWidth( Img.SpriteHalfWidth, Img.SpriteHalfWidth );
  } else {
    Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 10.0f, 1.5f, 0, 999.0f ) ).SetToFlyOffInAnUpwardsHalfDirection( 200f, 200f, true ).SetWhiteness( 1f, 3f ).ForceXOffsetAndWidth( 0, Img.SpriteHalfWidth );
    Instance.AddNonSimLargeDebris( new NonSimLargeDebris( Img, LocationCenter.X, LocationCenter.Y, false, false, RotationDegrees, 10.0f, 1.5f, 0, 999.0f ) ).SetToFlyOffInAnUpwardsHalfDirection( 200f, 200f, false ).SetWhiteness( 1f, 3f ).ForceXOffsetAndWidth( Img.SpriteHalfWidth, Img.SpriteHalfWidth );
  }
}

public void UnloadAllTextures() {
  // The force-unload flag is raised only for this loop. Texture data without a root texture is
  // skipped, and every image using a root texture has its texture unloaded.
  GameImage.IsCurrentlyForcingUnloadOfEverything = true;
  for ( int i = 0; i < GameImage.AllGameImageTextureDatas.Count; i++ ) {
    GameImage.TextureData textureData = GameImage.AllGameImageTextureDatas[i];
    if ( !textureData.HasRootTexture )
      continue;
    for ( int j = 0; j < textureData.ImagesUsingThis.Count; j++ )
      textureData.ImagesUsingThis[j].UnloadTexture();
  }
  GameImage.IsCurrentlyForcingUnloadOfEverything = false;
}

/// <summary>
/// Order matters. The draw cycle is reset and the game drawn first. Hover, tooltip and renderer
/// lighting flags are then reset for the next frame. Debug and version text come next, and line
/// batches are registered before the GUI renders and the delayed renderer sorts.
/// </summary>
public void UpdateDisplay(bool IsFullVisualUpdate) { //THIS STUFF HAPPENS ON FRAME! And main thread!
  if ( IsUILess ) return;
  IncrementDrawCycle();
  CrossChunkEffect.SetRenderVariablesFromLastCrossChunkEffect();
  NonWindowFadeDisplayTypeData.IncrementDrawCycle();
  DrawGame();
  Instance.RaceIconHoverIndex = -1;
  Instance.RelationsHoverIndex = -1;
  Instance.ButtonImageToDrawTwice = null;
  Instance.ButtonImageToDrawTwiceExtra = null;
  Instance.GUIStringToDrawForTooltip = "";
  Instance.GUIStringHeaderToDrawForTooltip = "";
  renderer.BaseUseDiffuseAlternative = false;
  renderer.UseDiffuseOffset = false;
  renderer.UseMiddlingLightingModel = false;
  DrawDebugText();
  // The version header is drawn only at the main menu or while the escape menu is shown, with no
  // cutscene or narrative active and the main menu HUD enabled.
  if ( ( this.RunStatus == RunStatus.GameStart || EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame ) && !Instance.GetIsCutsceneOrNarrativeActive() && Instance.ShowMainMenuHUD ) {
    this.versionMessageBufferTop.Add( Language.Start_version ).Add( ' ' ).Add( GameVersionString );
    if ( this.IsDeveloperMode )
      this.versionMessageBufferTop.Add( "  [#f0e938]DEV MODE[#ffffff]" );
    if ( !Instance.hasFinishedInitializingGUI )
      this.versionMessageBufferTop.Add( " GUI INIT..." );
    if ( NetworkServerWrapper.Instance.IsServerRunning )
      this.versionMessageBufferTop.Add( " (" ).Add( Language.Start_server ).Add( ' ' ).Add( GameSettings.NetworkPort ).Add( ')' );
    if ( NetworkClientWrapper.Instance.IsClientRunning )
      this.versionMessageBufferTop.Add( " (" ).Add( Language.Start_client ).Add( ' ' ).Add( NetworkClientWrapper.Instance.LastPort ).Add( ')' );
    if ( Instance.IsTrialModeEffective )
      this.versionMessageBufferBottom.Add( Language.Start_trial );
    if ( IS_STEAM_VERSION || SteamworksController.IsRunning ) {
      // An extra newline keeps the Steam line apart from trial text already in the bottom buffer.
      if ( this.versionMessageBufferBottom.GetLength() > 0 )
        this.versionMessageBufferBottom.Add( '\n' );
      this.versionMessageBufferBottom.Add( '\n' ).Add( Language.Start_Steam ).Add( " (" ).Add( SteamworksController.PersonaName ).Add( ')' );
    }
    // GetStringAndResetForNextUpdate empties the top buffer so the next frame builds it again from
    // scratch.
    this.renderer.DrawSpriteText( this.versionMessageBufferTop.GetStringAndResetForNextUpdate(), 2, 2, 14, ColorMath.White, BitmapFontType.EarthADGradient, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
    // The bottom text, trial and Steam, is hidden while a multi-stage process such as game init is
    // running.
    if ( Instance.CurrentMultiStageProcess == MultiStageProcessType.None ) {
      this.renderer.DrawSpriteText( this.versionMessageBufferBottom.GetStringAndResetForNextUpdate(), 2, 24, 13, ColorMath.White, BitmapFontType.EarthADGradient, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
    }
  }
  // Every line batch is registered with the delayed renderer in its own layer before GUI rendering
  // and sorting.
  if ( ZenmevelVectorLineBatch.lineBatches != null ) {
    for ( int i = 0; i < ZenmevelVectorLineBatch.lineBatches.Count; i++ ) {
      ZenmevelVectorLineBatch batchToDraw = ZenmevelVectorLineBatch.lineBatches[i];
      DelayedRenderer.RegisterLineBatchForDrawingInLayer( batchToDraw.DrawLayer, batchToDraw );
    }
  }
  ZenmevelGUIManager.Instance.Render( this.renderer );
  DelayedRenderer.SortToOptimize();
}

public void IncrementDrawCycle() {
  // The counter wraps to 0 once it passes 200000, so it stays within 0 to 200000.
  drawCycleNonSim++;
  if ( drawCycleNonSim > 200000 ) drawCycleNonSim = 0;
  DelayedRenderer.ResetUsage();
  Delayed9PartSprite.ResetUsage();

  ClearDisplay( Color.black );
  renderer.Reset();
}

/// <summary>
/// The body is empty, so the call from IncrementDrawCycle has no effect.
/// </summary>
public void ClearDisplay( Color ColorToClearTo ) {
}
public void ShowExternalPopup(string Header, string Text) {
  // Any popup already showing is closed so the new one replaces it. A null or empty header falls
  // back to the localized "GeneralNotice".
  if ( Popup.Instance.ShouldBeDrawnNextGUIFrame ) Popup.Instance.Close( false );
  if ( Header == null || Header == "" )
    Header = Language.Current.GetValue( "GeneralNotice" );
  Popup.Instance.Show( Header, Text, false, OptOutType.None );
}

/// <summary>
/// Same as the external popup, but the header is used as given with no default.
/// </summary>
public void ShowInternalPopup(string Header, string Text) {
  if ( Popup.Instance.ShouldBeDrawnNextGUIFrame ) Popup.Instance.Close( false );
  Popup.Instance.Show( Header, Text, false, OptOutType.None );
}
/// <summary>
/// Same replace-then-show behavior, passing the caller's opt-out type.
/// </summary>
public void ShowOptOutPopup(string Header, string Text, OptOutType OptOutType) {
  if ( Popup.Instance.ShouldBeDrawnNextGUIFrame ) Popup.Instance.Close( false );
  Popup.Instance.Show( Header, Text, false, OptOutType );
}

/// <summary>
/// Returns early if there is no game instance or camera.
/// </summary>
public void SetOrthographicPerfect() {
  if ( Instance == null || Instance.MainCameraCamera == null ) return;

  // Runs only when the resolution has changed since the last call. Half the pixel height as
  // orthographic size gives one world unit per pixel. Centering the camera puts the origin at the
  // bottom-left corner, so 1920x1080 gives size 540 and the camera at (960,540,-1).
  if ( LastWidth != ActualWidth || LastHeight != ActualHeight ) {
    LastWidth = ActualWidth; LastHeight = ActualHeight;
    Instance.MainCameraCamera.orthographicSize = (float)Instance.MainCameraCamera.pixelHeight / 2f;
    Vector3 campos = new Vector3( (float)Instance.MainCameraCamera.pixelWidth / 2f, (float)Instance.MainCameraCamera.pixelHeight / 2f, -1f );
    Instance.MainCameraCamera.transform.position = campos;
    // Music and sound objects are moved to the camera position so audio follows the new center.
    if ( Instance.musicObj != null )
      Instance.musicObj.transform.position = campos;
    foreach ( GameObject soundObj in Instance.soundObjs )
      if ( soundObj != null )
        soundObj.transform.position = campos;
    foreach ( GameObject go in audioObjects )
      go.transform.position = campos;
    // Camera-based location math is recomputed after the camera moves.
    Vector.SetCamera( true );//update our math that computes locations based on the camera
  }
}

public void AddQueuedCrossChunkEffect(CrossChunkEffect Effect) {
  // Effects are appended in order, and IsCrossChunkEffectExit inspects only the first one.
  QueuedCrossChunkEffects.Add( Effect );
}

/// <summary>
/// False when nothing is queued; otherwise whether the oldest queued effect is fading out.
/// </summary>
public bool IsCrossChunkEffectExit {
  get {
    if ( QueuedCrossChunkEffects.Count == 0 )
      return false;
    return QueuedCrossChunkEffects[0].IsFadingOut;
  }
}

}
