using System;
using UnityEngine;

public class ZenmevelSerializationBuffer : IDisposable
{
    private const int MAX_CHARACTER_LENGTH_OF_32_BIT_INT = 16;
    private const int MAX_CHARACTER_LENGTH_OF_64_BIT_INT = 32;

    private char[] buffer;
    private int indexOfNextCharacter;

    /// <summary>
    /// These scratch arrays hold digits in reverse order. 16 slots cover the 10 digits of an int,
    /// and 32 cover the 19 digits of a long.
    /// </summary>
    private char[] temporaryInt32ReadingArray = new char[MAX_CHARACTER_LENGTH_OF_32_BIT_INT];
    private char[] temporaryInt64ReadingArray = new char[MAX_CHARACTER_LENGTH_OF_64_BIT_INT];

    public ZenmevelSerializationBuffer()
    {
        buffer = new char[512];
        indexOfNextCharacter = 0;
    }

    public ZenmevelSerializationBuffer AddItem( int Item )
    {
        CheckForAddingDelimiter();
        // Public ints are written with no padding; padding is used only for the fractional part of
        // floats.
        return InternalAdd( Item, 0 );
    }
    public ZenmevelSerializationBuffer AddItem( long Item )
    {
        CheckForAddingDelimiter();
        return InternalAdd( Item );
    }
    public ZenmevelSerializationBuffer AddItem( bool Item )
    {
        CheckForAddingDelimiter();
        return InternalAdd( Item );
    }
    public ZenmevelSerializationBuffer AddItem( float Item )
    {
        CheckForAddingDelimiter();
        return InternalAdd( Item );
    }
    public ZenmevelSerializationBuffer AddItem( char Item )
    {
        CheckForAddingDelimiter();
        return InternalAdd( Item );
    }
    public ZenmevelSerializationBuffer AddItem( string Item )
    {
        CheckForAddingDelimiter();
        return InternalAdd( Item );
    }

    private void CheckForAddingDelimiter()
    {
        // Puts a comma before each value once the buffer holds anything, so AddItem(5) followed by
        // AddItem(true) gives i5,b1.
        if ( this.indexOfNextCharacter > 0 )
            InternalAdd( ',' );
    }

    /// <summary>
    /// numberOfLeadingZeroes writes that many zeros before the digits, which the float writer uses
    /// to keep four places after the period. For a zero value, that count of zeros is the whole
    /// output, with at least one zero.
    /// </summary>
    private ZenmevelSerializationBuffer InternalAdd( int Item, int numberOfLeadingZeroes )
    {
        //Code "type"
        InternalAdd( 'i' );
        // The reservation covers the sign and digits; the one-character tag was already written
        // with its own space check.
        if ( this.indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_32_BIT_INT >= this.buffer.Length )
            ResizeForAdditionalLength( MAX_CHARACTER_LENGTH_OF_32_BIT_INT );

        //Code "value"
        if ( Item == 0 )
        {
            if ( numberOfLeadingZeroes < 1 )
                numberOfLeadingZeroes = 1;//It'll never not have a number, so we leave zero allowed to really be zero zeroes
            for ( int i = 0; i < numberOfLeadingZeroes; i++ )
                buffer[ indexOfNextCharacter++ ] = '0';
            return this;
        }


        // The sign goes before any padding zeros, and Item is negated so the digit loop sees a
        // positive number.
        if ( Item < 0 )
        {
            this.buffer[ indexOfNextCharacter++ ] = '-';
            Item = -Item;
        }
        if ( Item < 0 )
        {
            //must be the 'invalid number' for this, the -2,147,483,648 number
            this.buffer[ indexOfNextCharacter++ ] = '0';
            return this;
        }

        //Let's put the numbers for it on here now
        for ( int i = 0; i < numberOfLeadingZeroes; i++ )
            buffer[ indexOfNextCharacter++ ] = '0';

        // Digits are taken least significant first and copied out reversed: 407 fills the scratch
        // array as 7, 0, 4 and is written as 407.
        int numbersWritten = 0;
        while ( Item > 0 )
        {
            char charToWrite;
            switch ( Item % 10 ) //10 isn't a power of two, so the compiler can't do any clever length shift change :(
            {
                case ( 0 ):
                    charToWrite = '0';
                    break;
                case ( 1 ):
                    charToWrite = '1';
                    break;
                case ( 2 ):
                    charToWrite = '2';
                    break;
                case ( 3 ):
                    charToWrite = '3';
                    break;
                case ( 4 ):
                    charToWrite = '4';
                    break;
                case ( 5 ):
                    charToWrite = '5';
                    break;
                case ( 6 ):
                    charToWrite = '6';
                    break;
                case ( 7 ):
                    charToWrite = '7';
                    break;
                case ( 8 ):
                    charToWrite = '8';
                    break;
                case ( 9 ):
                    charToWrite = '9';
                    break;
                default:
                    charToWrite = '0';
                    break;//impossible case, since with mod 10 we never have more than those ten cases
            }
            this.temporaryInt32ReadingArray[ numbersWritten++ ] = charToWrite;
            Item = Item / 10;
        }
        //And now put it out backwards
        for ( int i = numbersWritten - 1; i >= 0; i-- )
        {
            this.buffer[ indexOfNextCharacter++ ] = this.temporaryInt32ReadingArray[ i ];
        }


        return this;
    }

    private ZenmevelSerializationBuffer InternalAdd( long Item )
    {
        //Code "type"
        InternalAdd( 'I' );
        if ( this.indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_64_BIT_INT >= this.buffer.Length )
            ResizeForAdditionalLength( MAX_CHARACTER_LENGTH_OF_64_BIT_INT );

        //Code "value"
        if ( Item == 0 )
        {
            this.buffer[ indexOfNextCharacter++ ] = '0';
            return this;
        }

        if ( Item < 0 )
        {
            this.buffer[ indexOfNextCharacter++ ] = '-';
            Item = -Item;
        }

        int numbersWritten = 0;
        while ( Item > 0 )
        {
            // digit is a long, which is why the cases below use long literals.
            var digit = Item % 10;
            char charToWrite;
            switch ( digit )//10 isn't a power of two, so the compiler can't do any clever length shift change :(
            {
                case ( 0L ):
                    charToWrite = '0';
                    break;
                case ( 1L ):
                    charToWrite = '1';
                    break;
                case ( 2L ):
                    charToWrite = '2';
                    break;
                case ( 3L ):
                    charToWrite = '3';
                    break;
                case ( 4L ):
                    charToWrite = '4';
                    break;
                case ( 5L ):
                    charToWrite = '5';
                    break;
                case ( 6L ):
                    charToWrite = '6';
                    break;
                case ( 7L ):
                    charToWrite = '7';
                    break;
                case ( 8L ):
                    charToWrite = '8';
                    break;
                case ( 9L ):
                    charToWrite = '9';
                    break;
                default:
                    charToWrite = '0';
                    break;//impossible case, since with mod 10 we never have more than those ten cases
            }
            this.temporaryInt64ReadingArray[ numbersWritten++ ] = charToWrite;
            Item = Item / 10;
        }
        //And now put it out backwards
        for ( int i = numbersWritten - 1; i >= 0; i-- )
        {
            this.buffer[ indexOfNextCharacter++ ] = this.temporaryInt64ReadingArray[ i ];
        }


        return this;
    }

    private ZenmevelSerializationBuffer InternalAdd( float Item )
    {
        // Floats are always written with four places after the period; the switch below throws for
        // any other count.
        return InternalAdd( Item, 4 );
    }

    private ZenmevelSerializationBuffer InternalAdd( float Item, int NumberOfPlacesAfterTheDecimal )
    {
        //Code "type"
        InternalAdd( 'f' );
        int leadingNumbersToAdd = 0;
        float tempFloat;
        float fractionalPart;
        int numbersAfterThePeriod = 0;
        int leadingZeroesToWriteAfterPeriod = 0;
        switch ( NumberOfPlacesAfterTheDecimal )
        {
            //put in future cases here with the appropriate math to shift the value up as needed
            case ( 4 ):
                // Uses Floor rather than truncation, so negative values keep a positive fraction.
                // For example, -1.25 gives a whole part of -2 and a fraction of 0.75, written as
                // fi-2.i7500.
                tempFloat = Mathf.Floor( Item );
                leadingNumbersToAdd = Mathf.RoundToInt( tempFloat );
                fractionalPart = Item - tempFloat;
                // The zeroes are counted from the rounded digits, and a fraction that rounds up to
                // 10000 carries into the whole part, so exactly four digits follow the period.
                numbersAfterThePeriod = Mathf.RoundToInt( fractionalPart * 10000f );
                if ( numbersAfterThePeriod >= 10000 )
                {
                    leadingNumbersToAdd++;
                    numbersAfterThePeriod = 0;
                }
                // Adds one padding zero per missing digit. 3.05 has a fraction that rounds to 500,
                // which gets one zero, so it is written fi3.i0500. A fraction of 0 gets four
                // zeros, which the zero case of the int writer outputs as 0000.
                if ( numbersAfterThePeriod < 1000 )
                    leadingZeroesToWriteAfterPeriod++;
                if ( numbersAfterThePeriod < 100 )
                    leadingZeroesToWriteAfterPeriod++;
                if ( numbersAfterThePeriod < 10 )
                    leadingZeroesToWriteAfterPeriod++;
                if ( numbersAfterThePeriod < 1 )
                    leadingZeroesToWriteAfterPeriod++;
                break;
            default:
                throw new System.Exception( "ZenmevelCharacterBuffer.Add(float,NumberOfPlacesAfterTheDecimal) called with NumberOfPlacesAfterTheDecimal != 4; if you want numbers other than 4 supported, add the support ;)" );
        }

        // Each half is written by the int overload, so both carry an i tag: 3.5 becomes fi3.i5000.
        InternalAdd( leadingNumbersToAdd, 0 ).InternalAdd( '.' );
        InternalAdd( numbersAfterThePeriod, leadingZeroesToWriteAfterPeriod );
        return this;
    }

    private ZenmevelSerializationBuffer InternalAdd( char Item )
    {
        // Every other writer sends its single characters, such as tags, commas and the period,
        // through here.
        if ( this.indexOfNextCharacter + 1 >= this.buffer.Length )
            ResizeForAdditionalLength( 1 );

        this.buffer[ indexOfNextCharacter++ ] = Item;
        return this;
    }

    private ZenmevelSerializationBuffer InternalAdd( bool Item )
    {
        //Code "type"
        InternalAdd( 'b' );
        // A bool is always exactly two characters, b1 or b0.
        return InternalAdd( Item ? '1' : '0' );
    }

    private ZenmevelSerializationBuffer InternalAdd( string Item )
    {
        //Code "type"
        InternalAdd( 's' );
        // Null and empty strings are written the same way, as si0, with no comma or text after the
        // length.
        if ( Item == null || Item.Length <= 0 )
            return InternalAdd( 0, 0 ); //just do an "empty string"

        int length = Item.Length;
        // The length comes before the comma and the text, so the count fixes where the text ends
        // even when the text contains commas: "a,b" becomes si3,a,b.
        InternalAdd( length, 0 ).InternalAdd( ',' );//I guess we'll do one use of commas to break things out too....
        return AddRaw( Item );
    }

    /// <summary>
    /// Writes the characters as given, with no type tag and no leading comma. The next AddItem
    /// still puts a comma after them, since the buffer is then not empty.
    /// </summary>
    public ZenmevelSerializationBuffer AddRaw( string RawString )
    {
        int length = RawString.Length;
        if ( this.indexOfNextCharacter + length >= this.buffer.Length )
            ResizeForAdditionalLength( length );

        for ( int i = 0; i < length; i++ )
            this.buffer[ indexOfNextCharacter++ ] = RawString[ i ];

        return this;
    }
    
    private void ResizeForAdditionalLength( int NeedsToAccomodateThisMuchMore )
    {
        // Always at least doubles, then keeps doubling until the needed length fits with one slot
        // to spare. With 512 slots, 500 used and 30 more needed, 530 is below 1024, so the array
        // becomes 1024.
        int numberOfTimesToDouble = 1;
        while ( this.indexOfNextCharacter + NeedsToAccomodateThisMuchMore >= ( this.buffer.Length << numberOfTimesToDouble ) )
            numberOfTimesToDouble++;
        ResizeTo( this.buffer.Length << numberOfTimesToDouble );
    }
    private void ResizeTo( int NewSize )
    {
        // Forces a full collection first when the reported heap size is over 500 MiB, the same
        // check as in ZenmevelCharacterDoubleBuffer.
        if ( GC.GetTotalMemory( false ) > 524288000L ) //megs
            GC.Collect();
        char[] NewBuffer = new char[ NewSize ];
        for ( int i = 0; i < buffer.Length; i++ )
            NewBuffer[ i ] = buffer[ i ];
        this.buffer = NewBuffer;
    }

    public override string ToString()
    {
        // Makes a new string on each call from the used part of the array; the buffer keeps its
        // contents.
        return new string( this.buffer, 0, this.indexOfNextCharacter );
    }

    public void Clear()
    {
        this.indexOfNextCharacter = 0;
    }

    public bool GetIsEmpty()
    {
        return this.indexOfNextCharacter == 0;
    }

    public int GetLength()
    {
        return this.indexOfNextCharacter;
    }

    public string DebugOnly_GetStringAfterLength( int Length )
    {
        // Takes an earlier GetLength() result and returns only what was written since then. If
        // length was 10 then and is 15 now, it returns the last 5 characters; if nothing was
        // added, it returns an empty string.
        int charactersToSnag = this.indexOfNextCharacter - Length;
        if ( charactersToSnag <= 0 )
            return "";

        char[] snaggedCharacters = new char[ charactersToSnag ];
        for ( int i = 0; i < charactersToSnag; i++ )
            snaggedCharacters[ i ] = this.buffer[ Length + i ];
        return new string( snaggedCharacters );
    }

    public string DebugOnly_GetInternalBuffer()
    {
        // Includes the whole array, with unused slots and characters left over from before a
        // Clear.
        return new string( this.buffer );
    }

    private static readonly ZenmevelSerializationBuffer temporaryBuffer = new ZenmevelSerializationBuffer();
    /// <summary>
    /// The shared instance and its in-use flag are both static, so every caller of
    /// AcquireTemporaryBuffer gets the same object.
    /// </summary>
    private static bool temporaryBufferIsAvailable = true;
    public static ZenmevelSerializationBuffer AcquireTemporaryBuffer()
    {
        if ( !temporaryBufferIsAvailable )
        {
            // On a second acquire, the flag is reset and the buffer cleared before the throw, so
            // the next acquire after the exception succeeds.
            ReleaseTemporaryBuffer();
            throw new System.Exception( "ZenmevelSerializationBuffer.AcquireTemporaryBuffer() called twice since last call to ReleaseTemporaryBuffer (if any)! Calling code needs to use a different instance." );
        }
        temporaryBufferIsAvailable = false;
        return temporaryBuffer;
    }

    public static void ReleaseTemporaryBuffer()
    {
        // A second release throws. A successful release clears the contents, so the next borrower
        // starts with an empty buffer.
        if ( temporaryBufferIsAvailable )
            throw new System.Exception( "ZenmevelSerializationBuffer.ReleaseTemporaryBuffer() called twice since last call to AcquireTemporaryBuffer (or called before AcquireTemporaryBuffer was ever called)!" );
        temporaryBufferIsAvailable = true;
        temporaryBuffer.Clear();
    }

    /// <summary>
    /// Ends a using block around AcquireTemporaryBuffer by handing the shared buffer back.
    /// </summary>
    public void Dispose()
    {
        // Releases the shared static buffer no matter which instance is disposed, so a using block
        // fits only around the buffer from AcquireTemporaryBuffer. Disposing any instance while
        // the shared one is not acquired throws.
        ReleaseTemporaryBuffer();
    }

}
