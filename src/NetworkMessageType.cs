/// <summary>
/// Byte-backed network message kinds, so every value must fit in 0 to 255; most names start with C_
/// or S_. Values run on from None = 0 to C_PreSync = 38, then C_GameBeingGeneratedByHost is pinned
/// at 40, leaving 39 with no member, and counting resumes from there to S_Heartbeat = 66. Unlike
/// most enums here there is no Length member. Adding a member anywhere but the end shifts the value
/// of every later one.
/// </summary>
public enum NetworkMessageType : byte
{
	None,
	C_LobbyPlayerNameCheck,
	S_LobbyPlayerConnecting,
	C_LobbyPlayerNumberAssigned,
	C_LobbyGameIsFull,
	S_LobbyPlayerInit,
	C_LobbyPlayerUpdate,
	S_LobbyPlayerUpdate,
	C_LobbyMapUpdate,
	S_LobbyChatMessage,
	C_LobbyChatMessage,
	C_LobbyVersionCheck,
	S_LobbyQueryAllPlanetControl,
	C_BeginGameFromLobby,
	C_LobbyPlanetControlChange,
	S_PlanetControlChangeRequest,
	C_ForceDisconnect,
	C_ReconnectPlayer,
	S_RequestFullSync,
	C_ClearEntireGame,
	C_SyncPlanet,
	C_SyncForegroundObjects,
	C_SyncPlayer,
	C_SyncComplete,
	S_RememberPlayerConnection,
	C_TurnTimer,
	S_TurnStarting,
	C_LobbyReadinessUpdate,
	S_LobbyReadinessUpdate,
	S_ReportPause,
	C_ReportPause,
	S_ChatMessage,
	C_ChatMessage,
	C_LobbyGameOptionsUpdate,
	C_FullSync,
	S_RequestSpeedChange,
	C_Unused,
	C_PingResponse,
	C_PreSync,
	C_GameBeingGeneratedByHost = 40,
	S_LoadProgress,
	C_LoadProgress,
	C_SyncLegacyJournalEntry,
	C_SyncOptions,
	S_LobbyQueryAllData,
	C_SyncJournalEntry,
	C_SyncGalaxyWideStateVariables,
	Unused,
	Unused1,
	C_SendWorldData,
	S_RequestAbilityUse,
	C_NotifyOfAbilityUse,
	C_NotifyOfNewPlayerAccount,
	C_NotifyOfRefusedLoginDueToPlayerAccountAlreadyInUse,
	C_NotifyOfRefusedLoginDueToVersionMismatch,
	C_NotifyOfRefusedLoginDueToLackOfRoom,
	C_NotifyOfAdminKick,
	C_NotifyOfRefusedLoginDueToBan,
	C_NotifyOfRefusedLoginDueToTrialPlayer,
	C_NotifyOfServerHadFatalError,
	C_ReceiveRequestForCustomerID,
	S_ReceiveCustomerID,
	C_NotifyOfRefusedLoginDueToSameProfileNameAsHost,
	C_NotifyOfAdminKickDueToSomeoneElseConnectingWithSameName,
	C_Heartbeat,
	S_Heartbeat
}
