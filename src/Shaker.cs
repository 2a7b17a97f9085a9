//this class is just a shortcut for shaking a graphic, buttons, whatever.
public class Shaker
{
    /// <summary>
    /// The number of Update calls left to shake; each call uses one.
    /// </summary>
    public int ShakeCount = 0;
    public int MaxShakeOffset = 0;
    public int ShakeOffset = 0;
    public bool ShakeLeft = false;

    public Shaker( int ShakeCount, int MaxShakeOffset )
    {
        this.ShakeCount = ShakeCount;
        this.MaxShakeOffset = MaxShakeOffset;
    }

    /// <summary>
    /// Each call moves the offset one step toward the current limit. The call that finds the offset
    /// at plus or minus MaxShakeOffset reverses direction without moving. With a max of 2 the
    /// offsets run 1, 2, 2, 1, 0, -1, -2, -2, -1, and the offset resets to 0 once the count runs
    /// out.
    /// </summary>
    public void Update( )
    {
        if (this.ShakeCount > 0)
        {
            this.ShakeCount -= 1;
            if (this.ShakeLeft)
            {
                if (this.ShakeOffset <= -MaxShakeOffset)
                    this.ShakeLeft = false;
                else
                    this.ShakeOffset -= 1;
            }
            else
            {
                if (this.ShakeOffset >= MaxShakeOffset)
                    this.ShakeLeft = true;
                else
                    this.ShakeOffset += 1;
            }
        }
        else
            this.ShakeOffset = 0;
    }
}
