/*
 * Records a finished contract as a log book entry and saves and loads it. Create copies the
 * current solar month and turns each consequence from the contract class's most recent completion
 * into a result string. SerializeTo and DeserializeFrom write and read the same fields in the same
 * order. Saves older than _70_NewLogBook hold only the name and month for each page.
 */
using System.Collections.Generic;

public class LogBookPage : ILogBookLineItem
{
    public string Name;
    public float SolarMonth;
    public RaceType Race;
    public bool ForPirate;
    public ContractConclusionType Conclusion;
    public readonly List<string> ResultStrings = new List<string>();

    /// <summary>
    /// Being private forces every page to come from Create or DeserializeFrom.
    /// </summary>
    private LogBookPage()
    {
        //this method intentionally left empty
    }
    public static LogBookPage Create(
        string Name,
        RaceType Race,
        bool ForPirate,
        ContractConclusionType Conclusion)
    {
        LogBookPage result = new LogBookPage();
        result.Name = Name;
        result.SolarMonth = World.Instance.SolarMonths;
        result.Race = Race;
        result.ForPirate = ForPirate;
        result.Conclusion = Conclusion;

        // The strings come from the contract class's static list for the last completion call, not
        // from any argument. Create therefore records whatever that last call left in the list.
        Contract.FinalizeEntries();
        for (int i = 0; i < Contract.LastCompletionLogicCall_Consequences.Count; i++)
        {
            Consequence consequence = Contract.LastCompletionLogicCall_Consequences[i];
            result.ResultStrings.Add(consequence.GetResultString());
        }

        return result;
    }
    //As always, this method must be EXACTLY mirrored in DeserializeFrom
    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        Buffer
            .AddItem(Name)
            .AddItem(SolarMonth)
            .AddItem((int)Race)
            .AddItem(ForPirate)
            .AddItem((int)Conclusion);
        // Writing the count first tells DeserializeFrom how many strings follow. An empty list
        // writes just a zero.
        Buffer.AddItem(ResultStrings.Count);
        for (int i = 0; i < ResultStrings.Count; i++)
            Buffer.AddItem(ResultStrings[i]);
    }
    public static LogBookPage DeserializeFrom(
        ZenmevelDeserializationBuffer InputBuffer,
        bool IsLoadingFromNetwork,
        WorldSerializationVersion DeserializingWorldVersion
        )
    {
        LogBookPage result = new LogBookPage();

        //As always, this method must be EXACTLY mirrored in SerializeTo
        result.Name = InputBuffer.ReadString();
        result.SolarMonth = InputBuffer.ReadFloat();
        // For older saves, four integers are read and discarded so the buffer stays aligned. Race,
        // ForPirate and Conclusion then stay at their defaults, and ResultStrings stays empty.
        if (DeserializingWorldVersion < WorldSerializationVersion._70_NewLogBook)
        {
            //Load/discard old data
            InputBuffer.ReadInt32();
            InputBuffer.ReadInt32();
            InputBuffer.ReadInt32();
            InputBuffer.ReadInt32();
        }
        else
        {
            // These reads follow the exact order and types that SerializeTo writes after
            // SolarMonth: int, bool, int, then a count followed by that many strings.
            result.Race = (RaceType)InputBuffer.ReadInt32();
            result.ForPirate = InputBuffer.ReadBool();
            result.Conclusion = (ContractConclusionType)InputBuffer.ReadInt32();

            int resultsCount = InputBuffer.ReadInt32();
            for (int i = 0; i < resultsCount; i++)
                result.ResultStrings.Add(InputBuffer.ReadString());
        }

        return result;
    }

    #region ILogBookLineItem Members

    public float GetSolarMonth()
    {
        return SolarMonth;
    }

    #endregion
}
