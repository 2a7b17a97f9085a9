/// <summary>
/// Types of log entries, mostly just for easier filtering and viewing
/// </summary>
public enum Verbosity : int
{
    /// <summary>
    /// This log entry will be displayed as normal.
    /// This is normally the best choice for log entries.
    /// </summary>
    Displayed = 0,

    /// <summary>
    /// This log entry will not be shown in normal release copies of the game.
    /// Use this for debug text only.
    /// </summary>
    Silent = 1
}
