/*
 * Builds and caches one descriptor per constellation style and uses it to lay out turret nodes
 * around an origin. Initialize must run before GetData or Lookup is read, because it fills the
 * static Lookup array, indexed by the enum's integer value, and collects the styles allowed for
 * random picks. GenerateTemplate creates a template for the descriptor's style and may seed a
 * central node at the origin. It then adds turrets in a ring, half rings, clusters or a line, with
 * radii and counts drawn from the world's combat random source, and turns each turret by the angle
 * from its anchor point to the turret.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


public static class ConstellationStyleExtensionMethods
{
    /// <summary>
    /// Reads the cached descriptor by the enum's integer value. Before Initialize has run, the slot
    /// is still null, so callers get null rather than an error.
    /// </summary>
    public static ConstellationStyleData GetData( this ConstellationStyle Type )
    {
        return ConstellationStyleData.Lookup[(int)Type];
    }
}
/// <summary>
/// Wraps a plain array so it can be indexed by the enum instead of an int. The constructor argument
/// sets the size, so passing the Length member gives one slot per member below it. A key at or
/// beyond that size throws IndexOutOfRangeException from the array.
/// </summary>
public class ZenmevelEnumIndexedArray_ConstellationStyle<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_ConstellationStyle( ConstellationStyle Length )
    {
        this.internalArray = new T[ (int)Length ];
    }
    public T this[ConstellationStyle key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
}
public class ConstellationStyleData
{
    public readonly ConstellationStyle Type;
    public readonly string Name;
    public readonly bool MayBeRandomlySelected;

    /// <summary>
    /// Every descriptor gets 800, since no constructor branch assigns it.
    /// </summary>
    public readonly int MinimumRadius = 800;

    /// <summary>
    /// Holds one slot per enum member below Length, indexed by the member's integer value and
    /// filled by Initialize.
    /// </summary>
    public static readonly ConstellationStyleData[] Lookup = new ConstellationStyleData[(int)ConstellationStyle.Length];
    /// <summary>
    /// Initialize fills this in enum order with each style whose MayBeRandomlySelected is true.
    /// </summary>
    public static readonly List<ConstellationStyle> RandomlySelectable = new List<ConstellationStyle>();

    private static bool HasInitialized = false;

    /// <summary>
    /// None and the Length marker get neither a name nor random selection, so both keep their field
    /// defaults of null and false. Empty gets a name but is left out of random picks. Every other
    /// style is both named and selectable.
    /// </summary>
    public ConstellationStyleData( ConstellationStyle Type )
    {
        this.Type = Type;

        bool doCommonInit = true;

        switch ( this.Type )
        {
            case ConstellationStyle.None:
            case ConstellationStyle.Length:
                doCommonInit = false;
                break;
            case ConstellationStyle.Empty:
                MayBeRandomlySelected = false;
                break;
            default:
                MayBeRandomlySelected = true;
                break;
        }

        if ( doCommonInit )
        {
            // The localized name is looked up under a fixed prefix plus the enum member's name, so
            // renaming a member changes the key it reads.
            this.Name = Language.Current.GetValue( "ConstellationStyle_Name_" + this.Type.ToString() );
        }
    }

    public static void Initialize()
    {
        // The flag is set before the loop runs. A second call, even one made while the loop is
        // still running, returns at once without rebuilding Lookup or adding duplicates to
        // RandomlySelectable.
        if ( HasInitialized )
            return;
        HasInitialized = true;

        // The loop stops before Length, so the Length marker never gets a descriptor from here.
        for ( ConstellationStyle type = ConstellationStyle.None ; type < ConstellationStyle.Length; type++ )
        {
            ConstellationStyleData data = Lookup[(int)type] = new ConstellationStyleData( type );
            if ( data.MayBeRandomlySelected )
                RandomlySelectable.Add( data.Type );
        }
    }

    /// <summary>
    /// Unless SeedNoMainObjectAtAll is set, this first adds a central node at the origin with zero
    /// rotation. That node is a ship of the given type when OverrideMainObjectType is not None, and
    /// a powerup otherwise. Turrets follow by style. Empty and styles with no case below add no
    /// turrets.
    /// </summary>
    public ConstellationTemplate GenerateTemplate( ShipType OverrideMainObjectType, bool SeedNoMainObjectAtAll )
    {
        ConstellationTemplate toReturn = ConstellationTemplate.Create( this.Type );

        ConstellationNode ns;

        if ( !SeedNoMainObjectAtAll )
        {
            if ( OverrideMainObjectType != ShipType.None )
            {
                ns = toReturn.AddNode( ConstellationNodeType.ShipOfASpecificSort );
                ns.RelatedShipType = OverrideMainObjectType;
            }
            else
            {
                ns = toReturn.AddNode( ConstellationNodeType.Powerup );
            }
            ns.Offset = ZenmevelPoint.ZeroZeroPoint;
            ns.RotationAngleDegrees = 0;
        }

        int r, i;
        float inc, rotation;
        int turretRadius, turretRadius2;
        switch ( this.Type )
        {
            case ConstellationStyle.Empty:
                break;

            case ConstellationStyle.SingleRing:
                // Example: with 12 turrets the step is 30 degrees, so turrets sit at 0, 30, ...,
                // 330 degrees on one radius, each facing away from the origin.
                turretRadius = World.Instance.CombatRandom.Next( 600, 900 );
                i = World.Instance.CombatRandom.NextInclus( 10, 15 );
                inc = 360f / i;
                rotation = 0f;
                for ( r = 0; r < i; r++ )
                {
                    ns = toReturn.AddNode( ConstellationNodeType.Turret );
                    ns.Offset = ZenmevelPoint.ZeroZeroPoint.GetPointAtAngleAndDistance(
                            rotation, turretRadius );
                    ns.RotationAngleDegrees = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( ns.Offset );
                    rotation += inc;
                }
                break;

            case ConstellationStyle.DoubleHalfRing:
                // The second radius is the first plus a further gap drawn with bounds 150 and 250,
                // so it places the outer arc.
                turretRadius = World.Instance.CombatRandom.Next( 400, 600 );
                turretRadius2 = turretRadius + World.Instance.CombatRandom.Next( 150, 250 );
                i = World.Instance.CombatRandom.NextInclus( 6, 9 );
                // Only half a circle is used. With 6 steps the increment is 30, so the pairs sit
                // at 0 to 150 degrees and 180 is never reached. Each step adds one turret on each
                // arc at the same angle, so there are twice as many turrets as steps.
                inc = 180f / i;
                rotation = 0f;
                for ( r = 0; r < i; r++ )
                {
                    ns = toReturn.AddNode( ConstellationNodeType.Turret );
                    ns.Offset = ZenmevelPoint.ZeroZeroPoint.GetPointAtAngleAndDistance(
                            rotation, turretRadius );
                    ns.RotationAngleDegrees = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( ns.Offset );

                    ns = toReturn.AddNode( ConstellationNodeType.Turret );
                    ns.Offset = ZenmevelPoint.ZeroZeroPoint.GetPointAtAngleAndDistance(
                            rotation, turretRadius2 );
                    ns.RotationAngleDegrees = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( ns.Offset );
                    rotation += inc;
                }
                break;

            case ConstellationStyle.Triangle:
            case ConstellationStyle.BidirectionalRing:
                {
                    // turretRadius places the cluster centres on an outer circle, and
                    // turretRadius2 is each turret's distance from its cluster centre.
                    turretRadius = World.Instance.CombatRandom.Next( 400, 700 );
                    turretRadius2 = World.Instance.CombatRandom.Next( 75, 250 );

                    int numRings = 0, numPerRing = 0;
                    switch ( Type )
                    {
                        case ConstellationStyle.Triangle:
                            numRings = 3;
                            numPerRing = 3;
                            break;
                        case ConstellationStyle.BidirectionalRing:
                            numRings = 6;
                            numPerRing = 2;
                            break;
                    }

                    // Guards the divisions below against a zero count.
                    if ( numRings <= 0 || numPerRing <= 0 )
                    {
                        break;
                    }

                    // Triangle gives three centres 120 degrees apart with three turrets each, nine
                    // in all. BidirectionalRing gives six centres 60 degrees apart with two
                    // turrets each, 12 in all. The inner angle starts from the centre's own
                    // outward angle, so with two per cluster one turret lies further out and the
                    // other back toward the origin.
                    inc = 360f / numRings;
                    float incInner = 360f / numPerRing;
                    rotation = 0f;
                    for ( r = 0; r < numRings; r++ )
                    {
                        ZenmevelPoint outerPoint = ZenmevelPoint.ZeroZeroPoint.GetPointAtAngleAndDistance(
                                rotation, turretRadius );
                        float outerPointAngle = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( outerPoint );
                        float rotationInner = 0f;
                        for ( int p = 0; p < numPerRing; p++ )
                        {
                            ns = toReturn.AddNode( ConstellationNodeType.Turret );
                            ns.Offset = outerPoint.GetPointAtAngleAndDistance(
                                    Mat.SafeAngleAddDegrees( outerPointAngle, rotationInner ), turretRadius2 );
                            ns.RotationAngleDegrees = outerPoint.GetAngleToDegrees( ns.Offset );
                            rotationInner += incInner;
                        }
                        rotation += inc;
                    }
                }
                break;

            case ConstellationStyle.Line:
                {
                    turretRadius = World.Instance.CombatRandom.Next( 500, 700 );
                    turretRadius2 = World.Instance.CombatRandom.Next( 1600, 2000 );
                    // Turrets lie on a vertical line at X = turretRadius, starting at
                    // -turretRadius2/2 and stepping by an integer division of the length. Example:
                    // a length of 1800 and 12 turrets give a step of 150, so Y runs -900, -750,
                    // ..., 750, and the last turret stops one step short of +900.
                    i = World.Instance.CombatRandom.NextInclus( 10, 15 );
                    int incV = turretRadius2 / i;

                    ZenmevelPoint thisP = ZenmevelPoint.ZeroZeroPoint;
                    thisP.X += turretRadius;
                    thisP.Y -= turretRadius2 / 2;
                    for ( r = 0; r < i; r++ )
                    {
                        ns = toReturn.AddNode( ConstellationNodeType.Turret );
                        ns.Offset = thisP;
                        // Rotation uses the angle from the origin, so turrets along the line each
                        // face away from the centre at a different angle.
                        ns.RotationAngleDegrees = ZenmevelPoint.ZeroZeroPoint.GetAngleToDegrees( ns.Offset );
                        thisP.Y += incV;
                    }
                }
                break;
        }

        return toReturn;
    }
}
