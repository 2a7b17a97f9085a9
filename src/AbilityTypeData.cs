using System;
using System.Collections.Generic;

public static class AbilityTypeExtensionMethods
{
    /// <summary>
    /// Valid only after AbilityTypeData.Initialize has run; before that every slot is null.
    /// </summary>
    public static AbilityTypeData GetData( this AbilityType Type )
    {
        return AbilityTypeData.Lookup[(int)Type];
    }
}

/// <summary>
/// The hardcoded network details of each AbilityType: where it may be requested and run, whether
/// the host echoes it to the other clients, and which playback results are tolerated.
/// </summary>
public class AbilityTypeData
{
    public static AbilityTypeData[] Lookup = new AbilityTypeData[(int)AbilityType.Length];
    private static bool HasInitialized = false;
    private static bool HasPostInitialized = false;

    public readonly AbilityType Type;
    public readonly AbilityMultiplayerModelType MultiplayerModelType = AbilityMultiplayerModelType.NotSet;
    /// <summary>
    /// When true the host does not echo a client-run use of this ability to the other clients.
    /// </summary>
    public readonly bool ShouldNotBeSentToRemoteClients;
    /// <summary>
    /// Results a client may get on playback that differ from the host's without meaning the two
    /// simulations diverged.
    /// </summary>
    public readonly List<AbilityUseResultType> ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned = new List<AbilityUseResultType>();

    public AbilityTypeData( AbilityType Type )
    {
        this.Type = Type;
        switch ( this.Type )
        {
            // None and Length keep NotSet.
            case AbilityType.None:
            case AbilityType.Length:
                break;

            // Effects on this client only: the exit fade and leaving the game.
            case AbilityType.PlayExitCrossChunkEffectFromMainMenu:
            case AbilityType.QuitGame:
            case AbilityType.QuitGameAndExitToOS:
                this.MultiplayerModelType = AbilityMultiplayerModelType.ProcessOnClientOnly;
                this.ShouldNotBeSentToRemoteClients = true;
                break;

            // Only the host knows when a connection is lost or when the contract list is rebuilt.
            case AbilityType.ProcessDisconnectionOfPlayer:
            case AbilityType.RepopulateContracts:
                this.MultiplayerModelType = AbilityMultiplayerModelType.MustBeRequestedByServerProcessOnServerPlaybackOnClients;
                break;

            // Player commands: any process may ask, the host runs them and plays them back.
            case AbilityType.RenamePlayer:
            case AbilityType.ChangeSimulationSpeed:
            case AbilityType.StartContract:
            case AbilityType.EndCombat:
            case AbilityType.SetHomeFleetDestination:
            case AbilityType.AbandonContract:
            case AbilityType.Bribe:
            case AbilityType.TriggerPlayerShipMoveAndAttack:
            case AbilityType.StartWithdraw:
            case AbilityType.ClearSpecialAbilities:
            case AbilityType.AddSpecialAbility:
            case AbilityType.UseDirectUseSystem:
            case AbilityType.AuthorizeWeaponToFire:
            case AbilityType.DeployDrone:
            case AbilityType.DeprecatedDoNotRemove_BuyRepairs:
            case AbilityType.SwitchPlayerDirectedWeapon:
            case AbilityType.ChangeCombatSimulationSpeed:
            case AbilityType.Betrayal_ImproveArmadaViaResources:
            case AbilityType.Betrayal_ImproveArmadaViaCredit:
            case AbilityType.Betrayal_CreateArmadaViaCredit:
            case AbilityType.Betrayal_SetArmadaMission:
                this.MultiplayerModelType = AbilityMultiplayerModelType.MayBeRequestedByClientOrServerProcessOnServerPlaybackOnClients;
                break;

            default:
                throw new Exception( "AbilityTypeData.ctor: no switch case defined for '" + this.Type.ToString() + "'!" );
        }
    }

    /// <summary>
    /// Fills Lookup once; later calls return at once.
    /// </summary>
    public static void Initialize()
    {
        if ( HasInitialized )
            return;
        HasInitialized = true;
        for ( AbilityType type = AbilityType.None; type < AbilityType.Length; type++ )
            Lookup[(int)type] = new AbilityTypeData( type );
    }

    /// <summary>
    /// Runs after every type data table is loaded. The combat orders are checked against the
    /// player ship's systems (ShipSystemTypeData), whose charge and turn timing can differ between
    /// host and client by a frame, so those timing results are tolerated on playback.
    /// </summary>
    public static void PostInitializeAll()
    {
        if ( HasPostInitialized )
            return;
        HasPostInitialized = true;
        for ( AbilityType type = AbilityType.None; type < AbilityType.Length; type++ )
        {
            AbilityTypeData data = Lookup[(int)type];
            if ( data == null )
                continue;
            switch ( type )
            {
                case AbilityType.TriggerPlayerShipMoveAndAttack:
                case AbilityType.StartWithdraw:
                    data.ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned.Add( AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying );
                    break;
                case AbilityType.UseDirectUseSystem:
                case AbilityType.AuthorizeWeaponToFire:
                case AbilityType.DeployDrone:
                    data.ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned.Add( AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying );
                    data.ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned.Add( AbilityUseResultType.SystemIsStillOnCooldown );
                    break;
            }
        }
    }
}
