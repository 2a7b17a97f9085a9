/*
 * Draws a full-screen loading overlay with a status label, logos and a tunnel zoom, all driven by
 * Game state. PerformPreGUILogic decides whether loading is still under way and keeps that in
 * WouldBeShownIfNotBlocked, then clears ShouldBeDrawnNextGUIFrame while any of several popups or
 * start windows is due to draw. SubclassPreRender picks the label text, caching the last process,
 * step, message and item count so text is rebuilt only when they change. DoNonGUIRenderStuff
 * paints the logos and, only while the window is shown, the tunnel zoom. The private constructor
 * leaves the static Instance as the single window.
 */
using UnityEngine;

public class LoadingWindow : AbstractZenmevelWindow
{
  private ZenmevelLabel label;
  /// <summary>
  /// True when loading would show this window if no popup were in the way; kept apart from
  /// ShouldBeDrawnNextGUIFrame so that intent survives blocking.
  /// </summary>
  public bool WouldBeShownIfNotBlocked = false;
  /// <summary>
  /// These cached values let SubclassPreRender skip rebuilding the label when nothing changed;
  /// starting the step at -1 makes step 0 count as a change.
  /// </summary>
  private MultiStageProcessType lastMultiStageProcess = MultiStageProcessType.None;
  private int lastMultiStageProcessStep = -1;
  private string lastLabelText = "";
  private int lastRemainingItems = 0;
  public static LoadingWindow Instance = new LoadingWindow();

  private LoadingWindow()
  {
    IsInterruptWindow = true;
    ShouldDrawUnderlyingDarkness = true;
    ShouldDrawUnderlyingBox = false;
    IsPaletteStyleWindow = true;
    DrawLayer = DrawLayer.GUI_LoadingScreen;
  }

  protected override void SubclassReinitializeForNewGame()
  {
  }

  protected override void SubclassInit()
  {
    // A 450 by 75 label centered both ways; the window is then sized from its controls and
    // centered.
    label = AddLabel( 450, 75, "" );
    label.CenterHorizontally = true;
    label.CenterVertically = true;
    this.CanBeAutoClosed = false;
    this.SetFromControls();
    this.CenterWindow();
  }

  protected override void SubclassPreShow()
  {
    // Clears text left from the last showing before the first render sets it.
    label.SetText( "", BitmapFontType.EarthADGradient, 15f );
    this.SetFromControls();
  }

  public override void PerformPreGUILogic()
  {
    int remainingItems = Game.Instance.RemainingItems;
    // Hidden only when no multi-stage process runs, at most 100 items remain, and any remaining
    // items are neither waited on before drawing nor loading at GameStart. E.g. 50 items left
    // outside GameStart with no waiting: hidden; the same 50 at GameStart: shown; 0 left: hidden.
    if ( Game.Instance.CurrentMultiStageProcess == MultiStageProcessType.None && remainingItems <= 100
      && ( remainingItems <= 0 || !Game.Instance.WaitUntilAllAssetsAreLoadedBeforeTryingToDraw ) 
      && ( remainingItems <= 0 || Game.Instance.RunStatus != RunStatus.GameStart ) )
      WouldBeShownIfNotBlocked = false;
    else
      WouldBeShownIfNotBlocked = true;

    if ( Game.Instance.IsCrossChunkEffectExit )
      // instantly kill the loading screen if the chunk is exiting
      WouldBeShownIfNotBlocked = false;
    // Checked after the exit test, so a fade-out that finished over a second ago shows the window
    // even during a chunk exit.
    if ( CrossChunkEffect.TimeSinceWasLastFinished > 1f && CrossChunkEffect.LastWasFadingOut )
      //let the black out fade before showing a chunk-gen style loading screen, or else it looks weird because the fade out is abrupt
      WouldBeShownIfNotBlocked = true;
    // Any of these windows being due to draw suppresses this one, while WouldBeShownIfNotBlocked
    // still records that loading is in progress.
    if (
      ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame ||
      TriConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame ||
      Popup.Instance.ShouldBeDrawnNextGUIFrame ||
      LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame ||
      ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame ||
      NewGameQuickStart.Instance.ShouldBeDrawnNextGUIFrame ||
      NewGameAdvancedStart.Instance.ShouldBeDrawnNextGUIFrame )
      ShouldBeDrawnNextGUIFrame = false;
    else
      ShouldBeDrawnNextGUIFrame = WouldBeShownIfNotBlocked;
  }

  protected override bool SubclassPreRender()
  {
    // Label priority: multi-stage process, then items left to load from disk, then waiting on
    // chunk generation, then a generic message.
    if ( Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None )
    {
      if ( this.lastLabelText != Game.Instance.CurrentMultiStageProcessMessage ||
        this.lastMultiStageProcess != Game.Instance.CurrentMultiStageProcess ||
        this.lastMultiStageProcessStep != Game.Instance.CurrentMultiStageProcessStep )
      {
        this.lastLabelText = Game.Instance.CurrentMultiStageProcessMessage;
        this.lastMultiStageProcess = Game.Instance.CurrentMultiStageProcess;
        this.lastMultiStageProcessStep = Game.Instance.CurrentMultiStageProcessStep;
        // Message line if there is one, then the process name, step and current time; e.g. an
        // empty message at step 3 gives just the process name followed by " (3 - " and the time.
        string overallMessage = ( this.lastLabelText != "" ? this.lastLabelText + "\n" : "" ) +
          this.lastMultiStageProcess + " (" + this.lastMultiStageProcessStep + " - " + System.DateTime.Now + ")";
        // Outside the editor each change is also written as a single debug log line.
        if ( !Application.isEditor )
          ZenmevelDebugging.ZenmevelDebugLogSingleLine( overallMessage, Verbosity.Silent );
        label.SetText( overallMessage, BitmapFontType.EarthADGradient, 15f );
      }
    }
    else if ( Game.Instance.RemainingItems > 0 )
    {
      // Rebuilt only when the count changes.
      if ( this.lastRemainingItems != Game.Instance.RemainingItems )
      {
        this.lastRemainingItems = Game.Instance.RemainingItems;
        label.SetText( Language.Current.GetValue( "Start_LoadingItemFromDisk" ) + Game.Instance.RemainingItems, BitmapFontType.EarthADGradient, 15f );
      }
    }
    else if ( CrossChunkEffect.TimeSinceWasLastFinished > 1f && CrossChunkEffect.LastWasFadingOut )
    {
      label.SetText( Language.Current.GetValue( "Start_WaitingOnChunkGen" ), BitmapFontType.EarthADGradient, 15f );
    }
    else
    {
      label.SetText( Language.Current.GetValue( "Start_LoadingGeneric" ), BitmapFontType.EarthADGradient, 15f );
    }
    this.CenterWindow();
    return true;
  }

  public override void DoNonGUIRenderStuff( UnityRenderer R )
  {
    // Centered for a 1024-pixel-wide image, so a 1920-wide screen puts it at x 448.
    R.DrawImage( Game.gameLogo, Mathf.RoundToInt( ( Game.Instance.ActualWidth - 1024 ) / 2 ), 10, ColorMath.White,
      ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.GUI_LoadingScreenImages );
    if ( ShouldBeDrawnNextGUIFrame )
      Game.Instance.DrawTunnelZoom( DrawLayer.GUI_LoadingScreenImages );
    // Second logo pinned 290 pixels from the right edge and 107 from the bottom.
    R.DrawImage( Game.zenmevelLogo, Game.Instance.ActualWidth - 290, Game.Instance.ActualHeight - 107, ColorMath.White,
      ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.GUI_LoadingScreenImages );
    // Installed expansion logos stack downward from y 20 in the right-hand column, each moving y
    // by its own sprite height; an expansion with no logo image is skipped without leaving a gap.
    int y = 20;
    for ( Expansion ex = Expansion.BetrayedHope; ex < Expansion.Length; ex++ )
    {
      if ( Game.Instance.GetExpansionStatus( ex ) != ExpansionsStatus.Installed )
        continue;
      GameImage expImage = Game.expansionLogos[(int)ex];
      if ( expImage == null )
        continue;
      R.DrawImage( expImage, Game.Instance.ActualWidth - 290, y, ColorMath.White,
        ShaderType.Normal, 0f, 0f, DrawFrom.UpperLeftScreen, DrawLayer.GUI_LoadingScreenImages );
      y += expImage.SpriteHeight;
    }
  }
}
