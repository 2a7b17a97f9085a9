using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Main object that holds a particular combat encounter in a star system.
/// </summary>
public partial class CombatEncounter
{
    #region StatsScanning
    private bool ShipConditionMatchSuccess(ShipType TypeToMatch, bool mustBeCaptured, bool mustFindOne)
    {
        if (TypeToMatch != ShipType.None)
        {
            bool foundOne = false;
            DoForShips((Ship ship) =>
            {
                if (ship.Design.TypeData.Type == TypeToMatch && (!mustBeCaptured || ship.IsCaptured))
                {
                    foundOne = true;
                }
            });
            // Returns true when whether any ship matched equals mustFindOne, so with mustFindOne
            // false it succeeds only when no ship of that type (and capture state) exists.
            // ShipType.None always yields false.
            if (foundOne == mustFindOne) return true;
        }
        return false;
    }

    #endregion
    /// <summary>
    /// This is the 'main turn' 'turn' as represented in other places by a stretch of time which consists of a conceptually ordered series
    /// of (soon to be) interleaved sim actions with display 
    /// </summary>
    public void DoBeforeTurnLogic()
	{
        // These per-turn counters are zeroed before the ships run their own before-turn logic.
        NonSimWithdrawTurnsAddedLastTurn = 0;
        NonSimDockingTurnsAddedLastTurn_FromAbilityUse = 0;
        NonSimDockingTurnsAddedLastTurn_FromDMG = 0;

        DoForShips((Ship ship)=> 
        {
            ship.DoShipBeforeTurnLogic();
        });
        for (int s = 0; s < Shots.Count; s++)
        {
            // Cleared every turn so a shot counts as fired only in the turn it was fired.
            Shots[s].WasFiredThisTurnNonSim = false;
        }

        // The display time is reset before the turn number advances, so the new turn starts with
        // its full 2.5.
        World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn = 2.5f;
        World.Instance.CurrentCombat.CurrentTurn++;

    }

    public int GetEffective_CombatDebrisSpawnRadius()
    {
        // Example: with OverallRadiusAtStart 300, debris spawns within 2000, and the despawn band
        // runs from 2400 to 2500. The fixed offsets keep the despawn band outside the spawn
        // radius.
        return 1700 + OverallRadiusAtStart;
    }

    public int GetEffective_CombatDebrisDespawnSpawnStartRadius()
    {
        return 2100 + OverallRadiusAtStart;
    }

    public int GetEffective_CombatDebrisDespawnSpawnEndRadius()
    {
        return 2200 + OverallRadiusAtStart;
    }

    public void CalculateShowingAndHidingOfExcessFlagships(bool IsCallFromStartOfBattle)
    {
        for (int ct = 0; ct < workingFlagshipSides.Count; ct++)
        {
            workingFlagshipSides[ct].Clear();
        }

        int totalFlagshipsInSim = 0;
        int totalFlagshipsShowing = 0;
        int totalFlagshipsHidden = 0;

        int highestPerSide = 0;
        int CurrentSidesCount_Sim = -1;
        CombatSide thisSide;
        Flock thisFlock;
        Ship thisFlagship;
        bool isFirstFlagshipForSide;
        for (int s = 0; s < Sides.Count; s++)
        {
            thisSide = Sides[s];
            // Player sides are never counted, hidden or unhidden here.
            if (thisSide.SideType == CombatSideType.Player) continue;
            isFirstFlagshipForSide = true;
            for (int f = 0; f < thisSide.Flocks.Count; f++)
            {
                thisFlock = thisSide.Flocks[f];
                if (thisFlock == null) continue;
                thisFlagship = thisFlock.GetLeadShip();
                if (thisFlagship == null
                    || thisFlagship.Design.TypeData.IsFlagshipType == false) continue;
                // A side is added to the working lists only once it has a flagship, so list
                // indexes count flagship-bearing sides in order, not indexes into Sides.
                if (isFirstFlagshipForSide)
                {
                    isFirstFlagshipForSide = false;
                    CurrentSidesCount_Sim++;
                    // This increments once per side that has a flagship, not once per flagship.
                    highestPerSide++;
                    // The working lists are kept between calls and only grow, so a list is added
                    // only when this side index has none yet.
                    if(!(workingFlagshipSides.Count > CurrentSidesCount_Sim))
                    {
                        workingFlagshipSides.Add(new List<Ship>());
                    }
                }
                totalFlagshipsInSim++;
                if(thisFlagship.IsCompletelyHiddenAndDisabled)
                {
                    totalFlagshipsHidden++;
                }
                else
                {
                    totalFlagshipsShowing++;
                }
                workingFlagshipSides[CurrentSidesCount_Sim].Add(thisFlagship);
            }
        }

        // Example: 3 sides give 3 * 3 = 9, raised to the floor of 12; 6 sides are capped at 5,
        // giving 15.
        if (highestPerSide > 5) highestPerSide = 5;
        int thisDesiredTotalToShow = highestPerSide * 3;
        if (thisDesiredTotalToShow < 12) thisDesiredTotalToShow = 12;

        //the number to show never goes down, so we don't show a different flagship later
        if (thisDesiredTotalToShow < LastCalculatedEffectiveMaxFlagships) thisDesiredTotalToShow = LastCalculatedEffectiveMaxFlagships;
        // Stored so later calls never lower the limit below any earlier result.
        LastCalculatedEffectiveMaxFlagships = thisDesiredTotalToShow;


        if (totalFlagshipsInSim <= thisDesiredTotalToShow)
        {
            if (totalFlagshipsHidden > 0) //we need to show all 
            {
                for (int y = 0; y < workingFlagshipSides.Count; y++)
                {
                    List<Ship> thisSidesList = workingFlagshipSides[y];
                    for (int h = 0; h < thisSidesList.Count; h++)
                    {
                        thisSidesList[h].IsCompletelyHiddenAndDisabled = false;
                    }
                }

            }
        }
        else if (totalFlagshipsShowing > thisDesiredTotalToShow)
        {
            //spawn with fewer than max showing, so we don't immediately 'toggle'
            if (IsCallFromStartOfBattle == true)
            {
                int HardLimit = 40;
                // Each pass hides at most one flagship per side, spreading the hiding across
                // sides. HardLimit caps the passes at 40, so more than about 40 per side may stay
                // showing.
                for (int limit = 0; totalFlagshipsShowing > thisDesiredTotalToShow && limit < HardLimit; limit++)
                {
                    for (int y = 0; y < workingFlagshipSides.Count; y++)
                    {
                        List<Ship> thisSidesList = workingFlagshipSides[y];

                        for (int h = 0; h < thisSidesList.Count; h++)
                        {
                            thisFlagship = thisSidesList[h];
                            if (thisFlagship.IsCompletelyHiddenAndDisabled == false)
                            {
                                thisFlagship.IsCompletelyHiddenAndDisabled = true;
                                totalFlagshipsHidden++;
                                totalFlagshipsShowing--;
                                break;
                            }
                        }
                    }
                }
            }
        }
        //fewer than desired showing, so we unhide one on the side with the fewest showing
        else if (totalFlagshipsHidden > 0
            && totalFlagshipsShowing < thisDesiredTotalToShow)
        {
            int indexHighestHidden = 0;
            int lowestHiddenSoFar = 100000;
            int totalHiddenForSide = 0;

            // Sides with no flagships are skipped. The count below is of ships not hidden, so the
            // chosen side is the one with the fewest showing; ties go to the earliest side.
            for (int y = 0; y < workingFlagshipSides.Count; y++)
            {
                List<Ship> thisSidesList = workingFlagshipSides[y];
                if (thisSidesList.Count == 0) continue;
                totalHiddenForSide = 0;
                for (int h = 0; h < thisSidesList.Count; h++)
                {
                    thisFlagship = thisSidesList[h];
                    if (thisFlagship.IsCompletelyHiddenAndDisabled == false) totalHiddenForSide++;
                }
                if (totalHiddenForSide < lowestHiddenSoFar)
                {
                    lowestHiddenSoFar = totalHiddenForSide;
                    indexHighestHidden = y;
                }
            }
            //toggle a flagship on that's hidden
            List<Ship> listToToggleIn = workingFlagshipSides[indexHighestHidden];
            totalHiddenForSide = 0;
            // At most one flagship is unhidden per call, so the showing count rises gradually over
            // repeated calls.
            for (int x = 0; x < listToToggleIn.Count; x++)
            {
                thisFlagship = listToToggleIn[x];
                if (thisFlagship.IsCompletelyHiddenAndDisabled)
                {
                    thisFlagship.IsCompletelyHiddenAndDisabled = false;
                    totalFlagshipsHidden--;
                    totalFlagshipsShowing++;
                    break;
                }
            }
        }
        //so we don't have sides with one flagship hidden and all the rest showing because of large flagship differences between sides
        {
            int totalShipsHiddenOnThisSide = 0;
            int totalShipsShowingOnThisSide = 0;
            for (int y = 0; y < workingFlagshipSides.Count; y++)
            {
                List<Ship> thisSidesList = workingFlagshipSides[y];
                totalShipsShowingOnThisSide = 0;
                totalShipsHiddenOnThisSide = 0;
                for (int h = 0; h < thisSidesList.Count; h++)
                {
                    if (thisSidesList[h].IsCompletelyHiddenAndDisabled)
                    {
                        totalShipsHiddenOnThisSide++;
                    }
                    else
                    {
                        totalShipsShowingOnThisSide++;
                    }
                }
                // Any side with hidden flagships is brought up to at least two showing, or fewer
                // if it has fewer flagships.
                if (totalShipsHiddenOnThisSide > 0 && totalShipsShowingOnThisSide < 2)
                {
                    for (int h = 0; h < thisSidesList.Count; h++)
                    {
                        if (totalShipsShowingOnThisSide >= 2) break;
                        thisFlagship = thisSidesList[h];
                        if (thisFlagship.IsCompletelyHiddenAndDisabled)
                        {
                            totalShipsShowingOnThisSide++;
                            thisFlagship.IsCompletelyHiddenAndDisabled = false;
                        }
                    }
                }
            }
        }
        //always clear so that we don't inadvertently leave the sim with a non-sim reference
        for (int ct = 0; ct < workingFlagshipSides.Count; ct++)
        {
            workingFlagshipSides[ct].Clear();
        }
    }

    #region Auto-resolve
    /// <summary>
    /// The fight must be settled within this many rounds for auto-resolve to be offered.
    /// </summary>
    private const int AUTORESOLVE_MAX_ROUNDS = 30;
    /// <summary>
    /// Resolves the rest of the fight at once from every side's auto-resolve values (see
    /// CombatSide.SetAutoResolveStartingValuesNonSim). The player and every side not hostile to
    /// the player stand against the sides hostile to the player; under DestroySpecificTargets the
    /// sides holding the targets (the ship types the scenario's victory conditions name) are
    /// fought too. Each round the player's group takes AUTORESOLVE_AMOUNT_TO_REMOVE_VIA_ATTACKER of
    /// its strength off the enemy, then the enemy takes AUTORESOLVE_AMOUNT_TO_REMOVE_VIA_DEFENDER
    /// of its strength off the player's group (see AutoResolve_DealDamage). The player's group
    /// wins by beating the enemy within AUTORESOLVE_MAX_ROUNDS, or, under
    /// LoiterACertainAmountOfTime, by still standing after the scenario's turns to loiter. Under
    /// KillEnemiesAndWithdrawIfGoingToDie a lost fight is a withdrawal instead; under the other
    /// rules it cannot be auto-resolved. Unless DoPredictionOnly is set, a possible outcome is
    /// applied: on a win every enemy ship is destroyed once the enemy is beaten, except that under
    /// Docking the targets are captured instead, a loiter run logs its deliveries, and the
    /// flagship takes its share of the losses; on a withdrawal the player starts withdrawing.
    /// Either way the kills, credit, rescued pilots and influence losses of the rounds fought are
    /// credited as a fight by hand credits them. Returns the summary shown to the player.
    /// </summary>
    public string CalculateAutoResolveResultsNonSim(bool DoPredictionOnly, out bool CanBeDone)
    {
        CanBeDone = false;
        if (PlayerShip == null || GetPlayerSide() == null)
            return "";

        ScenarioTypeData scenario = Scenario.GetData();
        AutoResolveRules rules = scenario.AutoResolveRules;
        List<ShipType> targetTypes = new List<ShipType>();
        for (int i = 0; i < scenario.StandardVictoryConditions.Count; i++)
            targetTypes.AddRange(scenario.StandardVictoryConditions[i].RelatedShipTypes);

        List<Ship> shipsToSlowlyDestroy = new List<Ship>();
        List<Ship> spyProbes = new List<Ship>();
        List<CombatSide> playerGroup = new List<CombatSide>();
        List<CombatSide> enemies = new List<CombatSide>();
        CombatSide playerSide = GetPlayerSide();
        DoForSides(delegate (CombatSide side)
        {
            side.SetAutoResolveStartingValuesNonSim(shipsToSlowlyDestroy, spyProbes);
            bool holdsTarget = false;
            if (rules == AutoResolveRules.DestroySpecificTargets && side != playerSide)
                side.DoForShips(delegate (Ship ship)
                {
                    if (targetTypes.Contains(ship.Design.TypeData.Type))
                        holdsTarget = true;
                });
            if (holdsTarget || side.GetIsHostileTowards(playerSide) || playerSide.GetIsHostileTowards(side))
                enemies.Add(side);
            else
                playerGroup.Add(side);
        });

        int maxRounds = rules == AutoResolveRules.LoiterACertainAmountOfTime ? scenario.AutoResolve_GetNumberOfTurnsHasToLoiter() : AUTORESOLVE_MAX_ROUNDS;
        Dictionary<CombatSide, double> killsByPlayerOn = new Dictionary<CombatSide, double>();
        int rounds = 0;
        while (AutoResolve_GetStrength(enemies) > 0 && AutoResolve_GetStrength(playerGroup) > 0 && rounds < maxRounds)
        {
            rounds++;
            AutoResolve_DealDamage(playerGroup, enemies, AUTORESOLVE_AMOUNT_TO_REMOVE_VIA_ATTACKER, playerSide, killsByPlayerOn);
            if (AutoResolve_GetStrength(enemies) <= 0)
                break;
            AutoResolve_DealDamage(enemies, playerGroup, AUTORESOLVE_AMOUNT_TO_REMOVE_VIA_DEFENDER, playerSide, killsByPlayerOn);
        }

        bool enemyBeaten = AutoResolve_GetStrength(enemies) <= 0;
        bool playerWins = AutoResolve_GetStrength(playerGroup) > 0 && (enemyBeaten || rules == AutoResolveRules.LoiterACertainAmountOfTime);
        bool playerWithdraws = !playerWins && AutoResolve_GetStrength(playerGroup) <= 0 &&
            rules == AutoResolveRules.KillEnemiesAndWithdrawIfGoingToDie;
        CanBeDone = playerWins || playerWithdraws;

        // The share of the player side's strength lost, which the flagship takes as hull damage.
        double lostPortion = playerSide.AutoResolve_FightingStrengthAtStart <= 0 ? 1 :
            1 - (playerSide.AutoResolve_FightingStrengthRemaining / playerSide.AutoResolve_FightingStrengthAtStart);
        if (lostPortion < 0) lostPortion = 0;
        if (lostPortion > 1) lostPortion = 1;
        int hullPercentLost = Mathf.RoundToInt((float)(lostPortion * 100));

        if (!DoPredictionOnly && CanBeDone)
        {
            if (playerWins)
            {
                if (rules == AutoResolveRules.Docking)
                    DoForShips(delegate (Ship ship)
                    {
                        if (targetTypes.Contains(ship.Design.TypeData.Type))
                            ship.IsCaptured = true;
                    });
                List<Ship> toDestroy = new List<Ship>();
                if (enemyBeaten)
                    for (int i = 0; i < enemies.Count; i++)
                        enemies[i].DoForShips(delegate (Ship ship)
                        {
                            if (!ship.IsCaptured)
                                toDestroy.Add(ship);
                        });
                for (int i = 0; i < toDestroy.Count; i++)
                    toDestroy[i].TakeDamage(999999999, null, null, true, false);
                int maxHull = PlayerShip.GetMaxHullStrength();
                int newHullLost = PlayerShip.HullStrengthLost + Mathf.RoundToInt((float)(maxHull * lostPortion));
                if (newHullLost > maxHull - 1)
                    newHullLost = maxHull - 1;
                if (newHullLost > PlayerShip.HullStrengthLost)
                    PlayerShip.HullStrengthLost = newHullLost;
                DeliveriesMade += scenario.AutoResolve_GetNumberOfDeliveriesToLog();
                AutoResolveResult = ContractConclusionType.Won;
            }
            else
            {
                IsPlayerWithdrawing = true;
                AutoResolveResult = ContractConclusionType.OverButInconclusive;
            }

            // The tallies of the rounds fought go where the kills of a fight by hand go.
            DoForSides(delegate (CombatSide side)
            {
                int kills = Mathf.RoundToInt((float)side.AutoResolve_TotalKillsByThisSide);
                if (side == playerSide)
                    Stats_KillsByPlayerSide += kills;
                else if (enemies.Contains(side))
                    Stats_KillsByHostileSides += kills;
                else
                    Stats_KillsByNonHostileSides += kills;
                if (scenario.AllowedToRescuePilotsDuringAutoResolve)
                    PlayerRescuedPilotsByRace[side.Race] += side.AutoResolve_CountOfRescuedPilots;
                InfluenceLossFromShootingStuffByRace[side.Race] += (float)side.AutoResolve_TotalInfluencePlayerHasLostViaAutoResolve;
            });
            // Each ship the player kills pays AUTORESOLVE_CREDITS_AMOUNT_TO_GAIN_WHEN_PLAYER_KILLS_SHIP,
            // up to what killing all of that side by hand would pay (nothing where its kills pay none).
            foreach (KeyValuePair<CombatSide, double> pair in killsByPlayerOn)
                CreditGainedInCombat += Mathf.RoundToInt((float)Math.Min(pair.Value * AUTORESOLVE_CREDITS_AMOUNT_TO_GAIN_WHEN_PLAYER_KILLS_SHIP,
                    pair.Key.AutoResolve_Reference_CreditsWouldHaveIf100PercentKilledAll));
            // Marks the fight as auto-resolved for the end-of-combat logic and the results.
            Contract.AddConsequence(ConsequenceType.AutoResolved, false);
        }

        if (playerWins)
            return string.Format(Language.Current.GetValue("AutoResolve_Body_Win"), rounds, hullPercentLost);
        if (playerWithdraws)
            return string.Format(Language.Current.GetValue("AutoResolve_Body_Withdraw"), rounds);
        return string.Format(Language.Current.GetValue("AutoResolve_Body_WouldTakeTooManyTurns"), maxRounds);
    }

    private static double AutoResolve_GetStrength(List<CombatSide> Group)
    {
        double result = 0;
        for (int i = 0; i < Group.Count; i++)
            result += Group[i].AutoResolve_FightingStrengthRemaining;
        return result;
    }

    /// <summary>
    /// One strike: Portion of the attackers' strength comes off the defenders, spread over the
    /// defending sides by their strength. A defending side's loss is worth AutoResolve_ShipKillFactor
    /// ships per point, and lets a pilot escape for every AutoResolve_PilotGrantedEvery points.
    /// The attackers share those kills by their strength; the player side's share also costs the
    /// player AutoResolve_InfluenceLossFactor influence per point, and is added to KillsByPlayerOn.
    /// </summary>
    private static void AutoResolve_DealDamage(List<CombatSide> Attackers, List<CombatSide> Defenders, double Portion,
        CombatSide PlayerSide, Dictionary<CombatSide, double> KillsByPlayerOn)
    {
        double attackersStrength = AutoResolve_GetStrength(Attackers);
        double defendersStrength = AutoResolve_GetStrength(Defenders);
        for (int d = 0; d < Defenders.Count; d++)
        {
            CombatSide defender = Defenders[d];
            double lost = Math.Min(defender.AutoResolve_FightingStrengthRemaining,
                attackersStrength * Portion * defender.AutoResolve_FightingStrengthRemaining / defendersStrength);
            if (lost <= 0)
                continue;
            defender.AutoResolve_FightingStrengthRemaining -= lost;
            double kills = lost * defender.AutoResolve_ShipKillFactor;
            defender.AutoResolve_ProgressTowardGrantedPilot += lost;
            while (defender.AutoResolve_ProgressTowardGrantedPilot >= defender.AutoResolve_PilotGrantedEvery)
            {
                defender.AutoResolve_ProgressTowardGrantedPilot -= defender.AutoResolve_PilotGrantedEvery;
                defender.AutoResolve_CountOfRescuedPilots++;
            }
            for (int a = 0; a < Attackers.Count; a++)
            {
                double share = Attackers[a].AutoResolve_FightingStrengthRemaining / attackersStrength;
                Attackers[a].AutoResolve_TotalKillsByThisSide += kills * share;
                if (Attackers[a] != PlayerSide)
                    continue;
                defender.AutoResolve_TotalInfluencePlayerHasLostViaAutoResolve += lost * share * defender.AutoResolve_InfluenceLossFactor;
                double killsSoFar;
                KillsByPlayerOn.TryGetValue(defender, out killsSoFar);
                KillsByPlayerOn[defender] = killsSoFar + kills * share;
            }
        }
    }
    #endregion
}
