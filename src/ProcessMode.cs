
/// <summary>
/// Only two modes exist, so a process is either the host side or a client, never both.
/// </summary>
public enum ProcessMode {
	/// <summary>
	/// This will be true if the game is running as a single-player game, or if it is serving as
	/// a dedicated host for a multiplayer game.
	/// </summary>
	SinglePlayerOrMultiplayerHost,
	/// <summary>
	/// This will be true only if the game is running as a multiplayer client process.  This will
	/// not run the server side logic, instead just sending inputs to the server, then fetching
	/// the results (actual state data specific to this player) from the server, once simulated there.
	/// </summary>
	MultiplayerClient,
}
