/// <summary>
/// This class exists to allow for a "pointer" primitive that can be passed 
/// around freely!  These should be highly restricted in use -- if you find
/// yourself using these all over a class, then you're probably doing something
/// wrong.
/// </summary>
public class RefInt
{
    /// <summary>
    /// RefInt wraps an int in a reference type, so several holders see and change the same value.
    /// </summary>
    public int i;

    public RefInt( int value )
    {
        this.i = value;
    }
}
