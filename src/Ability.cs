/*
 * Executes queued ability uses, the player commands that change world, contract and combat state,
 * so that the process that generates a result and any process that replays it reach the same
 * outcome. TryExecute is the entry point: it prepares or checks the shared AbilityUseResult, runs
 * TryExecuteInner, and then either records the outcome or compares it with the one the generating
 * process recorded. TryExecuteInner switches on the ability type, and each case tests its
 * preconditions against local state and then against the recorded result before acting. It relies
 * on HasFadedOut to defer the quit and exit abilities, on DoAbandonContract to tear down a
 * must-fight contract, and on Helper_DoEndOfCombatLogic to settle losses, statistics and time
 * costs when combat ends. These methods read and change state directly on the World and Game
 * singletons.
 */
using System.Collections.Generic;
using UnityEngine;
using Steamworks;
using System.IO;
using System.Diagnostics;

/// <summary>
/// All logic for Abilities is handled through this class. Since Abilities can be initiated from 
/// clients, the static methods in here are used by both the client and the server.
/// </summary>
public static class Ability
{
    /// <summary>
    /// Checks to see if the given player has faded out on the cross-chunk effect.  
    /// If so, ensures the other abilities don't also process on that player without the fade.
    /// </summary>
    private static bool HasFadedOut( QueuedAbilityUse QueuedAbilityUse, PlayerAccount Account,
        bool ForceUseMainMenuBackground, bool MakeEntityInvincible, AbilityUseResult Result )
    {
        // Only the local player's own use waits for the fade. A use sent by any other account goes
        // ahead at once, because this method queues no fade for it on this machine.
        if (Account != Game.Instance.LocalPlayerAccount)
            return true;

        // While a cross-chunk exit effect is playing, every call defers. The flag is still set, so
        // once the exit effect ends, the next call is let through instead of queuing another fade.
        if ( Game.Instance.IsCrossChunkEffectExit ) 
        {
            QueuedAbilityUse.hasTriggeredFadeOut = true;
            return false;
        }

        if ( !QueuedAbilityUse.hasTriggeredFadeOut ) 
        {
            // On the first call for the local player, the fade is marked as started and execution
            // defers. Later calls on the same QueuedAbilityUse see the flag and return true, which
            // lets the ability run. The flag lives on the queued use itself, so each use triggers
            // at most one fade of its own.
            QueuedAbilityUse.hasTriggeredFadeOut = true;
			// Pending cross-chunk effects are discarded so that the fade queued just below is the
			// only one waiting.
			if (Game.Instance.QueuedCrossChunkEffects.Count > 0)
				Game.Instance.QueuedCrossChunkEffects.Clear();

            // Queues the fade effect. The ability stays deferred until a later call finds
            // hasTriggeredFadeOut already set and falls through to return true.
            Game.Instance.AddQueuedCrossChunkEffect( new CrossChunkEffect(true) );
            return false;
        }

        return true;
    }

    /// <summary>
    /// If called on the authoritative host, Result must be provided and IsBeingGeneratedByThisProcess must be true.  
    /// If called on the client, for a QueuedAbilityUse that is playing back on the server, 
    /// Result MUST have been provided from a NetMessage_SendAbilityResult sent by the server for 
    /// that exact QueuedAbilityUse.
    /// Note that as part of the process cycle, this call may happen more than once on the client 
    /// simulating a QueuedAbilityUse that is executed by the server.
    /// </summary>
    /// <param name="Result">A friend class that stores state for running an ability</param>
    /// <returns>The result</returns>
    public static AbilityUseResultType TryExecute( QueuedAbilityUse QueuedAbilityUse, AbilityUseResult Result )
    {
        // The generating process starts from Unknown, so a value left over from an earlier pass
        // cannot end up in the recorded outcome. A replaying process must instead already hold the
        // recorded outcome, which the per-case checks in TryExecuteInner compare against.
        if (Result.IsBeingGeneratedByThisProcess)
        {
            Result.ResultType = AbilityUseResultType.Unknown;
        }
        else
        {
            // On a replaying process, Unknown means no recorded outcome was supplied, so there is
            // nothing to mirror. This is thrown as an error rather than guessed.
            if (Result.ResultType == AbilityUseResultType.Unknown)
                throw new System.Exception("Ability.TryExecute:" + QueuedAbilityUse.AbilityTypeData.Type + ": IsActuallySimulatingThisAsChunkOwner is false but Result.ResultType has not been populated!");
        }

        // TryExecuteInner does all the per-type work and returns Success or one of the result
        // codes chosen by its cases, its helpers or its catch block.
        AbilityUseResultType innerResult = TryExecuteInner(QueuedAbilityUse, Result);

        // AbortSimulationImmediately comes from Helper_DoEndOfCombatLogic after the game has been
        // cleared and queued uses cancelled. It is returned at once, so it skips the window
        // notification, the recording and the comparison below.
        if (innerResult == AbilityUseResultType.AbortSimulationImmediately)
            return AbilityUseResultType.AbortSimulationImmediately;

        // The armada management window is told about every outcome of its four Betrayal requests,
        // refusals included, on both generating and replaying processes. This happens before the
        // outcome is recorded or compared.
        switch (QueuedAbilityUse.AbilityTypeData.Type)
        {
            case AbilityType.Betrayal_ImproveArmadaViaResources:
            case AbilityType.Betrayal_ImproveArmadaViaCredit:
            case AbilityType.Betrayal_CreateArmadaViaCredit:
            case AbilityType.Betrayal_SetArmadaMission:
                ArmadaManagementWindow.Instance.ReceiveNotificationThatRequestHasBeenProcessed(QueuedAbilityUse.AbilityTypeData.Type, innerResult);
                break;
        }

        // On the generating process, the inner outcome becomes the recorded result that replaying
        // processes later receive.
        if (Result.IsBeingGeneratedByThisProcess)
            Result.ResultType = innerResult;
        else
        {
            // Replay disagreed with the recorded outcome. An ability type can list result codes
            // that are acceptable divergences, and for those the recorded outcome is returned
            // unchanged. Any other mismatch returns
            // ExceptionOccurredDoNotEchoUnderAnyCircumstances, and in developer mode it also
            // raises an assertion naming both codes. Example: the recorded result is Success but
            // replay got NodeNotFound; if NodeNotFound is not in the list, the exception code is
            // returned.
            if (Result.ResultType != innerResult)
            {
                bool doNotKickForThis = QueuedAbilityUse.AbilityTypeData.ResultTypesThatDoNotRepresentBugsIfPlaybackReturnsThemInsteadOfWhatGenerationReturned.Contains(innerResult);
                if (!doNotKickForThis)
                {
                    if (Game.Instance.IsDeveloperMode)
                        ZenmevelDebugging.ProcessAssertionFailure("Ability.TryExecute:" + QueuedAbilityUse.AbilityTypeData.Type + ": client's result type '" + innerResult + "' does not match owner's result type '" + Result.ResultType + "'");
                    return AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances;
                }
            }
        }

        // This is the recorded outcome. It equals innerResult except when the mismatch was one of
        // the tolerated divergences.
        return Result.ResultType;
    }
    /// <summary>
    /// Runs one ability against the world. Each check first tests this process's own state and
    /// returns a refusal code if the test fails. On a replaying process, a second test returns the
    /// same code whenever the recorded outcome says the generator was refused for that reason.
    /// Replay therefore stops where generation stopped, even if local state would let it continue.
    /// Cases that break out of the switch reach the connection-state sync at the end and return
    /// Success.
    /// </summary>
    private static AbilityUseResultType TryExecuteInner(QueuedAbilityUse QueuedAbilityUse, AbilityUseResult Result)
    {
        // Type data is looked up again from the queued use's type, and the switch below reads Type
        // from this lookup.
        AbilityTypeData abilityTypeData = GetTypeData(QueuedAbilityUse.AbilityTypeData.Type);
        // This is the account that queued the use. HasFadedOut compares it with the local account,
        // ProcessDisconnectionOfPlayer acts on it, and the connection-state sync after the switch
        // reads or writes it.
        PlayerAccount sendingPlayerAccount =
            World.Instance.GetPlayerAccountByPrimaryID(QueuedAbilityUse.SendingPlayerAccountID);

        try
        {
            switch (abilityTypeData.Type)
            {
                case AbilityType.ChangeSimulationSpeed:
                {
                    // Negative requests are raised to 0, and there is no upper clamp here. A
                    // FloatMagnitude of -2.5 becomes 0, and a FloatMagnitude of 8 stays 8.
                    float target = QueuedAbilityUse.FloatMagnitude;
                    if (target < 0f)
                        target = 0f;
                    World.Instance.SimulationSpeedSetByPlayer = target;
                    break;
                }
                case AbilityType.ChangeCombatSimulationSpeed:
                {
                    // Uses the same clamp as ChangeSimulationSpeed, but writes the combat speed
                    // request instead of the map speed.
                    float target = QueuedAbilityUse.FloatMagnitude;
                    if (target < 0f)
                        target = 0f;
                    World.Instance.CombatSpeedRequestedByPlayer = target;
                    break;
                }
                case AbilityType.SetHomeFleetDestination:
                {
                    // This is the two-step pattern used throughout. The first test refuses on this
                    // process's own state. The second makes a replaying process return the refusal
                    // the generating process recorded, even if its own state has already moved on.
                    if (World.Instance.GetIsInNonSimulationCombat())
                        return AbilityUseResultType.CombatIsTakingPlace;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsTakingPlace)
                        return AbilityUseResultType.CombatIsTakingPlace;

                    MetaMapNode home = World.Instance.GetHomeFleet();
                    if (home == null)
                        return AbilityUseResultType.HomeFleetNotFound;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.HomeFleetNotFound)
                        return AbilityUseResultType.HomeFleetNotFound;

                    // TargetPoint.X carries the destination node's ID, not a coordinate.
                    MetaMapNode destination = World.Instance.FindMetaMapNodeByID(QueuedAbilityUse.TargetPoint.X);
                    if (destination == null)
                        return AbilityUseResultType.NodeNotFound;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.NodeNotFound)
                        return AbilityUseResultType.NodeNotFound;

                    // The home fleet moves only after the combat, home fleet and destination
                    // checks have all passed on both processes.
                    World.Instance.MoveHomeFleet(destination, true, true, true);

                    // With click-to-attack enabled, arriving on a fleet node that still has
                    // defending armadas creates a SurpriseAttackFleet contract against its first
                    // armada. That contract becomes the one the player must fight. Nodes that are
                    // not fleet nodes, or that have no armadas, get nothing.
                    if ( World.Instance.AllowClickToAttackArmadas )
                    {
                        //If attacking enemy nodes is allowed, spawn a contract when we move onto the node.
                        if ( destination.TypeData.IsFleetNode && destination.DefenseArmadas.Count > 0 )
                        {
                            ContractType contractToSpawn = ContractType.SurpriseAttackFleet;
                            Contract contract = Contract.CreateNewOnServerOnly( destination, contractToSpawn, destination.DefenseArmadas[0] );
                            destination.Contracts.Add( contract );
                            World.Instance.PlayerMustFight_Contract = contract;
                        }
                    }

                    break;
                }
                case AbilityType.RepopulateContracts:
                {//Handled as a special case because ContractsWindow hooks and forces its use.
                    // This case has no combat check. The contracts window is refreshed only while
                    // it is drawn, with false, whereas StartContract passes true after its own
                    // repopulate.
                    World.Instance.RepopulateContracts();
                    if ( ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame )
                        ContractsOrPoliticalDealsWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing( false );
                    break;
                }
                case AbilityType.StartContract:
                {
                    if ( World.Instance.GetIsInNonSimulationCombat() )
                        return AbilityUseResultType.CombatIsTakingPlace;
                    if ( !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsTakingPlace )
                        return AbilityUseResultType.CombatIsTakingPlace;

                    // IntMagnitude carries the contract's ID.
                    Contract contract = World.Instance.FindContractByID(QueuedAbilityUse.IntMagnitude);
                    if (contract == null)
                    {
                        return AbilityUseResultType.ContractNotFound;
                    }
                    // The choices the player made when accepting are copied onto the contract
                    // before any branch runs, so the dispatch, outsourcing, completion and combat
                    // paths all see them. OriginPoint.Y is the related node's ID, and the
                    // outsourcing branch later overwrites RelatedNodeID with the original parent
                    // node's ID.
                    contract.RelatedTechType = QueuedAbilityUse.RelatedTech;
                    contract.RelatedNodeType = QueuedAbilityUse.RelatedNodeType;
                    contract.RelatedBuildingType = QueuedAbilityUse.RelatedBuilding;
                    contract.RelatedResourceType = QueuedAbilityUse.RelatedResource;
                    contract.RelatedNodeID = QueuedAbilityUse.OriginPoint.Y;
                    contract.RelatedFirstRace = QueuedAbilityUse.RelatedFirstRace;
                    contract.RelatedSecondRace = QueuedAbilityUse.RelatedSecondRace;
                    contract.RelatedAcutianIndustry = QueuedAbilityUse.RelatedIndustry;
                    contract.RelatedAndorParty = QueuedAbilityUse.RelatedParty;
                    contract.RelatedDisease = QueuedAbilityUse.RelatedDisease;
                    contract.RelatedEvidenceType = QueuedAbilityUse.RelatedEvidenceType;
                    contract.RelatedBribeType = QueuedAbilityUse.RelatedBribeType;
                    contract.RelatedNumber1 = QueuedAbilityUse.RelatedContractQuantity;

                    // There are four mutually exclusive paths, tested in this order: dispatch
                    // contracts, contracts that need outsourcing to a node type, non-combat
                    // missions, and everything else, which leads to combat.
                    if (contract.TypeData.IsDispatch)
                    {
                        // A dispatch becomes the must-fight contract and runs its own start logic,
                        // and the map speed is set to 1.
                        World.Instance.PlayerMustFight_Contract = contract;
                        World.Instance.PlayerMustFight_Contract.DoDispatchStartLogic();
                        World.Instance.SimulationSpeedSetByPlayer = 1f;
                    }
                    else if (contract.TypeData.RequiresOutsourcingType != MetaMapNodeType.None)
                    {
                        // Picks the first node, in the world's search order, that has the required
                        // type, is owned by the player and does not already hold an outsourced
                        // contract. Each node holds at most one, since OutsourcedContract is a
                        // single reference.
                        MetaMapNode outsourcedTo = World.Instance.GetFirstNodeThatMeets(delegate(MetaMapNode node)
                        {
                            if (node.TypeData.Type != contract.TypeData.RequiresOutsourcingType)
                                return false;
                            if (!node.GetIsPlayerOwned(true))
                                return false;
                            if (node.OutsourcedContract != null)
                                return false;

                            return true;
                        });
                        if (outsourcedTo != null)
                        {
                            // Client race and original node ID are taken from the old parent
                            // before the contract is reparented, because ParentNode is replaced a
                            // few lines later. The contract then leaves the old node's list and is
                            // reached only through OutsourcedContract. The remaining time is the
                            // type's effective outsourcing months.
                            contract.ClientRace = contract.ParentNode.Owner.Type;
                            contract.RelatedNodeID = contract.ParentNode.PrimaryKeyID;
                            outsourcedTo.OutsourcedContract = contract;
                            contract.ParentNode.Contracts.Remove(contract);
                            contract.ParentNode = outsourcedTo;
                            outsourcedTo.OutsourcedContractRemainingTime = contract.TypeData.GetEffectiveOutSourcingMonths();
                        }
                        // The contracts window closes whether or not a node was found. With no
                        // eligible node, the contract stays on its original node, changed only by
                        // the copied fields.
                        ContractsOrPoliticalDealsWindow.Instance.Close(false);
                    }
                    else if (contract.GetIsNonCombatMission())
                    {
                        //This covers all non-combat contracts.  First up was the Hrosgump mission.
                        contract.DoCompletionLogic(ContractConclusionType.Won, false, false, ConsequenceType.None);
                    }
                    else
                    {
                        // Combat contracts split two ways. The listed types spawn a separate fight
                        // contract on newly created nodes, and every other type starts a combat
                        // encounter directly.
                        switch (contract.TypeData.Type)
                        {
                            case ContractType.FindAndDestroyPirateBaseWithHelp:
                            case ContractType.AttackAFAOnFederationPlanet:
                            case ContractType.AttackAFAOnNonFederationPlanet:
                            case ContractType.RaidPirateConvoyForLootWithHelp:
                            case ContractType.SearchNearbyIceBeltForHydralTechnology:
                            case ContractType.SearchNearbyAsteroidBeltForHydralTechnology:
                            {
                                // Spawning happens only when no must-fight contract is set.
                                // Otherwise this case does nothing, the contract stays where it
                                // is, and the ability still returns Success.
                                if (World.Instance.PlayerMustFight_Contract == null)
                                {
                                    // nodesToRemove collects every node created for the spawned
                                    // fight so that all of them can be tied to the new contract's
                                    // ID at the end. nodeToAdd is the node that will hold the new
                                    // contract. Leaving nodeToAdd null, or contractToSpawn at
                                    // None, cancels the spawn.
                                    List<MetaMapNode> nodesToRemove = new List<MetaMapNode>();
                                    MetaMapNode nodeToAdd = null;
                                    ContractType contractToSpawn = ContractType.None;
                                    switch (contract.TypeData.Type)
                                    {
                                        case ContractType.FindAndDestroyPirateBaseWithHelp:
                                        {
                                            // Nothing is spawned when the world has no pirate
                                            // bases, or when no pirate base race is available for
                                            // the client race.
                                            if (World.Instance.PirateBases.Count <= 0)
                                            {
                                                nodeToAdd = null;
                                                contractToSpawn = ContractType.None;
                                            }
                                            else
                                            {
                                                RaceType clientRace = contract.GetClientOrParentNodeRace();
                                                RaceType pRace = World.Instance.GetRandomPirateBaseRace(clientRace);
                                                if (pRace == RaceType.None)
                                                {
                                                    nodeToAdd = null;
                                                    contractToSpawn = ContractType.None;
                                                }
                                                else
                                                {
                                                    // The spawn point is drawn from the world's
                                                    // potential pirate spawn points using
                                                    // PermanentRandom. Next's upper bound is exclusive,
                                                    // so any index in the list can be picked.
                                                    Vector2 pLoc = World.Instance.PotentialPirateSpawnPoints[Configuration.PermanentRandom.Next(0, World.Instance.PotentialPirateSpawnPoints.Count)].ToVector2();

                                                    nodesToRemove.Add(nodeToAdd = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.PirateBaseFleet, pLoc, pRace.GetData()));
                                                    // pPower is an out argument, so
                                                    // GetStandardPirateArmadaPower must assign it, and
                                                    // the initial 10 is always replaced.
                                                    int pPower = 10;
                                                    World.Instance.GetStandardPirateArmadaPower( out pPower );
                                                    nodeToAdd.AddDefenseArmada(
                                                        World.Instance.CreateNewPirateArmada(pPower));

                                                    // Inside this case the type is always
                                                    // FindAndDestroyPirateBaseWithHelp, so
                                                    // ActuallyAttackPirateBase is chosen.
                                                    if (contract.TypeData.Type == ContractType.FindAndDestroyPirateBaseWithHelp)
                                                        contractToSpawn = ContractType.ActuallyAttackPirateBase;
                                                    else
                                                        contractToSpawn = ContractType.ActualFight_RaidPirateConvoyForLootWithHelp;

                                                    // The allied attack fleet is topped up to at least
                                                    // three quarters of the pirate power, and never
                                                    // below 20. Example: pPower 40 gives 30, while
                                                    // pPower 16 gives 12, which is raised to 20.
                                                    int minPowerLevel = (pPower * 3) / 4;
                                                    if (minPowerLevel < 20)
                                                        minPowerLevel = 20;

                                                    // An allied AttackFleet node appears only when there
                                                    // is a client race. It sits at the pirate base's
                                                    // location and holds a new race armada, raised to
                                                    // minPowerLevel and then boosted by influence. It is
                                                    // scheduled to auto-resolve against the pirate base.
                                                    if (clientRace != RaceType.None)
                                                    {
                                                        MetaMapNode attackFleetNode;
                                                        nodesToRemove.Add(attackFleetNode = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.AttackFleet,
                                                            nodeToAdd.Location, clientRace.GetData()));
                                                        Armada armada = clientRace.GetData().State.CreateNewRaceArmada();
                                                        attackFleetNode.AddDefenseArmada(armada);

                                                        if (armada.BasePowerLevel < minPowerLevel)
                                                            armada.AddPower(minPowerLevel - armada.BasePowerLevel);
                                                        // Influence is read as a percentage. Example:
                                                        // Influence 50 on a base power of 30 gives a
                                                        // modifier of 0.5 and floor(15) = 15 extra power,
                                                        // for 45. Zero or negative influence adds nothing.
                                                        float influenceMod = clientRace.GetData().State.Influence / 100f;
                                                        if (influenceMod > 0)
                                                        {
                                                            int powerToAdd = Mathf.FloorToInt(armada.BasePowerLevel * influenceMod);
                                                            if (powerToAdd > 0)
                                                                armada.AddPower(powerToAdd);
                                                        }
                                                        attackFleetNode.ScheduleAutoResolveCombatAgainst(nodeToAdd);
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                        case ContractType.AttackAFAOnFederationPlanet:
                                        case ContractType.AttackAFAOnNonFederationPlanet:
                                        {
                                            // The AFA fleet node is created at the contract's own
                                            // node and owned by that node's owner.
                                            nodesToRemove.Add(nodeToAdd = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.AFAFleet,
                                                contract.ParentNode.Location, contract.ParentNode.Owner));
                                            // combatPower is 2 plus one per 10 insurgents, clamped
                                            // to the range 2 to 5. Example: 25 insurgents gives 2
                                            // + 2 = 4, and 70 gives 9, which is clamped to 5.
                                            int combatPower = 2;
                                            combatPower += Mathf.FloorToInt(contract.ParentNode.Stockpile[StockpileItemType.AntiFederationInsurgents] / 10f);
                                            if (combatPower < 2)
                                                combatPower = 2;
                                            if (combatPower > 5)
                                                combatPower = 5;
                                            // The fleet gets one pirate-style armada at the
                                            // owner's average base armada power, raised to at
                                            // least 10.
                                            int pPower = nodeToAdd.Owner.State.GetAverageBaseArmadaPower();
                                            if (pPower < 10)
                                                pPower = 10;
                                            nodeToAdd.PopulateAsPirateEsqueFleet(1, pPower);
                                            contractToSpawn = ContractType.ActualFight_AttackAFA;
                                            break;
                                        }
                                        case ContractType.RaidPirateConvoyForLootWithHelp:
                                        {
                                            if (World.Instance.PirateBases.Count <= 0)
                                            {
                                                nodeToAdd = null;
                                                contractToSpawn = ContractType.None;
                                            }
                                            else
                                            {
                                                // This follows the same construction as the pirate
                                                // base case above. Here the type is always
                                                // RaidPirateConvoyForLootWithHelp, so the type check
                                                // below picks
                                                // ActualFight_RaidPirateConvoyForLootWithHelp.
                                                RaceType clientRace = contract.GetClientOrParentNodeRace();
                                                RaceType pRace = World.Instance.GetRandomPirateBaseRace(clientRace);
                                                if (pRace == RaceType.None)
                                                {
                                                    nodeToAdd = null;
                                                    contractToSpawn = ContractType.None;
                                                }
                                                else
                                                {
                                                    Vector2 pLoc = World.Instance.PotentialPirateSpawnPoints[Configuration.PermanentRandom.Next(0, World.Instance.PotentialPirateSpawnPoints.Count)].ToVector2();

                                                    nodesToRemove.Add(nodeToAdd = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.PirateBaseFleet, pLoc, pRace.GetData()));
                                                    int pPower = 10;
                                                    World.Instance.GetStandardPirateArmadaPower( out pPower );
                                                    nodeToAdd.AddDefenseArmada(
                                                        World.Instance.CreateNewPirateArmada(pPower));

                                                    if (contract.TypeData.Type == ContractType.FindAndDestroyPirateBaseWithHelp)
                                                        contractToSpawn = ContractType.ActuallyAttackPirateBase;
                                                    else
                                                        contractToSpawn = ContractType.ActualFight_RaidPirateConvoyForLootWithHelp;

                                                    // Same minimum as above: three quarters of pPower,
                                                    // at least 20. Example: pPower 100 gives 75.
                                                    int minPowerLevel = (pPower * 3) / 4;
                                                    if (minPowerLevel < 20)
                                                        minPowerLevel = 20;

                                                    if (clientRace != RaceType.None)
                                                    {
                                                        MetaMapNode attackFleetNode;
                                                        nodesToRemove.Add(attackFleetNode = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.AttackFleet,
                                                            nodeToAdd.Location, clientRace.GetData()));
                                                        Armada armada = clientRace.GetData().State.CreateNewRaceArmada();
                                                        attackFleetNode.AddDefenseArmada(armada);

                                                        if (armada.BasePowerLevel < minPowerLevel)
                                                            armada.AddPower(minPowerLevel - armada.BasePowerLevel);
                                                        // Same influence boost as above. Example: Influence
                                                        // 20 on a base power of 50 adds floor(10) = 10.
                                                        float influenceMod = clientRace.GetData().State.Influence / 100f;
                                                        if (influenceMod > 0)
                                                        {
                                                            int powerToAdd = Mathf.FloorToInt(armada.BasePowerLevel * influenceMod);
                                                            if (powerToAdd > 0)
                                                                armada.AddPower(powerToAdd);
                                                        }
                                                        attackFleetNode.ScheduleAutoResolveCombatAgainst(nodeToAdd);
                                                    }
                                                }
                                            }
                                            break;
                                        }
                                        case ContractType.SearchNearbyIceBeltForHydralTechnology:
                                        case ContractType.SearchNearbyAsteroidBeltForHydralTechnology:
                                        {
                                            // Candidate races are those from Acutian up to Length
                                            // that are piratical and spacefaring, each with equal
                                            // weight. Draws are made without replacement, so the
                                            // salvage fleet and up to two pirate fleets all belong
                                            // to different races.
                                            ZenmevelRandomDrawBag<RaceType> candidates = new ZenmevelRandomDrawBag<RaceType>();
                                            for ( RaceType race = RaceType.Acutian; race < RaceType.Length; race++ )
                                            {
                                                RaceTypeData raceData = race.GetData();
                                                if (!raceData.IsNotPiratical && !raceData.State.IsNotSpacefaring)
                                                    candidates.AddItem(race, 1);
                                            }

                                            // No candidate race means no spawn. The break leaves
                                            // this case with nodeToAdd null.
                                            if (!candidates.GetHasItems())
                                            {
                                                nodeToAdd = null;
                                                contractToSpawn = ContractType.None;
                                                break;
                                            }

                                            RaceType raceToUse = candidates.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
                                            // The salvage fleet is placed at the home fleet's
                                            // location with three pirate armadas of power 10.
                                            nodesToRemove.Add(nodeToAdd = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.PirateSalvageFleet,
                                                    World.Instance.GetHomeFleet().Location, raceToUse.GetData()));
                                            nodeToAdd.AddDefenseArmada(World.Instance.CreateNewPirateArmada(10));
                                            nodeToAdd.AddDefenseArmada(World.Instance.CreateNewPirateArmada(10));
                                            nodeToAdd.AddDefenseArmada(World.Instance.CreateNewPirateArmada(10));

                                            // Up to two more pirate fleets of power 10 are placed
                                            // at the salvage fleet and scheduled to auto-resolve
                                            // against it. Fewer are made when the bag runs out;
                                            // with two candidate races, only one extra fleet
                                            // appears.
                                            for ( int i = 0; i < 2; i++ )
                                            {
                                                if (!candidates.GetHasItems())
                                                    break;

                                                RaceType raceToUse2 = candidates.PickRandomItemAndDoNotReplace(World.Instance.CombatRandom);
                                                MetaMapNode pirateFleetNode;
                                                nodesToRemove.Add(pirateFleetNode = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.PirateFleet,
                                                        nodeToAdd.Location, raceToUse2.GetData()));
                                                pirateFleetNode.PopulateAsPirateEsqueFleet(1, 10);
                                                pirateFleetNode.ScheduleAutoResolveCombatAgainst(nodeToAdd);
                                            }

                                            // The fight contract matches the search type: an
                                            // asteroid belt search spawns the asteroid fight, and
                                            // any other search spawns the ice belt fight.
                                            contractToSpawn = contract.TypeData.Type == ContractType.SearchNearbyAsteroidBeltForHydralTechnology ?
                                                ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology : ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology;
                                            break;
                                        }
                                        // This is reached only when a type listed in the outer
                                        // case has no inner case here. The catch below turns the
                                        // exception into an assertion and
                                        // ExceptionOccurredDoNotEchoUnderAnyCircumstances.
                                        default:
                                            throw new System.Exception("StartContract has special spawn-another-contract case for " +
                                                contract.TypeData.Type + " but no inner case to tell it what to spawn!");
                                    }

                                    // The spawned contract inherits the reward, client race,
                                    // influence gains and losses, angered race and quest from the
                                    // original. It is created with a null armada argument. It
                                    // takes the original's place, since the original leaves its
                                    // parent node, and becomes the must-fight contract with the
                                    // map speed set to 1.
                                    if (nodeToAdd != null && contractToSpawn != ContractType.None)
                                    {
                                        Contract newContract = Contract.CreateNewOnServerOnly(nodeToAdd, contractToSpawn, null);
                                        newContract.CreditReward = contract.CreditReward;
                                        newContract.ClientRace = contract.ClientRace;
                                        newContract.IsInfluenceLostWithAllSpacefaring = contract.IsInfluenceLostWithAllSpacefaring;
                                        newContract.InfluenceToGainWithClient = contract.InfluenceToGainWithClient;
                                        newContract.ClientRaceInfluenceType = contract.ClientRaceInfluenceType;
                                        newContract.InfluenceToLoseWithAngered = contract.InfluenceToLoseWithAngered;
                                        newContract.RaceToAnger = contract.RaceToAnger;
                                        newContract.RaceToAngerInfluenceType = contract.RaceToAngerInfluenceType;
                                        newContract.RelatedQuest = contract.RelatedQuest;
                                        nodeToAdd.Contracts.Add(newContract);
                                        contract.ParentNode.Contracts.Remove(contract);

                                        World.Instance.PlayerMustFight_Contract = newContract;

                                        World.Instance.SimulationSpeedSetByPlayer = 1f;

                                        // Tags every node created above with the new contract's
                                        // ID, so these nodes are removed once that contract is no
                                        // longer present.
                                        for (int i = 0; i < nodesToRemove.Count; i++)
                                            nodesToRemove[i].ShouldBeRemovedWhenContractIDNoLongerPresent = newContract.PrimaryKeyID;
                                    }
                                }
                                break;
                            }
                            default:
                            {
                                // Unless the contract type ignores armadas, the target node needs
                                // an AI-side armada to fight. If it has none, either an emergency
                                // reserve armada is built from the node's reserve squadrons, with
                                // power floored (7.6 gives 7), or the contract is refused with
                                // ContractTargetNotFound. Helper_DoEndOfCombatLogic removes
                                // emergency armadas after the fight.
                                if (!contract.TypeData.ParentNodeIgnoresArmadas)
                                {
                                    if (contract.GetFirstAISideArmada() == null)
                                    {
                                        if (contract.TypeData.ParentNodeLaunchesEmergencyReserveSquadronsIfNoDefenseArmada)
                                        {
                                            Armada emergencyArmada = Armada.Create(ShipType.InvisibleSpot);
                                            emergencyArmada.IsEmergencyReserveSquadronArmada = true;
                                            emergencyArmada.AddPower(Mathf.FloorToInt(
                                                    contract.ParentNode.EmergencyReserveSquadrons));
                                            contract.ParentNode.AddDefenseArmada(emergencyArmada);
                                        }
                                        else
                                            return AbilityUseResultType.ContractTargetNotFound;
                                    }
                                }

                                // The home fleet's flagship data must exist before an encounter is
                                // built.
                                PlayerShipMetaGameData flagship = World.Instance.HomeFleet;
                                if (flagship == null)
                                    return AbilityUseResultType.ShipNotFound;

                                // The battlefield defaults to empty space with iceyness 0. When
                                // the fleet is docked at a planet that has a combat location, that
                                // location is used, and iceyness is SpaceJunkBuildup / 100 in
                                // integer division, capped at 10. So 750 gives 7, and 1500 gives
                                // 15, capped to 10. Docking anywhere else picks the military or
                                // non-military outpost setting.
                                CombatLocationType location = CombatLocationType.EmptySpace;
                                int iceyness = 0;
                                MetaMapNode homeNode = World.Instance.GetHomeFleet();
                                MetaMapNode dockedNode = World.Instance.GetHomeFleetDockedNode(true, false);
                                if ( dockedNode != null )
                                {
                                    if (dockedNode.PlanetTypeData != null && dockedNode.PlanetTypeData.CombatLocationType != CombatLocationType.None)
                                    {
                                        location = dockedNode.PlanetTypeData.CombatLocationType;
                                        iceyness = dockedNode.SpaceJunkBuildup / 100;
                                        if (iceyness > 10)
                                            iceyness = 10;
                                    }
                                    else
                                    {
                                        if (dockedNode.TypeData.Type == MetaMapNodeType.MilitaryOutpost)
                                            location = CombatLocationType.NearMilitaryOutpost;
                                        else
                                            //aid stations count as non-military outposts
                                            location = CombatLocationType.NearNonMilitaryOutpost;
                                    }
                                }

                                // The home node's position is tested for belts only while the
                                // location is still empty space. The asteroid belt is tested
                                // first, so a point inside both counts as asteroid belt.
                                if (location == CombatLocationType.EmptySpace)
                                {
                                    if (World.Instance.GetIsPointInAsteroidBelt(homeNode.Location))
                                    {
                                        location = CombatLocationType.AsteroidBelt;
                                    }
                                }
                                if (location == CombatLocationType.EmptySpace)
                                {
                                    if (World.Instance.GetIsPointInIceBelt(homeNode.Location))
                                    {
                                        location = CombatLocationType.IceBelt;
                                    }
                                }
                                // ExposedConflict is used when the contract type lists no
                                // scenarios. Otherwise one is drawn uniformly with
                                // PermanentRandom.
                                ScenarioType scenario = ScenarioType.ExposedConflict;
                                if (contract.TypeData.Scenarios.Count > 0)
                                    scenario = contract.TypeData.Scenarios[Configuration.PermanentRandom.Next(
                                        0, contract.TypeData.Scenarios.Count)];

                                // The AI side is the scenario's first AI side type, and it is
                                // passed to the encounter.
                                CombatSideType aiSide = scenario.GetData().FirstAISideType;

                                // The quest type decides how other nodes are drawn into the fight.
                                // The listed quest types pull armadas from antagonist races, and
                                // every other value, including no quest, searches the map around
                                // the contract's node.
                                QuestType quest = contract.RelatedQuest == null ? QuestType.None : contract.RelatedQuest.Type;

                                List<MetaMapNode> involvedNodes = new List<MetaMapNode>();
                                switch (quest)
                                {
                                    case QuestType.ExamineHydralTechToGainNewTech:
                                    case QuestType.TransferRCI_Economic:
                                    case QuestType.TransferRCI_Medical:
                                    case QuestType.TransferRCI_Environmental:
                                    case QuestType.TransferRCI_PublicOrder:
                                    case QuestType.JointBombingRun:
                                    case QuestType.JointGroundInvasion:
                                    {
                                        // Only the first antagonist race contributes, with one
                                        // armada pulled toward the contract node's location. A
                                        // null armada means none was available, and nothing is
                                        // added.
                                        if (contract.RelatedQuest.AntagonistRaces.Count > 0)
                                        {
                                            Armada armada = contract.RelatedQuest.AntagonistRaces[0].GetData().State.YoinkSplitOrCreateArmadaForQuest(
                                                contract.ParentNode.Location.ToZenmevelPoint());
                                            if (armada == null)
                                                break;
                                            involvedNodes.Add(armada.ParentNode);
                                        }
                                        break;
                                    }
                                    case QuestType.SpacefaringThroughDestruction:
                                    {
                                        // Each antagonist race is asked twice, so up to two
                                        // armadas per race can join. Null results are skipped.
                                        for( int i = 0; i < contract.RelatedQuest.AntagonistRaces.Count; i++ )
                                        {
                                            for (int j = 0; j < 2; j++)
                                            {

                                                Armada armada = contract.RelatedQuest.AntagonistRaces[i].GetData().State.YoinkSplitOrCreateArmadaForQuest(
                                                    contract.ParentNode.Location.ToZenmevelPoint());
                                                if (armada == null)
                                                    continue;
                                                involvedNodes.Add(armada.ParentNode);
                                            }
                                        }
                                        break;
                                    }
                                    default:
                                        {
                                            // maxNodes includes the contract's own node, which is
                                            // added first and removed again after the search.
                                            // wantXMoreNodesThatAreAttackingMainNode is how many
                                            // of the pulled-in nodes must be ones already
                                            // scheduled to attack that node.
                                            int maxNodes = scenario.GetData().MaxInvolvedNodes;
                                            int wantXMoreNodesThatAreAttackingMainNode = scenario.GetData().TryForXInvolvedNodesAttackingMainNode;
                                            switch (contract.TypeData.Type)
                                            {
                                                case ContractType.HelpDefendAgainstInvaderArmadas_NonPlayerPlanet:
                                                case ContractType.HelpDefendAgainstInvaderArmadas_PlayerPlanet:
                                                    // Both defend contracts want four attackers on the
                                                    // node.
                                                    wantXMoreNodesThatAreAttackingMainNode = 4;
                                                    break;
                                                case ContractType.HelpInvaderArmadasWithAttack:
                                                    // Example: with 3 armadas on the node and 1 already
                                                    // attacking, 4 is capped to 3, then lowered to 2
                                                    // because 3 > 1. With no armadas the value becomes 0
                                                    // and is raised back to 1.
                                                    wantXMoreNodesThatAreAttackingMainNode = 4;
                                                    //find how many we have
                                                    int numberOfArmadas = contract.ParentNode.DefenseArmadas.Count;
                                                    //find how many are already attacking
                                                    int numberAlreadyAttackingMe = contract.ParentNode.GetNumberOfArmadasAttackingMe();
                                                    //ensure we have at least one coming for sure
                                                    if (wantXMoreNodesThatAreAttackingMainNode > numberOfArmadas)
                                                        wantXMoreNodesThatAreAttackingMainNode = numberOfArmadas;
                                                    if (numberOfArmadas > numberAlreadyAttackingMe)
                                                        wantXMoreNodesThatAreAttackingMainNode--;
                                                    if (wantXMoreNodesThatAreAttackingMainNode < 1)
                                                        wantXMoreNodesThatAreAttackingMainNode = 1;
                                                    break;
                                            }

                                            involvedNodes.Add(contract.ParentNode);
                                            // Each pass scans every node once. A node joins if it
                                            // is not destroyed, has armadas, is not already
                                            // included, and should be pulled into combat with any
                                            // node already included. Nodes added earlier in a pass
                                            // count for later ones, so chains can form within one
                                            // pass. While attackers are still wanted, only nodes
                                            // scheduled to auto-resolve against the contract's
                                            // node qualify, and each one lowers the count.
                                            while ( involvedNodes.Count < maxNodes )
                                            {
                                                //search for nodes within the world
                                                //that would be nearby, and see if any of them
                                                //are within 10 ticks of one of hte other ones
                                                //we've set

                                                bool foundAnyNewOnes = false;

                                                World.Instance.DoForNodesMeeting(null, delegate (MetaMapNode node)
                                                {//Processor

                                                    //don't pull in dead things, obviously
                                                    if (node.GetHasBeenDestroyed())
                                                        return;
                                                    //if it doesn't even have armadas, then forget it
                                                    if (node.DefenseArmadas.Count <= 0)
                                                        return;

                                                    //if already in there, ignore
                                                    for (int i = 0; i < involvedNodes.Count; i++)
                                                    {
                                                        MetaMapNode other = involvedNodes[i];
                                                        if (other == node)
                                                            return;
                                                    }

                                                    bool meetsCriteria = false;
                                                    for (int i = 0; i < involvedNodes.Count; i++)
                                                    {
                                                        if (node.GetShouldBePulledIntoCombatInvolving(involvedNodes[i]))
                                                        {
                                                            meetsCriteria = true;
                                                            break;
                                                        }
                                                    }
                                                    if (!meetsCriteria)
                                                        return;

                                                    if (wantXMoreNodesThatAreAttackingMainNode > 0)
                                                    {
                                                        //only pull in others that are coming to the same node
                                                        if (node.ScheduledAutoResolveCombatWithNodeID != contract.ParentNode.PrimaryKeyID)
                                                            return;
                                                        wantXMoreNodesThatAreAttackingMainNode--;
                                                    }

                                                    involvedNodes.Add(node);
                                                    foundAnyNewOnes = true;
                                                });

                                                // A pass that adds nothing first drops the attacker
                                                // requirement and tries again with any qualifying
                                                // node. A second empty pass ends the search, as does
                                                // reaching maxNodes.
                                                if (!foundAnyNewOnes)
                                                {
                                                    if (wantXMoreNodesThatAreAttackingMainNode > 0)
                                                        wantXMoreNodesThatAreAttackingMainNode = 0;
                                                    else
                                                    {
                                                        //don't infinitely loop in here
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        break;
                                }

                                //clear out the main node
                                involvedNodes.Remove(contract.ParentNode);

                                // The notification hook runs before the encounter exists. The
                                // background is picked by the location's gravity well intensity.
                                // The encounter receives the contract, scenario, AI side, the
                                // other involved nodes, the location and iceyness.
                                NotificationTypeData.Hook_CombatJustAboutToStart(scenario, contract.TypeData.Type);
                                CombatEncounter.Create(World.Instance.GetRandomCombatBackgroundName(
                                        location.GetData().GravWellIntensity),
                                    contract, scenario, aiSide, involvedNodes,
                                    location, iceyness);
                                break;
                            }
                        }
                    }

                    // This runs after every StartContract path that did not return early,
                    // including those that spawned nothing. The contracts and politics windows are
                    // refreshed only while they are drawn.
                    World.Instance.RepopulateContracts();
                    if ( ContractsOrPoliticalDealsWindow.Instance.ShouldBeDrawnNextGUIFrame )
                        ContractsOrPoliticalDealsWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing( true );
                    if ( PoliticsWindow.Instance.ShouldBeDrawnNextGUIFrame )
                        PoliticsWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
                    break;
                }
                case AbilityType.AbandonContract:
                {
                    if ( World.Instance.GetIsInNonSimulationCombat() )
                        return AbilityUseResultType.CombatIsTakingPlace;
                    if ( !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsTakingPlace )
                        return AbilityUseResultType.CombatIsTakingPlace;

                    // Abandoning acts on the current must-fight contract, not on a contract ID
                    // from the queued use.
                    Contract contract = World.Instance.PlayerMustFight_Contract;
                    if (contract == null)
                        return AbilityUseResultType.ContractNotFound;

                    // A dispatch is only flagged as cancelled. Any other contract is torn down at
                    // once by DoAbandonContract.
                    if ( contract.TypeData.IsDispatch )
                        contract.DispatchHasBeenCancelled = true;
                    else
                        DoAbandonContract();
                    break;
                }
                case AbilityType.EndCombat:
                {
                    if ( !World.Instance.GetIsInNonSimulationCombat() )
                        return AbilityUseResultType.CombatIsNotTakingPlace;
                    if ( !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsNotTakingPlace )
                        return AbilityUseResultType.CombatIsNotTakingPlace;

                    // RelatedBool asks to abandon the contract. It is forced to false for
                    // scenarios whose post-combat cost grows with surviving enemy flagship health,
                    // and whenever auto-resolve reached a conclusion. The same value tells
                    // Helper_DoEndOfCombatLogic that the battle never really started, which makes
                    // it skip completion logic, month costs and contract removal.
                    bool abandonContract = QueuedAbilityUse.RelatedBool;
                    if ( World.Instance.CurrentCombat.Scenario.GetData().PostCombatCostIncreasesBySurvivingEnemyFlagshipHealth )
                        abandonContract = false;//always on a player escape
                    // An auto-resolved fight was fought, even when it was resolved on the first turn.
                    if ( World.Instance.CurrentCombat.AutoResolveResult != ContractConclusionType.NotConcluded )
                        abandonContract = false;

                    // Ship and contract are read before the helper runs, because the helper sets
                    // CurrentCombat to null.
                    Ship playerShip = World.Instance.CurrentCombat.PlayerShip;
                    Contract contract = World.Instance.CurrentCombat.RelatedContract;

                    // Unknown from the helper means carry on. Any other value, such as
                    // AbortSimulationImmediately after the flagship is lost, is returned at once
                    // and skips the abandon, redocking and zoom below.
                    AbilityUseResultType result = Helper_DoEndOfCombatLogic( playerShip, contract, abandonContract );
                    if ( result != AbilityUseResultType.Unknown )
                        return result;

                    // Abandoning happens only when the ended combat's contract is still the
                    // must-fight contract.
                    if (abandonContract &&
                        World.Instance.PlayerMustFight_Contract != null && World.Instance.PlayerMustFight_Contract == contract )
                            DoAbandonContract();

                    // If the home fleet ends up undocked, it moves to the nearest dockable node
                    // when one exists; otherwise it stays where it is.
                    if ( World.Instance.GetHomeFleetDockedNode(false, false) == null )
                    {
                        MetaMapNode node = World.Instance.GetHomeFleet();
                        if ( node != null )
                        {
                            MetaMapNode nearestDock = node.GetNearestDockableNode();

                            if ( nearestDock != null )
                                World.Instance.MoveHomeFleet(nearestDock, false, false, false);
                        }
                    }
                        
                    // Camera zoom returns to 1 after the combat ends.
                    Game.Instance.SetZoomWithSpeed( 1f, true, true, 0f );
                    break;
                }
                case AbilityType.TriggerPlayerShipMoveAndAttack:
                {
                    if ( !World.Instance.GetIsInNonSimulationCombat() )
                        return AbilityUseResultType.CombatIsNotTakingPlace;
                    if ( !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsNotTakingPlace )
                        return AbilityUseResultType.CombatIsNotTakingPlace;

                    // Orders are refused while the previous turn's action display is still
                    // counting down.
                    if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;

                    if (World.Instance.CurrentCombat.PlayerShip == null)
                        return AbilityUseResultType.ShipNotFound;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ShipNotFound)
                        return AbilityUseResultType.ShipNotFound;

                    // The weapon picked by SwitchPlayerDirectedWeapon becomes the one in use once
                    // a move and attack is committed.
                    World.Instance.HomeFleet.LastDirectFireWeaponIndex = World.Instance.HomeFleet.NextDirectFireWeaponIndex;

                    // OriginPoint is the aim point, IntMagnitude is cast to PlayerAttackMode, and
                    // FloatMagnitude is the attack angle in degrees.
                    World.Instance.CurrentCombat.PlayerCurrentlyDirectFiringAt = QueuedAbilityUse.OriginPoint;
                    World.Instance.CurrentCombat.PlayerCurrentAttackMode = (PlayerAttackMode)QueuedAbilityUse.IntMagnitude;
                    World.Instance.CurrentCombat.PlayerCurrentAttackAngleDegrees = QueuedAbilityUse.FloatMagnitude;

                    // Targets are rebuilt from the ship IDs in IntsList. IDs with no ship in this
                    // combat are dropped, so the target list can be shorter than IntsList.
                    World.Instance.CurrentCombat.PlayerCurrentlyFiringAtShips.Clear();
                    for (int i = 0; i < QueuedAbilityUse.IntsList.Count; i++)
                    {
                        Ship otherShip = World.Instance.CurrentCombat.GetShipByID( QueuedAbilityUse.IntsList[i] );
                        if (otherShip != null)
                            World.Instance.CurrentCombat.PlayerCurrentlyFiringAtShips.Add(otherShip);
                    }

                    // Old flock orders are cleared, then one Move order is queued per point in
                    // PointsList, in list order.
                    World.Instance.CurrentCombat.PlayerShip.Flock.ClearOrders();

                    for (int i = 0; i < QueuedAbilityUse.PointsList.Count; i++)
                    {
                        FlockOrder flockOrder = FlockOrder.Create_Move(FlockOrderType.Move, QueuedAbilityUse.PointsList[i]);
                        World.Instance.CurrentCombat.PlayerShip.Flock.QueueOrder( flockOrder );
                    }
                    // Power levels and before-turn logic run last, after the targets and move
                    // orders are all in place.
                    World.Instance.CurrentCombat.SetPlayerPowerLevelsForThisTurnAndAdjustBasedOnActivity();
                    World.Instance.CurrentCombat.DoBeforeTurnLogic();

                    break;
                }
                case AbilityType.DeployDrone:
                {
                    if (World.Instance.CurrentCombat == null)
                        return AbilityUseResultType.CombatIsNotTakingPlace;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsNotTakingPlace)
                        return AbilityUseResultType.CombatIsNotTakingPlace;

                    if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;

                    Ship playerShip = World.Instance.CurrentCombat.PlayerShip;
                    // OriginPoint.X is the index of a system on the player's ship.
                    ShipSystem system = playerShip.GetSystemByIndex( QueuedAbilityUse.OriginPoint.X );
                    if (system == null)
                        return AbilityUseResultType.SystemNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemNotFound)
                        return AbilityUseResultType.SystemNotFound;

                    // Unknown means the drone may be deployed; any other code is a refusal and
                    // becomes the ability's outcome.
                    AbilityUseResultType result = system.GetCanDoDeployDrone(Result);
                    if (result != AbilityUseResultType.Unknown)
                        return result;

                    // Current player ship orders are reset with HoldFire and an ability explosion
                    // is started before the drone deploys, and the charge timer is then set to 0.
                    World.Instance.CurrentCombat.ClearCurrentPlayerShipOrdersAndSetAttackModeIfNotDuringTurnAndSetNextTurnTime(PlayerAttackMode.HoldFire);
                    World.Instance.CurrentCombat.StartAbilityExplosion();
                    system.DoDeployDrone();

                    system.SecondsSpentChargingThisShot = 0;//adding some lag time onto it
                    break;
                }
                case AbilityType.UseDirectUseSystem:
                {
                    if (World.Instance.CurrentCombat == null)
                        return AbilityUseResultType.CombatIsNotTakingPlace;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsNotTakingPlace)
                        return AbilityUseResultType.CombatIsNotTakingPlace;

                    if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;

                    Ship playerShip = World.Instance.CurrentCombat.PlayerShip;
                    ShipSystem system = playerShip.GetSystemByIndex(QueuedAbilityUse.OriginPoint.X);
                    if (system == null)
                        return AbilityUseResultType.SystemNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemNotFound)
                        return AbilityUseResultType.SystemNotFound;

                    // Unknown means the system may be used directly; any other code is returned as
                    // the refusal.
                    AbilityUseResultType result = system.GetCanDoDirectUseLogic(Result);
                    if (result != AbilityUseResultType.Unknown)
                        return result;

                    // Uses the same order as the drone case: reset orders with HoldFire, start the
                    // ability explosion, then run the system's logic.
                    World.Instance.CurrentCombat.ClearCurrentPlayerShipOrdersAndSetAttackModeIfNotDuringTurnAndSetNextTurnTime( PlayerAttackMode.HoldFire );
                    World.Instance.CurrentCombat.StartAbilityExplosion();
                    system.DoDirectUseLogic();
                    break;
                }
                case AbilityType.SwitchPlayerDirectedWeapon:
                {
                    if (World.Instance.CurrentCombat == null)
                        return AbilityUseResultType.CombatIsNotTakingPlace;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsNotTakingPlace)
                        return AbilityUseResultType.CombatIsNotTakingPlace;

                    Ship playerShip = World.Instance.CurrentCombat.PlayerShip;
                    // OriginPoint.X indexes the direct-fire weapons, not all systems, and the
                    // system found must be a direct-fire weapon. There is no turn-playing check,
                    // because this only sets NextDirectFireWeaponIndex, which takes effect when
                    // TriggerPlayerShipMoveAndAttack copies it.
                    ShipSystem system = playerShip.GetDirectFireWeaponByIndex(QueuedAbilityUse.OriginPoint.X);
                    if (system == null || system.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.DirectFireWeapon)
                        return AbilityUseResultType.SystemNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemNotFound)
                        return AbilityUseResultType.SystemNotFound;

                    World.Instance.HomeFleet.NextDirectFireWeaponIndex = QueuedAbilityUse.OriginPoint.X;
                    break;
                }
                case AbilityType.AuthorizeWeaponToFire:
                {
                    if (World.Instance.CurrentCombat == null)
                        return AbilityUseResultType.CombatIsNotTakingPlace;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsNotTakingPlace)
                        return AbilityUseResultType.CombatIsNotTakingPlace;

                    if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;

                    Ship playerShip = World.Instance.CurrentCombat.PlayerShip;
                    ShipSystem system = playerShip.GetSystemByIndex( QueuedAbilityUse.OriginPoint.X );
                    if (system == null)
                        return AbilityUseResultType.SystemNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.SystemNotFound)
                        return AbilityUseResultType.SystemNotFound;

                    // Unknown means the system may fire; otherwise its refusal code is returned.
                    AbilityUseResultType result = system.GetCanBeFired(Result, false);
                    if (result != AbilityUseResultType.Unknown)
                        return result;

                    // Uses the same order as the other system cases, except that the last step
                    // only sets IsAuthorizedToFire.
                    World.Instance.CurrentCombat.ClearCurrentPlayerShipOrdersAndSetAttackModeIfNotDuringTurnAndSetNextTurnTime(PlayerAttackMode.HoldFire);
                    World.Instance.CurrentCombat.StartAbilityExplosion();
                    system.IsAuthorizedToFire = true;

                    break;
                }
                case AbilityType.StartWithdraw:
                {
                    if (World.Instance.CurrentCombat == null)
                        return AbilityUseResultType.CombatIsNotTakingPlace;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsNotTakingPlace)
                        return AbilityUseResultType.CombatIsNotTakingPlace;

                    if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying)
                        return AbilityUseResultType.CannotGiveOrdersToPlayerShipsWhileTurnIsPlaying;

                    // This only marks the withdrawal. Helper_DoEndOfCombatLogic later counts it as
                    // successful once TurnsLeftUntilWithdrawSuccessful has reached 0.
                    World.Instance.CurrentCombat.IsPlayerWithdrawing = true;
                    break;
                }
                case AbilityType.ClearSpecialAbilities:
                {
                    if ( World.Instance.GetIsInNonSimulationCombat() )
                        return AbilityUseResultType.CombatIsTakingPlace;
                    if ( !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsTakingPlace )
                        return AbilityUseResultType.CombatIsTakingPlace;

                    // Removes every special ability from the flagship, and an open customization
                    // window is told to refresh.
                    World.Instance.HomeFleet.SpecialAbilities.Clear();
                    if (FlagshipCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame)
                        FlagshipCustomizationWindow.Instance.HandleNotificationOfChangesFromAbilityProcessing();

                    break;
                }
                case AbilityType.AddSpecialAbility:
                {
                    if ( World.Instance.GetIsInNonSimulationCombat() )
                        return AbilityUseResultType.CombatIsTakingPlace;
                    if ( !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsTakingPlace )
                        return AbilityUseResultType.CombatIsTakingPlace;

                    // IntMagnitude carries the ship system type. The ability is refused when that
                    // system's expansion is not enabled in this world.
                    ShipSystemType shipSystem = (ShipSystemType)QueuedAbilityUse.IntMagnitude;
                    if (!World.Instance.GetIsExpansionEnabled(shipSystem.GetData().AssociatedExpansion))
                        return AbilityUseResultType.RequiresUnavailableExpansion;

                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.RequiresUnavailableExpansion)
                        return AbilityUseResultType.RequiresUnavailableExpansion;

                    World.Instance.HomeFleet.SpecialAbilities.Add(
                        PlayerShipMetaGameData_SpecialAbility.Create(shipSystem));
                    if (FlagshipCustomizationWindow.Instance.ShouldBeDrawnNextGUIFrame)
                        FlagshipCustomizationWindow.Instance.HandleNotificationOfChangesFromAbilityProcessing();
                    break;
                }
                case AbilityType.Bribe:
                {
                    if (World.Instance.GetIsInNonSimulationCombat())
                        return AbilityUseResultType.CombatIsTakingPlace;
                    if (!Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CombatIsTakingPlace)
                        return AbilityUseResultType.CombatIsTakingPlace;

                    // A bribe needs the home fleet docked, and the docked node is passed on to the
                    // bribe's effects.
                    MetaMapNode selectedNode = World.Instance.GetHomeFleetDockedNode(true, false);
                    if (selectedNode == null)
                        return AbilityUseResultType.HomeFleetNotDocked;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.HomeFleetNotDocked)
                        return AbilityUseResultType.HomeFleetNotDocked;

                    // OriginPoint.X carries the bribe type. Values at or below 0, and values at or
                    // above Length, are refused, so Length itself is refused and Length minus 1 is
                    // accepted.
                    BribeType bribe = (BribeType)QueuedAbilityUse.OriginPoint.X;
                    if (bribe <= 0 || bribe >= BribeType.Length)
                        return AbilityUseResultType.BribeTypeInvalid;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.BribeTypeInvalid)
                        return AbilityUseResultType.BribeTypeInvalid;

                    // At least one item of that bribe type must be in the player's inventory.
                    if (World.Instance.PlayerBribeItems[bribe] <= 0)
                        return AbilityUseResultType.BribeTypeNotInInventory;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.BribeTypeNotInInventory)
                        return AbilityUseResultType.BribeTypeNotInInventory;

                    // TargetPoint.X is the ID of the alien being bribed.
                    Alien target = World.Instance.FindAlienByID(QueuedAbilityUse.TargetPoint.X);
                    if (target == null)
                        return AbilityUseResultType.AlienNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.AlienNotFound)
                        return AbilityUseResultType.AlienNotFound;

                    // One item is spent before the effects run. The effects return the popup text,
                    // which is shown with an empty header.
                    World.Instance.PlayerBribeItems[bribe]--;
                    string popupResult = bribe.GetData().DoBribeEffects(target, selectedNode, false);
                    Popup.Instance.Show("", popupResult, false, OptOutType.None);

                    if (BribesWindow.Instance.ShouldBeDrawnNextGUIFrame)
                        BribesWindow.Instance.HandleNotificationOfChangeFromAbilityProcessing();
                    break;
                }
                case AbilityType.Betrayal_ImproveArmadaViaResources:
                case AbilityType.Betrayal_ImproveArmadaViaCredit:
                {
                    // TargetPoint carries the node ID in X and the armada's index on that node in
                    // Y. The index must lie in the range 0 to count minus 1.
                    int nodeID = QueuedAbilityUse.TargetPoint.X;
                    MetaMapNode node = World.Instance.FindMetaMapNodeByID(nodeID);
                    if (node == null)
                        return AbilityUseResultType.NodeNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.NodeNotFound)
                        return AbilityUseResultType.NodeNotFound;

                    int armadaIndex = QueuedAbilityUse.TargetPoint.Y;
                    if (armadaIndex < 0 || armadaIndex >= node.DefenseArmadas.Count)
                        return AbilityUseResultType.ArmadaNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ArmadaNotFound)
                        return AbilityUseResultType.ArmadaNotFound;

                    Armada armada = node.DefenseArmadas[armadaIndex];
                    // An armada with base power 100 or more is refused as full. Each improvement
                    // adds 1 power, paid with 100 Molybdenum from that node's stock or with 1000
                    // credits. The cost is taken only after every check has passed.
                    if (armada.BasePowerLevel >= 100)
                        return AbilityUseResultType.ArmadaAlreadyFull;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ArmadaAlreadyFull)
                        return AbilityUseResultType.ArmadaAlreadyFull;

                    switch (abilityTypeData.Type)
                    {
                        case AbilityType.Betrayal_ImproveArmadaViaResources:
                            if (node.GetStoredResourceAmount(PlanetRawResourceType.Molybdenum) < 100)
                                return AbilityUseResultType.ResourcesInsufficient;
                            if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ResourcesInsufficient)
                                return AbilityUseResultType.ResourcesInsufficient;
                            node.AddToStoredResourceAmount(PlanetRawResourceType.Molybdenum, -100);
                            break;
                        case AbilityType.Betrayal_ImproveArmadaViaCredit:
                            if (World.Instance.Credit < 1000)
                                return AbilityUseResultType.CreditsInsufficient;
                            if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CreditsInsufficient)
                                return AbilityUseResultType.CreditsInsufficient;
                            World.Instance.Credit -= 1000;
                            break;
                    }
                    armada.AddPower(1);
                    break;
                }
                case AbilityType.Betrayal_CreateArmadaViaCredit:
                {
                    // New armadas go to the player race's most compatible owned planet, are capped
                    // by the race's betrayal armada cap, and cost 10000 credits each. Example:
                    // with a cap of 3 and 3 armadas already, the request is refused.
                    MetaMapNode node = World.Instance.PlayerRace.GetData().State.GetMostCompatibleOwnedPlanet();
                    if (node == null)
                        return AbilityUseResultType.NodeNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.NodeNotFound)
                        return AbilityUseResultType.NodeNotFound;

                    if (World.Instance.PlayerRace.GetData().State.GetTotalArmadas() >= World.Instance.PlayerRace.GetData().State.GetBetrayalControlledRaceArmadaCap())
                        return AbilityUseResultType.BetrayalControlledArmadaCapAlreadyReached;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.BetrayalControlledArmadaCapAlreadyReached)
                        return AbilityUseResultType.BetrayalControlledArmadaCapAlreadyReached;

                    if (World.Instance.Credit < 10000)
                        return AbilityUseResultType.CreditsInsufficient;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.CreditsInsufficient)
                        return AbilityUseResultType.CreditsInsufficient;

                    World.Instance.Credit -= 10000;
                    // The new armada is built by the planet owner's race state.
                    node.AddDefenseArmada(node.Owner.State.CreateNewRaceArmada());
                    break;
                }
                case AbilityType.Betrayal_SetArmadaMission:
                {
                    // OriginPoint names the armada as a node ID and an armada index. TargetPoint.X
                    // is the destination node's ID.
                    int nodeID = QueuedAbilityUse.OriginPoint.X;
                    MetaMapNode node = World.Instance.FindMetaMapNodeByID(nodeID);
                    if (node == null)
                        return AbilityUseResultType.NodeNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.NodeNotFound)
                        return AbilityUseResultType.NodeNotFound;

                    int armadaIndex = QueuedAbilityUse.OriginPoint.Y;
                    if (armadaIndex < 0 || armadaIndex >= node.DefenseArmadas.Count)
                        return AbilityUseResultType.ArmadaNotFound;
                    if (Result != null && !Result.IsBeingGeneratedByThisProcess && Result.ResultType == AbilityUseResultType.ArmadaNotFound)
                        return AbilityUseResultType.ArmadaNotFound;

                    Armada armada = node.DefenseArmadas[armadaIndex];

                    int destinationNodeID = QueuedAbilityUse.TargetPoint.X;
                    MetaMapNode destinationNode = World.Instance.FindMetaMapNodeByID(destinationNodeID);

                    // An armada on a node that is not a fleet node, or that shares its node with
                    // others, is first moved into a new AttackFleet node at the same location, so
                    // that only it travels. A lone armada on a fleet node moves its whole node.
                    if (!armada.ParentNode.TypeData.IsFleetNode ||
                            armada.ParentNode.DefenseArmadas.Count > 1)
                    {
                        //we're maneuvering just one from a defense node, so create a new fleet node at the old node's location
                        MetaMapNode newNode = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.AttackFleet,
                            armada.ParentNode.Location, armada.ParentNode.Owner);
                        armada.ParentNode.DefenseArmadas.Remove(armada);
                        newNode.AddDefenseArmada(armada);
                    }
                    armada.ParentNode.SetDestination(destinationNode);
                    break;
                }
                case AbilityType.PlayExitCrossChunkEffectFromMainMenu:
                {
                    // The first calls defer with DeferExecution while the fade plays for the local
                    // player. Once HasFadedOut returns true, the local player queues the exit
                    // effect.
                    if ( !HasFadedOut( QueuedAbilityUse, sendingPlayerAccount, true, true, Result ) )
                        return AbilityUseResultType.DeferExecution;
                    
                    if ( Game.Instance.LocalPlayerAccount == sendingPlayerAccount )
                        Game.Instance.AddQueuedCrossChunkEffect( new CrossChunkEffect( false ) );

                    break;
                }
                case AbilityType.QuitGame:
                case AbilityType.QuitGameAndExitToOS:
                {
                    // The quit abilities also wait for the fade. They return Success directly,
                    // which skips the connection-state sync after the switch.
                    if ( !HasFadedOut( QueuedAbilityUse, sendingPlayerAccount, false, false, Result ) )
                        return AbilityUseResultType.DeferExecution;

                    Game.QuitGameAndTransitionToMainMenu();
                    // QuitGameAndExitToOS also force-closes the game after returning to the main
                    // menu.
                    if ( abilityTypeData.Type == AbilityType.QuitGameAndExitToOS )
                        Game.Instance.ForceClose();

                    return AbilityUseResultType.Success;
                }
                case AbilityType.RenamePlayer:
                {
                    // TargetPlayerAccountID picks the account to rename, not the sender. An
                    // unknown ID changes nothing and still returns Success.
                    PlayerAccount account = World.Instance.GetPlayerAccountByPrimaryID(QueuedAbilityUse.TargetPlayerAccountID);
                    if (account != null)
                        account.Username = QueuedAbilityUse.StringValueToActOn;

                    break;
                }
                case AbilityType.ProcessDisconnectionOfPlayer:
                {
                    PlayerAccount account = sendingPlayerAccount;

                    // On a client, the account is only marked inactive. On the single-player or
                    // multiplayer host, a chat message announces the disconnection and the
                    // account's disconnect handling runs.
                    if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient)
                    {
                        if (account != null)
                            account.ServerSaysThisPlayerAccountIsActiveNonSim = false;
                    }
                    else if (Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost)
                    {//We may not have *actually* disconnected them yet, so do so now
                        if (account != null)
                        {
                            Game.Instance.ComposeAndSendIngameChat( string.Format( Language.Current.GetValue("PlayerDisconnected"), account.GetNameForShowingToOtherPlayers() ) );
                            account.HandleAccountHasDisconnected();
                        }
                    }
                    break;
                }

            }    
        }
        catch (System.Exception e)
        {
            // IntentionallyCausedException passes through unchanged. Any other exception is
            // reported as an assertion with its message and stack trace and becomes
            // ExceptionOccurredDoNotEchoUnderAnyCircumstances. Changes made before the throw are
            // not undone.
            if ( e is IntentionallyCausedException )
                throw;

            ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
            buffer.Add("   ");
            buffer.Add(e.Message);
            buffer.Add("\n\n");
            buffer.Add(e.StackTrace);
            ZenmevelDebugging.ProcessAssertionFailure(buffer.ToString());
            return AbilityUseResultType.ExceptionOccurredDoNotEchoUnderAnyCircumstances;
        }

        // The sending account's connection state travels with the result. The host records the
        // account's real connection flag, a generating non-host records true, and a replaying
        // process copies the recorded value onto the account.
        if (Result.IsBeingGeneratedByThisProcess)
        {
            if (Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost)
                Result.CurrentIsConnectedForRelatedPlayerAccount =
                    sendingPlayerAccount.DoNotReferenceOnClient_IsConnected;
            else
                Result.CurrentIsConnectedForRelatedPlayerAccount = true;
        }
        else
        {
            sendingPlayerAccount.ServerSaysThisPlayerAccountIsActiveNonSim = 
                Result.CurrentIsConnectedForRelatedPlayerAccount;
        }

        return AbilityUseResultType.Success;
    }

    /// <summary>
    /// Tears down an abandoned contract. It removes every pirate base fleet and pirate salvage
    /// fleet node in the world, clears the must-fight node and contract with the note
    /// "(Abandoned!)", clears the standard combat contracts and sets the map speed to 0.
    /// </summary>
    private static void DoAbandonContract()
    {
        for (int i = 0; i < World.Instance.AllMetaMapNodes.Count; i++)
        {
            MetaMapNode node = World.Instance.AllMetaMapNodes[i];
            switch (node.TypeData.Type)
            {
                case MetaMapNodeType.PirateBaseFleet:
                case MetaMapNodeType.PirateSalvageFleet:
                    // i is decremented after the removal so that the element now at index i is
                    // examined next.
                    World.Instance.RemoveNode(i--);
                    break;
            }
        }

        World.Instance.ClearMustFightNodeAndContract(false, "(Abandoned!)");
        World.Instance.ClearAllStandardCombatContracts();
        World.Instance.SimulationSpeedSetByPlayer = 0f;
    }

    /// <summary>
    /// Settles a finished combat. It records flagship damage and ammo, turns armada losses into
    /// power reductions with per-race reports, adds combat statistics, runs contract completion,
    /// repairs the flagship or ends the game, clears the combat and charges months. It returns
    /// Unknown to let EndCombat continue, or AbortSimulationImmediately after the flagship is
    /// destroyed and the game is cleared. IsFromBeforeBattleActuallyStarted skips completion logic,
    /// month costs and contract removal.
    /// </summary>
    private static AbilityUseResultType Helper_DoEndOfCombatLogic( Ship playerShip, Contract relatedContract, bool IsFromBeforeBattleActuallyStarted )
    {
        // The conclusion is read while CurrentCombat still exists, and it is used later for
        // completion and the victory wipe.
        ContractConclusionType result = World.Instance.CurrentCombat.GetCombatConclusion();

        // Auto-resolved combat is detected by an AutoResolved mid-combat consequence. It
        // suppresses the damage-taken and ships-spawned reports below.
        bool isAutoResolvedCombat = false;
        for (int i = 0; i < World.Instance.CurrentCombat.MidCombatConsequences.Count; i++)
        {
            if (World.Instance.CurrentCombat.MidCombatConsequences[i].TypeData.Type == ConsequenceType.AutoResolved)
            {
                isAutoResolvedCombat = true;
                break;
            }
        }

        // Hull damage and ammo spent in combat are carried back to the home fleet's data before
        // repairs are considered.
        if ( playerShip != null )
        {
            World.Instance.HomeFleet.LostHullHealth = playerShip.HullStrengthLost;
            for (int i = 0; i < playerShip.Systems.Count; i++)
            {
                World.Instance.HomeFleet.SetLostAmmoForAbility(playerShip.Systems[i].TypeData.Type, playerShip.Systems[i].SpentAmmunition);
            }
        }


        // These are per-race tallies: armadas destroyed, base power lost, effective power lost,
        // and the type of the last armada of that race that lost a flagship, which sets the name
        // suffix.
        ZenmevelEnumIndexedArray_RaceType<int> armadasLostByRace = new ZenmevelEnumIndexedArray_RaceType<int>(RaceType.Length);
        ZenmevelEnumIndexedArray_RaceType<int> basePowerLostByRace = new ZenmevelEnumIndexedArray_RaceType<int>(RaceType.Length);
        ZenmevelEnumIndexedArray_RaceType<int> effectivePowerLostByRace = new ZenmevelEnumIndexedArray_RaceType<int>(RaceType.Length);
        ZenmevelEnumIndexedArray_RaceType<ArmadaType> armadaTypeByRace = new ZenmevelEnumIndexedArray_RaceType<ArmadaType>(RaceType.Length);
        // Losses that armadas recorded during combat are applied here, node by node, through the
        // processor delegate.
        World.Instance.DoForNodesMeeting(null, delegate(MetaMapNode node)
        {//Processor
            for ( int i = 0; i < node.DefenseArmadas.Count; i++ )
            {
                Armada armada = node.DefenseArmadas[i];

                int powerBefore = armada.GetEffectivePowerLevel();

                bool didActuallySufferALoss = false;
                if ( armada.LostInThisCombat_Flagships > 0 )
                {//the player flagship destroyed an armada
                    didActuallySufferALoss = true;

                    // Each lost flagship costs 10 power, and non-flagship losses are capped at 20%
                    // of what remains. Example: 2 flagships lost on a base of 100 gives 20, and
                    // the cap is (100 - 20) × 0.2 = 16. A recorded 25 therefore becomes 16, and
                    // LosePower gets ceil(36) = 36.
                    float powerToRemove = armada.LostInThisCombat_Flagships * 10;
                    float maxFromNonFlagships = (armada.BasePowerLevel - powerToRemove) * 0.2f;
                    if (armada.LostInThisCombat_NonFlagshipPower > maxFromNonFlagships)
                        armada.LostInThisCombat_NonFlagshipPower = maxFromNonFlagships;
                    powerToRemove += armada.LostInThisCombat_NonFlagshipPower;

                    int powerBeforeBase = armada.BasePowerLevel;

                    int basePowerLost = armada.LosePower(Mathf.CeilToInt(powerToRemove));
                    // The per-combat counters are reset once applied, so a later combat starts
                    // from zero.
                    armada.LostInThisCombat_Flagships = 0;
                    armada.LostInThisCombat_NonFlagshipPower = 0f;

                    if (basePowerLost > 0)
                    {
                        // Effective loss is the base loss times the armada's multiplier, rounded.
                        // The difference check further down adds any further drop in the shown
                        // effective power.
                        basePowerLostByRace[node.Owner.Type] = basePowerLostByRace[node.Owner.Type] + basePowerLost;
                        effectivePowerLostByRace[node.Owner.Type] = effectivePowerLostByRace[node.Owner.Type] + Mathf.RoundToInt( 
                            basePowerLost * armada.GetEffectivePowerMultiplier());

                        if (armada.IsEmergencyReserveSquadronArmada)
                        {
                            // Emergency reserve squadrons drop by one per 10 base power lost,
                            // using integer division and floored at 0, so 36 lost removes 3.
                            armada.ParentNode.EmergencyReserveSquadrons -= (basePowerLost / 10);
                            if (armada.ParentNode.EmergencyReserveSquadrons < 0)
                                armada.ParentNode.EmergencyReserveSquadrons = 0;
                        }
                    }

                    // An armada counts as destroyed only when this combat took it from positive
                    // base power to 0 or below. The death notice is skipped when the race's side
                    // is friendly to the player's side.
                    if (armada.BasePowerLevel <= 0)
                    {
                        if (powerBeforeBase > 0)
                        {//It's gone, baby
                            armadasLostByRace[node.Owner.Type] = armadasLostByRace[node.Owner.Type] + 1;
                            CombatSide otherSide = World.Instance.CurrentCombat.GetSideForRace(node.Owner.Type);
                            if (otherSide == null ||
                                !World.Instance.CurrentCombat.GetPlayerSide().GetIsFriendlyTowards(otherSide))//A dumb kludge to get it to not say there is no jump update here if the entire fleet is in combat
                                armada.DoArmadaDeathBleatLogic(armada.ParentNode,
                                    World.Instance.GetHomeFleet());
                        }
                    }


                    // This sits inside the flagship-loss block, so only armadas that lost a
                    // flagship are affected. On a win in a scenario that destroys all parent node
                    // armadas, any such armada on the contract's node loses all remaining base
                    // power.
                    if (result == ContractConclusionType.Won &&
                        World.Instance.CurrentCombat.Scenario.GetData().VictoryDestroysAllParentNodeArmadas &&
                        node == World.Instance.CurrentCombat.RelatedContract.ParentNode)
                        armada.LosePower(armada.BasePowerLevel);
                }

                //the effective power level is what is shown on the map, so we want to check our decrease
                //in that *after* processing all the kills
                int powerAfter;
                if (armada.GetHasBeenDestroyed())
                    powerAfter = 0;
                else
                    powerAfter = armada.GetEffectivePowerLevel();

                // Example: effective power of 50 before and 30 after adds 20 to the race's
                // effective loss. A destroyed armada counts as 0 afterwards, so all its effective
                // power is added.
                int powerDiff = powerBefore - powerAfter;
                if (powerDiff > 0)
                {
                    //This finishes the loop on the above effectivePowerLostByRace so we account for the power lost when it dies due to
                    //the passthrough mech
                    effectivePowerLostByRace[node.Owner.Type] = effectivePowerLostByRace[node.Owner.Type] + powerDiff;
                }
        
                // Only armadas that lost a flagship set the race's recorded armada type, so the
                // last such armada seen decides it.
                if (didActuallySufferALoss)
                    armadaTypeByRace[node.Owner.Type] = armada.GetArmadaType();

                //We keep this here to clean up any emergency reserve squadrons, which should otherwise be trivial to clean up
                if (armada.IsEmergencyReserveSquadronArmada)
                {
                    // Emergency reserve armadas are removed from every node once their losses are
                    // counted, and i is decremented so the following armada is not skipped.
                    node.DefenseArmadas.RemoveAt(i--);//decrement so we don't skip one
                }

            }
        });
        // One ArmadaLossesFromCombat consequence is added per race with any loss, from Acutian up
        // to Length. Races with no losses get none.
        for (RaceType race = RaceType.Acutian; race < RaceType.Length; race++)
        {
            if (armadasLostByRace[race] <= 0 && effectivePowerLostByRace[race] <= 0 && basePowerLostByRace[race] <= 0)
                continue;

            string raceName = "";
            // The name combines the race color, the plural name, white text, and an AFA, Assassin
            // or Pirate suffix when the recorded armada type is one of those.
            switch (armadaTypeByRace[race])
            {
                case ArmadaType.AFA:
                    raceName = Language.Current.GetValue("ArmadaDamageRaceNameSuffix_AFA");
                    break;
                case ArmadaType.Assassin:
                    raceName = Language.Current.GetValue("ArmadaDamageRaceNameSuffix_Assassin");
                    break;
                case ArmadaType.Pirate:
                    raceName = Language.Current.GetValue("ArmadaDamageRaceNameSuffix_Pirate");
                    break;
                default:
                    break;
            }

            Contract.AddConsequence(ConsequenceType.ArmadaLossesFromCombat, false,
                race.GetData().ColorHex + race.GetData().NamePlural + ColorMath.WhiteString + raceName,
                armadasLostByRace[race].ToString(),
                effectivePowerLostByRace[race].ToString(),
                basePowerLostByRace[race].ToString());
        }
        // Statistics use thousands separators, so 1234 becomes "1,234".
        Contract.AddConsequence(ConsequenceType.CombatStats_TurnsTaken, false, World.Instance.CurrentCombat.CurrentTurn.ToString("#,##0"));
        // Usage is reported for every system type before Length.
        for (ShipSystemType systemType = ShipSystemType.SingleBulletWeak; systemType < ShipSystemType.Length; systemType++)
        {
            // Only system types used at least once are reported.
            int amountUsed = World.Instance.CurrentCombat.Stats_SpecialAbilityUsesByType[systemType];
            if (amountUsed <= 0)
                continue;
            Contract.AddConsequence(ConsequenceType.CombatStats_PlayerSpecialAbilityUsed, false, systemType.GetData().Name, amountUsed.ToString("#,##0"));
        }
        // Damage taken and ships spawned are left out for auto-resolved combat. The non-hostile
        // ships line and the kill and retreat lines for other sides appear only when they are
        // above zero.
        if (!isAutoResolvedCombat)
        {
            Contract.AddConsequence(ConsequenceType.CombatStats_PlayerDamageTaken, false, World.Instance.CurrentCombat.Stats_PlayerShieldDamageTaken.ToString("#,##0"), World.Instance.CurrentCombat.Stats_PlayerHullDamageTaken.ToString("#,##0"));
            Contract.AddConsequence(ConsequenceType.CombatStats_HostileShipsSpawned, false, World.Instance.CurrentCombat.Stats_HostileShipsSpawned.ToString("#,##0"));
            if ( World.Instance.CurrentCombat.Stats_NonHostileShipsSpawned > 0 )
                Contract.AddConsequence(ConsequenceType.CombatStats_NonHostileShipsSpawned, false, World.Instance.CurrentCombat.Stats_NonHostileShipsSpawned.ToString("#,##0"));
        }
        // Kills by the player's side are always reported, even when zero.
        Contract.AddConsequence(ConsequenceType.CombatStats_KillsByPlayer, false, World.Instance.CurrentCombat.Stats_KillsByPlayerSide.ToString("#,##0"));
        if (World.Instance.CurrentCombat.Stats_KillsByNonHostileSides > 0)
            Contract.AddConsequence(ConsequenceType.CombatStats_KillsByNonHostile, false, World.Instance.CurrentCombat.Stats_KillsByNonHostileSides.ToString("#,##0"));
        if( World.Instance.CurrentCombat.Stats_KillsByHostileSides > 0 )
            Contract.AddConsequence(ConsequenceType.CombatStats_KillsByHostile, false, World.Instance.CurrentCombat.Stats_KillsByHostileSides.ToString("#,##0"));
        if (World.Instance.CurrentCombat.Stats_CowardlyRetreatsByHostileSides > 0)
            Contract.AddConsequence(ConsequenceType.CombatStats_CowardlyRetreatsByHostile, false, World.Instance.CurrentCombat.Stats_CowardlyRetreatsByHostileSides.ToString("#,##0"));


        //in all cases, the codepath that actually does the result logic gets called when the player
        //presses escape, but this needs to be done after the player presses escape to get all the data properly.
        if (!IsFromBeforeBattleActuallyStarted)
        {
            // A withdrawal counts only when the player chose to withdraw and the withdraw
            // countdown has reached 0.
            relatedContract.DoCompletionLogic(result,
                World.Instance.CurrentCombat.IsPlayerWithdrawing && World.Instance.CurrentCombat.TurnsLeftUntilWithdrawSuccessful <= 0,
                false, ConsequenceType.None);
        }

        // The lost flag starts from the PlayerWithdrew scenario condition.
        bool playerLostCombat = ScenarioCondition.GetIsFulfilled(ScenarioConditionType.PlayerWithdrew, false);

        bool playerFlagshipDestroyed = World.Instance.CurrentCombat.PlayerShip == null ||
                World.Instance.CurrentCombat.PlayerShip.GetHasBeenDestroyed();

        bool endGameDueToHealth = false;
        // Without the Permadeath conduct, a destroyed flagship, or one at 1 hull or less, is not
        // fatal: the player is treated as having lost and escaped, and endGameDueToHealth is set.
        // With Permadeath, a destroyed flagship stays destroyed and ends the game below.
        if (!World.Instance.EnabledConducts.Contains(ConductType.Permadeath))
        {
            if (playerFlagshipDestroyed ||
                    (World.Instance.CurrentCombat.PlayerShip != null && World.Instance.CurrentCombat.PlayerShip.GetCurrentHullStrength() <= 1))
            {
                playerFlagshipDestroyed = false;
                endGameDueToHealth = true;
                playerLostCombat = true;
            }
        }

        // A surviving flagship is fully repaired.
        if (!playerFlagshipDestroyed)
            World.Instance.HomeFleet.DoAllRepairs();
        // Combat days convert to months at 20 days each, so 30 days gives 1.5 months. This value
        // and the withdrawal extra are read before CurrentCombat is cleared.
        float monthsSpent = World.Instance.CurrentCombat.GetDaysSpentInThisCombat() / 20f;

        float monthsExtra = World.Instance.CurrentCombat.GetExtraSpentMonthsIfWithdrawl();


        //We need to ensure absolutely all hooks to this have been cleared
        World.Instance.CurrentCombat.UnloadTextures();
        // From here on CurrentCombat is null. Later steps use only values captured above and the
        // related contract.
        World.Instance.CurrentCombat = null;
        World.Instance.ClearAllLocalCombatUIData(false);
        World.Instance.SimulationSpeedSetByPlayer = 0f;

        if (!IsFromBeforeBattleActuallyStarted)
        {
            // Combat months are always added to the post-contract fast-forward. The withdrawal
            // extra is added only when the combat was lost or took no time.
            World.Instance.RemainingMonthsToSuperFastForwardAfterContract += monthsSpent;
            if (playerLostCombat || monthsSpent <= 0)
            {//don't check for playerWithdrew here, because playerWithdrew always returns false for the TriggerFatalFlagshipCombat thing
                if (monthsExtra > 0)
                    World.Instance.RemainingMonthsToSuperFastForwardAfterContract += monthsExtra;
            }


            if ( playerLostCombat )
            {

                // Losing these fights turns the enemy's node into a skirmisher fleet.
                switch ( relatedContract.TypeData.Type )
                {
                    case ContractType.DefendYourselfFromAFAFleet:
                    case ContractType.DefendYourselfFromAssassinFleet:
                    case ContractType.ActualFight_AttackAFA:
                        relatedContract.ParentNode.SwitchFleetTypeTo(MetaMapNodeType.SkirmisherFleet);
                        break;
                    default:
                        break;
                }

                

                // On a critical-health escape, the home fleet moves to a destroyed Hydral planet
                // or black market when both nodes exist, the difficulty's death penalty months are
                // added, and a popup reports it. A plain loss with extra months makes the same
                // move and shows a withdrawal popup, without the penalty.
                if ( endGameDueToHealth )
                {
                    MetaMapNode homeNode = World.Instance.GetHomeFleet();
                    MetaMapNode destroyed = World.Instance.GetDestroyedHydralPlanetOrBlackMarket();

                    if (homeNode != null && destroyed != null)
                        World.Instance.MoveHomeFleet(destroyed, false, true, false);

                    World.Instance.RemainingMonthsToSuperFastForwardAfterContract +=
                        World.Instance.DifficultyStrategic.MonthsToLoseWhenDying;
                    Popup.Instance.Show(Language.Current.GetValue("EscapedDueToCriticalHealth_Header"),
                        string.Format(Language.Current.GetValue("EscapedDueToCriticalHealth_Body"),
                            World.Instance.DifficultyStrategic.MonthsToLoseWhenDying), false, OptOutType.None);
                }
                else if( monthsExtra > 0 )
                {
                    MetaMapNode homeNode = World.Instance.GetHomeFleet();
                    MetaMapNode destroyed = World.Instance.GetDestroyedHydralPlanetOrBlackMarket();

                    if (homeNode != null && destroyed != null)
                        World.Instance.MoveHomeFleet(destroyed, false, true, false);

                    Popup.Instance.Show(Language.Current.GetValue("WithdrewFromForcedCombat_Header"),
                        string.Format( Language.Current.GetValue("WithdrewFromForcedCombat_Body"), monthsExtra), false, OptOutType.None);
                }
            }

            // The contract is removed from its node, and it is also cleared if it is still the
            // must-fight contract.
            if (relatedContract.ParentNode.Contracts.Contains(relatedContract))
                relatedContract.ParentNode.Contracts.Remove(relatedContract);
            if (World.Instance.PlayerMustFight_Contract == relatedContract)
                World.Instance.PlayerMustFight_Contract = null;

            //right, figure out all the stuffs to get rid of
            World.Instance.CleanUpShipLists(true);
            
            // Game over. The campaign is marked lost, the death is recorded, and this world's
            // identifier is added once to the profile's lost list, which is then saved. Loss
            // dialogues are fetched before the game is cleared and queued after it. Queued ability
            // uses are cancelled, the run returns to game start, and an ironman game is saved
            // before AbortSimulationImmediately is returned.
            if (playerFlagshipDestroyed)
            {
                World.Instance.ConclusionType = CampaignConclusionType.Lost;

                List<NarrativePage> lostDialogues = null;

                if ( playerFlagshipDestroyed )
                {//the second playerFlagshipDestroyed thing is just to make all the histat stuff more straightforward down below
                    StatisticSet.RecordDiedInCombat();

                    if (!Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Contains(World.Instance.UniqueGameIdentifier))
                    {
                        Game.Instance.CurrentLocalPlayerProfile.UniqueFullGameIdentifiersLost.Add(World.Instance.UniqueGameIdentifier);
                        Game.Instance.CurrentLocalPlayerProfile.SaveToDisk();
                    }

                    lostDialogues = NotificationTypeData.Hook_GameLostViaFlagshipDeath();
                }

                Game.Instance.ClearAllTraceOfExistingGame();
                Game.Instance.CancelAllQueuedAbilityUses();

                Game.Instance.SetRunStatus(RunStatus.GameStart);
                if (lostDialogues != null)
                {
                    for (int i = 0; i < lostDialogues.Count; i++)
                        World.Instance.QueueNarrativePage(lostDialogues[i], true);
                }

                if (World.Instance.IsIronman)
                    SaveGameWindow.Instance.DoSave(World.Instance.AutosaveIronmanName, false, true);

                return AbilityUseResultType.AbortSimulationImmediately;
            }
        }
        // Ironman games are autosaved on every other path as well.
        if ( World.Instance.IsIronman )
            SaveGameWindow.Instance.DoSave(World.Instance.AutosaveIronmanName, false, true);
        // Unknown tells EndCombat to continue with its own remaining steps.
        return AbilityUseResultType.Unknown;
    }

    /// <summary>
    /// Returns the ability type's multiplayer model. NotApplicable raises an assertion but is still
    /// returned to the caller.
    /// </summary>
    public static AbilityMultiplayerModelType GetMultiplayerModelType(AbilityType AbilityType)
    {
        AbilityMultiplayerModelType multiplayerModelType =
            GetTypeData(AbilityType).MultiplayerModelType;
        if (multiplayerModelType == AbilityMultiplayerModelType.NotApplicable)
            ZenmevelDebugging.ProcessAssertionFailure("GetMultiplayerModelType() found a NotApplicable ability: " +
                AbilityType + "; this is not supported.");
        return multiplayerModelType;
    }

    /// <returns>Never null.</returns>
    public static AbilityTypeData GetTypeData(AbilityType AbilityType)
    {
        // A thin wrapper over the enum's GetData lookup, used by TryExecuteInner and
        // GetMultiplayerModelType.
        return AbilityType.GetData();
    }
}
