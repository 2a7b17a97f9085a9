/*
 * Picks random spawn points for debris and powerups inside the combat's debris spawn radius, and
 * holds assorted per-combat queries: which races may send a radial-scanner pirate, distance-based
 * sound volume, the extra months charged on withdrawal, and objective text. Both seeding paths
 * follow the same pattern: draw a point from World.Instance.CombatRandom, then keep redrawing, up
 * to 50 times, until no ship or debris is too close. For debris, the point also must not sit
 * inside a turret's firing arc. The nested flagship placeholder class writes and reads a name and
 * an ID in a fixed order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Random = UnityEngine.Random;

public partial class CombatEncounter
{

    #region Seeding Debris

    /// <summary>
    /// Draws a starting point anywhere from the combat centre out to the effective spawn radius,
    /// then lets the offset helper validate or replace it; if all retries fail, no debris is
    /// created.
    /// </summary>
    private void Helper_SeedDebris(DebrisTypeData debrisData, bool SeedCluster)
    {
        ZenmevelPoint seedingPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter,
        0, GetEffective_CombatDebrisSpawnRadius());
        bool succeeded;
        seedingPoint = Helper_OffsetDebrisSeedingPointToAvoidCollision(debrisData, seedingPoint, out succeeded);
        if (!succeeded)
            return;
        Debris newDebris = Debris.Create(debrisData.Type, seedingPoint, null, SeedCluster);
    }

    /// <summary>
    /// Returns the last point it tried and sets Succeeded only when that point passes the ship,
    /// debris and turret checks; on failure the returned point is the final unchecked redraw.
    /// </summary>
    public ZenmevelPoint Helper_OffsetDebrisSeedingPointToAvoidCollision(DebrisTypeData debrisData, ZenmevelPoint debrisPoint, out bool Succeeded)
    {
        Succeeded = false;
        // Caps the search at 50 candidate points, so a crowded arena cannot loop forever; each
        // failed candidate costs one attempt.
        int attempts = 50;
        while (attempts > 0)
        {
            // try to get a random seed point that's not too close to already-existing debris
            bool foundCollision = false;
            #region Ship Check

            // The delegate captures debrisPoint and foundCollision as variables, so it sees the
            // current candidate after each redraw, and once a hit is found the remaining ships are
            // skipped cheaply.
            Ship.ProcessorDelegate del = delegate (Ship ship)
            {
                if (foundCollision)
                    return; //we're done by now

                foundCollision = Helper_AdjustSeedingLocationForRequiredDistanceFrom(
                    false, debrisPoint.ToVector2(), ship, debrisData.MinDistFromShips, null);
            };
            // Ships are checked first; the debris and turret passes only run if no ship was too
            // close.
            DoForShips(del);

            #endregion

            #region Debris Check

            if (!foundCollision)
            {
                Debris.ProcessorDelegate del2 = delegate (Debris debris)
                {
                    if (foundCollision)
                        return; //we're done by now

                    foundCollision = Helper_AdjustSeedingLocationForRequiredDistanceFrom(
                        false, debrisPoint.ToVector2(), debris, debrisData.MinDistFromDebris);
                };
                DoForDebris(del2);
            }

            // End Debris Check

            #endregion

            #region Turret check

            if (!foundCollision)
            {
                // Rejects points that would land inside a turret's reach and arc, walking every
                // constellation's turret IDs and breaking out of all three loops at the first hit.
                for (int i = 0; i < Constellations.Count; i++)
                {
                    Constellation c = Constellations[i];
                    for (int j = 0; j < c.TurretIDs.Count; j++)
                    {
                        Ship turret = GetShipByID(c.TurretIDs[j]);
                        // IDs whose ship can no longer be found are skipped rather than treated as
                        // a collision.
                        if (turret == null)
                            continue;

                        // Turrets whose type data has TurretWithSeedingFrequency at or below zero
                        // never block a spawn point.
                        if (turret.Design.TypeData.TurretWithSeedingFrequency <= 0)
                            continue;

                        IReadOnlyList<ShipSystem> systems = turret.Systems;

                        for (int k = 0; k < systems.Count; k++)
                        {
                            ShipSystem s = systems[k];

                            // Systems with a zero-width firing cone are passives and cannot
                            // threaten the point.
                            if (FiringConeExtensionMethods.GetData(s.TypeData.Cone).AngularWidthDegrees <= 0)
                                continue;//skip passives

                            // The attack range is clamped to 800, so a long-range weapon at 1200
                            // only blocks points within 800 of the turret.
                            int distance = s.GetAttackRange(true, false);
                            if (distance > 800)
                                distance = 800; //don't go crazy with this

                            if (debrisPoint.GetDistanceTo(turret.WorldLocation, false) > distance)
                                continue;//too far away to care

                            // Within range, the point still only counts as blocked if it lies
                            // inside this system's firing arc.
                            if (!s.GetIsPointInFiringArc(debrisPoint))
                                continue;

                            //if we're here, we're colliding
                            foundCollision = true;
                            break;
                        }
                        if (foundCollision)
                            break;
                    }
                    if (foundCollision)
                        break;//we're done with this, no need to keep checking
                }
            }

            #endregion

            if (!foundCollision)
            {
                //we've now found a valid point that won't interfere with any ship, constellation, or debris!
                Succeeded = true;
                break;
            }

            // Any hit discards the candidate entirely and draws a fresh one, rather than nudging
            // the old point.
            debrisPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter,
    0, GetEffective_CombatDebrisSpawnRadius());
            attempts--;
        }
        return debrisPoint;
    }


    #endregion

    #region Powerup Shenanigans

    /// <summary>
    /// The succeeded flag from the offset search is not read here, so a powerup ship is created
    /// even after 50 failed attempts. It joins a new flock on the player side, and that flock
    /// starts with the type's starting behaviour.
    /// </summary>
    private Ship Helper_SeedPowerup(CombatEncounter result, ShipTypeData powerupData)
    {
        ZenmevelPoint seedingPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter,
            0, GetEffective_CombatDebrisSpawnRadius());

        bool succeeded;
        seedingPoint = Helper_OffsetPowerupSeedingPointToAvoidCollision(result, powerupData, seedingPoint, out succeeded);
        // The ship is created before it is placed; SetWorldLocation then moves it to the chosen
        // point.
        Ship resultShip = Ship.CreateNewOnServerOnly(result.GetPlayerSide().GetNewFlock(), powerupData.Type, PilotType.None, null);
        resultShip.Flock.Behavior = resultShip.Design.TypeData.StartingBehavior;
        resultShip.SetWorldLocation(seedingPoint.ToVector2());

        return resultShip;
    }

    /// <summary>
    /// Works like the debris version but has no turret pass, and it runs its ship and debris scans
    /// through the passed-in encounter, using the powerup type's own distance requirements.
    /// </summary>
    public ZenmevelPoint Helper_OffsetPowerupSeedingPointToAvoidCollision(CombatEncounter result, ShipTypeData powerupData, ZenmevelPoint powerupPoint, out bool Succeeded)
    {
        Succeeded = false;
        int attempts = 50;
        while (attempts > 0)
        {
            // try to get a random seed point that's not too close to already-existing debris/objects
            bool foundCollision = false;
            #region Ship Check

            Ship.ProcessorDelegate del = delegate (Ship ship)
            {
                if (foundCollision)
                    return; //we're done by now

                foundCollision = Helper_AdjustSeedingLocationForRequiredDistanceFrom(
                    false, powerupPoint.ToVector2(), ship, powerupData.RequiredDistanceFromOtherShips);
            };
            // Iterates the ships of result, not necessarily this instance, so the caller decides
            // which encounter's contents are checked.
            result.DoForShips(del);

            #endregion

            #region Debris Check

            if (!foundCollision)
            {
                Debris.ProcessorDelegate del2 = delegate (Debris debris)
                {
                    if (foundCollision)
                        return; //we're done by now

                    foundCollision = Helper_AdjustSeedingLocationForRequiredDistanceFrom(
                        false, powerupPoint.ToVector2(), debris, powerupData.RequiredDistanceFromDebris);
                };
                result.DoForDebris(del2);
            }

            // End Debris Check

            #endregion

            if (!foundCollision)
            {
                //we've now found a valid point that won't interfere with any ship or debris!
                Succeeded = true;
                break;
            }

            powerupPoint = Mat.GetRandomPointFromCircleCenter(World.Instance.CombatRandom, Configuration.CombatCenter,
    0, GetEffective_CombatDebrisSpawnRadius());
            attempts--;
        }
        return powerupPoint;
    }


    #endregion

    #region Enemy Flagship Setup & Death

    /// <summary>
    /// Holds only a name and an integer ID for an enemy flagship. Instances come from Create or
    /// DeserializeFrom, because the constructor is private.
    /// </summary>
    public class CombatEnemyFlagshipPlaceholder
    {
        public string Name;
        public int ID;
        private CombatEnemyFlagshipPlaceholder()
        {

        }
        public static CombatEnemyFlagshipPlaceholder Create(string Name, int ID)
        {
            CombatEncounter.CombatEnemyFlagshipPlaceholder toReturn = new CombatEnemyFlagshipPlaceholder();
            toReturn.Name = Name;
            toReturn.ID = ID;
            return toReturn;
        }

        /// <summary>
        /// Writes Name and then ID; DeserializeFrom reads a string and then an Int32, so these two
        /// methods must change together to stay compatible. The network and version flags are
        /// accepted but do not change the layout.
        /// </summary>
        public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
        {
            Buffer.AddItem(Name);
            Buffer.AddItem(ID);
        }

        public static CombatEnemyFlagshipPlaceholder DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
        {
            CombatEnemyFlagshipPlaceholder toReturn = new CombatEnemyFlagshipPlaceholder();
            toReturn.Name = InputBuffer.ReadString();
            toReturn.ID = InputBuffer.ReadInt32();
            return toReturn;
        }
    }
    #endregion


    #region RadialScanner Pirate

    private static readonly ZenmevelRandomDrawBag<FlockBehaviorType> tempStatic_EnemyFlagshipBehavior = new ZenmevelRandomDrawBag<FlockBehaviorType>();

    /// <summary>
    /// Returns a shared static list that is cleared and refilled on every call, so a caller that
    /// keeps the result will see it overwritten by the next call.
    /// </summary>
    public List<RaceType> GetRacesEligibleForRadialScannerPirateSpawn()
    {
        tempStatic_GetRacesEligibleForRadialScannerPirateSpawn.Clear();

        World.Instance.DoForRacesMeeting(null,
        delegate (RaceState race)
        {
            // A race qualifies only if it has a pirate base, has no side in this combat yet, and
            // is not the owner of the contract's parent node.
            if (!World.Instance.GetHasPirateBaseOfRace(race.TypeData.Type))
                return; //race doesn't have pirate bases

            if (GetSideForRace(race.TypeData.Type) != null)
                return; //race already has a side in this combat

            if (race.TypeData == RelatedContract.ParentNode.Owner)
                return; //enemy fleets can't be pulled in on top of themselves

            tempStatic_GetRacesEligibleForRadialScannerPirateSpawn.Add(race.TypeData.Type);
        }
        );
        return tempStatic_GetRacesEligibleForRadialScannerPirateSpawn;
    }

    private static readonly List<RaceType> tempStatic_GetRacesEligibleForRadialScannerPirateSpawn = new List<RaceType>();

    #endregion

    /// <summary>
    /// Linear scan that returns the first side whose Race matches, or null when the race is not
    /// fighting here.
    /// </summary>
    public CombatSide GetSideForRace(RaceType Race)
    {
        for (int i = 0; i < Sides.Count; i++)
            if (Sides[i].Race == Race)
                return Sides[i];
        return null;
    }

    /// <summary>
    /// Sounds involving the player's own ship play at full volume. Everything else fades linearly
    /// with distance from the player ship down to a floor: 0.2 for others and 0.3 for the player's
    /// side.
    /// </summary>
    public float GetContextualSoundMultiplier(Vector2 PointSource, bool InvolvesPlayerSide, bool InvolvesPlayerShip)
    {
        if (InvolvesPlayerShip)
            return 1f; //100%!

        float quietestMultiplier = 0.2f; //20% by default
        if (InvolvesPlayerSide)
            quietestMultiplier = 0.3f; // 30% for friendlies

        int distance = PointSource.GetDistanceTo(PlayerShip.WorldLocation);
        if (distance >= 2500)
            return quietestMultiplier;
        // Example: a hostile sound 1250 away gives 0.2 + 0.8 × 1250 / 2500 = 0.6; at 2500 or more
        // it stays at the 0.2 floor.
        return quietestMultiplier + ((1 - quietestMultiplier) * (2500 - distance) / 2500);
    }

    /// <summary>
    /// Starts from the contract type's base extra months. If the scenario enables it, adds up to 12
    /// more months for each hostile ship visited, scaled by how damaged the lead ship of that
    /// ship's flock is.
    /// </summary>
    public float GetExtraSpentMonthsIfWithdrawl()
    {
        float result = RelatedContract.TypeData.NumberOfExtraMonthsToSuperFastForwardAfterIfWithdrawFromContract;

        ScenarioTypeData data = Scenario.GetData();

        if (Convert.ToBoolean(data.PostCombatCostIncreasesBySurvivingEnemyFlagshipHealth))
        {
            CombatSide playerSide = this.GetPlayerSide();

            playerSide.DoForShipsThatAreHostileToMe(delegate (Ship other)
            {
                if (other.Flock == null)
                    return;
                Ship flagship = other.Flock.GetLeadShip();
                if (flagship == null)
                    return;

                // A lead ship at 25% hull adds (1 − 0.25) × 12 = 9 months. The ratio is taken from
                // the lead ship, so every member of a flock contributes its lead's damage.
                result += ((1 - ((float)flagship.GetCurrentHullStrength() / flagship.GetMaxHullStrength())) * 12);
            });
        }

        return result;
    }

    /// <summary>
    /// True as soon as any temporary modifier has the given effect type; duplicates of that effect
    /// change nothing.
    /// </summary>
    public bool GetIsCurrentlyInEffect(CombatModifierEffectType Effect)
    {
        for (int i = 0; i < TemporaryModifiers.Count; i++)
        {
            TemporaryCombatModifierEntry curr = TemporaryModifiers[i];
            if (curr.Modifier.GetData().EffectType != Effect)
                continue;

            return true;
        }

        return false;
    }

    /// <summary>
    /// The setter is a one-way latch. Only a false-to-true change takes effect, and it also resets
    /// TurnsLeftUntilWithdrawSuccessful to zero; later sets, including false, are ignored.
    /// </summary>
    public bool IsPlayerWithdrawing
    {
        get { return this._IsPlayerWithdrawing; }
        set
        {
            if (this._IsPlayerWithdrawing)
                return;
            if (!value)
                return;
            this.TurnsLeftUntilWithdrawSuccessful = 0;
            this._IsPlayerWithdrawing = value;
        }
    }

    /// <summary>
    /// Calls the processor once per side, in list order.
    /// </summary>
    public void DoForSides(CombatSide.ProcessorDelegate Processor)
    {
        for (int i = 0; i < this.Sides.Count; i++)
            Processor.Invoke(this.Sides[i]);
    }

    /// <summary>
    /// Withdrawal is blocked while the current turn is below the scenario's limit. With a limit of
    /// 3, turn 2 is refused and turn 3 is allowed; a limit of zero never blocks.
    /// </summary>
    public bool GetMayWithdraw()
    {
        if (Scenario.GetData().PreventsWithdrawForXTurns > 0
                && Scenario.GetData().PreventsWithdrawForXTurns > CurrentTurn)
            return false;
        return true;
    }


    private static readonly ZenmevelRandomDrawBag<ShipType> tempStatic_PowerupTypes = new ZenmevelRandomDrawBag<ShipType>();

    #region Special Ability Seeding Logic

    private static List<ShipSystemType> workingPotentialSpecialAbilities = new List<ShipSystemType>();
    #endregion

    /// <summary>
    /// Builds a one-line objective summary. The smuggling scenario gets its own localized text
    /// depending on whether deliveries have been made. Other scenarios join the non-empty strings
    /// from the non-standard conditions with commas, then append the standard conditions, joined by
    /// the localized OR text or by commas.
    /// </summary>
    public string GetBriefObjectivesString()
    {
        string s = "";
        ScenarioTypeData scenarioData = Scenario.GetData();
        string tempString = "";
        if (scenarioData.Type == ScenarioType.SmuggleInResistanceFighters)
        {
            // The troop-ship count is used as the number inserted into either localized smuggling
            // message.
            int total = ScenarioCondition.GetCountOfRelatedShips(new ShipType[] { ShipType.TroopShip });
            if (ScenarioCondition.GetIsFulfilled(ScenarioConditionType.DeliveriesMade, false))
                return string.Format(Language.Current.GetValue("ScenarioConditionType_SmuggleInResistanceFighters_Remaining"), total);
            else
                return string.Format(Language.Current.GetValue("ScenarioConditionType_SmuggleInResistanceFighters_AtLeastOne"), total);

        }
        else
        {
            // Fills a shared static working list on ScenarioTypeData, which the loop below reads
            // right away.
            ScenarioTypeData.FillNonStandardConditions(scenarioData.Type);
            for (int i = 0; i < ScenarioTypeData.workingNonStandardVictoryConditions.Count; i++)
            {
                tempString = ScenarioCondition.GetObjectiveString(ScenarioTypeData.workingNonStandardVictoryConditions[i].LeftItem, new ShipType[] { ScenarioTypeData.workingNonStandardVictoryConditions[i].RightItem });
                // Conditions that return an empty string contribute nothing, so no stray
                // separators appear.
                if (tempString != "")
                {
                    if (s != "")
                        s += ", ";
                    s += tempString;
                }
            }
            //go through and do each standard condition, seeing if they return an objective string back
            for (int i = 0; i < scenarioData.StandardVictoryConditions.Count; i++)
            {
                tempString = ScenarioCondition.GetObjectiveString(scenarioData.StandardVictoryConditions[i].Type, scenarioData.StandardVictoryConditions[i].RelatedShipTypes);
                if (tempString != "")
                {
                    // The OR separator is only inserted when something is already in the string,
                    // so its placement depends on what came before, including the non-standard
                    // conditions.
                    if (scenarioData.IsWonWhenAnyVictoryConditionMet)
                    {
                        //OR based
                        if (s != "")
                            s += Language.Current.GetValue("ScenarioCondition_OR");
                    }
                    else
                    {
                        //AND based
                        if (s != "")
                            s += ", ";
                    }
                    s += tempString;
                }
            }
        }


        return s;
    }

    public string GetFullObjectivesString()
    {
        return ""; //no longer used
    }

    public float GetDaysSpentInThisCombat()
    {
        return GetDaysSpentInCombat(CurrentTurn);
    }
    /// <summary>
    /// Each turn counts as half a day after the first, with a three-day minimum. Turn 9 gives (9 −
    /// 1) / 2 = 4 days, while turn 5 gives 2, which is raised to 3.
    /// </summary>
    public static float GetDaysSpentInCombat(int Turn)
    {
        float days = (Turn - 1) / 2.0f;
        if (days < 3)
            days = 3;
        return days;
    }

    /// <summary>
    /// The background image is optional, so this is a no-op when none was loaded.
    /// </summary>
    public void UnloadTextures()
    {
        if (BackgroundImage != null)
            BackgroundImage.UnloadTexture();
    }
}
