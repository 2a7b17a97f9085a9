/// <summary>
/// Groups four values of independent types into one mutable value-type record with public fields.
/// Create assigns all four fields of an unassigned local, which C# requires before the local can be
/// returned.
/// </summary>
public struct FourTuple<FirstType, SecondType, ThirdType, FourthType>
{
    public FirstType FirstItem;
    public SecondType SecondItem;
    public ThirdType ThirdItem;
    public FourthType FourthItem;

    public static FourTuple<FirstType, SecondType, ThirdType, FourthType> Create( FirstType FirstItem, SecondType SecondItem, ThirdType ThirdItem, FourthType FourthItem )
    {
        FourTuple<FirstType, SecondType, ThirdType, FourthType> Result;
        Result.FirstItem = FirstItem;
        Result.SecondItem = SecondItem;
        Result.ThirdItem = ThirdItem;
        Result.FourthItem = FourthItem;
        return Result;
    }
}
