/*
 * Saves and restores a combat encounter's full state to and from a Zenmevel buffer, and holds the
 * turn-level logic for the player's power levels, orders, ability explosion, ship lookup and
 * replacement abilities. SerializeTo writes each field in one fixed order. DeserializeFrom reads
 * them back in that same order and uses version checks to skip, convert or default fields that
 * older saves lack or store differently. Loading installs the new encounter as the world's current
 * combat before reading anything else. It then rebuilds cross-references, such as targeted ships
 * and the related contract, only after the ships they point to exist. The turn methods read and
 * write the shared home fleet's power levels and the player ship's flock, so the order in which
 * they run matters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CombatEncounter
{
    #region Serialization
        /// <summary>
        /// Writes the encounter in the exact order DeserializeFrom reads it, so any field added,
        /// removed or moved here must change there too, behind a new version check. Apart from the
        /// contract block, every field is written unconditionally.
        /// </summary>
        public void SerializeTo( ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork )
        {
            Buffer.AddItem(this.BackgroundImageName);
            // A missing contract is written as -1; the reader passes this ID straight to
            // FindContractByID.
            Buffer.AddItem(this.RelatedContract != null ? this.RelatedContract.PrimaryKeyID : -1);
            Buffer.AddItem(this.CurrentTurn);
            Buffer.AddItem(this.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn);
            Buffer.AddItem(this.PlayerCurrentlyDirectFiringAt.X);
            Buffer.AddItem(this.PlayerCurrentlyDirectFiringAt.Y);
            Buffer.AddItem((int)this.PlayerCurrentAttackMode);
            Buffer.AddItem(this.PlayerCurrentAttackAngleDegrees);
            Buffer.AddItem(this.PlayerCurrentFiringAtShip_Index);
            // Only the IDs of the targeted ships are stored, and the reader resolves them back to
            // ships once all ships are loaded.
            Buffer.AddItem(this.PlayerCurrentlyFiringAtShips.Count);
            for (int i = 0; i < this.PlayerCurrentlyFiringAtShips.Count; i++)
                Buffer.AddItem(this.PlayerCurrentlyFiringAtShips[i].PrimaryKeyID);
            Buffer.AddItem(this.PlayerSpecialAbilitiesAlreadyHeldThisCombat.Count);
            for (int i = 0; i < this.PlayerSpecialAbilitiesAlreadyHeldThisCombat.Count; i++)
                Buffer.AddItem((int)this.PlayerSpecialAbilitiesAlreadyHeldThisCombat[i]);
            Buffer.AddItem(this.AbilityExplosion_CurrentTimeRemaining);
            Buffer.AddItem(this.AbilityExplosion_Alpha);
            Buffer.AddItem(this.AbilityExplosion_Radius);
            Buffer.AddItem((int)this.Location);
            Buffer.AddItem(this.SpaceJunkSeverity);
            Buffer.AddItem(this.SecondsLeftUntilNextSpaceJunkSpawn);
            Buffer.AddItem(this.IsPlayerWithdrawing);
            Buffer.AddItem(this.DeliveriesMade);
            Buffer.AddItem(this.EnemyShipHasDirectlyFiredOnPlayerShip);
            Buffer.AddItem(this.TotalFullSecondsElapsedSinceLastSquadronDeployment);
            Buffer.AddItem(this.EMPTurnsRemaining);
            Buffer.AddItem(this.IceChunkLevel);
            Buffer.AddItem(this.SecondsUntilNextIceChunkSpawn);
            Buffer.AddItem(this.OverallRadiusAtStart);
            Buffer.AddItem(this.TurnsLeftUntilWithdrawSuccessful);
            Buffer.AddItem((int)this.Scenario);
            Buffer.AddItem(this.CreditGainedInCombat);
            Buffer.AddItem(this.NumberOfMainShipKillsAttributedToPlayer);
            Buffer.AddItem(this.Stats_PlayerShieldDamageTaken);
            Buffer.AddItem(this.Stats_PlayerHullDamageTaken);
            Buffer.AddItem(this.Stats_HostileShipsSpawned);
            Buffer.AddItem(this.Stats_NonHostileShipsSpawned);
            Buffer.AddItem(this.Stats_KillsByPlayerSide);
            Buffer.AddItem(this.Stats_KillsByNonHostileSides);
            Buffer.AddItem(this.Stats_KillsByHostileSides);
            Buffer.AddItem(this.Stats_CowardlyRetreatsByHostileSides);
            Buffer.AddItem((int)this.AutoResolveResult);
            // Collections keyed by race or system type are written with the enum's length as a
            // count, starting from the None value. The reader can then drop entries beyond its own
            // enum length or leave missing ones at their defaults.
            Buffer.AddItem((int)RaceType.Length);
            for (RaceType raceType = RaceType.None; raceType < RaceType.Length; raceType++)
                Buffer.AddItem(this.PlayerRescuedPilotsByRace[raceType]);
            Buffer.AddItem((int)RaceType.Length);
            for (RaceType raceType = RaceType.None; raceType < RaceType.Length; raceType++)
                Buffer.AddItem(this.PlayerKilledPilotsByRace[raceType]);
            // The array length is written first, so a reader whose array has a different size
            // still consumes exactly this many values.
            Buffer.AddItem(this.TurnProgressTowardReplacingAbility.Length);
            for (int i = 0; i < this.TurnProgressTowardReplacingAbility.Length; i++)
                Buffer.AddItem(this.TurnProgressTowardReplacingAbility[i]);
            // This flag is true only when a contract exists and has a parent node, matching
            // exactly when the node ID and contract body follow, so the reader never expects data
            // that was never written.
            Buffer.AddItem(this.RelatedContract != null && RelatedContract.ParentNode != null);
            if (this.RelatedContract != null && RelatedContract.ParentNode != null)
            {
                Buffer.AddItem(RelatedContract.ParentNode.PrimaryKeyID);
                this.RelatedContract.SerializeTo(Buffer, IsForSendingOverNetwork);
            }
            // The player ship is written apart from the sides; the reader adds it back into the
            // player side's first flock after the sides are loaded.
            this.PlayerShip.SerializeTo(Buffer, IsForSendingOverNetwork);
            Buffer.AddItem(this.Sides.Count);
            for (int i = 0; i < this.Sides.Count; i++)
                this.Sides[i].SerializeTo(Buffer, IsForSendingOverNetwork);
            Buffer.AddItem(this.Shots.Count);
            for (int i = 0; i < this.Shots.Count; i++)
                this.Shots[i].SerializeTo(Buffer, IsForSendingOverNetwork);
            Buffer.AddItem(this.DebrisObjects.Count);
            for (int i = 0; i < this.DebrisObjects.Count; i++)
                this.DebrisObjects[i].SerializeTo(Buffer, IsForSendingOverNetwork);
            Buffer.AddItem(this.RacesAlerted.Count);
            for (int i = 0; i < this.RacesAlerted.Count; i++)
                Buffer.AddItem((int)this.RacesAlerted[i]);

            Buffer.AddItem(this.Constellations.Count);
            for (int i = 0; i < this.Constellations.Count; i++)
                this.Constellations[i].SerializeTo(Buffer, IsForSendingOverNetwork);
            
            Buffer.AddItem(this.OtherInvolvedNodeIDs.Count);
            for (int i = 0; i < this.OtherInvolvedNodeIDs.Count; i++)
                Buffer.AddItem(this.OtherInvolvedNodeIDs[i]);
            
            Buffer.AddItem(this.RoamingFlagshipStoogingPoints.Count);
            for (int i = 0; i < this.RoamingFlagshipStoogingPoints.Count; i++)
                Buffer.AddItem(this.RoamingFlagshipStoogingPoints[i].X).AddItem(this.RoamingFlagshipStoogingPoints[i].Y);

            Buffer.AddItem(this.AllShipNamesChosenThisBattle.Count);
            for (int i = 0; i < this.AllShipNamesChosenThisBattle.Count; i++)
                Buffer.AddItem(this.AllShipNamesChosenThisBattle[i]);

            // The count uses RaceType.Length rather than the dictionary's own size, so one float
            // is written for each race value from None up to Length.
            Buffer.AddItem((int)RaceType.Length);
            for (RaceType raceType = RaceType.None; raceType < RaceType.Length; raceType++)
                Buffer.AddItem(this.InfluenceLossFromShootingStuffByRace[raceType]);

            Buffer.AddItem(this.MidCombatConsequences.Count);
            for (int i = 0; i < this.MidCombatConsequences.Count; i++)
                this.MidCombatConsequences[i].SerializeTo(Buffer, IsForSendingOverNetwork);

            Buffer.AddItem((int)ShipSystemType.Length);
            for (ShipSystemType systemType = ShipSystemType.None; systemType < ShipSystemType.Length; systemType++)
                Buffer.AddItem(this.Stats_SpecialAbilityUsesByType[systemType]);

            // This is the last block written, matching the final version-gated block the reader
            // consumes.
            Buffer.AddItem(TemporaryModifiers.Count);
            for (int i = 0; i < TemporaryModifiers.Count; i++)
                TemporaryModifiers[i].SerializeTo(Buffer, IsForSendingOverNetwork);
        }


        /// <summary>
        /// Rebuilds an encounter from the buffer, branching on DeserializingWorldVersion so saves
        /// with older layouts read the right number of values. Every read that is skipped or
        /// discarded still has to happen, or all later fields would be misaligned.
        /// </summary>
        public static CombatEncounter DeserializeFrom( ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion )
        {
            // Target ship IDs are held here until the sides and player ship have been read, since
            // GetShipByID cannot find them before then.
            List<int> percolateLaterShipIDsFiringAt = new List<int>();
            // The new encounter becomes the world's current combat before any nested deserializer
            // runs.
            CombatEncounter combat = World.Instance.CurrentCombat = new CombatEncounter();
            combat.BackgroundImageName = InputBuffer.ReadString();
            combat.RelatedContract = World.Instance.FindContractByID( InputBuffer.ReadInt32() );
            // Saves older than the turn-based layout hold a float and an int (plus one more int
            // from a later gate onward) in place of the turn fields. These are read and thrown
            // away, and the turn fields keep their defaults.
            if ( DeserializingWorldVersion < WorldSerializationVersion._41_ShiftToTurnBased )
            {
                InputBuffer.ReadFloat(); //seconds remaining
                InputBuffer.ReadInt32(); //tiebreaker
                if ( DeserializingWorldVersion >= WorldSerializationVersion.OriginalSnowShit )
                    InputBuffer.ReadInt32();
            }
            else
            {
                combat.CurrentTurn = InputBuffer.ReadInt32();
                combat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn = InputBuffer.ReadFloat();
                combat.PlayerCurrentlyDirectFiringAt.X = InputBuffer.ReadInt32();
                combat.PlayerCurrentlyDirectFiringAt.Y = InputBuffer.ReadInt32();
                // Saves before the autofire version have no attack data at all. From that version
                // up to the many-firing-modes version, only a hold-fire bool exists.
                if ( DeserializingWorldVersion >= WorldSerializationVersion._42_Autofire )
                {
                    if ( DeserializingWorldVersion >= WorldSerializationVersion._47_ManyFiringModes )
                    {
                        combat.PlayerCurrentAttackMode = (PlayerAttackMode)InputBuffer.ReadInt32();
                        combat.PlayerCurrentAttackAngleDegrees = InputBuffer.ReadFloat();
                        combat.PlayerCurrentFiringAtShip_Index = InputBuffer.ReadInt32();

                        // The count is read even when it is zero, because the writer always emits
                        // it.
                        int count = InputBuffer.ReadInt32();
                        for ( int i = 0; i < count; i++ )
                            percolateLaterShipIDsFiringAt.Add( InputBuffer.ReadInt32() );
                        if ( DeserializingWorldVersion >= WorldSerializationVersion._54_PlayerSpecialAbilitiesAlreadyHeldThisCombat )
                        {
                            int mostRecentFullCountWeShouldLoadFrom = InputBuffer.ReadInt32();
                            for ( int i = 0; i < mostRecentFullCountWeShouldLoadFrom; i++ )
                                combat.PlayerSpecialAbilitiesAlreadyHeldThisCombat.Add( (ShipSystemType)InputBuffer.ReadInt32() );

                            if ( DeserializingWorldVersion >= WorldSerializationVersion._55_AbilityExplosions )
                            {
                                combat.AbilityExplosion_CurrentTimeRemaining = InputBuffer.ReadFloat();
                                combat.AbilityExplosion_Alpha = InputBuffer.ReadFloat();
                                combat.AbilityExplosion_Radius = InputBuffer.ReadFloat();
                            }
                        }
                    }
                    else
                    {
                        bool holdingFire = InputBuffer.ReadBool();
                        // Converts the old bool into the newer mode: true becomes HoldFire and
                        // false becomes SelectedTargets.
                        combat.PlayerCurrentAttackMode = holdingFire
                            ? PlayerAttackMode.HoldFire : PlayerAttackMode.SelectedTargets;
                    }
                }
            }
            combat.Location = (CombatLocationType)InputBuffer.ReadInt32();
            combat.SpaceJunkSeverity = InputBuffer.ReadInt32();
            combat.SecondsLeftUntilNextSpaceJunkSpawn = InputBuffer.ReadFloat();
            combat._IsPlayerWithdrawing = InputBuffer.ReadBool();
            combat.DeliveriesMade = InputBuffer.ReadInt32();
            combat.EnemyShipHasDirectlyFiredOnPlayerShip = InputBuffer.ReadBool();
            // A bool that exists only in saves within this version range is read and ignored.
            if ( DeserializingWorldVersion >= WorldSerializationVersion.NetworkingMakingSnowResponsive && DeserializingWorldVersion < WorldSerializationVersion.RemoveNetworkLastDirectFireShotID )
                InputBuffer.ReadBool();
            combat.TotalFullSecondsElapsedSinceLastSquadronDeployment = InputBuffer.ReadInt32();
            combat.EMPTurnsRemaining = InputBuffer.ReadInt32();
            // Saves before the SuperBubbleShield version carry an extra bool here that is read and
            // discarded.
            if( DeserializingWorldVersion < WorldSerializationVersion.SuperBubbleShield )
                InputBuffer.ReadBool(); //SuperBubbleShield
            combat.IceChunkLevel = InputBuffer.ReadInt32();
            combat.SecondsUntilNextIceChunkSpawn = InputBuffer.ReadFloat();
            combat.OverallRadiusAtStart = InputBuffer.ReadInt32();
            // Older saves store the withdraw countdown as a float, which is rounded up to whole
            // turns; for example, 2.3 becomes 3 turns and 2.0 stays 2.
            if ( DeserializingWorldVersion >= WorldSerializationVersion._49_WithdrawByTurns )
                combat.TurnsLeftUntilWithdrawSuccessful = InputBuffer.ReadInt32();
            else
                combat.TurnsLeftUntilWithdrawSuccessful = Mathf.CeilToInt( InputBuffer.ReadFloat() );
            combat.Scenario = (ScenarioType)InputBuffer.ReadInt32();
            combat.CreditGainedInCombat = InputBuffer.ReadInt32();
            if ( DeserializingWorldVersion >= WorldSerializationVersion._92_MainShipKillsTracking )
                combat.NumberOfMainShipKillsAttributedToPlayer = InputBuffer.ReadInt32();
            if ( DeserializingWorldVersion >= WorldSerializationVersion._106_CombatStats )
            {
                combat.Stats_PlayerShieldDamageTaken = InputBuffer.ReadInt32();
                combat.Stats_PlayerHullDamageTaken = InputBuffer.ReadInt32();
                combat.Stats_HostileShipsSpawned = InputBuffer.ReadInt32();
                combat.Stats_NonHostileShipsSpawned = InputBuffer.ReadInt32();
                combat.Stats_KillsByPlayerSide = InputBuffer.ReadInt32();
                combat.Stats_KillsByNonHostileSides = InputBuffer.ReadInt32();
                combat.Stats_KillsByHostileSides = InputBuffer.ReadInt32();
                combat.Stats_CowardlyRetreatsByHostileSides = InputBuffer.ReadInt32();
                if ( DeserializingWorldVersion >= WorldSerializationVersion._118_AutoResolveResult )
                    combat.AutoResolveResult = (ContractConclusionType)InputBuffer.ReadInt32();
            }
            if ( DeserializingWorldVersion >= WorldSerializationVersion._66_EscapePodPilotTracking )
            {

                // The stored race count can differ from the current RaceType.Length. Every stored
                // value is read to keep the stream aligned, but only indices below Length are
                // kept. For example, with 10 stored and a Length of 8, values 8 and 9 are read and
                // dropped. With fewer stored, the remaining races keep their defaults.
                int totalRaces = InputBuffer.ReadInt32();
                for ( int i = 0; i < totalRaces; i++ )
                {
                    int rescued = InputBuffer.ReadInt32();
                    if ( i < (int)RaceType.Length )
                        combat.PlayerRescuedPilotsByRace[(RaceType)i] = rescued;
                }
                totalRaces = InputBuffer.ReadInt32();
                for ( int i = 0; i < totalRaces; i++ )
                {
                    int killed = InputBuffer.ReadInt32();
                    if ( i < (int)RaceType.Length )
                        combat.PlayerKilledPilotsByRace[(RaceType)i] = killed;
                }

                if ( DeserializingWorldVersion >= WorldSerializationVersion._93_TurnProgressTowardReplacingAbility )
                {
                    // Same tolerance as the race arrays: values beyond the array's current length
                    // are read but not stored.
                    int totalExtraMySQLSchemas = InputBuffer.ReadInt32();
                    for ( int i = 0; i < totalExtraMySQLSchemas; i++ )
                    {
                        int progress = InputBuffer.ReadInt32();
                        if ( i < combat.TurnProgressTowardReplacingAbility.Length )
                            combat.TurnProgressTowardReplacingAbility[i] = progress;
                    }
                }
            }
            // The contract body must be parsed whenever the flag is set, even if the contract was
            // already found by ID, or the stream would fall out of step.
            bool shouldReadInContract = InputBuffer.ReadBool();
            if ( shouldReadInContract )
            {
                int nodeID = InputBuffer.ReadInt32();
                MetaMapNode node = World.Instance.FindMetaMapNodeByID(nodeID);
                Contract contradctInNode = Contract.DeserializeFrom( node, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );

                // The parsed contract is used only when the ID lookup at the start failed. It is
                // first matched by its own ID, and only when that also fails is it added to its
                // node's contracts. If the node cannot be found, RelatedContract stays null.
                if ( combat.RelatedContract == null )
                {
                    if ( node != null )
                    {
                        combat.RelatedContract = World.Instance.FindContractByID( contradctInNode.PrimaryKeyID );
                        if ( combat.RelatedContract == null )
                        {
                            node.Contracts.Add( contradctInNode );
                            combat.RelatedContract = contradctInNode;
                        }
                    }
                }
            }
            // The player ship is loaded with no parent and then attached to a flock once the sides
            // exist.
            combat.PlayerShip = Ship.DeserializeFrom( null, InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );

            int totalSides = InputBuffer.ReadInt32();
            // The return value is not kept here, and nothing in this method adds the sides to
            // combat.Sides.
            for ( int i = 0; i < totalSides; i++ )
                CombatSide.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
            //get the player's flock in...that's good stuff... ^-^
            combat.GetPlayerSide().Flocks[0].AddShip( combat.PlayerShip );

            int totalShots = InputBuffer.ReadInt32();
            for ( int i = 0; i < totalShots; i++ )
            {
                Shot shot = Shot.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion );
                if ( shot.Origin == null )
                    continue; //things dont tend to fire very well when their ship doesnt exist
                // Besides shots with no origin, this also drops targetless instafire shots from
                // weapons that are not player-directed.
                if ( shot.Target == null && shot.TypeData.UsesInstaFireAnimation && shot.Origin.TypeData.Category != ShipSystemCategory.PlayerDirectedWeapon )
                    continue; //we used to sometimes not set this up for enemy stuff, and the non-player instafire animation is just a pretty effect
                combat.Shots.Add( shot );
            }

            int totalDebris = InputBuffer.ReadInt32();
            for ( int i = 0; i < totalDebris; i++ )
                combat.DebrisObjects.Add( Debris.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );

            int totalRacesAlerted = InputBuffer.ReadInt32();
            for ( int i = 0; i < totalRacesAlerted; i++ )
                combat.RacesAlerted.Add( (RaceType)InputBuffer.ReadInt32() );

            int totalConstellations = InputBuffer.ReadInt32();
            for ( int i = 0; i < totalConstellations; i++ )
                combat.Constellations.Add( Constellation.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );

            int totalOtherInvolvedNodeIDs = InputBuffer.ReadInt32();
            for ( int i = 0; i < totalOtherInvolvedNodeIDs; i++ )
                combat.OtherInvolvedNodeIDs.Add( InputBuffer.ReadInt32() );

            int roamingStoogingPointsCount = InputBuffer.ReadInt32();
            for ( int i = 0; i < roamingStoogingPointsCount; i++ )
                combat.RoamingFlagshipStoogingPoints.Add( ZenmevelPoint.Create( InputBuffer.ReadInt32(), 
                        InputBuffer.ReadInt32() ) );

            // Saves before the ship-names version leave AllShipNamesChosenThisBattle empty.
            if ( DeserializingWorldVersion >= WorldSerializationVersion._60_ShipNamesShift )
            {
                int totalShipNames = InputBuffer.ReadInt32();
                for ( int i = 0; i < totalShipNames; i++ )
                    combat.AllShipNamesChosenThisBattle.Add(InputBuffer.ReadString());
            }

            if ( DeserializingWorldVersion >= WorldSerializationVersion._94_InfluenceLossFromShootingStuffByRace )
            {
                // Per-race influence loss uses the same read-all, keep-in-range pattern as the
                // pilot counts.
                int countInDB = InputBuffer.ReadInt32();
                for ( int i = 0; i < countInDB; i++ )
                {
                    float influenceLoss = InputBuffer.ReadFloat();
                    if ( i < (int)RaceType.Length )
                        combat.InfluenceLossFromShootingStuffByRace[(RaceType)i] = influenceLoss;
                }
            }

            if ( DeserializingWorldVersion >= WorldSerializationVersion._97_MidCombatConsequences )
            {
                int count = InputBuffer.ReadInt32();
                for ( int i = 0; i < count; i++ )
                    combat.MidCombatConsequences.Add(
                            Consequence.DeserializeFrom( InputBuffer, IsLoadingFromNetwork, DeserializingWorldVersion ) );
            }
            
            if ( DeserializingWorldVersion >= WorldSerializationVersion._109_StatsForAchievements )
            {
                // Usage counts beyond the current ShipSystemType.Length are read and discarded.
                int countInDB = InputBuffer.ReadInt32();
                for ( int i = 0; i < countInDB; i++ )
                {
                    int uses = InputBuffer.ReadInt32();
                    if ( i < (int)ShipSystemType.Length )
                        combat.Stats_SpecialAbilityUsesByType[(ShipSystemType)i] = uses;
                }
            }

            {
                if ( DeserializingWorldVersion >= WorldSerializationVersion._137_TemporaryCombatModifiers )
                {
                    int count = InputBuffer.ReadInt32();
                    for ( int i = 0; i < count; i++ )
                        combat.TemporaryModifiers.Add(
                                TemporaryCombatModifierEntry.DeserializeFrom( InputBuffer, IsLoadingFromNetwork,
                                    DeserializingWorldVersion ) );
                }
            }

            // Resolves the buffered target IDs now that all ships are loaded. IDs with no matching
            // ship are silently dropped, so the target list can come back shorter than it was
            // saved.
            if ( percolateLaterShipIDsFiringAt.Count > 0 )
            {
                for ( int i = 0; i < percolateLaterShipIDsFiringAt.Count; i++ )
                {
                    Ship ship = combat.GetShipByID( percolateLaterShipIDsFiringAt[i] );
                    if ( ship != null )
                        combat.PlayerCurrentlyFiringAtShips.Add( ship );
                }
            }

            // Images are loaded only after the whole state is restored, because preloading walks
            // every ship.
            combat.SetBackgroundImage();
            combat.PreloadAllImages();
            
            // This passes false, whereas DoBeginningOfCombatLogic passes true when a fresh combat
            // begins.
            combat.CalculateShowingAndHidingOfExcessFlagships(false);

            return combat;
        }
    #endregion


    #region Logic
        /// <summary>
        /// Resets the fleet's Last power levels from its Next levels and then shifts points to
        /// match what the player is doing. The per-system cap is 8 and the total budget is 12. The
        /// calculation is skipped while the previous turn's action display is still counting down.
        /// Only the Last levels change here; the Next levels set by the player stay as they were.
        /// </summary>
        public void SetPlayerPowerLevelsForThisTurnAndAdjustBasedOnActivity()
        {
            if ( this.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0 )
                return;
            // Only an active Move order counts as moving; any other order type, or no order, is
            // treated as idle.
            FlockOrder order = PlayerShip.Flock.GetCurrentValidOrder();
            bool isMovingTowardSomeTarget = order != null && order.TypeData.Type == FlockOrderType.Move;
            bool isFiring = PlayerCurrentAttackMode != PlayerAttackMode.HoldFire;

            World.Instance.HomeFleet.LastPowerLevel_Weapons = World.Instance.HomeFleet.NextPowerLevel_Weapons;
            World.Instance.HomeFleet.LastPowerLevel_Shields = World.Instance.HomeFleet.NextPowerLevel_Shields;
            World.Instance.HomeFleet.LastPowerLevel_Engines = World.Instance.HomeFleet.NextPowerLevel_Engines;

            // When holding fire, weapon points move to shields one at a time until weapons reach 1
            // or shields reach 8. For example, W4 S4 becomes W1 S7.
            if ( !isFiring )
            {
                while ( World.Instance.HomeFleet.LastPowerLevel_Weapons > 1 && World.Instance.HomeFleet.LastPowerLevel_Shields < 8 )
                {
                    World.Instance.HomeFleet.LastPowerLevel_Shields++;
                    World.Instance.HomeFleet.LastPowerLevel_Weapons--;
                }
            }
            // When not moving, engine points go alternately to shields and then weapons. A turn
            // whose target is already at 8 does nothing but flip the toggle, so the next turn
            // feeds the other system. The loop ends at engines 1 or when both are at 8. Continuing
            // the example, W1 S7 E4 becomes W3 S8 E1.
            if ( !isMovingTowardSomeTarget )
            {
                bool weToo = true;
                while ( World.Instance.HomeFleet.LastPowerLevel_Engines > 1 && ( World.Instance.HomeFleet.LastPowerLevel_Weapons < 8 || World.Instance.HomeFleet.LastPowerLevel_Shields < 8 ) )
                {
                    if ( weToo )
                    {
                        if ( World.Instance.HomeFleet.LastPowerLevel_Shields < 8 )
                        {
                            World.Instance.HomeFleet.LastPowerLevel_Shields++;
                            World.Instance.HomeFleet.LastPowerLevel_Engines--;
                        }
                    }
                    else
                    {
                        if ( World.Instance.HomeFleet.LastPowerLevel_Weapons < 8 )
                        {
                            World.Instance.HomeFleet.LastPowerLevel_Weapons++;
                            World.Instance.HomeFleet.LastPowerLevel_Engines--;
                        }
                    }
                    weToo = !weToo;
                }
            }
            // This counts the budget points still unassigned out of 12; in the example above, 3 +
            // 8 + 1 leaves 0.
            int left = 12 - World.Instance.HomeFleet.LastPowerLevel_Weapons - World.Instance.HomeFleet.LastPowerLevel_Shields - World.Instance.HomeFleet.LastPowerLevel_Engines;

            bool hadToLoseOnShields = this.PlayerShip.ShieldStrengthLost > 0;
            // Spare points go to shields first if the ship lost shield strength, then to weapons
            // if firing, then to shields again. Each loop stops once left reaches 1, so a single
            // remaining point is not assigned by these loops. For example, with left = 3, shields
            // gain 2.
            if ( left > 0 && hadToLoseOnShields )
            {
                while ( left > 1 && World.Instance.HomeFleet.LastPowerLevel_Shields < 8 )
                {
                    World.Instance.HomeFleet.LastPowerLevel_Shields++;
                    left--;
                }
            }
            if ( left > 0 && isFiring )
            {
                while ( left > 1 && World.Instance.HomeFleet.LastPowerLevel_Weapons < 8 )
                {
                    World.Instance.HomeFleet.LastPowerLevel_Weapons++;
                    left--;
                }
            }
            if ( left > 0 )
            {
                while ( left > 1 && World.Instance.HomeFleet.LastPowerLevel_Shields < 8 )
                {
                    World.Instance.HomeFleet.LastPowerLevel_Shields++;
                    left--;
                }
            }
        }

        /// <summary>
        /// Starts the player's next turn only when no action display is running. It clears orders
        /// and targeting and sets the chosen mode before recalculating power levels, because that
        /// calculation reads the flock's current order and the attack mode.
        /// </summary>
        public void ClearCurrentPlayerShipOrdersAndSetAttackModeIfNotDuringTurnAndSetNextTurnTime( PlayerAttackMode AttackMode )
        {
            if ( this.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0 )
                return;
            this.PlayerShip.Flock.ClearOrders();
            // Commits the pending direct-fire weapon choice, just as the power calculation commits
            // the Next power levels into Last.
            World.Instance.HomeFleet.LastDirectFireWeaponIndex = World.Instance.HomeFleet.NextDirectFireWeaponIndex;
            this.PlayerCurrentlyDirectFiringAt = ZenmevelPoint.ZeroZeroPoint;
            // -1 is the attack angle stored when targeting is reset.
            this.PlayerCurrentAttackAngleDegrees = -1f;
            this.PlayerCurrentAttackMode = AttackMode;
            this.PlayerCurrentlyFiringAtShips.Clear();
            // Goes through World.Instance.CurrentCombat rather than this, so it acts on this
            // encounter only when this is the current combat.
            World.Instance.CurrentCombat.SetPlayerPowerLevelsForThisTurnAndAdjustBasedOnActivity();
            World.Instance.CurrentCombat.DoBeforeTurnLogic();
        }

        /// <summary>
        /// Resets the ability explosion to full opacity and zero radius, with 1.8 left on its
        /// timer. These same three fields are saved and restored by SerializeTo and
        /// DeserializeFrom.
        /// </summary>
        public void StartAbilityExplosion()
        {
            this.AbilityExplosion_Alpha = 1f;
            this.AbilityExplosion_Radius = 0f;
            this.AbilityExplosion_CurrentTimeRemaining = 1.8f;
        }

        /// <summary>
        /// A destroyed player ship overrides the scenario, so a mission that would otherwise
        /// succeed still returns Lost.
        /// </summary>
        public ContractConclusionType GetCombatConclusion()
        {
            if ( PlayerShip.GetHasBeenDestroyed() )
                return ContractConclusionType.Lost;
            else
                return Scenario.GetData().GetCombatConclusion();
        }

        /// <summary>
        /// Runs in two separate passes, so every ship finishes its own start-of-combat logic before
        /// any ship checks its AI deployment. The second pass skips ships with no squadrons and
        /// ships that are completely hidden and disabled.
        /// </summary>
        public void DoBeginningOfCombatLogic()
        {
            // Passes true here, unlike the reload path in DeserializeFrom, which passes false.
            this.CalculateShowingAndHidingOfExcessFlagships(true);

            World.Instance.SimulationSpeedSetByPlayer = 1f;

            this.DoForShips( ( ship ) => {
                ship.DoBeginningOfCombatLogic();
            } );
            this.DoForShips( ( ship ) => {
                if ( ship.Squadrons.Count <= 0 )
                    return;
                if ( ship.IsCompletelyHiddenAndDisabled )
                    return;
                ship.CheckForAIDeploymentChange();
            } );
        }

        /// <summary>
        /// Checks the player ship first, then each side in list order, and returns the first match.
        /// It returns null when no ship has the ID.
        /// </summary>
        public Ship GetShipByID( int ID )
        {
            if ( PlayerShip.PrimaryKeyID == ID )
                return PlayerShip;
            for ( int i = 0; i < this.Sides.Count; i++ )
            {
                Ship ship = this.Sides[i].GetShipByID( ID );
                if ( ship != null )
                    return ship;
            }
            return null;
        }

        public void PreloadAllImages()
        {
            // BackgroundImage stays null when no name was set, because SetBackgroundImage loads
            // nothing for an empty name.
            if ( this.BackgroundImage != null )
                this.BackgroundImage.CheckIfNeedsToLoad();
            this.DoForShips( ( ship ) => {
                ship.PreloadAllImages();
            } );
        }

        /// <summary>
        /// Builds the path from the BattleBackgrounds folder prefix plus the stored name and loads
        /// it through the game's image loader. An empty name skips the load.
        /// </summary>
        private void SetBackgroundImage()
        {
            if ( this.BackgroundImageName != "" )
            {
                string prefix = "BattleBackgrounds/";
                this.BackgroundImage = Game.Instance.LoadImage( prefix + this.BackgroundImageName, 1920, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp);
            }
        }

        public void UpdateNonFixedAnimations()
        {
        }

        /// <summary>
        /// Picks a random unlocked ability of the requested flagship ability type to replace a used
        /// one. It returns ShipSystemType.None for the None and DirectFireWeapon types, or when no
        /// candidate is left.
        /// </summary>
        public ShipSystemType GetRandomValidReplacementShipSpecialAbilityType( PlayerFlagshipAbilityType FlagshipAbilityType )
        {
            if ( FlagshipAbilityType == PlayerFlagshipAbilityType.None
                    || FlagshipAbilityType == PlayerFlagshipAbilityType.DirectFireWeapon )
                return ShipSystemType.None;
            // The candidate list is a shared field that is cleared at the start of each call, so
            // its contents are valid only until the next call.
            workingPotentialSpecialAbilities.Clear();
            // Starts at SingleBulletWeak, so enum values before it are never considered.
            for ( ShipSystemType systemType = ShipSystemType.SingleBulletWeak; systemType < ShipSystemType.Length; systemType++ )
            {
                if ( systemType.GetData().FlagshipAbilityType != FlagshipAbilityType )
                    continue;
                if ( World.Instance.PlayerUnlockedSpecialAbilities.Contains( systemType ) )
                {
                    if( World.Instance.HomeFleet.DisallowedForSwapIn[systemType] )
                        continue; //even though unlocked, you can't select this one for this session
                    // Abilities the player already holds in this combat are left out, so a
                    // replacement never duplicates one.
                    if ( this.PlayerSpecialAbilitiesAlreadyHeldThisCombat.Contains( systemType ) )
                        continue;
                    // Unknown is the result that means no reason blocks this ability in the
                    // current scenario; any other result excludes it.
                    if ( systemType.GetData().GetReasonInvalidForCombatScenario( this, null ) != AbilityUseResultType.Unknown )
                        continue;
                    workingPotentialSpecialAbilities.Add( systemType );
                }
            }
            if ( workingPotentialSpecialAbilities.Count > 0 )
            {
                // Next(0, Count) is called with an exclusive upper bound, so with 3 candidates the
                // index is 0, 1 or 2.
                return workingPotentialSpecialAbilities[Configuration.PermanentRandom.Next( 0, workingPotentialSpecialAbilities.Count )];
            }
            else
                return ShipSystemType.None;
        }
    #endregion
}
