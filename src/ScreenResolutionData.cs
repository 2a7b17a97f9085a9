/*
 * Gathers the selectable screen resolutions once. It takes the display's reported modes, marked as
 * supported, and then a fixed list of common sizes. Both sources skip anything under 1024x720 and
 * drop duplicates by a WidthxHeight key. The shared List and Dictionary hold the same entries, and
 * the list is sorted ascending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Holds the screen resolutions that can be chosen: those reported by the display, plus a hardcoded list of common ones.
/// </summary>
public class ScreenResolutionData
{
	public static List<ScreenResolutionData> List = new List<ScreenResolutionData>();
	public static Dictionary<string, ScreenResolutionData> Dictionary = new Dictionary<string, ScreenResolutionData>();
	public static ScreenResolutionData BestMatchingAvailableNativeResolution = null;
	/// <summary>
	/// Makes later Initialize calls return early, so entries are not added to the list twice.
	/// </summary>
	static bool HasInitialized = false;

	//directly derived from http://en.wikipedia.org/wiki/List_of_common_resolutions
	public static int[][] DefinedResolutions = new int[10][] {
		new int[] { 800,600 },
		new int[] { 1024,600 },
		new int[] { 1024,768 },
		new int[] { 1280,600 },
		new int[] { 1280,720 },
		new int[] { 1280,768 },
		new int[] { 1280,960 },
		new int[] { 1280,1024 },
		new int[] { 1400,1050 },
		new int[] { 1680,1050 },
	};

	public string Name = "";
	public string Key = ""; // == [Width]x[Height]
	public int Width = 0;
	public int Height = 0;
	public int TotalPixels = 0;
	public bool IsDefinitelySupported = false;

	public ScreenResolutionData( int Width, int Height, bool IsDefinitelySupported )
	{
		this.Width = Width;
		this.Height = Height;
		this.TotalPixels = this.Width * this.Height;
		this.IsDefinitelySupported = IsDefinitelySupported;
		this.Key = this.Width + "x" + this.Height;
		// Resolutions reported by the display get " *" appended, so 1280x720 from the display is
		// named "1280x720 *".
		this.Name = this.Key + ( this.IsDefinitelySupported ? " *" : "" );
	}
	
	
	public static void Initialize()
	{
		if ( HasInitialized == true ) return;
		HasInitialized = true;

		ScreenResolutionData NewToAdd;
		foreach ( Resolution Resolution in Screen.resolutions )
		{
			// Keeps only modes at least 1024 wide and 720 tall; for example, 1280x600 is dropped
			// because of its height.
			if ( Resolution.height < 720 || Resolution.width < 1024 )
				continue;

			NewToAdd = new ScreenResolutionData( Resolution.width, Resolution.height, true );
			// A mode listed more than once, such as at several refresh rates, is added only once.
			if ( Dictionary.ContainsKey( NewToAdd.Key ) )
				continue;

			Dictionary.Add( NewToAdd.Key, NewToAdd );
			List.Add( NewToAdd );
		}

		foreach ( int[] Resolution in DefinedResolutions )
		{
			if ( Resolution[1] < 720 || Resolution[0] < 1024 )
				continue;

			// Display modes are added first, so a common size that the display also reports keeps
			// its supported flag.
			NewToAdd = new ScreenResolutionData( Resolution[0], Resolution[1], false );
			if ( Dictionary.ContainsKey( NewToAdd.Key ) )
				continue;

			Dictionary.Add( NewToAdd.Key, NewToAdd );
			List.Add( NewToAdd );
		}

		SortListOfResolutions( List );
	}

	private static void SortListOfResolutions( List<ScreenResolutionData> ListToSort )
	{
		ListToSort.Sort( delegate( ScreenResolutionData s1, ScreenResolutionData s2 )
		{
			// Order Priority, each least to most:
			//  1. Total pixels
			//  2. Height
			//  3. Width

            int _OrderResolutionOutcome = s1.TotalPixels.CompareTo(s2.TotalPixels);
            // Equal pixel counts fall through to height: 1024x900 and 1280x720 both have 921600
            // pixels, so 1280x720 sorts first.
            if (_OrderResolutionOutcome != 0) return _OrderResolutionOutcome;

            int _OrderHeightOutcome = s1.Height.CompareTo(s2.Height);
            if (_OrderHeightOutcome != 0) return _OrderHeightOutcome;

			int _OrderWidthOutcome = s1.Width.CompareTo( s2.Width );
			return _OrderWidthOutcome;
		});
	}
}
