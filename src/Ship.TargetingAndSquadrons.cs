/*
 * Provides a ship's combat queries and actions: finding the nearest ship in each relation,
 * checking distance and overlap, setting minimap flags, counting and launching squadrons, looking
 * up modifiers, rolling panic checks, playing hit sounds, applying capture effects and setting
 * auto-resolve strength. Launching runs through DeploySquadron. It builds a new flock on the
 * ship's side, chooses its behavior and formation and spawns one ship per remaining count. For AI
 * sides it then calls CheckForAIDeploymentChange, which may reorder the queue so a counter type
 * launches next. The queue helpers share one rule: a squadron is waiting when its CurrentCount is
 * above zero and GetIsAlreadyDeployed is false for its index, and the first such squadron is the
 * one being deployed. Several methods reuse tempStatic_ collections that they clear before use,
 * and GetNearestUnBuddiedBuddyable writes each candidate's WorkingInt as a sort key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Steamworks;
using System.Xml.Serialization;
using System.ComponentModel;
using UnityEngine;

public partial class Ship
{
    public Ship GetNearestNeutralCenterpiece()
    {
        // Walks every ship this side is neutral towards and keeps the one at the smallest exact
        // distance. The null check lets the first ship seed closestDistance, and the strict
        // less-than keeps the earlier ship on ties. Returns null when there is no such ship.
        Ship closestShip = null;
        int closestDistance = 0;
        this.Side.DoForShipsIAmNeutralTowards(delegate(Ship other)
        {
            int curDist = Mat.DistanceBetweenPoints(this.WorldLocation.ToZenmevelPoint(), other.WorldLocation.ToZenmevelPoint());
            if (closestShip == null || curDist < closestDistance)
            {
                closestShip = other;
                closestDistance = curDist;
            }
        });
        return closestShip;
    }
    public Ship GetNearestCenterpieceIAmHostileTowards()
    {
        // Same nearest-ship search as above, over the ships this side is hostile towards.
        Ship closestShip = null;
        int closestDistance = 0;
        this.Side.DoForShipsIAmHostileTowards(delegate (Ship other)
        {
            int curDist = Mat.DistanceBetweenPoints(this.WorldLocation.ToZenmevelPoint(), other.WorldLocation.ToZenmevelPoint());
            if (closestShip == null || curDist < closestDistance)
            {
                closestShip = other;
                closestDistance = curDist;
            }
        });
        return closestShip;
    }
    public Ship GetNearestCenterpieceHostileTowardsMe()
    {
        // Same nearest-ship search, over the ships that are hostile to this one; it is driven by
        // the side's own iterator for that relation rather than the one used above.
        Ship closestShip = null;
        int closestDistance = 0;
        this.Side.DoForShipsThatAreHostileToMe(delegate (Ship other)
        {
            int curDist = Mat.DistanceBetweenPoints(this.WorldLocation.ToZenmevelPoint(), other.WorldLocation.ToZenmevelPoint());
            if (closestShip == null || curDist < closestDistance)
            {
                closestShip = other;
                closestDistance = curDist;
            }
        });
        return closestShip;
    }
    public void DoForAllCenterpieceHostileTowardsMe(Ship.ProcessorDelegate Processor)
    {
        // Hands each ship that is hostile to this one straight to Processor, in the order the
        // side's iterator gives.
        this.Side.DoForShipsThatAreHostileToMe(delegate (Ship other)
        {
            Processor(other);
        });
    }
    public int GetDistanceTo(Ship Other, bool DisallowApproximations = false)
    {
        // With DisallowApproximations the exact distance between the two positions is returned;
        // otherwise the faster approximation is used, so two calls on the same pair can differ
        // depending on the flag.
        if (DisallowApproximations)
            return Mat.DistanceBetweenPoints(this.WorldLocation.ToZenmevelPoint(), Other.WorldLocation.ToZenmevelPoint());
        else
            return Mat.ApproxDistanceBetweenPointsFast(this.WorldLocation, Other.WorldLocation, -1);
    }
    /// <summary>
    /// Whether the ship gets a blip on the combat minimap. Not saved: it starts true and is set
    /// again for every shown ship after a load.
    /// </summary>
    public bool ShowsOnMinimap = true;
    /// <summary>
    /// A ship can have a minimap blip only if it is drawn at all.
    /// </summary>
    public bool IsFlaggingEnabled
    {
        get { return !this.Design.TypeData.NeverRenders; }
    }
    /// <summary>
    /// A destroyed ship keeps no minimap blip.
    /// </summary>
    public bool IsFlaggingActive
    {
        get { return !this.GetHasBeenDestroyed(); }
    }
    public void SetFlagOnMap(bool Show)
    {
        // Only records whether a blip is wanted; IsFlaggingEnabled and IsFlaggingActive are
        // separate read-only checks that this setter does not consult.
        this.ShowsOnMinimap = Show;
    }
    /// <summary>
    /// The ship its flock guards, from the flock's AIRelatedShipID; null when there is none.
    /// </summary>
    public Ship TargetToGuard
    {
        get
        {
            if (this.Flock == null || this.Flock.AIRelatedShipID < 0)
                return null;
            return Combat.GetShipByID(this.Flock.AIRelatedShipID);
        }
    }
    /// <summary>
    /// True when this ship overlaps another shown ship (their positioning radii touch). Unless
    /// JustChecking is set, the ship is then moved to random points around where it stood until
    /// it is clear or MaxAttempts is used up; the search radius grows by the starter's
    /// radiusIncreaseEachTime after every collisionAttemptsPerRadiusIncrease tries.
    /// </summary>
    public bool IsColliding(CombatEncounter.ShipCollisionStarter Starter, bool JustChecking, int MaxAttempts)
    {
        // Ships that are never drawn, or are hidden and disabled, take up no room and are never
        // reported as colliding; the same two tests keep them from counting as obstacles in
        // Helper_GetIsOverlappingAnotherShip.
        if (this.Design.TypeData.NeverRenders || this.IsCompletelyHiddenAndDisabled)
            return false;
        if (!Helper_GetIsOverlappingAnotherShip())
            return false;
        if (JustChecking)
            return true;
        // Every retry is drawn around the original spot, not the last point tried, so the ship
        // never ends up further away than the current radius. Example: radiusIncreaseEachTime 50,
        // collisionAttemptsPerRadiusIncrease 3 and MaxAttempts 7 try radius 50 three times, radius
        // 100 three times, then radius 150 once.
        ZenmevelPoint origin = this.WorldLocation.ToZenmevelPoint();
        int radius = Starter.radiusIncreaseEachTime;
        int attemptsAtThisRadius = 0;
        for (int attempt = 0; attempt < MaxAttempts; attempt++)
        {
            this.SetWorldLocation(origin.GetRandomPointWithinDistance(World.Instance.CombatRandom, 0, radius).ToVector2());
            if (!Helper_GetIsOverlappingAnotherShip())
                break;
            attemptsAtThisRadius++;
            if (attemptsAtThisRadius >= Starter.collisionAttemptsPerRadiusIncrease)
            {
                attemptsAtThisRadius = 0;
                radius += Starter.radiusIncreaseEachTime;
            }
        }
        // Returns true because an overlap was found on entry, whether or not a later move cleared
        // it; when every attempt fails the ship stays at the last random point tried.
        return true;
    }
    private bool Helper_GetIsOverlappingAnotherShip()
    {
        bool overlapping = false;
        // Two ships overlap when the exact distance between their centers is below the sum of both
        // positioning radii; for example, radii 30 and 45 overlap under 75. Once overlapping is
        // set, every remaining callback returns at once.
        Combat.DoForShips(delegate (Ship other)
        {
            if (overlapping || other == this)
                return;
            if (other.Design.TypeData.NeverRenders || other.IsCompletelyHiddenAndDisabled)
                return;
            if (this.GetDistanceTo(other, true) < this.Design.TypeData.CollisionRadiusPositioning + other.Design.TypeData.CollisionRadiusPositioning)
                overlapping = true;
        });
        return overlapping;
    }
    /// <summary>
    /// Starts the ship's targeting from nothing: no attack offset yet, so the first one is picked
    /// on the first step, and, for a flock's lead, no combat target.
    /// </summary>
    public void InitializeTargeting()
    {
        this.AttackTargetOffset = ZenmevelPoint.ZeroZeroPoint;
        this.TimeUntilNextAttackTargetOffset = 0;
        if (this.Flock != null && this.Flock.GetLeadShip() == this)
            this.Flock.CombatTargetID = -1;
    }
    /// <summary>
    /// True when Point is within Range of this ship, or, with UseSetMovement and movement set for
    /// the coming turn, within Range of any of the ship's waypoints. Points further than MaxRange
    /// from the ship are never counted.
    /// </summary>
    public bool IsWithinTurnAdjustedDistance(Vector2 Point, float Range, float MaxRange, bool UseSetMovement)
    {
        // Example: Range 300 and MaxRange 800. A point 500 away is out of direct range, but it
        // still counts when one of the player's set waypoints lies within 300 of it. MaxRange is
        // tested first, so a point 900 away is rejected even if a waypoint sits on it.
        int distance = this.WorldLocation.GetDistanceTo(Point, false);
        if (distance > MaxRange)
            return false;
        if (distance <= Range)
            return true;
        // Only the player ship uses set movement; every other ship, and the player ship in a turn
        // with no movement set, is judged from its current position alone.
        if (!UseSetMovement || this != Combat.PlayerShip || !Combat.NextTurn_HasSetMovement)
            return false;
        for (int i = 0; i < Combat.NextTurn_TargetMovementLocations.Count; i++)
        {
            if (Combat.NextTurn_TargetMovementLocations[i].GetDistanceTo(Point, false) <= Range)
                return true;
        }
        return false;
    }
    /// <summary>
    /// How many squadrons this ship would launch now, with the counts behind it: CurrentAmmo is
    /// the ships still held back, NotDeployed the squadrons waiting in the queue and Deployed
    /// those already out. One squadron launches at a time; ExtraLaunches asks for more, up to
    /// what is waiting.
    /// </summary>
    public int GetAppropriateKickOutNumber(int ExtraLaunches, out int CurrentAmmo, out int NotDeployed, out int Deployed)
    {
        // Empty squadrons are skipped entirely, so they count neither as deployed nor as waiting.
        CurrentAmmo = 0;
        NotDeployed = 0;
        Deployed = 0;
        for (int i = 0; i < this.Squadrons.Count; i++)
        {
            Squadron squadron = this.Squadrons[i];
            if (squadron.CurrentCount <= 0)
                continue;
            if (squadron.GetIsAlreadyDeployed(i, this))
                Deployed++;
            else
            {
                NotDeployed++;
                CurrentAmmo += squadron.CurrentCount;
            }
        }
        // Example: three waiting squadrons and ExtraLaunches 1 give 2, and ExtraLaunches 5 is
        // capped at 3. With nothing waiting the base is 0 and any extra is capped to 0.
        int toLaunch = (NotDeployed > 0 ? 1 : 0) + ExtraLaunches;
        if (toLaunch > NotDeployed)
            toLaunch = NotDeployed;
        return toLaunch;
    }
    /// <summary>
    /// Wrapper for callers that only need the launch count; the three counts are discarded.
    /// </summary>
    public int GetAppropriateKickOutNumber(int ExtraLaunches)
    {
        int currentAmmo;
        int notDeployed;
        int deployed;
        return GetAppropriateKickOutNumber(ExtraLaunches, out currentAmmo, out notDeployed, out deployed);
    }
    /// <summary>
    /// The type of the waiting squadron with the most ships, or None when nothing is waiting.
    /// </summary>
    public ShipType GetMostDeployableTemplateShipType()
    {
        ShipType result = ShipType.None;
        int mostShips = 0;
        // Testing CurrentCount <= mostShips before the deployed check skips empty squadrons, since
        // 0 is not above the starting 0, and keeps the earlier squadron on ties. Example: waiting
        // counts 4, 6 and 6 return the type of the first 6.
        for (int i = 0; i < this.Squadrons.Count; i++)
        {
            Squadron squadron = this.Squadrons[i];
            if (squadron.CurrentCount <= mostShips)
                continue;
            if (squadron.GetIsAlreadyDeployed(i, this))
                continue;
            mostShips = squadron.CurrentCount;
            result = squadron.Type;
        }
        return result;
    }

    public bool GetIsSelected()
    {
        return Game.Instance.SelectedShipIDs.Contains(this.PrimaryKeyID);
    }
    public bool GetIsCurrentTargetOfPlayer()
    {
        if (World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn > 0)
            return false;//we're fading into the computer turn; do not show this
        if (!World.Instance.CurrentCombat.NextTurn_HasSetMovement)
            return false; //we can't really show this if we don't know what the current set movement is, after all
        if (World.Instance.CurrentCombat.NextTurn_PlayerAttackMode != PlayerAttackMode.SelectedTargets)
            return false; //only relevant if just shooting at specific ships
        return World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Contains(this);

    }
    public bool GetHasMouseOver()
    {
        return Game.Instance.ShipBeingHoveredOver == this;
    }
    public void RenderAttackRange(UnityRenderer R)
    {
        // The shared scratch list is cleared before the systems add to it and again afterwards, so
        // nothing from one ship's drawing carries into the next call.
        tempStatic_RenderAttackRange.Clear();
        for (int i = 0; i < Systems.Count; i++)
            this.Systems[i].RenderAttackRange(R, tempStatic_RenderAttackRange, false);
        tempStatic_RenderAttackRange.Clear();
    }
    public void DebugRenderCollisionRanges(UnityRenderer R)
    {
        // Draws the three radii from the ship's type data in fixed colors: positioning (the one
        // used for overlap), mouse and shot.
        this.Helper_DrawDebugCollisionCircle(R, this.Design.TypeData.CollisionRadiusPositioning, ColorMath.LightBlue);
        this.Helper_DrawDebugCollisionCircle(R, this.Design.TypeData.CollisionRadiusMouse, ColorMath.LightYellow);
        this.Helper_DrawDebugCollisionCircle(R, this.Design.TypeData.CollisionRadiusShot, ColorMath.LightRed);
    }
    private void Helper_DrawDebugCollisionCircle(UnityRenderer R, int Radius, Color color)
    {
        // Radius divided by 150 gives the scale applied to Circle150's image, and the current zoom
        // then multiplies it; for example, radius 75 at zoom 2 draws at scale 1.
        float scaled = Radius / 150f;
        {
            scaled *= Game.Instance.Zoom;
        }
        // Converts the world position to cursor-space coordinates, and the image is drawn centered
        // there.
        ZenmevelPoint point = Game.Instance.PointToCursor( this.WorldLocation.ToZenmevelPoint() );
        R.DrawImageScaled(Circle.Circle150.Image, point.X, point.Y, color, ShaderType.Normal, Circle.RotationDegreesFloatNonSim, 0, scaled, DrawFrom.CenterScreen, DrawLayer.Combat_AttackRangesUnsorted);
    }

    public void DeploySquadrons()
    {
        // Launches every squadron in list order as a beginning-of-combat deployment; an empty
        // squadron still gets a new flock but spawns no ships.
        for (int i = 0; i < Squadrons.Count; i++)
            this.DeploySquadron(Squadrons[i], true);
    }

    public void DeploySquadron(Squadron Squadron, bool IsBeginningOfCombatDeployment)
    {
        // A hidden and disabled ship launches nothing and leaves the queue and timers untouched.
        if (this.IsCompletelyHiddenAndDisabled)
            return;

        // This index is stamped on every spawned ship as SquadronIndex, which GetInSameSquadronAs
        // and DoOnPowerUpCaptureLogic use to find the squadron's ships again.
        int squadronIndex = this.Squadrons.IndexOf(Squadron);

        ShipSystemType replacementCard = ShipSystemType.None;



        // When several modifiers grant an escort card, each one draws again and the last draw
        // wins; with none, replacementCard stays None and the spawned ships keep their systems.
        Squadron.DoForModifiers(delegate (ShipModifierTypeData modifier)
        {
            if (modifier.GivesEscortWithReplacementCard)
                replacementCard = ShipTypeData.EscortReplacementCards[World.Instance.CombatRandom.Next(0, ShipTypeData.EscortReplacementCards.Count)];
        });


        // Behavior choice, in order. Sides flagged to guard their own targets always buddy, and
        // the player side always attacks. Any other side attacks on a 50% roll when another
        // non-player side is hostile. Failing that, it buddies the nearest unbuddied candidate, or
        // attacks on a 90% roll if such a hostile side exists. Otherwise it attacks only while
        // friendly attacker flocks are fewer than hostile flocks, and guards the perimeter if not.
        Flock flock = this.Side.GetNewFlock();
        bool buddyMe = false;
        if ( this.Side.ScenarioFlags[SideScenarioFlag.FocusesOnDefendingOwnSideGuardTargets] )
        {
            buddyMe = true;
            flock.Behavior = FlockBehaviorType.Buddy;
        }
        if ( !buddyMe )
        {
            if (this.Side.SideType == CombatSideType.Player)
            {
                flock.Behavior = FlockBehaviorType.Attacker;
            }
            else
            {
                bool hasHostileNonPlayerSide = false;
                // Looks for any side, other than this one and the player's, that this side is
                // hostile towards; hostility towards the player alone does not count here.
                Combat.DoForSides(delegate (CombatSide other)
                {
                    if (other == this.Side || other.SideType == CombatSideType.Player)
                        return;
                    if (this.Side.GetIsHostileTowards(other))
                        hasHostileNonPlayerSide = true;
                });
                if (hasHostileNonPlayerSide && World.Instance.CombatRandom.Next(0, 100) < 50)
                {
                    flock.Behavior = FlockBehaviorType.Attacker;
                }
                else
                {
                    Ship buddyTarget = this.GetNearestUnBuddiedBuddyable();
                    if (buddyTarget != null)
                    {
                        flock.Behavior = FlockBehaviorType.Buddy;
                        // Linking the flock raises the target's BuddyFlockCount, and
                        // GetNearestUnBuddiedBuddyable only offers a lead ship while that count is
                        // zero or below.
                        flock.AIRelatedShipID = buddyTarget.PrimaryKeyID;
                        buddyTarget.BuddyFlockCount++;
                    }
                    else
                    {
                        if (hasHostileNonPlayerSide && World.Instance.CombatRandom.Next(0, 100) < 90)
                        {//we want to have most armada do at least something MOSTLY productive
                            flock.Behavior = FlockBehaviorType.Attacker;
                        }
                        else
                        {
                            int neededAttackSquadrons = 0;
                            int currentAttackSquadrons = 0;
                            // Each hostile flock counts as one needed attacker; for example, with
                            // 3 hostile flocks and 2 friendly attacker flocks this flock attacks,
                            // while with 3 friendly attackers it guards the perimeter.
                            this.Side.DoForFlocksThatAreHostileToMe(delegate (Flock otherFlock)
                            {
                                neededAttackSquadrons++;
                            });
                            this.Side.DoForFlocksThatAreFriendlyToMe(delegate (Flock otherFlock)
                            {
                                if (otherFlock.Behavior == FlockBehaviorType.Attacker)
                                    currentAttackSquadrons++;
                            });
                            if (currentAttackSquadrons < neededAttackSquadrons)
                            {
                                flock.Behavior = FlockBehaviorType.Attacker;
                            }
                            else
                            {
                                flock.Behavior = FlockBehaviorType.PerimeterGuard;
                            }
                        }
                    }


                }
            }
        }



        ZenmevelRandomDrawBag<FlockFormationType> bag = new ZenmevelRandomDrawBag<FlockFormationType>();
        // Types with strafing time that are not flagships get one of the three moving formations;
        // all other types get Calm or Diamond, each added with weight 1.
        if (ShipTypeExtensionMethods.GetData(Squadron.Type).StrafingTime > 0 && !Squadron.Type.GetData().IsFlagshipType)
        {
            bag.AddItem(FlockFormationType.Orbiting, 1);
            bag.AddItem(FlockFormationType.FollowTheLeader, 1);
            bag.AddItem(FlockFormationType.Ring, 1);
        }
        else
        {
            bag.AddItem(FlockFormationType.Calm, 1);
            bag.AddItem(FlockFormationType.Diamond, 1);
        }
        flock.Formation = bag.PickRandomItemAndReplace(World.Instance.CombatRandom);

        // One ship is created for each ship left in the squadron. Each ship whose squadron has no
        // set pilot type draws its own random pilot for the race, so one squadron can mix pilots.
        for (int i = 0; i < Squadron.CurrentCount; i++)
        {
            PilotType s_pilotType = Squadron.PilotType;
            if (s_pilotType == PilotType.None)
                s_pilotType = PilotTypeData.GetRandomPilotTypeForRace(this.Design.CreatedByRace);

            Ship ship = Ship.CreateNewOnServerOnly(flock, Squadron.Type, s_pilotType, GetArmadaIfAny());
            ship.DeployedByShipID = this.PrimaryKeyID;
            ship.DeployedOnTurn = Combat.CurrentTurn;
            ship.PilotType = s_pilotType;
            ship.SquadronIndex = squadronIndex;
            // At the start of combat, ships are scattered 100 to 200 units around the launcher.
            // Later launches appear on the launcher itself and fade in, taking 2.25 seconds when
            // it is an InvisibleSpot instead of 0.75.
            if ( IsBeginningOfCombatDeployment )
            {
                ship.SetWorldLocation(Mat.GetRandomPointFromCircleCenter( World.Instance.CombatRandom, this.WorldLocation.ToZenmevelPoint(), 100, 200 ).ToVector2() );
            }
            else
            {
                ship.SetWorldLocation(this.WorldLocation);
                if (Design.TypeData.Type == ShipType.InvisibleSpot)
                    ship.RemainingFadeInTime = 2.25f;
                else
                {
                    ship.RemainingFadeInTime = 0.75f;
                }
            }
            // The card takes over the first system slot, or becomes the only system when the ship
            // has none.
            if (replacementCard != ShipSystemType.None)
            {
                if (ship.Systems.Count > 0)
                    ship.Systems[0] = ShipSystem.Create(ship, replacementCard);
                else
                    ship.Systems.Add(ShipSystem.Create(ship, replacementCard));
            }
        }

        // After an AI launch, CheckForAIDeploymentChange may move a counter squadron to the front
        // of what is still waiting.
        if (this.Side.SideType != CombatSideType.Player) //don't allow it to change it immediately for the player
            this.CheckForAIDeploymentChange();

        // Resets the combat-wide count of whole seconds since any ship last launched a squadron.
        Combat.TotalFullSecondsElapsedSinceLastSquadronDeployment = 0;


        //now see if we can replace current armada
        if ( this.Side.DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted )
        {
            // Once this ship has nothing left waiting, the side's flag is cleared before seeding,
            // so this path seeds at most once per side. The ship's origin armada, if it still
            // resolves, is then seeded at this position with a random pilot type for the side's
            // race.
            if ( this.GetSquadronBeingDeployed() == null )
            {
                this.Side.DeploysRealArmadaAfterUninvolvedSpawnersAreExhausted = false;
                Armada armada = this.GetArmadaIfAny();
                if ( armada != null )
                {
                    Combat.SeedArmada(this.WorldLocation.ToZenmevelPoint(), armada, this.Side, this.Side.Race, PilotTypeData.GetRandomPilotTypeForRace(this.Side.Race), false);
                }
            }
        }
    }
    public Ship GetNearestUnBuddiedBuddyable()
    {
        // The shared list is cleared on entry and again after the pick, so it holds no ships
        // between calls.
        tempStatic_GetNearestUnBuddiedBuddyable.Clear();
        Side.DoForFlocksThatAreFriendlyToMe(delegate (Flock flock)
        {
            // Candidates come only from other friendly non-player flocks whose lead is a flagship
            // type or a civilian goodie.
            if (flock == this.Flock)
                return;
            if (flock.Side.SideType == CombatSideType.Player)
                return;
            Ship flockLead = flock.GetLeadShip();
            if (flockLead == null)
                return;
            if (!flockLead.Design.TypeData.IsFlagshipType && !flockLead.Design.TypeData.IsCivilianGoodie)
                return;
            // A lead is offered only while no flock buddies it. Each candidate's approximate
            // distance is written to its WorkingInt, a field on the ship that the sort below
            // reads.
            if (flockLead.BuddyFlockCount <= 0)
            {
                tempStatic_GetNearestUnBuddiedBuddyable.Add(flockLead);
                flockLead.WorkingInt = this.GetDistanceTo(flockLead, false);
            }
            // When the lead is a guard target, every other ship in its flock is offered too,
            // whatever their buddy counts.
            if (flockLead.AIGuardTarget)
            {
                flock.DoForShips(delegate (Ship ship)
                {
                    if ( ship.PrimaryKeyID != flockLead.PrimaryKeyID )
                    {
                        ship.WorkingInt = this.GetDistanceTo(ship, false);
                        tempStatic_GetNearestUnBuddiedBuddyable.Add(ship);
                    }
                });
            }
        });

        if (tempStatic_GetNearestUnBuddiedBuddyable.Count <= 0)
            return null;

        // Sorting ascending by WorkingInt puts the nearest candidate first; for example, distances
        // 400, 150 and 900 return the ship at 150.
        tempStatic_GetNearestUnBuddiedBuddyable.Sort(delegate (Ship Left, Ship Right)
        {
            return Left.WorkingInt.CompareTo(Right.WorkingInt);
        }
            );
        Ship result = tempStatic_GetNearestUnBuddiedBuddyable[0];
        tempStatic_GetNearestUnBuddiedBuddyable.Clear();

        return result;
    }
    public Armada GetArmadaIfAny()
    {
        // A negative origin ID or armada index means the ship came from no node armada; an index
        // past the node's armada list also gives null rather than an out-of-range lookup.
        if (this.OriginNodeID < 0)
            return null;
        if (this.OriginArmadaIndex < 0)
            return null;
        MetaMapNode node = World.Instance.FindMetaMapNodeByID(this.OriginNodeID);
        if (node == null)
            return null;
        if (this.OriginArmadaIndex >= node.DefenseArmadas.Count)
            return null;
        return node.DefenseArmadas[this.OriginArmadaIndex];
    }

    public void DoForModifiers(ShipModifierTypeData.ProcessorDelegate Processor)
    {
        // Design modifiers come first, shaped by the ship's side and pilot type, then each
        // temporary modifier in list order.
        this.Design.DoForModifiers(this.Side, this.PilotType, Processor);
        for (int i = 0; i < TemporaryModifiers.Count; i++)
            Processor(TemporaryModifiers[i].Modifier.GetData());
    }

    public float GetEffectMagnitude(ShipModifierEffectType Effect)
    {
        // Adds up the magnitude of every matching modifier; for example, matches of 0.1 and 0.25
        // give 0.35, and no match gives 0.
        float result = 0;
        this.DoForModifiers(delegate (ShipModifierTypeData modifier)
        {
            if (modifier.EffectType == Effect)
                result += modifier.Magnitude;
        });
        return result;
    }

    public bool GetHasEffect(ShipModifierEffectType Effect)
    {
        bool foundIt = false;
        // The walk goes on after a match; the result only says whether any modifier had the
        // effect.
        this.DoForModifiers(delegate (ShipModifierTypeData modifier)
        {
            if (modifier.EffectType == Effect)
                foundIt = true;
        });
        return foundIt;
    }

    public int GetSquadronIndexBeingDeployed()
    {
        // Outside combat nothing is being deployed. Otherwise the first squadron that still has
        // ships and is not already out is the next to launch, and empty or deployed squadrons
        // before it are passed over.
        if (Combat == null)
            return -1;
        for (int i = 0; i < this.Squadrons.Count; i++)
        {
            Squadron squadron = this.Squadrons[i];
            if (squadron.CurrentCount <= 0)
                continue;
            if (squadron.GetIsAlreadyDeployed(i, this))
                continue;
            return i;
        }
        return -1;
    }

    public Squadron GetSquadronBeingDeployed()
    {
        if (Combat == null)
            return null;
        int index = this.GetSquadronIndexBeingDeployed();
        // The range check guards the list lookup, so -1 from the index search gives null.
        if (index < 0 || index >= this.Squadrons.Count)
            return null;
        return this.Squadrons[index];
    }

    #region emitting effects

    public void EmitOnDeathParticleEffects()
    {
        if (Combat == null)
            return;

        // Hue variables are set before any effect is created.
        SetHueVariables(false);

        // Profiles are looked up by the ship's scale; a scale whose list is null emits nothing.
        List<NonSimEffectSpawningProfile> profiles = ShipTypeData.OnDeathParticles[Design.TypeData.Scale];
        if (profiles != null)
        {
            for (int i = 0; i < profiles.Count; i++)
            {
                NonSimEffectSpawningProfile profile = profiles[i];
                // Each profile gets its own progress value starting at 0, and whatever
                // CreateEffect writes back to it is discarded.
                float progress = 0f;
                profile.CreateEffect( this, this.WorldLocation.ToZenmevelPoint(),
                    0f,
                    0f,
                    ref progress,
                    profile.ShouldStayRelativeToEntity,
                    false,
                    0f,
                    Game.Instance.GameDeltaTime);
            }
        }
    }

    #endregion
    public int GetAlertRadius()
    {
        // Example: a multiplier of 1.5 gives 384, rounded to the nearest whole number.
        return Mathf.RoundToInt(256f * World.Instance.DifficultyCombat.SpyDroneAlertRadiusMultiplier);
    }


    #region AI related stuff

    public void CheckForAIDeploymentChange()
    {
        if (this.IsCompletelyHiddenAndDisabled)
            return;
        Squadron squadron = GetSquadronBeingDeployed();
        if (squadron == null)
            return;

        // The draw bag is rebuilt from scratch on every call.
        tempStatic_CheckForAIDeploymentChange.Clear();

        // None, at weight 20, means keep the current order; each counter rule below adds weight
        // for a type only when its trigger holds.
        tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.None, 20);
        bool doAtAll = false;

        Ship player = Combat.PlayerShip;
        // First trigger: the player's side has at least two squadrons' worth of interceptors out,
        // and this side has no claymores or pirate lancers at all.
        if (player.Helper_GetSquadronEquivalentsOfDroneTypesOnField(ShipType.Interceptor, ShipType.PirateInterceptor) >= 2)
        {//flak against interceptors
            if (Helper_GetSquadronEquivalentsOfDroneTypesOnField(ShipType.Claymore, ShipType.PirateLancer) <= 0)
                doAtAll = true;
        }

        if (doAtAll)
        {
            // Weight goes to whichever of the paired types this queue can supply. Claymore gets 5
            // if it is queued and 5 more if no PirateLancer is queued, and PirateLancer gets the
            // same in reverse. Example: with only a Claymore waiting, Claymore has 10 against
            // None's 20; with both waiting, each has 5.
            if (Helper_GetHasSquadronInQueue(ShipType.Claymore))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.Claymore, 5);
            if (!Helper_GetHasSquadronInQueue(ShipType.PirateLancer))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.Claymore, 5);
            if (Helper_GetHasSquadronInQueue(ShipType.PirateLancer))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.PirateLancer, 5);
            if (!Helper_GetHasSquadronInQueue(ShipType.Claymore))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.PirateLancer, 5);
        }

        doAtAll = false;
        // Second trigger: any pirate sniper on the player's side, with no interceptors on this
        // side, weights the interceptor pair by the same pairing at 2 per check.
        if (player.Helper_GetSquadronEquivalentsOfDroneTypesOnField(ShipType.PirateSniper) > 0)
        {
            if (Helper_GetSquadronEquivalentsOfDroneTypesOnField(ShipType.Interceptor, ShipType.PirateInterceptor) <= 0)
                doAtAll = true;
        }

        if (doAtAll)
        {
            if (Helper_GetHasSquadronInQueue(ShipType.Interceptor))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.Interceptor, 2);
            if (!Helper_GetHasSquadronInQueue(ShipType.PirateInterceptor))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.Interceptor, 2);
            if (Helper_GetHasSquadronInQueue(ShipType.PirateInterceptor))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.PirateInterceptor, 2);
            if (!Helper_GetHasSquadronInQueue(ShipType.Interceptor))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.PirateInterceptor, 2);
        }

        doAtAll = false;
        // Third trigger: any pirate lancer on the player's side, with no monitors on this side,
        // weights the monitor pair the same way at 2 per check.
        if (player.Helper_GetSquadronEquivalentsOfDroneTypesOnField(ShipType.PirateLancer) > 0)
        {//defendership against lancer
            if (Helper_GetSquadronEquivalentsOfDroneTypesOnField(ShipType.Monitor, ShipType.PirateMonitor) <= 0)
                doAtAll = true;
        }

        if (doAtAll)
        {
            if (Helper_GetHasSquadronInQueue(ShipType.Monitor))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.Monitor, 2);
            if (!Helper_GetHasSquadronInQueue(ShipType.PirateMonitor))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.Monitor, 2);
            if (Helper_GetHasSquadronInQueue(ShipType.PirateMonitor))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.PirateMonitor, 2);
            if (!Helper_GetHasSquadronInQueue(ShipType.Monitor))
                tempStatic_CheckForAIDeploymentChange.AddItem(ShipType.PirateMonitor, 2);
        }

        // Drawing None, or the type that is already next, leaves the queue as it is.
        ShipType newType = tempStatic_CheckForAIDeploymentChange.PickRandomItemAndReplace(World.Instance.CombatRandom);
        if (newType == ShipType.None || newType == squadron.Type)
            return;

        //find the new squadron
        Squadron newSquadron = Helper_GetFirstSquadronOfTypeInQueue(newType);

        // When no waiting squadron of the drawn type exists, the lookup gives null, IndexOf
        // returns -1 and the loop below does not run.
        int newSquadronIndex = this.Squadrons.IndexOf(newSquadron);


        //now shuffle it earlier
        for (int i = newSquadronIndex - 1; i >= 0; i--)
        {
            // Walks back from the chosen squadron, swapping it one slot earlier at each step, and
            // stops at the first squadron that still has ships and is already deployed. Example:
            // [A deployed, B waiting, C chosen] becomes [A, C, B], so C is now the first waiting
            // squadron and launches next.
            Squadron otherSquadron = this.Squadrons[i];
            //if it already has non-zero ships and has been deployed, don't worry about it
            if (otherSquadron.CurrentCount > 0 && otherSquadron.GetIsAlreadyDeployed(i, this) == true)
                return;

            //otherwise, move it down the queue
            this.Squadrons[i + 1] = otherSquadron;
            this.Squadrons[i] = newSquadron;
        }
    }

    #region helpers
    
    /// <summary>
    /// Each matching ship on this ship's side counts as its share of a full squadron, so the
    /// thresholds above (&gt;= 2, &gt; 0) compare against whole squadrons.
    /// </summary>
    public float Helper_GetSquadronEquivalentsOfDroneTypesOnField(params ShipType[] Types)
    {
        // Counts only ships on the side of the ship it is called on, which is why the rules above
        // call it on the player ship for the player's field. Example: with a squadron maximum of
        // 4, six matching ships count as 1.5 squadrons; Math.Max keeps a maximum of 0 from
        // dividing by zero.
        float result = 0;
        this.Side.DoForShips(delegate (Ship ship)
        {
            if (ZenmevelArrayMethods.Contains(Types, ship.Design.TypeData.Type))
                result += 1f / Math.Max(1, ship.Design.GetMaximumShipsInSquadron());
        });
        return result;
    }

    public Squadron Helper_GetFirstSquadronOfTypeInQueue(params ShipType[] Types)
    {
        // Returns the earliest waiting squadron of any listed type, skipping empty and already
        // deployed ones, or null when there is none.
        for (int i = 0; i < Squadrons.Count; i++)
        {
            Squadron squadron = this.Squadrons[i];
            if (!ZenmevelArrayMethods.Contains(Types, squadron.Type))
                continue;

            if (squadron.CurrentCount <= 0)
                continue;
            if (squadron.GetIsAlreadyDeployed(i, this) == true)
                continue;
            return squadron;
        }
        return null;
    }
    public bool Helper_GetHasSquadronInQueue(params ShipType[] Types)
    {
        return Helper_GetFirstSquadronOfTypeInQueue(Types) != null;
    }

    #endregion
    #endregion


    public void DoOnPowerUpCaptureLogic()
    {
        // Each capture effect is checked on its own, so a single type can switch behavior, add EMP
        // turns, cloak the player and grant ships all at once.
        if ( this.Design.TypeData.OnCaptureSwitchesToBehavior != FlockBehaviorType.None)
            this.Flock.Behavior = this.Design.TypeData.OnCaptureSwitchesToBehavior;

        if ( this.Design.TypeData.OnCaptureEMPTurns > 0)
        {
            // EMP turns add to whatever remains, and the three-second whiteout is skipped when
            // reduced visual stimulation is set.
            Combat.EMPTurnsRemaining += this.Design.TypeData.OnCaptureEMPTurns;
            if ( !Game.Instance.GameSettings.ReduceVisualStimulation )
                Game.Instance.WhiteoutSeconds = 3; 
        }

        if ( this.Design.TypeData.OnCaptureAddsXShadowCloakTurns > 0 )
        {
            // The cloak turns go to the player's flagship, whichever ship was captured, and its
            // cloaking type is set to Shadow.
            Combat.PlayerShip.CurrentAnyTypeCloakTurns += this.Design.TypeData.OnCaptureAddsXShadowCloakTurns;
            Combat.PlayerShip.CloakingType = CloakingType.Shadow;
        }

        for ( int i = 0; i < this.Design.TypeData.OnCaptureGrantsShips; i++ )
        {
            // The candidate list is rebuilt for each granted ship and keeps only drop types that
            // have a design and whose expansion is enabled; when none qualify, Interceptor is
            // used.
            List<ShipType> randoms = new List<ShipType>();
            for (int j = 0; j < ShipTypeData.RandomDropsForPlayer.Count; j++)
            {
                ShipTypeData shipData = ShipTypeData.RandomDropsForPlayer[j];

                if (World.Instance.GetDesignOrNull(shipData.Type, RaceType.None) == null)
                    continue;
                if (!World.Instance.GetIsExpansionEnabled(shipData.RelatedExpansion))
                    continue;
                
                randoms.Add(shipData.Type);
            }
            
            ShipType drone = ShipType.Interceptor;
            if (randoms.Count > 0)
                drone = randoms[World.Instance.CombatRandom.Next(0, randoms.Count)];

            Squadron newSquadron = Squadron.Create(drone, PilotType.None, Combat.PlayerShip.Design.CreatedByRace);

            newSquadron.Side = Combat.PlayerShip.Side;
            newSquadron.IsTemporarySquadron = true;
            // The temporary squadron starts full and is appended, so its index is the count
            // captured just above.
            newSquadron.CurrentCount = newSquadron.GetMaximumShipsInSquadron();
            int squadronIndex = Combat.PlayerShip.Squadrons.Count;
            Combat.PlayerShip.Squadrons.Add(newSquadron);
            // Launching with IsBeginningOfCombatDeployment false puts the ships on the flagship
            // with a fade-in. Afterwards, the flagship's ships from this squadron index have their
            // pilot type cleared.
            Combat.PlayerShip.DeploySquadron(newSquadron, false);
            Combat.PlayerShip.Side.DoForShips(delegate (Ship ship)
            {
                if (ship.DeployedByShipID != Combat.PlayerShip.PrimaryKeyID)
                    return;
                if (ship.SquadronIndex != squadronIndex)
                    return;
                ship.PilotType = PilotType.None;
            });
        }
    }

    #region combat evaluation
    public bool GetInSameSquadronAs(Ship Other)
    {
        // A value of -1 in either field means the ship was not launched from a squadron; two ships
        // match only when both the launcher and the squadron index agree.
        if (this.SquadronIndex == -1)
            return false;
        if (Other.SquadronIndex == -1)
            return false;
        if (this.DeployedByShipID == -1)
            return false;
        if (Other.DeployedByShipID == -1)
            return false;
        if (SquadronIndex != Other.SquadronIndex)
            return false;
        if (DeployedByShipID != Other.DeployedByShipID)
            return false;
        return true;
    }
    public ShipSystem GetNthSpecialAbility(int n)
    {
        // n is zero-based and counts only systems with a flagship ability; for example, with
        // systems [gun, ability, gun, ability], n = 1 returns the second ability.
        int workingIndex = 0;
        for (int i = 0; i < Systems.Count; i++)
        {
            ShipSystem ss = Systems[i];
            if (ss.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.None)
                continue;

            if (workingIndex == n)
                return ss;
            workingIndex++;
        }
        return null;
    }
    public void ReplaceNthSpecialAbility(int n, ShipSystemType SystemType)
    {

        // Replaces the system in place so the ability keeps its slot. When there are no more than
        // n abilities, the new system is appended at the end instead.
        int workingIndex = 0;
        for (int i = 0; i < Systems.Count; i++)
        {
            ShipSystem ss = Systems[i];
            if (ss.TypeData.FlagshipAbilityType == PlayerFlagshipAbilityType.None)
                continue;

            if (workingIndex == n)
            {
                Systems.RemoveAt(i);
                Systems.Insert(i, ShipSystem.Create(this, SystemType));
                return;
            }
            workingIndex++;
        }
        //otherwise, just add it
        Systems.Add(ShipSystem.Create(this, SystemType));
    }

    public void PlayOnGotHitSound(bool WasHitByPlayerShip)
    {
        // Living ships other than the player's flagship leave options null and play nothing. For
        // the flagship, the sound set depends on whether shields remain.
        string[] options = null;
        if ( this.GetCurrentHullStrength() > 0 )
        {
            if (this == World.Instance.CurrentCombat.PlayerShip)
            {
                if (this.GetCurrentShieldStrength() > 0)
                    options = playerFlagshipWasHitWithShields;
                else
                    options = playerFlagshipWasHitWithoutShields;
            }
        }
        else
        {
            // Destroyed ships pick a sound set by kind: the player's flagship, one of the listed
            // large or special categories, or any other ship.
            if (this == World.Instance.CurrentCombat.PlayerShip)
                options = playerFlagshipWasDestroyed;
            else if (Design.TypeData.MayBeCenterpiece ||
                Design.TypeData.IsCivilianGoodie ||
                Design.TypeData.IsDefensiveGoodie ||
                Design.TypeData.IsOutpostCategory ||
                Design.TypeData.IsPowerup ||
                Design.TypeData.IsCapturable)
                options = otherGiantShipWasDestroyed;
            else
                options = regularShipWasDestroyed;
        }

        if ( options == null || options.Length == 0 )
            return;
        // A random entry is drawn from the chosen set, and an empty entry plays nothing. When the
        // player's flagship is hit, the volume context is always treated as caused by the player.
        string actualSound = options[Configuration.FrivolousRandom.Next(0, options.Length)];
        if (actualSound == "")
            return;
        Game.Instance.PlaySound(actualSound, Combat.GetContextualSoundMultiplier(this.WorldLocation, this.Side.SideType == CombatSideType.Player, this == World.Instance.CurrentCombat.PlayerShip ? true : WasHitByPlayerShip ));
    }

#endregion

    public bool GetIsInOrderedPosition(FlockOrder Order)
    {
        // Only move orders have a position to be in.
        if (Order.TypeData.Type != FlockOrderType.Move)
            return false;
        // A lone ship that need not stay in motion counts as arrived once it is within its
        // positioning radius of the order point.
        if ( this.Flock.Ships.Count == 1 && !this.Flock.GetShouldStayInMotion() )
        { //single ship flocks are leaders
            int subtr = this.Design.TypeData.CollisionRadiusPositioning;
            if ( this.WorldLocation.GetDistanceTo(Order.RelatedPoint, false) <= subtr )
                return true;
        }
        bool absoluteLocation;
        // Otherwise the flock gives this ship's slot, either as an absolute point or as an offset
        // added to the order point.
        ZenmevelPoint offset = this.Flock.GetOffsetFor(this, Order, out absoluteLocation);
        ZenmevelPoint location = Order.RelatedPoint;
        if (absoluteLocation)
            location = offset;
        else
        {
            location.X += offset.X;
            location.Y += offset.Y;
        }

        // The slot tolerance is the positioning radius plus 60; for example, radius 40 accepts up
        // to 100 units from the slot.
        int subtrMax = this.Design.TypeData.CollisionRadiusPositioning + 60;
        if (this.WorldLocation.GetDistanceTo(location, false) > subtrMax)
            return false;
        return true;
    }

    public bool GetHasAnyWeaponThatThisTargetPassesBasicEligibilityFor(Ship Other)
    {
        // Only plain weapons count: non-weapon systems, systems with no shot type and flagship
        // abilities are skipped, and the first weapon whose basic target tests pass returns true.
        for ( int i = 0; i < this.Systems.Count; i++ )
        {
            ShipSystem system = this.Systems[i];
            if (system.TypeData.Category != ShipSystemCategory.Weapon)
                continue;
            if (system.TypeData.ShotType == ShotType.None)
                continue;
            if (system.TypeData.FlagshipAbilityType != PlayerFlagshipAbilityType.None)
                continue;
            if (system.GetDoesTargetPassBasicEligibilityTests(Other, null, false, false, false))
                return true;
        }
        return false;
    }

    public bool GetIsImmuneToCowardlyFlight()
    {
        // Player ships, flagship types and ships whose top speed is not positive never flee.
        if (Side.SideType == CombatSideType.Player)
            return true;
        if (this.Design.TypeData.IsFlagshipType)
            return true;
        if (this.GetMaxVelocity(false, false) <= 0)
            return true;
        return false;
    }
    public void GoIntoCowardlyFlightMode(Ship TriggeredByShip)
    {
        // Does nothing if the type is immune or the flock already flees or keeps away from the
        // player. Otherwise only this ship leaves its old flock for a new fleeing one, and the
        // rest of the old flock stays behind.
        if (this.Design.TypeData.IsImmuneToCowardlyFlightModeTriggering)
            return;
        if (this.Flock.Behavior == FlockBehaviorType.CowardlyFlight)
            return;
        if (this.Flock.Behavior == FlockBehaviorType.StayAwayFromThePlayer)
            return;
        Flock newFlock = this.Side.GetNewFlock();
        newFlock.Behavior = FlockBehaviorType.CowardlyFlight;
        this.Flock.RemoveShip(this);
        newFlock.AddShip(this);

        //record
        if (TriggeredByShip != null && TriggeredByShip.Side.SideType == CombatSideType.Player)
            StatisticSet.RecordCowardlyFlightTriggeredByPlayer();
    }

    public void PanicCheck_FiredOnByDecloakingShip(Ship TriggeredByShip)
    {
        // Chances are percentages applied before the race's cowardice multiplier: 20, 10, 1 and
        // 0.001 by scale.
        float chance = 0;
        switch (this.Design.TypeData.Scale)
        {
            case ShipScale.Small: chance = 20; break;
            case ShipScale.Medium: chance = 10; break;
            case ShipScale.Large: chance = 1; break;
            case ShipScale.Giant: chance = .001f; break;
            case ShipScale.Unique: return; //unique ships never panic
        }
        InnerPanicCheck(chance, TriggeredByShip);
    }
    private void InnerPanicCheck(float baseChance, Ship TriggeredByShip)
    {
        // The chance scales with the race's cowardice multiplier; a base of 20 with a multiplier
        // of 1.5 gives 30, and the ship flees when a roll from 0 to 100 is not above 30. A chance
        // of 0 or less never triggers.
        if (GetIsImmuneToCowardlyFlight())
            return;
        if (this.Flock.Behavior == FlockBehaviorType.CowardlyFlight)
            return;
        float chance = baseChance * this.Side.Race.GetData().State.GetCowardiceMultiplier();
        if (chance <= 0)
            return;
        if (World.Instance.CombatRandom.NextFloat(0, 100) > chance)
            return;
        GoIntoCowardlyFlightMode(TriggeredByShip);
    }
    public void PanicCheck_NearbyIonCannonOrGolemHitOnAlliedShip(Ship TriggeredByShip)
    {
        // Giant and unique ships skip this check entirely.
        float chance = 0;
        switch (this.Design.TypeData.Scale)
        {
            case ShipScale.Small: chance = 2; break;
            case ShipScale.Medium: chance = .5f; break;
            case ShipScale.Large: chance = .001f; break;
            case ShipScale.Giant:
            case ShipScale.Unique:
                return;
        }
        InnerPanicCheck(chance, TriggeredByShip);
    }
    public void PanicCheck_NeabyNukeDetonation(Ship TriggeredByShip)
    {
        float chance = 0;
        switch (this.Design.TypeData.Scale)
        {
            case ShipScale.Small: chance = 5; break;
            case ShipScale.Medium: chance = 2; break;
            case ShipScale.Large: chance = .01f; break;
            case ShipScale.Giant: chance = .001f; break;
            // Unique leaves the chance at 0, which InnerPanicCheck rejects, so unique ships never
            // panic from a nuke.
            case ShipScale.Unique: break;
        }
        InnerPanicCheck(chance, TriggeredByShip);
    }
    public void PanicCheck_DamagedByShadowShip(Ship TriggeredByShip)
    {
        // Giant and unique ships skip this check; smaller scales use base chances of 1, 0.25 and
        // 0.001.
        float chance = 0;
        switch (this.Design.TypeData.Scale)
        {
            case ShipScale.Small: chance = 1; break;
            case ShipScale.Medium: chance = .25f; break;
            case ShipScale.Large: chance = .001f; break;
            case ShipScale.Giant:
            case ShipScale.Unique:
                return;
        }
        InnerPanicCheck(chance, TriggeredByShip);
    }
    public void PanicCheck_CivilianShipBelow60PercentHull(Ship TriggeredByShip)
    {
        // There is no roll here: an eligible ship that reaches this check always flees.
        if (GetIsImmuneToCowardlyFlight())
            return;
        if (this.Flock.Behavior == FlockBehaviorType.CowardlyFlight)
            return;
        GoIntoCowardlyFlightMode(TriggeredByShip);
    }
    public void RemoveFromGame()
    {
        // The side is told the ship counts as lost when it was destroyed or is fleeing. The
        // partition loop removes entry i and steps back, so it always takes the front entry until
        // the list is empty, removing the ship from each partition it was in.
        this.Side.RemoveShip(this, this.GetHasBeenDestroyed() || this.Flock.Behavior == FlockBehaviorType.CowardlyFlight);
        for (int i = 0; i < PartitionsIAmCurrentlyWithin.Count; i++)
        {
            this.PartitionsIAmCurrentlyWithin[i].Ships.Remove(this);
            this.PartitionsIAmCurrentlyWithin.RemoveAt(i--);
        }
    }
    public bool GetCountsForCombatStats()
    {
        // Types that cannot move and turrets with a seeding frequency are left out of combat
        // stats.
        if (Design.TypeData.MinSpeedMultiplier <= 0)
            return false;
        if (Design.TypeData.TurretWithSeedingFrequency > 0)
            return false;
        return true;
    }

    #region auto resolve
    public void SetAutoResolveStartingValuesNonSim_OnlyForTargetShipsToDestroy()
    {
        if (World.Instance.CurrentCombat == null || World.Instance.CurrentCombat.PlayerShip == null)
            return;

        // The strength is computed from the player flagship's original healthiness, and the totals
        // filled through the ref arguments are not used afterwards. The side's full-strength
        // multiplier is then applied; for example, 1000 times 0.5 gives 500.
        AutoResolve_FightingStrengthRemaining = 0;
        //since we're a enemy ship, don't worry about whether status effects are in play or not, it doesn't change much

        int designCount = 0;
        double totalHullStrength = 0;
        double totalShieldStrength = 0;
        int totalWeaponCount = 0;
        double totalTurretStrength = 0;
        AutoResolve_FightingStrengthRemaining = CombatSide.AutoResolve_GetOriginalHealthinessForShip(
            World.Instance.CurrentCombat.PlayerShip,
            ref designCount,
            ref totalHullStrength,
            ref totalShieldStrength,
            ref totalWeaponCount,
            ref totalTurretStrength);

        //handle distribution
        AutoResolve_FightingStrengthRemaining *= Side.AutoResolve_FullStrengthMultiplier;
    }
    #endregion
}
