/*
 * Writes the world's saved state into a ZenmevelSerializationBuffer as one flat, position-based
 * sequence of items. Scalar fields and enum values, cast to int, come first. Each collection
 * follows as a count and then its elements, and nested objects write themselves through their own
 * SerializeTo. Optional objects are preceded by a boolean presence flag, and some objects are
 * stored only by PrimaryKeyID. Since AddItem takes only a value and no name, whatever reads this
 * data must consume the items in exactly this order.
 */
using System;
using System.Collections.Generic;
using System.Text;

public partial class World {
    /// <summary>
    /// Appends every value in a fixed order. IsForSendingOverNetwork is never tested here; it is
    /// only passed on to each nested SerializeTo call, so any difference between network and disk
    /// output lies in those callees.
    /// </summary>
    public void SerializeWorldMetadataTo(ZenmevelSerializationBuffer OutputBuffer, bool IsForSendingOverNetwork) {
        // The game version goes first as a string, followed by the world version cast to int.
        OutputBuffer.AddItem(Game._GameVersion.ToString());
        OutputBuffer.AddItem((int)Configuration.GetCurrentWorldVersion());
        // The primary-key counters are written before any of the objects that carry those keys.
        OutputBuffer.AddItem(GlobalLastPlayerPrimaryKeyID);
        OutputBuffer.AddItem(GlobalLastMetaMapNodePrimaryKeyID);
        OutputBuffer.AddItem(GlobalLastShipPrimaryKeyID);
        OutputBuffer.AddItem(GlobalLastContractPrimaryKeyID);
        OutputBuffer.AddItem(GlobalLastLoanPrimaryKeyID);
        OutputBuffer.AddItem(GlobalLastAlienPrimaryKeyID);
        // Enum fields are stored as their underlying int values, so changing an enum's numbering
        // changes what these ints mean.
        OutputBuffer.AddItem((int)this.MetaMapType);
        OutputBuffer.AddItem((int)SolarMapBackground);
        OutputBuffer.AddItem((int)GameMode);
        OutputBuffer.AddItem(UniqueGameIdentifier);
        OutputBuffer.AddItem(Credit);
        OutputBuffer.AddItem(NextCombatSeed);
        OutputBuffer.AddItem(SolarMonths);
        OutputBuffer.AddItem(RemainingMonthsToSuperFastForwardAfterContract);
        OutputBuffer.AddItem(RemainingMonthsUntilNextAFAAttack);
        OutputBuffer.AddItem(RemainingMonthsUntilNextAssassinAttack);
        OutputBuffer.AddItem(RemainingMonthsUntilNextAssassinsFromHostileInfluenceAttack);
        OutputBuffer.AddItem(HasFederationFormed);
        OutputBuffer.AddItem(HasSolarAxisPactFormed);
        OutputBuffer.AddItem(HasSolarAxisPactDissolved);
        OutputBuffer.AddItem(HasUISFormed);
        OutputBuffer.AddItem(HasUISDissovled);
        OutputBuffer.AddItem(HasThoraxianProtectorateFormed);
        OutputBuffer.AddItem(HasThoraxianProtectorateDissolved);
        OutputBuffer.AddItem(HasTOSFormed);
        OutputBuffer.AddItem(HasTOSDissolved);
        OutputBuffer.AddItem(PirateEmpireExists);
        OutputBuffer.AddItem(FirstPirateBaseFoundedInMonth);
        OutputBuffer.AddItem(SecondsUntilNextBlackMarketSpawn);
        OutputBuffer.AddItem(HiveQueenGlobalAssassinations);
        OutputBuffer.AddItem(BleatNewsTickerXOffsetOfLeftmostItem);
        OutputBuffer.AddItem(NumberOfEvuckCouncilDeaths);
        OutputBuffer.AddItem(NumberOfEvuckCouncilAssassinations);
        OutputBuffer.AddItem(TrifectaOfSuperiorityCounter);
        OutputBuffer.AddItem((int)_AndorRulingParty);
        OutputBuffer.AddItem(NumberOfAssassinatedBoarineRegents);
        OutputBuffer.AddItem(DeadBurlustWarlordsFactor);
        OutputBuffer.AddItem((int)ConclusionType);
        OutputBuffer.AddItem(PirateShipPowerGrowth);
        OutputBuffer.AddItem(ObscuraShipPowerGrowth);
        OutputBuffer.AddItem((int)CurrentOverlay);
        OutputBuffer.AddItem(AllowHoveringOverArmadas);
        OutputBuffer.AddItem(AllowClickToAttackArmadas);
        OutputBuffer.AddItem(HasPlayerOpenedBlackMarketMercScreen);
        OutputBuffer.AddItem(GravityModifier);
        OutputBuffer.AddItem(PlayerContractedScientists);
        OutputBuffer.AddItem(PlayerContractedConstructionWorkers);
        OutputBuffer.AddItem(PlayerContractedSecurity);
        OutputBuffer.AddItem(MonthsUntilNextHydralTechSignal);
        OutputBuffer.AddItem(RemainingHydralTechSignals);
        OutputBuffer.AddItem(MonthsUntilNextPirateConvoySignal);
        OutputBuffer.AddItem(RemainingPirateConvoySignals);
        OutputBuffer.AddItem(LastGameSecondNewDayLogicWasRun);
        // A null difficulty object still produces an int, the LowerNormal or Normal default, so
        // the item count stays the same whether difficulty is set or not.
        OutputBuffer.AddItem((int)(DifficultyCombat == null ? CombatDifficultyType.LowerNormal : DifficultyCombat.Difficulty));
        OutputBuffer.AddItem((int)(DifficultyStrategic == null ? StrategicDifficultyType.Normal : DifficultyStrategic.Difficulty));
        // Standard pattern: the count is written first, then each element serializes itself in
        // list order.
        OutputBuffer.AddItem(Races.Count);
        for (int i = 0; i < Races.Count; i++) Races[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);
        OutputBuffer.AddItem(AllAliensEver.Count);
        for (int i = 0; i < AllAliensEver.Count; i++) AllAliensEver[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);
        OutputBuffer.AddItem(AllMetaMapNodes.Count);
        for (int i = 0; i < AllMetaMapNodes.Count; i++) AllMetaMapNodes[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);

        // Races are written a second time here. This block holds only each race's type as an int
        // and its peaceable and military action lists, each prefixed by its own count.
        OutputBuffer.AddItem(Races.Count);
        for (int j = 0; j < Races.Count; j++) {
            RaceState r = Races[j];
            OutputBuffer.AddItem((int)r.TypeData.Type);
            OutputBuffer.AddItem(r.CurrentPeaceableActions.Count);
            for (int i = 0; i < r.CurrentPeaceableActions.Count; i++) r.CurrentPeaceableActions[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);
            OutputBuffer.AddItem(r.CurrentMilitaryActions.Count);
            for (int i = 0; i < r.CurrentMilitaryActions.Count; i++) r.CurrentMilitaryActions[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);
        }

        // Player accounts, map seed, timers and the enabled conduct and expansion lists all follow
        // the same count-then-items layout.
        OutputBuffer.AddItem(AllPlayerAccounts.Count);
        for (int i = 0; i < AllPlayerAccounts.Count; i++) AllPlayerAccounts[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);

        OutputBuffer.AddItem(MapRandomSeed);
        OutputBuffer.AddItem(SolarMapRelativeSeconds);
        OutputBuffer.AddItem(CampaignRealSecondsPlayed);

        OutputBuffer.AddItem(EnabledConducts.Count);
        for (int i = 0; i < EnabledConducts.Count; i++) OutputBuffer.AddItem((int)EnabledConducts[i]);

        OutputBuffer.AddItem(EnabledExpansions.Count);
        for (int i = 0; i < EnabledExpansions.Count; i++) OutputBuffer.AddItem((int)EnabledExpansions[i]);

        OutputBuffer.AddItem(QueuedNarrativePages.Count);
        for (int i = 0; i < QueuedNarrativePages.Count; i++) QueuedNarrativePages[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);

        OutputBuffer.AddItem(NarrativePageLog.Count);
        for (int i = 0; i < NarrativePageLog.Count; i++) NarrativePageLog[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);

        OutputBuffer.AddItem(SidebarNotifications.Count);
        for (int i = 0; i < SidebarNotifications.Count; i++) SidebarNotifications[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);

        OutputBuffer.AddItem(AllNotifications.Count);
        for (int i = 0; i < AllNotifications.Count; i++) AllNotifications[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);

        // Ironman flag, autosave name and multiplayer flag, written as three consecutive items.
        OutputBuffer.AddItem(IsIronman);
        OutputBuffer.AddItem(AutosaveIronmanName);
        OutputBuffer.AddItem(IsMultiplayer);

        OutputBuffer.AddItem(SimulationSpeedSetByPlayer);
        OutputBuffer.AddItem(CombatSpeedRequestedByPlayer);
        // A boolean presence flag precedes HomeFleet. When there is no fleet, only false is
        // written and no fleet data follows.
        OutputBuffer.AddItem(HomeFleet != null);
        if (HomeFleet != null) HomeFleet.SerializeTo(OutputBuffer, IsForSendingOverNetwork);
        // GetIsInNonSimulationCombat is called once for the flag and once for the condition. The
        // two calls must agree, or the flag will not match whether combat data follows.
        OutputBuffer.AddItem(this.GetIsInNonSimulationCombat());
        if (this.GetIsInNonSimulationCombat()) this.CurrentCombat.SerializeTo(OutputBuffer, IsForSendingOverNetwork);
        // The count is the number of points, but each point writes two items, X and then Y. Three
        // points therefore produce 1 + 6 items.
        OutputBuffer.AddItem(this.PotentialPirateSpawnPoints.Count);
        for (int i = 0; i < this.PotentialPirateSpawnPoints.Count; i++) {
            ZenmevelPoint ap = this.PotentialPirateSpawnPoints[i];
            OutputBuffer.AddItem(ap.X);
            OutputBuffer.AddItem(ap.Y);
        }
        OutputBuffer.AddItem(RacesPlayerHasMadeOfficialContactWith.Count);
        for (int i = 0; i < RacesPlayerHasMadeOfficialContactWith.Count; i++) OutputBuffer.AddItem((int)RacesPlayerHasMadeOfficialContactWith[i]);
        OutputBuffer.AddItem((int)PlayerRace);

        OutputBuffer.AddItem(PirateBases.Count);
        for (int i = 0; i < PirateBases.Count; i++) PirateBases[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);

        // The contract is written only when both it and its ParentNode are non-null. In that case
        // the parent node's PrimaryKeyID comes before the contract's own data. A contract with a
        // null ParentNode writes only false.
        OutputBuffer.AddItem(PlayerMustFight_Contract != null && PlayerMustFight_Contract.ParentNode != null);
        if (PlayerMustFight_Contract != null && PlayerMustFight_Contract.ParentNode != null) {
            OutputBuffer.AddItem(PlayerMustFight_Contract.ParentNode.PrimaryKeyID);
            PlayerMustFight_Contract.SerializeTo(OutputBuffer, IsForSendingOverNetwork);
        }

        // Cooldowns are written as raw values, and the resources present are written as int-cast
        // enums.
        OutputBuffer.AddItem(EventSlotCooldowns.Count);
        for (int i = 0; i < EventSlotCooldowns.Count; i++) OutputBuffer.AddItem(EventSlotCooldowns[i]);

        OutputBuffer.AddItem(ResourcesPresentAtAll.Count);
        for (int i = 0; i < ResourcesPresentAtAll.Count; i++) OutputBuffer.AddItem((int)ResourcesPresentAtAll[i]);

        OutputBuffer.AddItem(TradeRoutes.Count);
        for (int i = 0; i < TradeRoutes.Count; i++) TradeRoutes[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);

        // The literal 7 is written as the count, and the loop walks enum values from None while
        // the int is below 7, producing exactly seven cargo items. The literal and the loop bound
        // must change together.
        OutputBuffer.AddItem(7);
        for (PlanetRawResourceType res = PlanetRawResourceType.None; (int)res < 7; res++)
            OutputBuffer.AddItem(PlayerResourceCargo[res]);

        // Player techs are stored as int-cast enum values with a count prefix.
        OutputBuffer.AddItem(PlayerTechs.Count);
        for (int i = 0; i < PlayerTechs.Count; i++) OutputBuffer.AddItem((int)PlayerTechs[i]);

        // Only RacialBleat entries are saved. The count is taken in a separate pass because it has
        // to come before the items. For example, five bleats of which three are RacialBleat write
        // 3, then those three in list order.
        int raceBleats = 0;
        for (int i = 0; i < AllBleatsEver.Count; i++) if (AllBleatsEver[i] is RacialBleat) raceBleats++;
        OutputBuffer.AddItem(raceBleats);
        for (int i = 0; i < AllBleatsEver.Count; i++) {
            if (AllBleatsEver[i] is RacialBleat) {
                ((RacialBleat)AllBleatsEver[i]).SerializeTo(OutputBuffer, IsForSendingOverNetwork);
            }
        }

        // The counter is reset and the same count-then-filter pass is repeated for the scroll
        // queue.
        raceBleats = 0;
        for (int i = 0; i < BleatScrollQueue.Count; i++) if (BleatScrollQueue[i] is RacialBleat) raceBleats++;
        OutputBuffer.AddItem(raceBleats);
        for (int i = 0; i < BleatScrollQueue.Count; i++) {
            if (BleatScrollQueue[i] is RacialBleat) {
                ((RacialBleat)BleatScrollQueue[i]).SerializeTo(OutputBuffer, IsForSendingOverNetwork);
            }
        }

        // The same RacialBleat-only pass is applied to the news ticker.
        raceBleats = 0;
        for (int i = 0; i < BleatNewsTicker.Count; i++) if (BleatNewsTicker[i] is RacialBleat) raceBleats++;
        OutputBuffer.AddItem(raceBleats);
        for (int i = 0; i < BleatNewsTicker.Count; i++) {
            if (BleatNewsTicker[i] is RacialBleat) {
                ((RacialBleat)BleatNewsTicker[i]).SerializeTo(OutputBuffer, IsForSendingOverNetwork);
            }
        }
        // The speaker is stored only by PrimaryKeyID, with -1 meaning no speaker.
        OutputBuffer.AddItem(SkylaxianSpeakerForTheSenate != null ? SkylaxianSpeakerForTheSenate.PrimaryKeyID : -1);
        // Council members are written as PrimaryKeyIDs only, not as full objects.
        OutputBuffer.AddItem(this.EvuckCouncilMembers.Count);
        for (int i = 0; i < this.EvuckCouncilMembers.Count; i++) {
            OutputBuffer.AddItem(this.EvuckCouncilMembers[i].PrimaryKeyID);
        }
        // The fixed count 22 is written, then one item per bribe type from None while the int is
        // below 22. The literal and the loop bound must match.
        OutputBuffer.AddItem(22);
        for (BribeType bribeType = BribeType.None; (int)bribeType < 22; bribeType++)
            OutputBuffer.AddItem(PlayerBribeItems[bribeType]);
        // Party speakers are stored as PrimaryKeyIDs only.
        OutputBuffer.AddItem(this.AndorPartySpeakers.Count);
        for (int i = 0; i < this.AndorPartySpeakers.Count; i++) {
            OutputBuffer.AddItem(this.AndorPartySpeakers[i].PrimaryKeyID);
        }
        // Fourteen parliament entries are written, indexed by party type from None, with the
        // literal matching the loop bound.
        OutputBuffer.AddItem(14);
        for (AndorPartyType partyType = AndorPartyType.None; (int)partyType < 14; partyType++)
            OutputBuffer.AddItem(AndorParliament[partyType]);
        // Six evidence entries are written, indexed by evidence type from None.
        OutputBuffer.AddItem(6);
        for (EvidenceType evidenceType = EvidenceType.None; (int)evidenceType < 6; evidenceType++) {
            OutputBuffer.AddItem(PlayerEvidenceItems[evidenceType]);
        }
        // The count 3 is written, then for each display type its historical point list, each
        // prefixed by its own length.
        OutputBuffer.AddItem(3);
        for (FleetGraphWindowDisplayType type = FleetGraphWindowDisplayType.EffectivePower; (int)type < 3; type++) {
            List<HistoricalDataPoint> pQueue = HistoricalPlayerShipsData[type];
            OutputBuffer.AddItem(pQueue.Count);
            for (int i = 0; i < pQueue.Count; i++) pQueue[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);
        }
        // The same layout is used for the pirate historical data.
        OutputBuffer.AddItem(3);
        for (FleetGraphWindowDisplayType type = FleetGraphWindowDisplayType.EffectivePower; (int)type < 3; type++) {
            List<HistoricalDataPoint> pQueue = HistoricalPirateShipsData[type];
            OutputBuffer.AddItem(pQueue.Count);
            for (int i = 0; i < pQueue.Count; i++) pQueue[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);
        }
        // Other ships and unlocked abilities are written as int-cast enum lists.
        OutputBuffer.AddItem(OtherPlayerShips.Count);
        for (int i = 0; i < OtherPlayerShips.Count; i++) OutputBuffer.AddItem((int)OtherPlayerShips[i]);
        OutputBuffer.AddItem(PlayerUnlockedSpecialAbilities.Count);
        for (int i = 0; i < PlayerUnlockedSpecialAbilities.Count; i++) OutputBuffer.AddItem((int)PlayerUnlockedSpecialAbilities[i]);
        // Four contract-screen flags are written, indexed by division from None.
        OutputBuffer.AddItem(4);
        for (ContractDivision div = ContractDivision.None; (int)div < 4; div++) OutputBuffer.AddItem(this.HasPlayerOpenedContractsScreen[div]);
        // Partial dispatch progress is written for 157 tech values starting at None. This is a
        // fixed count, separate from PlayerTechs above.
        OutputBuffer.AddItem(157);
        for (TechType tech = TechType.None; (int)tech < 157; tech++) OutputBuffer.AddItem(this.PartialTechDispatchProgress[tech]);
        // Log book pages serialize themselves after a count prefix.
        OutputBuffer.AddItem(LogBookPages.Count);
        for (int i = 0; i < LogBookPages.Count; i++) LogBookPages[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);

        // Arrays use Length rather than Count but follow the same count-then-values layout.
        OutputBuffer.AddItem(Mechanics_CombatWins.Length);
        for (int i = 0; i < Mechanics_CombatWins.Length; i++) OutputBuffer.AddItem(Mechanics_CombatWins[i]);
        OutputBuffer.AddItem(Mechanics_ContractsDone.Length);
        for (int i = 0; i < Mechanics_ContractsDone.Length; i++) OutputBuffer.AddItem(Mechanics_ContractsDone[i]);
        OutputBuffer.AddItem(Mechanics_Enabled.Length);
        for (int i = 0; i < Mechanics_Enabled.Length; i++) OutputBuffer.AddItem(Mechanics_Enabled[i]);

        // Explained types are written as int-cast enums, followed by the per-type month array.
        OutputBuffer.AddItem(AlreadyExplained.Count);
        for (int i = 0; i < AlreadyExplained.Count; i++) OutputBuffer.AddItem((int)AlreadyExplained[i]);
        OutputBuffer.AddItem(ExplanationTypes_SolarMonthExplained.Length);
        for (int i = 0; i < ExplanationTypes_SolarMonthExplained.Length; i++) OutputBuffer.AddItem(ExplanationTypes_SolarMonthExplained[i]);

        // The quest cooldown array is written as a flat list of values.
        OutputBuffer.AddItem(Quests_TimeRemainingUntilCanBeTakenAgain_AtAll.Length);
        for (int i = 0; i < Quests_TimeRemainingUntilCanBeTakenAgain_AtAll.Length; i++) OutputBuffer.AddItem(Quests_TimeRemainingUntilCanBeTakenAgain_AtAll[i]);
        OutputBuffer.AddItem(Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace.Length);
        // This is a jagged array whose outer length is written first. A null row writes 0 and
        // nothing more, so a null row and an empty row produce identical output.
        for (int i = 0; i < Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace.Length; i++) {
            float[] valueArray = this.Quests_TimeRemainingUntilCanBeTakenAgain_ForClientRace[i];
            if (valueArray == null) OutputBuffer.AddItem(0);
            else {
                OutputBuffer.AddItem(valueArray.Length);
                for (int j = 0; j < valueArray.Length; j++) OutputBuffer.AddItem(valueArray[j]);
            }
        }
        // Active quests serialize themselves after a count prefix.
        OutputBuffer.AddItem(CurrentQuests.Count);
        for (int i = 0; i < CurrentQuests.Count; i++) CurrentQuests[i].SerializeTo(OutputBuffer, IsForSendingOverNetwork);


        // Statistics are first rendered as text into a StringBuilder under the "InGame" label. The
        // whole text is then added as a single string item, which is the last item written.
        StringBuilder output = new StringBuilder();
        InGameStatistics.SerializeToStringBuilder(output, "InGame");
        OutputBuffer.AddItem(output.ToString());
    }
}
