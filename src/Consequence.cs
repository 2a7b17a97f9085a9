/// <summary>
/// Represents one predicted or resolved outcome: a consequence type, whose texts come from
/// ConsequenceTypeData, plus the string arguments substituted into those texts. SerializeTo writes
/// the type's int, a count and then each parameter. DeserializeFrom reads them back in that same
/// order, so the two methods must change together.
/// </summary>
public class Consequence
{
    public ConsequenceTypeData TypeData;
    public string[] FormatParameters;
    /// <summary>
    /// Private, so instances come only from Create or DeserializeFrom. The lookup needs
    /// ConsequenceTypeData.Initialize to have run first; otherwise TypeData is null.
    /// </summary>
    private Consequence( ConsequenceType Type )
    {
        TypeData = Type.GetData();
    }
    public static Consequence Create( ConsequenceType Type, string[] FormatParameters )
    {
        Consequence toReturn = new Consequence( Type );
        toReturn.FormatParameters = FormatParameters;
        return toReturn;
    }

    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        Buffer.AddItem( (int)TypeData.Type );

        // A null array is written as count 0. After a round trip it therefore comes back as an
        // empty array, not null.
        if (FormatParameters == null)
            Buffer.AddItem(0);
        else
        {
            Buffer.AddItem(FormatParameters.Length);
            for (int i = 0; i < FormatParameters.Length; i++)
                Buffer.AddItem(FormatParameters[i]);
        }
    }
    public static Consequence DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        // The stored int must name a value that has an entry in ConsequenceTypeData.Lookup, or the
        // constructor's lookup fails.
        ConsequenceType type = (ConsequenceType)InputBuffer.ReadInt32();
        Consequence toReturn = new Consequence(type);

        // The count sizes the new array directly, so a negative value makes the allocation throw
        // OverflowException.
        int paramLength = InputBuffer.ReadInt32();
        toReturn.FormatParameters = new string[paramLength];
        for (int i = 0; i < paramLength; i++)
            toReturn.FormatParameters[i] = InputBuffer.ReadString();

        return toReturn;
    }

    /// <summary>
    /// On a format failure, such as a placeholder index larger than the parameter count, returns a
    /// readable error string instead of throwing. If FormatParameters is null, the fallback lists
    /// no parameters.
    /// </summary>
    public string GetPredictionString()
    {
        try
        {
        return string.Format(TypeData.PredictionString, FormatParameters);
        }
        catch
        {
            string errorPredictionString = "ERROR PREDICT ("+TypeData.Type+"): "+TypeData.PredictionString+" -- PARAMS: ";
            for ( int i = 0; FormatParameters != null && i < FormatParameters.Length; i++ )
                errorPredictionString += FormatParameters[i] + " -- ";
            return errorPredictionString;
        }
    }
    /// <summary>
    /// Uses the same fallback as GetPredictionString but with the result text. For a type whose
    /// ResultString was left "", this returns "".
    /// </summary>
    public string GetResultString()
    {
        try
        {
            return string.Format(TypeData.ResultString, FormatParameters);
        }
        catch
        {
            string errorResultString = "ERROR RESULT (" + TypeData.Type + "): " + TypeData.ResultString + " -- PARAMS: ";
            for (int i = 0; FormatParameters != null && i < FormatParameters.Length; i++)
                errorResultString += FormatParameters[i] + " -- ";
            return errorResultString;
        }
    }
}
