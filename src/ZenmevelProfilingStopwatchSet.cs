/*
 * Times nested, named sections with Stopwatch and mirrors each outermost section into the Unity
 * profiler. Each set maps names to a stopwatch plus an optional child set, and keeps at most one
 * sample open at its own level. A start while a sample is open passes down to that sample's child
 * set, so the tree follows how the calls nest. A stop walks down to the deepest open sample, and
 * the names must match. GetSamplesAsString prints the tree, and it can also reset the timings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;

/// <summary>
/// A nested time profiler built on the Stopwatch object, which also reports to the Unity profiler.
/// NOTE: something must call DiscardSamples at the end, if any "StartRecordingAgainstSample" are unpaired by "StopRecordingAgainstCurrentSample" calls
/// </summary>
public class ZenmevelProfilingStopwatchSet
{
    /// <summary>
    /// Reading a missing name through the sparse lookup yields an entry rather than failing. Child
    /// sets are made only when a sample has nested samples.
    /// </summary>
    private readonly ZenmevelSparseLookup<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Samples = ZenmevelSparseLookup<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>>.Create();
    /// <summary>
    /// An empty string means no sample is open at this level.
    /// </summary>
    private string CurrentSample = "";
    /// <summary>
    /// Records names in the order they were first started since the last clear. The unsorted report
    /// uses this order, and names missing from it are left out of any report.
    /// </summary>
    private readonly List<string> SamplesEncounteredSinceLastClear = new List<string>();
    private readonly bool LogInUnityToo = true;
    private ZenmevelProfilingStopwatchSet() { }
    public static ZenmevelProfilingStopwatchSet Create()
    {
        return new ZenmevelProfilingStopwatchSet();
    }

    public void StartRecordingAgainstSample( string SampleName )
    {
        Game.Instance.DebugText = "PROFILING ON: " + SampleName;
        // When a sample is already open here, the new one nests inside it, and the child set is
        // created on first need.
        if ( CurrentSample != "" )
        {
            if ( Samples[CurrentSample].RightItem == null )
                Samples[CurrentSample].RightItem = Create();

            Samples[CurrentSample].RightItem.StartRecordingAgainstSample( SampleName );
        }
        else
        {
            if ( Samples[SampleName] == null )
                Samples[SampleName] = RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>.Create( new ZenmevelProfilingStopwatch(), null );//we don't make a child ZenmevelProfilingStopwatchSet unless it is needed by something deeper

            if ( LogInUnityToo )
                UnityEngine.Profiler.BeginSample( SampleName );

            // Start adds to the time already recorded, so repeated start/stop pairs under one name
            // add up.
            Samples[SampleName].LeftItem.Start();

            CurrentSample = SampleName;

            if ( !SamplesEncounteredSinceLastClear.Contains( SampleName ) )
                SamplesEncounteredSinceLastClear.Add( SampleName );
        }
    }

    public void StopRecordingAgainstCurrentSample(string SampleName)
    {
        Game.Instance.DebugText = "PROFILING OFF: " + SampleName;
        if ( ( Samples[CurrentSample].RightItem != null && Samples[CurrentSample].RightItem.CurrentSample != "" ) ) //note that because Samples is a SparseLookup, it IS legitimate to request an item we know has merely been instantiated (it will actually instantiate itself, if needed)
            Samples[CurrentSample].RightItem.StopRecordingAgainstCurrentSample( SampleName );
        else
        {
            // A name that does not match the open sample resets this set and all its children
            // before throwing.
            if ( CurrentSample != SampleName )
            {
                DiscardSamples();
                throw new Exception( "ZenmevelProfilingStopwatchSet.StopRecordingAgainstCurrentSample: tried to stop sample \"" + SampleName + "\" but CurrentSample is \"" + CurrentSample + "\"" );
            }

            if ( LogInUnityToo )
                UnityEngine.Profiler.EndSample();

            Samples[SampleName].LeftItem.Stop();

            CurrentSample = "";
        }
    }

    /// <summary>
    /// Shared by every set. It is cleared before and after each report.
    /// </summary>
    private static readonly ZenmevelCharacterBuffer tempBuffer = new ZenmevelCharacterBuffer();
    public string GetSamplesAsString( bool SortByMagnitudeDescending, int OmitIfFewerThanThisManyMilliseconds, bool ClearSamples)
    {
        tempBuffer.Clear();
        GetSamplesAsString_Inner( tempBuffer, SortByMagnitudeDescending, OmitIfFewerThanThisManyMilliseconds, ClearSamples, 0);
        string result = tempBuffer.ToString();
        tempBuffer.Clear();
        return result;
    }
    /// <summary>
    /// Sorts either by total ticks, largest first, or by first-start order. An entry that is below
    /// the threshold or not started since the last clear is omitted together with its children.
    /// </summary>
    private void GetSamplesAsString_Inner( ZenmevelCharacterBuffer Buffer, bool SortByMagnitudeDescending, int OmitIfFewerThanThisManyMilliseconds, bool ClearSamples, int Depth )
    {
        if ( SortByMagnitudeDescending )
            Samples.Sort( ( Left, Right ) => { return Right.Value.LeftItem.ElapsedTicks.CompareTo( Left.Value.LeftItem.ElapsedTicks ); } );
        else
            Samples.Sort( ( Left, Right ) => { return SamplesEncounteredSinceLastClear.IndexOf( Left.Key ).CompareTo( SamplesEncounteredSinceLastClear.IndexOf( Right.Key ) ); } );


        for (int i = 0; i < Samples.GetPairCount(); i++)
        {
            ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> pair = Samples.GetPairByIndex( i );

            if (pair.Value.LeftItem.ElapsedMilliseconds >= OmitIfFewerThanThisManyMilliseconds && SamplesEncounteredSinceLastClear.Contains( pair.Key ))
            {
                // Each line has one asterisk per nesting level, then tab-separated columns for
                // name, total ms, start count and average ms, e.g. 100 ms over 3 starts prints an
                // average of "33".
                for ( int j = 0; j < Depth; j++ ) Buffer.Add( "*" );
                if ( Depth > 0 ) Buffer.Add( " " );
                Buffer.Add( pair.Key );
                Buffer.Add( '\t' );
                Buffer.Add( pair.Value.LeftItem.ElapsedMilliseconds.ToString() );
                Buffer.Add( '\t' );
                Buffer.Add( pair.Value.LeftItem.TimesStartedSinceReset );
                Buffer.Add( '\t' );
                Buffer.Add( ( ( double ) pair.Value.LeftItem.ElapsedMilliseconds / ( double ) pair.Value.LeftItem.TimesStartedSinceReset ).ToString( "0" ) );
                Buffer.Add( Environment.NewLine );
                if ( pair.Value.RightItem != null )
                    pair.Value.RightItem.GetSamplesAsString_Inner( Buffer, SortByMagnitudeDescending, OmitIfFewerThanThisManyMilliseconds, ClearSamples, Depth + 1 );
            }
            // Reset applies to omitted entries too, so everything starts from zero after a
            // clearing report.
            if ( ClearSamples )
                pair.Value.LeftItem.Reset();
        }

        if ( ClearSamples )
            SamplesEncounteredSinceLastClear.Clear();
    }

    /// <summary>
    /// Zeroes every stopwatch in this set and all its children, forgets the first-start order and
    /// closes the open sample.
    /// </summary>
    public void DiscardSamples()
    {
        for (int i = 0; i < Samples.GetPairCount(); i++)
        {
            ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> pair = Samples.GetPairByIndex( i );

            if ( pair.Value.RightItem != null )
                pair.Value.RightItem.DiscardSamples();
            pair.Value.LeftItem.Reset();
            SamplesEncounteredSinceLastClear.Clear();
        }
        CurrentSample = "";
    }

    #region Class Members
    /// <summary>
    /// Wraps Stopwatch to count how many times it has been started since the last reset, for the
    /// average column.
    /// </summary>
    private class ZenmevelProfilingStopwatch
    {
        private readonly Stopwatch internalStopwatch = new Stopwatch();
        public int TimesStartedSinceReset = 0;

        public void Reset()
        {
            internalStopwatch.Reset();
            TimesStartedSinceReset = 0;
        }

        public void Start()
        {
            internalStopwatch.Start();
            TimesStartedSinceReset++;
        }

        public void Stop()
        {
            internalStopwatch.Stop();
        }

        /// <summary>
        /// Ticks give a finer sort than milliseconds when samples take under 1 ms.
        /// </summary>
        public long ElapsedTicks
        {
            get { return internalStopwatch.ElapsedTicks; }
        }

        public long ElapsedMilliseconds
        {
            get { return internalStopwatch.ElapsedMilliseconds; }
        }
    }
    #endregion
}
