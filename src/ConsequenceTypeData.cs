/// <summary>
/// Keeps the prediction text and result text of every ConsequenceType in a static array indexed by
/// the enum value. GetData reads from the array, and Consequence formats the strings with its
/// parameters. Initialize builds one entry per value from None up to Length-1, and must run after
/// Language.Current is loaded. Each constructor's switch decides which of the two texts to load.
/// </summary>
public static class ConsequenceTypeExtensionMethods
{
    public static ConsequenceTypeData GetData( this ConsequenceType Type )
    {
        return ConsequenceTypeData.Lookup[(int)Type];
    }
}
public class ZenmevelEnumIndexedArray_ConsequenceType<T>
{
    private readonly T[] internalArray = null;
    public ZenmevelEnumIndexedArray_ConsequenceType(ConsequenceType Length)
    {
        internalArray = new T[(int)Length];
    }
    public T this[ConsequenceType key]
    {
        get
        {
            return internalArray[(int)key];
        }
        set
        {
            internalArray[(int)key] = value;
        }
    }
}
public class ConsequenceTypeData
{
    public readonly ConsequenceType Type;
    public readonly string PredictionString = "";
    public readonly string ResultString = "";
    public ConsequenceTypeData( ConsequenceType Type )
    {
        this.Type = Type;
        // All three flags start true and the switch only turns them off. A type without a case
        // therefore loads both texts.
        bool WantsData = true;
        bool WantsPrediction = true;
        bool WantsResult = true;
        switch (this.Type)
        {
            // Neither value names a real consequence, so both texts stay "".
            case ConsequenceType.None:
            case ConsequenceType.Length:
                WantsData = false;
                break;

            // Loads only a prediction. The _Success and _Failure types below load only a result,
            // and any text that is skipped stays "".
            case ConsequenceType.PlantFalseEvidenceOfInternationalConspiracy:
                WantsResult = false;
                break;

            case ConsequenceType.PlantFalseEvidenceOfInternationalConspiracy_Success:
            case ConsequenceType.PlantFalseEvidenceOfInternationalConspiracy_Failure:
                WantsPrediction = false;
                break;
        }
        if (WantsData)
        {
            if (WantsPrediction)
                PredictionString = Language.Current.GetValueOnce("Consequence_Prediction_" + Type);
            if (WantsResult)
                ResultString = Language.Current.GetValue("Consequence_Result_" + Type);
        }
    }
    public static void Initialize()
    {
        if (HasInitialized == true)
            return;

        HasInitialized = true;

        // Unlike the ship modifier and profession tables, this loop starts at None, so None gets
        // an entry whose texts are both empty.
        for (ConsequenceType type = ConsequenceType.None; type < ConsequenceType.Length; type = (ConsequenceType)((int)type + 1))
        {
            ConsequenceTypeData newData = new ConsequenceTypeData(type);
            Lookup[(int)type] = newData;
        }
    }
    /// <summary>
    /// Sized to Length, which leaves no slot for the Length member itself. The array reference is
    /// readonly, but its slots can still be assigned.
    /// </summary>
    public static readonly ConsequenceTypeData[] Lookup = new ConsequenceTypeData[(int)ConsequenceType.Length];
    private static bool HasInitialized = false;
}
