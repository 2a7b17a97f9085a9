/// <summary>
/// Five check kinds with no None member, so the default value 0 is Creation.
/// </summary>
public enum FederationCheckKind {

    Creation,
    JoinByOtherRaceConvincing,
    JoinByPlayerConvincing_Base,
    JoinByPlayerConvincing_Desperation,
    JoinByPlayerInviting_Smug
}
