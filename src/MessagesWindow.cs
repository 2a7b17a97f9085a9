/*
 * Keeps a non-interactive overlay pinned to the top-right corner that lists status lines and
 * recent local messages. On every GUI pass PerformPreGUILogic rebuilds the shared static
 * messageTextLines list: first status lines (remaining play time, fatal errors, missing images,
 * latency simulation, FPS), then local messages filtered by age and by the message log scale. It
 * also decides whether the window is drawn. SubclassPreRender then sets the header text for the
 * current scale, sizes the header and list from that same list, and places the window. Status
 * TextLines are cached in static fields and created when first needed; later passes only rewrite
 * the countdown and FPS text and rebuild the missing-images line.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagesWindow: AbstractZenmevelWindow
{
    public static MessagesWindow Instance = new MessagesWindow( );
    static TextLine errorLine;
    static TextLine missingImagesLine1;
    static TextLine missingImagesLine2;
    static TextLine latencySimLine;
    static TextLine fpsDisplayLine;
    static TextLine remainingTimeToPlayLine;
    static TextLine trialExpiredLine;
    /// <summary>
    /// Lets the missing-images line be rebuilt only when the count of missing images changes.
    /// </summary>
    static int lastNumberOfMissingImages = 0;
    /// <summary>
    /// Shared static list that is emptied at the start of each PerformPreGUILogic and on a new
    /// game, then handed to buttonSet in SubclassPreRender.
    /// </summary>
    static readonly List<TextLine> messageTextLines = new List<TextLine>( );

    ZenmevelLabel header = null;
    ZenmevelButtonTextlineSet buttonSet = null;

    private MessagesWindow( )
    {
        // The window draws even while an interrupt window is up, takes no mouse input, cannot be
        // dragged and is not auto-closed.
        IsPaletteStyleWindow = true;
        AllowsDragging = false;
        IsTooltipStyleWindow = true;
        DoesNotImpactOtherWindows = true;
        CanReceiveMouseInput = false;
        ShowsEvenWhenHasInterruptWindow = true;
        CanBeAutoClosed = false;

        OverrideBackgroundStyle = Game.defPanelTextDarker;
        DrawLayer = DrawLayer.GUI_MessagesWindow;
        CanBeAutoClosed = false;
    }

    protected override void SubclassReinitializeForNewGame( )
    {
        messageTextLines.Clear( );
    }

    protected override void SubclassInit( )
    {
        header = AddLabel( 300, 12, "", BitmapFontType.ZektonWhiteBold, 11 );
        header.CenterHorizontally = true;
        header.InnerColor = ColorMath.White;

        // The 115 px height matches the cap that SubclassPreRender applies to the Normal and
        // Disappears scales.
        buttonSet = AddButtonTextlineSet( 300, 115, null, null );
        buttonSet.CenterTextHorizontally = false;
        SetFromControls( );
    }

    public void ResetScrollPosition( )
    {
        // buttonSet stays null until SubclassInit has run.
        if ( buttonSet != null )
            buttonSet.ResetScrollPosition( );
    }

    public MessageLogScale EffectiveMessageLogScale
    {
        get
        {
            // While ChatPopup is drawn the log is treated as Full, whatever scale is currently
            // selected.
            if ( ChatPopup.Instance.ShouldBeDrawnNextGUIFrame )
                return MessageLogScale.Full;
            return ZenmevelGUIManager.Instance.CurrentMessageLogScale;
        }
    }

    public override void PerformPreGUILogic( )
    {
        // Nothing is gathered before the game finishes initializing, and visibility is left as it
        // was.
        if ( !Game.Instance.HasFinishedInit )
            return;

        messageTextLines.Clear( );

        // In developer mode with the log Off, the window is hidden without gathering any status
        // lines, so even the error and FPS lines do not appear.
        if ( Game.Instance.IsDeveloperMode && messageTextLines.Count == 0 &&
             EffectiveMessageLogScale == MessageLogScale.Off )
            ShouldBeDrawnNextGUIFrame = false;
        else
        {
            // The countdown appears only on a running single-player game or host whose settings
            // give a positive minute limit.
            if ( Game.Instance.ProcessMode == ProcessMode.SinglePlayerOrMultiplayerHost &&
                 Game.Instance.RunStatus == RunStatus.Running &&
                 Game.Instance.GameSettings.NumberOfMinutesToAllowPlay > 0 )
            {
                // Seconds left = start time plus the allowed minutes, minus now, rounded. For
                // example, with a 60-minute limit and play started 45 min 30 s ago, that gives 870
                // s; once the limit has passed the value is clamped to 0.
                int secondsRemaining =
                    Mathf.RoundToInt( (float)( World.Instance.StartedPlayingAt
                                        .AddMinutes( Game.Instance.GameSettings
                                                     .NumberOfMinutesToAllowPlay ) -
                                        System.DateTime.Now ).TotalSeconds );
                if ( secondsRemaining < 0 )
                    secondsRemaining = 0;
                if ( remainingTimeToPlayLine == null )
                    remainingTimeToPlayLine = new TextLine(
                        "", BitmapFontType.ZektonWhiteBoldForParagraphs, 14, ColorMath.White );
                remainingTimeToPlayLine.SetDrawnText( string.Format(
                    Language.Current.GetValue( "RemainingTimeToPlay" ),
                    Configuration.ToHoursAndMinutesString( secondsRemaining ) ) );
                messageTextLines.Add( remainingTimeToPlayLine );
            }

            if ( Game.Instance.HasLoggedUnhandledException )
            {
                if ( errorLine == null )
                    errorLine = new TextLine(
                        Language.Current.GetValue( "HasHadFatalError" ),
                        BitmapFontType.ZektonWhiteBoldForParagraphs,
                        14,
                        ColorMath.LightRed );

                messageTextLines.Add( errorLine );
            }

            if ( Game.Instance.HasLoggedServerUnhandledException )
            {
                if ( errorLine == null )
                    errorLine = new TextLine(
                        Language.Current.GetValue( "ServerHasHadAFatalError" ),
                        BitmapFontType.ZektonWhiteBoldForParagraphs,
                        14,
                        ColorMath.LightRed );

                messageTextLines.Add( errorLine );
            }

            if ( GameImage.NumberOfMissingImages > 0 )
            {
                // The first missing-images line is rebuilt whenever the count changes, for example
                // going from 3 to 5 gives new text with 5. The second line is built once, and its
                // wording depends on whether Steamworks was running at that moment.
                if ( missingImagesLine1 == null ||
                     lastNumberOfMissingImages != GameImage.NumberOfMissingImages )
                {
                    lastNumberOfMissingImages = GameImage.NumberOfMissingImages;
                    missingImagesLine1 = new TextLine(
                        string.Format( Language.Current.GetValue( "MissingImages1" ),
                                       GameImage.NumberOfMissingImages ),
                        BitmapFontType.ZektonWhiteBoldForParagraphs,
                        14,
                        ColorMath.LightRed );
                }

                messageTextLines.Add( missingImagesLine1 );

                if ( missingImagesLine2 == null )
                    missingImagesLine2 = new TextLine(
                        Language.Current.GetValue( SteamworksController.IsRunning
                                                       ? "MissingImages2Steam"
                                                       : "MissingImages2Normal" ),
                        BitmapFontType.ZektonWhiteBoldForParagraphs,
                        14,
                        ColorMath.LightRed );

                messageTextLines.Add( missingImagesLine2 );
            }

            if ( Game.Instance.GameSettings.SimulateLatency )
            {
                if ( latencySimLine == null )
                    latencySimLine = new TextLine(
                        "Network latency simulation is on!  If you're seeing this in a release "
                        + "build, the developers really messed up.",
                        BitmapFontType.ZektonWhiteBoldForParagraphs,
                        14,
                        ColorMath.LightRed );

                messageTextLines.Add( latencySimLine );
            }

            if ( Game.Instance.GameSettings != null &&
                 Game.Instance.GameSettings.ShowFPSInChatLog )
            {
                if ( fpsDisplayLine == null )
                    fpsDisplayLine = new TextLine(
                        "", BitmapFontType.ZektonWhiteSmall, 14, ColorMath.White );

                // Shows the average FPS with one decimal, then three counts from DelayedRenderer's
                // last frame: indirect renderers plus text plus extra draw calls, direct renderers
                // plus text, and material sets.
                fpsDisplayLine.SetDrawnText(
                    string.Format( Language.FPS,
                                   Game.AverageFramesPerSecond.ToString( "0.0" ),
                                   DelayedRenderer.LastIndirect_RendererCount +
                                       DelayedRenderer.LastIndirect_TextCount +
                                       DelayedRenderer.LastExtraDrawCallCount,
                                   DelayedRenderer.LastDirect_RendererCount +
                                       DelayedRenderer.LastDirect_TextCount,
                                   DelayedRenderer.LastDirect_MaterialSetCount ) );
                messageTextLines.Add( fpsDisplayLine );
            }

            // The window is hidden when there are no status lines and the log is Off; otherwise
            // local messages may be added below.
            if ( messageTextLines.Count == 0 && EffectiveMessageLogScale == MessageLogScale.Off )
                ShouldBeDrawnNextGUIFrame = false;
            else
            {
                if ( EffectiveMessageLogScale != MessageLogScale.Off )
                {
                    // Taken once, so every message in the filter loop below is compared against
                    // the same moment.
                    System.DateTime currentTime = System.DateTime.Now;
                    TextLine tl;
                    for ( int i = 0; i < ZenmevelGUIManager.Instance.LocalMessages.Count; i++ )
                    {
                        tl = ZenmevelGUIManager.Instance.LocalMessages[i];

                        if ( tl.IsNew )
                            tl.IsNew = false;

                        // Messages get their 10-second deadline in this loop, which runs only
                        // while the log is not Off, so the countdown starts on the first pass that
                        // shows the log, not when the message arrived.
                        if ( !tl.IsDisplayUntilSet )
                        {
                            tl.DisplayUntil = System.DateTime.Now.AddSeconds( 10 );
                            tl.IsDisplayUntilSet = true;
                        }
                    }

                    tl = null;
                    for ( int i = 0; i < ZenmevelGUIManager.Instance.LocalMessages.Count; i++ )
                    {
                        tl = ZenmevelGUIManager.Instance.LocalMessages[i];
                        // Expired messages are dropped on any scale while a blocking window is
                        // showing, and always on Disappears. Full and Normal keep them otherwise,
                        // so a message stamped 11 s ago stays listed on those scales.
                        if ( tl.DisplayUntil < currentTime &&
                             Game.Instance.GetBlockingWindowShowing( ) != null )
                            continue;
                        if ( tl.DisplayUntil < currentTime &&
                             EffectiveMessageLogScale == MessageLogScale.Disappears )
                            continue;

                        messageTextLines.Add( tl );
                    }
                }

                // The window is drawn exactly when at least one line was gathered.
                if ( messageTextLines.Count == 0 )
                    ShouldBeDrawnNextGUIFrame = false;
                else
                {
                    ShouldBeDrawnNextGUIFrame = true;
                }
            }
        }
    }

    protected override bool SubclassPreRender( )
    {
        float maxHeight = buttonSet.LastMaxInnerY;
        // Full caps the list height at the screen height minus 40 and Normal and Disappears at 115
        // px; Off leaves it uncapped. Each header shows the key bound to
        // MarkAllLocalMessagesAsNew.
        switch ( EffectiveMessageLogScale )
        {
            case MessageLogScale.Full:
            {
                if ( maxHeight > Game.Instance.ActualHeight - 40 )
                    maxHeight = Game.Instance.ActualHeight - 40;
                header.SetText( string.Format( Language.Current.GetValue( "FullMessageLog" ),
                                               Game.Instance.GameSettings
                                                   .GetHumanReadableBindingDescription(
                                                       KeyBind
                                                           .MarkAllLocalMessagesAsNew ) ) );
                break;
            }
            case MessageLogScale.Normal:
            {
                if ( maxHeight > 115 )
                    maxHeight = 115;
                header.SetText( string.Format( Language.Current.GetValue( "NormalMessageLog" ),
                                               Game.Instance.GameSettings
                                                   .GetHumanReadableBindingDescription(
                                                       KeyBind.MarkAllLocalMessagesAsNew ) ) );
                break;
            }
            case MessageLogScale.Disappears:
            {
                if ( maxHeight > 115 )
                    maxHeight = 115;
                header.SetText( string.Format( Language.Current.GetValue( "DisappearsMessageLog" ),
                                               Game.Instance.GameSettings
                                                   .GetHumanReadableBindingDescription(
                                                       KeyBind.MarkAllLocalMessagesAsNew ) ) );
                break;
            }
            case MessageLogScale.Off:
            {
                header.SetText( string.Format( Language.Current.GetValue( "OffMessageLog" ),
                                               Game.Instance.GameSettings
                                                   .GetHumanReadableBindingDescription(
                                                       KeyBind.MarkAllLocalMessagesAsNew ) ) );
                break;
            }
        }

        buttonSet.SetHeight( maxHeight );

        // Width is at least 100, grows to fit the header and the widest line, and is rounded to a
        // multiple of 40. For example, a widest line of 200 gives a list 231 px wide.
        int width = 100;
        int headerWidth = Game.Instance.renderer.MeasureSpriteText( header.GetText( ),
                                                                    header.FontType,
                                                                    header.CharacterSize )
                              .Width;
        if ( width < headerWidth )
            width = headerWidth;

        for ( int i = 0; i < messageTextLines.Count; i++ )
        {
            TextLine tl = messageTextLines[i];
            if ( tl.TextSize.Width > width )
                width = tl.TextSize.Width;
        }

        width = Mat.RoundToMultiple( width, 40 );
        buttonSet.SetWidth( width + 26 + 5 ); //extra room for the scrollbar;
        header.SetWidth( width + 26 + 5 );
        SetFromControls( );

        int y = 14;
        // The window's right edge sits 12 px from the right side of the screen and its top 14 px
        // from the top, recomputed each frame after its size is set.
        SetPosition( Game.Instance.ActualWidth - Bounds.width - 12, y );

        // The list gets its items only after the window has been sized for them.
        buttonSet.SetItems( messageTextLines );

        return true;
    }
}
