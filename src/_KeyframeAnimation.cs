/*
 * Turns a plain-text animation script into a per-frame table and steps through it on a timer. The
 * constructor parses lines of the form FrameMS:n, GoToStartAtEnd or frame:property:value into
 * keyframes. It then fills every frame between them by linear interpolation into FullFramesList
 * and marks which transforms any frame uses. FixedTimingUpdate advances CurrentFrame at most once
 * per interval, either wrapping to zero or bouncing back and forth, and Reset rewinds it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// WARNING: This is entirely client-side. DO NOT CALL THIS FROM SIMULATION CODE!
/// 
/// Animation created in notepad with some defined AnchorPoints.
/// </summary>
public class KeyframeAnimation
{
	/// <summary>
	/// Index equals frame number; stays null when no keyframe above 0 is defined.
	/// </summary>
	public KeyframeAnimationFrame[] FullFramesList;
	public int TimeInMSBetweenFrames = 60;
	public bool GoToStartAtEnd = false;
	#region keyframing
	/// <summary>
	/// Really only here for the parse, honestly.
	/// </summary>
	public Dictionary<int, KeyframeAnimationFrame> KeyFrameDictionary = new Dictionary<int, KeyframeAnimationFrame>();
	/// <summary>
	/// Starts at zero
	/// </summary>
	public int CurrentFrame = 0;
	public bool IsFrameCountingUp = true;
	public DateTime TimeOfLastFrameChange = DateTime.Now; 
	#endregion
	public KeyframeAnimation( string CommandsToParse, string NameToShowWithErrors )
	{
		// Strips every space, turns CR into LF and collapses doubled newlines once, so \r\n
		// becomes a single \n; any empty lines that remain are skipped below.
		CommandsToParse = CommandsToParse.Replace( " ", "" ).Replace( "\r", "\n" ).Replace( "\n\n", "\n" );

		string[] components = CommandsToParse.Split('\n');
		if (NameToShowWithErrors.Length > 0)
			NameToShowWithErrors = "(" + NameToShowWithErrors + ") ";
		KeyframeAnimationFrame newFrame = null;
		int highestFrameIndex = 0;
		string command = "", subCommand = "", subCommandValue = "";
		
		#region ParsePhase
		int highestFrameDefinedInTheSource = 0;
		//by default false to save on cycles later
		bool doesAnythingModifyRotation = false,
				doesAnythingModifyScaling = false,
				doesAnythingModifyLocation = false;

		foreach ( string component in components )
		{
			if ( component.Length == 0 )
				continue;

			string[] subComponents = component.Split(':');
			command = subComponents[0];
			switch ( command )
			{
				case "FrameMS":
					try
					{
						// A missing or non-integer value is caught and logged, and the line is
						// ignored.
						this.TimeInMSBetweenFrames = Convert.ToInt32( subComponents[1] );
					}
					catch
					{
						ZenmevelDebugging.ZenmevelDebugLogSingleLine( NameToShowWithErrors + "Invalid FrameMS '" + TimeInMSBetweenFrames + "'", Verbosity.Displayed );
						continue;
					}
					break;
				case "GoToStartAtEnd":
					GoToStartAtEnd = true;
					break;
				default:
					try
					{
						// Any integer command is a frame number. Despite its name, this holds the
						// current line's frame, while highestFrameIndex keeps the maximum.
						highestFrameDefinedInTheSource = Convert.ToInt32( command );
					}
					catch
					{
						ZenmevelDebugging.ZenmevelDebugLogSingleLine( NameToShowWithErrors + "Invalid Overall Command '" + command + "'", Verbosity.Displayed );
						continue;
					}
					// Several lines for one frame, such as 5:Alpha:0.5 and 5:XOffset:10, merge
					// into the same keyframe object.
					if ( KeyFrameDictionary.ContainsKey( highestFrameDefinedInTheSource ) )
						newFrame = KeyFrameDictionary[ highestFrameDefinedInTheSource ];
					else
					{
						newFrame = new KeyframeAnimationFrame( highestFrameDefinedInTheSource );
						KeyFrameDictionary[ highestFrameDefinedInTheSource ] = newFrame;
					}
					if ( highestFrameDefinedInTheSource > highestFrameIndex )
						highestFrameIndex = highestFrameDefinedInTheSource;

					subCommand = subComponents.Length > 1 ? subComponents[1] : "";
					try
					{
						// Read before the switch, so a line without a third part throws and is
						// logged. This holds even for FlipX and FlipY, which need some value, such
						// as 5:FlipX:1. A bare 5 still creates an empty keyframe first. Unknown
						// property names are ignored.
						subCommandValue = subComponents[2];
						switch ( subCommand )
						{
							case "Alpha":
								// Invariant culture requires '.' as the decimal separator.
								newFrame.Alpha = FInt.CreateFromDoubleNonSim( Double.Parse(subCommandValue, CultureInfo.InvariantCulture) );
								break;
							case "Rotation":
								// Rotation and offsets accept integers only; fractional values
								// throw and are logged.
								newFrame.RotationDegrees = (FInt)Convert.ToInt32( subCommandValue );
								doesAnythingModifyRotation = true;
								break;
							case "ScaleX":
								newFrame.ScaleX = (FInt.CreateFromDoubleNonSim( Double.Parse(subCommandValue, CultureInfo.InvariantCulture)) );
								doesAnythingModifyScaling = true;
								break;
							case "ScaleY":
								newFrame.ScaleY = FInt.CreateFromDoubleNonSim( Double.Parse(subCommandValue, CultureInfo.InvariantCulture) );
								doesAnythingModifyScaling = true;
								break;
							case "ScaleAnchor":
								// Must match an AnchorLocation member name exactly, including
								// case.
								newFrame.ScaleAnchor = (AnchorLocation)Enum.Parse(typeof (AnchorLocation), subCommandValue);
								break;
							case "RotateAnchor":
								newFrame.RotateAnchor = (AnchorLocation)Enum.Parse( typeof( AnchorLocation ), subCommandValue );
								break;
							case "XOffset":
								newFrame.XOffset = (FInt)Convert.ToInt32( subCommandValue );
								doesAnythingModifyLocation = true;
								break;
							case "YOffset":
								newFrame.YOffset = (FInt)Convert.ToInt32( subCommandValue );
								doesAnythingModifyLocation = true;
								break;
							case "FlipX":
								newFrame.FlipX = true;
								break;
							case "FlipY":
								newFrame.FlipY = true;
								break;
						}
					}
					catch
					{
						ZenmevelDebugging.ZenmevelDebugLogSingleLine( NameToShowWithErrors + "Invalid Value '" + subCommandValue + "' for property '" + subCommand + "'", Verbosity.Displayed );
						continue;
					}
					break;
			}
		}
		#endregion

		#region FixupPhase
		// With no frame above 0, FullFramesList stays null; negative frame numbers are stored in
		// the dictionary but never placed.
		if ( highestFrameIndex <= 0 ) //trivial null
			return;
		// A highest frame of 5 gives a six-slot array, indexes 0 to 5.
		highestFrameIndex++; //to make the loops and the array below work.  Sort of a mess, honestly, but I didn't want to rewrite what I had above
		FullFramesList = new KeyframeAnimationFrame[highestFrameIndex];
		#region first frame
		if ( KeyFrameDictionary.ContainsKey( 0 ) )
			FullFramesList[ 0 ] = KeyFrameDictionary[ 0 ];
		else
		{
			// A synthesized frame 0 keeps the constructor defaults but borrows its anchors from
			// the first later keyframe.
			FullFramesList[ 0 ] = new KeyframeAnimationFrame( 0 );
			KeyframeAnimationFrame framethreehundredsixtytecheight = FindNextKeyframe( 1 );
			if ( framethreehundredsixtytecheight != null )
			{
				FullFramesList[ 0 ].RotateAnchor = framethreehundredsixtytecheight.RotateAnchor;
				FullFramesList[ 0 ].ScaleAnchor = framethreehundredsixtytecheight.ScaleAnchor;
			}
		}
		#endregion
		#region other frames
		KeyframeAnimationFrame prevKeyframe = FullFramesList[ 0 ], nextKeyframe = null;
		for ( int i = 1; i < FullFramesList.Length; i++ )
		{
			if ( KeyFrameDictionary.ContainsKey( i ) )
			{
				FullFramesList[ i ] = KeyFrameDictionary[ i ];
				prevKeyframe = FullFramesList[ i ];
				// Forces a fresh search for the next keyframe at the following gap.
				nextKeyframe = null; //dirty it up
			}
			else
			{
				if ( nextKeyframe == null )
					nextKeyframe = FindNextKeyframe( i + 1 );
				KeyframeAnimationFrame frame = new KeyframeAnimationFrame( i );
				FullFramesList[ i ] = frame;

				// Fraction of the way from the previous keyframe to the next: prev 2, next 6 and i
				// 4 give 2/4 = 0.5. The highest frame is always a keyframe, so each gap has a next
				// one; the null branch falls back to the previous values.
				FInt percentage = ( nextKeyframe != null   &&  nextKeyframe.FrameIndex > prevKeyframe.FrameIndex )
				                  ? (FInt)( i - prevKeyframe.FrameIndex ) / (FInt)( nextKeyframe.FrameIndex - prevKeyframe.FrameIndex )
				                  : Mat.Zero;

				frame.Alpha = nextKeyframe == null ? prevKeyframe.Alpha
				                  : GetAdjustedValue( prevKeyframe.Alpha, nextKeyframe.Alpha, percentage );
				frame.RotationDegrees = nextKeyframe == null ? prevKeyframe.RotationDegrees
				                      : GetAdjustedValue( prevKeyframe.RotationDegrees, nextKeyframe.RotationDegrees, percentage );
				// Anchors are not interpolated: in-between frames take the next keyframe's
				// anchors, while the flips below come from the previous keyframe.
				frame.RotateAnchor = nextKeyframe == null ? prevKeyframe.RotateAnchor : nextKeyframe.RotateAnchor;
				frame.ScaleX = nextKeyframe == null ? prevKeyframe.ScaleX
				                  : GetAdjustedValue( prevKeyframe.ScaleX, nextKeyframe.ScaleX, percentage );
				frame.ScaleY = nextKeyframe == null ? prevKeyframe.ScaleY : GetAdjustedValue( prevKeyframe.ScaleY, nextKeyframe.ScaleY, percentage );
				frame.ScaleAnchor = nextKeyframe == null ? prevKeyframe.ScaleAnchor : nextKeyframe.ScaleAnchor;
				frame.XOffset = nextKeyframe == null ? prevKeyframe.XOffset : GetAdjustedValue( prevKeyframe.XOffset, nextKeyframe.XOffset, percentage );
				frame.YOffset = nextKeyframe == null ? prevKeyframe.YOffset : GetAdjustedValue( prevKeyframe.YOffset, nextKeyframe.YOffset, percentage );
				frame.FlipX = prevKeyframe.FlipX;
				frame.FlipY = prevKeyframe.FlipY;
			}
		}
		#endregion

		// to minimize how much the simulation has to hammer away doing unnecessary math
		if ( doesAnythingModifyRotation )
			foreach ( KeyframeAnimationFrame f in FullFramesList )
				f.DoesRotation = doesAnythingModifyRotation;
		// As with rotation above, every frame gets the flag when any keyframe set a scale, and it
		// stays false otherwise.
		if ( doesAnythingModifyScaling )
			foreach ( KeyframeAnimationFrame f in FullFramesList )
				f.DoesScaling = doesAnythingModifyScaling;
		if ( doesAnythingModifyLocation )
			foreach ( KeyframeAnimationFrame f in FullFramesList )
				f.DoesMovement = doesAnythingModifyLocation;
		#endregion
	}

	private FInt GetAdjustedValue( FInt Last, FInt Next, FInt Percentage )
	{
		// Linear step: Last 0, Next 10 and Percentage 0.25 give 2.5; equal raw values return Last
		// untouched.
		return Next.RawValue == Last.RawValue ? Last : Last + ( ( Next - Last ) * Percentage );
	}
	private KeyframeAnimationFrame FindNextKeyframe( int SearchFromIndex )
	{
		// Searches only up to FullFramesList.Length, so the array must be allocated before this is
		// called.
		for (; SearchFromIndex < FullFramesList.Length; SearchFromIndex++ )
			if ( KeyFrameDictionary.ContainsKey( SearchFromIndex ) )
				return KeyFrameDictionary[ SearchFromIndex ];
		return null;
	}

	public void Reset()
	{
		// Back to frame 0 counting up, with the interval restarting from now.
		CurrentFrame = 0;
		IsFrameCountingUp = true;
		TimeOfLastFrameChange = DateTime.Now;
	}

	/// <summary>
	/// CLIENT SIDE ONLY - call with FixedUpdate to get consistent timing.  Allowed to be called as many times as desired, as it only advances once the frame interval has passed
	/// </summary>
	public void FixedTimingUpdate()
	{
		// At most one frame advances per call, however late it is. The timer restarts from now, so
		// lateness is not carried over. A trivial animation (no frames, or only frame 0) has no
		// FullFramesList and stays on frame 0.
		int ms = (int)Math.Round(( DateTime.Now - TimeOfLastFrameChange ).TotalMilliseconds);
		if ( FullFramesList == null || ms < this.TimeInMSBetweenFrames )
			return;
		TimeOfLastFrameChange = DateTime.Now;
		if ( this.IsFrameCountingUp )
		{
			CurrentFrame++;
			if ( CurrentFrame >= FullFramesList.Length )
			{
				if ( this.GoToStartAtEnd )
					this.CurrentFrame = 0;
				else
				{
					// Bounce: the last frame was just shown, so step back to the one before it.
					// With 6 frames the sequence runs 0 to 5, then 4, 3, 2, 1, 0, 1 and so on.
					this.CurrentFrame = FullFramesList.Length - 2;
					this.IsFrameCountingUp = false;
				}
			}
		}
		else
		{
			CurrentFrame--;
			if ( CurrentFrame < 0 )
			{
				// Frame 0 was just shown, so resume counting up from 1.
				CurrentFrame = 1;
				this.IsFrameCountingUp = true;
			}
		}
	}
}

/// <summary>
/// WARNING: This is entirely client-side. do not call this from simulation code!
/// </summary>
public class KeyframeAnimationFrame
{
	public int FrameIndex = 0;

	public FInt Alpha;
	public FInt RotationDegrees;
	public AnchorLocation RotateAnchor;
	public FInt ScaleX, ScaleY;
	public AnchorLocation ScaleAnchor;
	public FInt XOffset, YOffset;

	public bool FlipX = false, FlipY = false;
	
	/// <summary>
	/// Filled in by KeyframeAnimation after interpolation, with one value shared by all frames of
	/// that animation.
	/// </summary>
	public bool DoesRotation = false;
	public bool DoesScaling = false;
	public bool DoesMovement = false;
	
	/// <summary>
	/// Defaults are full alpha, unit scale, no rotation or offset, and centred anchors. Properties
	/// a keyframe never sets keep these values and are interpolated from them.
	/// </summary>
	public KeyframeAnimationFrame( int FrameIndex )
	{
		this.FrameIndex = FrameIndex;
		
		this.Alpha = Mat.One;
		this.RotationDegrees = Mat.Zero;
		this.RotateAnchor = AnchorLocation.Center;
		this.ScaleX = Mat.One;
		this.ScaleY = Mat.One;
		this.ScaleAnchor = AnchorLocation.Center;
		this.XOffset = Mat.Zero;
		this.YOffset = Mat.Zero;
	}

	public override string ToString()
	{
		// Lists only the values that differ from the constructor defaults, for example FI:3,
		// A:0.5, FlipX.
		return "FI:" + this.FrameIndex
		     + ( Alpha != Mat.One ? ", A:" + Alpha.ToDoubleNonSim() : "" )
		     + ( RotationDegrees != Mat.Zero ? ", R:" + RotationDegrees.ToDoubleNonSim() : "" )
		     + ( RotateAnchor != AnchorLocation.Center ? ", RA:" + RotateAnchor : "" )
		     + ( ScaleX != Mat.One ? ", SX:" + ScaleX.ToDoubleNonSim() : "" )
		     + ( ScaleY != Mat.One ? ", SY:" + ScaleY.ToDoubleNonSim() : "" )
		     + ( ScaleAnchor != AnchorLocation.Center ? ", SA:" + ScaleAnchor : "" )
		     + ( XOffset != Mat.Zero ? ", X:" + XOffset.ToDoubleNonSim() : "" )
		     + ( YOffset != Mat.Zero ? ", Y:" + YOffset.ToDoubleNonSim() : "" )
		     + ( FlipX ? ", FlipX" : "" )
		     + ( FlipY ? ", FlipY" : "" );
	}
}
