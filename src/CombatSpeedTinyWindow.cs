/// <summary>
/// Shows a small combat-speed slider with a text label and overlay image near the bottom-left of
/// the screen, and only while a non-simulation combat is running. Moving the slider never writes
/// the speed directly: it queues a ChangeCombatSimulationSpeed ability use that carries the chosen
/// value. Each PreRender pulls World.Instance.CombatSpeedRequestedByPlayer back into the slider, so
/// the slider and label follow the world value however it changes. PerformPreGUILogic decides
/// visibility each frame, and the window reinitializes whenever it is hidden.
/// </summary>
public class CombatSpeedTinyWindow : AbstractZenmevelWindow
{
	#region Instance
	public static CombatSpeedTinyWindow Instance = new CombatSpeedTinyWindow();
	CombatSpeedTinyWindow()
	{
		this.IsPaletteStyleWindow = true;
		this.AllowsDragging = false;
		this.DrawLayer = DrawLayer.PreGUI_LowerWorldMapPopups;
		this.CanBeAutoClosed = false;
		this.OverrideBackgroundStyle = Game.defPanelTextWhite;
		this.ShouldDrawUnderlyingBox = false;
	}
	#endregion

	//UI: Composed UI controls, one per panel. Updated as needed
	//Generally prefixed with "ui", but there are exceptions
	private ZenmevelHorizontalSlider<float> SpeedControl;
	//END UI CONTROLS

	UnityEngine.Color fontColor = ColorMath.FromARGB(255, 90, 251, 197);

	#region Instance Reset
	protected override void SubclassReinitializeForNewGame()
	{
	}
	#endregion

	#region Instance Init

	protected override void SubclassInit()
	{
		// The slider ranges from 0 to Configuration.COMBAT_SPEED_INCREMENTS. Its change handler
		// only creates a queued ability use with the value in FloatMagnitude and hands it to the
		// game queue, so the world speed changes only when that queue is processed.
		this.SpeedControl = this.AddHorizontalSlider<float>(164, 20, 0, Configuration.COMBAT_SPEED_INCREMENTS,
			(Item) =>
			{
				QueuedAbilityUse QAU = QueuedAbilityUse.Create(AbilityType.ChangeCombatSimulationSpeed);
				QAU.FloatMagnitude = Item;
				Game.Instance.QueueAbilityUse(QAU);
			},
			(a) => { return ""; } );
		// The tooltip reads the speed from World.Instance rather than the slider. It draws nothing
		// when there is no current combat.
		this.SpeedControl.SetMouseoverDelegate(() =>
		{
			CombatEncounter combat = World.Instance.CurrentCombat;
			if (combat == null)
				return;

			Game.Instance.GUIStringHeaderToDrawForTooltip =
				string.Format(Language.Current.GetValue("CombatSpeedHeader"), World.Instance.CombatSpeedRequestedByPlayer.ToString("0.#"));
			Game.Instance.GUIStringToDrawForTooltip = Language.Current.GetValue("CombatSpeedText");
		});
		
		this.SetFromControls();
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
		else if ( EscapeMenu.Instance.ShouldBeDrawnNextGUIFrame )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( !World.Instance.GetIsInNonSimulationCombat() )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( !Game.Instance.ShowGameHUD )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if ( World.Instance.HasTrialExpiredForThisGame == true )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if (Game.Instance.GetBlockingWindowShowing() != null )
			this.ShouldBeDrawnNextGUIFrame = false;
		else if (World.Instance.QueuedNarrativePages.Count > 0 )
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
		// This resyncs the slider from the world value every frame, so a speed change made
		// anywhere else shows up here. The comparison skips the set call when the two values
		// already match.
		if (this.SpeedControl.GetSelectedItem() != World.Instance.CombatSpeedRequestedByPlayer)
			this.SpeedControl.SetSelectedItem(World.Instance.CombatSpeedRequestedByPlayer);

		this.CenterBottomLeftWindow(824, 14);

		return base.SubclassPreRender();
	}
	#endregion

	#region DoNonGUIRenderStuff
	public override void DoNonGUIRenderStuff(UnityRenderer R)
	{
		// This repeats the visibility and narrative-page checks from PerformPreGUILogic, because
		// this free-standing text and image are drawn outside the window's own GUI pass.
		if (!ShouldBeDrawnNextGUIFrame)
			return;

		if (World.Instance.QueuedNarrativePages.Count > 0)
			return;

		// Y positions are measured from ActualHeight, so the label and overlay stay a fixed
		// distance above the bottom edge at any resolution. The speed is formatted with "0.#", so
		// a value of 2 prints as "2" and 1.5 prints as "1.5".
		R.DrawSpriteText(string.Format(Language.Current.GetValue("CombatSpeed"), World.Instance.CombatSpeedRequestedByPlayer.ToString("0.#")), 870, Game.Instance.ActualHeight - 25, 10f, fontColor, BitmapFontType.UnispaceShadow, DrawIn.ScreenUnits, DrawLayer.GUI_LowestFreestandingStuffUnsorted);

		R.DrawImage(Game.imgSpeedControlOverlay, 818, Game.Instance.ActualHeight - 64, DrawFrom.UpperLeftScreen, DrawLayer.GUI_LowestFreestandingStuffUnsorted);
	}
	#endregion
}
