using System;

/// <summary>
/// Fixed-point number: RawValue holds the value times 4096 (12 bits after the point), so the same
/// sums give the same results on every machine. Mat.PI is FInt.Create( 12868, false ), i.e.
/// 12868 / 4096 = 3.1416.
/// </summary>
public struct FInt
{
    public const int SHIFT_AMOUNT = 12;
    private const long ONE_RAW = 1L << SHIFT_AMOUNT;

    public long RawValue;

    /// <summary>
    /// The smallest step above zero (1/4096).
    /// </summary>
    public static readonly FInt Smallest = FInt.Create( 1, false );

    /// <summary>
    /// With UseMultiple the value is a whole number to convert; without it, it is the raw value.
    /// </summary>
    public static FInt Create( long StartingValue, bool UseMultiple )
    {
        FInt result;
        result.RawValue = UseMultiple ? StartingValue << SHIFT_AMOUNT : StartingValue;
        return result;
    }

    /// <summary>
    /// Whole part and thousandths, e.g. FromParts( 0, 400 ) is 0.4 and FromParts( 1, 0 ) is 1.
    /// </summary>
    public static FInt FromParts( int PreDecimal, int PostDecimal )
    {
        FInt result = Create( PreDecimal, true );
        if ( PostDecimal != 0 )
            result.RawValue += ( Create( PostDecimal, true ) / 1000 ).RawValue;
        return result;
    }

    /// <summary>
    /// Conversion from floating point, which differs between machines; not for simulation values.
    /// </summary>
    public static FInt CreateFromDoubleNonSim( double Value )
    {
        return Create( (long)Math.Round( Value * ONE_RAW ), false );
    }

    /// <summary>
    /// The whole part, rounded down.
    /// </summary>
    public int IntValue
    {
        get { return (int)( this.RawValue >> SHIFT_AMOUNT ); }
    }

    public float ToFloatNonSim()
    {
        return (float)this.RawValue / ONE_RAW;
    }

    public double ToDoubleNonSim()
    {
        return (double)this.RawValue / ONE_RAW;
    }

    public static explicit operator FInt( int Value )
    {
        return Create( Value, true );
    }

    #region FInt and FInt
    public static FInt operator +( FInt A, FInt B )
    {
        return Create( A.RawValue + B.RawValue, false );
    }

    public static FInt operator -( FInt A, FInt B )
    {
        return Create( A.RawValue - B.RawValue, false );
    }

    public static FInt operator *( FInt A, FInt B )
    {
        return Create( ( A.RawValue * B.RawValue ) >> SHIFT_AMOUNT, false );
    }

    public static FInt operator /( FInt A, FInt B )
    {
        return Create( ( A.RawValue << SHIFT_AMOUNT ) / B.RawValue, false );
    }

    public static bool operator ==( FInt A, FInt B )
    {
        return A.RawValue == B.RawValue;
    }

    public static bool operator !=( FInt A, FInt B )
    {
        return A.RawValue != B.RawValue;
    }

    public static bool operator <( FInt A, FInt B )
    {
        return A.RawValue < B.RawValue;
    }

    public static bool operator >( FInt A, FInt B )
    {
        return A.RawValue > B.RawValue;
    }
    #endregion

    #region FInt and int
    public static FInt operator +( FInt A, int B )
    {
        return A + (FInt)B;
    }

    public static FInt operator +( int A, FInt B )
    {
        return (FInt)A + B;
    }

    public static FInt operator -( FInt A, int B )
    {
        return A - (FInt)B;
    }

    public static FInt operator *( FInt A, int B )
    {
        return Create( A.RawValue * B, false );
    }

    public static FInt operator /( FInt A, int B )
    {
        return Create( A.RawValue / B, false );
    }

    public static bool operator <( FInt A, int B )
    {
        return A < (FInt)B;
    }

    public static bool operator >( FInt A, int B )
    {
        return A > (FInt)B;
    }
    #endregion
}
