    /*
     * Orders strings so that runs of digits compare by numeric value and other runs compare as
     * text, for example "file9" before "file10". Compare walks both strings in step and uses
     * InChunk to cut each one into maximal runs of digits or non-digits. It returns at the first
     * pair of runs that differ.
     */
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class AlphanumComparator : IComparer<string>
    {
        private enum ChunkType { Alphanumeric, Numeric };

        /// <summary>
        /// Returns true when ch belongs to the run that began with otherCh, meaning both are digits
        /// or both are not, e.g. ('5','1') gives true and ('a','1') gives false.
        /// </summary>
        private bool InChunk(char ch, char otherCh)
        {
            ChunkType type = ChunkType.Alphanumeric;

            if (Char.IsDigit(otherCh))
            {
                type = ChunkType.Numeric;
            }

            if (type == ChunkType.Alphanumeric && Char.IsDigit(ch)
                || type == ChunkType.Numeric && !Char.IsDigit(ch))
            {
                return false;
            }

            return true;
        }

        public int Compare(string s1, string s2)
        {
            // If either argument is null, the two compare as equal.
            if (s1 == null || s2 == null)
            {
                return 0;
            }

            int thisMarker = 0, thisNumericChunk = 0;
            int thatMarker = 0, thatNumericChunk = 0;

            while (thisMarker < s1.Length || thatMarker < s2.Length)
            {
                // If one string runs out while the other still has text, the shorter one sorts
                // first, e.g. "abc" before "abc1".
                if (thisMarker >= s1.Length)
                {
                    return -1;
                }
                else if (thatMarker >= s2.Length)
                {
                    return 1;
                }

                char thisCh = s1[thisMarker];
                char thatCh = s2[thatMarker];

                StringBuilder thisChunk = new StringBuilder();
                StringBuilder thatChunk = new StringBuilder();

                // Collects one maximal run. The first character always goes in; later ones go in
                // only while InChunk matches them to the run's first character.
                while (thisMarker < s1.Length && (thisChunk.Length == 0 || InChunk(thisCh, thisChunk[0])))
                {
                    thisChunk.Append(thisCh);
                    thisMarker++;

                    if (thisMarker < s1.Length)
                    {
                        thisCh = s1[thisMarker];
                    }
                }

                while (thatMarker < s2.Length && (thatChunk.Length == 0 || InChunk(thatCh, thatChunk[0])))
                {
                    thatChunk.Append(thatCh);
                    thatMarker++;

                    if (thatMarker < s2.Length)
                    {
                        thatCh = s2[thatMarker];
                    }
                }

                int result = 0;
                // If both chunks contain numeric characters, sort them numerically
                if (Char.IsDigit(thisChunk[0]) && Char.IsDigit(thatChunk[0]))
                {
                    // Digit runs compare by length once leading zeros are dropped, then digit by
                    // digit, so runs of any length order by value.
                    string thisDigits = thisChunk.ToString().TrimStart('0');
                    string thatDigits = thatChunk.ToString().TrimStart('0');
                    // After trimming, "007" and "7" both become "7", while "9" against "10" gives
                    // lengths 1 and 2 and so -1. A run of only zeros trims to an empty string.
                    thisNumericChunk = thisDigits.Length;
                    thatNumericChunk = thatDigits.Length;

                    if (thisNumericChunk == thatNumericChunk)
                    {
                        // When the lengths match, the ordinal result becomes the left value and
                        // zero the right, so the two tests below reduce its sign to -1 or 1.
                        thisNumericChunk = string.CompareOrdinal(thisDigits, thatDigits);
                        thatNumericChunk = 0;
                    }

                    if (thisNumericChunk < thatNumericChunk)
                    {
                        result = -1;
                    }

                    if (thisNumericChunk > thatNumericChunk)
                    {
                        result = 1;
                    }
                }
                else
                {
                    // Two text runs, or a digit run against a text run, fall back to
                    // string.CompareTo, which follows the current culture.
                    result = thisChunk.ToString().CompareTo(thatChunk.ToString());
                }

                if (result != 0)
                {
                    return result;
                }
            }

            // Reached only when every pair of runs matched and both strings ended together, so
            // "a01" and "a1" compare equal.
            return 0;
        }
    }
