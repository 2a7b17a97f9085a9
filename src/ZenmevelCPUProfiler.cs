/*
 * Static pass-through to Unity's Profiler: BeginSample opens a named sample and EndSample closes
 * the innermost open one, so calls must nest in matched pairs.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ZenmevelCPUProfiler
{
	private static readonly Stack<string> SampleNames = new Stack<string>();
	private static ZenmevelCharacterBuffer logSinceLastCleanup = new ZenmevelCharacterBuffer();

	public static void BeginSample( string SampleName )
	{
		Profiler.BeginSample( SampleName );
	}
	public static void EndSample( string SampleName )
	{
		Profiler.EndSample();
	}

	public static void CheckForUnclosedSamples()
	{
	}
}
