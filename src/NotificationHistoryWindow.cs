/*
 * Shows a scrollable history of all world notifications, newest first, and lets the player narrow
 * the list by the notification icon or by the related race. Each filter state is pushed onto
 * viewChain. Close (also triggered by Cancel, the close button or a click outside the central
 * area) steps back one state, and from the first state it hides the window and may reopen
 * NodeSummaryWindow. Show must be called to start a fresh chain. The top entry of the chain also
 * decides which full-screen background is drawn and whether the bounding box is suppressed.
 */
using System;
using System.Collections.Generic;

public class NotificationHistoryWindow : AbstractZenmevelWindow
{
	#region Instance
	public static NotificationHistoryWindow Instance = new NotificationHistoryWindow();
	NotificationHistoryWindow()
	{
		this.AllowsDragging = false;
		this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
		this.OverrideBackgroundStyle = Game.defPanelTextWhite;
		this.ToolbarTextCharacterSize = 14;
		this.ToolbarTextFont = BitmapFontType.ZektonWhiteBold;
		this.ShouldDrawUnderlyingBox = false;
	}
	#endregion

	//UI: Composed UI controls, one per panel. Updated as needed
	//Generally prefixed with "ui", but there are exceptions
	private ZenmevelCustomDrawButtons<Notification> buttons;
	//END UI CONTROLS

	public struct LastView
	{
		public RaceType RelatedRace;
		public string RelatedNodeID;
		public GameImage Icon;
		public CameFromType CameFrom;

		/// <summary>
		/// Every field is assigned, so the local struct is fully assigned before it is returned. A
		/// null Icon, RaceType.None or an empty node ID means that filter is not applied.
		/// </summary>
		public static LastView Create(RaceType RelatedRace, string RelatedNodeID, GameImage Icon, CameFromType CameFrom)
		{
			LastView retVal;
			retVal.RelatedRace = RelatedRace;
			retVal.RelatedNodeID = RelatedNodeID;
			retVal.Icon = Icon;
			retVal.CameFrom = CameFrom;
			return retVal;
		}
	}
	/// <summary>
	/// Close reads this only when the first view came from RaceView, and uses it to reopen that
	/// node's summary window.
	/// </summary>
	public string LastRaceNodeIDCameFrom = "";
	public enum CameFromType
	{
		SolarMap,
		NodeView,
		RaceView,
	}

	/// <summary>
	/// This is a stack of filter states, with the current one last. Show resets it to one entry,
	/// icon and race clicks push entries, and Close pops them.
	/// </summary>
	List<LastView> viewChain = new List<LastView>();

	#region Instance Reset
	protected override void SubclassReinitializeForNewGame()
	{
	}
	#endregion

	#region Instance Init

	protected override void SubclassInit()
	{
		int width = 850;
		int height = 48;
		// The list area is 13 rows tall at 48 pixels per row, which is 624 pixels, and each row is
		// 850 pixels wide.
		this.buttons = this.AddCustomDrawButtons<Notification>( width, height * 13, width, height, null,
			//click
			new ZenmevelCustomDrawItemClicked<Notification>((ClickedItem, ScreenDrawRect, ClickPoint, IsDoubleClick, IsRightClick) =>
			{
				// Click zones match the row layout drawn below. Clicks more than 110 pixels from
				// the row's left edge open the details popup. Clicks in the first 65 pixels hit
				// the notification icon, and clicks from 65 to 110 hit the race icon.
				if (ClickPoint.X < ScreenDrawRect.X + 110)
				{
					if (ClickPoint.X < ScreenDrawRect.X + 65)
					{
						// An icon filter is pushed only when the current view has no icon filter
						// yet. The race and node filters of the current view are kept, so the
						// filters stack up.
						if (ClickedItem.GetIcon() != null && this.viewChain.Count > 0 && this.viewChain[this.viewChain.Count - 1].Icon == null )
							PopulateData(viewChain[viewChain.Count - 1].RelatedRace, viewChain[viewChain.Count - 1].RelatedNodeID, ClickedItem.GetIcon(), viewChain[viewChain.Count - 1].CameFrom, true);
					}
					else 
					{
						// A race filter is added only when the current view has no race filter
						// yet. The node and icon filters of the current view carry over into the
						// new entry.
						if (ClickedItem.RelatedRace != RaceType.None && this.viewChain.Count > 0 && this.viewChain[this.viewChain.Count - 1].RelatedRace == RaceType.None )
							PopulateData(ClickedItem.RelatedRace, viewChain[viewChain.Count - 1].RelatedNodeID, viewChain[viewChain.Count - 1].Icon, viewChain[viewChain.Count - 1].CameFrom, true);
					}
				}
				else
				{
					Popup.Instance.Show(ClickedItem.Name, ClickedItem.Description + "\n\n[#999999]" + Configuration.GetStringForSolarMonths(ClickedItem.SolarMonth, true), false, OptOutType.None);
				}
			} ),
			//MouseOver
			new ZenmevelButtonSetItemMouseoverDelegate<Notification>( (Item) =>
			{
			} ),
			new ZenmevelCustomDrawItemDelegate<Notification>( (Item, R, DrawLayer, ScreenDrawRect, Alpha) =>
			{
				UnityEngine.Color c = ColorMath.FromAlphaAndColor(ColorMath.White, Alpha);
				BitmapFontType font = BitmapFontType.ZektonWhiteBold;
				float fontSize = 13f;
				ZenmevelPoint point;

				point.X = ScreenDrawRect.X + 10;
				point.Y = ScreenDrawRect.Y;

				// A negative hue shift selects the HSV shader for the icon. Any other value draws
				// it with the normal shader.
				float hueShift = Item.HueShift;
				R.NextHueShift = hueShift;
				R.DrawImageScaled(Item.GetIcon(), point.X - 8, point.Y - 18, c, hueShift < 0 ? ShaderType.HSV : ShaderType.Normal, 0, 0, 0.7f, DrawFrom.UpperLeftScreen, DrawLayer);

				// The race icon is drawn 70 pixels right of the row edge (10 + 60), inside the 65
				// to 110 click zone. Notifications without a race show the player-owned image here
				// instead.
				point.X += 60;
				R.DrawImage( Item.RelatedRace == RaceType.None ? Game.imgPlayerOwned : Item.RelatedRace.GetData().Icon,  point.X, point.Y + 8, c, ShaderType.Normal, 0, 0, DrawFrom.UpperLeftScreen, DrawLayer );

				// Text starts 115 pixels in, just past the 110-pixel limit of the icon click
				// zones.
				point.X += 45;

				R.DrawSpriteText( Item.GetDescriptionPreview(), point.X, point.Y + 18, fontSize - 1, c, font, DrawIn.ScreenUnits, DrawLayer );

				string text = Item.Name;
				ZenmevelSize size = R.MeasureSpriteText(text, font, fontSize);
				R.DrawSpriteText( text, point.X, point.Y, fontSize, c, font, DrawIn.ScreenUnits, DrawLayer );

				// The grey month text follows the name at the name's measured width plus 20
				// pixels, so long names push it right.
				point.X += size.Width + 20;

				text =  "[#999999]" + Configuration.GetStringForSolarMonths(Item.SolarMonth, true);
				size = R.MeasureSpriteText(text, font, fontSize - 1);
				R.DrawSpriteText( text, point.X, point.Y, fontSize - 1, c, font, DrawIn.ScreenUnits, DrawLayer );

				point.X += size.Width + 20;
			} ) );
		this.buttons.CenterTextHorizontally = false;
		this.buttons.TextOffset.X = 20;
		this.buttons.SecondaryTextOffset.X = 40;
		this.buttons.SecondaryTextOffset.Y = 16;
		this.buttons.NonHighlightedItemStyle = Game.defButtonBlack;
		this.buttons.BackgroundStyle = null;
		
		this.SetFromControls();	
		this.CenterWindow();
	}
	#endregion
	public void Close()
	{
		// With two or more entries, this drops the top entry and rebuilds the list from the one
		// below it. It passes false so the restored view is not pushed again.
		if ( this.viewChain.Count > 1 )
		{
			LastView lastView = this.viewChain[this.viewChain.Count - 2];
			this.viewChain.RemoveAt(viewChain.Count - 1);
			this.PopulateData(lastView.RelatedRace, lastView.RelatedNodeID, lastView.Icon, lastView.CameFrom, false );
		}
		else
		{
			// Only the first view's origin decides which window reopens. For NodeView it reopens
			// that view's node, and for RaceView it reopens the node in LastRaceNodeIDCameFrom.
			if ( this.viewChain.Count == 1)
			{
				LastView v = this.viewChain[0];
				switch ( v.CameFrom )
				{
					case CameFromType.SolarMap:
						//nothing to do
					break;
					case CameFromType.RaceView:
						NodeSummaryWindow.Instance.Show(World.Instance.GetNodeByID(LastRaceNodeIDCameFrom));
					break;
					case CameFromType.NodeView:
						NodeSummaryWindow.Instance.Show(World.Instance.GetNodeByID(this.viewChain[0].RelatedNodeID));						
					break;
				}
			}
			this.viewChain.Clear();
			this.ShouldBeDrawnNextGUIFrame = false;
			this.ReinitializeForNewGame();
		}
	}

	#region PreRender
	protected override bool SubclassPreRender()
	{
		// A light starfield background is picked at random once. The negative index marks it as
		// not yet chosen, and the pick is skipped when no such menus exist.
		if (this.DrawLightBackgroundIndex < 0 && Game.LightStarfieldMenus != null)
			this.DrawLightBackgroundIndex = Configuration.FrivolousRandom.Next(0, Game.LightStarfieldMenus.Length);
		
		this.CenterWindow();

		return base.SubclassPreRender();
	}
	#endregion

	#region Show
	public void Show( RaceType RelatedRace, string RelatedNodeID, CameFromType CameFrom )
	{
		if (this.HasInitialized == false)
			this.Init();

		// Opening the window always starts a new chain, so history from an earlier opening is
		// discarded.
		this.viewChain.Clear();
		this.PopulateData(RelatedRace, RelatedNodeID, null, CameFrom, true);
		this.ShouldBeDrawnNextGUIFrame = true;
	}

	void PopulateData( RaceType RelatedRace, string RelatedNodeID, GameImage Icon, CameFromType CameFrom, bool LogToViewChain)
	{
		if ( LogToViewChain )
			this.viewChain.Add(LastView.Create(RelatedRace, RelatedNodeID, Icon, CameFrom));
		
		this.buttons.ClearItems();
		Notification not;
		// The loop runs backward over AllNotifications, so the newest entries appear first,
		// assuming they are appended in order.
		for ( int i = World.Instance.AllNotifications.Count - 1; i >= 0; i-- )
		{
			not = World.Instance.AllNotifications[i];
			// A notification is kept only if it matches every active filter. For example, with
			// race X, node "" and a null icon, only notifications whose RelatedRace is X are
			// added.
			if (RelatedRace != RaceType.None && not.RelatedRace != RelatedRace)
				continue;
			else if ( RelatedNodeID != "" && not.RelatedNodeID != RelatedNodeID )
				continue;
			else if ( Icon != null && not.GetIcon() != Icon )
				continue;

			this.buttons.AddItem(not);
		}
	}
	#endregion

	#region CustomHandleKeyboard
	protected override bool CustomHandleKeyboard( KeyBind Bind )
	{
		switch ( Bind)
		{
			case KeyBind.Cancel:
				this.Close();
				return true;
		}
		return false;
	}
	#endregion

	#region HandleMouseWheel
	public void HandleMouseWheel(float Delta)
	{
		if (this.HasInitialized == false)
			return;

		this.buttons.HandleMouseWheel(Delta);
	}
	#endregion

	#region AllowLowerRenderedWindows
	public override bool GetShouldSuppressBoundingBox()
	{
		// This mirrors the background choice in DoNonGUIRenderStuff. It returns true exactly in
		// the cases where a full-screen node or race background is drawn for the current view.
		if ( this.viewChain.Count > 0 )
		{
			LastView v = this.viewChain[this.viewChain.Count - 1];
			if ( v.RelatedNodeID != "" )
			{
				MetaMapNode node = World.Instance.GetNodeByID(v.RelatedNodeID);
				if (node != null)
				{
					if ( node.TypeData.IsMajorDockableNode )
						return true;
					else if ( node.TypeData.IsMarketDockable == false)
						return true;
				}
			}
			else if (v.RelatedRace != RaceType.None )
				return true;
		}
		return false;
	}
	#endregion

	#region DoNonGUIRenderStuff
	public override void DoNonGUIRenderStuff(UnityRenderer R)
	{
		if (this.viewChain.Count > 0)
		{
			LastView v = this.viewChain[this.viewChain.Count - 1];
			if ( v.RelatedNodeID != "" )
			{
				MetaMapNode node = World.Instance.GetNodeByID(v.RelatedNodeID);
				if (node != null)
				{
					if ( node.TypeData.IsMajorDockableNode )
						Game.Instance.DrawSingleWholeScreenBackgroundImageDontMessWithAlpha(R, node.PlanetTypeData.OrbitImage,  ColorMath.White, DrawLayer.PreGUI_OtherbackgroundsUnsorted);
					else if ( node.TypeData.IsMarketDockable == false)
						Game.Instance.DrawSingleWholeScreenBackgroundImageDontMessWithAlpha(R, node.TypeData.ExteriorImage,  ColorMath.White, DrawLayer.PreGUI_OtherbackgroundsUnsorted);
				}
			}
			else if (v.RelatedRace != RaceType.None)
				Game.Instance.DrawSingleWholeScreenBackgroundImageDontMessWithAlpha(R, v.RelatedRace.GetData().BackgroundImage,  ColorMath.White, DrawLayer.PreGUI_OtherbackgroundsUnsorted);
		}
		
		// These positions are mapped from a 1024x720 layout. The header is centred at x 512, the
		// close button sits at 977, and the note is at y 690.
		ZenmevelPoint spot = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 5);		
		R.DrawSpriteTextAutosized( Language.Current.GetValue("NotificationHistoryWindow_Header"), spot.X, spot.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.EarthADGradientColored, 18f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
		
		ZenmevelPoint closeButtonSpot = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(977, -1);
		Game.Instance.EnableStandardCloseButton(R, closeButtonSpot.X, closeButtonSpot.Y, (ZenmevelMouseInput input) =>
		{
			Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
			if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
			{		
				this.Close();
				return true;
			}
			return true;
		}, (ZenmevelMouseInput input ) =>
		{
			if (input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent)
			{
				// A click farther than 512 pixels horizontally or 360 pixels vertically from the
				// screen centre closes one level. For example, with a width of 1920, a click at
				// x=300 gives |960-300| = 660, which is more than 512, so it closes.
				int widthHalfDistance = Math.Abs(Game.Instance.ActualWidth / 2 - input.ScreenPoint.X);
				if ( widthHalfDistance > 512 )
				{
					this.Close();
					return true;
				}
				int heightHalfDistance = Math.Abs(Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y);
				if ( heightHalfDistance > 360 )
				{
					this.Close();
					return true;
				}
			}
			return true;
		} );
		

		ZenmevelPoint noteSpot = Game.Instance.GetOffsetBasedOn1024x720Display_Inner(512, 690);
		R.DrawSpriteTextAutosized( Language.Current.GetValue("NotificationHistoryWindow_Note"), noteSpot.X, noteSpot.Y, 1000, 0, 0, AnchorLocation.Center, ColorMath.White, BitmapFontType.ZektonWhiteBold, 13f, DrawIn.ScreenUnits, NonWindowFadeDisplayType.Length, null, DrawLayer.GUI_LowestFreestandingStuffUnsorted );
	}
	#endregion
}
