/// <summary>
/// Small helpers over the four compass directions: flip one to its opposite, turn it a quarter step
/// in the order North, East, South, West, or test whether it runs North–South.
/// </summary>
public static class FourDirectionExtensionMethods
{
    public static FourDirection GetOpposite( this FourDirection Direction )
    {
        switch ( Direction )
        {
            case FourDirection.North: return FourDirection.South;
            case FourDirection.East: return FourDirection.West;
            case FourDirection.South: return FourDirection.North;
            case FourDirection.West: return FourDirection.East;
            // Any value other than the four compass points comes back unchanged, here and in the
            // quarter-turn below.
            default: return Direction;
        }
    }

    public static FourDirection GetDirectionAt90Degrees( this FourDirection Direction )
    {
        switch ( Direction )
        {
            // Four calls cycle back to the start: North, East, South, West, North.
            case FourDirection.North: return FourDirection.East;
            case FourDirection.East: return FourDirection.South;
            case FourDirection.South: return FourDirection.West;
            case FourDirection.West: return FourDirection.North;
            default: return Direction;
        }
    }

    public static bool GetIsVertical( this FourDirection Direction ) 
    {
        switch ( Direction )
        {
            case FourDirection.North: case FourDirection.South:
                return true;
            default:
                return false;
        }
    }
}
