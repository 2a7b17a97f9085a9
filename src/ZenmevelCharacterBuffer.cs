using System;
using UnityEngine;

public class ZenmevelCharacterBuffer : IDisposable
{
    //We use a big static one to avoid GC at the end, but we also use a bunch of custom code so we don't build any
    //strings until the very end.
    private char[] buffer;
    private int indexOfNextCharacter;
    /// <summary>
    /// Sixteen characters covers the ten digits of an int plus the sign, and 32 does the same for
    /// the nineteen digits of a long.
    /// </summary>
    private const int MAX_CHARACTER_LENGTH_OF_32_BIT_INT = 16;
    private const int MAX_CHARACTER_LENGTH_OF_64_BIT_INT = 32;
    private char[] temporaryIntReadingArray = new char[MAX_CHARACTER_LENGTH_OF_32_BIT_INT];
    private char[] temporaryInt64ReadingArray = new char[MAX_CHARACTER_LENGTH_OF_64_BIT_INT];

    public ZenmevelCharacterBuffer()
    {
        buffer = new char[512];
        indexOfNextCharacter = 0;
    }

    public ZenmevelCharacterBuffer Add( int Item )
    {
        // The check uses >=, which always leaves at least one spare slot after the largest
        // possible write.
        if ( this.indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_32_BIT_INT >= buffer.Length )
        {
            ResizeForAdditionalLength( MAX_CHARACTER_LENGTH_OF_32_BIT_INT );
        }

        if ( Item == 0 )
        { 
            //special case, as the loop below would write nothing for zero
            this.buffer[this.indexOfNextCharacter++] = '0';
        }
        else
        {
            if ( Item < 0 )
            {
                this.buffer[this.indexOfNextCharacter++] = '-';
                // For int.MinValue negation overflows and leaves the value negative, so the loop
                // below writes no digits after the '-'.
                Item = -Item;
            }

            int Index = 0;
            char OutValue;
            while ( Item > 0 )
            {
                switch ( Item % 10 )
                {
                    case 0: OutValue = '0'; break;
                    case 1: OutValue = '1'; break;
                    case 2: OutValue = '2'; break;
                    case 3: OutValue = '3'; break;
                    case 4: OutValue = '4'; break;
                    case 5: OutValue = '5'; break;
                    case 6: OutValue = '6'; break;
                    case 7: OutValue = '7'; break;
                    case 8: OutValue = '8'; break;
                    case 9: OutValue = '9'; break;
                    default: OutValue = '0'; break;
                }

                temporaryIntReadingArray[Index++] = OutValue;
                Item /= 10;
            }
            //now, we have the number backwards; flip it right-side-out and write it straight into our buffer
            for ( int i = ( Index - 1 ); i >= 0; i-- )
            {
                this.buffer[this.indexOfNextCharacter++] = temporaryIntReadingArray[i];
            }
        }
        return this;
    }

    public ZenmevelCharacterBuffer Add( long Item )
    {
        if ( this.indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_64_BIT_INT >= buffer.Length )
        {
            ResizeForAdditionalLength( MAX_CHARACTER_LENGTH_OF_64_BIT_INT );
        }

        if ( Item == 0 )
        { 
            //special case, as the loop below would write nothing for zero
            this.buffer[this.indexOfNextCharacter++] = '0';
        }
        else
        {
            if ( Item < 0 )
            {
                this.buffer[this.indexOfNextCharacter++] = '-';
                // As with the int overload, long.MinValue stays negative after negation and
                // produces only '-'.
                Item = -Item;
            }

            int Index = 0;
            char OutValue;
            while ( Item > 0 )
            {
                switch ( Item % 10 )
                {
                    case 0: OutValue = '0'; break;
                    case 1: OutValue = '1'; break;
                    case 2: OutValue = '2'; break;
                    case 3: OutValue = '3'; break;
                    case 4: OutValue = '4'; break;
                    case 5: OutValue = '5'; break;
                    case 6: OutValue = '6'; break;
                    case 7: OutValue = '7'; break;
                    case 8: OutValue = '8'; break;
                    case 9: OutValue = '9'; break;
                    default: OutValue = '0'; break;
                }

                temporaryInt64ReadingArray[Index++] = OutValue;
                Item /= 10;
            }
            //now, we have the number backwards; flip it right-side-out and write it straight into our buffer
            for ( int i = ( Index - 1 ); i >= 0; i-- )
            {
                this.buffer[this.indexOfNextCharacter++] = temporaryInt64ReadingArray[i];
            }
        }
        return this;
    }

    public ZenmevelCharacterBuffer Add( float Item )
    { return this.Add( Item, 4 ); }
    private ZenmevelCharacterBuffer Add( float Item, int NumberOfPlacesAfterTheDecimal )
    {
        // Negative values are written as '-' followed by their magnitude, so Floor only sees
        // non-negative numbers here.
        if ( Item < 0 )
        {
            this.Add( '-' );
            Item = -Item;
        }
        float Float = Mathf.Floor( Item );

        int Left = Mathf.RoundToInt( Float );

        //Unity doesn't have a good mechanism for how many decimal places to show - and the fact that numbers like "0.2f"
        //are not exactly representable in floating point makes this even messier, because it's FAR more complicated than
        //just taking an int and knowing how many places past the decimal it's supposed to share
        //note that this DOES still need possibly 0 leading zeroes before those decimals though - since where we'd expect "0.012"
        //to read out, if we show three places, it'd otherwise become "0.12" - so we have to add the leading zeros back in
        float Decimal = Item - Float;
        // Counts the leading zeros that printing the fraction as an integer would drop. Example:
        // 3.012 gives a fraction of 0.012, which is below 0.1 and 0.01, so two zeros are added
        // before "12".
        int FractionalZeroToUse = 0;
        if ( Decimal < 0.1f )
            FractionalZeroToUse++;
        if ( Decimal < 0.01f )
            FractionalZeroToUse++;
        if ( Decimal < 0.001f )
            FractionalZeroToUse++;
        if ( Decimal < 0.0001f )
            FractionalZeroToUse++;
        int Fractional;
        switch ( NumberOfPlacesAfterTheDecimal )
        {
            case 4:
                // Rounding can produce 10000; for example 1.99996 prints as "1.10000". A fraction
                // under 0.0001 gets four zeros followed by "0".
                Fractional = Mathf.RoundToInt( ( Item - Float ) * 10000 ); //example: 1.9283 becomes 9283
                break;
            default:
                // Only four places are reachable, because the public overload always passes 4.
                throw new Exception( "ZenmevelCharacterBuffer.Add(float,NumberOfPlacesAfterTheDecimal) called with NumberOfPlacesAfterTheDecimal != 4 or 2; if you want numbers other than 4 or 2 supported, add the support ;)" );
        }

        this.Add( Left ).Add( '.' );
        for ( int i = 0; i < FractionalZeroToUse; i++ )
            this.Add( '0' );
        this.Add( Fractional );
        return this;
    }

    public ZenmevelCharacterBuffer Add( string Item )
    {
        int Length = Item.Length;
        if ( indexOfNextCharacter + Length >= buffer.Length )
        {
            ResizeForAdditionalLength( Length );
        }
        for ( int i = 0; i < Length; i++ )
        {
            buffer[this.indexOfNextCharacter++] = Item[i];
        }
        return this;
    }

    public ZenmevelCharacterBuffer Add( char Item )
    {
        if ( indexOfNextCharacter + 1 >= buffer.Length )
        {
            ResizeForAdditionalLength( 1 );
        }
        buffer[this.indexOfNextCharacter++] = Item;
        return this;
    }

    public ZenmevelCharacterBuffer Add( bool Item )
    {
        return Add( Item ? '1' : '0' );
    }

    /// <summary>
    /// Shifts the existing text right by Length, copying from the end backward so no character is
    /// overwritten before it is moved. The cost is linear in the current length.
    /// </summary>
    public void Prepend( string Item )
    {
        int Length = Item.Length;
        if ( indexOfNextCharacter + Length >= buffer.Length )
        {
            ResizeForAdditionalLength( Length );
        }
        
        for ( int i = this.indexOfNextCharacter - 1; i >= 0; i-- )
        {
            buffer[i + Length] = buffer[i];
        }
        this.indexOfNextCharacter += Length;

        for ( int i = 0; i < Length; i++ )
        {
            buffer[i] = Item[i];
        }
    }

    private void ResizeForAdditionalLength( int NeedsToAccomodateThisMuchMore )
    {
        int MultiplierRoom = 1;
        // Doubles the capacity repeatedly until the pending write fits. Example: with 512 slots,
        // 500 used and 100 more needed, 600 >= 1024 is false, so the new size is 1024.
        while ( indexOfNextCharacter + NeedsToAccomodateThisMuchMore >= (buffer.Length << MultiplierRoom) ) //this shifts left by one, so this loops to increase the bit-shift size as much as it needs
        {
            MultiplierRoom++;
        }

        this.ResizeTo( buffer.Length << MultiplierRoom );//the size of the array goes up by a power of two
    }

    private void ResizeTo( int NewSize )
    {
        // A full collection is forced before allocating whenever the managed heap exceeds 500 MB.
        if ( System.GC.GetTotalMemory( false ) > 500 * 1024 * 1024 ) System.GC.Collect(); //if we hit 500MB, we just force a collect no matter what. This is MUCH better than spiking over 1.2GB in rare cases, which is effectively just asking to explode
        char[] Replacement = new char[NewSize];
        // The whole old array is copied, not just the used part, so the contents are preserved
        // exactly.
        for ( int i = 0; i < this.buffer.Length; i++ )
            Replacement[i] = buffer[i];

        this.buffer = Replacement;
    }

    public override string ToString()
    {
        return new string( this.buffer, 0, this.indexOfNextCharacter );
    }

    public void Clear() { this.indexOfNextCharacter = 0; }
    public bool GetIsEmpty() { return this.indexOfNextCharacter == 0; }

    public int GetLength() { return this.indexOfNextCharacter; }
    /// <summary>
    /// This returns the live array, not a copy. Only the first GetLength characters are meaningful,
    /// and a later resize replaces the array.
    /// </summary>
    public char[] GetInternalBuffer() { return this.buffer; }

    private static readonly ZenmevelCharacterBuffer temporaryBuffer = new ZenmevelCharacterBuffer();
    private static bool temporaryBufferIsAvailable = true;

    /// <summary>
    /// One shared instance for short-lived use. Each acquire must be paired with
    /// ReleaseTemporaryBuffer before the next acquire.
    /// </summary>
    public static ZenmevelCharacterBuffer AcquireTemporaryBuffer()
    {
        if ( !temporaryBufferIsAvailable )
        {
            // The flag is released before throwing, so a single misuse does not leave every later
            // acquire failing too.
            ReleaseTemporaryBuffer();
            throw new Exception( "ZenmevelCharacterBuffer.AcquireTemporaryBuffer() called twice since last call to ReleaseTemporaryBuffer (if any)! Calling code needs to use a different instance." );
        }
        temporaryBufferIsAvailable = false;
        return temporaryBuffer;
    }

    public static void ReleaseTemporaryBuffer()
    {
        if ( temporaryBufferIsAvailable )
            throw new Exception( "ZenmevelCharacterBuffer.ReleaseTemporaryBuffer() called twice since last call to AcquireTemporaryBuffer (or called before AcquireTemporaryBuffer was ever called)!" );
        temporaryBufferIsAvailable = true;
        // Clearing on release means each acquire starts from an empty buffer.
        temporaryBuffer.Clear();
    }

    /// <summary>
    /// Ends a using block around AcquireTemporaryBuffer by handing the shared buffer back.
    /// </summary>
    public void Dispose()
    {
        ReleaseTemporaryBuffer();
    }
}
