/*
 * Handles what happens when a ship dies or takes damage in combat. DoOnDeathInCombatLogic fires
 * death-only systems, spawns junk and escape pods, and runs type-specific effects on the
 * contract's node and races. It then calls ApplyAmountOfCreditToGain before ApplyInfluenceLosses
 * and records the loss against the ship's armada. The same death logic also runs in a prediction
 * mode: DoPredictionOnly suppresses spawning and direct stockpile or population changes, and the
 * flag is forwarded to influence, RCI and Contract.AddConsequence calls instead. Shield damage is
 * clamped to the remaining shield and the excess is returned as bleed-through, and hits from the
 * player on friendly or neutral ships may shift allegiances through
 * Helper_CheckForAllegianceConsequencesFromDamage. Smaller helpers heal hull, set hue-shift
 * rendering state, estimate movement per turn and preload images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Ship
{
    #region OnDeath
    /// <summary>
    /// Runs for real at most once per ship, guarded by hasAlreadyDoneOnDeath, but can be called any
    /// number of times with DoPredictionOnly set. FiringSystem is only used to attribute kill
    /// statistics and may be null.
    /// </summary>
    public void DoOnDeathInCombatLogic( ShipSystem FiringSystem, bool DoPredictionOnly )
    {
        if (!DoPredictionOnly)
        {
            // Only real deaths set the flag, so prediction runs never block the later real one; a
            // second real call logs and returns before any effect repeats.
            if (hasAlreadyDoneOnDeath)
            {
                ZenmevelDebugging.ZenmevelDebugLog("Already done ondeath once!" + this.Design.TypeData.Type, Verbosity.Displayed);
                return;
            }
            hasAlreadyDoneOnDeath = true;
        }
        
        // Kill statistics are counted in both modes and attributed by the firing ship's side:
        // player side first, then sides hostile to the player, else the non-hostile bucket.
        if (GetCountsForCombatStats() && FiringSystem != null)
        {
            if (FiringSystem.ParentShip.Side.SideType == CombatSideType.Player)
                Combat.Stats_KillsByPlayerSide++;
            else if (FiringSystem.ParentShip.Side.GetIsHostileTowards(Combat.GetPlayerSide()))
                Combat.Stats_KillsByHostileSides++;
            else
                Combat.Stats_KillsByNonHostileSides++;
        }

        if (!DoPredictionOnly)
        {
            // Systems flagged OnlyFiresOnDeath each get one salvo now; all others are skipped.
            for ( int i = 0; i < Systems.Count; i++ )
            {
                ShipSystem sys = Systems[i];
                if (!sys.TypeData.OnlyFiresOnDeath)
                    continue;
                //fire them on death
                sys.ActuallyFireSalvo(false, null);
            }
        }

        // Junk buildup goes to the node the home fleet is docked at, and only when this combat
        // location has a gravity well; with no docked node it is dropped.
        if (Design.TypeData.SpaceJunkBuildupOnDeath > 0 && !DoPredictionOnly)
        {
            if (Combat.Location.GetData().GravWellIntensity > 0)
            {
                MetaMapNode node = World.Instance.GetHomeFleetDockedNode(true, false);
                if (node != null)
                    node.SpaceJunkBuildup += Design.TypeData.SpaceJunkBuildupOnDeath;
            }
        }
        
        // Only sizes whose enum value is above zero spawn junk, always three pieces chosen at
        // random from the list registered for that size.
        if ( (int)Design.TypeData.SpaceJunkSizeOnDeath > 0 )
        {
            if (!DoPredictionOnly) {
                for ( int i = 0; i < 3; i++){
                    // An empty list for the size would make the random index 0 invalid, so each
                    // size used must have at least one entry.
                    DebrisTypeData debrisType = DebrisTypeData.SpaceJunksBySize[Design.TypeData.SpaceJunkSizeOnDeath][World.Instance.CombatRandom.Next(0, DebrisTypeData.SpaceJunksBySize[Design.TypeData.SpaceJunkSizeOnDeath].Count)];
                    // Each piece is scattered by a random offset on each axis drawn from
                    // CombatRandom between -30 and 30 around the ship.
                    Debris debris = Debris.Create(debrisType.Type, WorldLocation.ToZenmevelPoint().Offset(World.Instance.CombatRandom.Next(-30, 30), World.Instance.CombatRandom.Next(-30, 30)), this, false);
                }
            }
        }

        // Escape pods need a race that is neither IsBetrayalControlledRace nor
        // IsObscuraInvadedRace, plus a PermanentRandom roll below 60 out of 0 to 99, so roughly
        // three deaths in five release pods.
        if ( Design.TypeData.LetsOffEscapePods && !DoPredictionOnly && Side.Race != RaceType.None && !Side.Race.GetData().State.IsBetrayalControlledRace && !Side.Race.GetData().State.IsObscuraInvadedRace && Configuration.PermanentRandom.Next(0, 100) < 60 )
        {
            // Ships below Medium scale use single-pod debris and are capped at one pod further
            // down.
            bool isEscapePodOnly = Design.TypeData.Scale < ShipScale.Medium;
            int numberToMake = 1;
            if (Design.TypeData.MayBeCenterpiece || Design.TypeData.IsFlagshipType)
                numberToMake = 3;
            if (Design.TypeData.IsCivilianGoodie)
                numberToMake = 5;
            // A random offset is added to the base count of 1, 3 for centerpiece or flagship
            // types, or 5 for civilian goodies (checked last, so it wins). A civilian goodie with
            // an offset of -2 releases 3 pods, and a result of zero or less makes none.
            numberToMake += Configuration.PermanentRandom.NextInclus(-2, 1);
            if (isEscapePodOnly && numberToMake > 1)
                numberToMake = 1;
            for (int i = 0; i < numberToMake; i++)
            {
                // Both pod tables are indexed by the race's enum value; a null entry means that
                // race has no pod debris, and it is skipped.
                DebrisTypeData debrisType = null;
                if (isEscapePodOnly)
                    debrisType = DebrisTypeData.EscapePodsSingle[(int)Side.Race];
                else
                    debrisType = DebrisTypeData.EscapePods[(int)Side.Race];

                if (debrisType != null) {
                    // Pods use the same ±30 scatter as the junk above.
                    Debris debris = Debris.Create(debrisType.Type, 
                        WorldLocation.ToZenmevelPoint().Offset(World.Instance.CombatRandom.Next(-30, 30), World.Instance.CombatRandom.Next(-30, 30)), 
                        this, false);
                    //always pop after three turns
                    debris.TurnsRemainingBeforeDisappear = 3;
                }
            }
        }



		// Most of these type-specific branches read Combat.RelatedContract.ParentNode, so they
		// need the combat to have a related contract with a parent node.
		if ( Design.TypeData.Type == ShipType.SpyProbe ) {
            // Applies only in the spy-probe scenario at a major dockable node. The node owner is
            // shifted by CameToOurDefense unless the probe is the owner's own race, and the
            // probe's race is always shifted by GotInOurWay.
            if (Combat.Scenario == ScenarioType.AttackLocalSpyProbes && Combat.RelatedContract.ParentNode.TypeData.IsMajorDockableNode)
            {
                if (this.Side.Race != Combat.RelatedContract.ParentNode.Owner.Type)
                {
                    Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence(InfluenceFactorType.CameToOurDefense, 5f, DoPredictionOnly);
                }
                this.Side.Race.GetData().State.ShiftInfluence(InfluenceFactorType.GotInOurWay, 5f, DoPredictionOnly);

                // The node's probe count for this race drops by one on real deaths and never goes
                // below zero.
                if (!DoPredictionOnly && Combat.RelatedContract.ParentNode.SpyProbesByRace[this.Side.Race] > 0)
                    Combat.RelatedContract.ParentNode.SpyProbesByRace[this.Side.Race]--;
            }
		}
		else if (Design.TypeData.Type == ShipType.ChemicalStorage)
        {
            if (Combat.RelatedContract.ParentNode.TypeData.IsMajorDockableNode)
            {
                // Destroying chemical storage at a major dockable node always lowers the node's
                // Environmental bar by 20.
                Combat.RelatedContract.ParentNode.ShiftRCIValue(RCIBarType.Environmental, -20, DoPredictionOnly);
                // The owner's extra influence shift needs the player to have dealt more than a
                // quarter of max hull by integer division; with 100 max hull, DamageDoneByPlayer
                // must exceed 25.
                if (DamageDoneByPlayer > this.GetMaxHullStrength() / 4)
                    Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence(InfluenceFactorType.DispersalOfPoisonsIntoOurAtmosphere, 4, DoPredictionOnly);
            }
		}
        else if (Design.TypeData.Type == ShipType.SmugglerFreighter)
        {
            // Smuggler kills only matter in the local-smuggler scenario at a major dockable node,
            // where they shift owner influence, raise PublicOrder by 2 and use up one Smugglers
            // stockpile unit.
            if (Combat.Scenario == ScenarioType.AttackLocalSmugglers && Combat.RelatedContract.ParentNode.TypeData.IsMajorDockableNode)
            {
                Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence(InfluenceFactorType.HelpedWithInternalMatters, 5f, DoPredictionOnly);
                Combat.RelatedContract.ParentNode.ShiftRCIValue(RCIBarType.PublicOrder, 2, DoPredictionOnly);

                if (!DoPredictionOnly) {
                    Combat.RelatedContract.ParentNode.Stockpile[StockpileItemType.Smugglers]--;
                    // The stockpile is decremented first and then clamped, so an already empty
                    // stockpile stays at zero.
                    if (Combat.RelatedContract.ParentNode.Stockpile[StockpileItemType.Smugglers] < 0)
                        Combat.RelatedContract.ParentNode.Stockpile[StockpileItemType.Smugglers] = 0;
                }
            }
		}
		else if ( Design.TypeData.Type == ShipType.SecurityStation ) {
            if (!DoPredictionOnly)
            {
                // A destroyed security station releases squadrons with a random pilot type for the
                // race that created the design, in the number set by combat difficulty, and
                // deploys them at once.
                PilotType pirateType = PilotTypeData.GetRandomPilotTypeForRace(Design.CreatedByRace);
                CombatEncounter.AddSquadronsToCenterpiece(this, World.Instance.DifficultyCombat.SquadronsPerSecurityStation, pirateType, false, true);
                DeploySquadrons();
            }
		}
		else if ( Design.TypeData.Type == ShipType.ZeroGravHospital ) {
			//refill health
            if (!DoPredictionOnly)
            {
                // Clearing both loss counters restores the player ship to full hull and shields,
                // no matter who destroyed the hospital.
                Combat.PlayerShip.HullStrengthLost = 0;
                Combat.PlayerShip.ShieldStrengthLost = 0;
            }
		}
		else if ( Design.TypeData.Type == ShipType.SurveyPlatform ) {
		}
		else if ( Design.TypeData.Type == ShipType.RadialScanner ) {

            // A destroyed radial scanner spawns a new pirate side modelled on a random eligible
            // race; with no eligible race nothing is spawned.
            if (!DoPredictionOnly)
            {
                //here we create pirates based on the radial scanner that is here
                List<RaceType> eligibleRaces = Combat.GetRacesEligibleForRadialScannerPirateSpawn();
                if (eligibleRaces.Count > 0)
                { 
                    RaceType racePirateModeledAfter = eligibleRaces[World.Instance.CombatRandom.Next(0, eligibleRaces.Count)];
                    CombatSide pirateSide = CombatSide.Create(CombatSideType.Pirates, racePirateModeledAfter);
                    Combat.Sides.Add(pirateSide);

                    //need to make these "angry"
                    Combat.DoForSides(delegate (CombatSide side)
                    {
                        // Every side except Acutian ones is made hostile to the pirates; Acutian
                        // sides are set neutral instead.
                        if (side.Race != RaceType.Acutian)
                            side.MakeHostileTo(pirateSide);
                        else
                        {
                            //The acutians don't care about your affairs. Unless you start firing on them
                            side.MakeNeutralTo(pirateSide);
                        }
                    });
                    Armada newFleet = World.Instance.CreateNewPirateArmada(10);
                    // The new pirate armada is seeded at a random point from
                    // GetRandomPointWithinDistance around the player ship.
                    ZenmevelPoint spawnPoint = Combat.PlayerShip.WorldLocation.GetRandomPointWithinDistance(World.Instance.CombatRandom, 7000, 7000);
                    Combat.SeedArmada(spawnPoint, newFleet, pirateSide, racePirateModeledAfter, PilotType.None, false);

                    // Two more pirate fleet nodes are created at the contract node's map location,
                    // and each is scheduled to auto-resolve a fight against that node, so the
                    // effect reaches beyond this combat.
                    for (int i = 0; i < 2; i++)
                    { 
                        MetaMapNode pirateNode = MetaMapNode.CreateNewOnServerOnly(MetaMapNodeType.PirateFleet, Combat.RelatedContract.ParentNode.Location, racePirateModeledAfter.GetData());
                        pirateNode.PopulateAsPirateEsqueFleet(1, 10);
                        pirateNode.ScheduleAutoResolveCombatAgainst(Combat.RelatedContract.ParentNode);
                    }
                }
            }
		}
		else if ( Design.TypeData.Type == ShipType.PersonnelPodStorageHangar ) {
			
		}
		else {
			
		}

        // Credit is only awarded for real deaths with some player damage. The influence call below
        // runs in both modes and returns early itself when the player did no damage.
        if (DamageDoneByPlayer > 0 && !DoPredictionOnly)
            Ship.ApplyAmountOfCreditToGain(this.Side, this.Design.TypeData.Type, this.DamageDoneByPlayer, this.GetMaxHullStrength(), DoPredictionOnly); //apply credit first!
        Ship.ApplyInfluenceLosses(this.Side, this.GetArmadaIfAny(), this.Design.TypeData.Type, this.DamageDoneByPlayer, this.GetMaxHullStrength(), DoPredictionOnly); //then in this one, we apply losses based on what's left - so we need to run the credit first

        if (!DoPredictionOnly)
        {
            this.RecordLossAgainstArmadaIfAny();
        }
        // The design's own RCI effect applies only at major dockable nodes, with the prediction
        // flag passed through.
        if (this.Design.TypeData.OnDeath_RCIType != RCIBarType.None && Combat.RelatedContract.ParentNode.TypeData.IsMajorDockableNode)
            Combat.RelatedContract.ParentNode.ShiftRCIValue(this.Design.TypeData.OnDeath_RCIType, this.Design.TypeData.OnDeath_RCIMagnitude, DoPredictionOnly);

        // Predictions report the configured kill count. Real deaths report what KillPopulation
        // actually removed, and report nothing when it killed none.
        if (this.Design.TypeData.OnDeath_KillsPopulationType != ProfessionType.None)
        {
            if (DoPredictionOnly)
                Contract.AddConsequence(ConsequenceType.PopulationKilled, DoPredictionOnly, new string[] { this.Design.TypeData.OnDeath_KillsPopulationType.GetData().Name, this.Design.TypeData.OnDeath_KillsPopulationQuantity.ToString() });
            else
            {
                int numKilled = Combat.RelatedContract.ParentNode.KillPopulation(this.Design.TypeData.OnDeath_KillsPopulationType, this.Design.TypeData.OnDeath_KillsPopulationQuantity, false, true, false, false);
                if (numKilled > 0)
                    Contract.AddConsequence(ConsequenceType.PopulationKilled, DoPredictionOnly, new string[] { this.Design.TypeData.OnDeath_KillsPopulationType.GetData().Name, numKilled.ToString() });
            }
        }

        if (this.Design.TypeData.OnDeath_RemovesStockpileType != StockpileItemType.None)
        {
            // When the contract node is not dockable, the stockpile is taken from the node it is
            // docked at instead; if there is none, nothing is removed or reported.
            MetaMapNode parentNode = Combat.RelatedContract.ParentNode;
            if (!parentNode.TypeData.IsDockableNode)
                parentNode = parentNode.GetNodeIsDockedAt(false, false);
            if (parentNode != null)
            {
                if (DoPredictionOnly)
                    Contract.AddConsequence(ConsequenceType.StockpileDestroyed, DoPredictionOnly, new string[] { this.Design.TypeData.OnDeath_RemovesStockpileType.GetData().Name, this.Design.TypeData.OnDeath_RemovesStockpileAmount.ToString() });
                else
                {
                    float amountRemoved = this.Design.TypeData.OnDeath_RemovesStockpileAmount;
                    // Removal is capped at the current stockpile and floored at zero. Asking for
                    // 10 from a stockpile of 6 removes 6, and a negative stockpile removes
                    // nothing.
                    if (amountRemoved > parentNode.Stockpile[this.Design.TypeData.OnDeath_RemovesStockpileType])
                        amountRemoved = parentNode.Stockpile[this.Design.TypeData.OnDeath_RemovesStockpileType];
                    if (amountRemoved < 0)
                        amountRemoved = 0;
                    parentNode.Stockpile[this.Design.TypeData.OnDeath_RemovesStockpileType] -= amountRemoved;

                    // For insurgent and demonstrator stockpiles, population is also killed, and
                    // the reported amount is capped at the number actually killed: with 6 removed
                    // but 4 killed, the consequence reports 4.
                    if (Design.TypeData.OnDeath_RemovesStockpileType == StockpileItemType.AntiFederationInsurgents || Design.TypeData.OnDeath_RemovesStockpileType == StockpileItemType.AntiFederationDemonstrators)
                    {
                        int numKilled = parentNode.KillPopulation(this.Design.TypeData.OnDeath_KillsPopulationType, this.Design.TypeData.OnDeath_RemovesStockpileAmount, false, false, false, false);
                        if (amountRemoved > numKilled)
                            amountRemoved = numKilled;
                    }

                    // The amount is formatted with no decimals for the consequence text.
                    Contract.AddConsequence(ConsequenceType.StockpileDestroyed, DoPredictionOnly, new string[] { this.Design.TypeData.OnDeath_RemovesStockpileType.GetData().Name, amountRemoved.ToString("0") });
                }
            }
        }

        if (this.Design.TypeData.OnDeath_NodeModifierType != MetagameModifierType.None)
        {
            // Predictions only report the modifier, with its duration divided by 20 and floored
            // (50 shows as 2). Real deaths attach it to the contract node, and race modifiers
            // below go to the node owner's race state in the same way.
            if (DoPredictionOnly)
                Contract.AddConsequence(ConsequenceType.PlanetOrRaceModifierAdded, DoPredictionOnly, new string[] { this.Design.TypeData.OnDeath_NodeModifierType.GetData().Name, Mathf.FloorToInt(this.Design.TypeData.OnDeath_NodeModifierDuration / 20f).ToString() });
            else
                Combat.RelatedContract.ParentNode.Modifiers.Add(MetagameModifier.Create(this.Design.TypeData.OnDeath_NodeModifierType, this.Design.TypeData.OnDeath_NodeModifierDuration));
        }

        if (this.Design.TypeData.OnDeath_RaceModifierType != MetagameModifierType.None)
        {
            if (DoPredictionOnly)
                Contract.AddConsequence(ConsequenceType.PlanetOrRaceModifierAdded, DoPredictionOnly, new string[] { this.Design.TypeData.OnDeath_RaceModifierType.GetData().Name, Mathf.FloorToInt(this.Design.TypeData.OnDeath_RaceModifierDuration / 20f).ToString() });
            else
                Combat.RelatedContract.ParentNode.Owner.State.Modifiers.Add(MetagameModifier.Create(this.Design.TypeData.OnDeath_RaceModifierType, this.Design.TypeData.OnDeath_RaceModifierDuration));
        }

        // Particle effects come last and only for real deaths.
        if (!DoPredictionOnly)
            this.EmitOnDeathParticleEffects();
    }

    #endregion


    /// <summary>
    /// Returns the amount it granted
    /// </summary>
    public static int ApplyAmountOfCreditToGain(CombatSide Side, ShipType ShipType, int EffectiveDamageFromPlayer, int MaxHullStrength, bool DoPredictionOnly)
    {
        // Returns 0 with no side effects when there is no side or combat, or when kills against
        // this side should not grant credit.
        if (Side == null | Combat == null)
            return 0;
        if (!Side.GetShouldShipKillsAgainsMeGrantCredit())
            return 0;

        int creditToGainFromThisKill = 0;
        // The player's share of max hull is clamped to 1, so overkill pays no more than a full
        // kill. A zero max hull gives infinity, which clamps to 1, or NaN when damage is also
        // zero, which fails every threshold.
        float percentDead = ((float)EffectiveDamageFromPlayer) / ((float)MaxHullStrength);
        if (percentDead > 1)
            percentDead = 1;
        // Branches are checked in order, so scenario targets take precedence over the scale and
        // goodie rules; a smuggler or probe outside its scenario falls through to them.
        if (ShipType == ShipType.SmugglerFreighter && Combat.Scenario == ScenarioType.AttackLocalSmugglers)
        {
            if (percentDead >= 0.1f)
                creditToGainFromThisKill = 400;
        }
        else if (ShipType == ShipType.SpyProbe && Combat.Scenario == ScenarioType.AttackLocalSpyProbes)
        {
            if (percentDead >= 0.1f)
                creditToGainFromThisKill = 400;
        }
        else if (!ShipType.GetData().IsNonDeployable)
        {
            // Deployable ships pay by scale: Medium needs the full hull for 3, Large 75% for 6,
            // and Giant or Unique 50% for 12. Small and any other scale pay nothing. A Large ship
            // with 80 of 100 hull dealt by the player reaches 0.8 and earns 6.
            switch (ShipType.GetData().Scale)
            {
                default:
                case ShipScale.Small:
                    break;
                case ShipScale.Medium:
                    if (percentDead >= 1)
                        creditToGainFromThisKill = 3;
                    break;
                case ShipScale.Large:
                    if (percentDead >= 0.75f)
                        creditToGainFromThisKill = 6;
                    break;
                case ShipScale.Giant:
                case ShipScale.Unique:
                    if (percentDead >= 0.5f)
                        creditToGainFromThisKill = 12;
                    break;
            }
        }
        else if (ShipType.GetData().MayBeCenterpiece)
        {
            // Each centerpiece reaching this branch counts as a main-ship kill in real runs, even
            // when too little damage was done to earn credit.
            if (!DoPredictionOnly)
                Combat.NumberOfMainShipKillsAttributedToPlayer++;
            // The tiers pay 400, 288, 192 or 80 at 100%, 75%, 50% and 25%, so 0.6 earns 192 and
            // anything under 0.25 earns nothing.
            if (percentDead >= 1)
                creditToGainFromThisKill = Mathf.RoundToInt(400);
            else if (percentDead >= 0.75f)
                creditToGainFromThisKill = Mathf.RoundToInt(288);
            else if (percentDead >= 0.5f)
                creditToGainFromThisKill = Mathf.RoundToInt(192);
            else if (percentDead >= 0.25f)
                creditToGainFromThisKill = Mathf.RoundToInt(80);

            if (percentDead >= 0.25f && creditToGainFromThisKill < 20)
                creditToGainFromThisKill = 20;
        }
        else if (ShipType.GetData().IsCivilianGoodie || ShipType.GetData().IsDefensiveGoodie)
        {
            // Civilian and defensive goodies use the same quarter steps, paying 90, 50, 30 and 10.
            if (percentDead >= 1)
                creditToGainFromThisKill = 90;
            else if (percentDead >= 0.75f)
                creditToGainFromThisKill = 50;
            else if (percentDead >= 0.5f)
                creditToGainFromThisKill = 30;
            else if (percentDead >= 0.25f)
                creditToGainFromThisKill = 10;
        }

        if (creditToGainFromThisKill > 0 && !DoPredictionOnly)
            Combat.CreditGainedInCombat += creditToGainFromThisKill; //this will not reflect properly in a prediction!
        // The amount is returned in both modes, so callers can read the predicted credit even
        // though it was not added.
        return creditToGainFromThisKill;
    }
    /// <summary>
    /// Returns how much influence per turn our enemies will be losing within the encounter as a direct result of fighting us.
    /// </summary>
    public static float ApplyInfluenceLosses(CombatSide Side, Armada ArmadaToRecordAgainst, ShipType ShipType, int EffectiveDamageFromPlayer, int MaxHullStrength, bool DoPredictionOnly)
    {
        // Returns 0 when there is no side or combat, or when the player dealt no damage. The
        // return value is only the per-turn loss from the armada block, not the influence shifts
        // further down.
        if (Side == null | Combat == null)
            return 0;
        if (EffectiveDamageFromPlayer <= 0)
            return 0;

        float influenceLossPerTurnToRace = 0;
        // Unlike in the credit calculation, this ratio is not clamped, so damage above max hull
        // pushes the multiplier below past 2.
        float percentDead = ((float)EffectiveDamageFromPlayer) / ((float)MaxHullStrength);
        if (percentDead >= 0.1f)
        {
            bool isTurretWithSeedingFrequency = ShipType.GetData().TurretWithSeedingFrequency > 0;
            bool extraInfluenceLossForMajorEnemyDestroyed = false;
            // The extra per-turn loss applies only to main-government ships that belong to an
            // armada.
            if (ArmadaToRecordAgainst != null)
            {
                if (Side.SideType == CombatSideType.MainGovernment)
                    extraInfluenceLossForMajorEnemyDestroyed = true;
            }

            if (extraInfluenceLossForMajorEnemyDestroyed)
            {
                // Base rates follow the same branch order as the credit rules: 0.5 for scenario
                // targets and centerpieces, 0.125 for goodies, and 0.005 to 0.06 by scale for
                // deployable ships.
                if (ShipType == ShipType.SmugglerFreighter && Combat.Scenario == ScenarioType.AttackLocalSmugglers)
                {
                    influenceLossPerTurnToRace = 0.5f;
                }
                else if (ShipType == ShipType.SpyProbe && Combat.Scenario == ScenarioType.AttackLocalSpyProbes)
                {
                    influenceLossPerTurnToRace = 0.5f;
                }
                else if (!ShipType.GetData().IsNonDeployable)
                {
                    // Any scale not listed here leaves the base at 0, so nothing is recorded.
                    switch (ShipType.GetData().Scale)
                    {
                        case ShipScale.Small:
                            influenceLossPerTurnToRace = 0.005f;
                            break;
                        case ShipScale.Medium:
                            influenceLossPerTurnToRace = 0.015f;
                            break;
                        case ShipScale.Large:
                            influenceLossPerTurnToRace = 0.03f;
                            break;
                        case ShipScale.Giant:
                        case ShipScale.Unique:
                            influenceLossPerTurnToRace = 0.06f;
                            break;
                    }
                }
                else if (ShipType.GetData().MayBeCenterpiece)
                {
                    influenceLossPerTurnToRace = 0.5f;
                }
                else if (ShipType.GetData().IsCivilianGoodie || ShipType.GetData().IsDefensiveGoodie)
                {
                    influenceLossPerTurnToRace = 0.125f;
                }

                //lose more if dying nearer to 100%
                influenceLossPerTurnToRace *= (percentDead * 2.0f);
                // The base is scaled by twice the damage fraction, so a Medium ship at 0.6 gives
                // 0.015 × 1.2 = 0.018. Real runs add it to the race's running total for this
                // combat.
                if (influenceLossPerTurnToRace > 0 && !DoPredictionOnly)
                    Combat.InfluenceLossFromShootingStuffByRace[Side.Race] += influenceLossPerTurnToRace;
            }
        }

        //standard
        if (DoPredictionOnly || EffectiveDamageFromPlayer > MaxHullStrength / 4)
        { 
            // Reached in every prediction, but in real runs only when the player dealt more than a
            // quarter of max hull by integer division.
            if (ShipType.GetData().HasStandardWarInfluences)
            {
                bool foundRaceAtWarWith = false;
                // This only checks whether any war exists.
                Side.Race.GetData().State.DoForRacesIAmAtWarWith(delegate (RaceState otherSide)
                {
                    foundRaceAtWarWith = true;
                });
                // The race is shifted by OpposedUsInWar at 2 and each ally by AidedUsInWar at 1,
                // once however many wars exist.
                if (foundRaceAtWarWith)
                {
                    Side.Race.GetData().State.ShiftInfluence(InfluenceFactorType.OpposedUsInWar, 2f, DoPredictionOnly);
                    Side.Race.GetData().State.DoForRacesIAmAlliedWith(delegate (RaceState otherSide)
                    {
                        otherSide.ShiftInfluence(InfluenceFactorType.AidedUsInWar, 1f, DoPredictionOnly);
                    });
                }
            }
            if (ShipType.GetData().HasStandardFedBetrayalInfluences)
            {
                // Federation members are shifted by their race's own BetrayalFromWithinAmount.
                if (Side.Race.GetData().State.CurrentAlliance == AllianceType.Federation)
                    Side.Race.GetData().State.ShiftInfluence(InfluenceFactorType.BetrayalFromWithinFederation_AttackingUs, (float)Side.Race.GetData().BetrayalFromWithinAmount, DoPredictionOnly);
            }
            // The type's own death influence always targets the contract node's owner, not the
            // ship's race.
            if (ShipType.GetData().OnDeath_InfluenceType != InfluenceFactorType.None)
                Combat.RelatedContract.ParentNode.Owner.State.ShiftInfluence(ShipType.GetData().OnDeath_InfluenceType, (float)ShipType.GetData().OnDeath_InfluenceMagnitude, DoPredictionOnly);            
        }


        return influenceLossPerTurnToRace;
    }


    /// <summary>
    /// Records against someone that this ship was killed by the player
    /// </summary>
    public void RecordLossAgainstArmadaIfAny()
    {
        // Uses the same armada lookup that DoOnDeathInCombatLogic passes to ApplyInfluenceLosses.
        Armada myArmada = GetArmadaIfAny();
        if (myArmada != null)
        {
            // A flagship counts as one whole loss. Other deployable ships add a fraction so that a
            // full squadron adds 0.2, so with 4 ships per squadron each adds 0.05. The positive
            // check keeps the division from dividing by zero.
            if (Design.TypeData.IsFlagshipType)
                myArmada.LostInThisCombat_Flagships++;
            else if (!Design.TypeData.IsNonDeployable && Design.TypeData.BaseShipsPerSquadron > 0)
                myArmada.LostInThisCombat_NonFlagshipPower += (0.2f / Design.TypeData.BaseShipsPerSquadron); 
        }
    }

    #region Healing
    public void TakeHealing(int Healing)
    {
        // Healing is capped at the hull already lost, so healing 50 with 30 lost restores 30 and
        // leaves HullStrengthLost at zero.
        if (Healing > HullStrengthLost)
            Healing = HullStrengthLost;
        HullStrengthLost -= Healing;
    }
    #endregion

    #region Damage
    /// <summary>
    /// The only difference here between this and the standard Damage method is that this also returns via out what was the shield damage that went UNABSORBED, which
    /// will let us chew into the health after all is done...but with a reduction in effectiveness, so don't just pass the result directly into the health.
    /// </summary>
    /// <param name="BaseDamage"></param>
    /// <param name="BleedThroughDamage"></param>
    /// <returns></returns>
    public int TakeShieldDamage(int BaseDamage, ShipSystem FiringSystem, out int BleedThroughDamage)
    {
        // Fully hidden ships, designs immune to all damage and Shadow-cloaked ships take nothing
        // and report no bleed-through.
        if (IsCompletelyHiddenAndDisabled)
        {
            BleedThroughDamage = 0;
            return 0;
        }

        BleedThroughDamage = 0;
        if (Design.TypeData.ImmuneToAllDamage)
            return 0;
        if (CloakingType == CloakingType.Shadow)
            return 0;



        if (FiringSystem != null)
        {
            // Damage from systems tied to a flagship ability is scaled by the difficulty's player
            // damage multiplier, except against designs nobody auto-targets.
            if (FiringSystem.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None)
            {
                if (!Design.TypeData.NobodyEverAutoTargets)
                    BaseDamage = Mathf.RoundToInt(BaseDamage * World.Instance.DifficultyCombat.PlayerDirectDamageMultiplier);
            }
        }

        int currentShieldStrength = GetCurrentShieldStrength();
        // Damage beyond the current shield becomes bleed-through: 50 damage against 30 shield
        // gives 20 bleed-through, and the shield takes 30.
        if (BaseDamage > currentShieldStrength)
        {
            BleedThroughDamage = BaseDamage - currentShieldStrength;
            BaseDamage = currentShieldStrength;
        }
        //Player only gets to buffer the shields with power management
        if(this == World.Instance.CurrentCombat.PlayerShip)
        {
            // The power-level multiplier applies after bleed-through is fixed, so it only changes
            // what the shield absorbs, and it is re-clamped to the current shield. For example, 30
            // absorbed with a 0.5 multiplier costs 15.
            BaseDamage = Mathf.RoundToInt(BaseDamage * World.Instance.HomeFleet.GetShieldIncomingDamageMultiplierFromPowerLevel(World.Instance.HomeFleet.LastPowerLevel_Shields));
            if (BaseDamage > currentShieldStrength)
                BaseDamage = currentShieldStrength;
        }
        //map onto ship
        ShieldStrengthLost += BaseDamage;

        // Allegiance checks and the first-time explanation only run when the shield actually
        // absorbed damage.
        if (BaseDamage > 0)
        {
            Helper_CheckForAllegianceConsequencesFromDamage(false,FiringSystem);
            // The explanation fires on the hit that takes shields from above zero to zero, and
            // only for ships hostile to the player.
            if (currentShieldStrength > 0 && GetCurrentShieldStrength() <= 0)
            {
                if (Side.GetIsHostileTowardsPlayer())
                    ExplanationType.FirstTimeEnemyShieldsDown.GetData().ShowIfNoHasAlreadyBeenShown();
            }
        }

        // Returns what the shield absorbed after all scaling; the caller handles the bleed-through
        // separately.
        return BaseDamage;
    }
    
    /// <summary>
    /// Only hits from a player-side ship matter, and ShipDiedFromHit raises the chance from 1 to 40
    /// out of 100. Hitting a friendly ship risks every side still friendly to the player turning
    /// neutral, while hitting a neutral ship risks its own side turning hostile.
    /// </summary>
    public void Helper_CheckForAllegianceConsequencesFromDamage(bool ShipDiedFromHit, ShipSystem FiringSystem)
    { 
        if (FiringSystem != null && FiringSystem.ParentShip.Side.SideType == CombatSideType.Player)
        {
            if (this.Side.GetIsFriendlyTowards(FiringSystem.ParentShip.Side))
            {
                int chanceOutOf100 = 1;
                if (ShipDiedFromHit) //more likely to become hostile sometimes - but still unlikely
                    chanceOutOf100 = 40;
                if (World.Instance.CombatRandom.Next(0, 100) < chanceOutOf100)
                    Combat.DoForSides(delegate(CombatSide side)
                    {
                        // Sides already neutral or hostile to the player are left unchanged.
                        if (side.GetIsFriendlyTowards(FiringSystem.ParentShip.Side)) //Must remain friendly to be put to neutral
                        {
                            side.MakeNeutralTo(FiringSystem.ParentShip.Side);
                        }
                    });
            }
            else if (this.Side.GetIsNeutralTowards(FiringSystem.ParentShip.Side))
            {
                int chanceOutOf100 = 1;
                if (ShipDiedFromHit) //more likely to become hostile sometimes - but still unlikely
                    chanceOutOf100 = 40;
                if (World.Instance.CombatRandom.Next(0, 100) < chanceOutOf100)
                { 
                    this.Side.MakeHostileTo(FiringSystem.ParentShip.Side);
                    // A main-government side that turns hostile also shifts its race's influence
                    // by BrokeNeutralityDuringCombat, always for real rather than as a prediction.
                    if (FiringSystem.ParentShip.Side.SideType == CombatSideType.Player && this.Side.SideType == CombatSideType.MainGovernment)
                        this.Side.Race.GetData().State.ShiftInfluence(InfluenceFactorType.BrokeNeutralityDuringCombat, 5f, false);
                }
            }
        }
    }
    #endregion

    #region Utility

    /// <summary>
    /// Sets useHSV and nextHueShift. Designs flagged NeverHueShifts turn HSV off unless the caller
    /// overrides the flag.
    /// </summary>
    public void SetHueVariables( bool OverridesNeverHueShifts )
    {
        if (Design.TypeData.NeverHueShifts && !OverridesNeverHueShifts)
        {
            useHSV = false;
            return;
        }
        MinimapMode mode = MinimapMode.Normal;
        // Outside combat the minimap setting is ignored and normal colouring is used.
        if (World.Instance.CurrentCombat != null)
            mode = Game.Instance.GameSettings.MinimapMode;
        switch (mode)
        {
            case MinimapMode.Normal:
                {
                    useHSV = true;
                    // In both modes the player ship uses the fixed hue 0.35.
                    if (Side.SideType == CombatSideType.Player)
                        nextHueShift = 0.35f;
                    else
                    {
                        // Sides with no race borrow the Acutian hue, and a negative race hue turns
                        // HSV off in this mode only.
                        if (Side.Race != RaceType.None)
                            nextHueShift = Side.Race.GetData().ShipHueShift;
                        else
                            nextHueShift = RaceType.Acutian.GetData().ShipHueShift;
                    }
                    if (nextHueShift < 0)
                        useHSV = false;
                    break;
                }
            case MinimapMode.ColorByTeams:
                {
                    useHSV = true;
                    if (Side.SideType == CombatSideType.Player)
                        nextHueShift = 0.35f;
                    else
                    {
                        // Team colouring uses Boarine's hue for sides hostile to the player and
                        // Andor's hue for all others, with no negative-hue check.
                        if (Side.GetIsHostileTowardsPlayer())
                            nextHueShift = RaceType.Boarine.GetData().ShipHueShift;
                        else
                            nextHueShift = RaceType.Andor.GetData().ShipHueShift;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Get a count of how far we can go per turn on average
    /// </summary>
    /// <returns></returns>
    public int CalculateDistanceCanMovePerTurn(bool IsForPrediction)
    {
        // Scales max velocity by 2.5 and rounds, so a max velocity of 100 gives 250.
        return Mathf.RoundToInt(GetMaxVelocity(IsForPrediction, false) * 2.5f);
    }

    /// <summary>
    /// For the predictions - go through one more time, clearing everything, and load instantly ignoring the time limit
    /// </summary>
    public void PreloadAllImages()
    {
        Design.TypeData.PreloadAllImages();
    }

    #endregion
}
