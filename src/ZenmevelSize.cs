using System;
using Random = System.Random; //this is because UnityEngine.Random exists as well, which makes just calling Random confusing and ambiguous. We prefer saying Random rather than System.Random
using UnityEngine;

public struct ZenmevelSize
{
    public int Width;
    public int Height;

    /// <summary>
    /// Struct built without a constructor; both fields must be assigned before return.
    /// </summary>
    public static ZenmevelSize Create( int Width, int Height )
    {
        ZenmevelSize Result;
        Result.Width = Width;
        Result.Height = Height;
        return Result;
    }
    public override string ToString()
    {
        return string.Format("({0},{1})", Width, Height);
    }
    /// <summary>
    /// Static field that is not readonly, so a write changes it for every user.
    /// </summary>
    public static ZenmevelSize ZeroZeroInstance = ZenmevelSize.Create(0,0);
}
