/*
 * Resolves ground combat on a map node. Fractional damage builds up in accumulator fields until
 * whole units of population or troops are counted as lost; particle effects fire as the
 * accumulator crosses fixed steps, and casualties go into the day's combat record. On takeover,
 * the node passes to the attacking race, whose minority groups become its population, and every
 * RCI bar is reset to a random small negative value. Ground power is a multiplier, built from the
 * owner's state, buildings, disease and a defender bonus, applied to soldiers, civilians and
 * children. RCI shifts are clamped by immunities and the owner's floor, and can be logged for the
 * hovered node.
 */
using System;
using System.Collections.Generic;

public partial class MetaMapNode {
    /// <summary>
    /// Adds amountToLose to the population accumulator and returns how many whole units it passed;
    /// the population itself is not reduced here, only counted for the combat record.
    /// </summary>
    private int Inner_PartialPopDamage(double amountToLose, bool doBombardmentParticles, bool suppressParticles, MetaMapNode RelatedNode, RaceType RelatedRace, bool WasBombardment) {
        // The fraction already accumulated is treated as lost, so before and after values line up
        // across repeated partial calls.
        double populationBefore = this.GetTotalPopulation(true) - this.AutoresolveProgressTowardsTakingPopulationDamage;
        // Particles fire at most once per call, when the accumulator crosses a 0.000625 step; e.g.
        // 0.0010 (step 1) plus 0.0003 gives 0.0013 (step 2), which fires.
        int previousParticleSteps = UnityEngine.Mathf.FloorToInt((float)this.AutoresolveProgressTowardsTakingPopulationDamage / 0.00062500004f);
        this.AutoresolveProgressTowardsTakingPopulationDamage += amountToLose;
        int currentParticleSteps = UnityEngine.Mathf.FloorToInt((float)this.AutoresolveProgressTowardsTakingPopulationDamage / 0.00062500004f);
        if (!suppressParticles && currentParticleSteps > previousParticleSteps) {
            if (doBombardmentParticles) {
                this.DoOnBombedParticles();
            } else {
                this.DoOnGroundAttackedParticles();
            }
        }
        int populationLost = 0;
        // Each whole unit is moved out of the accumulator; e.g. 0.8 plus 1.5 gives 2.3, so two
        // units are lost and 0.3 stays for later calls.
        while (this.AutoresolveProgressTowardsTakingPopulationDamage >= 1.0) {
            this.AutoresolveProgressTowardsTakingPopulationDamage -= 1.0;
            populationLost++;
            // Each lost unit has a 10% chance to lower one RCI bar by 0.05; going through
            // ShiftRCIValue means immunities and the owner's floor still apply.
            if (Configuration.PermanentRandom.Next(0, 100) < 10) {
                List<RCIBarType> candidateBars = new List<RCIBarType>();
                for (RCIBarType bar = RCIBarType.Economic; bar < RCIBarType.Length; bar++) {
                    // Only bars with a positive impact can be picked, so nothing shifts when none
                    // are positive.
                    if (this.GetRCIImpact(bar, RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) > 0f) {
                        candidateBars.Add(bar);
                    }
                }
                if (candidateBars.Count > 0) {
                    RCIBarType chosenBar = candidateBars[Configuration.PermanentRandom.Next(0, candidateBars.Count)];
                    this.ShiftRCIValue(chosenBar, -0.05f, false);
                }
            }
        }
        // Mirrors populationBefore; e.g. population 10, accumulator 0.3, amount 1.0 gives before
        // 9.7 and after 10 - 1 - 0.3 = 8.7, so 1.0 is recorded.
        double populationAfter = this.GetTotalPopulation(true) - populationLost - this.AutoresolveProgressTowardsTakingPopulationDamage;
        if (populationAfter < 0.0) {
            populationAfter = 0.0;
        }
        if (WasBombardment) {
            this.MostRecentDay_NPCCombatRecord.RecordPopulationKilledByOrbitalBombardment(RelatedNode, this, populationBefore - populationAfter);
        } else {
            this.MostRecentDay_NPCCombatRecord.RecordPopulationKilledByInvasion(RelatedRace, this, populationBefore - populationAfter);
        }
        return populationLost;
    }

    /// <summary>
    /// Same accumulate-and-count pattern as the population version, but with a separate accumulator
    /// for each attacking race. It always uses ground-attack particles and has no RCI side effect.
    /// </summary>
    private int Inner_PartialResistanceFighterAndGroundTroopDamage(double amountToLose, bool suppressParticles, RaceType AttackingRace) {
        double troopsBefore = (double)this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] + (double)this.MinorityPopulation[AttackingRace][MinorityPopulationType.ResistanceFighter] - this.AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage[AttackingRace];
        int previousParticleSteps = UnityEngine.Mathf.FloorToInt((float)this.AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage[AttackingRace] / 0.00062500004f);
        this.AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage[AttackingRace] += amountToLose;
        int currentParticleSteps = UnityEngine.Mathf.FloorToInt((float)this.AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage[AttackingRace] / 0.00062500004f);
        if (!suppressParticles && currentParticleSteps > previousParticleSteps) {
            this.DoOnGroundAttackedParticles();
        }
        int troopsLost = 0;
        while (this.AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage[AttackingRace] >= 1.0) {
            this.AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage[AttackingRace] -= 1.0;
            troopsLost++;
        }
        // Subtracts the counted units and the leftover fraction, matching troopsBefore, so the
        // record gets the amount applied in this call.
        double troopsAfter = (double)this.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop] + (double)this.MinorityPopulation[AttackingRace][MinorityPopulationType.ResistanceFighter] - this.AutoresolveProgressTowardsTakingResistanceFighterAndInvadingTroopDamage[AttackingRace] - (double)troopsLost;
        if (troopsAfter < 0.0) {
            troopsAfter = 0.0;
        }
        this.MostRecentDay_NPCCombatRecord.RecordPopulationLostInInvasion(AttackingRace, this, troopsBefore - troopsAfter);
        return troopsLost;
    }

    public static void DoActualPlanetTakeoverLogic(RaceType AttackingRace, MetaMapNode Target) {
        // Techs are stolen only from a holder that is the original owner, and this must run before
        // SwitchOwnerTo while Target.Owner is still the defender.
        if (Target.OriginalOwner == Target.Owner.Type) {
            AttackingRace.GetData().State.StealTechsFrom(Target.Owner.Type, 0.25f);
        }
        Target.SwitchOwnerTo(AttackingRace);
        // A race that wants no soldiers puts its fighters into Civilians, and one that wants only
        // soldiers puts its civilians into GroundSoldiers.
        ProfessionType fighterProfession = ProfessionType.GroundSoldiers;
        if (AttackingRace.GetData().DesiredGroundSoldierPercentage <= 0f) {
            fighterProfession = ProfessionType.Civilians;
        }
        ProfessionType civilianProfession = ProfessionType.Civilians;
        if (AttackingRace.GetData().DesiredGroundSoldierPercentage >= 1f) {
            civilianProfession = ProfessionType.GroundSoldiers;
        }
        // These assignments replace the existing counts of those professions rather than adding to
        // them; other professions keep their values.
        Target.Population[fighterProfession] = Target.MinorityPopulation[AttackingRace][MinorityPopulationType.ResistanceFighter] + Target.MinorityPopulation[AttackingRace][MinorityPopulationType.InvadingGroundTroop];
        Target.Population[civilianProfession] = Target.MinorityPopulation[AttackingRace][MinorityPopulationType.Expatriate] + Target.MinorityPopulation[AttackingRace][MinorityPopulationType.Prisoner] + Target.MinorityPopulation[AttackingRace][MinorityPopulationType.Refugee];
        // Keeps at least one unit in the fighter profession even when the race had no troops or
        // resistance left.
        if (Target.Population[fighterProfession] < 1) {
            Target.Population[fighterProfession] = 1;
        }
        // Every minority type of the attacking race is cleared, since those people now count as
        // the node's own population.
        for (MinorityPopulationType minorityType = MinorityPopulationType.Expatriate; minorityType < MinorityPopulationType.Length; minorityType++) {
            Target.MinorityPopulation[AttackingRace][minorityType] = 0;
        }
        // Each bar is set to 0 and then shifted by a random whole number from -10 to -1, so
        // immunities and the new owner's floor apply.
        for (RCIBarType bar = RCIBarType.Economic; bar < RCIBarType.Length; bar++) {
            Target.SetRCIValue(bar, 0f, false);
            Target.ShiftRCIValue(bar, (float)Configuration.PermanentRandom.Next(-10, 0), false);
        }
    }

    /// <summary>
    /// Adds up all nine child professions; GetEffectiveLocalGroundPower uses this.
    /// </summary>
    public int GetCountOfChildren() {
        return this.Population[ProfessionType.Children1] + this.Population[ProfessionType.Children2] + this.Population[ProfessionType.Children3] + this.Population[ProfessionType.Children4] + this.Population[ProfessionType.Children5] + this.Population[ProfessionType.Children6] + this.Population[ProfessionType.Children7] + this.Population[ProfessionType.Children8] + this.Population[ProfessionType.Children9];
    }

    /// <summary>
    /// Starts from the owner's ground-combat multiplier and multiplies once for every copy of each
    /// boosting building. Disease scales it by (1 - infection), and defenders get x3 on an
    /// original-owner node or x2 otherwise. Example: base 1 and two buildings at 1.2 give 1.44,
    /// which a defending original owner raises to 4.32.
    /// </summary>
    public float GetLocalGroundCombatMultiplier(bool IsDefender) {
        float multiplier = this.Owner.State.GetGroundCombatMultiplier();
        for (int i = 0; i < NodeBuildingTypeData.LocalGroundCombatBoosts.Count; i++) {
            int buildingCount = this.Buildings[NodeBuildingTypeData.LocalGroundCombatBoosts[i].Type];
            if (buildingCount > 0) {
                float localGroundCombat_Multiplier = NodeBuildingTypeData.LocalGroundCombatBoosts[i].LocalGroundCombat_Multiplier;
                for (int j = 0; j < buildingCount; j++) {
                    multiplier *= localGroundCombat_Multiplier;
                    // Returns early at the cap, so disease and defender adjustments are skipped.
                    if (multiplier >= MAX_GROUND_POWER) {
                        return MAX_GROUND_POWER;
                    }
                }
            }
        }
        if (this.CurrentDisease != DiseaseType.None && this.CurrentDisease.GetData().ReducesGroundCombatEffectiveness) {
            multiplier *= 1f - this.GetInfectionMagnitude(true);
        }
        if (IsDefender) {
            if (this.OriginalOwner == this.Owner.Type) {
                multiplier *= 3f;
            } else {
                multiplier *= 2f;
            }
        }
        if (multiplier >= MAX_GROUND_POWER) {
            return MAX_GROUND_POWER;
        }
        // A full infection can bring the multiplier to zero; it is lifted to 0.1 so ground power
        // stays positive.
        if (multiplier <= 0f) {
            multiplier = 0.1f;
        }
        return multiplier;
    }

    public double GetEffectiveLocalGroundPower(bool IsDefender) {
        float localGroundCombatMultiplier = this.GetLocalGroundCombatMultiplier(IsDefender);
        // Soldiers count at full weight and civilians and children at 0.1; e.g. 100 soldiers, 50
        // civilians and 20 children at multiplier 2 give 200 + 10 + 4 = 214.
        float power = (float)this.Population[ProfessionType.GroundSoldiers] * localGroundCombatMultiplier;
        power += (float)this.Population[ProfessionType.Civilians] * 0.1f * localGroundCombatMultiplier;
        return power + (float)this.GetCountOfChildren() * 0.1f * localGroundCombatMultiplier;
    }

    /// <summary>
    /// Attackers get only their race's state multiplier, with no buildings or defender bonus; the
    /// result is 0 when the race has no troops or fighters here.
    /// </summary>
    public double GetEffectiveAttackerGroundPowerForRace(RaceType OtherRace) {
        long troopCount = this.MinorityPopulation[OtherRace][MinorityPopulationType.ResistanceFighter] + this.MinorityPopulation[OtherRace][MinorityPopulationType.InvadingGroundTroop];
        if (troopCount <= 0L) {
            return 0.0;
        }
        return (double)troopCount * (double)OtherRace.GetData().State.GetGroundCombatMultiplier();
    }

    public void ShiftRCIValue(RCIBarType Bar, float Amount, bool DoPredictionOnly = false) {
        // When a bar is immune both ways it is forced to 0 and the method returns, even in
        // prediction mode and without logging.
        if (this.GetImmuneToRCINegative(Bar)) {
            if (this.GetImmuneToRCIPositive(Bar)) {
                this.doNotDirectlyReference_RCIValues[Bar] = 0f;
                return;
            }
            // One-sided immunity clamps the amount and, outside prediction, clears any stored
            // value on the immune side.
            if (Amount < 0f) {
                Amount = 0f;
            }
            if (!DoPredictionOnly && this.doNotDirectlyReference_RCIValues[Bar] < 0f) {
                this.doNotDirectlyReference_RCIValues[Bar] = 0f;
            }
        } else if (this.GetImmuneToRCIPositive(Bar)) {
            if (Amount > 0f) {
                Amount = 0f;
            }
            if (!DoPredictionOnly && this.doNotDirectlyReference_RCIValues[Bar] > 0f) {
                this.doNotDirectlyReference_RCIValues[Bar] = 0f;
            }
        }
        bool shouldLog = false;
        // Detailed logging happens only for real shifts on the node being hovered, when that log
        // type is enabled.
        if (!DoPredictionOnly && Game.Instance.MetaMapNodeBeingHoveredOver_DockableOnly == this && Configuration.GetShouldLog(LoggingType.ShiftRCIValue)) {
            shouldLog = true;
        }
        ZenmevelCharacterBuffer logBuffer = null;
        if (shouldLog) {
            logBuffer = new ZenmevelCharacterBuffer();
            logBuffer.Add("ShiftRCIValue:").Add(Bar.ToString()).Add(this.TypeData.Type.ToString()).Add(" ").Add(this.Name);
            logBuffer.Add(Environment.NewLine).Add("Old Raw Value:").Add(this.doNotDirectlyReference_RCIValues[Bar]);
            logBuffer.Add(Environment.NewLine).Add("Old Scaled Value:").Add(this.GetRCIImpact(Bar, RCIImpact.DisplayOnly_LiteralValue));
            logBuffer.Add(Environment.NewLine).Add("Raw Amount Change:").Add(Amount);
        }
        // In prediction mode the stored value, the floor check and the detailed log are skipped;
        // only LogRCIShift is told about it.
        if (!DoPredictionOnly) {
            this.doNotDirectlyReference_RCIValues[Bar] += Amount;
            if (shouldLog) {
                logBuffer.Add(Environment.NewLine).Add("New Raw Value:").Add(this.doNotDirectlyReference_RCIValues[Bar]);
                logBuffer.Add(Environment.NewLine).Add("New Scaled Value:").Add(this.GetRCIImpact(Bar, RCIImpact.DisplayOnly_LiteralValue));
            }
            int rciFloor = this.Owner.State.GetRCIFloor(Bar);
            if (shouldLog) {
                logBuffer.Add(Environment.NewLine).Add("Raw Floor:").Add(rciFloor);
            }
            // The owner's floor is a lower bound; e.g. floor -5 and value -3 shifted by -4 gives
            // -7, which is raised to -5.
            if (this.doNotDirectlyReference_RCIValues[Bar] < (float)rciFloor) {
                this.doNotDirectlyReference_RCIValues[Bar] = (float)rciFloor;
                if (shouldLog) {
                    logBuffer.Add(Environment.NewLine).Add("Floored Raw Value:").Add(this.doNotDirectlyReference_RCIValues[Bar]);
                    logBuffer.Add(Environment.NewLine).Add("Floored Scaled Value:").Add(this.GetRCIImpact(Bar, RCIImpact.DisplayOnly_LiteralValue));
                }
            }
        }
        if (shouldLog) {
            ZenmevelDebugging.ZenmevelDebugLog(logBuffer.ToString(), Verbosity.Silent);
        }
        // Amount here is the clamped value, so a shift cancelled by immunity is not passed to
        // LogRCIShift.
        if (Amount != 0f) {
            this.LogRCIShift(Bar, Amount, DoPredictionOnly);
        }
    }

    /// <summary>
    /// Overload that uses no event type and discards the detailed RCIImpactResult.
    /// </summary>
    public float GetRCIImpact(RCIBarType Bar, RCIImpact Impact = RCIImpact.TooNicheToCareAboutIndividuallyReporting_LiteralValue) {
        RCIImpactResult ignoredResult;
        return this.GetRCIImpact(Bar, Impact, NodeEventType.None, out ignoredResult);
    }
}
