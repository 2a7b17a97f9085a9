/// <summary>
/// Two destinations, ZenmevelDebugLog at 0 and ChunkGenTimes at 1, so the default value is
/// ZenmevelDebugLog.
/// </summary>
public enum DebugLogDestination
{
    ZenmevelDebugLog,
    ChunkGenTimes,
}
