/*
 * Describes a constellation as a style plus an ordered list of nodes and turns it into objects in
 * the current combat. AddNode builds the list, and PlaceTemplate walks it. For each node,
 * PlaceTemplate picks a ship or debris type from the node's kind and creates it at a jittered
 * offset from the origin, widening the constellation's radius to cover it. It then chooses a
 * central point that does not overlap the constellations already in the combat. It moves
 * everything there, rotates the whole group by one random angle about that point, and adds the
 * constellation to the combat. All random choices draw from World.Instance.CombatRandom.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


public class ConstellationTemplate
{
    public readonly ConstellationStyle Style;

    public readonly List<ConstellationNode> Nodes = new List<ConstellationNode>();

    private ConstellationTemplate( ConstellationStyle Style )
    {
        this.Style = Style;
    }
    public static ConstellationTemplate Create( ConstellationStyle Style )
    {
        ConstellationTemplate toReturn = new ConstellationTemplate( Style );

        return toReturn;
    }

    #region PlaceTemplate
    /// <summary>
    /// These bags are shared by all calls, so each node case clears its bag before filling it and
    /// again after the draw.
    /// </summary>
    private static readonly ZenmevelRandomDrawBag<ShipType> tempStatic_PlaceTemplate_ShipTypes = new ZenmevelRandomDrawBag<ShipType>();
    private static readonly ZenmevelRandomDrawBag<DebrisType> tempStatic_PlaceTemplate_DebrisTypes = new ZenmevelRandomDrawBag<DebrisType>();
    public void PlaceTemplate( CombatSide EnemySide, RaceType EnemyRace, PilotType OverrideEnemyPilotType, ZenmevelPoint OverrideCenterPoint, bool JustUseOverrideCenterPointAsCombatCenter )
    {
        Constellation toAdd = Constellation.Create();
        // The radius starts at the style's minimum and only grows as nodes are placed farther out.
        toAdd.OverallRadius = this.Style.GetData().MinimumRadius;

        EnemySide.IsConstellationSide = true;

        List<Ship> objectShips = new List<Ship>();
        List<Debris> objectDebris = new List<Debris>();

        for ( int o = 0; o < this.Nodes.Count; o++ )
        {
            ConstellationNode node = this.Nodes[o];
            // Each node's stored offset is jittered by calling GetRandomPointWithinDistance with
            // 10 and 20, so repeated placements of one template differ slightly.
            ZenmevelPoint offset = node.Offset.GetRandomPointWithinDistance( World.Instance.CombatRandom, 10, 20 );

            ShipType shipToPlace = ShipType.None;
            DebrisType debrisToPlace = DebrisType.None;

            switch ( node.TypeData.Type )
            {
                case ConstellationNodeType.Turret:
                    {
                        tempStatic_PlaceTemplate_ShipTypes.Clear();
                        float combatYears = Configuration.GetYearsForSolarMonths( World.Instance.SolarMonths );
                        // A ship type counts as a turret candidate only if it has a positive
                        // seeding frequency, a design for the enemy race, and a year range that
                        // contains the current combat year. For example, in year 3 a type with a
                        // MinYearCanAppear of 5 is skipped. The loop starts at SpyProbe, so types
                        // before it are never considered.
                        for ( ShipType type = ShipType.SpyProbe; type<ShipType.Length; type++ )
                        {
                            if ( type.GetData().TurretWithSeedingFrequency <= 0 )
                                continue;
                            if ( World.Instance.GetDesignOrNull( type, EnemyRace ) == null )
                                continue;
                            if ( type.GetData().MinYearCanAppear > combatYears || type.GetData().MaxYearCanAppear < combatYears )
                                continue;

                            tempStatic_PlaceTemplate_ShipTypes.AddItem( type, type.GetData().TurretWithSeedingFrequency );
                        }

                        // If no type qualifies, shipToPlace stays None and this node places
                        // nothing, though its offset still widens the radius below.
                        if ( tempStatic_PlaceTemplate_ShipTypes.GetHasItems() )
                            shipToPlace = tempStatic_PlaceTemplate_ShipTypes.PickRandomItemAndReplace( World.Instance.CombatRandom );
                        tempStatic_PlaceTemplate_ShipTypes.Clear();
                    }
                    break;

                case ConstellationNodeType.Asteroid:
                    {
                        tempStatic_PlaceTemplate_DebrisTypes.Clear();
                        // Every asteroid type gets the same weight of 1.
                        for ( int i = 0; i < DebrisTypeData.Asteroids.Count; i++ )
                            tempStatic_PlaceTemplate_DebrisTypes.AddItem( DebrisTypeData.Asteroids[i].Type, 1 );

                        if ( tempStatic_PlaceTemplate_DebrisTypes.GetHasItems() )
                            debrisToPlace = tempStatic_PlaceTemplate_DebrisTypes.PickRandomItemAndReplace( World.Instance.CombatRandom );
                        tempStatic_PlaceTemplate_DebrisTypes.Clear();
                    }
                    break;

                case ConstellationNodeType.ShipOfASpecificSort:
                    shipToPlace = node.RelatedShipType;
                    break;

                case ConstellationNodeType.Powerup:
                    {
                        tempStatic_PlaceTemplate_ShipTypes.Clear();
                        // Every powerup type gets equal weight, with no race or year filter.
                        for ( ShipType type = ShipType.SpyProbe; type < ShipType.Length; type++ )
                        {
                            if ( !type.GetData().IsPowerup )
                                continue;
                            tempStatic_PlaceTemplate_ShipTypes.AddItem( type, 1 );
                        }

                        if ( tempStatic_PlaceTemplate_ShipTypes.GetHasItems() )
                            shipToPlace = tempStatic_PlaceTemplate_ShipTypes.PickRandomItemAndReplace( World.Instance.CombatRandom );
                        tempStatic_PlaceTemplate_ShipTypes.Clear();
                        
                    }
                    break;
            }

            // Offsets are relative to the constellation's centre at this stage, so the distance
            // from the zero point is the node's distance from the centre. A node 500 out raises a
            // smaller radius to 500.
            int distance = ZenmevelPoint.ZeroZeroPoint.GetDistanceTo( offset, false );
            if ( toAdd.OverallRadius < distance )
                toAdd.OverallRadius = distance;

            if ( shipToPlace != ShipType.None )
            {
                // A PilotType of None in the override means no override, so a random pilot for the
                // enemy race is chosen.
                PilotType pilotType = OverrideEnemyPilotType;
                if ( pilotType == PilotType.None )
                    pilotType = PilotTypeData.GetRandomPilotTypeForRace( EnemyRace );

                CombatSide side;
                // Powerups are given to the player's side, and every other ship goes to the enemy
                // constellation side.
                if ( shipToPlace.GetData().IsPowerup )
                    side = World.Instance.CurrentCombat.GetPlayerSide();
                else
                    side = EnemySide;

                Ship equivShip = Ship.CreateNewOnServerOnly( side.GetNewFlock(), shipToPlace, pilotType, null );
                // The ship is placed at its relative offset for now and is moved to the real
                // centre after the centre is chosen.
                equivShip.SetWorldLocation( offset.X, offset.Y );
                equivShip.CurrentAngleRadians = Mat.DegreesToRadiansD( node.RotationAngleDegrees );
                if ( equivShip.Design.TypeData.IsPowerup )
                    equivShip.Flock.Behavior = equivShip.Design.TypeData.StartingBehavior;

                // The first node's ship becomes the central ship whatever its type. Later ships
                // are recorded as turrets only if their type has a positive seeding frequency.
                if ( o == 0 )
                {
                    toAdd.CentralShipID = equivShip.PrimaryKeyID;
                }
                else
                {
                    if ( equivShip.Design.TypeData.TurretWithSeedingFrequency > 0 )
                        toAdd.TurretIDs.Add( equivShip.PrimaryKeyID );
                }

                objectShips.Add( equivShip );
            }
            else if ( debrisToPlace != DebrisType.None )
            {
                Debris debris = Debris.Create( debrisToPlace, offset, null, false );
                debris.CurrentAngleRadians = Mat.DegreesToRadiansD( node.RotationAngleDegrees );
                objectDebris.Add( debris );
            }
        }

        int spacingGoal = 300;

        // When the override point is used as the combat centre, CentralPoint is not copied from
        // it. The random search below then places the constellation around that point instead.
        if ( !JustUseOverrideCenterPointAsCombatCenter )
            toAdd.CentralPoint = OverrideCenterPoint;

        // Random placement is centred on the override point only when it is to be used as the
        // combat centre and is not the zero point. Otherwise it is centred on
        // Configuration.CombatCenter.
        ZenmevelPoint actualOverrideCenterPoint = ( JustUseOverrideCenterPointAsCombatCenter && OverrideCenterPoint != ZenmevelPoint.ZeroZeroPoint )
            ? OverrideCenterPoint : Configuration.CombatCenter;

        // A zero central point means no fixed spot was given, so one is searched for at random.
        if ( toAdd.CentralPoint == ZenmevelPoint.ZeroZeroPoint )
        {
            toAdd.CentralPoint = actualOverrideCenterPoint.GetRandomPointWithinDistance( World.Instance.CombatRandom, spacingGoal - 900, spacingGoal );

            int tries = 10;
            bool anyOverlaps;

            while ( true )
            {
                anyOverlaps = false;
                // Two constellations overlap when their centres are closer than the sum of their
                // radii. One clash is enough to reject the candidate point.
                for ( int r = 0; r < World.Instance.CurrentCombat.Constellations.Count; r++ )
                {
                    Constellation c = World.Instance.CurrentCombat.Constellations[r];
                    if ( toAdd.CentralPoint.GetDistanceTo( c.CentralPoint, false ) >= toAdd.OverallRadius + c.OverallRadius )
                        continue;

                    anyOverlaps = true;
                    break;
                }

                if ( !anyOverlaps )
                    break;

                // After every 10 failed tries, the upper bound of the search distance grows by 100
                // (300, then 400, then 500), so crowded combats push new constellations farther
                // out.
                tries--;
                if ( tries <= 0 )
                {
                    tries = 10;
                    spacingGoal += 100;
                }

                toAdd.CentralPoint = actualOverrideCenterPoint.GetRandomPointWithinDistance( World.Instance.CombatRandom, spacingGoal - 900, spacingGoal );
            }
        }

        // This moves each ship from its relative offset to the chosen centre plus that offset.
        for ( int i = 0; i < objectShips.Count; i++ )
        {
            objectShips[i].SetWorldLocation( objectShips[i].WorldLocation.x + toAdd.CentralPoint.X,
                    objectShips[i].WorldLocation.y + toAdd.CentralPoint.Y );
        }
        for ( int i = 0; i < objectDebris.Count; i++ )
        {
            // Debris is moved to centre plus its offset, like the ships.
            objectDebris[i].SetWorldLocation( objectDebris[i].WorldLocation.x + toAdd.CentralPoint.X,
                    objectDebris[i].WorldLocation.y + toAdd.CentralPoint.Y );
        }

        // One random angle between 0 and 2π is shared by every object, so the shape keeps its
        // layout and only turns as a whole.
        float rotationDelta = World.Instance.CombatRandom.NextFloat( 0, 6.2831855f );
        // Each object's facing is turned by the shared angle, and its position is swung about the
        // centre by the same angle at an unchanged distance. The angle is converted between
        // radians and degrees because GetAngleToDegrees and GetPointAtAngleAndDistance work in
        // degrees.
        for ( int i = 0; i < objectShips.Count; i++ )
        {
            Ship objectMe = objectShips[i];
            objectMe.CurrentAngleRadians = Mat.SafeAngleAddRadians( objectMe.CurrentAngleRadians, rotationDelta );
            double relativeAngle = Mat.DegreesToRadiansD( toAdd.CentralPoint.GetAngleToDegrees( objectMe.WorldLocation ) );
            int relativeDistance = toAdd.CentralPoint.GetDistanceTo( objectMe.WorldLocation, false );
            double newWorldAngle = Mat.RadiansToDegrees( (float)Mat.SafeAngleAddRadians( relativeAngle, rotationDelta ) );
            objectMe.SetWorldLocation( toAdd.CentralPoint.GetPointAtAngleAndDistance( newWorldAngle, relativeDistance ).ToVector2() );
        }
        for ( int i = 0; i < objectDebris.Count; i++ )
        {
            Debris objectMe = objectDebris[i];
            objectMe.CurrentAngleRadians = Mat.SafeAngleAddRadians( objectMe.CurrentAngleRadians, rotationDelta );
            double relativeAngle = Mat.DegreesToRadiansD( toAdd.CentralPoint.GetAngleToDegrees( objectMe.WorldLocation ) );
            int relativeDistance = toAdd.CentralPoint.GetDistanceTo( objectMe.WorldLocation, false );
            double newWorldAngle = Mat.RadiansToDegrees( (float)Mat.SafeAngleAddRadians( relativeAngle, rotationDelta ) );
            objectMe.SetWorldLocation( toAdd.CentralPoint.GetPointAtAngleAndDistance( newWorldAngle, relativeDistance ).ToVector2() );
        }

        // The constellation is added only after placement, so the overlap check above never tests
        // it against itself, and later placements will avoid it.
        World.Instance.CurrentCombat.Constellations.Add( toAdd );
    }

    /// <summary>
    /// Nodes are kept in the order they are added, and PlaceTemplate treats the first one as the
    /// source of the central ship.
    /// </summary>
    public ConstellationNode AddNode( ConstellationNodeType Type )
    {
        ConstellationNode toReturn = ConstellationNode.Create( Type );
        this.Nodes.Add( toReturn );
        return toReturn;
    }
    #endregion
}
