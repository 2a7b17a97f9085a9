using System;
using System.Diagnostics;

/// <summary>
/// Debug logging, reports of things that should never happen, and a shared stopwatch for timing.
/// Every log line goes to ZenmevelDebugLog.txt in the per-user folder; lines logged as
/// Verbosity.Displayed are also added to the local message log on screen.
/// </summary>
public static class ZenmevelDebugging
{
    private const string DEBUG_LOG_FILENAME = "ZenmevelDebugLog.txt";
    /// <summary>
    /// Reports of things that should never happen; the file is cleared at each start
    /// (Game.LoadFirstCriticalData).
    /// </summary>
    private const string MYSTERY_ERRORS_FILENAME = "MysteryErrors.txt";

    public static void ZenmevelDebugLog( string Message, Verbosity Verbosity = Verbosity.Displayed )
    {
        Configuration.WriteToErrorFile( DEBUG_LOG_FILENAME, Verbosity.ToString(), Message );
        ShowIfDisplayed( Message, Verbosity );
    }

    public static void ZenmevelDebugLog( Exception Exception, Verbosity Verbosity = Verbosity.Displayed )
    {
        ZenmevelDebugLog( Exception.ToString(), Verbosity );
    }

    /// <summary>
    /// As ZenmevelDebugLog, written as one line without the entry separator.
    /// </summary>
    public static void ZenmevelDebugLogSingleLine( string Message, Verbosity Verbosity = Verbosity.Displayed )
    {
        Configuration.WriteToErrorFileSingleLine( DEBUG_LOG_FILENAME, Verbosity.ToString(), Message );
        ShowIfDisplayed( Message, Verbosity );
    }

    private static void ShowIfDisplayed( string Message, Verbosity Verbosity )
    {
        if ( Verbosity != Verbosity.Displayed )
            return;
        ZenmevelGUIManager.Instance.AddLocalMessage( Message, ColorMath.LightYellow );
    }

    /// <summary>
    /// A note for the developer (a missing file, a case nobody wrote): kept in the mystery errors
    /// file and the debug log, not shown to the player.
    /// </summary>
    public static void TellTheDeveloper( string Message )
    {
        Configuration.WriteToErrorFile( MYSTERY_ERRORS_FILENAME, "TellTheDeveloper", Message );
        ZenmevelDebugLog( Message, Verbosity.Silent );
    }

    /// <summary>
    /// A broken assumption in the code: kept in the mystery errors file with the stack trace, and
    /// shown in the message log.
    /// </summary>
    public static void ProcessAssertionFailure( string Message )
    {
        Configuration.WriteToErrorFile( MYSTERY_ERRORS_FILENAME, "Assertion failure", Message + Environment.NewLine + Environment.StackTrace );
        ZenmevelDebugLog( "Assertion failure: " + Message, Verbosity.Displayed );
    }

    #region Stopwatch
    private static readonly Stopwatch stopwatch = new Stopwatch();

    public static void ResetStopwatch()
    {
        stopwatch.Reset();
    }

    public static void StartStopwatch()
    {
        stopwatch.Start();
    }

    public static void StopStopwatch()
    {
        stopwatch.Stop();
    }

    /// <summary>
    /// Time measured since the last reset, in milliseconds.
    /// </summary>
    public static float GetStopwatchMilliseconds()
    {
        return (float)stopwatch.Elapsed.TotalMilliseconds;
    }
    #endregion
}
