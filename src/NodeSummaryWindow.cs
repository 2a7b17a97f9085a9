/*
 * Singleton popup that shows a map node's name and two buttons that open
 * NotificationHistoryWindow, one filtered by the node owner's race and one by the node ID. Show
 * ignores null and black-market nodes; otherwise it stores the node, sets the buttons' visibility,
 * and marks the window for drawing. Every pre-render makes sure the window is initialised,
 * refreshes the data, centres the window at the bottom, and moves it left to keep 50 pixels clear
 * of AdvancedNodeDetailsSidebar. While a node is set, the blocking render pass may fill the screen
 * with the planet's orbit image or the node's exterior image. Closing clears the node through
 * reinitialisation.
 */
using System;

using UnityEngine;


public class NodeSummaryWindow : AbstractZenmevelWindow
{
    public static NodeSummaryWindow Instance = new NodeSummaryWindow();
    /// <summary>
    /// Set by Show and cleared by SubclassReinitializeForNewGame; null means no node, and
    /// PopulateData and the render code check for it.
    /// </summary>
    public MetaMapNode RelatedNode = null;
    private ZenmevelButton RaceLogButton = null;
    private ZenmevelButton EventLogButton = null;

    private NodeSummaryWindow() //singleton
    {
        this.AllowsDragging = false;
        this.DrawLayer = DrawLayer.PreGUI_LowestWorldMapPopups;
        this.ShouldDrawUnderlyingBox = true;
        this.OverrideBackgroundStyle = Game.defPanelDark;
    }
    protected override void SubclassReinitializeForNewGame()
    {
        this.RelatedNode = null;
    }
    protected override void SubclassInit()
    {
        // Init can be reached from both Show and SubclassPreRender, so this guard stops the
        // buttons being added twice.
        if ( this.RaceLogButton != null )
            return;//no need to do it again for this window object

        this.RaceLogButton = this.AddButton( 300, 26, Language.Current.GetValue( "RaceSummaryWindow_Log" ), delegate( bool ByKeyboardInstead )
        {
            // Stores the node ID before opening the history window filtered by the owner's race
            // (None if there is no node). The summary then closes.
            if ( this.RelatedNode != null )
                NotificationHistoryWindow.Instance.LastRaceNodeIDCameFrom = this.RelatedNode.NodeID;

            NotificationHistoryWindow.Instance.Show( this.RelatedNode == null ? RaceType.None : this.RelatedNode.Owner.Type, "", NotificationHistoryWindow.CameFromType.RaceView );
            this.Close();
        } );
        this.AddLabel( 5, 5, "" );

        this.EventLogButton = this.AddButton( 300, 26, Language.Current.GetValue( "NodeSummaryWindow_EventLog" ), delegate( bool ByKeyboardInstead )
        {
            // The event log is filtered by node ID, with an empty ID when there is no node and no
            // race filter.
            NotificationHistoryWindow.Instance.Show( RaceType.None, this.RelatedNode == null ? "" : this.RelatedNode.NodeID, NotificationHistoryWindow.CameFromType.NodeView );
            this.Close();
        } );
        this.AddLabel( 20, 20, "" );
        

        this.SetFromControls();

        this.CenterBottomWindow( 20 );
    }

    public void Close()
    {
        this.ShouldBeDrawnNextGUIFrame = false;
        this.ReinitializeForNewGame();
    }

    protected override bool SubclassPreRender()
    {
        // Also covers a window marked initialised whose buttons were never created.
        if ( !this.HasInitialized || this.RaceLogButton == null )
            this.Init();

        this.PopulateData();
        
        this.CenterBottomWindow( 20 );
        // Example: sidebar left edge 1500 and window width 400. A right edge beyond 1450 moves the
        // window to X = 1500 - 50 - 400 = 1050.
        if ( this.windowBoxBounds.xMax > AdvancedNodeDetailsSidebar.Instance.windowBoxBounds.x - 50 )
            this.SetX( Mathf.RoundToInt( AdvancedNodeDetailsSidebar.Instance.windowBoxBounds.x - 50 - this.windowBoxBounds.width ) );

        return base.SubclassPreRender();
    }
    public void Show( MetaMapNode RelatedNode )
    {
        if ( !this.HasInitialized || this.RaceLogButton == null )
            this.Init();

        // Returns after Init but without changing the stored node or visibility, so a hidden
        // window stays hidden.
        if ( RelatedNode == null || RelatedNode.TypeData.Type == MetaMapNodeType.BlackMarket )
            return;

        Game.Instance.LastTimeWindowOpened = System.DateTime.Now;
        this.RelatedNode = RelatedNode;
        this.PopulateData();
        this.ShouldBeDrawnNextGUIFrame = true;
    }
    private void PopulateData()
    {
        if ( this.RelatedNode == null || this.RaceLogButton == null )
            return;

        RaceState TargetState = this.RelatedNode.Owner.State;
        
        this.ToolbarText = RelatedNode.Name;

        // The race log button is shown and usable only for nodes the player does not own.
        this.RaceLogButton.IsEnabled = this.RaceLogButton.IsVisible = !this.RelatedNode.GetIsPlayerOwned( true );

        // If the notifications sidebar mechanic is off, both buttons are hidden and disabled,
        // whoever owns the node.
        this.EventLogButton.IsEnabled = this.EventLogButton.IsVisible = GameMechanicType.NotificationsSidebar.GetData().GetIsEnabled();
        if ( !this.EventLogButton.IsVisible )
            this.RaceLogButton.IsEnabled = this.RaceLogButton.IsVisible = false;
    }
    public void HandleNotificationOfChangeFromAbilityProcessing()
    {
        this.PopulateData();
    }
#region custom key handling
    protected override bool CustomHandleKeyboard( KeyBind Bind )
    {
        switch ( Bind )
        {
            // Only Cancel is handled; other binds return false.
            case KeyBind.Cancel: this.Close(); return true;
        }

        return false;
    }
#endregion //custom key handling
#region non-gui rendering
    public override bool DoBlockingWindowNonGUIRenderLogic( UnityRenderer R )
    {
        // Returns true only after drawing a full-screen image: the orbit image for major dockable
        // nodes, or the exterior image for nodes that are not market-dockable. Otherwise it
        // returns false.
        if ( this.RelatedNode != null )
        {
            if ( this.RelatedNode.TypeData.IsMajorDockableNode )
            {
                //draw a full screen drawing of the planet
                Game.Instance.DrawSingleWholeScreenBackgroundImage( R, this.RelatedNode.PlanetTypeData.OrbitImage, DrawLayer.PreGUI_FreestandingStuffUnsorted );
                return true;
            }
            else if ( !this.RelatedNode.TypeData.IsMarketDockable )
            {
                //draw a full screen drawing of the non-planet
                Game.Instance.DrawSingleWholeScreenBackgroundImage( R, this.RelatedNode.TypeData.ExteriorImage, DrawLayer.PreGUI_FreestandingStuffUnsorted );
                return true;
            }
        }

        return false;
    }
    public override void DoNonGUIRenderStuff( UnityRenderer R )
    {
        // Places the close button 44 pixels left of the window box's right edge and 16 pixels
        // above its top.
        ZenmevelPoint BuckleLocation = ZenmevelPoint.FromUnityVector2( new Vector2(
                    this.windowBoxBounds.xMax - 44,
                    this.windowBoxBounds.y - 16 ) );

        Game.Instance.EnableStandardCloseButton( R, BuckleLocation.X, BuckleLocation.Y,
            delegate( ZenmevelMouseInput input )
            {
                Game.Instance.ButtonImageToDrawTwice = Game.imgCloseButton;
                if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
                {
                    this.Close();
                    return true;
                }
                return true;
            },
            delegate( ZenmevelMouseInput input )
            {
                // The outside-click test uses a 1024x720 box centred on the screen, not the
                // window's own bounds.
                if ( input.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent )
                {
                    int xDiff = Math.Abs( Game.Instance.ActualWidth / 2 - input.ScreenPoint.X );
                    if ( xDiff > 512 )
                    {
                        this.Close();
                        return true;
                    }

                    int yDiff = Math.Abs( Game.Instance.ActualHeight / 2 - input.ScreenPoint.Y );
                    if ( yDiff > 360 )
                    {
                        this.Close();
                        return true;
                    }
                }
                return true;
            }, this.DrawLayer );
    }
#endregion //non-gui rendering
}
