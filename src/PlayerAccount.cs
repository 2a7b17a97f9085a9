/// <summary>
/// A player identity on the host. Connection state and inactivity counters are meaningful only in
/// host or single-player mode.
/// </summary>
public class PlayerAccount
{
    public int PlayerPrimaryKeyID;

    public bool DoNotReferenceOnClient_IsConnected
    {
        get
        {
            if ( Game.Instance.ProcessMode == ProcessMode.MultiplayerClient )
            {
                ZenmevelDebugging.ProcessAssertionFailure(
                    "Unsupported use: PlayerAccount.IsConnected referenced when "
                        + "ProcessMode==MultiplayerClient" );
                return false;
            }

            // The local host account always counts as connected, and remote accounts count as
            // disconnected in a single-player world. Only remote accounts in multiplayer read the
            // stored flag.
            if ( Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost )
            {
                if ( Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID ==
                     PlayerPrimaryKeyID )
                    return true;

                if ( !World.Instance.IsMultiplayer )
                    return false;
            }

            return isConnected;
        }
    }

    /// <summary>
    /// The active flag is mirrored only when the state actually changes, and only on the host.
    /// Clients receive that flag through SerializeTo instead.
    /// </summary>
    public void SetIsConnected( bool IsConnected )
    {
        if ( isConnected == IsConnected )
            return;

        isConnected = IsConnected;
        if ( Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost )
            ServerSaysThisPlayerAccountIsActiveNonSim = IsConnected;
    }

    public void ServerOnly_NoteJustReceivedMessageFromThisAccount( )
    {
        if ( Game.Instance.ProcessMode != ProcessMode.SinglePlayerOrMultiplayerHost )
            ZenmevelDebugging.TellTheDeveloper(
                "PlayerAccount.ServerOnly_NoteJustReceivedMessageFromThisAccount called when "
                    + "not on server!" );

        serverOnly_TimeOfLastMessageReceivedFromThisAccount = System.DateTime.Now;
        numberOfChecksSinceTimeOfLastMessageWasInActiveRange = 0;

        SetIsConnected( true );
    }

    /// <summary>
    /// Returns true only after more than 100 consecutive calls in which the last message was over
    /// 30 seconds old. How long that takes depends on how often this is called. Any received
    /// message resets the counter.
    /// </summary>
    public bool ServerOnly_CheckForNeedToAutoDisconnectDueToInactivity( )
    {
        if ( Game.Instance.ProcessMode != ProcessMode.SinglePlayerOrMultiplayerHost )
            ZenmevelDebugging.TellTheDeveloper(
                "PlayerAccount.ServerOnly_CheckForNeedToAutoDisconnectDueToInactivity called "
                    + "when not on server!" );

        // The local host account never disconnects itself.
        if ( Game.Instance.LocalPlayerAccount == this )
            return false;

        if ( serverOnly_TimeOfLastMessageReceivedFromThisAccount.CompareTo(
                 System.DateTime.Now.AddSeconds( -30 ) ) < 0 )
        {
            //now we know that we are outside the normal window.
            //However, maybe a message hasn't expired yet, so check
            //to see if it hasn't been a lot of checks in a row
            //where the time of last message was too long.  This
            //should make client disconnects based on inactivity not
            //happen more than once every ~30 seconds, with 30 seconds chosen
            //at random as a value that seems like it's a decent tradeoff between
            //checking as often as we can, or at least close to it, and not
            //checking so often that it wastes CPU bandwidth.
            numberOfChecksSinceTimeOfLastMessageWasInActiveRange++;
            if ( numberOfChecksSinceTimeOfLastMessageWasInActiveRange > 100 )
            {
                return true;
            }
        }
        return false;
    }

    public string Username = null;

    //Obviously, do NOT reference in these on the client side, despite it not being
    //a special marker ... this exists for the command prompt which will evaluate
    //the entire set of accounts.
    public bool ServerSaysThisPlayerAccountIsActiveNonSim = false;

    public int CurrentConnectionIndex = -1;
    private bool isConnected = false;
    public int SlotOnServer = -1; //not saved

    private System.DateTime serverOnly_TimeOfLastMessageReceivedFromThisAccount =
        System.DateTime.Now;

    private int numberOfChecksSinceTimeOfLastMessageWasInActiveRange = 0;

    private PlayerAccount( )
    {
    }

    /// <summary>
    /// Takes the next key from World and registers the new account in World.AllPlayerAccounts.
    /// </summary>
    public static PlayerAccount CreateBrandNew( string Username )
    {
        PlayerAccount p = new PlayerAccount( );
        p.PlayerPrimaryKeyID = World.Instance.GetNextPlayerPrimaryKeyID( );
        p.Username = Username;
        World.Instance.AllPlayerAccounts.Add( p );
        return p;
    }

    /// <summary>
    /// The field order must match DeserializeFrom. The active flag is written only for network
    /// sends, never to disk.
    /// </summary>
    public void SerializeTo(
        ZenmevelSerializationBuffer OutputBuffer, bool IsForSendingOverNetwork )
    {
        OutputBuffer.AddItem( PlayerPrimaryKeyID );
        OutputBuffer.AddItem( Username );

        if ( IsForSendingOverNetwork )
        {
            OutputBuffer.AddItem( ServerSaysThisPlayerAccountIsActiveNonSim );
        }
    }

    public static PlayerAccount DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer,
                                                 WorldSerializationVersion
                                                     WorldDeserializationVersion,
                                                 bool IsLoadingFromNetwork,
                                                 GameVersion
                                                     GameVersionIfLoadingPlayerOrNPCFromDisk )
    {
        PlayerAccount p = new PlayerAccount( );
        p.PlayerPrimaryKeyID = InputBuffer.ReadInt32( );
        p.Username = InputBuffer.ReadString( );

        if ( IsLoadingFromNetwork )
        {
            p.ServerSaysThisPlayerAccountIsActiveNonSim = InputBuffer.ReadBool( );
        }

        // Keeps the global key counter at or above every loaded ID, so new accounts do not reuse
        // an existing one.
        if ( World.Instance.GlobalLastPlayerPrimaryKeyID < p.PlayerPrimaryKeyID )
            World.Instance.GlobalLastPlayerPrimaryKeyID = p.PlayerPrimaryKeyID;

        return p;
    }

    public void ServerOnlySendMessageToThisAccount(
        NetworkMessageType NetworkMessageType, ZenmevelSerializationBuffer OutputBuffer )
    {
        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(
            false, NetworkMessageType, OutputBuffer.ToString( ), CurrentConnectionIndex );
    }

    public void HandleAccountHasDisconnected( )
    {
        SetIsConnected( false );
        CurrentConnectionIndex = -1;
        SlotOnServer = -1;
        numberOfChecksSinceTimeOfLastMessageWasInActiveRange = 0;
    }

    public string GetNameForShowingToOtherPlayers( )
    {
        return Username + " (#" + PlayerPrimaryKeyID + ")";
    }

    public void KickPlayer( bool IsDueToSomeoneElseConnectingWithSameName )
    {
        NetworkServerWrapper.Instance.SendPerConnectionIndexMessage(
            false,
            IsDueToSomeoneElseConnectingWithSameName
                ? NetworkMessageType.C_NotifyOfAdminKickDueToSomeoneElseConnectingWithSameName
                : NetworkMessageType.C_NotifyOfAdminKick,
            "",
            CurrentConnectionIndex );

        // A kick caused by a same-name connection skips the local disconnect cleanup. Only
        // ordinary kicks reset the connection index and slot here.
        if ( !IsDueToSomeoneElseConnectingWithSameName )
            HandleAccountHasDisconnected( );
    }
}
