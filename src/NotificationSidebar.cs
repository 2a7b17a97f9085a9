/// <summary>
/// Keeps a vertical column of notification icons in the top-right corner while the HUD is up
/// outside non-simulation combat, which is when the combat speed window is hidden. The column is
/// rebuilt from World.Instance.SidebarNotifications whenever NotificationQueueChangedSinceLastDraw
/// is set, and the flag is then cleared. Clicking an icon removes that notification from the world
/// list and sets the flag again, so the icon disappears on the next PreRender. Hovering shows the
/// notification's name, description and month as a tooltip beside the icon.
/// </summary>
public class NotificationSidebar : AbstractZenmevelWindow
{
	//UI: Composed UI controls, one per panel. Updated as needed
	//Generally prefixed with "ui", but there are exceptions
	public ZenmevelFlowButtons buttons;

	//END UI CONTROLS

	#region Instance
	public static NotificationSidebar Instance = new NotificationSidebar();
	NotificationSidebar()
	{
		this.IsPaletteStyleWindow = true;
		this.AllowsDragging = false;
		this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
		this.CanBeAutoClosed = false;
		this.OverrideBackgroundStyle = Game.defPanelTextWhite;
		this.ShouldDrawUnderlyingBox = false;
	}
	#endregion

	#region Instance Reset
	protected override void SubclassReinitializeForNewGame()
	{
	}
	#endregion

	#region Instance Init

	protected override void SubclassInit()
	{
		// Each button is a TextLine whose Tag holds its Notification. The handlers ignore any line
		// whose tag is missing or of another type.
		this.buttons = this.AddFlowButtons( 64, 400, 64, 70, null,
			new ZenmevelButtonSetItemClicked<TextLine>((Item, WasDoubleClick, WasRightClick) =>
			{
				if (Item.Tag == null || !(Item.Tag is Notification))
					return;
				Notification not = (Notification)Item.Tag;

				// The button list is not touched here. Setting the flag makes the next PreRender
				// rebuild the list without this notification.
				World.Instance.SidebarNotifications.Remove(not);
				World.Instance.NotificationQueueChangedSinceLastDraw = true;
				ExplanationType.FirstClearingANotificationSidebarNode.GetData().ShowIfNoHasAlreadyBeenShown();
			} ),
			new ZenmevelButtonSetItemMouseoverDelegate<TextLine>((Item) =>
			{
				if (Item.Tag == null || !(Item.Tag is Notification))
					return;
				Notification not = (Notification)Item.Tag;

				string tooltip = "[#ffbe71] " + not.Name + "[#ffffff]\n"
					+ not.Description + "\n\n[#999999]"
					+ Configuration.GetStringForSolarMonths(not.SolarMonth, true);

				// The tooltip's top-right corner is placed 14 pixels left of and 20 pixels above
				// the icon's last screen position, so it opens to the left of the sidebar.
				ZenmevelGUIManager.Instance.AddLineToNextTooltip(tooltip, TooltipLinePriorityType.Normal, UnityEngine.Mathf.RoundToInt(Item.LastAdjustedScreenBounds.x) - 14, UnityEngine.Mathf.RoundToInt(Item.LastAdjustedScreenBounds.y) - 20, TooltipAnchoringType.TopRightAlign);
			} ) );
		this.buttons.CenterTextVertically = true;
		this.buttons.ImageOffset.Y = -12;
		this.buttons.BackgroundStyle = null;
		this.buttons.HighlightedItemStyle = null;
		this.buttons.NonHighlightedItemStyle = null;
		
		this.PositionForFrame();
	}
	#endregion

	#region PreGUILogic
	public override void PerformPreGUILogic()
	{
		//this is sorted in order by check, by increasing expense. If you have any false checks as this goes on, bail and put them earlier
		if ( Game.Instance.RunStatus == RunStatus.GameStart )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( Game.Instance.LocalPlayerAccount == null )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame)
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( World.Instance.GetIsInNonSimulationCombat())
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( !Game.Instance.ShowGameHUD )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( World.Instance.HasTrialExpiredForThisGame == true )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if (Game.Instance.GetBlockingWindowShowing() != null )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if (World.Instance.QueuedNarrativePages.Count > 0 )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( GameMechanicType.NotificationsSidebar.GetData().GetIsEnabled() == false)
			this.ShouldBeDrawnNextGUIFrame = false;
		else
			this.ShouldBeDrawnNextGUIFrame = true;
		
		if ( this.ShouldBeDrawnNextGUIFrame == false )
			this.ReinitializeForNewGame(); //free memory
	}
	#endregion

	#region PreRender
	protected override bool SubclassPreRender()
	{
		#region NotificationQueueChanged
		// The rebuild runs only when the flag is set, not every frame. The buttons keep the order
		// of SidebarNotifications and carry each notification's hue shift.
		if (World.Instance.NotificationQueueChangedSinceLastDraw == true)
		{
			this.buttons.ClearItems();
			for (int i = 0; i < World.Instance.SidebarNotifications.Count; i++)
			{
				Notification not = World.Instance.SidebarNotifications[i];
				TextLine line = new TextLine(not.GetIcon(), not);
				line.HueShift = not.GetHueShift();
				this.buttons.AddItem(line);
			}

			World.Instance.NotificationQueueChangedSinceLastDraw = false;
		}
		#endregion

		this.PositionForFrame();

		return base.SubclassPreRender();
	}
	#endregion

	#region PositionForFrame
	private void PositionForFrame()
	{
		// This is recalculated on every PreRender, so the column follows window resizes. For
		// example, an ActualHeight of 1080 gives a column height of 1080 - 125 = 955.
		this.buttons.SetHeight(Game.Instance.ActualHeight - 50 - 75 );

		this.SetFromControls();

		this.CenterTopRightWindow(25, 0);
	}
	#endregion
}
