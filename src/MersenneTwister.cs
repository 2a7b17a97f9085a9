using System;

/// <summary>
/// MT19937 pseudo-random generator, used like System.Random. The same seed always gives the same
/// sequence on every machine, which the simulation relies on (combat seeds, map seeds).
/// </summary>
public class MersenneTwister : Random
{
    private const int N = 624;
    private const int M = 397;
    private const uint MATRIX_A = 0x9908b0dfU;
    private const uint UPPER_MASK = 0x80000000U;
    private const uint LOWER_MASK = 0x7fffffffU;

    private readonly uint[] mt = new uint[N];
    private int mti;

    /// <summary>
    /// Seeded differently for each generator made this way.
    /// </summary>
    public MersenneTwister()
        : this( Guid.NewGuid().GetHashCode() )
    {
    }

    public MersenneTwister( int Seed )
    {
        ReinitializeWithSeed( Seed );
    }

    /// <summary>
    /// Restarts the sequence as if newly made with this seed.
    /// </summary>
    public void ReinitializeWithSeed( int Seed )
    {
        mt[0] = (uint)Seed;
        for ( mti = 1; mti < N; mti++ )
            mt[mti] = 1812433253U * ( mt[mti - 1] ^ ( mt[mti - 1] >> 30 ) ) + (uint)mti;
    }

    private uint GenerateUInt32()
    {
        uint y;
        if ( mti >= N )
        {
            int kk;
            for ( kk = 0; kk < N - M; kk++ )
            {
                y = ( mt[kk] & UPPER_MASK ) | ( mt[kk + 1] & LOWER_MASK );
                mt[kk] = mt[kk + M] ^ ( y >> 1 ) ^ ( ( y & 1U ) != 0 ? MATRIX_A : 0U );
            }
            for ( ; kk < N - 1; kk++ )
            {
                y = ( mt[kk] & UPPER_MASK ) | ( mt[kk + 1] & LOWER_MASK );
                mt[kk] = mt[kk + ( M - N )] ^ ( y >> 1 ) ^ ( ( y & 1U ) != 0 ? MATRIX_A : 0U );
            }
            y = ( mt[N - 1] & UPPER_MASK ) | ( mt[0] & LOWER_MASK );
            mt[N - 1] = mt[M - 1] ^ ( y >> 1 ) ^ ( ( y & 1U ) != 0 ? MATRIX_A : 0U );
            mti = 0;
        }

        y = mt[mti++];
        y ^= y >> 11;
        y ^= ( y << 7 ) & 0x9d2c5680U;
        y ^= ( y << 15 ) & 0xefc60000U;
        y ^= y >> 18;
        return y;
    }

    /// <summary>
    /// 0 to Int32.MaxValue - 1, as System.Random.
    /// </summary>
    public override int Next()
    {
        int result;
        do
            result = (int)( GenerateUInt32() >> 1 );
        while ( result == int.MaxValue );
        return result;
    }

    /// <summary>
    /// 0 up to, not including, MaxValue.
    /// </summary>
    public override int Next( int MaxValue )
    {
        return Next( 0, MaxValue );
    }

    /// <summary>
    /// MinValue up to, not including, MaxValue; MinValue when the two are equal.
    /// </summary>
    public override int Next( int MinValue, int MaxValue )
    {
        if ( MinValue > MaxValue )
            throw new ArgumentOutOfRangeException( "MinValue", "MinValue " + MinValue + " is greater than MaxValue " + MaxValue );
        return GetInRange( MinValue, (long)MaxValue - MinValue );
    }

    private int GetInRange( int MinValue, long Range )
    {
        if ( Range <= 1 )
            return MinValue;
        return (int)( MinValue + (long)( ( (ulong)GenerateUInt32() * (ulong)Range ) >> 32 ) );
    }

    /// <summary>
    /// MinValue to MaxValue, both included.
    /// </summary>
    public int NextInclus( int MinValue, int MaxValue )
    {
        if ( MinValue > MaxValue )
            throw new ArgumentOutOfRangeException( "MinValue", "MinValue " + MinValue + " is greater than MaxValue " + MaxValue );
        return GetInRange( MinValue, (long)MaxValue - MinValue + 1 );
    }

    /// <summary>
    /// The same as NextInclus: MinValue to MaxValue, both included.
    /// </summary>
    public int NextWithInclusiveUpperBound( int MinValue, int MaxValue )
    {
        return NextInclus( MinValue, MaxValue );
    }

    /// <summary>
    /// 0 up to, not including, 1, with 53 bits of precision.
    /// </summary>
    public override double NextDouble()
    {
        ulong a = GenerateUInt32() >> 5;
        ulong b = GenerateUInt32() >> 6;
        return ( a * 67108864.0 + b ) * ( 1.0 / 9007199254740992.0 );
    }

    protected override double Sample()
    {
        return NextDouble();
    }

    /// <summary>
    /// 0 up to, not including, 1.
    /// </summary>
    public float NextFloat()
    {
        return ( GenerateUInt32() >> 8 ) * ( 1f / 16777216f );
    }

    /// <summary>
    /// MinValue up to, not including, MaxValue.
    /// </summary>
    public float NextFloat( float MinValue, float MaxValue )
    {
        return MinValue + NextFloat() * ( MaxValue - MinValue );
    }

    public bool NextBool()
    {
        return ( GenerateUInt32() & 0x80000000U ) != 0;
    }
}
