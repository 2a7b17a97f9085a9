/*
 * Reads values back from one string in sequence. Each value starts with a type marker: 'i' for
 * int, 'I' for long, "fi" for float, 'b' for bool and 's' for string. A read also consumes the one
 * character that ends the value, so calls must follow the writer's order and types. Each ReadX
 * calls TryReadX with throwing on, while TryReadX with throwing off reports some failures through
 * WasSuccessful and returns a default. A single shared instance can be borrowed through
 * AcquireTemporaryBuffer and given back through ReleaseTemporaryBuffer or Dispose, with a flag
 * that rejects a second borrow.
 */
using System;

/// <summary>
/// Reads back values that were written as compact, type-prefixed text.  Far faster than XML or other 
/// serialization methods that send along tons of metadata for no reason.
/// </summary>
public class ZenmevelDeserializationBuffer : IDisposable
{
    //the string data that we are reading from
    private string buffer;
    //the index of the next character to read
    private int nextDataIndex = 0;
    /// <summary>
    /// Read position stored by SaveCurrentReadPoint. Only one point is kept, so each save
    /// overwrites the previous one.
    /// </summary>
    private int savedDataIndex = 0;

    /// <summary>
    /// The shared instance starts with null input and gets data only through ClearAndSwitchTo after
    /// it is acquired.
    /// </summary>
    private readonly static ZenmevelDeserializationBuffer temporaryBuffer = Create(null);
    /// <summary>
    /// False while some caller holds temporaryBuffer.
    /// </summary>
    private static bool temporaryBufferIsAvailable = true;

    private ZenmevelDeserializationBuffer(string Input)
    {
        buffer = Input;
        nextDataIndex = 0;
    }

    public static ZenmevelDeserializationBuffer Create(string Input)
    {
        return new ZenmevelDeserializationBuffer(Input);
    }

    /// <summary>
    /// Reuses this instance for new input by moving the read position back to the start;
    /// savedDataIndex is left as it was.
    /// </summary>
    public void ClearAndSwitchTo(string Input)
    {
        buffer = Input;
        nextDataIndex = 0;
    }

    public int ReadInt32()
    {
        bool unused;
        return TryReadInt32(out unused, true);
    }

    public int TryReadInt32(out bool WasSuccessful, bool ThrowExceptionOnFailure)
    {
        if (buffer.Length <= nextDataIndex)
        {
            if (ThrowExceptionOnFailure)
                throw Helper_FormatException("TryReadInt32: Data.Length <= DataStringIndex");
            WasSuccessful = false;
            return 0;
        }
        // This prefix check throws even when ThrowExceptionOnFailure is false. Only reading past
        // the end and finding no digit are reported through WasSuccessful.
        if (buffer[nextDataIndex++] != 'i')
            throw Helper_FormatException("TryReadInt32: did not start with i!");
        int output = 0;
        bool foundAtLeastOneDigit = false;
        bool isNegative = false;
        int digit;

        if (buffer[nextDataIndex] == '-')
        {
            isNegative = true;
            nextDataIndex++;
        }
        // The first non-digit ends the number and is skipped as its terminator. Example:
        // "i-42,i7," gives -42 and leaves the index on the second 'i', ready for the next read. If
        // the string ends right after the digits, there is nothing to skip.
        for (; nextDataIndex < buffer.Length; nextDataIndex++)
        {
            if (buffer[nextDataIndex] < '0' || buffer[nextDataIndex] > '9')
            {
                nextDataIndex++;
                break;
            }
            digit = buffer[nextDataIndex] - '0';
            output *= 10;
            output += digit;
            foundAtLeastOneDigit = true;
        }

        // Input such as "i," or "i-," reaches here with no digits.
        if (!foundAtLeastOneDigit)
        {
            if (ThrowExceptionOnFailure)
                throw Helper_FormatException( "TryReadInt32: No Valid Integer Found");
            WasSuccessful = false;
            return 0;
        }

        if ( isNegative )
            output = -output;

        WasSuccessful = true;
        return output;
    }


    public long ReadInt64()
    {
        bool unused;
        return TryReadInt64(out unused, true);
    }

    public long TryReadInt64(out bool WasSuccessful, bool ThrowExceptionOnFailure)
    {
        if (buffer.Length <= nextDataIndex)
        {
            if (ThrowExceptionOnFailure)
                throw Helper_FormatException("TryReadInt64: Data.Length <= DataStringIndex");
            WasSuccessful = false;
            return 0;
        }
        // Same layout and rules as TryReadInt32, with an 'I' marker and a long accumulator.
        if (buffer[nextDataIndex++] != 'I')
            throw Helper_FormatException("TryReadInt64: did not start with I");
        long output = 0;
        bool foundAtLeastOneDigit = false;
        bool isNegative = false;
        int digit;

        if (buffer[nextDataIndex] == '-')
        {
            isNegative = true;
            nextDataIndex++;
        }
        for (; nextDataIndex < buffer.Length; nextDataIndex++)
        {
            if (buffer[nextDataIndex] < '0' || buffer[nextDataIndex] > '9')
            {
                nextDataIndex++;
                break;
            }
            digit = buffer[nextDataIndex] - '0';
            output *= 10;
            output += digit;
            foundAtLeastOneDigit = true;
        }

        if (!foundAtLeastOneDigit)
        {
            if (ThrowExceptionOnFailure)
                throw Helper_FormatException("TryReadInt64: No Valid Integer Found");
            WasSuccessful = false;
            return 0L;
        }

        if (isNegative)
            output = -output;

        WasSuccessful = true;
        return output;
    }


    public float ReadFloat()
    {
        bool unused;
        return TryReadFloat(out unused, true);
    }

    /// <summary>
    /// Format: "fi", an optional '-', integer digits, then '.', 'i' and the fraction digits, ending
    /// at a terminator. The writer floors, so the fraction is added to the signed whole part: "fi3.i25,"
    /// gives 3 + 0.25 = 3.25 and "fi-2.i7500," gives -2 + 0.75 = -1.25.
    /// </summary>
    public float TryReadFloat(out bool WasSuccessful, bool ThrowExceptionOnFailure)
    {
        if (buffer.Length <= nextDataIndex)
        {
            if (ThrowExceptionOnFailure)
                throw Helper_FormatException("TryReadFloat: Data.Length <= DataStringIndex");
            WasSuccessful = false;
            return 0;
        }
        if (buffer[nextDataIndex++] != 'f')
            throw Helper_FormatException("TryReadFloat: did not start with f!");
        if (buffer[nextDataIndex++] != 'i')
            throw Helper_FormatException("TryReadFloat: pre-decimal part did not start with i!");
        // output first collects the whole-number digits; at the '.' they move to wholePart and
        // output restarts for the fraction digits.
        int output = 0;
        int wholePart = 0;
        bool foundAtLeastOneDigit = false;
        bool isNegative = false;
        int digit = 0;
        // -1 means no '.' has been seen yet. 0 means the '.' was just read, so the next character
        // has to be the 'i' that opens the fraction. Above 0 counts fraction digits.
        int digitsAfterTheDecimal = -1;
        bool startedPostDecimal = false;
        int decimalMultiplierBeforeConverting = 1;

        if (buffer[nextDataIndex] == '-')
        {
            isNegative = true;
            nextDataIndex++;
        }
        while (nextDataIndex < buffer.Length)
        {
            char nextChar = buffer[nextDataIndex];
            if (digitsAfterTheDecimal == 0 && !startedPostDecimal)
            {
                if (nextChar != 'i')
                    throw Helper_FormatException("TryReadFloat: post-decimal part did not start with i!");
                startedPostDecimal = true;
                //don't increment here; the index is advanced once at the bottom of the loop
            }
            else if (nextChar == '.')
            {
                if (digitsAfterTheDecimal != -1)
                {
                    if (ThrowExceptionOnFailure)
                        throw Helper_FormatException("TryReadFloat: Multiple Decimals from");
                    WasSuccessful = false;
                    return 0;
                }
                if (!foundAtLeastOneDigit)
                {
                    if (ThrowExceptionOnFailure)
                        throw Helper_FormatException("TryReadFloat: Number Started With A Decimal");
                    WasSuccessful = false;
                    return 0;
                }
                digitsAfterTheDecimal = 0;
                wholePart = output;
                output = 0;
                //don't increment!  See above
            }
            else if (nextChar < '0' || nextChar > '9')
            {
                // Any other non-digit ends the value and is consumed as its terminator, as in the
                // integer readers.
                nextDataIndex++;
                break;
            }
            else
            {
                //an actual digit
                digit = buffer[nextDataIndex] - '0';
                output *= 10;
                output += digit;
                foundAtLeastOneDigit = true;
                // Every fraction digit multiplies the divisor by 10.
                if (!(digitsAfterTheDecimal < 0))
                    decimalMultiplierBeforeConverting *= 10;
                if (digitsAfterTheDecimal != -1 )
                    digitsAfterTheDecimal++;
            }

            nextDataIndex++;
        }
        // "fi3.i," reaches here with zero fraction digits and fails.
        if (digitsAfterTheDecimal == 0)
        {
            if (ThrowExceptionOnFailure)
                throw Helper_FormatException("TryReadFloat: Number Ended With A Decimal");
            WasSuccessful = false;
            return 0;
        }

        if (!foundAtLeastOneDigit)
        {
            if (ThrowExceptionOnFailure)
            {
                throw Helper_FormatException( "TryReadFloat: No Valid Integer Found");
            }
            WasSuccessful = false;
            return 0;
        }

        // With no '.', all digits form the whole part, so "fi7," gives 7.
        if (digitsAfterTheDecimal == -1)
        {
            wholePart = output;
            output = 0;
        }
        if (isNegative)
            wholePart = -wholePart;

        // The sum is computed in double and narrowed to float only at the end.
        double floatOutput = wholePart + (double)output / decimalMultiplierBeforeConverting;
        WasSuccessful = true;
        return (float)floatOutput;
    }

    private FormatException Helper_FormatException( string prefix )
    {
        // The message holds the whole buffer with "~*~" inserted at the read position, marking
        // where parsing stopped.
        return new FormatException(prefix + " \n" + buffer.Insert( nextDataIndex, "~*~") );
    }

    public bool ReadBool()
    {
        bool unused;
        return TryReadBool(out unused, true);
    }

    public bool TryReadBool(out bool WasSuccessful, bool ThrowExceptionOnFailure)
    {
        if (buffer.Length <= nextDataIndex)
        {
            if (ThrowExceptionOnFailure)
                throw Helper_FormatException("TryReadBool: Data.Length <= DataStringIndex");
            WasSuccessful = false;
            return false;
        }
        // With throwing off, a wrong prefix is not reported and the next character is still read
        // as the value.
        if (buffer[nextDataIndex++] != 'b')
        {
            if (ThrowExceptionOnFailure)
                throw Helper_FormatException("ReadBool: did not start with b!");
        }

        // Reads the value character, then skips one more character as the terminator without
        // checking it. "b1," gives true and leaves the index after the comma.
        char value = buffer[nextDataIndex++];
        nextDataIndex++;

        bool output;
        switch (value)
        {
            case '0':
                output = false;
                break;
            case '1':
                output = true;
                break;
            default:
                if (ThrowExceptionOnFailure)
                    throw Helper_FormatException( "ReadBool: Can Only Accept 0 or 1, found:" + value );
                WasSuccessful = false;
                return false;
        }
        WasSuccessful = true;
        return output;
    }

    public string ReadString()
    {
        if (buffer[nextDataIndex++] != 's')
            throw Helper_FormatException("ReadString: did not start with s!");
        // The length is stored as an int value, so "si5,hello," reads 's', then "i5," including
        // its comma, then five characters and one terminator.
        int length = ReadInt32();
        // For a zero or negative length it returns without skipping any further character.
        if (length <= 0)
            return string.Empty;
        string output = buffer.Substring(nextDataIndex, length);
        nextDataIndex += length;
        nextDataIndex++;

        return output;
    }

    #region Debug-Only Calls

    public string DebugOnly_GetInternalBuffer()
    {
        return buffer;
    }

    public int DebugOnly_GetCurrentIndex()
    {
        return nextDataIndex;
    }
    public string DebugOnly_GetContentsStartingFromIndex(int Index)
    {
        return buffer.Substring(Index);
    }
    public string DebugOnly_GetRemainingContentsAsSeparateString()
    {
        return buffer.Substring( nextDataIndex);
    }
    /// <summary>
    /// Returns the text consumed since Index, or "" when Index is at or past the read position.
    /// </summary>
    public string DebugOnly_GetContentsStartingFromIndexToCurrentIndex(int Index)
    {
        int length = nextDataIndex - Index;
        if (length <= 0)
            return "";
        return buffer.Substring(Index, length);
    }

    public void SaveCurrentReadPoint()
    {
        savedDataIndex = nextDataIndex;
    }
    /// <summary>
    /// Moves back to the last saved point, or to 0 if nothing has been saved since construction.
    /// </summary>
    public void RevertToSavedReadPoint()
    {
        nextDataIndex = savedDataIndex;
    }
    #endregion

    public static ZenmevelDeserializationBuffer AcquireTemporaryBuffer()
    {
        // On a second acquire the buffer is released first, which also clears its input, and then
        // the call throws.
        if ( !temporaryBufferIsAvailable )
        {
            ReleaseTemporaryBuffer();
            throw new Exception( "ZenmevelInputBuffer.AcquireTemporaryBuffer() called twice since last call to ReleaseTemporaryBuffer (if any)! Calling code needs to use a different instance." );
        }
        temporaryBufferIsAvailable = false;
        return temporaryBuffer;
    }

    public static void ReleaseTemporaryBuffer()
    {
        if ( temporaryBufferIsAvailable )
            throw new Exception( "ZenmevelInputBuffer.ReleaseTemporaryBuffer() called twice since last call to AcquireTemporaryBuffer (or called before AcquireTemporaryBuffer was ever called)!" );

        temporaryBufferIsAvailable = true;
        // Switching to null drops the last input, so any read on the shared buffer after release
        // fails on the null buffer.
        temporaryBuffer.ClearAndSwitchTo( null );
    }

    /// <summary>
    /// Ends a using block around AcquireTemporaryBuffer by handing the shared buffer back.
    /// </summary>
    public void Dispose()
    {
        // Acts on the shared buffer's flag whatever instance it is called on, so it throws when
        // the shared buffer is not currently acquired.
        ReleaseTemporaryBuffer();
    }

}
