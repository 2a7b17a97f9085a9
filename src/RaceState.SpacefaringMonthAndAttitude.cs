/*
 * Runs one month of diplomacy and internal-state updates for a race, and provides the attitude
 * queries that update relies on. The monthly method reads shared state through World.Instance. It
 * shifts this race's influence factors, its attitude factors toward others, and other races'
 * attitude factors toward it. It may start raids through ReceiveConquestProposalFrom and then
 * settles CurrentState, first through forced states and then through population thresholds.
 * Countdown fields are decremented after the state is chosen, so a truce set earlier in the month
 * already applies to this month. GetAttitude's signed sum of factors feeds the raid, alliance-exit
 * and averaging checks, and GetMayGoToWar gates every war decision.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public partial class RaceState
{
    #region DoRaceMonthLogic_Spacefaring
    /// <summary>
    /// Step order matters. Alliance exits happen before the enemy lists for the dread check are
    /// built. Truce counters set by the raid checks are read by the state chain later in the same
    /// month. Counters tick down only after the state is settled. stillHasPlanets only gates
    /// spy-probe progress. Month drives the every-second and every-third month checks and is passed
    /// on to CheckForPoliticalChanges.
    /// </summary>
    private void DoRaceMonthLogic_Spacefaring(bool stillHasPlanets, int Month)
    {
        // Only races outside every alliance gain federation points, at the monthly rate given by
        // their own type data.
        if (CurrentAlliance == AllianceType.None) ShiftFederationPoints(this.TypeData.FederationPointsGainedPerMonthAfterSpacefaring, false);

        if (CurrentAlliance != AllianceType.None)
        {
            // Applies only to alliances whose data names a hostile influence-loss factor. The loss
            // of 0.3 a month applies only while Influence is strictly above the alliance's
            // LosesInfluenceIfGreaterThan value. With a threshold of 20, an influence of 20 loses
            // nothing and an influence of 21 loses 0.3.
            if (AllianceTypeExtensionMethods.GetData(CurrentAlliance).HostileAllianceInfluenceLossType != InfluenceFactorType.None)
            {
                int mustBeAbove = AllianceTypeExtensionMethods.GetData(CurrentAlliance).LosesInfluenceIfGreaterThan;
                if (Influence > mustBeAbove)
                    ShiftInfluence(AllianceTypeExtensionMethods.GetData(CurrentAlliance).HostileAllianceInfluenceLossType, 0.3f, false);
            }
        }

        // Applies while the race is both unallied and not yet spacefaring. Once the Federation has
        // formed, it loses influence each month and adds the FederationBeforeSpacefaring factor
        // toward every current Federation member.
        if (CurrentAlliance == AllianceType.None && !IsSpacefaring)
        {
            if (World.Instance.HasFederationFormed)
            {
                ShiftInfluence(InfluenceFactorType.FederationBeforeSpacefaring, World.Instance.DifficultyStrategic.LostInfluencePerMonthWhenFederationExistsAndNotYetSpacefaring, false);
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.CurrentAlliance == AllianceType.Federation)
                        ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.FederationBeforeSpacefaring, World.Instance.DifficultyStrategic.LostAttitudeWithFederationRacesPerMonthWhenFederationExistsAndNotYetSpacefaring, false);
                }
            }
        }
        // Unlike the previous check, this one does not depend on IsSpacefaring. Any unallied race
        // loses influence while a FearEmpire alliance exists, and it adds the
        // WarinessFromFearEmpire factor toward members of both the Federation and the FearEmpire.
        if (CurrentAlliance == AllianceType.None)
        {
            if (World.Instance.GetDoesAllianceExist(AllianceType.FearEmpire))
            {
                ShiftInfluence(InfluenceFactorType.WarinessFromFearEmpire, World.Instance.DifficultyStrategic.LostInfluencePerMonthFromFearEmpireAndNotInAlliance, false);
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.CurrentAlliance == AllianceType.Federation || otherRace.CurrentAlliance == AllianceType.FearEmpire)
                        ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.WarinessFromFearEmpire, World.Instance.DifficultyStrategic.LostAttitudePerMonthFromFearEmpireAndNotInAlliance, false);
                }
            }
        }
        // A non-member at war with the Federation pays in both influence and attitude: it adds the
        // AtWarWithFederation factor toward each Federation member.
        if (CurrentAlliance != AllianceType.Federation)
        {
            if (GetIsAtWarWithAlliance(AllianceType.Federation))
            {
                ShiftInfluence(InfluenceFactorType.AtWarWithFederation, World.Instance.DifficultyStrategic.LostInfluencePerMonthFromWarWithFederation, false);
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.CurrentAlliance == AllianceType.Federation)
                        ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.AtWarWithFederation, World.Instance.DifficultyStrategic.LostAttitudePerMonthFromWarWithFederation, false);
                }
            }
        }
        // This block and the three that follow repeat one pattern for the remaining alliances. A
        // non-member at war with the alliance adds that alliance's at-war factor toward each of
        // its members, with no influence shift.
        if (CurrentAlliance != AllianceType.SolarAxisPact)
        {
            if (GetIsAtWarWithAlliance(AllianceType.SolarAxisPact))
            {
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.CurrentAlliance == AllianceType.SolarAxisPact)
                        ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.AtWarWithSolarAxisPact, World.Instance.DifficultyStrategic.LostInfluencePerMonthFromWarWithHostileAlliance, false);
                }
            }
        }
        if (CurrentAlliance != AllianceType.ThoraxianProtectorate)
        {
            if (GetIsAtWarWithAlliance(AllianceType.ThoraxianProtectorate))
            {
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.CurrentAlliance == AllianceType.ThoraxianProtectorate)
                        ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.AtWarWithThoraxianProtectorate, World.Instance.DifficultyStrategic.LostInfluencePerMonthFromWarWithHostileAlliance, false);
                }
            }
        }
        if (CurrentAlliance != AllianceType.TrifectaOfSuperiority)
        {
            if (GetIsAtWarWithAlliance(AllianceType.TrifectaOfSuperiority))
            {
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.CurrentAlliance == AllianceType.TrifectaOfSuperiority)
                        ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.AtWarWithTrifectaOfSuperiority, World.Instance.DifficultyStrategic.LostInfluencePerMonthFromWarWithHostileAlliance, false);
                }
            }
        }
        if (CurrentAlliance != AllianceType.UnionOfIndependentStates)
        {
            if (GetIsAtWarWithAlliance(AllianceType.UnionOfIndependentStates))
            {
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.CurrentAlliance == AllianceType.UnionOfIndependentStates)
                        ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.AtWarWithUnionOfIndependentStates, World.Instance.DifficultyStrategic.LostInfluencePerMonthFromWarWithHostileAlliance, false);
                }
            }
        }

        // An Andor or Skylaxian with exactly one planet resents every other race that owns more
        // than one, adding 0.01 per planet owned. A rival with 4 planets adds 0.04 this month,
        // while a rival with 1 planet (or none) adds nothing.
        switch (this.TypeData.Type)
        {
            case RaceType.Andor:
            case RaceType.Skylaxian:
                {
                    if (GetNumberOfOwnedPlanets() == 1)
                    {
                        for (int i = 0; i < World.Instance.Races.Count; i++)
                        {
                            RaceState otherRace = World.Instance.Races[i];
                            if (otherRace.TypeData.Type != this.TypeData.Type)
                            {
                                int number = otherRace.GetNumberOfOwnedPlanets();
                                if (number > 1)
                                    ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.AngerAtHavingMultiplePlanets, 0.01f * number, false);
                            }
                        }
                    }
                    break;
                }
        }

        // Burlust and Thoraxian races apply the same single-planet rule, but record it under the
        // JealousyOfHavingMultiplePlanets factor.
        switch (this.TypeData.Type)
        {
            case RaceType.Burlust:
            case RaceType.Thoraxian:
                {
                    if (GetNumberOfOwnedPlanets() == 1)
                    {
                        for (int i = 0; i < World.Instance.Races.Count; i++)
                        {
                            RaceState otherRace = World.Instance.Races[i];
                            if (otherRace.TypeData.Type != this.TypeData.Type)
                            {
                                int number = otherRace.GetNumberOfOwnedPlanets();
                                if (number > 1)
                                    ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.JealousyOfHavingMultiplePlanets, 0.01f * number, false);
                            }
                        }
                    }
                    break;
                }
        }

        // Solar months are converted to years by Configuration. After more than nine years,
        // single-planet Burlust and Thoraxian races also add discontent toward rivals with just
        // one planet, because the test drops to number > 0. A rival with 1 planet now adds 0.01,
        // and a rival with 3 planets adds another 0.03 on top of its jealousy entry.
        float years = Configuration.GetYearsForSolarMonths(World.Instance.SolarMonths);
        if (years > 9)
        {
            switch (this.TypeData.Type)
            {
                case RaceType.Burlust:
                case RaceType.Thoraxian:
                    {
                        if (GetNumberOfOwnedPlanets() == 1)
                        {
                            for (int i = 0; i < World.Instance.Races.Count; i++)
                            {
                                RaceState otherRace = World.Instance.Races[i];
                                if (otherRace.TypeData.Type != this.TypeData.Type)
                                {
                                    int number = otherRace.GetNumberOfOwnedPlanets();
                                    if (number > 0)
                                        ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.DiscontentFromHavingOnePlanet, 0.01f * number, false);
                                }
                            }
                        }
                        break;
                    }
            }
        }
        // Alliance exits run only when the ExtraDangerousAlliances conduct is off. Each living
        // fellow member that this race rates at -50 or lower adds a third of the excess to a
        // per-alliance dislike factor. An attitude of -80 gives (80 - 50) / 3 = 10. Exactly -50
        // passes the checks with a hit of 0.
        if (!World.Instance.EnabledConducts.Contains(ConductType.ExtraDangerousAlliances))
        {
            if (CurrentAlliance == AllianceType.SolarAxisPact)
            {
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.TypeData.Type == this.TypeData.Type) continue;
                    if (otherRace.CurrentAlliance != this.CurrentAlliance) continue;
                    if (!otherRace.GetIsStillAlive(false)) continue;
                    float attitude = GetAttitude(otherRace.TypeData.Type);
                    if (attitude > -50f) continue; //only worried about negative attitude
                    float influenceHit = -attitude - 50f; //this will be the positive difference
                    influenceHit /= 3f; //reduce to 33% of the difference
                    if (influenceHit < 0f) continue;
                    ShiftInfluence(InfluenceFactorType.DislikeOfOtherMembersOfSolarAxisPact, influenceHit, false);
                }
                // The dislike factor is stored and cumulative, so months of smaller hits add up.
                // One member at -80 adds 10 a month and reaches 100 after ten months unless
                // something else lowers the factor. Leaving logs the action passively and clears
                // CurrentAlliance.
                if (InfluenceFactors[InfluenceFactorType.DislikeOfOtherMembersOfSolarAxisPact] >= 100f)
                {
                    //...you're outta here!
                    RaceAction LeftAlliance = RaceAction.Create(this, RaceActionType.LeftSolarAxisPact);
                    PassiveLogAction(LeftAlliance);
                    CurrentAlliance = AllianceType.None;
                }
            }
            // A race can leave at most one alliance here. Leaving sets CurrentAlliance to None,
            // which matches none of the later alliance tests in this block.
            if (CurrentAlliance == AllianceType.TrifectaOfSuperiority)
            {
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.TypeData.Type == this.TypeData.Type) continue;
                    if (otherRace.CurrentAlliance != this.CurrentAlliance) continue;
                    if (!otherRace.GetIsStillAlive(false)) continue;
                    float attitude = GetAttitude(otherRace.TypeData.Type);
                    if (attitude > -50f) continue; //only worried about negative attitude
                    float influenceHit = -attitude - 50f; //this will be the positive difference
                    influenceHit /= 3f; //reduce to 33% of the difference
                    if (influenceHit < 0f) continue;
                    ShiftInfluence(InfluenceFactorType.DislikeOfOtherMembersOfTrifectaOfSuperiority, influenceHit, false);
                }
                if (InfluenceFactors[InfluenceFactorType.DislikeOfOtherMembersOfTrifectaOfSuperiority] >= 100f)
                {
                    //...you're outta here!
                    RaceAction LeftAlliance = RaceAction.Create(this, RaceActionType.LeftTrifectaOfSuperiority);
                    PassiveLogAction(LeftAlliance);
                    CurrentAlliance = AllianceType.None;
                }
            }
            if (CurrentAlliance == AllianceType.UnionOfIndependentStates)
            {
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.TypeData.Type == this.TypeData.Type) continue;
                    if (otherRace.CurrentAlliance != this.CurrentAlliance) continue;
                    if (!otherRace.GetIsStillAlive(false)) continue;
                    float attitude = GetAttitude(otherRace.TypeData.Type);
                    if (attitude > -50f) continue; //only worried about negative attitude
                    float influenceHit = -attitude - 50f; //this will be the positive difference
                    influenceHit /= 3f; //reduce to 33% of the difference
                    if (influenceHit < 0f) continue;
                    ShiftInfluence(InfluenceFactorType.DislikeOfOtherMembersOfUnionOfIndependentStates, influenceHit, false);
                }
                if (InfluenceFactors[InfluenceFactorType.DislikeOfOtherMembersOfUnionOfIndependentStates] >= 100f)
                {
                    //...you're outta here!
                    RaceAction LeftAlliance = RaceAction.Create(this, RaceActionType.LeftUnionOfIndependentStates);
                    PassiveLogAction(LeftAlliance);
                    CurrentAlliance = AllianceType.None;
                }
            }
        }

        // The dread check only starts when effective ground power exceeds 4,000,000 or effective
        // armada power exceeds 500,000. Enemies are every other living race that does not share
        // this race's alliance. An unallied race therefore counts every other living race as an
        // enemy.
        double effectiveGroundTroops = GetEffectiveTotalGroundPower();
        float effectiveArmadaShips = GetTotalEffectiveArmadaPower();

        if (effectiveGroundTroops > 4000000
            || effectiveArmadaShips > 500000)
        {
            double totalEnemyGroundForces = 0;
            float totalEnemyArmadaPower = 0;
            for (int i = 0; i < World.Instance.Races.Count; i++)
            {
                RaceState otherRace = World.Instance.Races[i];
                if (otherRace.TypeData.Type == this.TypeData.Type) continue;
                if (this.CurrentAlliance != AllianceType.None && otherRace.CurrentAlliance == this.CurrentAlliance) continue;
                if (!otherRace.GetIsStillAlive(false)) continue;

                totalEnemyGroundForces += otherRace.GetEffectiveTotalGroundPower();
                totalEnemyArmadaPower += otherRace.GetTotalEffectiveArmadaPower();
            }
            // Dominance means one of two things. Either the armada is more than 4 times the
            // combined enemy armada, or ground power is more than 12 times the enemy's while the
            // armada is at least a third of theirs. Example of the second case: ground 5,000,000
            // against 400,000 (12.5x) with armada 40,000 against 100,000 (0.4, above a third)
            // triggers it.
            if (effectiveArmadaShips > totalEnemyArmadaPower * 4
                || (effectiveGroundTroops > totalEnemyGroundForces*12 && effectiveArmadaShips >= totalEnemyArmadaPower/3))
            {
                // Maps this race's type to its own named dread factor. A type without a case here
                // keeps None.
                AttitudeFactorType ourDreadFactor = AttitudeFactorType.None;
                switch (this.TypeData.Type)
                {
                    case RaceType.Acutian:
                        ourDreadFactor = AttitudeFactorType.AcutiansWillKillUsAll;
                        break;
                    case RaceType.Andor:
                        ourDreadFactor = AttitudeFactorType.AndorsWillKillUsAll;
                        break;
                    case RaceType.Boarine:
                        ourDreadFactor = AttitudeFactorType.BoarinesWillKillUsAll;
                        break;
                    case RaceType.Burlust:
                        ourDreadFactor = AttitudeFactorType.BurlustsWillKillUsAll;
                        break;
                    case RaceType.Evuck:
                        ourDreadFactor = AttitudeFactorType.EvucksWillKillUsAll;
                        break;
                    case RaceType.Peltian:
                        ourDreadFactor = AttitudeFactorType.PeltiansWillKillUsAll;
                        break;
                    case RaceType.Skylaxian:
                        ourDreadFactor = AttitudeFactorType.SkylaxiansWillKillUsAll;
                        break;
                    case RaceType.Thoraxian:
                        ourDreadFactor = AttitudeFactorType.ThoraxiansWillKillUsAll;
                        break;
                }
                // Each living enemy adds TheyWillKillUsAll at 1.0 toward this race. Each pair of
                // distinct enemies then adds this race's dread factor toward one another. The
                // nested loops visit every unordered pair twice, once with each race as otherRace,
                // so each direction can gain twice per month. The check below 200 happens before
                // adding, so a value can pass 200 by up to one gain.
                for (int i = 0; i < World.Instance.Races.Count; i++)
                {
                    RaceState otherRace = World.Instance.Races[i];
                    if (otherRace.TypeData.Type == this.TypeData.Type) continue;
                    if (this.CurrentAlliance != AllianceType.None && otherRace.CurrentAlliance == this.CurrentAlliance) continue;
                    if (!otherRace.GetIsStillAlive(true)) continue;
                    otherRace.ShiftAttitude(this.TypeData.Type, AttitudeFactorType.TheyWillKillUsAll, 1f, false);
                    for (int o = 0; o < World.Instance.Races.Count; o++)
                    {
                        RaceState thirdRace = World.Instance.Races[o];
                        if (thirdRace.TypeData.Type == this.TypeData.Type) continue;
                        if (otherRace.TypeData.Type == thirdRace.TypeData.Type) continue;
                        if (this.CurrentAlliance != AllianceType.None && thirdRace.CurrentAlliance == this.CurrentAlliance) continue;
                        if (!thirdRace.GetIsStillAlive(true)) continue;

                        if (otherRace.AttitudeFactors[thirdRace.TypeData.Type][ourDreadFactor] < 200)
                            otherRace.ShiftAttitude(thirdRace.TypeData.Type, ourDreadFactor, World.Instance.DifficultyStrategic.SomeoneElseWillKillUsAllMonthlyGain, false);
                        if (thirdRace.AttitudeFactors[otherRace.TypeData.Type][ourDreadFactor] < 200)
                            thirdRace.ShiftAttitude(otherRace.TypeData.Type, ourDreadFactor, World.Instance.DifficultyStrategic.SomeoneElseWillKillUsAllMonthlyGain, false);
                    }
                }
            }
        }

        // An aggressor with no base armada power left suppresses raid behaviour in every race the
        // callback receives for three months.
        if (GetIsAttackingAny() && GetTotalBaseArmadaPower() <= 0)
            World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
            {
                otherRace.SuppressRaidBehaviorForXMonths = 3;
                return;
            });
        // While attacking, and not itself held by an uneasy truce, this race pushes peaceful,
        // war-capable races with under half its effective armada into a three-month uneasy truce.
        // Against 1000 ships, a race with 499 is pushed into the truce and a race with 500 is not.
        if (!(ForcedIntoUneasyTruceForXMonths > 0) && GetIsAttackingAny())
        {
            float myNumberOfShips = GetTotalEffectiveArmadaPower();
            World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
            {
                if (!otherRace.GetMayGoToWar(false)) return;
                if (otherRace.GetIsUnderAttack()) return;
                if (otherRace.GetIsAttackingAny()) return;
                if (otherRace.GetTotalEffectiveArmadaPower() < myNumberOfShips / 2)
                {
                    otherRace.ForcedIntoUneasyTruceForXMonths = 3; //defend yourself, jerk!
                }
                return;
            });
        }
        // The bounded raid needs both races to be spacefaring and the target to be hated below
        // -175. The target must also be no stronger than 80% of this race's armada (rounded up)
        // and 90% of its ground power. With an armada of 1000, the threshold is 800, so a target
        // at 800 qualifies and one at 801 does not.
        if (!GetIsUnderAttack() && !GetIsAttackingAny() && GetMayGoToWar(false) && IsSpacefaring)
        { //raid a smaller race that is in a bad relationship with you, but not too powerful
            float smallShipThreshold = Mathf.CeilToInt(GetTotalEffectiveArmadaPower() * .8f);
            double groundTroopThreshold = GetEffectiveTotalGroundPower() * .9;
            bool foundMatch = false;
            World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
            {
                // Once foundMatch is set every later callback returns at once, so at most one
                // conquest proposal is accepted per month.
                if (foundMatch) return;
                if (!otherRace.IsSpacefaring) return;
                if (!otherRace.GetMayGoToWar(false)) return;
                if (otherRace.GetIsUnderAttack()) return;
                if (otherRace.GetIsAttackingAny()) return;
                if (otherRace.ProgressTowardsNextSpyProbe > 12f) return;
                if (GetAttitude(otherRace.TypeData.Type) >= -175f) return;
                double otherTroops = otherRace.GetEffectiveTotalGroundPower();
                float otherShips = otherRace.GetTotalEffectiveArmadaPower();
                if (groundTroopThreshold < otherTroops) return;
                if (smallShipThreshold < otherShips) return;
                // A refused proposal does not set foundMatch, so the search moves on to the next
                // race the callback receives.
                if (!otherRace.ReceiveConquestProposalFrom(this))
                    return;
                foundMatch = true;
                return;
            });
        }
        // For every type except Andor and Boarine, the unbounded path has no power cap, needs an
        // attitude below -250, and needs neither race to be spacefaring. A target with a larger
        // armada gets a six-month uneasy truce and a StartedAWarOverPowerAbuse entry toward this
        // race instead of a proposal. That outcome still counts as the month's match.
        if (this.TypeData.Type != RaceType.Andor && this.TypeData.Type != RaceType.Boarine)
        { //raid a smaller race that is in a bad relationship with you, but no limit on power
            if (!GetIsUnderAttack() && !GetIsAttackingAny() && GetMayGoToWar(false))
            {
                float shipThreshold = GetTotalEffectiveArmadaPower();
                bool foundMatch = false;
                World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
                {
                    if (foundMatch) return;
                    if (!otherRace.GetMayGoToWar(false)) return;
                    if (otherRace.GetIsUnderAttack()) return;
                    if (otherRace.GetIsAttackingAny()) return;                    
                    if (otherRace.ProgressTowardsNextSpyProbe > 12f) return;
                    if (GetAttitude(otherRace.TypeData.Type) >= -250f) return;
                    float otherShips = otherRace.GetTotalEffectiveArmadaPower();
                    if (shipThreshold < otherShips)
                    { //not too much to ask!
                        otherRace.ForcedIntoUneasyTruceForXMonths = 6;
                        otherRace.ShiftAttitude(TypeData.Type, AttitudeFactorType.StartedAWarOverPowerAbuse, 3f, false);
                    }
                    else
                    {
                        if (!otherRace.ReceiveConquestProposalFrom(this))
                            return;
                    }
                    foundMatch = true;
                    return;
                });
            }
        }
        //now do a state consequence AFTER checking to attack someone, so as to support that first
        bool stateForced = false;
        // The forced states form a precedence chain: Evucks tower, then Cyberwarfare facility,
        // then universal madness, then uneasy truce, then truce. The first match wins. Building
        // existence is checked anywhere in the world, including sites still under construction.
        NodeBuildingType evucksTower = World.Instance.GetEvucksTowerFor(this.TypeData.Type);
        if (evucksTower != NodeBuildingType.None && World.Instance.GetBuildingExistsOrIsUnderConstructionAnywhere(evucksTower, false))
        {
            stateForced = true;
            this.CurrentState = RaceStatus.InternalWar; //this isn't a conditional state, like the other ones are -- once the tower is built, you may NEVER be out of this state again
        }
        else if (TypeData.IsRobotic && World.Instance.GetBuildingExistsOrIsUnderConstructionAnywhere(NodeBuildingType.SkylaxianCyberwarfareFacility, false)
            && (CurrentAlliance == AllianceType.None || CurrentAlliance != RaceType.Skylaxian.GetData().State.CurrentAlliance))
        {
            // Reached when this race is robotic, the facility exists anywhere, and this race is
            // either unallied or in a different alliance from the Skylaxians.
            stateForced = true;
            this.CurrentState = RaceStatus.InternalWar; //this isn't a conditional state, like the other ones are -- once Cyberwarfare is built, robotic races may NEVER be out of this state again
        }
        else if (World.Instance.GetHasEveryoneGoneStarkRavingMad())
        {
            stateForced = true;
            this.CurrentState = RaceStatus.Warlike;
        }
        else if (ForcedIntoUneasyTruceForXMonths > 0)
        {
            // The countdown is decremented only after the state is chosen. A value of 3 set this
            // month therefore holds UneasyTruce for this month and the next two, and the state is
            // no longer forced in the fourth month.
            stateForced = true;
            this.CurrentState = RaceStatus.UneasyTruce;
        }
        else if (ForcedIntoTruceForXMonths > 0)
        {
            stateForced = true;
            this.CurrentState = RaceStatus.Truce;
        }

        // The veto is skipped in Burgeoning, Regressive and Supermatter states. An event on any
        // planet that forces a race status sets that status; the last such planet visited wins.
        DoForPlanets(delegate (MetaMapNode mapNode)
        { //do any kind of veto state here
            if (this.CurrentState == RaceStatus.Burgeoning || this.CurrentState == RaceStatus.Regressive || this.CurrentState == RaceStatus.Supermatter)
                return;

            // RaceStatus.Normal in an event's data means it forces nothing, so an event cannot
            // force Normal.
            if (mapNode.CurrentEvent != null && mapNode.CurrentEvent.Type.GetData().ForcesRaceStatus != RaceStatus.Normal)
            {
                this.CurrentState = mapNode.CurrentEvent.Type.GetData().ForcesRaceStatus;
                stateForced = true;
            }
        });
        // In a mutual-war alliance, any race anywhere with public order below zero on a planet, or
        // in the Abundant state, forces this race into Warlike.
        if (CurrentAlliance != AllianceType.None)
        {
            if (AllianceTypeExtensionMethods.GetData(CurrentAlliance).ForceMutualWar)
            {
                if (World.Instance.GetDoesAnyRaceMeet(delegate (RaceState otherRace)
                {
                    if (otherRace.GetLowestOfAnyPlanet(RCIBarType.PublicOrder) < 0) return true;
                    if (otherRace.CurrentState == RaceStatus.Abundant) return true;
                    return false;
                }))
                {
                    stateForced = true;
                    this.CurrentState = RaceStatus.Warlike;
                }
            }
        }

        // Unforced states move with hysteresis: the race leaves a state at a lower population than
        // the one that entered it. At or above equilibrium, Normal becomes Crowded for Federation
        // members and EqulibriumConsequenceState for everyone else. With an equilibrium of 1000,
        // Crowded returns to Normal below 900, InternalWar below 333 and Warlike below 500. Other
        // states are left unchanged here.
        if (!stateForced)
        {
            switch (this.CurrentState)
            {
                case RaceStatus.Normal:
                    {
                        if (this.GetSystemWideTotalPopulation(true) >= this.GetSystemWideEquilibriumPopulation())
                        {
                            if (CurrentAlliance == AllianceType.Federation)
                                this.CurrentState = RaceStatus.Crowded;
                            else
                                this.CurrentState = this.EqulibriumConsequenceState;
                        }
                        break;
                    }
                case RaceStatus.Crowded:
                    {
                        if (this.GetSystemWideTotalPopulation(true) < Mathf.FloorToInt(this.GetSystemWideEquilibriumPopulation() * 0.90f))
                            this.CurrentState = RaceStatus.Normal;
                        break;
                    }
                case RaceStatus.InternalWar:
                    {
                        if (this.GetSystemWideTotalPopulation(true) < Mathf.FloorToInt(this.GetSystemWideEquilibriumPopulation() / 3f))
                            this.CurrentState = RaceStatus.Normal;
                        break;
                    }
                case RaceStatus.Warlike:
                    {
                        if (this.GetSystemWideTotalPopulation(true) < Mathf.FloorToInt(this.GetSystemWideEquilibriumPopulation() * 0.50f))
                            this.CurrentState = RaceStatus.Normal;
                        break;
                    }
            }
        }

        // The countdowns tick only after the state is settled, so a countdown of 1 still forced
        // its state this month.
        if (ForcedIntoUneasyTruceForXMonths > 0) ForcedIntoUneasyTruceForXMonths--;
        if (ForcedIntoTruceForXMonths > 0) ForcedIntoTruceForXMonths--;

        if (stillHasPlanets) //only try to spy if you have planets
        {
            // Progress grows by 0.05 times the type's SpyDroneProductionMultiplier each month.
            // With a multiplier of 1, reaching 24 takes 480 months. A failed send leaves progress
            // at 24, so the send is retried every month until it succeeds and progress resets to
            // 0.
            ProgressTowardsNextSpyProbe += this.TypeData.SpyDroneProductionMultiplier * 0.05f;
            if (ProgressTowardsNextSpyProbe >= 24f)
            {
                ProgressTowardsNextSpyProbe = 24f; //go ahead and remember this, so we can re-try it fast if there aren't valid targets at the moment
                if (SendSpyProbeToRandomValidTarget())
                    ProgressTowardsNextSpyProbe = 0f;
            }
        }
        // Political changes are checked after this month's state, spy and countdown updates have
        // been applied.
        CheckForPoliticalChanges(Month);

        if (this.TypeData.Type == RaceType.Burlust)
        {
            // Burlust forces any race that is under attack, not already Warlike or InternalWar,
            // and holds no more than 80% of the Burlust armada (rounded up) into Warlike. This
            // overwrites that race's CurrentState directly.
            int threshold = Mathf.CeilToInt(GetTotalEffectiveArmadaPower() * .8f);
            World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
            {
                if (otherRace.CurrentState == RaceStatus.Warlike || otherRace.CurrentState == RaceStatus.InternalWar) return;
                if (!otherRace.GetIsUnderAttack()) return;
                float otherShips = otherRace.GetTotalEffectiveArmadaPower();
                if (threshold >= otherShips)
                    otherRace.CurrentState = RaceStatus.Warlike;
                return;
            });
        }
        if (this.GetIsPacifist())
        { //remain at peace; I am a pacifist!
            World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
            {
                // Each race the callback receives gets a fresh twelve-month uneasy truce,
                // overwriting any shorter or longer count. This race gains 0.2 PeaceNotViolated
                // for each of them, so five races give 1.0 a month.
                otherRace.ForcedIntoUneasyTruceForXMonths = 12;
                ShiftInfluence(InfluenceFactorType.PeaceNotViolated, 0.2f, false);
                return;
            });
        }
        if (Month % 3 == 0)
        { //once a quarter maintenance check
            // Every third month, a dishonourable race with any planet having both compatibility
            // below 1 and wellbeing below half takes a Mismanagement hit of 0.1 with every race it
            // has met.
            if (!TypeData.IsHonorable)
            {
                bool foundNegativeCompatAndWellbeing = false;
                DoForPlanets(delegate (MetaMapNode mapNode)
                {
                    // Stops checking once any qualifying planet is found, because one planet is
                    // enough to trigger the penalty.
                    if (foundNegativeCompatAndWellbeing) return;
                    if (GetCompatibilityForNonRCISpecific(mapNode) < 1f
                        && mapNode.GetWellbeingMultiplier() < 0.5f)
                    {
                        foundNegativeCompatAndWellbeing = true;
                    }
                });
                if (foundNegativeCompatAndWellbeing)
                {
                    World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
                    {
                        ShiftAttitude(otherRace.TypeData.Type, AttitudeFactorType.Mismanagement, 0.1f, false);
                        return;
                    });
                }
            }
        }
        // The alliance comparison also matches when both races are unallied (None equals None). If
        // the callback receives this race itself, ShiftAttitude ignores the self-pair. Each
        // matching race adds 0.2 TrailerPark toward this race every second month.
        if (Month % 2 == 0)
        { //bi-monthly: trailer park effect
            World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
            {
                //Only neutral and current allies are going to get the trailer park
                if (otherRace.CurrentAlliance != this.CurrentAlliance)
                    return;
                otherRace.ShiftAttitude(TypeData.Type, AttitudeFactorType.TrailerPark, 0.2f, false);
                return;
            });
        }
        if (Month % 2 == 0)
        {
            World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
            {
                if (otherRace.CurrentAlliance != this.CurrentAlliance)
                    return;

                // Restricted to races sharing this race's alliance value. The flag passed to
                // ShouldFearThem is whether that other race is currently Umbraic.
                if (otherRace.ShouldFearThem(otherRace.CurrentState == RaceStatus.Umbraic))
                    otherRace.ShiftAttitude(TypeData.Type, AttitudeFactorType.Disrespectful, World.Instance.DifficultyStrategic.FearRelatedAttitudeMonthlyChanges, false);
                return;
            });
        }
        if (Month % 3 == 0)
        {
            World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
            {
                // Unlike the Disrespectful check, this one every third month has no alliance
                // filter.
                if (otherRace.ShouldFearThem(otherRace.CurrentState == RaceStatus.Umbraic))
                    otherRace.ShiftAttitude(TypeData.Type, AttitudeFactorType.Splendid, World.Instance.DifficultyStrategic.FearRelatedAttitudeMonthlyChanges, false);
                return;
            });
        }
        if (this.TypeData.Type == RaceType.Thoraxian || this.TypeData.Type == RaceType.Burlust)
        { //look for wimps, and make war on them
            if (World.Instance.HasFederationFormed)
            {
                bool anyFound = false;
                World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
                {
                    if (!TypeData.IsStrong)
                    {
                        if (anyFound) return;
                        if (otherRace.TypeData.IsStrong)
                        {
                            anyFound = true;
                            return;
                        }
                    }
                    return;
                });
                if (!anyFound && Influence > -25f)
                {
                    ShiftInfluence(InfluenceFactorType.HatesWimps, .1f, false);
                    World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
                    {
                        if (otherRace.TypeData.IsStrong)
                            otherRace.ShiftAttitude(TypeData.Type, AttitudeFactorType.Disrespectful, World.Instance.DifficultyStrategic.FearRelatedAttitudeMonthlyChanges, false);
                        return;
                    });
                }
            }
        }
        if (this.TypeData.Type == RaceType.Peltian || this.TypeData.Type == RaceType.Andor)
        {
            if (World.Instance.HasFederationFormed)
            {
                bool anyFound = false;
                World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
                {
                    if (!TypeData.IsWeak)
                    {
                        if (anyFound) return;
                        if (otherRace.TypeData.IsWeak)
                        {
                            anyFound = true;
                            return;
                        }
                    }
                    return;
                });
                if (!anyFound && Influence > -25f)
                {
                    ShiftInfluence(InfluenceFactorType.FearsBullies, .1f, false);
                    World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
                    {
                        if (otherRace.TypeData.IsWeak)
                            otherRace.ShiftAttitude(TypeData.Type, AttitudeFactorType.Disrespectful, World.Instance.DifficultyStrategic.FearRelatedAttitudeMonthlyChanges, false);
                        return;
                    });
                }
            }
        }
        if (SuppressRaidBehaviorForXMonths > 0) SuppressRaidBehaviorForXMonths--;

        // Meddling debt is repaid from positive influence only, at a third of it rounded up,
        // capped at the remaining debt. Influence itself is not reduced here. With influence 10
        // and debt 2, ceil(3.33) = 4 is capped at 2 and the debt reaches 0.
        if (CreditCostFromPriorMeddling > 0)
        {
            float myInfluence = this.Influence;
            if (myInfluence > 0)
            {
                int repayingThisMonth = Mathf.CeilToInt(myInfluence / 3f);
                if (repayingThisMonth > CreditCostFromPriorMeddling)
                    repayingThisMonth = CreditCostFromPriorMeddling;
                CreditCostFromPriorMeddling -= repayingThisMonth;
            }
        }
        if (RemainingMonthsOfBurlustTurmoil > 0) RemainingMonthsOfBurlustTurmoil--;

        if (ReducedChanceOfFallingForFalseEvidenceOfConspiracies > 0f)
        {
            // Decays by the type's monthly rate and is clamped at zero, so an overshoot never
            // leaves a negative value.
            ReducedChanceOfFallingForFalseEvidenceOfConspiracies -= this.TypeData.MonthlyReductionOfReductionOfFallingForFalseEvidenceOfConspiracies;
            if (ReducedChanceOfFallingForFalseEvidenceOfConspiracies <= 0f)
                ReducedChanceOfFallingForFalseEvidenceOfConspiracies = 0f;
        }

        this.DoMonthlyTechUnlockChecks();

        if (TypeData.Type == RaceType.Boarine)
        {
            if (GetIsAttackingAny() || GetIsUnderAttack())
            {
                // Boarine rage builds only while fighting and only while it is below 7. It grows
                // twice as fast in a non-Federation alliance. From 6.99, adding 0.04 gives 7.03,
                // which the clamp after the branches brings back to 7.
                if (RageMomentum < 7)
                {
                    if (CurrentAlliance != AllianceType.None && CurrentAlliance != AllianceType.Federation)
                        RageMomentum += .04f;
                    else
                        RageMomentum += .02f;
                }
            }
            else
            {
                // At peace, rage decays at 0.04 for Federation members and 0.02 otherwise, with a
                // floor of zero.
                if (CurrentAlliance == AllianceType.Federation)
                    RageMomentum -= .04f;
                else
                    RageMomentum -= .02f;

                if (RageMomentum < 0)
                    RageMomentum = 0;
            }
            if (RageMomentum > 7)
                RageMomentum = 7;
        }
        if (TypeData.Type == RaceType.Andor)
        {
            World.Instance.KillRandomAndorParliamentMember();
        }

        // Finds the strongest rounded armada among the other races the callback receives. If there
        // are none, it stays 0 and any positive armada of this race counts as the largest.
        int highestEffectivePower = 0;
        World.Instance.DoForRacesMeeting(null, delegate (RaceState otherRace)
        {
            if (otherRace.TypeData.Type == this.TypeData.Type) return;
            int otherPoweR = Mathf.RoundToInt(otherRace.GetTotalEffectiveArmadaPower());
            if (highestEffectivePower < otherPoweR)
                highestEffectivePower = otherPoweR;
            return;
        });
        // The LargestMilitary bleat is posted only when this race is strictly stronger, has not
        // posted it within the last 300 months, and its own latest bleat is not already this type.
        if (highestEffectivePower < GetTotalEffectiveArmadaPower()
            && !GetHasBleatedRecently(BleatType.LargestMilitary, 300)
            && !GetWasMostRecentBleat(BleatType.LargestMilitary))
        {
            RacialBleat Bleat = RacialBleat.Create(BleatType.LargestMilitary, TypeData.Type, null);
            World.Instance.AddNewBleat(Bleat);
        }

        // The contract counter is reset to zero every month while the race is in any alliance or
        // has influence of 10 or less.
        if (CurrentAlliance != AllianceType.None || Influence <= 10)
        {
            MonthsSinceContractLastDoneForUs = 0;
        }
        // Every modifier loses a month, and one that reaches zero is removed in the same pass. A
        // modifier with 1 month left is removed now. The i-- after RemoveAt makes the loop
        // re-examine the element that shifted into the freed slot.
        for (int i = 0; i < Modifiers.Count; i++)
        {
            Modifiers[i].RemainingMonths--;
            if (Modifiers[i].RemainingMonths <= 0)
                Modifiers.RemoveAt(i--);
        }
        // Fleet priorities are re-evaluated last, after this month's state and alliance changes.
        if (WantsFleetPriorityRecalculation)
            ReevaluateAllArmadaPriorities();
    }
    #endregion

    #region GetHasBleatedRecently
    public bool GetHasBleatedRecently(BleatType BleatType, int Timeframe)
    {
        // The window is inclusive. At SolarMonths 500 with Timeframe 300, a bleat from month 200
        // still counts, and the scan stops at the first racial bleat from before month 200.
        float MonthToStopChecking = World.Instance.SolarMonths - Timeframe;
        // Walking from the end and breaking at the first old racial bleat relies on AllBleatsEver
        // being in ascending SolarMonth order. Non-racial bleats are skipped without a month
        // check.
        for (int i = World.Instance.AllBleatsEver.Count - 1; i >= 0; i--)
        {
            IBleat genericBleat = World.Instance.AllBleatsEver[i];
            if (!(genericBleat is RacialBleat))
                continue;

            RacialBleat Bleat = (RacialBleat)genericBleat;
            if (Bleat.SolarMonth < MonthToStopChecking) break;
            if (Bleat.TypeData.Type != BleatType) continue;
            if (Bleat.Author == null || Bleat.Author.Race != this.TypeData.Type) continue;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Finds this race's newest racial bleat with an author, then reports whether it has the
    /// requested type. It returns false when the race has never posted one.
    /// </summary>
    public bool GetWasMostRecentBleat(BleatType BleatType)
    {
        for (int i = World.Instance.AllBleatsEver.Count - 1; i >= 0; i--)
        {
            IBleat genericBleat = World.Instance.AllBleatsEver[i];
            if (!(genericBleat is RacialBleat))
                continue;

            RacialBleat Bleat = (RacialBleat)genericBleat;
            if (Bleat.Author == null || Bleat.Author.Race != this.TypeData.Type) continue;
            return Bleat.TypeData.Type == BleatType;
        }
        return false;
    }
    #endregion

    #region GetMayGoToWar
    /// <summary>
    /// Convenience overload for callers that need only the yes or no answer and discard the
    /// reasons.
    /// </summary>
    public bool GetMayGoToWar(bool IsAtBehestOfPlayerOrIsHonorResponse)
    {
        List<AbilityUseResultType> ignored;
        return this.GetMayGoToWar(out ignored, IsAtBehestOfPlayerOrIsHonorResponse);
    }
    /// <summary>
    /// The reasons list returned is the shared tempStatic_GetMayGoToWar, cleared at the start of
    /// every call, so callers must read it before the next call. Burlust turmoil returns true
    /// immediately with an empty list. Truce returns false with no reason recorded. The answer is
    /// true only when no reason was added.
    /// </summary>
    public bool GetMayGoToWar(out List<AbilityUseResultType> WhyThisIsInvalidList, bool IsAtBehestOfPlayerOrIsHonorResponse)
    {
        tempStatic_GetMayGoToWar.Clear();
        WhyThisIsInvalidList = tempStatic_GetMayGoToWar;
        if (RemainingMonthsOfBurlustTurmoil > 0) return true;
        switch (CurrentState)
        {
            case RaceStatus.InternalWar:
                WhyThisIsInvalidList.Add(AbilityUseResultType.CV_GoToWar_InternalWar);
                break;
            case RaceStatus.Truce:
                return false;
            case RaceStatus.UneasyTruce:
                if (!IsAtBehestOfPlayerOrIsHonorResponse)
                    WhyThisIsInvalidList.Add(AbilityUseResultType.CV_GoToWar_Truce);
                break;
        }
        if (GetIsPacifist())
            WhyThisIsInvalidList.Add(AbilityUseResultType.CV_GoToWar_TheFUZZ);

        return (WhyThisIsInvalidList.Count <= 0);
    }
    #endregion

    #region Attitude stuff
    /// <summary>
    /// Use this to change, by a delta change, the attitude of a race towards this race.
    /// </summary>
    public void ShiftAttitude(RaceType OtherType, AttitudeFactorType FactorType, float Delta, bool DoPredictionOnly = false)
    {
        // Adds to this race's stored factor for OtherType. The early returns skip a self-pair, a
        // dead race on either side, and any planet event that prevents attitude changes.
        bool preventAttitudeChanges = false;
        if (TypeData.Type == OtherType) return; //don't worry about your own attitude towards you :)

        // In Betrayal mode, a factor aimed at the player race becomes an influence shift through
        // the factor's TranslatesToInfluenceType. If the factor has no translation, the change is
        // dropped. This happens before the alive checks.
        if (World.Instance.GameMode == GameModeType.Betrayal_EXP1 && OtherType == World.Instance.PlayerRace)
        {
            if (AttitudeFactorTypeExtensionMethods.GetData(FactorType).TranslatesToInfluenceType != InfluenceFactorType.None)
                ShiftInfluence(AttitudeFactorTypeExtensionMethods.GetData(FactorType).TranslatesToInfluenceType, Delta, DoPredictionOnly);
            return;
        }
        if (!GetIsStillAlive(true)) return; //why even bother
        if (!OtherType.GetData().State.GetIsStillAlive(true)) return; //why even bother

        // A current event that prevents attitude changes (a coup) on any planet of this race
        // freezes every attitude change of this race. This includes a prediction of the change.
        DoForPlanets(delegate (MetaMapNode mapNode)
        { //look for vetos
            if (mapNode.CurrentEvent == null) return;
            if (!mapNode.CurrentEvent.Type.GetData().PreventAttitudeChanges) return;
            preventAttitudeChanges = true;
        });
        if (preventAttitudeChanges) return;

        // Stored factors only grow. Whether a factor helps or hurts comes from its IsNegative flag
        // in GetAttitude. A Delta of -0.5 on a negative factor is stored as +0.5 and lowers the
        // attitude by 0.5.
        if (Delta < 0) Delta = -Delta; //make sure we aren't in a wacky situation...
        // The detailed-entries setting only decides whether the log sees the factor before or
        // after the change. A prediction only logs and never writes.
        if (!Game.Instance.GameSettings.ShowDetailedAttitudeEntries)
            LogAttitudeConsequence(OtherType, FactorType, Delta, DoPredictionOnly);

        if (!DoPredictionOnly)
            AttitudeFactors[OtherType][FactorType] += Delta;

        if (Game.Instance.GameSettings.ShowDetailedAttitudeEntries)
            LogAttitudeConsequence(OtherType, FactorType, Delta, DoPredictionOnly);
    }

    /// <summary>
    /// This will be positive or negative based upon whether the attitude is positive or negative
    /// </summary>
    public float GetAttitude(RaceType OtherType)
    {
        // Sums every factor from OriginalInherentDislike up to Length, subtracting the ones marked
        // IsNegative. Factors ordered before OriginalInherentDislike are ignored. A negative
        // factor at 30 and a positive one at 10 give -20.
        float result = 0;

        for (AttitudeFactorType i = AttitudeFactorType.OriginalInherentDislike; i < AttitudeFactorType.Length; i++)
        {
            if (i.GetData().IsNegative)
                result -= AttitudeFactors[OtherType][i];
            else
                result += AttitudeFactors[OtherType][i];
        }

        return result;
    }

    public AttitudeFactorType GetMostSignificantAttitudeFactorTowards(RaceType OtherType)
    {
        // Compares only factors on the same side as the overall attitude: negative factors when
        // the sum is below zero, and positive ones otherwise, including an exact 0. Ties keep the
        // earliest factor. If no factor is on that side, it returns None.
        bool GetPositive = this.GetAttitude(OtherType) < 0;
        AttitudeFactorType TopFactor = AttitudeFactorType.None;

        for (AttitudeFactorType i = AttitudeFactorType.OriginalInherentDislike; i < AttitudeFactorType.Length; i++)
        {
            if (i.GetData().IsNegative != GetPositive) continue; //do not check against ones that do not match the positivity setting

            if (TopFactor == AttitudeFactorType.None
                || AttitudeFactors[OtherType][i] > AttitudeFactors[OtherType][TopFactor])
                TopFactor = i;
        }

        return TopFactor;
    }
    #endregion

    #region Cordial Attitude stuff

    /// <summary>
    /// Averages this race's attitude toward each other Federation member. Attitudes of -20 and 40
    /// give 10. When there are no other members, it returns -999.
    /// </summary>
    public float GetAverageAttitudeTowardFederationRaces()
    {
        int numFederationRaces = 0;
        float combinedAttitude = 0f;

        RaceState otherRace;
        for (int i = 0; i < World.Instance.Races.Count; i++)
        {
            otherRace = World.Instance.Races[i];
            if (otherRace.TypeData.Type == this.TypeData.Type) continue;
            if (otherRace.CurrentAlliance != AllianceType.Federation) continue;
            ++numFederationRaces;
            combinedAttitude += this.GetAttitude(otherRace.TypeData.Type);
        }
        if (numFederationRaces == 0)
            return -999;

        return (combinedAttitude / numFederationRaces);
    }
    /// <summary>
    /// Mirrors the average above using each Federation member's attitude toward this race, and
    /// returns -999 when there are no other members.
    /// </summary>
    public float GetAverageAttitudeFromFederationRaces()
    {
        int numFederationRaces = 0;
        float combinedAttitude = 0f;

        RaceState otherRace;
        for (int i = 0; i < World.Instance.Races.Count; i++)
        {
            otherRace = World.Instance.Races[i];
            if (otherRace.TypeData.Type == this.TypeData.Type) continue;
            if (otherRace.CurrentAlliance != AllianceType.Federation) continue;
            ++numFederationRaces;
            combinedAttitude += otherRace.GetAttitude(this.TypeData.Type);
        }
        if (numFederationRaces == 0)
            return -999;

        return (combinedAttitude / numFederationRaces);
    }

    #endregion
}
