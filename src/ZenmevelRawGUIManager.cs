/*
 * A global singleton keeps the enabled screen zones and mouse-up listeners. Zones and listeners
 * register and unregister themselves through their own Enable/Disable, which track an IsEnabled
 * flag. On each input event, mouse-up listeners are tried in order until one returns true, and
 * zones are hit-tested against the cursor. Zones also support a mark/sweep cycle: callers mark
 * zones, Enable clears the mark, and Sweep disables any zone still marked. Debug drawing outlines
 * every enabled zone with its name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ZenmevelRawGUIManager
{    
	public static ZenmevelRawGUIManager Instance = new ZenmevelRawGUIManager();

	public bool DebugDisplayOn = false;

	public int DebugPhase = 1;


	private readonly List<ZenmevelRawGUIActiveScreenZone> EnabledActiveScreenZones = new List<ZenmevelRawGUIActiveScreenZone>();
	private readonly List<ZenmevelRawGUINextMouseUpListener> EnabledNextMouseUpListeners = new List<ZenmevelRawGUINextMouseUpListener>();

	private ZenmevelRawGUIManager()
	{
	}	
	public void EnableActiveScreenZone( ZenmevelRawGUIActiveScreenZone Zone )
	{
		// The Contains check keeps each zone in the list at most once, at the cost of a linear
		// scan.
		if ( ! this.EnabledActiveScreenZones.Contains( Zone ) )
			this.EnabledActiveScreenZones.Add( Zone );
	}
	public void DisableActiveScreenZone( ZenmevelRawGUIActiveScreenZone Zone )
	{
		if ( this.EnabledActiveScreenZones.Contains( Zone ) )
			this.EnabledActiveScreenZones.Remove( Zone );
	}
	public void EnableNextMouseUpListener( ZenmevelRawGUINextMouseUpListener Listener )
	{
		if ( ! this.EnabledNextMouseUpListeners.Contains( Listener ) )
			this.EnabledNextMouseUpListeners.Add( Listener );
	}
	public void DisableNextMouseUpListener( ZenmevelRawGUINextMouseUpListener Listener )
	{
		if ( this.EnabledNextMouseUpListeners.Contains( Listener ) )
			this.EnabledNextMouseUpListeners.Remove( Listener );
	}



	public void ReinitializeForNewGame()
	{

	}

	public bool LetNextMouseUpListenersProcessMouseUp( ZenmevelMouseInput MouseInput )
	{
		// Listeners are asked in registration order, and the first to return true stops the loop.
		// A listener stays registered after it fires until Disable is called.
		for ( int i = 0; i < this.EnabledNextMouseUpListeners.Count; i++ )
		{
			ZenmevelRawGUINextMouseUpListener Listener = this.EnabledNextMouseUpListeners[i];
			if (Listener.Delegate( MouseInput ))
				return true;

		}

		return false;
	}

	private ZenmevelRawGUIActiveScreenZone lastTriggeredZone = null;
	public bool LetZonesProcessMouseInput ( ZenmevelMouseInput MouseInput )
	{
		// When the cursor is over the notification sidebar's buttons, with a 10-unit margin, the
		// method returns false before touching any zone, so neither handle nor lack-of-event
		// delegates run.
		if ( ZenmevelMouseInput.Instance.WindowIAmInside == NotificationSidebar.Instance &&
		     ZenmevelMouseInput.Instance.ScreenPoint.GetIsInRect( NotificationSidebar.Instance.buttons.lastAdjustedScreenBounds, 10 ) )
			return false; //let the sidebar handle itself

		ZenmevelPoint ScreenPoint = MouseInput.ScreenPoint;

		ZenmevelRawGUIActiveScreenZone Zone;

		bool AnyZoneHandled = false;
		// Each zone containing the point is flagged and recorded as lastTriggeredZone, so the
		// record ends on the last such zone in list order. Containing zones get
		// HandleMouseEventDelegate until one returns true. Every other zone gets
		// HandleLackOfMouseEventDelegate: zones outside the point, containing zones after the
		// event was handled, and containing zones with no handle delegate.
		for ( int i = 0; i < this.EnabledActiveScreenZones.Count; i++ )
		{
			Zone = this.EnabledActiveScreenZones[i];

			if ( Zone.ScreenRectangle.ContainsPoint( ScreenPoint ) )
			{
				this.lastTriggeredZone = Zone;
				Zone.MouseCursorWasInThisZoneSinceLastForget = true;

				if ( !AnyZoneHandled && Zone.HandleMouseEventDelegate != null )
				{
					if ( Zone.ForMouseCursorPurposes_CanBeClicked )
						Game.Instance.MouseCursorWasOverClickableElementSinceLastCheck = true;
					AnyZoneHandled = Zone.HandleMouseEventDelegate( MouseInput );
				}
				else if ( Zone.HandleLackOfMouseEventDelegate != null ) 
					Zone.HandleLackOfMouseEventDelegate( MouseInput );
			}
			else
			{
				if ( Zone.HandleLackOfMouseEventDelegate != null ) 
					Zone.HandleLackOfMouseEventDelegate( MouseInput );
			}
		}

		return AnyZoneHandled;
	}

	public void DrawAllEnabledScreenZones ( UnityRenderer R )
	{
		for ( int i = 0; i < this.EnabledActiveScreenZones.Count; i++ )
		{
			ZenmevelRawGUIActiveScreenZone Zone = this.EnabledActiveScreenZones[i];

			Color DebugColor;
			// The last zone hit is drawn light red, all others light green.
			if ( Zone == this.lastTriggeredZone )
				DebugColor = ColorMath.LightRed;
			else
				DebugColor = ColorMath.LightGreen;

			R.DrawLineHorizontal( Zone.ScreenRectangle.Left,  Zone.ScreenRectangle.Right, Zone.ScreenRectangle.Top,    ZenmevelLineType.Basic, 0.5f, DebugColor, DrawIn.ScreenUnits, DrawLayer.DebugText );
			R.DrawLineHorizontal( Zone.ScreenRectangle.Left,  Zone.ScreenRectangle.Right, Zone.ScreenRectangle.Bottom, ZenmevelLineType.Basic, 0.5f, DebugColor, DrawIn.ScreenUnits, DrawLayer.DebugText );
			R.DrawLineVertical  ( Zone.ScreenRectangle.Left,  Zone.ScreenRectangle.Top, Zone.ScreenRectangle.Bottom, ZenmevelLineType.Basic, 0.5f, DebugColor, DrawIn.ScreenUnits, DrawLayer.DebugText );
			R.DrawLineVertical  ( Zone.ScreenRectangle.Right, Zone.ScreenRectangle.Top, Zone.ScreenRectangle.Bottom, ZenmevelLineType.Basic, 0.5f, DebugColor, DrawIn.ScreenUnits, DrawLayer.DebugText );

			R.DrawSpriteText  ( Zone.DebugName, Zone.ScreenRectangle.Left, Zone.ScreenRectangle.Top, 11f, DebugColor, BitmapFontType.ZektonWhiteBold, DrawIn.ScreenUnits, DrawLayer.DebugText );
		}
	}

	public void AddDebugDisplayRectangle( ZenmevelRectangle Rectangle, string DebugName, Color Color, int DebugPhase )
	{
		// Requests are ignored unless their phase equals the manager's DebugPhase, which starts at
		// 1.
		if ( this.DebugPhase != DebugPhase )
			return;

		if ( Game.Instance.DebugOutputOn )
			ZenmevelDebugging.ZenmevelDebugLog( "AddDebugDisplayRectangle:" + DebugName + ":" + Rectangle, Verbosity.Silent );
		ZenmevelRawGUIActiveScreenZone Zone = ZenmevelRawGUIActiveScreenZone.Create( "Debug:" + DebugName, false );
		Zone.ScreenRectangle = Rectangle;
		Zone.DebugOverrideColor = Color;
	}
	public void AddDebugDisplayRectangle( Rect Rectangle, string DebugName, Color Color, int DebugPhase )
	{
		this.AddDebugDisplayRectangle( ZenmevelRectangle.Create( Rectangle ), DebugName, Color, DebugPhase );
	}
}

public class ZenmevelRawGUIActiveScreenZone
{
	public ZenmevelRectangle ScreenRectangle = ZenmevelRectangle.AllZerosInstance;
	public RawGUIMouseEventHandler HandleMouseEventDelegate = null;
	public RawGUIMouseEventHandler HandleLackOfMouseEventDelegate = null;
	public bool ForMouseCursorPurposes_CanBeClicked = false;
	public int RelatedEntityID = -1;
	public bool RelatedBool = false;


	private          bool IsEnabled = false;
	private          bool NeedsMark = false;

	public           bool MouseCursorWasInThisZoneSinceLastForget = false;
	public           string DebugName = "";
	public           Color DebugOverrideColor = ColorMath.Transparent;

	private ZenmevelRawGUIActiveScreenZone( string DebugName, bool ForMouseCursorPurposes_CanBeClicked )
	{
		this.DebugName = DebugName;
		this.ForMouseCursorPurposes_CanBeClicked = ForMouseCursorPurposes_CanBeClicked;
	}
	public static ZenmevelRawGUIActiveScreenZone Create ( string DebugName, bool ForMouseCursorPurposes_CanBeClicked )
	{
		ZenmevelRawGUIActiveScreenZone zone = new ZenmevelRawGUIActiveScreenZone( DebugName, ForMouseCursorPurposes_CanBeClicked );
		return zone;
	}

	/// <summary>
	/// NeedsMark is cleared even when the zone is already enabled, so a zone re-enabled after Mark
	/// survives the next Sweep.
	/// </summary>
	public void Enable()
	{
		this.NeedsMark = false;

		if ( this.IsEnabled )
			return;
		
		this.IsEnabled = true;

		ZenmevelRawGUIManager.Instance.EnableActiveScreenZone( this );
	}
	public void Disable()
	{
		if ( !this.IsEnabled )
			return;
		
		this.IsEnabled = false;

		ZenmevelRawGUIManager.Instance.DisableActiveScreenZone( this );
	}

	//usually at the start of the frame
	public void Mark()
	{
		this.NeedsMark = true;
	}

	//usually at the end of the frame
	public bool Sweep()
	{
		// Sweep returns true whenever the mark is still set, even if the zone was already
		// disabled. The mark is not cleared here, so later sweeps keep returning true until Enable
		// runs.
		if ( this.NeedsMark )
		{
			this.Disable();
			return true;
		}
		return false;
	}


	//call this once the event has been handled elsewhere
	public void ForgetHadEvent()
	{
		this.MouseCursorWasInThisZoneSinceLastForget = false;
	}
	/// <summary>
	/// This returns true if it contains that point
	/// </summary>
	public static bool CollectionContainsPoint<T>( ZenmevelSparseLookup<T, ZenmevelRawGUIActiveScreenZone> Collection, ZenmevelPoint ScreenPoint )
	{
		// Disabled zones are skipped, and the scan stops at the first enabled zone containing the
		// point.
		int Count = Collection.GetPairCount();
		for ( int i = 0; i < Count; i++ )
		{
			ZenmevelRawGUIActiveScreenZone Zone = Collection.GetPairByIndex( i ).Value;
			if ( !Zone.IsEnabled )
				continue;//skip over inactive ones
			if ( Zone.ScreenRectangle.ContainsPoint( ScreenPoint ) )
				return true;
		}
		return false;
	}
}

public class ZenmevelRawGUINextMouseUpListener
{
	public RawGUIMouseEventHandler Delegate = null;

	private          bool IsEnabled = false;

	/// <summary>
	/// Uses the same idempotent flag pattern as the zones, but with no mark/sweep.
	/// </summary>
	public void Enable()
	{
		if ( this.IsEnabled )
			return;
		
		this.IsEnabled = true;

		ZenmevelRawGUIManager.Instance.EnableNextMouseUpListener( this );
	}
	public void Disable()
	{
		if ( !this.IsEnabled )
			return;
		
		this.IsEnabled = false;

		ZenmevelRawGUIManager.Instance.DisableNextMouseUpListener( this );
	}



}
