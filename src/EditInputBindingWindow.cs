/*
 * Provides a modal window for editing one input key binding in place, with Cancel able to restore
 * it. Show stores the binding and asks for the window to be drawn. SubclassPreShow then rebuilds
 * the controls and copies the binding's current values into the temporary fields. Each change
 * button writes the binding and slot into the shared
 * Game.Instance.GameSettings.Bindings.CurrentMapping and CurrentMappingType, which marks that slot
 * as waiting for input; clicking the same button again calls FinishMappingSelection, which clears
 * that state and rebuilds the controls. SubclassPreRender copies the binding's values into the
 * button texts every frame, Cancel writes the saved copies back, and Save writes the settings to
 * disk.
 */
using System;
using System.Linq;
using UnityEngine;

public class EditInputBindingWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// The binding being edited; every change is written straight onto this object. SetUpControls
    /// reads its InputContext and Axis without a null check, so Show must set it before the window
    /// is pre-shown.
    /// </summary>
    public InputBindings.InputKeyBinding bindingToEdit = null;
        
    /// <summary>
    /// Private so that the static Instance at the bottom is the only window; it cannot be dragged
    /// and hides the game HUD while open.
    /// </summary>
    private EditInputBindingWindow()
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }

    #region References to controls that we need to alter later on

    private ZenmevelLabel bindingNameLabel = null;
    private ZenmevelLabel bindingDescriptionLabel = null;
    private ZenmevelButton primaryKeyboardChangeButton = null;
    private ZenmevelButton alternateKeyboardChangeButton = null;
    /// <summary>
    /// Left null when the binding's InputContext is not UtilityAnytime; SubclassPreRender checks
    /// for null before updating these buttons.
    /// </summary>
    private ZenmevelButton keybordModifier1ChangeButton = null;
    private ZenmevelButton keybordModifier2ChangeButton = null;
    private ZenmevelButton mouseChangeButton = null;
    private ZenmevelButton joystickChangeButton = null;
    private ZenmevelButton axisChangeButton = null;

    /// <summary>
    /// Built only when the binding has an axis; its items are the noise-cancelling indices 0 to 19.
    /// </summary>
    ZenmevelHorizontalSlider<int> axisNoiseCancelingIndexSlider = null;

    private ZenmevelLabel changingMessageLabel = null;

    /// <summary>
    /// These fields hold the binding's values as they were when the window opened (copied in
    /// SubclassPreShow), and Cancel writes them back.
    /// </summary>
    private KeyCode temporaryKeyboardModifier1 = KeyCode.None;
    private KeyCode temporaryKeyboardModifier2 = KeyCode.None;
    private KeyCode temporaryPrimaryKey = KeyCode.None;
    private KeyCode temporaryAlternateKey = KeyCode.None;
    private KeyCode temporaryMouseKey = KeyCode.None;
    private KeyCode temporaryJoystickKey = KeyCode.None;
    private CustomAxis temporaryAxis = CustomAxis.None;
    private int temporaryAxisNoiseCancelingIndex = 0;

    /// <summary>
    /// Set by FinishMappingSelection; the mouse button does not start a new capture within 500 ms
    /// of this time.
    /// </summary>
    private DateTime LastMappingEnded = DateTime.Now;
    #endregion


    protected override void SubclassReinitializeForNewGame()
    {
        //noop
    }

    #region Init
    /// <summary>
    /// Nothing is built here; the controls are rebuilt in SubclassPreShow and after every mapping
    /// ends.
    /// </summary>
    protected override void SubclassInit()
    {

    }

    /// <summary>
    /// Clears the window and rebuilds every row, so each call replaces the stored control
    /// references. The modifier rows and the joystick/axis rows depend on the current binding's
    /// InputContext and Axis.
    /// </summary>
    private void SetUpControls()
    {
        this.ClearAndResetWindowContent(); ToolbarText = Language.Current.GetValue("WindowHeader_EditInputBinding");

        bindingNameLabel = this.AddLabel(700, 20, "", BitmapFontType.ZektonWhiteBold, 14);
        bindingNameLabel.InnerColor = ColorMath.LightYellow; 
        bindingDescriptionLabel = this.AddLabel(700, 180, "", BitmapFontType.ZektonWhiteBold, 12);
        // Empty label used as vertical spacing.
        this.AddLabel(20, 30, "");

        this.BeginRow();
        AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_PrimaryKey"), BitmapFontType.ZektonWhiteBold, 14);
        // A first click makes this binding and Keyboard1 the current mapping. A second click while
        // that mapping is active ends it, and a right-click at that point also clears the key. For
        // example, right-clicking the button while it shows the prompt sets KeyboardKey1 to None
        // and closes the capture.
        primaryKeyboardChangeButton = AddButton(200, 26, "", delegate(bool a) {
            // PreventNonMouseBinding blocks every keyboard and joystick slot; only the mouse slot
            // checks PreventMouseBinding instead.
            if (bindingToEdit == null || bindingToEdit.PreventNonMouseBinding)
                return;

            if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit
                && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Keyboard1)
            {
                if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                {
                    bindingToEdit.KeyboardKey1 = KeyCode.None;
                }
                FinishMappingSelection();
            }
            else
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit; ;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.Keyboard1;
            }
        });
        this.EndRow();

        this.BeginRow();
        AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_AlternateKey"), BitmapFontType.ZektonWhiteBold, 14);
        alternateKeyboardChangeButton = AddButton(200, 26, "", delegate(bool a) {
            if (bindingToEdit == null || bindingToEdit.PreventNonMouseBinding)
                return;

            if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit
                && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Keyboard2)
            {
                if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                {
                    bindingToEdit.KeyboardKey2 = KeyCode.None;
                }
                FinishMappingSelection();
            }
            else
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.Keyboard2;
            }
        });
        this.EndRow();

        // The two modifier rows exist only for UtilityAnytime bindings; for any other context the
        // buttons are set to null so the per-frame refresh skips them.
        if (bindingToEdit.InputContext == InputContext.UtilityAnytime)
        {
            this.BeginRow();
            AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_Modifier1"), BitmapFontType.ZektonWhiteBold, 14);
            keybordModifier1ChangeButton = AddButton(200, 26, "", delegate(bool a) {
                if (bindingToEdit == null || bindingToEdit.PreventNonMouseBinding)
                    return;

                if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit
                    && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier1)
                {
                    if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                    {
                        bindingToEdit.KeyboardModifierKey1 = KeyCode.None;
                    }
                    FinishMappingSelection();
                }
                else
                {
                    Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit; ;
                    Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.KeyboardModifier1;
                }
            });
            this.EndRow();

            this.BeginRow();
            AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_Modifier2"), BitmapFontType.ZektonWhiteBold, 14);
            keybordModifier2ChangeButton = AddButton(200, 26, "", delegate(bool a) {
                if (bindingToEdit == null || bindingToEdit.PreventNonMouseBinding)
                    return;

                if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit
                    && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.KeyboardModifier2)
                {
                    if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                    {
                        bindingToEdit.KeyboardModifierKey2 = KeyCode.None;
                    }
                    FinishMappingSelection();
                }
                else
                {
                    Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit; ;
                    Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.KeyboardModifier2;
                }
            });
            this.EndRow();
        }
        else
        {
            keybordModifier1ChangeButton = null;
            keybordModifier2ChangeButton = null;
        }

        this.BeginRow();
        AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_MouseKey"), BitmapFontType.ZektonWhiteBold, 14);
        // Unlike the other slots, the mouse slot has no right-click clear, and the guard below
        // keeps it from being started right after another mapping ends.
        mouseChangeButton = AddButton(200, 26, "", delegate(bool a) {
            if (bindingToEdit == null || bindingToEdit.PreventMouseBinding)
                return;

            if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit
                && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Mouse)
            {
                FinishMappingSelection();
            }
            else if ((DateTime.Now - LastMappingEnded).TotalMilliseconds > 500)
            {
                Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit; ;
                Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.Mouse;
            }
        });
        this.EndRow();

        // A binding with no axis gets a joystick-key row. One that has an axis gets an axis row
        // plus the noise-cancelling slider instead.
        if (bindingToEdit.Axis == CustomAxis.None)
        {
            this.BeginRow();
            AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_JoystickKey"), BitmapFontType.ZektonWhiteBold, 14);
            joystickChangeButton = AddButton(200, 26, "", delegate(bool a) {
                if (bindingToEdit == null || bindingToEdit.PreventNonMouseBinding)
                    return;

                if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit
                    && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.JoystickOrAxis)
                {
                    // Joystick keys and axes share the JoystickOrAxis mapping type, so a
                    // right-click clears both.
                    if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                    {
                        bindingToEdit.JoystickKey = KeyCode.None;
                        bindingToEdit.Axis = CustomAxis.None;
                    }
                    FinishMappingSelection();
                }
                else
                {
                    Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit; ;
                    Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.JoystickOrAxis;
                }
            });
            this.EndRow();
        }
        else
        {
            this.BeginRow();
            AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_Axis"), BitmapFontType.ZektonWhiteBold, 14);
            axisChangeButton = AddButton(200, 26, "", delegate(bool a) {
                if (bindingToEdit == null || bindingToEdit.PreventNonMouseBinding)
                    return;

                if (Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit
                    && Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.JoystickOrAxis)
                {
                    if (ZenmevelMouseInput.Instance.ForGUI_GetClickType() == ClickType.Right)
                    {
                        bindingToEdit.JoystickKey = KeyCode.None;
                        bindingToEdit.Axis = CustomAxis.None;
                    }
                    FinishMappingSelection();
                }
                else
                {
                    Game.Instance.GameSettings.Bindings.CurrentMapping = bindingToEdit; ;
                    Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.JoystickOrAxis;
                }
            });
            this.EndRow();

            this.BeginRow();
            AddLabel(200, 20, Language.Current.GetValue("EditInputBinding_AxisNoiseCanceling"), BitmapFontType.ZektonWhiteBold, 14);

            // Indices 0 to 19; the label shows index times 0.05, so index 10 reads 0.5 and 19
            // reads about 0.95.
            int[] possibleValues = new int[20];
            for (int i = 0; i < possibleValues.Length; i++)
                possibleValues[i] = i;
            axisNoiseCancelingIndexSlider =
                this.AddHorizontalSlider<int>(300, 20, 50,
                    possibleValues,
                    delegate(int value) {
                        // Slider changes go straight onto the binding, like the key slots, and are
                        // undone only by Cancel.
                        if (bindingToEdit != null)
                            bindingToEdit.AxisNoiseCancelingIndex = value;
                    },
                    delegate(int value) {
                        return (value * 0.05f).ToString();
                    });
            axisNoiseCancelingIndexSlider.SetMouseoverDelegate(delegate {
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("EditInputBinding_AxisNoiseCanceling_Tooltip"), TooltipLinePriorityType.Normal);
            });
            this.EndRow();
        }

        this.AddLabel(20, 30, "");
        // Prompt label; SubclassPreRender shows it and sets its text only while this binding is
        // being captured.
        changingMessageLabel = AddLabel(350, 50, "");

        this.AddLabel(20, 30, "");
        this.BeginRow();
        // Ends any capture still active before writing the saved values back. The mouse key is
        // forced to None when mouse binding is prevented, instead of restoring the saved value. It
        // then hides this window and shows the bindings menu again.
        this.AddButton(150, 26, Language.Current.GetValue("Cancel"), delegate(bool a) {
            FinishMappingSelection();
            bindingToEdit.KeyboardKey1 = temporaryPrimaryKey;
            bindingToEdit.KeyboardKey2 = temporaryAlternateKey;
            bindingToEdit.KeyboardModifierKey1 = temporaryKeyboardModifier1;
            bindingToEdit.KeyboardModifierKey2 = temporaryKeyboardModifier2;
            if (bindingToEdit.PreventMouseBinding)
                bindingToEdit.MouseKey = KeyCode.None;
            else
                bindingToEdit.MouseKey = temporaryMouseKey;
            bindingToEdit.JoystickKey = temporaryJoystickKey;
            bindingToEdit.Axis = temporaryAxis;
            bindingToEdit.AxisNoiseCancelingIndex = temporaryAxisNoiseCancelingIndex;

            this.ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        this.AddLabel(20, 20, "");
        // The binding already holds the edited values, so saving only ends any capture, moves a
        // lone second modifier into the first modifier slot, and writes the settings to disk.
        this.AddButton(150, 26, Language.Current.GetValue("Save"), delegate(bool a) {
            FinishMappingSelection();

            // if the modifier 1 key is not set, but modifier 2 IS set, we move it into place at modifier 1
            if (bindingToEdit.KeyboardModifierKey1 == KeyCode.None
                && bindingToEdit.KeyboardModifierKey2 != KeyCode.None)
            {
                // For example, modifier 1 None and modifier 2 LeftShift become modifier 1
                // LeftShift and modifier 2 None.
                bindingToEdit.KeyboardModifierKey1 = bindingToEdit.KeyboardModifierKey2;
                bindingToEdit.KeyboardModifierKey2 = KeyCode.None;
            }

            // Writes all of GameSettings to disk, not only this binding.
            Game.Instance.GameSettings.SaveToDisk();

            this.ShouldBeDrawnNextGUIFrame = false;
            InputBindingsMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        this.EndRow();

        this.SetFromControls();
    }

    /// <summary>
    /// The controls are rebuilt before the values are copied; the values the binding has at this
    /// point are the ones Cancel restores.
    /// </summary>
    protected override void SubclassPreShow()
    {
        DoPreShowOrMappingDoneLogic();

        temporaryPrimaryKey = bindingToEdit.KeyboardKey1;
        temporaryAlternateKey = bindingToEdit.KeyboardKey2;
        temporaryKeyboardModifier1 = bindingToEdit.KeyboardModifierKey1;
        temporaryKeyboardModifier2 = bindingToEdit.KeyboardModifierKey2;
        temporaryMouseKey = bindingToEdit.MouseKey;
        temporaryJoystickKey = bindingToEdit.JoystickKey;
        temporaryAxis = bindingToEdit.Axis;
        temporaryAxisNoiseCancelingIndex = bindingToEdit.AxisNoiseCancelingIndex;
    }
    #endregion

    /// <summary>
    /// Called both when the window is about to be shown and whenever a mapping ends. It rebuilds
    /// the rows, then fills the name and description from the KeyBindData for the binding's Bind.
    /// </summary>
    private void DoPreShowOrMappingDoneLogic()
    {
        this.SetUpControls();

        KeyBindData data = KeyBindData.GetDataForBind(bindingToEdit.Bind);
        bindingNameLabel.SetText(data.Name);
        bindingDescriptionLabel.SetText(data.Description);
    }

    /// <summary>
    /// Runs before every render. It recenters the window and copies the binding's current values
    /// into the button texts, so a key captured while the prompt is showing appears on the next
    /// frame. Optional controls are null-checked because only some rows are built.
    /// </summary>
    protected override bool SubclassPreRender()
    {
        this.CenterWindow();
        primaryKeyboardChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardKey1));
        alternateKeyboardChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardKey2));
        if (keybordModifier1ChangeButton != null)
            keybordModifier1ChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardModifierKey1));
        if (keybordModifier2ChangeButton != null)
            keybordModifier2ChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.KeyboardModifierKey2));
        if (mouseChangeButton != null)
            mouseChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.MouseKey));
        if (joystickChangeButton != null)
            joystickChangeButton.SetText(InputBindings.GetKeyCodeText(bindingToEdit.JoystickKey));
        // The axis name comes from CustomAxisData.Lookup, indexed by the enum's integer value.
        if (axisChangeButton != null)
            axisChangeButton.SetText(CustomAxisData.Lookup[(int)bindingToEdit.Axis].GetName(ResponseType.Normal));
        if (axisNoiseCancelingIndexSlider != null)
            axisNoiseCancelingIndexSlider.SetSelectedItem(bindingToEdit.AxisNoiseCancelingIndex);


        // The prompt is visible only while this binding is the one being captured. Any mapping
        // type other than JoystickOrAxis or Mouse, such as the two keyboard keys and the two
        // modifiers, uses the keyboard prompt.
        changingMessageLabel.IsVisible = Game.Instance.GameSettings.Bindings.CurrentMapping == bindingToEdit;
        if (changingMessageLabel.IsVisible)
        {
            if (Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.JoystickOrAxis)
                changingMessageLabel.SetText(Language.Current.GetValue("EditInputBinding_PressDesiredJoystickKey"));
            else if (Game.Instance.GameSettings.Bindings.CurrentMappingType == KeyBindMappingType.Mouse)
                changingMessageLabel.SetText(Language.Current.GetValue("EditInputBinding_PressDesiredMouseKey"));
            else
                changingMessageLabel.SetText(Language.Current.GetValue("EditInputBinding_PressDesiredKeyboardKey"));
        }

        return base.SubclassPreRender();
    }

    #region Outgoing Events
    /// <summary>
    /// Only records the binding and flags the window for drawing; controls are built later, in
    /// SubclassPreShow.
    /// </summary>
    public void Show(InputBindings.InputKeyBinding BindingToEdit)
    {
        this.ShouldBeDrawnNextGUIFrame = true;
        bindingToEdit = BindingToEdit;
    }
    /// <summary>
    /// Records the end time for the mouse-click guard, clears the shared capture state so nothing
    /// is waiting for input, and rebuilds the controls. Cancel and Save call it too, so leaving the
    /// window never leaves a capture open.
    /// </summary>
    public void FinishMappingSelection()
    {
        LastMappingEnded = DateTime.Now;
        Game.Instance.GameSettings.Bindings.CurrentMapping = null;
        Game.Instance.GameSettings.Bindings.CurrentMappingType = KeyBindMappingType.None;

        DoPreShowOrMappingDoneLogic();
    }
    #endregion

    /// <summary>
    /// The window is created eagerly when the class is first used, and this single instance is what
    /// other code shows.
    /// </summary>
    public static EditInputBindingWindow Instance = new EditInputBindingWindow();
}
