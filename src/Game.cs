/*
 * Runs the game's per-frame input handling and holds the UI state, image, sprite-list and shader
 * references it and other code read. CheckInput works out which input contexts are active and
 * hands off to the bindings' CheckKeys, or wipes all input state through
 * ClearAllInputDueToHavingRecentlyRegainedFocus while an overlay, loading window or queued
 * cross-chunk effect is present. Mouse input from the GUI pass is handled in two halves, one
 * before and one after GUI drawing, and clicks then go through InnerCheckForClickAction. That
 * method either acts on the map node under the cursor or edits the current combat's plan for the
 * next turn. Ship selection is kept as a list of ship IDs that are looked up again on each use.
 */
using UnityEngine;
using System.Collections;

public partial class Game {
    public const KeyCode KeyCode_MAX_VALUE = KeyCode.Joystick3Button19;

#region Instance Variables
    public bool DisableGUI = false;

    public MetaMapNode MetaMapNodeBeingHoveredOver_Tooltip = null;
    /// <summary>
    /// Only this node, not the tooltip one above, is read by InnerCheckForClickAction to move the
    /// home fleet, open the contract screen or show the node summary.
    /// </summary>
    public MetaMapNode MetaMapNodeBeingHoveredOver_DockableOnly = null;

    public bool InHueShiftingMode = false;
    public bool ShowInternalNumbers = false;
    public Ship ShipBeingHoveredOver = null;
    public Shot ShotBeingHoveredOver = null;
    public Debris DebrisBeingHoveredOver = null;
    public ShipSystem SystemBeingHoveredOver = null;
    public ZenmevelPoint BoxSelectFirstPoint = ZenmevelPoint.ZeroZeroPoint;
    public bool HomeFleetMovedSinceLastRecalculateViewport;

    public bool DebugRanges = false;
    #endregion

    #region Constants
    public const int MOUSE_BUTTON_LEFT = 0;
    public const int MOUSE_BUTTON_RIGHT = 1;
    public const int MOUSE_BUTTON_MIDDLE = 2;

    /// <summary>
    /// Also sets the main-menu viewport centre below: 999999999 / 2 in integer division gives
    /// 499999999.
    /// </summary>
    public const int MAX_XY_VIEWPORT = 999999999;
    private const int VIEWPORT_SCROLL_CUTOFF = 100;

    public const float FullMaxZoom = .075f;
    
	public const int COMBAT_HUD_OFFSET_X = -100;
    public const int COMBAT_POPUP_BUTTON_OFFSET_X = 20;
    public const int COMBAT_POPUP_BUTTON_OFFSET_Y = -25;

    public const int MIN_HEIGHT = 720;
    public const int MAX_OPTIMAL_HEIGHT = 1200;
    public const int MIN_WIDTH = 1024;
    public const int MAX_OPTIMAL_WIDTH = 1920;

    /// <summary>
    /// Unity has 32 layers, numbered 0 to 31, so LAYER_HIDDEN sits on the highest index available.
    /// </summary>
    public const int LAYER_NORMAL = 20;
    public const int LAYER_CLIPPED_TO_GAMEPLAY = 21;
    public const int LAYER_SECONDARY = 26;
    public const int LAYER_HIDDEN = 31;

    public const int MAX_INPROGRESS_WWW = 140;
    #endregion
    
    #region Public Vars
    public static GameImage imgPirateEmpireIcon;

    public GameImage imgBackgroundBase;
    public GameImage imgBackgroundBase_Attack;
    public GameImage imgBackgroundBase_NoAbilities;

    public static GameImage imgRelationsAttack;
    public static GameImage imgRelationsNotAttack;
    public GameImage imgPause;
    public GameImage imgPause_Actve;
    public GameImage imgFF;
    public GameImage imgFF_Active;
    public GameImage imgFF2;
    public GameImage imgFF2_Active;
    public GameImage imgCancelDispatch;
    public GameImage imgDispatchingPopup;
    public GameImage imgQuit;
    public GameImage imgSettings;
    public GameImage imgAchievements;
    public GameImage imgChangelog;

    public GameImage imgLeftFrame;
    public GameImage imgRightFrame;
    public GameImage imgPanelLarge;
    public GameImage imgPanelUpperMidsize;
    public GameImage imgPanelSmallTall;
    public GameImage imgPanelSmallShort;
    public GameImage imgPanelUpperUpperMidsizeTall;
    public GameImage imgOlderNotificationsButton;

    public GameImage imgTab1;
    public GameImage imgTab2;

    public GameImage imgAutoResolve;
    public GameImage imgMenuCombat;
    public GameImage imgMenuMetamap;
    public static GameImage imgPausePopup;
    public static GameImage imgEndCombat;
    public static GameImage imgCloseButton;
    public static GameImage imgBoundingBox;
    public static GameImage imgBlowingDustFast;
    public static GameImage imgBlowingDustSlow;
    public static GameImage imgPlayerOwnedCrest;
    public static GameImage imgObscuraCrest;
    public static GameImage imgObscura;
    public static GameImage imgBarGraphPositive;
    public static GameImage imgBarGraphNegative;
    public static GameImage imgPlayerHalfBackground;
    public static GameImage imgPirateIcon;
    public GameImage imgCheckMark, imgCheckMarkBlank, imgCheckMarkEmpty, imgPlayerFlagship;
    public GameImage imgWithdraw;
    public GameImage imgWithdraw_Active;
    public GameImage imgWithdraw_Disabled;
    public GameImage imgShipList;
    public static GameImage imgWithdrawingPopup;
    public static GameImage imgMinimap_Large, imgMinimap_Middle, imgMinimap_Small;
    public static GameImage imgMinimapBorder_Large, imgMinimapBorder_Middle, imgMinimapBorder_Small;
    public static GameImage imgMinimapEnlarge, imgMinimapShrink;
    public static GameImage imgMinimapViewByRaceColor, imgMinimapViewBySideColor;
    public GameImage imgFlagshipFlockBlip;
    public GameImage imgNormalFlockBlip;
    public GameImage imgOutpostOrCivilianGoodieBlip;
    public static GameImage imgInfo;
    public GameImage imgAttack_AutoFire, imgAttack_HoldFire, imgAttack_TargetPoint, imgAttack_TargetShip;
    public static GameImage imgOrders_SetMovementPopup;
    public static GameImage imgOrders_HoldFirePopup;
    public static GameImage imgOrders_TargetShipsPopup;
    public static GameImage imgOrders_AttackPointPopup;
    public static GameImage imgOrders_AutofirePopup;

    public GameImage imgButtonAdvancedStart;
    public GameImage imgButtonCancel;
    public GameImage imgButtonVersionBeta;
    public GameImage imgButtonVersionOfficial;
    public GameImage imgButtonLoadGame;
    public GameImage imgButtonProfile;
    public GameImage imgButtonQuickLoad;
    public GameImage imgButtonQuickStart;
    public GameImage imgButtonStartNewGame;
    public GameImage imgButtonCustomizeFlagship;
    public static GameImage imgButtonLogbook;
    public static GameImage imgButtonAdviser;
    public GameImage imgButtonNegotiateWithMercenaries;
    public GameImage imgButtonFriendlyActs;
    public GameImage imgButtonHostileActs;
    public GameImage imgButtonSkylaxianSenate;
    public GameImage imgButtonAndorParliament;
    public GameImage imgButtonAcutianCEOs;
    public GameImage imgButtonBoarineRegent;
    public GameImage imgButtonEvuckElders;
    public GameImage imgButtonThoraxianQueen;
    public GameImage imgButtonPeltianCollective;
    public GameImage imgButtonBurlustWarlords;
    public GameImage imgButtonInventory;
    public static GameImage imgButtonRaceRelations;
    public static GameImage imgButtonRacialPowerGrid;
    public static GameImage imgButtonTechProgress;
    public static GameImage imgButtonFederation;
    public static GameImage imgButtonArmadaManagement;
    public GameImage imgButtonPlanetDetails;
    public GameImage imgButtonOutpostDetails;
    public GameImage imgButtonEnablePlanetOverlays, imgButtonDisablePlanetOverlays;
    public GameImage imgButtonDisablePlanetSidebar, imgButtonEnablePlanetSidebar;
    public GameImage imgButtonEnableArmada, imgButtonDisableArmada;
    public GameImage imgButtonEnableClickToAttack, imgButtonDisableClickToAttack;
    public static GameImage imgButtonPopulationGraphs;
    public static GameImage imgButtonPlanetHealthGraphs;
    public GameImage imgButtonPlanetInventories;
    public static GameImage imgButtonArmadaGraphs;
    public static GameImage imgArmadaAttack, imgArmadaDefense;
    public static GameImage imgArmadaPowerAttack, imgArmadaPowerDefense;
    public static GameImage imgPopulation;
    public static GameImage imgTimeTillSpaceFaring;
    public static GameImage imgInfluence;
    public static GameImage imgPlanetCompatibility;
    public static GameImage imgSoldiers;
    public static GameImage imgSoldiersAttack;
    public static GameImage imgBetrayalControlledArmada;
    public static GameImage imgObscuraArmada;

    #region Dustings

    public float WhiteoutSeconds;

    #endregion

    #region Animators

    public static OtherAnimator HullPartial;
    public static OtherAnimator ShieldPartial;

    #endregion

    /// <summary>
    /// Worked value: 499999999 - 512 = 499999487, which is half a 1024-wide screen left of the
    /// middle of the coordinate range.
    /// </summary>
    public int MainMenuViewportCenterX = (MAX_XY_VIEWPORT / 2) - (1024/2);
    /// <summary>
    /// Worked value: 499999999 - 378 = 499999621, which is half of 756 above the middle of the
    /// range.
    /// </summary>
    public int MainMenuViewportCenterY = (MAX_XY_VIEWPORT / 2) - (756/2);
    public ZenmevelRectangle ViewportRectangle;


    
    #region ScreenPoint
    public ZenmevelPoint nonCenterZoomScreenPoint;
#endregion

#region Game Setttings
    public GameSettings GameSettings;
#endregion
    
    #region Sprites
/// <summary>
/// Each sprite list is named by a width x height pair, and the same size can appear in either order
/// as separate lists, such as sn128x4 and sn4x128.
/// </summary>
public SpriteObjectList sn2x2;public SpriteObjectList sn4x4;public SpriteObjectList sn4x128;public SpriteObjectList sn8x8;public SpriteObjectList sn10x16;public SpriteObjectList sn16x16;public SpriteObjectList sn16x32;public SpriteObjectList sn24x24;public SpriteObjectList sn32x16;public SpriteObjectList sn32x32;public SpriteObjectList sn32x64;public SpriteObjectList sn32x128;public SpriteObjectList sn48x48;public SpriteObjectList sn54x54;public SpriteObjectList sn84x84;public SpriteObjectList sn64x8;public SpriteObjectList sn64x32;public SpriteObjectList sn64x64;public SpriteObjectList sn64x96;public SpriteObjectList sn64x128;public SpriteObjectList sn64x256;public SpriteObjectList sn64x512;public SpriteObjectList sn96x96;public SpriteObjectList sn112x112;public SpriteObjectList sn128x128;public SpriteObjectList sn128x4;public SpriteObjectList sn128x16;public SpriteObjectList sn128x32;public SpriteObjectList sn128x64;public SpriteObjectList sn128x72;public SpriteObjectList sn128x96;public SpriteObjectList sn128x256;public SpriteObjectList sn128x512;public SpriteObjectList sn146x146;public SpriteObjectList sn180x180;public SpriteObjectList sn192x96;public SpriteObjectList sn200x200;public SpriteObjectList sn256x32;public SpriteObjectList sn256x64;public SpriteObjectList sn256x96;public SpriteObjectList sn256x128;public SpriteObjectList sn256x256;public SpriteObjectList sn256x300;public SpriteObjectList sn256x512;public SpriteObjectList sn256x1024;public SpriteObjectList sn400x128;public SpriteObjectList sn400x400;public SpriteObjectList sn512x512;public SpriteObjectList sn512x256;public SpriteObjectList sn512x16;public SpriteObjectList sn512x32;public SpriteObjectList sn512x64;public SpriteObjectList sn512x128;public SpriteObjectList sn512x1024;public SpriteObjectList sn1024x1024;public SpriteObjectList sn1024x768;public SpriteObjectList sn1024x512;public SpriteObjectList sn1200x1200;public SpriteObjectList sn1100x512;public SpriteObjectList sn664x1024;public SpriteObjectList sn1024x256;public SpriteObjectList sn1024x64;public SpriteObjectList sn1024x32;public SpriteObjectList sn1440x900;public SpriteObjectList sn1920x1080;public SpriteObjectList sn1920x1280;public SpriteObjectList sn1920x256;public SpriteObjectList sn1284x1284;public SpriteObjectList sn1536x1536;public SpriteObjectList sn1600x1600;public SpriteObjectList sn2048x2048;public SpriteObjectList sn2048x1024;public SpriteObjectList sn3072x3072;public SpriteObjectList sn768x512;public SpriteObjectList sn768x384;public SpriteObjectList sn768x768;public SpriteObjectList sn512x768;public SpriteObjectList sn256x768;public SpriteObjectList sn384x128;public SpriteObjectList sn384x384;public SpriteObjectList sn640x640;public SpriteObjectList sn768x256;public SpriteObjectList sn4096x2400;public SpriteObjectList sn768x180;public SpriteObjectList sn1280x1280;public SpriteObjectList sn768x1280;public SpriteObjectList sn768x128;public SpriteObjectList sn128x768;public SpriteObjectList sn3152x1280;public SpriteObjectList sn3152x3152;public SpriteObjectList sn700x300;public SpriteObjectList sn280x280;public SpriteObjectList sn300x128;public SpriteObjectList sn300x300;public SpriteObjectList sn400x300;public SpriteObjectList sn500x300;public SpriteObjectList sn550x300;public SpriteObjectList sn600x300;public SpriteObjectList sn600x32;public SpriteObjectList sn12x12;public SpriteObjectList sn18x16;public SpriteObjectList sn22x22;public SpriteObjectList sn1600x16;public SpriteObjectList sn1440x16;public SpriteObjectList sn960x1080;
    #endregion

    #region Shaders
public Shader ssNormal;public Shader ssAdditive;public Shader ssPartialBlend;public Shader ssMultiplicative;public Shader ssInverseAdditive;public Shader ssInverseAdditiveWithAlpha;public Shader ssInverseSubtractive;public Shader ssExperimental;public Shader ssExperimentalCutoff;public Shader ssHSV;public Shader ssHSVAdditive;
    #endregion
    
    #region Special Globals
    #region Music Related
    public GameObject musicObj;
#endregion

    #region Unity
public Camera MainCameraCamera;
    #endregion

    #region Threading
    public System.Threading.Thread MainThread;
    #endregion

    #region Sound
    public System.DateTime MusicPausedUntil;
    #endregion

    #endregion
#endregion

#region Input Check
    /// <summary>
    /// Called from Update: it refreshes the mouse position first, so the location is current even
    /// on calls that return early below.
    /// </summary>
    public void CheckInput() {
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromUpdate();
        // While the Steam overlay, the loading window or queued cross-chunk effects are present,
        // every call wipes all input state and checks nothing, so keys held during that time don't
        // carry over as presses once it ends.
        if (SteamworksController.IsOverlayActive || LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame || Instance.QueuedCrossChunkEffects.Count > 0) {
            ClearAllInputDueToHavingRecentlyRegainedFocus();
            return;
        }

        //don't check all this on gamestart or at the very beginning while we're still loading!
        if (Instance.GameSettings == null || Instance.GameSettings.Bindings == null) return;

        // Every context starts false each call so a context from the last frame, such as OnKeyboardNavigableMenu
        // after a window closed, never lingers.
        for ( int i = 0; i < InputBindings.ActiveInputContexts.Length; i++ ) {
            InputBindings.ActiveInputContexts[i] = false;
        }
        //reference how CheckKeys works to see how these let us test the input in context of what situation we're in!
        InputBindings.ActiveInputContexts[(int)InputContext.UtilityAnytime] = true;
        // True whenever any GUI window is taking keyboard input, whatever the run status.
        InputBindings.ActiveInputContexts[(int)InputContext.OnKeyboardNavigableMenu] = (ZenmevelGUIManager.Instance.WindowTakingKeyboardInput != null);
        // At GameStart only UtilityAnytime and OnKeyboardNavigableMenu can be active, so in-game bindings stay quiet on
        // the start screen, and during a narrative or cutscene, so Return reaches Ingame_ConfirmOrAction, not the chat.
        if ( Instance.RunStatus != RunStatus.GameStart && !Instance.GetIsCutsceneOrNarrativeActive() ) {
            InputBindings.ActiveInputContexts[(int)InputContext.InGame] = true;
            // InGame and InGameOrOnMultiplayerServer are only active in game with no window taking keyboard input.
            // Typing into a textbox then never fires map or combat binds.
            InputBindings.ActiveInputContexts[(int)InputContext.InGame] = ( InputBindings.ActiveInputContexts[(int)InputContext.InGame] && !InputBindings.ActiveInputContexts[(int)InputContext.OnKeyboardNavigableMenu] );
            // Mirrors InGame here, so both contexts are on or off together after this block.
            InputBindings.ActiveInputContexts[(int)InputContext.InGameOrOnMultiplayerServer] = InputBindings.ActiveInputContexts[(int)InputContext.InGame];
        }
    
        //stores active keys to be run once per FixedUpdate step from Game.Instance.ActiveKeyBinds, has no return as such
        Instance.GameSettings.Bindings.CheckKeys();
    }

    /// <summary>
    /// Resets every piece of key state this class and InputBindings keep, so nothing pressed before
    /// the wipe fires afterwards.
    /// </summary>
    public void ClearAllInputDueToHavingRecentlyRegainedFocus() {
        for ( int i = 0; i < InputBindings.ActiveInputContexts.Length; i++ ) InputBindings.ActiveInputContexts[i] = false;
        for ( int i = 0; i < ActiveKeyBinds.Length; i++ ) {
            ActiveKeyBinds[i] = InputSource.None;
            // Last-step state is cleared as well as current state, so after the wipe no bind looks
            // as if it was already held in the previous step.
            KeyBindsActiveLastStep[i] = InputSource.None;
        }
        for ( int i = 0; i < DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress.Length; i++ ) DirectControlKeyBindsWaitingForHandlingSinceInitialKeyPress[i] = InputSource.None;
        KeyBindsActivatedByGUIAliasLastFrame.Clear();
        for ( int i = 0; i < ActiveKeyboardKeyCodes.Length; i++ ) ActiveKeyboardKeyCodes[i] = false;
        // Zeroes Unity's own input axes as well, because the binding arrays alone don't cover
        // Input's axis values.
        Input.ResetInputAxes();
        // The CheckKeys working lists are emptied too, so a fire or suppression queued before the
        // wipe can't take effect afterwards.
        InputBindings.CheckKeys_keyboardBindingsToFire.Clear();
        InputBindings.CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Clear();
    }

    /// <summary>
    /// Runs in the GUI pass before drawing. It handles the scroll wheel, closes dropdowns on
    /// outside clicks and pans the view while the pan bind is held.
    /// </summary>
    public void CheckMouseInputFromGUIBeforeDrawGUI() {
        ZenmevelMouseInput.Instance.UpdateMouseLocationFromGUI();
        if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.ScrollWheel) { 
            // The sign is flipped before MouseWheel is called. For example, an event delta.y of 3
            // becomes a scrollDelta of -3.
            float scrollDelta = -(ZenmevelMouseInput.Instance.ExtendedUseEvent.delta.y);
            if (scrollDelta != 0) { 
                Instance.MouseWheel(scrollDelta);
            }
        }

        // The scroll wheel is handled above this return, so the wheel reaches MouseWheel even for
        // events that stop here.
        if (!ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse) return;
        //close the info panel on a click
        if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseDown) {
            if (ZenmevelGUIManager.Instance.ExpandedDropdown != null) { 
                //see if the click was outside the bounds.  If it wasn't, then we let the UI click handler do its thing
                if (!ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds.Contains(ZenmevelMouseInput.Instance.ScreenPoint.ToVector2())) {
                    ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
                }
            }
        }

        //handle middle mouse drag-positioning around
        if ( Instance.ActiveKeyBinds[(int)KeyBind.HoldToPanViaMouse] != InputSource.None ) { 
            // An X of -9999 marks that there was no previous drag point. The first frame of a hold
            // therefore only records the point and does not move the view.
            if (lastMiddleDragPoint != ZenmevelMouseInput.Instance.ScreenPoint && lastMiddleDragPoint.X != -9999) { 
                int deltaX = ZenmevelMouseInput.Instance.ScreenPoint.X - lastMiddleDragPoint.X;
                int deltaY = ZenmevelMouseInput.Instance.ScreenPoint.Y - lastMiddleDragPoint.Y;
                // The view centre moves against the mouse delta so the map follows the cursor. For
                // example, dragging 20 pixels right moves ViewportCenterX left by the world
                // distance for 20 screen pixels.
                if (deltaX != 0 || deltaY != 0) CenterViewportOn(this.ViewportCenterX - GetWorldDistanceFromScreenDistance(deltaX), this.ViewportCenterY - GetWorldDistanceFromScreenDistance(deltaY));
            }
            lastMiddleDragPoint = ZenmevelMouseInput.Instance.ScreenPoint;
        } else lastMiddleDragPoint = ZenmevelPoint.Create(-9999, -9999);
    }
    /// <summary>
    /// Runs after GUI drawing. Raw GUI zones get the mouse first, and a mouse-up they leave alone
    /// is offered to the next-mouse-up listeners.
    /// </summary>
    public void CheckMouseInputFromGUIAfterDrawGUI() {
        bool zoneConsumedInput = ZenmevelRawGUIManager.Instance.LetZonesProcessMouseInput(ZenmevelMouseInput.Instance);
        // When a zone consumes the input, every unhandled-mouse-down flag is cleared.
        // OnLeftMouseDownFirst and the other handlers test these flags, so the game world does not
        // also react to the click.
        if (zoneConsumedInput) {
            ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent = false;
            ZenmevelMouseInput.Instance.RawZoneOnly_IsUnhandledLeftMouseDownFirstEvent = false;
            ZenmevelMouseInput.Instance.RawZoneOnly_IsUnhandledRightMouseDownFirstEvent = false;
            ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownOngoingEvent = false;
            ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownFirstEvent = false;
            ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownOngoingEvent = false;
        }
        if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse) { 
            if (ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.mouseUp
            && ZenmevelMouseInput.Instance.ForGUI_GetClickType() != ClickType.Unrecognized && !zoneConsumedInput) {
                //let any more special mouse listeners before we give up on it
                if (ZenmevelRawGUIManager.Instance.LetNextMouseUpListenersProcessMouseUp(ZenmevelMouseInput.Instance)) return;
            }
        }
    }
    /// <summary>
    /// The current binds are copied to KeyBindsActiveLastStep before being cleared. Reversing the
    /// order would leave last-step state always empty.
    /// </summary>
    public void ClearKeyDownsForBeginningOfNewStep() {
        for (int i = 0; i < (int)KeyBind.Length; i++) {
            KeyBindsActiveLastStep[i] = ActiveKeyBinds[i];
            //use this to clear yourself at the start of each Step
            ActiveKeyBinds[i] = InputSource.None;
        }
        for (int i = 0; i < ActiveKeyboardKeyCodes.Length; i++)
            ActiveKeyboardKeyCodes[i] = false;
    }

    public void OnAnyKeyDown() {
    }

    /// <summary>
    /// True while the menu, the loading window, the binding editor or the chat popup is shown.
    /// </summary>
    public bool ShouldDisableInput => (Instance.IsMenuShowing || LoadingWindow.Instance.ShouldBeDrawnNextGUIFrame || EditInputBindingWindow.Instance.ShouldBeDrawnNextGUIFrame) || ChatPopup.Instance.ShouldBeDrawnNextGUIFrame;
#endregion

    #region OnMouseDowns
/// <summary>
/// A left press only does anything while the game is Running. An open quick-confirm popup takes the
/// click as a cancel.
/// </summary>
public void OnLeftMouseDownFirst() {
        if ( !(Instance.RunStatus == RunStatus.Running) ) return;
        if (QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame) { 
            QuickConfirmPopup.Instance.HandleCancelClick();
            //just consume all the mouse input at that point
            if (ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent) ZenmevelMouseInput.Instance.ConsumeMouseDownEvent(false, true);
            return;
        }
        // Open windows and clicks inside GUI windows are both filtered out, so a click on a window
        // never reaches the map behind it.
        if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true)) return;
        //don't wanna click the ground behind a window
        if ( ZenmevelMouseInput.Instance.InsideGUIWindow )
            return;
        if ( ZenmevelMouseInput.Instance.IsUnhandledLeftMouseDownFirstEvent ) {
            // The event is consumed only when CheckForClickAction reports a real action. A press
            // that only had hover effects stays unhandled for other listeners.
            if ( CheckForClickAction( true ) ) ZenmevelMouseInput.Instance.ConsumeMouseDownEvent(false, false);
        }
    }
public void OnRightMouseDownFirst() {
        if ( !( Instance.RunStatus == RunStatus.Running ) ) return;
        if (QuickConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame) { 
            // With a quick-confirm popup open, a right press confirms it, while a left press
            // cancels it.
            QuickConfirmPopup.Instance.HandleConfirmClick();
            //just consume all the mouse input at that point
            if (ZenmevelMouseInput.Instance.IsUnhandledRightMouseDownFirstEvent) ZenmevelMouseInput.Instance.ConsumeMouseDownEvent(false, true);
            return;
        }
        if (ZenmevelGUIManager.Instance.GetHasOpenWindow(false, true, true)) return;
        //don't wanna click the ground behind a window
        if ( ZenmevelMouseInput.Instance.InsideGUIWindow )
            return;
                
        // Unlike the left-press path, the unhandled flag is neither checked nor consumed here, and
        // the result is ignored.
        this.CheckForClickAction(false);
    }
#endregion
    
    #region Clicking Actual Actions

    /// <summary>
    /// Returns true any actual action was taken, false if only hover actions were available, which having this method also check lets us 
    /// handle cursors and so forth
    /// </summary>
    public bool CheckForClickAction( bool IsLeft ) {
        // The ability type is only needed for previews, so it is discarded here and the action is
        // executed for real.
        return this.InnerCheckForClickAction(IsLeft, false, out AbilityType only_used_for_preview);
    }
    /// <summary>
    /// Runs the same decision path in preview mode, so nothing is executed, and returns only the
    /// ability type that path leaves in its out parameter.
    /// </summary>
    public AbilityType GetAbilityTypeThatWouldResultFromClicking( bool IsLeft ) {
        this.InnerCheckForClickAction(IsLeft, true, out AbilityType typeThatWouldResult);
        return typeThatWouldResult;
    }
    /// <summary>
    /// DoNotActuallyExecuteAction switches between preview and execution. The return value says
    /// whether an action was found, and it drives whether callers consume the mouse event.
    /// </summary>
    public bool InnerCheckForClickAction(bool IsLeft, bool DoNotActuallyExecuteAction, out AbilityType AbilityTypeThatWouldResult) {
        AbilityTypeThatWouldResult = AbilityType.None;
        if (ZenmevelGUIManager.Instance.GetShouldBlockInteractionWithGame()) return false;

        // Both early exits return false with AbilityType.None, so a blocked mouse never counts as
        // an action taken.
        if ( this.GetIsMouseBlocked() ) return false;

        AbilityTypeThatWouldResult = AbilityType.None;
        bool actionTaken = false;
        if (!World.Instance.GetIsInNonSimulationCombat()) {
            // While months of super fast-forward after a contract remain, map clicks are ignored.
            if (World.Instance.RemainingMonthsToSuperFastForwardAfterContract > 0) return false;
            
            if ( !actionTaken ) {
                //we're not in a combat-- we just need to make sure if we're hovering over a node, that we dispatch
                if ( this.MetaMapNodeBeingHoveredOver_DockableOnly != null ) {
                    // The action counts as taken even in preview mode, because a dockable node
                    // under the cursor is what makes the click meaningful.
                    actionTaken = true;
                    if ( !DoNotActuallyExecuteAction ) { 
                        // A left click tries to move the home fleet or open the contract screen
                        // for the node. A right click opens the node summary window for the same
                        // node.
                        if ( IsLeft ) this.MetaMapNodeBeingHoveredOver_DockableOnly.CheckForMovingHomeFleetOrOpeningContractScreen();
                        else NodeSummaryWindow.Instance.Show( this.MetaMapNodeBeingHoveredOver_DockableOnly );
                    }
                }
            }
        } else {//if (!World.Instance.GetIsInNonSimulationCombat())
            // Combat orders are only edited when executing, not in preview, and only once the
            // current turn's action display has run out. Clicks in this branch leave actionTaken
            // false, so callers do not consume them.
            if ( !DoNotActuallyExecuteAction && World.Instance.CurrentCombat.TimeRemainingInCurrentTurnActionDisplayBeforeNextTurn <= 0 ) { //this always must be met

                if ( IsLeft ) {
                    // Each turn's plan is built in order: left clicks place movement until
                    // movement is committed, and only after that do left clicks set the attack.
                    if ( World.Instance.CurrentCombat.NextTurn_HasSetMovement ) {
                        switch ( World.Instance.CurrentCombat.NextTurn_PlayerAttackMode ) {
                            case PlayerAttackMode.Autofire: case PlayerAttackMode.HoldFire:
                                World.Instance.CurrentCombat.NextTurn_HasSetAttack = true;
                                break;
                            case PlayerAttackMode.SelectedTargets:
                                if ( this.ShipBeingHoveredOver != null && this.ShipBeingHoveredOver.Side.GetIsPlayerHostileTowardsMe() ) {
                                    // While the multi-select bind is held, each hostile ship
                                    // clicked is toggled in or out of the target list without
                                    // committing the attack. For example, clicking A, then B, then
                                    // A leaves only B.
                                    if ( Instance.ActiveKeyBinds[(int)KeyBind.SelecteTargets_SelectMoreThanOne_Combat] != InputSource.None ) { 
                                        if ( World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Contains( this.ShipBeingHoveredOver ) )
                                            World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Remove( this.ShipBeingHoveredOver );
                                        else
                                            World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Add( this.ShipBeingHoveredOver );

                                    } else {
                                        // A plain click on a hostile ship replaces the whole
                                        // target list with that ship and commits the attack at
                                        // once.
                                        World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Clear();
                                        World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Add( this.ShipBeingHoveredOver );
                                        World.Instance.CurrentCombat.NextTurn_HasSetAttack = true;
                                    }
                                } else {
                                    // A click away from any hostile ship commits the attack only
                                    // if at least one target was already picked.
                                    if ( World.Instance.CurrentCombat.NextTurn_PlayerFiringAtShips.Count > 0 )
                                        World.Instance.CurrentCombat.NextTurn_HasSetAttack = true;
                                }
                                break;
                            case PlayerAttackMode.TargetPoint:
                                // Target-point mode aims at the mouse's current world point and
                                // commits the attack on the same click.
                                World.Instance.CurrentCombat.NextTurn_TargetAttackPoint = ZenmevelMouseInput.Instance.WorldPoint;
                                World.Instance.CurrentCombat.NextTurn_HasSetAttack = true;
                                break;
                        }
                    } else {//movement
                        // Each left click before movement is committed adds a waypoint. Holding
                        // the waypoint bind keeps adding points, and the first click without it
                        // adds its point and commits the path.
                        World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Add(ZenmevelMouseInput.Instance.WorldPoint);
                        if ( Instance.ActiveKeyBinds[(int)KeyBind.AddMovementWayPoints] == InputSource.None )
                            World.Instance.CurrentCombat.NextTurn_HasSetMovement = true;
                    }
                } else {
                    //undo
                    if ( World.Instance.CurrentCombat.NextTurn_HasSetMovement ) {
                        // A right click after committing un-commits the movement and resets the
                        // movement ring's scale and alpha to zero.
                        World.Instance.CurrentCombat.NextTurn_HasSetMovement = false;
                        World.Instance.CurrentCombat.NextTurn_CurrentScaleOfMovementRing = 0;
                        World.Instance.CurrentCombat.NextTurn_CurrentAlphaOfMovementRing = 0;
                        // A one-point path is removed entirely, so undoing a single-click move
                        // clears it. A longer path keeps all its points for further right clicks
                        // to trim.
                        if ( World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Count == 1 ) World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Clear();
                    } else {
                        // Before movement is committed, each right click drops the newest
                        // waypoint. For example, a 3-point path goes to 2 points, then 1, then 0,
                        // after which further right clicks do nothing.
                        if ( World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Count > 0 ) 
                            World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.RemoveAt( World.Instance.CurrentCombat.NextTurn_TargetMovementLocations.Count - 1 );
                    }
                }
            }
        }
        return actionTaken;
    }
#endregion
    
    #region Queue Ability Uses
    /// <summary>
    /// Only offered while the player is in dispatch. Confirming queues an AbandonContract use, and
    /// the confirm callback ignores which button made the click.
    /// </summary>
    public void HelperShowCancelDispatchOption() {
            if (!World.Instance.PlayerIsInDispatch) return;

            ConfirmPopup.Instance.Show(Language.Current.GetValue("Confirm_CancelContrat_Header"),
               Language.Current.GetValue("Confirm_CancelContract_Body"), delegate(bool leftClick) {
                   Instance.QueueAbilityUse(QueuedAbilityUse.Create(AbilityType.AbandonContract));
               }, null, Language.Current.GetValue("Yes"), Language.Current.GetValue("No"));
    }

    public void Inner_DoSetHomeFleetDestinationTo(MetaMapNode node) {
        QueuedAbilityUse use = QueuedAbilityUse.Create(AbilityType.SetHomeFleetDestination);
        // The node's PrimaryKeyID is carried in TargetPoint.X, and Y is left as Create set it.
        use.TargetPoint.X = node.PrimaryKeyID;
        Instance.QueueAbilityUse(use);
    }
#endregion

    #region Selection Helpers
    /// <summary>
    /// Inside combat the player's ship is added straight back after clearing, so a clear there
    /// leaves the player's ship selected when TryAddingShipToSelection accepts it.
    /// </summary>
    public void ClearSelection() {
        this.SelectedShipIDs.Clear();
        if (World.Instance.CurrentCombat != null)
            TryAddingShipToSelection(World.Instance.CurrentCombat.PlayerShip);
    }
    
    /// <summary>
    /// Does nothing with a null processor or outside combat. Each stored ID is looked up in the
    /// current combat, and IDs with no matching ship are skipped rather than removed.
    /// </summary>
    public void DoForSelectedShips(Ship.ProcessorDelegate Processor) {
        if ( Processor == null ) return;
        if ( World.Instance.CurrentCombat == null ) return;
        for ( int i = 0; i < this.SelectedShipIDs.Count; i++ ) {
            Ship ship = World.Instance.CurrentCombat.GetShipByID( this.SelectedShipIDs[ i ] );
            if ( ship == null ) continue;
            
            Processor( ship );
        }
    }

    /// <summary>
    /// Only the current combat's player ship can be selected. A ship that GetIsSelected already
    /// reports as selected returns true without being added again.
    /// </summary>
    public bool TryAddingShipToSelection( Ship ship ) {
        if (ship == null) return false;
        if (World.Instance.CurrentCombat == null) return false;
        if (ship != World.Instance.CurrentCombat.PlayerShip) return false;//for now, we can't select other ships!
        if (ship.GetIsSelected()) return true;
        // Ships still fading in or fully hidden and disabled are refused. Player-side and
        // non-powerup checks follow, and only after every check passes is the ID stored.
        if (ship.RemainingFadeInTime > 0 || ship.IsCompletelyHiddenAndDisabled) return false;
        if (ship.Side.SideType != CombatSideType.Player) return false;
        if (ship.Design.TypeData.IsPowerup) return false;//cannot select powerups!
        this.SelectedShipIDs.Add( ship.PrimaryKeyID );
        return true;
    }
#endregion
}
