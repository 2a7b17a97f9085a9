/*
 * Generic array helpers: Clear sets every element to default(T), and Contains scans linearly,
 * matching null to null and other items by Equals, returning false for a null array. The
 * SORT_PREFER constants are -1/0/1 ordering results.
 */
using System;

public static class ZenmevelArrayMethods
{
     public const int SORT_PREFER_LEFT = -1;
    public const int SORT_PREFER_NEITHER = 0;
    public const int SORT_PREFER_RIGHT = 1;

    public static void Clear<T>(T[] Array)
    {
        for (int i = 0; i < Array.Length; i++)
            Array[i] = default(T);
    }

    public static bool Contains<T>(T[] Array, T Item)
    {
        if (Array == null)
            return false;
        for (int i = 0; i < Array.Length; i++)
            if (Array[i] == null ? Item == null : Array[i].Equals(Item))
                return true;
        return false;
    }
}
