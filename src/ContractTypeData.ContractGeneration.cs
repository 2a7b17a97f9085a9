/*
 * Decides, for one map node, whether to attach a new contract of this contract type, and sets who
 * gains or loses influence, by how much and for what reason. A standard client-influence setting
 * takes priority, then a standard angered-influence setting; only when both are None does the
 * switch on BaseType choose the setup for that type. Every path creates at most one contract
 * through Contract.CreateNewOnServerOnly with this.Type, sets its fields, then adds it to
 * node.Contracts. Most branches read node.Owner.Type as the client or as the race to anger.
 * Attack-related branches first look up an attacking fleet and add nothing when none is found, and
 * types with no handling only log a warning, leaving the node unchanged.
 */
using System;

  public partial class ContractTypeData {
    /// <summary>
    /// Returns nothing, so callers see the outcome only through node.Contracts, which either gains
    /// one entry or stays as it was. Most branches read node.Owner, so the node is expected to have
    /// an owner when this is called; the Peltian advisor cases with a Peltian first required race
    /// are the exception, as they never read it.
    /// </summary>
    public void CheckForAddingContracts( MetaMapNode node ) {
      // Shared by every branch; each branch assigns a new contract here before it sets any field,
      // so no branch sees another branch's contract.
      Contract contract;
      // Standard client influence beats everything else. When it is set, the owner becomes the
      // client with a gain of exactly 1 of that factor, and neither the angered setting nor the
      // switch is checked. For example, a type with this setting and BaseType HireBioTerrorists
      // still yields this +1 client contract, not the 50-point anger setup further down.
      if ( this.GrantsStandardClientInfluence != InfluenceFactorType.None ) {
        contract = Contract.CreateNewOnServerOnly( node, this.Type );
        contract.ClientRace = node.Owner.Type;
        contract.ClientRaceInfluenceType = this.GrantsStandardClientInfluence;
        // Fixed at 1 whatever the contract type; only the influence factor comes from the type
        // data.
        contract.InfluenceToGainWithClient = 1;
        // Fields are set before Add, so the contract is already complete when it appears in
        // node.Contracts.
        node.Contracts.Add( contract );
      } else if ( this.GrantsStandardAngeredInfluence != InfluenceFactorType.None ) {
        contract = Contract.CreateNewOnServerOnly( node, this.Type );
        contract.RaceToAnger = node.Owner.Type;
        contract.RaceToAngerInfluenceType = this.GrantsStandardAngeredInfluence;
        contract.InfluenceToLoseWithAngered = 1;
        node.Contracts.Add( contract );
      } else {
        // Holds the node returned by GetFirstAttackingFleet(true). Its Owner.Type gives the
        // attacking race. It is declared outside the switch so that every attack-related case can
        // reuse it.
        MetaMapNode fleetOwner;
        // The case is chosen by BaseType, but each contract is created with this.Type. Variant
        // types that share a base type therefore get the same setup while keeping their own type
        // on the contract.
        switch ( this.BaseType ) {
          //These ones just automatically add the node
          case ContractType.GiftOutpost:
          case ContractType.AttackAFAOnFederationPlanet:
          case ContractType.AttackAFAOnNonFederationPlanet:
          case ContractType.Skylaxian_PacifyAFADemonstrators:
          case ContractType.RaidPlanetForShipDesign_DeprecatedDoNotRemove:
          case ContractType.BuyInformant:
          case ContractType.Skylaxian_ConvinceOtherRaceToJoinFederation:
          case ContractType.Skylaxian_SenatorialElectionRecall:
          case ContractType.Skylaxian_HugeTaxBreaks:
          case ContractType.Skylaxian_ShareTechWithOtherRace:
          case ContractType.RepairOutpost:
          case ContractType.Skylaxian_CreateFederationWithOtherRace:
          case ContractType.GiftRawResources:
          case ContractType.RaidPlanetForTechnology:
          case ContractType.PlantFalseEvidenceOfInternationalConspiracy:
          case ContractType.SpeakOnYourBehalf:
          case ContractType.Burlust_BlackmailPrimaryWarlord:
          case ContractType.Burlust_BlackmailFirstNonPrimeWarlord:
          case ContractType.Burlust_BlackmailSecondNonPrimeWarlord:
          case ContractType.Burlust_HandOverIncriminatingEvidenceToPrimeWarlord:
          case ContractType.Burlust_HandOverIncriminatingEvidenceToFirstNonPrimeWarlord:
          case ContractType.Burlust_HandOverIncriminatingEvidenceToSecondNonPrimeWarlord:
          case ContractType.Burlust_CreateStrongFederation:
          case ContractType.InciteResistance:
          case ContractType.PrisonBreak:
          case ContractType.Peltian_CreateFederationForSafety:
          case ContractType.SearchNearbyIceBeltForHydralTechnology:
          case ContractType.SearchNearbyAsteroidBeltForHydralTechnology:
          case ContractType.AssistOrbitalBombardment:
          case ContractType.BuyHydralTech:
          case ContractType.LaunchPlanetcrackerAtPlanet:
          case ContractType.BuyBribeItem_Acutians:
          case ContractType.SellBribeItem:
          case ContractType.SellRawResources:
          case ContractType.MineUncolonizedMoon_NotPlayerOwned:
          case ContractType.CooperativeResearchTechnology:
          case ContractType.CooperativeSpaceOutpostDevelopment:
          case ContractType.PropertyDevelopment_NotPlayerOwned:
          case ContractType.HarvestSpaceJunk_NotPlayerOwned:
          case ContractType.ExpandUsableLandArea_NotPlayerOwned:
          case ContractType.AssistWithArmadaConstruction:
          case ContractType.TacticalSupportForResistanceFighters:
          case ContractType.HireSecurity_AtBlackMarket:
          case ContractType.HireScientists_AtBlackMarket:
          case ContractType.HireConstructionWorkers_AtBlackMarket:
          case ContractType.BuyHydralTech_Weapons:
          case ContractType.BuyHydralTech_Offensive:
          case ContractType.BuyHydralTech_Operations:
          case ContractType.BuyHydralTech_SpecialAbility:
          case ContractType.SellPrisoners:
          case ContractType.Skylaxian_PrisonerExchange:
          case ContractType.Skylaxian_ReleasePrisoners:
          case ContractType.RCIDispatch_Economy_Positive:
          case ContractType.RCIDispatch_Environment_Positive:
          case ContractType.RCIDispatch_Medical_Positive:
          case ContractType.RCIDispatch_PublicOrder_Positive:
          case ContractType.AttitudeDispatch_Increase:
          case ContractType.AttitudeDispatch_Decrease:
          case ContractType.HireDiplomat:
          case ContractType.FireDiplomat:
          case ContractType.SupportGroundInvasion:
          case ContractType.PersonalSpaceOutpostDevelopment_BlackMarket:
          case ContractType.PersonalResearchTechnology_BlackMarket:
          case ContractType.LearnTechnologyFromRace:
          case ContractType.HireScientists_AtPlanet:
          case ContractType.HireConstructionWorkers_AtPlanet:
          case ContractType.HireSecurity_AtMyOutpost:
          case ContractType.BuyBribeItem_Boarines:
          case ContractType.BuyBribeItem_Burlusts:
          case ContractType.BuyBribeItem_Evucks:
          case ContractType.BuyBribeItem_Peltians:
          case ContractType.BuyBribeItem_Thoraxians:
          case ContractType.BuyBribeItem_Skylaxians:
          case ContractType.PropertyDevelopment_PlayerOwned:
          case ContractType.HarvestSpaceJunk_PlayerOwned:
          case ContractType.ExpandUsableLandArea_PlayerOwned:
          case ContractType.PersonalSpaceOutpostDevelopment_AtMyPlanet:
          case ContractType.PersonalResearchTechnology_AtMyPlanet:
          case ContractType.MineUncolonizedMoon_AtMyPlanet:
          case ContractType.RCIDispatch_Economy_Negative:
          case ContractType.RCIDispatch_Environment_Negative:
          case ContractType.RCIDispatch_Medical_Negative:
          case ContractType.RCIDispatch_PublicOrder_Negative:
            // Plain contracts: created and added with no client, anger, credit or tech fields set
            // here, so whatever CreateNewOnServerOnly leaves in place stands.
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            node.Contracts.Add( contract );
            break;
          //These ones add fights
          case ContractType.DestroySpyProbes:
          case ContractType.AttackSmugglers:
            // The three-argument overload supplies an opposing armada at creation. Here it is a
            // pirate armada from World.Instance, and no influence fields are set.
            contract = Contract.CreateNewOnServerOnly( node, this.Type, World.Instance.CreateNewPirateArmada( 10 ) );
            node.Contracts.Add( contract );
            break;
          case ContractType.HoldOffOverwhelmingAttack: {
              // Offered only while the node is under attack. If GetFirstAttackingFleet(true)
              // returns null, the case breaks without creating a contract, and the call is
              // otherwise silent.
              fleetOwner = node.GetFirstAttackingFleet( true );
              if ( fleetOwner != null ) {
                contract = Contract.CreateNewOnServerOnly( node, this.Type );
                contract.ClientRace = node.Owner.Type;
                contract.InfluenceToGainWithClient = 15;
                contract.ClientRaceInfluenceType = InfluenceFactorType.CameToOurDefense;
                // Three-way effect: the defended owner gains 15 under CameToOurDefense, the
                // attacker's race loses 10 under OpposedUsInWar, and enemies of that attacker gain
                // 10.
                contract.InfluenceToGainWithEnemiesOfAngered = 10;
                contract.InfluenceToLoseWithAngered = 10;
                // The race to anger comes from fleetOwner, not node.Owner, so the loss lands on
                // the attacking side rather than on the node's owner.
                contract.RaceToAnger = fleetOwner.Owner.Type;
                contract.RaceToAngerInfluenceType = InfluenceFactorType.OpposedUsInWar;
                node.Contracts.Add( contract );
              }
              break;
            }
          case ContractType.RaidPirateConvoyForLootWithHelp:
            // Only the client is set. With no InfluenceToGainWithClient assigned here, the amount
            // is whatever the new contract starts with.
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            node.Contracts.Add( contract );
            break;
          case ContractType.RaidTraderConvoy:
            // The opposing armada comes from the node owner's own State, built with
            // ShipType.Freighter. The same owner is angered by 14 under StoleOurRawResources.
            contract = Contract.CreateNewOnServerOnly( node, this.Type, node.Owner.State.CreateNewRaceArmada( ShipType.Freighter ) );
            contract.RaceToAnger = node.Owner.Type;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.StoleOurRawResources;
            contract.InfluenceToLoseWithAngered = 14;
            node.Contracts.Add( contract );
            break;
          // All three outpost-armada attacks share one setup: the owner loses 20 under
          // AttacksAgainstOurShips and enemies of the owner gain 10.
          case ContractType.AttackScienceOutpostDefensiveArmadas:
          case ContractType.AttackManufacturingOutpostDefensiveArmadas:
          case ContractType.AttackMilitaryOutpostArmadas:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.InfluenceToLoseWithAngered = 20;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.AttacksAgainstOurShips;
            contract.InfluenceToGainWithEnemiesOfAngered = 10;
            node.Contracts.Add( contract );
            break;
          // Compared with the OnYourOwn variant, this one adds a credit reward and has a smaller
          // anger of 20, with no gain for enemies of the owner.
          case ContractType.AttackPlanetaryDefensiveArmadasWithHelp:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            // The reward is drawn from Configuration.PermanentRandom with bounds 460 and 620, so
            // two contracts of this type can pay differently. It is the only random value in this
            // method.
            contract.CreditReward = Configuration.PermanentRandom.Next( 460, 620 );
            contract.RaceToAnger = node.Owner.Type;
            contract.InfluenceToLoseWithAngered = 20;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.AttacksAgainstOurShips;
            node.Contracts.Add( contract );
            break;
          // Anger of 30 against the 20 of the WithHelp variant; no credit reward is set here.
          case ContractType.AttackPlanetaryDefensiveArmadasOnYourOwn:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.InfluenceToLoseWithAngered = 30;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.AttacksAgainstOurShips;
            node.Contracts.Add( contract );
            break;
          // Both capture cases anger the owner by 30 under CapturedOurOutposts.
          // DestroyMilitaryOutpost below uses the same amount with a different factor.
          case ContractType.CaptureScienceOutpost:
          case ContractType.CaptureManufacturingOutpost:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.InfluenceToLoseWithAngered = 30;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.CapturedOurOutposts;
            node.Contracts.Add( contract );
            break;
          case ContractType.DestroyMilitaryOutpost:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.InfluenceToLoseWithAngered = 30;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.DestroyingOurOrbitalMilitaryFacilities;
            node.Contracts.Add( contract );
            break;
          case ContractType.DeliverSpacefaringTech:
            // The opposition is a new drop-zone armada from Armada.Create, not a pirate or race
            // armada.
            contract = Contract.CreateNewOnServerOnly( node, this.Type, Armada.Create( ShipType.DropZone ) );
            // Adds 10 power through contract.EnemyArmada right after creation, so this line needs
            // the contract to expose an armada at this point.
            contract.EnemyArmada.AddPower( 10 );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 50;
            contract.ClientRaceInfluenceType = InfluenceFactorType.GiftOfSpacefaringTech;
            // Besides the +50 GiftOfSpacefaringTech gain with the owner, this flag marks influence
            // as lost with all spacefaring races. The reward is a fixed 5000 credits rather than a
            // random amount.
            contract.IsInfluenceLostWithAllSpacefaring = true;
            contract.CreditReward = 5000;
            node.Contracts.Add( contract );
            break;
          // Client plus a fixed 1000 credits; no influence amount or factor is set here.
          case ContractType.FindAndDestroyPirateBaseWithHelp:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.CreditReward = 1000;
            node.Contracts.Add( contract );
            break;
          case ContractType.HelpDefendAgainstInvaderArmadas_NonPlayerPlanet:
          case ContractType.HelpDefendAgainstInvaderArmadas_PlayerPlanet:
            // Both invader-defence variants need an attacker, like HoldOffOverwhelmingAttack, but
            // give only the +15 CameToOurDefense gain. The attacker is looked up as a presence
            // check and is not angered.
            fleetOwner = node.GetFirstAttackingFleet( true );
            if ( fleetOwner != null ) {
              contract = Contract.CreateNewOnServerOnly( node, this.Type );
              contract.ClientRace = node.Owner.Type;
              contract.InfluenceToGainWithClient = 15;
              contract.ClientRaceInfluenceType = InfluenceFactorType.CameToOurDefense;
              node.Contracts.Add( contract );
            }
            break;
          // The reverse of the defence cases: the node's owner is angered by 10 under
          // OpposedUsInWar and enemies of the owner gain 10. fleetOwner is used only to check that
          // an attack exists.
          case ContractType.HelpInvaderArmadasWithAttack:
            fleetOwner = node.GetFirstAttackingFleet( true );
            if ( fleetOwner != null ) {
              contract = Contract.CreateNewOnServerOnly( node, this.Type );
              contract.InfluenceToGainWithEnemiesOfAngered = 10;
              contract.InfluenceToLoseWithAngered = 10;
              // The race to anger is node.Owner.Type here, not fleetOwner's race as in
              // HoldOffOverwhelmingAttack.
              contract.RaceToAnger = node.Owner.Type;
              contract.RaceToAngerInfluenceType = InfluenceFactorType.OpposedUsInWar;
              node.Contracts.Add( contract );
            }
            break;
          // A contract is added whenever an attacker exists, but influence fields are filled in
          // only for nodes that are not player-owned.
          case ContractType.DefendOutpost:
            fleetOwner = node.GetFirstAttackingFleet( true );
            if ( fleetOwner != null ) {
              contract = Contract.CreateNewOnServerOnly( node, this.Type );
              // For a non-player node, the owner gains 6 under CameToOurDefense and the attacker's
              // race loses 3 under OpposedUsInWar. For a player-owned node these fields stay unset
              // and the contract is added without them.
              if ( !node.GetIsPlayerOwned( true ) ) {
                contract.ClientRace = node.Owner.Type;
                contract.InfluenceToGainWithClient = 6;
                contract.ClientRaceInfluenceType = InfluenceFactorType.CameToOurDefense;
                contract.RaceToAnger = fleetOwner.Owner.Type;
                contract.InfluenceToLoseWithAngered = 3;
                contract.RaceToAngerInfluenceType = InfluenceFactorType.OpposedUsInWar;
              }
              node.Contracts.Add( contract );
            }
            break;
          // +20 with the owner under Gifts.
          case ContractType.GiftShipDesign_DeprecatedDoNotRemove:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 20;
            contract.ClientRaceInfluenceType = InfluenceFactorType.Gifts;
            node.Contracts.Add( contract );
            break;
          // +30 OutsourcingHelp with the owner, and the contract is also tied to a technology.
          case ContractType.HelpResearchVaccine:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 30;
            contract.ClientRaceInfluenceType = InfluenceFactorType.OutsourcingHelp;
            // The related tech is whatever the node's current disease lists as PreventedBy. This
            // case reads node.CurrentDisease, so it needs a node that has a current disease.
            contract.RelatedTechType = node.CurrentDisease.GetData().PreventedBy;
            node.Contracts.Add( contract );
            break;
          // One of the 50-point anger cases: the owner loses 50 under ActsOfTerrorism, enemies of
          // the owner gain 10, and there is a separate loss of 10 with honorable races.
          case ContractType.HireBioTerrorists:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.InfluenceToLoseWithAngered = 50;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
            contract.InfluenceToGainWithEnemiesOfAngered = 10;
            contract.InfluenceToLoseWithHonorable = 10;
            node.Contracts.Add( contract );
            break;
          // A pirate armada supplies the opposition, as with DestroySpyProbes, but here the owner
          // is a client gaining 30 under CameToOurDefense.
          case ContractType.DefendPlanetFromSplinterFaction:
            contract = Contract.CreateNewOnServerOnly( node, this.Type, World.Instance.CreateNewPirateArmada( 10 ) );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 30;
            contract.ClientRaceInfluenceType = InfluenceFactorType.CameToOurDefense;
            node.Contracts.Add( contract );
            break;
          // +5 OutsourcingHelp with the owner; BoostOutpostAndBuildingConstruction below uses the
          // same numbers.
          case ContractType.BoostScientificResearch:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 5;
            contract.ClientRaceInfluenceType = InfluenceFactorType.OutsourcingHelp;
            node.Contracts.Add( contract );
            break;
          // Every federation-joining variant listed here gives the owner +30 under
          // BenevolentDiplomacy. Race-prefixed variants not listed here go to the warning path
          // instead.
          case ContractType.Skylaxian_VoteToJoinExistingFederation:
          case ContractType.Burlust_ConvinceToJoinStrongFederation:
          case ContractType.Burlust_PressureToJoinFederation:
          case ContractType.Skylaxian_PressureToJoinFederationDueToOverwhelmingAttacks:
          case ContractType.Skylaxian_JoinFederationDueToDesperatePublicOrder:
          case ContractType.Acutian_JoinFederationDueToDesperateEconomy:
          case ContractType.Andor_JoinFederationDueToDesperateEnvironmental:
          case ContractType.Evuck_JoinFederationDueToDesperateMedical:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 30;
            contract.ClientRaceInfluenceType = InfluenceFactorType.BenevolentDiplomacy;
            node.Contracts.Add( contract );
            break;
          // The owner is set as client, but the gain is set to 0 and no influence factor is
          // assigned.
          case ContractType.Evuck_InviteIntoFederationWhenMilitarilySupreme:
          case ContractType.Acutian_InviteIntoFederationWhenMilitarilySupreme:
          case ContractType.Boarine_InviteIntoFederationWhenMilitarilySupreme:
          case ContractType.Skylaxian_InviteIntoFederationWhenMilitarilySupreme:
          case ContractType.Andor_InviteIntoFederationWhenMilitarilySupreme:
          case ContractType.Peltian_InviteIntoFederationWhenMilitarilySupreme:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 0;
            node.Contracts.Add( contract );
            break;
          // +20 MyFavoriteWarmonger with the owner, with no check on the required race.
          case ContractType.Skylaxian_AttackAnotherRace:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 20;
            contract.ClientRaceInfluenceType = InfluenceFactorType.MyFavoriteWarmonger;
            node.Contracts.Add( contract );
            break;
          // The effect depends on the first required race. When it is Thoraxian, the owner is
          // angered by 2 as a PoliticalMeddler; for any other race the contract carries no
          // influence. Indexing [0] means RequiresRace needs at least one entry for this type.
          case ContractType.Skylaxian_StopAttacking:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            if ( this.RequiresRace[0] == RaceType.Thoraxian ) {
              contract.RaceToAnger = node.Owner.Type;
              contract.RaceToAngerInfluenceType = InfluenceFactorType.PoliticalMeddler;
              contract.InfluenceToLoseWithAngered = 2;
            }
            node.Contracts.Add( contract );
            break;
          case ContractType.Skylaxian_DestroyPirateBase:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            // Same Thoraxian test as StopAttacking, but with the opposite sign: the owner becomes
            // a client with +2 MyFavoriteWarmonger.
            if ( this.RequiresRace[0] == RaceType.Thoraxian ) {
              contract.ClientRace = node.Owner.Type;
              contract.InfluenceToGainWithClient = 2;
              contract.ClientRaceInfluenceType = InfluenceFactorType.MyFavoriteWarmonger;
            }
            node.Contracts.Add( contract );
            break;
          // When the first required race is Peltian, the client is set to RaceType.Peltian rather
          // than node.Owner.Type, with +1 GoodAdvisor. For any other race the contract has no
          // influence. The four cases that follow repeat this pattern exactly.
          case ContractType.Skylaxian_AccelerateWarshipMobilization:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            if ( this.RequiresRace[0] == RaceType.Peltian ) {
              contract.ClientRace = RaceType.Peltian;
              contract.InfluenceToGainWithClient = 1;
              contract.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
            }
            node.Contracts.Add( contract );
            break;
          // Same Peltian-only rule as above; node.Owner is not read anywhere in this case.
          case ContractType.Skylaxian_PrioritizeTheEnvironment:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            if ( this.RequiresRace[0] == RaceType.Peltian ) {
              contract.ClientRace = RaceType.Peltian;
              contract.InfluenceToGainWithClient = 1;
              contract.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
            }
            node.Contracts.Add( contract );
            break;
          case ContractType.Skylaxian_Industrialize:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            if ( this.RequiresRace[0] == RaceType.Peltian ) {
              contract.ClientRace = RaceType.Peltian;
              contract.InfluenceToGainWithClient = 1;
              contract.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
            }
            node.Contracts.Add( contract );
            break;
          case ContractType.Skylaxian_InvestInMedicine:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            if ( this.RequiresRace[0] == RaceType.Peltian ) {
              contract.ClientRace = RaceType.Peltian;
              contract.InfluenceToGainWithClient = 1;
              contract.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
            }
            node.Contracts.Add( contract );
            break;
          // Last of the five Peltian advisor cases. A first required race other than Peltian
          // yields a contract with no influence fields set.
          case ContractType.Skylaxian_CrackDownOnCrime:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            if ( this.RequiresRace[0] == RaceType.Peltian ) {
              contract.ClientRace = RaceType.Peltian;
              contract.InfluenceToGainWithClient = 1;
              contract.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
            }
            node.Contracts.Add( contract );
            break;
          // -50 AidedAResistanceAgainstUs with the owner; unlike HireBioTerrorists there is no
          // honor loss or enemy gain.
          case ContractType.SmuggleInResistanceFighters:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.InfluenceToLoseWithAngered = 50;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.AidedAResistanceAgainstUs;
            node.Contracts.Add( contract );
            break;
          // +5 OutsourcingHelp, the same numbers as BoostScientificResearch.
          case ContractType.BoostOutpostAndBuildingConstruction:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 5;
            contract.ClientRaceInfluenceType = InfluenceFactorType.OutsourcingHelp;
            node.Contracts.Add( contract );
            break;
          // +8 OutsourcingHelp with the owner, a little more than the two boost cases.
          case ContractType.HelpConstructAcutianIndustrialBuilding:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 8;
            contract.ClientRaceInfluenceType = InfluenceFactorType.OutsourcingHelp;
            node.Contracts.Add( contract );
            break;
          // -20 ActsOfTerrorism with the owner, with no honor loss, unlike HireBioTerrorists.
          case ContractType.HireSaboteurs:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.InfluenceToLoseWithAngered = 20;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
            node.Contracts.Add( contract );
            break;
          // Same values as HireSaboteurs; only the contract type differs.
          case ContractType.HireSaboteursAgainstMoonColony:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.InfluenceToLoseWithAngered = 20;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
            node.Contracts.Add( contract );
            break;
          // +1 GoodAdvisor. Unlike the Peltian advisor cases, the client is the node owner and
          // there is no race check.
          case ContractType.Skylaxian_ColonizeMoon:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 1;
            contract.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
            node.Contracts.Add( contract );
            break;
          // +1 BenevolentDiplomacy, while BreakOffTradeRoute below gives the same amount under
          // TradeBroker.
          case ContractType.Skylaxian_BrokerTradeRoute:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 1;
            contract.ClientRaceInfluenceType = InfluenceFactorType.BenevolentDiplomacy;
            node.Contracts.Add( contract );
            break;
          case ContractType.Skylaxian_BreakOffTradeRoute:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 1;
            contract.ClientRaceInfluenceType = InfluenceFactorType.TradeBroker;
            node.Contracts.Add( contract );
            break;
          case ContractType.Skylaxian_ImposeTariffAgainstPlanet:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            // The only tariff case that branches both ways. A Thoraxian first required race makes
            // the owner a +1 TradeBroker client; any other race angers the owner by 2 as a
            // PoliticalMeddler instead.
            if ( this.RequiresRace[0] == RaceType.Thoraxian ) {
              contract.ClientRace = node.Owner.Type;
              contract.InfluenceToGainWithClient = 1;
              contract.ClientRaceInfluenceType = InfluenceFactorType.TradeBroker;
            } else {
              contract.RaceToAnger = node.Owner.Type;
              contract.InfluenceToLoseWithAngered = 2;
              contract.RaceToAngerInfluenceType = InfluenceFactorType.PoliticalMeddler;
            }
            node.Contracts.Add( contract );
            break;
          // +1 TradeBroker with the owner and no race check, unlike the impose case above.
          case ContractType.Skylaxian_EliminateTariffAgainstPlanet:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 1;
            contract.ClientRaceInfluenceType = InfluenceFactorType.TradeBroker;
            node.Contracts.Add( contract );
            break;
          // +1 GoodAdvisor with the owner.
          case ContractType.Skylaxian_InvestInInfrastructure:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 1;
            contract.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
            node.Contracts.Add( contract );
            break;
          // Denounce and Laud share one setup with only the client set; no amount or factor is
          // given here.
          case ContractType.Skylaxian_DenounceRace:
          case ContractType.Skylaxian_LaudRace:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            node.Contracts.Add( contract );
            break;
          // +1 Gifts, far smaller than the 20 of the ship-design gift.
          case ContractType.GiftTechnology:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.InfluenceToGainWithClient = 1;
            contract.ClientRaceInfluenceType = InfluenceFactorType.Gifts;
            node.Contracts.Add( contract );
            break;
          // Names the owner as the race to anger but sets no loss amount or factor here.
          case ContractType.AssassinateHiveQueen:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            node.Contracts.Add( contract );
            break;
          case ContractType.Burlust_AssassinatePrimeWarlord:
          case ContractType.Burlust_AssassinateFirstNonPrimeWarlord:
          case ContractType.Burlust_AssassinateSecondNonPrimeWarlord:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
            // The amount is chosen by comparing this.Type, not BaseType: the prime warlord costs
            // 30 and the two non-prime warlords cost 10. For example, Type
            // Burlust_AssassinateFirstNonPrimeWarlord fails the equality test, so the loss is 10.
            contract.InfluenceToLoseWithAngered = this.Type == ContractType.Burlust_AssassinatePrimeWarlord ? 30 : 10;
            // Each warlord assassination also costs 10 with honorable races, whatever the
            // warlord's rank.
            contract.InfluenceToLoseWithHonorable = 10;
            node.Contracts.Add( contract );
            break;
          case ContractType.AttackSkylaxianSenate:
            // No race to anger is set. The only effect is -75 with honorable races, the largest
            // honor loss in this method, matched only by AttackAndorParliament.
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.InfluenceToLoseWithHonorable = 75;
            node.Contracts.Add( contract );
            break;
          case ContractType.AttackAndorParliament:
            // The same -75 honor loss as AttackSkylaxianSenate, with no race angered.
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.InfluenceToLoseWithHonorable = 75;
            node.Contracts.Add( contract );
            break;
          // -50 ActsOfTerrorism with the owner and no honor loss.
          case ContractType.AssassinateBoarineRegent:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
            contract.InfluenceToLoseWithAngered = 50;
            node.Contracts.Add( contract );
            break;
          // -30 ActsOfTerrorism with the owner, lighter than the regent case above.
          case ContractType.AssassinateEvuckCouncilMember:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.ActsOfTerrorism;
            contract.InfluenceToLoseWithAngered = 30;
            node.Contracts.Add( contract );
            break;
          // Plain contracts like the first group, with no influence fields.
          case ContractType.Evuck_BuyBlackmailAgainstBurlusts:
          case ContractType.Burlust_BuyGossip:
          case ContractType.Burlust_HireBurlustSpies:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            node.Contracts.Add( contract );
            break;
          // +1 GoodAdvisor with the owner and no check on the required race.
          case ContractType.Thoraxian_PrioritizeProductionOfWorkers:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.ClientRaceInfluenceType = InfluenceFactorType.GoodAdvisor;
            contract.InfluenceToGainWithClient = 1;
            node.Contracts.Add( contract );
            break;
          // -2 PoliticalMeddler with the owner unconditionally, unlike Skylaxian_StopAttacking,
          // which tests the first required race first.
          case ContractType.Thoraxian_RecallRaidShips:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.RaceToAnger = node.Owner.Type;
            contract.RaceToAngerInfluenceType = InfluenceFactorType.PoliticalMeddler;
            contract.InfluenceToLoseWithAngered = 2;
            node.Contracts.Add( contract );
            break;
          // +1 BackhandedDiplomacy; EncourageRelationsBetweenRaces below gives the same amount
          // under BenevolentDiplomacy.
          case ContractType.SubvertRelationsBetweenRaces:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.ClientRaceInfluenceType = InfluenceFactorType.BackhandedDiplomacy;
            contract.InfluenceToGainWithClient = 1;
            node.Contracts.Add( contract );
            break;
          case ContractType.EncourageRelationsBetweenRaces:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.ClientRaceInfluenceType = InfluenceFactorType.BenevolentDiplomacy;
            contract.InfluenceToGainWithClient = 1;
            node.Contracts.Add( contract );
            break;
          // These damaging actions make the node's owner a client, not a race to anger, with +1
          // BackhandedDiplomacy.
          case ContractType.DumpToxicWasteOnPlanet:
          case ContractType.UndermineRivalEconomy:
          case ContractType.UseSpyProbesToEcologicallyDamagePlanet:
          case ContractType.UseSpyProbesToUnderminePlanetEconomy:
          case ContractType.UseSpyProbesToCausePlanetaryUnrest:
          case ContractType.UseSpyProbesToPoisonPopulation:
          case ContractType.UseSpyProbesToDisruptShipbuilding:
            contract = Contract.CreateNewOnServerOnly( node, this.Type );
            contract.ClientRace = node.Owner.Type;
            contract.ClientRaceInfluenceType = InfluenceFactorType.BackhandedDiplomacy;
            contract.InfluenceToGainWithClient = 1;
            node.Contracts.Add( contract );
            break;
          case ContractType.Burlust_ChallengePrimeWarlordToDuel:
          case ContractType.Burlust_ChallengeFirstNonPrimeWarlordToDuel:
          case ContractType.Burlust_ChallengeSecondNonPrimeWarlordToDuel:
            // The opposition comes from the owner's own State through CreateNewRaceArmada() with
            // no ship type argument, so the duel is against the client's race. Only the client is
            // set.
            contract = Contract.CreateNewOnServerOnly( node, this.Type, node.Owner.State.CreateNewRaceArmada() );
            contract.ClientRace = node.Owner.Type;
            node.Contracts.Add( contract );
            break;
          // From here down to the default label, no case has a body of its own. Each of these
          // BaseType values falls through to the default branch, so it only logs a warning and no
          // contract is added.
          case ContractType.DefendYourselfFromAFAFleet:
          //This one is just a return node, never has a contract added to it
          case ContractType.ActuallyAttackPirateBase:
          //This one is just a return node, never has a contract added to it
          case ContractType.DefendYourselfFromAssassinFleet:
          //This one is just a return node, never has a contract added to it
          case ContractType.Thoraxian_PrioritizeTheEnvironment:
          // The Thoraxian-prefixed policy and diplomacy values go to the warning path, while their
          // Skylaxian-prefixed counterparts above do create contracts.
          case ContractType.Thoraxian_Industrialize:
          case ContractType.Thoraxian_PrioritizeWorkerHealth:
          case ContractType.Thoraxian_PrioritizeInfrastructureExpansion:
          case ContractType.Thoraxian_AccelerateWarshipMobilization:
          case ContractType.Thoraxian_ColonizeMoon:
          case ContractType.Thoraxian_AttackAnotherRace:
          case ContractType.Thoraxian_StopAttacking:
          case ContractType.Thoraxian_DestroyPirateBase:
          case ContractType.Thoraxian_BrokerTradeRoute:
          case ContractType.Thoraxian_BreakOffTradeRoute:
          case ContractType.Thoraxian_ImposeTariffAgainstPlanet:
          case ContractType.Thoraxian_EliminateTariffAgainstPlanet:
          case ContractType.Thoraxian_JoinExistingFederation:
          //This will never actually be shown to a player, so we don't need to handle it here
          case ContractType.ActualFight_RaidPirateConvoyForLootWithHelp:
          case ContractType.Evuck_PrioritizeTheEnvironment:
          case ContractType.Evuck_Industrialize:
          case ContractType.Evuck_InvestInMedicine:
          case ContractType.Evuck_CrackDownOnCrime:
          case ContractType.Evuck_AccelerateWarshipMobilization:
          case ContractType.Evuck_HugeTaxBreaks:
          case ContractType.Evuck_ColonizeMoon:
          case ContractType.Evuck_InvestInInfrastructure:
          case ContractType.Evuck_AttackAnotherRace:
          case ContractType.Evuck_StopAttacking:
          case ContractType.Evuck_DestroyPirateBase:
          case ContractType.Evuck_BrokerTradeRoute:
          case ContractType.Evuck_BreakOffTradeRoute:
          case ContractType.Evuck_ImposeTariffAgainstPlanet:
          case ContractType.Evuck_EliminateTariffAgainstPlanet:
          case ContractType.Evuck_CreateFederationWithOtherRace:
          case ContractType.Evuck_PacifyAFADemonstrators:
          case ContractType.Evuck_VoteToJoinExistingFederation:
          case ContractType.Peltian_PrioritizeTheEnvironment:
          case ContractType.Peltian_Industrialize:
          case ContractType.Peltian_InvestInMedicine:
          case ContractType.Peltian_CrackDownOnCrime:
          case ContractType.Peltian_AccelerateWarshipMobilization:
          case ContractType.Peltian_ColonizeMoon:
          case ContractType.Peltian_InvestInInfrastructure:
          case ContractType.Peltian_AttackAnotherRace:
          case ContractType.Peltian_StopAttacking:
          case ContractType.Peltian_DestroyPirateBase:
          case ContractType.Peltian_BrokerTradeRoute:
          case ContractType.Peltian_ShareTechWithOtherRace:
          case ContractType.Peltian_BreakOffTradeRoute:
          case ContractType.Peltian_ImposeTariffAgainstPlanet:
          case ContractType.Peltian_EliminateTariffAgainstPlanet:
          case ContractType.Peltian_PacifyAFADemonstrators:
          case ContractType.Peltian_VoteToJoinExistingFederation:
          case ContractType.Andor_BrokerTradeRoute:
          case ContractType.Andor_ShareTechWithOtherRace:
          case ContractType.Andor_BreakOffTradeRoute:
          case ContractType.Andor_ColonizeMoon:
          case ContractType.Andor_CreateFederationWithOtherRace:
          case ContractType.Andor_VoteToJoinExistingFederation:
          case ContractType.Andor_PrioritizeTheEnvironment:
          case ContractType.Andor_Industrialize:
          case ContractType.Andor_InvestInMedicine:
          case ContractType.Andor_AccelerateWarshipMobilization:
          case ContractType.Andor_InvestInInfrastructure:
          // Party speeches, aid deliveries, distributions and the other actions listed here all
          // end in the same warning.
          case ContractType.MakeImpassionedSpeechForParty:
          case ContractType.MakeConvincingArgumentsAgainstParty:
          case ContractType.IndustrializeAllRobots:
          case ContractType.HelpAcutiansSolveCrime:
          case ContractType.AccelerateMechanizedWarshipMobilization:
          case ContractType.InvestInMechanizedInfrastructure:
          case ContractType.HelpAcutianWarEffort:
          case ContractType.SendEnvironmentalAid:
          case ContractType.SendEconomicAid:
          case ContractType.SendMedicalAid:
          case ContractType.SendPeacekeepers:
          case ContractType.SendWarshipEngineers:
          case ContractType.BoostTradeFleetsBetweenPlanets:
          case ContractType.AidOtherPlanetInColonizingMoon:
          case ContractType.ResearchSpecificTechnology:
          case ContractType.DistributeEnvironmentalBoosters:
          case ContractType.DistributeFinancialAid:
          case ContractType.DistributeMedicalTechnicians:
          case ContractType.DistributeEntertainmentPackages:
          case ContractType.StymieAllWarshipProduction:
          case ContractType.PacifyDistantAFADemonstrators:
          case ContractType.Andor_ConvinceOtherRaceToJoinFederation:
          case ContractType.SootheWarlust:
          case ContractType.BrokerTruce:
          case ContractType.PacifyPirateBase:
          case ContractType.DeployTerraformingKit:
          case ContractType.Andor_DestroyAPirateBase:
          case ContractType.ReserarchAndDistributeVaccine:
          case ContractType.Burlust_AccelerateWarshipMobilization:
          case ContractType.Burlust_InvestInInfrastructure:
          case ContractType.Burlust_AttackAnotherRace:
          case ContractType.Burlust_StopAttacking:
          case ContractType.Burlust_DestroyPirateBase:
          case ContractType.Burlust_PutInAWordWithYourBossFirstNonPrime:
          case ContractType.Burlust_PutInAWordWithYourBossSecondNonPrime:
          case ContractType.DeprecatedDoNotRemove_ActuallyAttackCapturableOutpost:
          case ContractType.DeprecatedDoNotRemove_ActuallyAttackDestructibleOutpost:
          case ContractType.ActualFight_SearchNearbyIceBeltForHydralTechnology:
          case ContractType.ActualFight_SearchNearbyAsteroidBeltForHydralTechnology:
          // FirstBattle and the ActualFight values also reach only the warning.
          case ContractType.FirstBattle:
          case ContractType.ActualFight_AttackAFA:
          //No implemented contract logic for adding this
          case ContractType.DeprecatedDoNotRemove_BuyRepairs:
          //No implemented contract logic for adding this
          case ContractType.Peltian_PrisonerExchange:
          // Prisoner exchanges and releases for races other than the Skylaxian ones are handled
          // here only by the warning; SellPrisoners and the Skylaxian variants create plain
          // contracts above.
          case ContractType.Andor_PrisonerExchange:
          case ContractType.Acutian_PrisonerExchange:
          case ContractType.Burlust_PrisonerExchange_PrimeWarlord:
          case ContractType.Burlust_PrisonerExchange_FirstNonPrimeWarlord:
          case ContractType.Burlust_PrisonerExchange_SecondNonPrimeWarlord:
          case ContractType.Boarine_PrisonerExchange:
          case ContractType.Evuck_PrisonerExchange:
          case ContractType.Thoraxian_PrisonerExchange:
          case ContractType.Andor_ReleasePrisoners:
          case ContractType.Acutian_ReleasePrisoners:
          case ContractType.Boarine_ReleasePrisoners:
          case ContractType.Evuck_ReleasePrisoners:
          case ContractType.Peltian_ReleasePrisoners:
          case ContractType.Quest_ExamineHydralTechToGainNewTech:
          case ContractType.Quest_FreighterDistressCall:
          case ContractType.Quest_ScientistDefection:
          case ContractType.Quest_AttackDetentionFacility:
          case ContractType.Quest_SpacefaringThroughDestruction:
          case ContractType.Quest_DeliverTerraformingSpecs:
          case ContractType.DeprecatedDoNotRemove_HireEngineers:
          // These federation-pressure and desperation variants do not share the +30
          // BenevolentDiplomacy setup of the listed cases above.
          case ContractType.Acutian_PressureToJoinFederationDueToOverwhelmingAttacks:
          case ContractType.Andor_PressureToJoinFederationDueToOverwhelmingAttacks:
          case ContractType.Boarine_PressureToJoinFederationDueToOverwhelmingAttacks:
          case ContractType.Peltian_PressureToJoinFederationDueToOverwhelmingAttacks:
          case ContractType.Thoraxian_PressureToJoinFederationDueToOverwhelmingAttacks:
          case ContractType.Peltian_JoinFederationDueToDesperatePublicOrder:
          case ContractType.Burlust_JoinFederationDueToDesperateEconomy:
          case ContractType.Boarine_JoinFederationDueToDesperateEnvironmental:
          case ContractType.Thoraxian_JoinFederationDueToDesperateMedical:
          case ContractType.Quest_TransferRCI_Economic:
          case ContractType.Quest_TransferRCI_Medical:
          case ContractType.Quest_TransferRCI_Environmental:
          case ContractType.Quest_TransferRCI_PublicOrder:
          case ContractType.Quest_JointBombingRun:
          case ContractType.Quest_JointGroundInvasion:
          // These labels match only when BaseType itself is one of these values. A type whose
          // BaseType is Skylaxian_DenounceRace or Skylaxian_LaudRace goes to the case above
          // instead.
          case ContractType.Evuck_DenounceRace:
          case ContractType.Peltian_DenounceRace:
          case ContractType.Boarine_DenounceRace:
          case ContractType.Acutian_DenounceRace:
          case ContractType.Andor_DenounceRace:
          case ContractType.Burlust_DenounceRace:
          case ContractType.Thoraxian_DenounceRace:
          case ContractType.Evuck_LaudRace:
          case ContractType.Peltian_LaudRace:
          case ContractType.Boarine_LaudRace:
          case ContractType.Acutian_LaudRace:
          case ContractType.Andor_LaudRace:
          case ContractType.Burlust_LaudRace:
          case ContractType.Thoraxian_LaudRace:
          case ContractType.Andor_StopAttacking:
          // Any BaseType not named anywhere in the switch also ends here. A newly added
          // ContractType with no case therefore produces this warning rather than a contract.
          default:
            // The message names this.Type, not BaseType, so the logged value can differ from the
            // value the switch tested.
            string message = "Warning: CheckForAddingContracts called on " + this.Type + " but no logic is here to handle it!";
            // Logged at Verbosity.Displayed; after the break the method returns with
            // node.Contracts unchanged.
            ZenmevelDebugging.ZenmevelDebugLog( message, Verbosity.Displayed );
            break;
        }
      }
    }
  }
