/// <summary>
/// The number in each name is not its value: _90 is 1 and _170 is 4. Length is 5.
/// </summary>
public enum FiringCone
{
    Unlimited,//=0
    _90,
    _110,
    _150,
    _170,

    Length
}
