/// <summary>
/// Holds three values of independent types in public mutable fields. Create assigns every field
/// before the local is returned.
/// </summary>
public struct ThreeTuple<FirstType, SecondType, ThirdType>
{
    public FirstType FirstItem;
    public SecondType SecondItem;
    public ThirdType ThirdItem;

    public static ThreeTuple<FirstType, SecondType, ThirdType> Create( FirstType FirstItem, SecondType SecondItem, ThirdType ThirdItem )
    {
        ThreeTuple<FirstType, SecondType, ThirdType> Result;
        Result.FirstItem = FirstItem;
        Result.SecondItem = SecondItem;
        Result.ThirdItem = ThirdItem;
        return Result;
    }
}
