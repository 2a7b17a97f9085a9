/// <summary>
/// The identifiers of techs. Their numeric values index TechTypeData.Lookup and enum-indexed
/// arrays, so reordering or inserting values changes those indices.
/// </summary>
public enum TechType
{
    None = 0,
    [ZenmevelEnum(Key:"BankCorvette")]
    BankCorvette,
    [ZenmevelEnum(Key:"BankFrigate")]
    BankFrigate,
    [ZenmevelEnum(Key:"BankDestroyer")]
    BankDestroyer,
    [ZenmevelEnum(Key:"BankCruiser")]
    BankCruiser,
    [ZenmevelEnum(Key:"BankBattleship")]
    BankBattleship,
    [ZenmevelEnum(Key:"BankFlagship")]
    BankFlagship,
    [ZenmevelEnum(Key:"BankCarrier")]
    BankCarrier,
    [ZenmevelEnum(Key:"ChangeRaceAppearance")]
    ChangeRaceAppearance,
    [ZenmevelEnum(Key:"ChargeActionPoint")]
    ChargeActionPoint,
    [ZenmevelEnum(Key:"ChargeResearchPoint")]
    ChargeResearchPoint,
    [ZenmevelEnum(Key:"IncomeDivestiture")]
    IncomeDivestiture,
    [ZenmevelEnum(Key:"IncomeHyperAggression")]
    IncomeHyperAggression,
    [ZenmevelEnum(Key:"IncomeTooMuchMoney")]
    IncomeTooMuchMoney,
    [ZenmevelEnum(Key:"ResearchDeviationPush")]
    ResearchDeviationPush,
    [ZenmevelEnum(Key:"ResearchEnlargedForces")]
    ResearchEnlargedForces,
    [ZenmevelEnum(Key:"UnlockIntelFlight")]
    UnlockIntelFlight,
} //TechType

public static class TechTypeExtensionMethods
{
    public static TechTypeData GetData(this TechType Type)
    {
        return TechTypeData.Lookup[(int)Type];
    }
} //TechTypeExtensionMethods

/// <summary>
/// An array indexed by TechType. A length of N holds values below N, so indexing with N or more
/// throws.
/// </summary>
public class ZenmevelEnumIndexedArray_TechType<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_TechType(TechType Length)
    {
        this.internalArray = new T[(int)Length];
    }
    public T this[TechType key]
    {
        get { return this.internalArray[(int)key]; }
        set { this.internalArray[(int)key] = value; }
    }
} //ZenmevelEnumIndexedArray
