/*
 * Holds one timed event on a meta map node: Create stamps its start with the world's current solar
 * months, SerializeTo and DeserializeFrom write and read its seven fields in one fixed order, and
 * the name, description and monthly logic all defer to the data looked up from its event type.
 */
using System;

public class NodeEvent
{
    public NodeEventType Type;
    // months remaining to the effect
    public int CurrentEventRemainingMonths;
    public TechType RelatedTech;
    public float StartingDate;
    public float EndingDate;
    public PlanetRawResourceType RelatedResource;
    public int Counter;

    /// <summary>
    /// Private, so instances come only from Create or DeserializeFrom.
    /// </summary>
    private NodeEvent() { }

    /// <summary>
    /// Sets only type, remaining months and start date; tech, resource, end date and counter keep
    /// their defaults until callers assign them.
    /// </summary>
    public static NodeEvent Create(NodeEventType Type, int Duration)
    {
        return new NodeEvent
        {
            Type = Type,
            CurrentEventRemainingMonths = Duration,
            StartingDate = World.Instance.SolarMonths
        };
    }

    public void SerializeTo(ZenmevelSerializationBuffer Buffer, bool IsForSendingOverNetwork)
    {
        // This write order must match the reads in DeserializeFrom, or every later field is read
        // shifted.
        Buffer.AddItem((int)Type)
            .AddItem(CurrentEventRemainingMonths)
            .AddItem((int)RelatedTech)
            .AddItem(StartingDate)
            .AddItem(EndingDate)
            .AddItem((int)RelatedResource)
            .AddItem(Counter);
    }

    public static NodeEvent DeserializeFrom(ZenmevelDeserializationBuffer InputBuffer, bool IsLoadingFromNetwork, WorldSerializationVersion DeserializingWorldVersion)
    {
        return new NodeEvent
        {
            Type = (NodeEventType)InputBuffer.ReadInt32(),
            CurrentEventRemainingMonths = InputBuffer.ReadInt32(),
            RelatedTech = (TechType)InputBuffer.ReadInt32(),
            StartingDate = InputBuffer.ReadFloat(),
            EndingDate = InputBuffer.ReadFloat(),
            RelatedResource = (PlanetRawResourceType)InputBuffer.ReadInt32(),
            Counter = InputBuffer.ReadInt32()
        };
    }

    public string GetFormattedName()
    {
        string name = Type.GetData().Name;
        // The type's name text serves as a format string with the resource name as argument {0},
        // so a name without placeholders passes through unchanged.
        return string.Format(name, RelatedResource.GetData().Name);
    }

    public string GetFormattedDescription()
    {
        string name = Type.GetData().Description;
        return string.Format(name, RelatedResource.GetData().Name);
    }

    public void DoEventMonthLogic(MetaMapNode Node, int Month)
    {
        // Passes this instance so the type's shared logic can act on this event's own fields.
        Type.GetData().DoEventMonthLogic(Node, Month, this);
    }
}
