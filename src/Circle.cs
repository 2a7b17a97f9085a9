/*
 * Holds shared ring descriptors and global animation values for non-simulation drawing. Initialize
 * builds five plain circles and, for each of four radii, one cone variant per entry in ValidRadii.
 * Each of these loads a texture unless UI-less mode is set. Every static Circle field stays null
 * until Initialize runs. Each UpdateCircleRotationNonSim call advances four wrapping angles, a
 * bouncing offset and four counters by one frame's delta, and refreshes the float copies that
 * readers use.
 */
using UnityEngine;

public class Circle {

    #region statics



    public static Circle Circle150 = null;
    public static Circle Circle300 = null;
    public static Circle Circle400 = null;
    public static Circle Circle500 = null;
    public static Circle Circle800 = null;

    /// <summary>
    /// Lists the only cone radii that get prebuilt circles; the four Cones arrays are sized from it
    /// and indexed through GetRadiusIndex, so adding a value extends all of them.
    /// </summary>
    public static int[] ValidRadii = { 90, 110, 150, 170 };

    public static Circle[] Cones300 = new Circle[ValidRadii.Length];
    public static Circle[] Cones400 = new Circle[ValidRadii.Length];
    public static Circle[] Cones500 = new Circle[ValidRadii.Length];
    public static Circle[] Cones800 = new Circle[ValidRadii.Length];
    /// <summary>
    /// Linear search giving the index into ValidRadii and the Cones arrays, or -1 when the radius
    /// is not listed; e.g. 150 gives 2 and 100 gives -1, so callers must check before indexing.
    /// </summary>
    public static int GetRadiusIndex(int Radius) {
        for ( int i = 0; i < ValidRadii.Length; i++ )
            if ( ValidRadii[i] == Radius )
                return i;
        return -1;
    }

    public static bool IsUILess = false;

    public static void Initialize( bool UILess ) {
        // Stored before any circle is built because the constructor reads IsUILess to decide
        // whether to load a texture; calling Initialize again replaces every static circle.
        IsUILess = UILess;
        // An inscription offset of -1 yields InscriptionOffsetFromCenter = Radius + 1 and
        // InscriptionDoubleOffset = -2.
        Circle150 = new Circle( 150, 512, 0, -1 );
        Circle300 = new Circle( 300, 1024, 0, -1 );
        Circle400 = new Circle( 400, 1024, 0, -1 );
        Circle500 = new Circle( 500, 1200, 0, -1 );
        Circle800 = new Circle( 800, 2048, 0, -1 );
        for ( int i = 0; i < ValidRadii.Length; i++ ) {
            // A positive cone radius makes the constructor append "_" and the cone radius to the
            // image name, e.g. "Circles/300_90".
            Cones300[i] = new Circle( 300, 1024, ValidRadii[i], -1 );
            Cones400[i] = new Circle( 400, 1024, ValidRadii[i], -1 );
            Cones500[i] = new Circle( 500, 1200, ValidRadii[i], -1 );
            Cones800[i] = new Circle( 800, 2048, ValidRadii[i], -1 );
        }
    }



    /// <summary>
    /// Non-simulation
    /// </summary>
    public static FInt Offset50NonSim = Mat.Zero;
    public static bool IsOffset50NonSimUp = true;
    private static FInt rotationDegreesNonSim = Mat.Zero;
    private static FInt oneEighthRotationDegreesNonSim = Mat.Zero;
    private static FInt inverseRotationDegreesNonSim = Mat.Zero;
    private static FInt inverseRotationDegreesNonSim2 = Mat.Zero;
    public static float RotationDegreesFloatNonSim = 0;
    public static float OneEighthRotationDegreesFloatNonSim = 0;
    public static float InverseRotationDegreesFloatNonSim = 0;
    public static float InverseRotationDegreesFloatNonSim2 = 0;
    public static Counter Offset64FastNonSim = new Counter(256f, 1, 64, false);
    public static Counter Offset32MediumNonSim = new Counter(128f, 1, 32, false);
    public static Counter Offset32SlowNonSim = new Counter(90f, 1, 32, false);
    public static Counter Offset8SlowNonSim = new Counter(16f, 1, 8, false);
    public static void UpdateCircleRotationNonSim() {
        // Rates are scaled by the frame delta: the main and inverse angles move 5.7 units per
        // second, the one-eighth angle 5.7/8, and inverse2 1.1.
        FInt rotationDeltaNonSim = FInt.CreateFromDoubleNonSim(5.7f * World.Instance.GetGameDeltaTime(false));
        FInt rotationDeltaDividedByEightNonSim = rotationDeltaNonSim / 8;

        FInt rotationDeltaSlowNonSim = FInt.CreateFromDoubleNonSim(1.1f * World.Instance.GetGameDeltaTime(false));

        FInt offset50DeltaNonSim = FInt.CreateFromDoubleNonSim(100f * World.Instance.GetGameDeltaTime(false));


        rotationDegreesNonSim += rotationDeltaNonSim;
        // Wraps to zero instead of subtracting 360, so the overshoot is dropped; e.g. 359.9 plus
        // 0.2 gives 360.1, which resets to 0 rather than 0.1.
        if ( rotationDegreesNonSim > 360 )
            rotationDegreesNonSim = Mat.Zero;

        oneEighthRotationDegreesNonSim += rotationDeltaDividedByEightNonSim;
        if ( oneEighthRotationDegreesNonSim > 360 )
            oneEighthRotationDegreesNonSim = Mat.Zero;

        inverseRotationDegreesNonSim -= rotationDeltaNonSim;
        // The inverse angles count down and reset to 360 once they drop below zero.
        if ( inverseRotationDegreesNonSim < Mat.Zero )
            inverseRotationDegreesNonSim = (FInt)360;

        inverseRotationDegreesNonSim2 -= rotationDeltaSlowNonSim;
        if ( inverseRotationDegreesNonSim2 < Mat.Zero )
            inverseRotationDegreesNonSim2 = (FInt)360;

        // Converted once per update so readers of the float fields avoid converting FInt
        // themselves.
        RotationDegreesFloatNonSim = rotationDegreesNonSim.ToFloatNonSim();
        OneEighthRotationDegreesFloatNonSim = oneEighthRotationDegreesNonSim.ToFloatNonSim();
        InverseRotationDegreesFloatNonSim = inverseRotationDegreesNonSim.ToFloatNonSim();
        InverseRotationDegreesFloatNonSim2 = inverseRotationDegreesNonSim2.ToFloatNonSim();

        // Offset50NonSim ping-pongs between 0 and 40 at 100 units per second, clamping at each end
        // as it flips; e.g. 38 plus 5 gives 43, clamped to 40, and then it heads down.
        if ( IsOffset50NonSimUp ) {
            Offset50NonSim += offset50DeltaNonSim;
            if ( Offset50NonSim > (FInt)40 ) {
                Offset50NonSim = (FInt)40;
                IsOffset50NonSimUp = false;
            }
        } else {
            Offset50NonSim -= offset50DeltaNonSim;
            if ( Offset50NonSim < 0 ) {
                Offset50NonSim = Mat.Zero;
                IsOffset50NonSimUp = true;
            }
        }
        // These counters advance by Game.Instance.GameDeltaTime, not by the World delta used
        // above.
        Offset64FastNonSim.UpdateNormal( Game.Instance.GameDeltaTime );
        Offset32MediumNonSim.UpdateNormal( Game.Instance.GameDeltaTime );
        Offset32SlowNonSim.UpdateNormal( Game.Instance.GameDeltaTime );
        Offset8SlowNonSim.UpdateNormal( Game.Instance.GameDeltaTime );
    }
    #endregion

    public GameImage Image = null;
    public int Radius = 0;
    public int ConeRadius = 0;
    public int ImageSize = 0;
    public int InscriptionOffset = 0;
    public int InscriptionOffsetFromCenter = 0;
    public int InscriptionDoubleOffset = 0;
    /// <summary>
    /// Derived inscription values: Radius 300 with offset 20 gives FromCenter 280 and Double 40.
    /// </summary>
    public Circle( int Radius, int ImageSize, int ConeRadius, int InscriptionOffset ) {
        this.ConeRadius = ConeRadius;
        this.Radius = Radius;
        this.InscriptionOffset = InscriptionOffset;
        this.InscriptionOffsetFromCenter = Radius - InscriptionOffset;
        this.InscriptionDoubleOffset = this.InscriptionOffset + this.InscriptionOffset;
        // Image stays null and ImageSize stays 0 when the size is not positive or in UI-less mode,
        // so users of Image must handle null.
        if ( ImageSize > 0 && !IsUILess ) {
            this.ImageSize = ImageSize;
            Image = Game.Instance.LoadImage( "Circles/" + Radius + ( ConeRadius > 0 ? "_" + ConeRadius : "" ), ImageSize, CompressionType.AlwaysCompressed, TextureWrapMode.Clamp );
        }
    }
}
