/// <summary>
/// Sets where an ability may be requested, where it runs, and where it is played back across the
/// network.
/// </summary>
public enum AbilityMultiplayerModelType
{
    ///<summary>Shouldn't ever be invoked; represents a null state</summary>
    NotSet,

    ///<summary>For actions that happen on the server, to be played back on the clients, that can only be invoked on the server</summary>
    MustBeRequestedByServerProcessOnServerPlaybackOnClients,

    ///<summary>This is the most even model: it might be called on clients, the server, or both. When it is called on a client, the server will then next tick call it on itself first, then send that to the clients. If this happens to be the server, it will instead call it on itself first, then send that to the clients.</summary>
    MayBeRequestedByClientOrServerProcessOnServerPlaybackOnClients,

    ///<summary>Almost all abilities should avoid this option. This is only for things like, aggregating player resources down into one person's pool, which could otherwise not happen in a viable way. I'm not even sure if we're going to be using it at all at this point. Would be requested on client, execute on client immediately, then next server tick takes place, send message to server with ability request, server broadcasts back to all clients including the requestor, and *then* it actually executes.</summary>
    MustBeRequestedByClientProcessOnServerPlaybackOnClients,

    ///<summary>Not sure if we need this at all</summary>
    PreprocessOnClientPlaybackOnServerAndRemoteClients,

    ///<summary>Used for game configuration things, that do not really impact the game state. Should never be requested on the server, only on the client.</summary>
    ProcessOnClientOnly,

    ///<summary>Probably never going to use this one, but if, then it would be requested only on the client, but would require the server-respondint-to-that request behavior, but would not force an additional tick to process the effects</summary>
    PreprocessOnClientOrServerPlaybackOnServerAndRemoteClients,

    ///<summary>Use this one for abilities purely to fire off effects; it will not be sent over the network and will only be played on that client</summary>
    NotApplicable,
}
/// <summary>
/// Entries are identified by position, so new ones go just before Length and none are removed or
/// reordered; unused ones stay in place, as the deprecated entry shows.
/// </summary>
public enum AbilityType{
    None,
    PlayExitCrossChunkEffectFromMainMenu,
    QuitGame,
    QuitGameAndExitToOS,
    ProcessDisconnectionOfPlayer,
    RenamePlayer,
    ChangeSimulationSpeed,
    StartContract,
    EndCombat,
    SetHomeFleetDestination,
    AbandonContract,
    Bribe,
    RepopulateContracts,
    TriggerPlayerShipMoveAndAttack,
    StartWithdraw,
    ClearSpecialAbilities,
    AddSpecialAbility,
    UseDirectUseSystem,
    AuthorizeWeaponToFire,
    DeployDrone,
    DeprecatedDoNotRemove_BuyRepairs,
    SwitchPlayerDirectedWeapon,
    ChangeCombatSimulationSpeed,
    Betrayal_ImproveArmadaViaResources,
    Betrayal_ImproveArmadaViaCredit,
    Betrayal_CreateArmadaViaCredit,
    Betrayal_SetArmadaMission,
    Length, //DO NOT REMOVE; serialization and other uses depend on this being here
}
