/*
 * Builds text in a growable char array without making a string for each append, and makes a string
 * only when the contents differ from the last one it produced. Each Add overload checks for space
 * first, grows the array by doubling through ResizeForAdditionalLength and ResizeTo, then writes
 * at indexOfNextCharacter and returns this so calls can be chained. Integers are written by hand:
 * digits go into a scratch array least significant first, then are copied out in reverse. The
 * reset methods only move the write index back to zero. lastToStringResult survives them, so the
 * Get methods can return the same string instance when rebuilt text matches it.
 */
using System;
using UnityEngine;

public class ZenmevelCharacterDoubleBuffer
{
    const int MAX_CHARACTER_LENGTH_OF_32_BIT_INT = 16;//The maximum int is 2,147,483,647 so we give it 16 instead of 11, to give it a lot of safety space
    const int MAX_CHARACTER_LENGTH_OF_TIME_IN_SECONDS = 16;

    private char[] buffer;
    private int indexOfNextCharacter;
    /// <summary>
    /// Holds the last string returned by a Get method. Starting it as an empty string lets the
    /// length comparison in those methods work before any string was made.
    /// </summary>
    private string lastToStringResult = "";

    /// <summary>
    /// Holds the digits of one int in reverse order, plus any commas, before they are copied into
    /// buffer in reading order. It is reused across calls so no array is made per number.
    /// </summary>
    private char[] temporaryIntReadingArray = new char[MAX_CHARACTER_LENGTH_OF_32_BIT_INT];

    public ZenmevelCharacterDoubleBuffer()
    {
        buffer = new char[32];
        indexOfNextCharacter = 0;
    }

    public ZenmevelCharacterDoubleBuffer Add( int Item )
    {
        return Add( Item, ZenmevelCharacterBufferIntSpecialFormat.None );
    }

    /// <summary>
    /// Appends only when the buffer already holds something, which suits separators: calling
    /// AddIfNotFirst(", ") before each item gives "a, b" rather than ", a, b".
    /// </summary>
    public ZenmevelCharacterDoubleBuffer AddIfNotFirst( string Item )
    {
        if ( this.indexOfNextCharacter <= 0 )
            return this;
        return Add( Item );
    }

    public ZenmevelCharacterDoubleBuffer Add( string Item )
    {
        int length = Item.Length;
        // The >= test keeps at least one free slot after the write, so the array grows even when
        // the text would exactly fill it.
        if ( this.indexOfNextCharacter + length >= this.buffer.Length )
            ResizeForAdditionalLength( length );

        for ( int i = 0; i < length; i++ )
            this.buffer[ indexOfNextCharacter++ ] = Item[ i ];

        return this;
    }
    /// <summary>
    /// Returns whether the entire string fit into the space in the buffer (true), or false if it did not. To check for if the string was empty first, just check Item.Length&lt;=0 first. :)
    /// </summary>
    public bool AddUpToNCharacters( string Item, int MaxCharacters )
    {
        // MaxCharacters caps the total length of the buffer, not the length of Item. With 5
        // characters already held, MaxCharacters 8 and Item "hello", only "hel" is written and
        // false is returned.
        int length = Item.Length;
        if ( length + indexOfNextCharacter > MaxCharacters )
            length = MaxCharacters - indexOfNextCharacter;
        // When the buffer already holds MaxCharacters or more, nothing is written, and the result
        // is true only for an empty Item.
        if ( length <= 0 )
            return Item.Length <= 0; //now there wasn't actually room for ANY, so we want to return
        
        if ( this.indexOfNextCharacter + length >= this.buffer.Length )
            ResizeForAdditionalLength( length );

        for ( int i = 0; i < length; i++ )
            this.buffer[ indexOfNextCharacter++ ] = Item[ i ];

        return length >= Item.Length;
    }

    public ZenmevelCharacterDoubleBuffer Add( string Item, int MaximumNumberOfCharacters )
    {
        int length = Item.Length;
        // Unlike AddUpToNCharacters, this cap applies to Item alone, whatever the buffer already
        // holds.
        if ( length > MaximumNumberOfCharacters )
            length = MaximumNumberOfCharacters;
        if ( this.indexOfNextCharacter + length >= this.buffer.Length )
            ResizeForAdditionalLength( length );

        for ( int i = 0; i < length; i++ )
            this.buffer[ indexOfNextCharacter++ ] = Item[ i ];

        return this;
    }

    public ZenmevelCharacterDoubleBuffer Add( int Item, ZenmevelCharacterBufferIntSpecialFormat Format )
    {
        switch ( Format )
        {
            case ( ZenmevelCharacterBufferIntSpecialFormat.None ):
            case ( ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas ):
            {
                // The plain format and the comma format share this path; the comma format only
                // changes what goes into the scratch array.
                bool UseThousandsCommas = ( Format == ZenmevelCharacterBufferIntSpecialFormat.ThousandsCommas );
                int MaxNeededBufferSize = MAX_CHARACTER_LENGTH_OF_32_BIT_INT + ( UseThousandsCommas ? 3 : 0 );
                // Reserves room for the longest possible result up front, so the sign, digit and
                // comma writes below need no further checks.
                if ( this.indexOfNextCharacter + MaxNeededBufferSize >= this.buffer.Length )
                    ResizeForAdditionalLength( MaxNeededBufferSize );

                // Zero needs its own case because the digit loop below runs only while Item is
                // above zero and would write nothing.
                if ( Item == 0 )
                {
                    this.buffer[ indexOfNextCharacter++ ] = '0';
                    break;
                }

                // The sign is written straight into buffer ahead of the digits, and Item is made
                // positive so that % 10 yields the digits 0 to 9.
                if ( Item < 0 )
                {
                    this.buffer[ indexOfNextCharacter++ ] = '-';
                    Item = -Item;
                }

                int charactersWritten = 0;
                int numbersWrittenInThisSet = 0;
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
                    if ( UseThousandsCommas )
                    {
                        // A comma goes in before the 4th, 7th and 10th digit counted from the
                        // right. So 1234567 fills the scratch array as 765,432,1 and comes out
                        // reversed as 1,234,567.
                        switch ( numbersWrittenInThisSet )
                        {
                            case ( 3 ):
                            case ( 6 ):
                            case ( 9 ):
                                this.temporaryIntReadingArray[ charactersWritten++ ] = ',';
                                break;
                        }
                    }
                    this.temporaryIntReadingArray[ charactersWritten++ ] = charToWrite;
                    numbersWrittenInThisSet++;
                    Item = Item / 10;
                }
                //And now put it out backwards
                for ( int i = charactersWritten - 1; i >= 0; i-- )
                {
                    // Reads the scratch array from its end, which turns the
                    // least-significant-first digits into normal reading order.
                    this.buffer[ indexOfNextCharacter++ ] = this.temporaryIntReadingArray[ i ];
                }
                break;
            }//end None/ThousandsCommas case
            case ( ZenmevelCharacterBufferIntSpecialFormat.Timespan_HH_MM_SS ):
            {
                if ( this.indexOfNextCharacter + MAX_CHARACTER_LENGTH_OF_TIME_IN_SECONDS >= this.buffer.Length )
                    ResizeForAdditionalLength( MAX_CHARACTER_LENGTH_OF_TIME_IN_SECONDS );//NOTE: this is a guaranteed overestimate

			    // Splits a count of seconds. For 3725, s = 5, then m = 2 and h = 1, written as
			    // 1:02:05. When h is zero the hours and their colon are left out, so 125 gives
			    // 02:05.
			    int s = Item % 60;
			    Item /= 60;

			    int m = Item % 60;
			    Item /= 60;

			    int h = Item;
			    if ( h > 0 )
			    {
				    // This nested Add does its own space check before writing the hours digits.
				    this.Add( h );
				    this.buffer[ indexOfNextCharacter++ ] = ':';//No \n
			    }
			    // Minutes and seconds are padded to two digits here because the plain int format
			    // writes no leading zeros.
			    if ( m < 10 )
                    this.buffer[ indexOfNextCharacter++ ] = '0';//No \n

                this.Add( m, ZenmevelCharacterBufferIntSpecialFormat.None );
                this.buffer[ indexOfNextCharacter++ ] = ':';//No \n
			    if ( s < 10 )
				    this.buffer[ indexOfNextCharacter++ ] = '0'; //No \n
			    
                Add( s, ZenmevelCharacterBufferIntSpecialFormat.None );
                break;
            }//end Timespan HH:MM:SS case
        }
        return this;
    }

    public ZenmevelCharacterDoubleBuffer AddIfNotFirst( char Item )
    {
        if ( this.indexOfNextCharacter <= 0 )
            return this;
        return Add( Item );
    }

    public ZenmevelCharacterDoubleBuffer Add( char Item )
    {
        if ( this.indexOfNextCharacter + 1 >= this.buffer.Length )
            ResizeForAdditionalLength( 1 );

        this.buffer[ indexOfNextCharacter++ ] = Item;
        return this;
    }

    public ZenmevelCharacterDoubleBuffer Add( ZenmevelCharacterDoubleBuffer OtherBuffer )
    {
        // Reads the other instance's private array directly and copies only its first GetLength()
        // characters. The other buffer is left unchanged.
        int length = OtherBuffer.GetLength();
        if ( this.indexOfNextCharacter + length >= this.buffer.Length )
            ResizeForAdditionalLength( length );

        for ( int i = 0; i < length; i++ )
            this.buffer[ indexOfNextCharacter++ ] = OtherBuffer.buffer[ i ];

        return this;
    }

    public void Prepend( string Item )
    {
        int length = Item.Length;
        if ( this.indexOfNextCharacter + length >= this.buffer.Length )
            ResizeForAdditionalLength( length );

        // Existing characters are moved right by Item.Length starting from the last one, so none
        // is overwritten before it has moved. For example, "cd" with Prepend("ab") moves to
        // positions 2 and 3, then "ab" is written at 0 and 1.
        for ( int i = this.indexOfNextCharacter - 1; i >= 0; i-- )
            this.buffer[ i + length ] = this.buffer[ i ];
        this.indexOfNextCharacter += length;
        for ( int i = 0; i < length; i++ )
            this.buffer[ i ] = Item[ i ];
    }

    private void ResizeForAdditionalLength( int NeedsToAccomodateThisMuchMore )
    {
        // Starts at one doubling so the array always at least doubles, then keeps doubling until
        // the needed length fits with a slot to spare. With 32 slots, 30 used and 100 more needed,
        // 130 is compared with 64 and then 128, and the array becomes 256.
        int numberOfTimesToDouble = 1;
        while ( this.indexOfNextCharacter + NeedsToAccomodateThisMuchMore >= ( this.buffer.Length << numberOfTimesToDouble ) )
            numberOfTimesToDouble++;
        ResizeTo( this.buffer.Length << numberOfTimesToDouble );
    }
    private void ResizeTo( int NewSize )
    {
        // Forces a full collection before allocating when the reported heap size is over 500 MiB
        // (524288000 bytes). GetTotalMemory(false) reads the figure without triggering a
        // collection itself.
        if ( GC.GetTotalMemory( false ) > 524288000L ) //megs
            GC.Collect();
        char[] NewBuffer = new char[ NewSize ];
        // Copies the whole old array, not just the used part, so indexOfNextCharacter stays valid
        // in the new one.
        for ( int i = 0; i < buffer.Length; i++ )
            NewBuffer[ i ] = buffer[ i ];
        this.buffer = NewBuffer;
    }

    public void ResetForNextUpdate()
    {
        // Only moves the write index. Old characters stay in the array until later adds overwrite
        // them, and lastToStringResult is kept for the next comparison.
        this.indexOfNextCharacter = 0;
    }

    public string GetStringAndResetForNextUpdate()
    {
        // Returns the cached string instance when the rebuilt text matches it character for
        // character, so text rebuilt the same way on every update makes no new string. An empty
        // buffer returns "" without making a new string, and in every case the index goes back to
        // zero.
        if ( this.indexOfNextCharacter == this.lastToStringResult.Length )
        {
            //Check the current results against the old ones
            for ( int i = 0; i < this.indexOfNextCharacter; i++ )
            {
                if ( this.buffer[ i ] != this.lastToStringResult[ i ] )
                {
                    //if different, generate a new little string
                    this.lastToStringResult = new string( this.buffer, 0, this.indexOfNextCharacter );
                    this.indexOfNextCharacter = 0;
                    return this.lastToStringResult;
                }
            }

            //If identical, skip generating a new string
            this.indexOfNextCharacter = 0;
            return this.lastToStringResult;
        }
        else
        {
            //if different, generate a new little string
            if ( this.indexOfNextCharacter == 0 )
                this.lastToStringResult = "";
            else
                this.lastToStringResult = new string( this.buffer, 0, this.indexOfNextCharacter );
            this.indexOfNextCharacter = 0;
            return this.lastToStringResult;
        }
    }

    public string GetStringWithoutResettingForNextUpdate()
    {
        // Uses the same caching as GetStringAndResetForNextUpdate, but keeps the contents, so more
        // can be appended and the text read again.
        if ( this.indexOfNextCharacter == this.lastToStringResult.Length )
        {
            //Check the current results against the old ones
            for ( int i = 0; i < this.indexOfNextCharacter; i++ )
            {
                if ( this.buffer[ i ] != this.lastToStringResult[ i ] )
                {
                    //if different, generate a new little string
                    this.lastToStringResult = new string( this.buffer, 0, this.indexOfNextCharacter );
                    return this.lastToStringResult;
                }
            }

            //If identical, skip generating a new string
            return this.lastToStringResult;
        }
        else
        {
            //if different, generate a new little string
            if ( this.indexOfNextCharacter == 0 )
                this.lastToStringResult = "";
            else
                this.lastToStringResult = new string( this.buffer, 0, this.indexOfNextCharacter );
            return this.lastToStringResult;
        }
    }

    public void EnsureResetForNextUpdate()
    {
        this.indexOfNextCharacter = 0;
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

    /// <summary>
    /// Returns the live array, which holds valid characters only up to GetLength(). Any later add
    /// that grows the buffer swaps in a new array, so a reference held from here no longer sees new
    /// writes.
    /// </summary>
    public char[] GetInternalBuffer()
    {
        return this.buffer;
    }
}
