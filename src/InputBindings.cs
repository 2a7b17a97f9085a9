/*
 * Keeps the table of game actions (KeyBind) and the keyboard, mouse, pad button and axis inputs
 * bound to each, builds the default table, and on each CheckKeys call turns live Unity input into
 * key-down reports on Game.Instance. CheckKeys first lets a hidden-GUI wake-up and open popups
 * consume the press, then either fires bindings or, while CurrentMapping is set, captures the next
 * input into that binding for the rebinding window. Keyboard conflicts are settled two ways: a
 * binding whose held keys are a strict subset of another's loses, and otherwise
 * GetInputContextRelationship decides by context. The key lists, scratch lists, context flags and
 * relationship table are static and shared by every instance, and held keys found by the checks
 * are marked in Game.Instance.ActiveKeyboardKeyCodes. The remaining members turn bindings into
 * display text, fold pad buttons from any joystick into one generic form, and compare a binding
 * with the one stored in the game settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Instances hold one binding table plus the rebinding state; everything marked static below is
/// shared across instances.
/// </summary>
public class InputBindings {
    #region debugging

    /// <summary>
    /// Tracing only starts when this names a real key held down in developer mode with debug output
    /// on; at KeyCode.None the per-call trace in CheckKeys stays off.
    /// </summary>
    private const KeyCode DEBUGGING_KEYCODE = KeyCode.None;
    /// <summary>
    /// Narrows the per-binding trace in CheckKeys to one bind, and only within a call already being
    /// traced through DEBUGGING_KEYCODE; KeyBind.None keeps it off.
    /// </summary>
    private const KeyBind DEBUGGING_KEYBIND = KeyBind.None;

    /// <summary>
    /// Shared, append-only log that ReassignBinding writes to whenever a pad key, axis or
    /// noise-canceling index it is given differs from the stored one; each entry starts with a
    /// newline and the bind name. Nothing in this class reads or clears it.
    /// </summary>
    public static ZenmevelCharacterBuffer tempReassignBindingBuffer = new ZenmevelCharacterBuffer();
    #endregion
    #region static vars & control detection
    //This is used to change the label on joystick buttons on XB360 controllers
    public static bool IsCurrentlyXBox360LabelMode = false;
    //In CheckKeys, this is the list of things we might fire in the case of context popups overlapping
    public static readonly List<KeyValuePair<KeyBind, InputKeyBinding>> CheckKeys_keyboardBindingsToFire
        = new List<KeyValuePair<KeyBind, InputKeyBinding>>();
    //In CheckKeys, this is the list of things we do NOT want to fire as the result of a larger range of combos elsewhere in
    //  CheckKeys_keyboardBindingsToFire that are eliminating things
    public static readonly List<KeyBind> CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall
        = new List<KeyBind>();
    //These are temporary variables, which we store globally to prevent garbage generation from constant array allocations
    private static readonly List<KeyCode> CheckKeys_ListOfDistinctKeyCodesForBinding1 = new List<KeyCode>();
    /// <summary>
    /// The first scratch list holds the held keys of the binding being tested, the second is
    /// refilled for each earlier candidate it is compared with; because both are static and reused,
    /// nested or concurrent CheckKeys calls would overwrite each other's contents.
    /// </summary>
    private static readonly List<KeyCode> CheckKeys_ListOfDistinctKeyCodesForBinding2 = new List<KeyCode>();

    //Used in rebinding
    public static readonly List<KeyCode> AllKeyCodes = new List<KeyCode>();
    /// <summary>
    /// Each of these lists begins with a KeyCode.None sentinel added by the static constructor, so
    /// real keys start at index 1.
    /// </summary>
    public static readonly List<KeyCode> KeyboardKeys = new List<KeyCode>();
    public static readonly List<KeyCode> KeyboardModifierKeys = new List<KeyCode>();
    public static readonly List<KeyCode> MouseKeys = new List<KeyCode>();
    public static readonly List<KeyCode> JoystickKeys = new List<KeyCode>();

    /// <summary>
    /// Indexed by (int)InputContext; CheckKeys ignores any binding, keyboard, mouse, pad or axis
    /// alike, whose context slot is false here. Every slot starts false, so contexts must be
    /// switched on elsewhere before any binding can fire.
    /// </summary>
    public static bool[] ActiveInputContexts = new bool[(int)InputContext.Length]; // I know this seems a little silly here, but it was easier

    /// <summary>
    /// Square table indexed [subject, object] by InputContext, filled in full on the first
    /// GetInputContextRelationship call and read directly on every later one.
    /// </summary>
    private static InputContextRelationship[,] inputContextRelationships = null;

    /// <summary>
    /// Fills the shared key lists when the type is first used; the lists are static readonly, so
    /// their contents persist for every InputBindings instance.
    /// </summary>
    static InputBindings() {
        #region list up all of the keycodes

        // Guard so a second run of this body cannot append the same codes again; only an empty
        // AllKeyCodes lets it proceed.
        if ( AllKeyCodes.Count > 0 ) return;

        KeyboardKeys.Add(KeyCode.None); //this is a sentinel
        KeyboardModifierKeys.Add(KeyCode.None); //this is a sentinel
        MouseKeys.Add(KeyCode.None); //this is a sentinel
        JoystickKeys.Add(KeyCode.None); //this is a sentinel

        // Keyboard keys in Unity KeyCode order up to Print, including keypad keys, arrows, F1 to
        // F15 and both sides of shift, control and alt; the command keys are not in this list.
        KeyboardKeys.Add(KeyCode.Backspace);
        KeyboardKeys.Add(KeyCode.Tab);
        KeyboardKeys.Add(KeyCode.Clear);
        KeyboardKeys.Add(KeyCode.Return);
        KeyboardKeys.Add(KeyCode.Pause);
        KeyboardKeys.Add(KeyCode.Escape);
        KeyboardKeys.Add(KeyCode.Space);
        KeyboardKeys.Add(KeyCode.Exclaim);
        KeyboardKeys.Add(KeyCode.DoubleQuote);
        KeyboardKeys.Add(KeyCode.Hash);
        KeyboardKeys.Add(KeyCode.Dollar);
        KeyboardKeys.Add(KeyCode.Ampersand);
        KeyboardKeys.Add(KeyCode.Quote);
        KeyboardKeys.Add(KeyCode.LeftParen);
        KeyboardKeys.Add(KeyCode.RightParen);
        KeyboardKeys.Add(KeyCode.Asterisk);
        KeyboardKeys.Add(KeyCode.Plus);
        KeyboardKeys.Add(KeyCode.Comma);
        KeyboardKeys.Add(KeyCode.Minus);
        KeyboardKeys.Add(KeyCode.Period);
        KeyboardKeys.Add(KeyCode.Slash);
        KeyboardKeys.Add(KeyCode.Alpha0);
        KeyboardKeys.Add(KeyCode.Alpha1);
        KeyboardKeys.Add(KeyCode.Alpha2);
        KeyboardKeys.Add(KeyCode.Alpha3);
        KeyboardKeys.Add(KeyCode.Alpha4);
        KeyboardKeys.Add(KeyCode.Alpha5);
        KeyboardKeys.Add(KeyCode.Alpha6);
        KeyboardKeys.Add(KeyCode.Alpha7);
        KeyboardKeys.Add(KeyCode.Alpha8);
        KeyboardKeys.Add(KeyCode.Alpha9);
        KeyboardKeys.Add(KeyCode.Colon);
        KeyboardKeys.Add(KeyCode.Semicolon);
        KeyboardKeys.Add(KeyCode.Less);
        KeyboardKeys.Add(KeyCode.Equals);
        KeyboardKeys.Add(KeyCode.Greater);
        KeyboardKeys.Add(KeyCode.Question);
        KeyboardKeys.Add(KeyCode.At);
        KeyboardKeys.Add(KeyCode.LeftBracket);
        KeyboardKeys.Add(KeyCode.Backslash);
        KeyboardKeys.Add(KeyCode.RightBracket);
        KeyboardKeys.Add(KeyCode.Caret);
        KeyboardKeys.Add(KeyCode.Underscore);
        KeyboardKeys.Add(KeyCode.BackQuote);
        KeyboardKeys.Add(KeyCode.A);
        KeyboardKeys.Add(KeyCode.B);
        KeyboardKeys.Add(KeyCode.C);
        KeyboardKeys.Add(KeyCode.D);
        KeyboardKeys.Add(KeyCode.E);
        KeyboardKeys.Add(KeyCode.F);
        KeyboardKeys.Add(KeyCode.G);
        KeyboardKeys.Add(KeyCode.H);
        KeyboardKeys.Add(KeyCode.I);
        KeyboardKeys.Add(KeyCode.J);
        KeyboardKeys.Add(KeyCode.K);
        KeyboardKeys.Add(KeyCode.L);
        KeyboardKeys.Add(KeyCode.M);
        KeyboardKeys.Add(KeyCode.N);
        KeyboardKeys.Add(KeyCode.O);
        KeyboardKeys.Add(KeyCode.P);
        KeyboardKeys.Add(KeyCode.Q);
        KeyboardKeys.Add(KeyCode.R);
        KeyboardKeys.Add(KeyCode.S);
        KeyboardKeys.Add(KeyCode.T);
        KeyboardKeys.Add(KeyCode.U);
        KeyboardKeys.Add(KeyCode.V);
        KeyboardKeys.Add(KeyCode.W);
        KeyboardKeys.Add(KeyCode.X);
        KeyboardKeys.Add(KeyCode.Y);
        KeyboardKeys.Add(KeyCode.Z);
        KeyboardKeys.Add(KeyCode.Delete);
        KeyboardKeys.Add(KeyCode.Keypad0);
        KeyboardKeys.Add(KeyCode.Keypad1);
        KeyboardKeys.Add(KeyCode.Keypad2);
        KeyboardKeys.Add(KeyCode.Keypad3);
        KeyboardKeys.Add(KeyCode.Keypad4);
        KeyboardKeys.Add(KeyCode.Keypad5);
        KeyboardKeys.Add(KeyCode.Keypad6);
        KeyboardKeys.Add(KeyCode.Keypad7);
        KeyboardKeys.Add(KeyCode.Keypad8);
        KeyboardKeys.Add(KeyCode.Keypad9);
        KeyboardKeys.Add(KeyCode.KeypadPeriod);
        KeyboardKeys.Add(KeyCode.KeypadDivide);
        KeyboardKeys.Add(KeyCode.KeypadMultiply);
        KeyboardKeys.Add(KeyCode.KeypadMinus);
        KeyboardKeys.Add(KeyCode.KeypadPlus);
        KeyboardKeys.Add(KeyCode.KeypadEnter);
        KeyboardKeys.Add(KeyCode.KeypadEquals);
        KeyboardKeys.Add(KeyCode.UpArrow);
        KeyboardKeys.Add(KeyCode.DownArrow);
        KeyboardKeys.Add(KeyCode.RightArrow);
        KeyboardKeys.Add(KeyCode.LeftArrow);
        KeyboardKeys.Add(KeyCode.Insert);
        KeyboardKeys.Add(KeyCode.Home);
        KeyboardKeys.Add(KeyCode.End);
        KeyboardKeys.Add(KeyCode.PageUp);
        KeyboardKeys.Add(KeyCode.PageDown);
        KeyboardKeys.Add(KeyCode.F1);
        KeyboardKeys.Add(KeyCode.F2);
        KeyboardKeys.Add(KeyCode.F3);
        KeyboardKeys.Add(KeyCode.F4);
        KeyboardKeys.Add(KeyCode.F5);
        KeyboardKeys.Add(KeyCode.F6);
        KeyboardKeys.Add(KeyCode.F7);
        KeyboardKeys.Add(KeyCode.F8);
        KeyboardKeys.Add(KeyCode.F9);
        KeyboardKeys.Add(KeyCode.F10);
        KeyboardKeys.Add(KeyCode.F11);
        KeyboardKeys.Add(KeyCode.F12);
        KeyboardKeys.Add(KeyCode.F13);
        KeyboardKeys.Add(KeyCode.F14);
        KeyboardKeys.Add(KeyCode.F15);
        KeyboardKeys.Add(KeyCode.LeftShift);
        KeyboardKeys.Add(KeyCode.RightShift);
        KeyboardKeys.Add(KeyCode.LeftControl);
        KeyboardKeys.Add(KeyCode.RightControl);
        KeyboardKeys.Add(KeyCode.LeftAlt);
        KeyboardKeys.Add(KeyCode.RightAlt);
        KeyboardKeys.Add(KeyCode.Print);
        
        // Mouse buttons 0 to 6, the same range CheckKeys scans when a mouse binding is being
        // captured.
        MouseKeys.Add(KeyCode.Mouse0);
        MouseKeys.Add(KeyCode.Mouse1);
        MouseKeys.Add(KeyCode.Mouse2);
        MouseKeys.Add(KeyCode.Mouse3);
        MouseKeys.Add(KeyCode.Mouse4);
        MouseKeys.Add(KeyCode.Mouse5);
        MouseKeys.Add(KeyCode.Mouse6);

        // Generic button codes first, then the per-joystick codes for joysticks 1 to 3, twenty
        // buttons each; GetJoystickKeyCode folds the per-joystick codes back to the generic form.
        JoystickKeys.Add(KeyCode.JoystickButton0);
        JoystickKeys.Add(KeyCode.JoystickButton1);
        JoystickKeys.Add(KeyCode.JoystickButton2);
        JoystickKeys.Add(KeyCode.JoystickButton3);
        JoystickKeys.Add(KeyCode.JoystickButton4);
        JoystickKeys.Add(KeyCode.JoystickButton5);
        JoystickKeys.Add(KeyCode.JoystickButton6);
        JoystickKeys.Add(KeyCode.JoystickButton7);
        JoystickKeys.Add(KeyCode.JoystickButton8);
        JoystickKeys.Add(KeyCode.JoystickButton9);
        JoystickKeys.Add(KeyCode.JoystickButton10);
        JoystickKeys.Add(KeyCode.JoystickButton11);
        JoystickKeys.Add(KeyCode.JoystickButton12);
        JoystickKeys.Add(KeyCode.JoystickButton13);
        JoystickKeys.Add(KeyCode.JoystickButton14);
        JoystickKeys.Add(KeyCode.JoystickButton15);
        JoystickKeys.Add(KeyCode.JoystickButton16);
        JoystickKeys.Add(KeyCode.JoystickButton17);
        JoystickKeys.Add(KeyCode.JoystickButton18);
        JoystickKeys.Add(KeyCode.JoystickButton19);
        JoystickKeys.Add(KeyCode.Joystick1Button0);
        JoystickKeys.Add(KeyCode.Joystick1Button1);
        JoystickKeys.Add(KeyCode.Joystick1Button2);
        JoystickKeys.Add(KeyCode.Joystick1Button3);
        JoystickKeys.Add(KeyCode.Joystick1Button4);
        JoystickKeys.Add(KeyCode.Joystick1Button5);
        JoystickKeys.Add(KeyCode.Joystick1Button6);
        JoystickKeys.Add(KeyCode.Joystick1Button7);
        JoystickKeys.Add(KeyCode.Joystick1Button8);
        JoystickKeys.Add(KeyCode.Joystick1Button9);
        JoystickKeys.Add(KeyCode.Joystick1Button10);
        JoystickKeys.Add(KeyCode.Joystick1Button11);
        JoystickKeys.Add(KeyCode.Joystick1Button12);
        JoystickKeys.Add(KeyCode.Joystick1Button13);
        JoystickKeys.Add(KeyCode.Joystick1Button14);
        JoystickKeys.Add(KeyCode.Joystick1Button15);
        JoystickKeys.Add(KeyCode.Joystick1Button16);
        JoystickKeys.Add(KeyCode.Joystick1Button17);
        JoystickKeys.Add(KeyCode.Joystick1Button18);
        JoystickKeys.Add(KeyCode.Joystick1Button19);
        JoystickKeys.Add(KeyCode.Joystick2Button0);
        JoystickKeys.Add(KeyCode.Joystick2Button1);
        JoystickKeys.Add(KeyCode.Joystick2Button2);
        JoystickKeys.Add(KeyCode.Joystick2Button3);
        JoystickKeys.Add(KeyCode.Joystick2Button4);
        JoystickKeys.Add(KeyCode.Joystick2Button5);
        JoystickKeys.Add(KeyCode.Joystick2Button6);
        JoystickKeys.Add(KeyCode.Joystick2Button7);
        JoystickKeys.Add(KeyCode.Joystick2Button8);
        JoystickKeys.Add(KeyCode.Joystick2Button9);
        JoystickKeys.Add(KeyCode.Joystick2Button10);
        JoystickKeys.Add(KeyCode.Joystick2Button11);
        JoystickKeys.Add(KeyCode.Joystick2Button12);
        JoystickKeys.Add(KeyCode.Joystick2Button13);
        JoystickKeys.Add(KeyCode.Joystick2Button14);
        JoystickKeys.Add(KeyCode.Joystick2Button15);
        JoystickKeys.Add(KeyCode.Joystick2Button16);
        JoystickKeys.Add(KeyCode.Joystick2Button17);
        JoystickKeys.Add(KeyCode.Joystick2Button18);
        JoystickKeys.Add(KeyCode.Joystick2Button19);
        JoystickKeys.Add(KeyCode.Joystick3Button0);
        JoystickKeys.Add(KeyCode.Joystick3Button1);
        JoystickKeys.Add(KeyCode.Joystick3Button2);
        JoystickKeys.Add(KeyCode.Joystick3Button3);
        JoystickKeys.Add(KeyCode.Joystick3Button4);
        JoystickKeys.Add(KeyCode.Joystick3Button5);
        JoystickKeys.Add(KeyCode.Joystick3Button6);
        JoystickKeys.Add(KeyCode.Joystick3Button7);
        JoystickKeys.Add(KeyCode.Joystick3Button8);
        JoystickKeys.Add(KeyCode.Joystick3Button9);
        JoystickKeys.Add(KeyCode.Joystick3Button10);
        JoystickKeys.Add(KeyCode.Joystick3Button11);
        JoystickKeys.Add(KeyCode.Joystick3Button12);
        JoystickKeys.Add(KeyCode.Joystick3Button13);
        JoystickKeys.Add(KeyCode.Joystick3Button14);
        JoystickKeys.Add(KeyCode.Joystick3Button15);
        JoystickKeys.Add(KeyCode.Joystick3Button16);
        JoystickKeys.Add(KeyCode.Joystick3Button17);
        JoystickKeys.Add(KeyCode.Joystick3Button18);
        JoystickKeys.Add(KeyCode.Joystick3Button19);
        // AllKeyCodes gets the keyboard list followed by the mouse list, sentinels included, so it
        // holds KeyCode.None twice and no joystick codes.
        foreach ( KeyCode key in KeyboardKeys ) AllKeyCodes.Add ( key );
        foreach ( KeyCode key in MouseKeys ) AllKeyCodes.Add ( key );
        #endregion
    }
    #endregion
    #region input key bind structs

    /// <summary>
    /// One action's bindings: up to two keyboard keys sharing up to two modifiers, one mouse
    /// button, one pad button and one custom axis, plus the contexts and flags that decide when
    /// CheckKeys considers it. KeyCode.None or CustomAxis.None in a slot means that slot is
    /// unbound.
    /// </summary>
    public class InputKeyBinding {
        /// <summary>
        /// The action this record belongs to; fixed at construction and recorded in the suppressed
        /// list when the binding loses a conflict in CheckKeys.
        /// </summary>
        public readonly KeyBind Bind = KeyBind.None;
        /// <summary>
        /// Either main key alone triggers the binding, but only together with every modifier that
        /// is set; the modifiers are shared, so the second key cannot carry different modifiers
        /// from the first.
        /// </summary>
        public KeyCode KeyboardKey1 = KeyCode.None;
        public KeyCode KeyboardKey2 = KeyCode.None;
        public KeyCode KeyboardModifierKey1 = KeyCode.None;
        public KeyCode KeyboardModifierKey2 = KeyCode.None;
        /// <summary>
        /// Captured in the generic JoystickButtonN form by rebinding; at check time it matches
        /// button N on any joystick through GetJoystickKeyCodeList.
        /// </summary>
        public KeyCode JoystickKey = KeyCode.None;
        public KeyCode MouseKey = KeyCode.None;
        /// <summary>
        /// Checked against CustomAxisData on every CheckKeys call while the context is active,
        /// separately from the keyboard pass and unaffected by an open textbox.
        /// </summary>
        public CustomAxis Axis = CustomAxis.None;
        /// <summary>
        /// Handed to CustomAxisData.CheckStatusForKeyBind with the axis; ReassignBinding puts it
        /// back to 10 when non-mouse binding is prevented.
        /// </summary>
        public int AxisNoiseCancelingIndex = 10;

        /// <summary>
        /// Looked up in ActiveInputContexts to decide whether the binding is checked at all, and
        /// passed to GetInputContextRelationship when two keyboard bindings overlap.
        /// </summary>
        public InputContext InputContext = InputContext.InGame;
        /// <summary>
        /// Length here means not yet chosen; CreateDefaultInputBindings replaces it from
        /// InputContext before grouping the binding. CheckKeys never reads this field.
        /// </summary>
        public InputVisibleContext InputVisibleContext = InputVisibleContext.Length;
        /// <summary>
        /// Not read by the input checks in this class; GetIsThisEqualToTheBindingFor includes it in
        /// its comparison.
        /// </summary>
        public bool TriesToAutoCloseContextMenu = false;
        /// <summary>
        /// While a textbox window is open, CheckKeys skips every binding whose flag is false here,
        /// for keyboard, mouse and pad alike; the axis pass is not affected.
        /// </summary>
        public bool HappensEvenWhenTextboxVisible = false;

        /// <summary>
        /// Blocks the mouse slot: ReassignBinding forces it to None and the mouse capture in
        /// CheckKeys returns without storing anything.
        /// </summary>
        public bool PreventMouseBinding = false;
        /// <summary>
        /// Blocks the keyboard, modifier, pad and axis slots the same way: ReassignBinding clears
        /// them and the keyboard and pad/axis captures in CheckKeys return without storing
        /// anything.
        /// </summary>
        public bool PreventNonMouseBinding = false;


        /// <summary>
        /// Only the bind is set; every input slot starts unbound and the context starts as InGame.
        /// </summary>
        public InputKeyBinding ( KeyBind Bind ) {
            this.Bind = Bind;
        }
        /// <summary>
        /// Builds display text by letting four helpers append to one shared string, each separating
        /// its part with ' / ' or ' + '; with GetFirstOnly the first helper that writes anything
        /// ends the call. For W with second key UpArrow, no modifiers, Normal text and no special
        /// purpose, keyboard 1 writes 'W' and keyboard 2 adds ' / UpArrow', giving 'W / UpArrow'
        /// (the arrow reads 'Up' at Short or above).
        /// </summary>
        public string GetHumanReadableDescription( bool GetFirstOnly, bool GetMouseAndGamepadOnly, BindingDisplayPurpose BindingDisplayPurpose,
                bool ShouldObeyControlMode, ResponseType ResponseType ) {
            string result = "";

            // The control mode is only read when ShouldObeyControlMode is true; outside gamepad
            // action mode the order is keyboard 1, keyboard 2, mouse, then pad.
            if ( !ShouldObeyControlMode || Game.Instance.GameSettings.CurrentControlMode != ControlMode.GamepadAction ) {
                GetHumanReadableDescriptionInner_Keyboard1( GetFirstOnly, GetMouseAndGamepadOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != "" && GetFirstOnly ) return result;
                GetHumanReadableDescriptionInner_Keyboard2( GetFirstOnly, GetMouseAndGamepadOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != "" && GetFirstOnly ) return result;
                GetHumanReadableDescriptionInner_Mouse( GetFirstOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != "" && GetFirstOnly ) return result;
                GetHumanReadableDescriptionInner_Gamepad( GetFirstOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != "" && GetFirstOnly ) return result;
            } else {
                // In gamepad action mode the pad button and axis come first, so GetFirstOnly
                // yields the pad label whenever one is bound.
                GetHumanReadableDescriptionInner_Gamepad( GetFirstOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != "" && GetFirstOnly ) return result;
                GetHumanReadableDescriptionInner_Keyboard1( GetFirstOnly, GetMouseAndGamepadOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != "" && GetFirstOnly ) return result;
                GetHumanReadableDescriptionInner_Keyboard2( GetFirstOnly, GetMouseAndGamepadOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != "" && GetFirstOnly ) return result;
                GetHumanReadableDescriptionInner_Mouse( GetFirstOnly, BindingDisplayPurpose, ResponseType, ref result );
                if ( result != "" && GetFirstOnly ) return result;
            }

            // Empty when no slot produced text, for example when every slot is unbound, or only
            // keyboard slots are bound and GetMouseAndGamepadOnly is set.
            return result;
        }

        /// <summary>
        /// Appends the pad button and then the axis name; the whole pad part is left out for
        /// AbilityBarMouseBind. The caller ignores these helpers' return values and reads the ref
        /// string instead.
        /// </summary>
        private string GetHumanReadableDescriptionInner_Gamepad( bool GetFirstOnly, BindingDisplayPurpose BindingDisplayPurpose, ResponseType ResponseType, ref string result ) {
            if ( BindingDisplayPurpose != global::BindingDisplayPurpose.AbilityBarMouseBind ) {
                if ( JoystickKey != KeyCode.None ) {
                    if ( result.Length != 0 ) result += " / ";
                    result += GetKeyCodeText ( JoystickKey, ResponseType, BindingDisplayPurpose );
                    if ( GetFirstOnly ) return result;
                }
                // The axis name comes from CustomAxisData.Lookup indexed by the axis value, in the
                // requested ResponseType.
                if ( Axis != CustomAxis.None ) {
                    if ( result.Length != 0 ) result += " / ";
                    result += CustomAxisData.Lookup[(int)Axis].GetName(ResponseType);
                    if ( GetFirstOnly ) return result;
                }
            }
            return result;
        }

        /// <summary>
        /// For AbilityBarMouseBind only the left, right and middle buttons are shown; Mouse3 to
        /// Mouse6 are left out of that display.
        /// </summary>
        private string GetHumanReadableDescriptionInner_Mouse( bool GetFirstOnly, BindingDisplayPurpose BindingDisplayPurpose, ResponseType ResponseType, ref string result ) {
            if ( MouseKey != KeyCode.None ) {
                if ( BindingDisplayPurpose != global::BindingDisplayPurpose.AbilityBarMouseBind ||
                        MouseKey == KeyCode.Mouse0 || MouseKey == KeyCode.Mouse1 || MouseKey == KeyCode.Mouse2 ) {
                    if ( result.Length != 0 ) result += " / ";
                    result += GetKeyCodeText(MouseKey, ResponseType, BindingDisplayPurpose);
                    if ( GetFirstOnly ) return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Shows the second key with the shared modifiers in front. The first modifier is set off
        /// from earlier text by ' / ', the second modifier by ' + ', and the key by ' + ' after any
        /// modifier or ' / ' otherwise. With 'W' already written and LeftShift as modifier 1,
        /// adding UpArrow gives 'W / ' plus the localized shift text plus ' + UpArrow'.
        /// </summary>
        private string GetHumanReadableDescriptionInner_Keyboard2( bool GetFirstOnly, bool GetMouseAndGamepadOnly, BindingDisplayPurpose BindingDisplayPurpose, ResponseType ResponseType, ref string result ) {
            if ( KeyboardKey2 != KeyCode.None && !GetMouseAndGamepadOnly ) {
                bool needsSpace = false;
                if ( KeyboardModifierKey1 != KeyCode.None ) {
                    if ( result.Length != 0 ) result += " / ";
                    result += GetKeyCodeText ( KeyboardModifierKey1, ResponseType, BindingDisplayPurpose );
                    needsSpace = true;
                }
                if ( KeyboardModifierKey2 != KeyCode.None ) {
                    if ( result.Length != 0 ) result += needsSpace ? " + " : " / ";
                    result += GetKeyCodeText ( KeyboardModifierKey2, ResponseType, BindingDisplayPurpose );
                    needsSpace = true;
                }
                if ( result.Length != 0 ) result += needsSpace ? " + " : " / ";
                result += GetKeyCodeText(KeyboardKey2, ResponseType, BindingDisplayPurpose);
                if ( GetFirstOnly ) return result;
            }
            return result;
        }

        /// <summary>
        /// Skipped for SecondaryKeyboardDisplay, leaving only the second key's text from the
        /// keyboard part. Modifiers come first, joined by ' + '. With an empty result,
        /// Debug_IncrementKerningY (LeftShift with Equals) becomes the localized left-shift text
        /// followed by ' + Equals'.
        /// </summary>
        private string GetHumanReadableDescriptionInner_Keyboard1( bool GetFirstOnly, bool GetMouseAndGamepadOnly, BindingDisplayPurpose BindingDisplayPurpose, ResponseType ResponseType, ref string result ) {
            if ( KeyboardKey1 != KeyCode.None && !GetMouseAndGamepadOnly &&
                    BindingDisplayPurpose != global::BindingDisplayPurpose.SecondaryKeyboardDisplay ) {
                if ( KeyboardModifierKey1 != KeyCode.None ) {
                    result += GetKeyCodeText ( KeyboardModifierKey1, ResponseType, BindingDisplayPurpose );
                }
                if ( KeyboardModifierKey2 != KeyCode.None ) {
                    if ( result.Length != 0 ) result += " + ";
                    result += GetKeyCodeText ( KeyboardModifierKey2, ResponseType, BindingDisplayPurpose );
                }
                if ( result.Length != 0 ) result += " + ";
                result += GetKeyCodeText(KeyboardKey1, ResponseType, BindingDisplayPurpose);
                if ( GetFirstOnly ) return result;
            }
            return result;
        }

        /// <summary>
        /// Lists which of this binding's main keys and modifiers are held right now, clearing the
        /// list first. CheckInputForKeyboardKey decides what is held, so a bound LeftShift counts
        /// while only RightShift is down and the list still records LeftShift; each check also
        /// marks the matching Game.Instance.ActiveKeyboardKeyCodes slot.
        /// </summary>
        public void FillDistinctKeyCodeListOperativeAtThisMoment ( List<KeyCode> ListToFill ) {
            ListToFill.Clear();
            if ( KeyboardKey1 != KeyCode.None && CheckInputForKeyboardKey ( KeyboardKey1 ) )
                ListToFill.Add ( KeyboardKey1 );
            if ( KeyboardKey2 != KeyCode.None && CheckInputForKeyboardKey ( KeyboardKey2 ) )
                ListToFill.Add ( KeyboardKey2 );
            if ( KeyboardModifierKey1 != KeyCode.None && CheckInputForKeyboardKey ( KeyboardModifierKey1 ) )
                ListToFill.Add ( KeyboardModifierKey1 );
            if ( KeyboardModifierKey2 != KeyCode.None && CheckInputForKeyboardKey ( KeyboardModifierKey2 ) )
                ListToFill.Add ( KeyboardModifierKey2 );
            // Sorted by KeyCode value; the subset test in CheckKeys uses Contains, so its outcome
            // does not depend on this order.
            ListToFill.Sort();
        }
    }

    #endregion
    #region locals and properties 2

    /// <summary>
    /// All actions keyed by KeyBind; CheckKeys walks it in dictionary enumeration order, which sets
    /// which conflicting binding is met first.
    /// </summary>
    public Dictionary<KeyBind, InputKeyBinding> Bindings = new Dictionary<KeyBind, InputKeyBinding>();
    /// <summary>
    /// The same binding objects grouped by InputVisibleContext; filled only by
    /// CreateDefaultInputBindings, while ReassignBinding adds new bindings to Bindings but not
    /// here.
    /// </summary>
    public readonly Dictionary<InputVisibleContext, List<InputKeyBinding>> BindingsByVisibleContext = new Dictionary<InputVisibleContext, List<InputKeyBinding>>();

    /// <summary>
    /// While non-null, CheckKeys stops firing bindings and instead writes the next pressed key,
    /// mouse button, pad button or moved axis into this binding, then calls
    /// EditInputBindingWindow.Instance.FinishMappingSelection.
    /// </summary>
    public InputKeyBinding CurrentMapping = null;
    /// <summary>
    /// Chooses which slot of CurrentMapping the capture writes; only read while CurrentMapping is
    /// non-null.
    /// </summary>
    public KeyBindMappingType CurrentMappingType = KeyBindMappingType.None;
    /// <summary>
    /// Lazy cache for GetJoystickKeyCodeList, one four-code array per button number 0 to 19, built
    /// on first use so later checks allocate nothing.
    /// </summary>
    KeyCode[][] keyCodeListByIndex = new KeyCode[20][];
    /// <summary>
    /// Private, so instances come from CreateDefaultInputBindings, which also fills
    /// BindingsByVisibleContext.
    /// </summary>
    private InputBindings() { }

    #endregion
    #region static methods

    /// <summary>
    /// Creates one binding per KeyBind value between None and Length, applies the hard-coded
    /// defaults for the binds named in the switch, and groups every binding by visible context.
    /// Defaults read Game.Instance.IsDeveloperMode and the application platform at call time, so
    /// Game.Instance must already exist, and a later change to either does not alter bindings
    /// already made.
    /// </summary>
    public static InputBindings CreateDefaultInputBindings () {
        InputBindings result = new InputBindings();

        // Binds not named in the switch still get an entry, with no keys, the InGame context and a
        // visible context derived below.
        for ( KeyBind bind = KeyBind.None+1; bind < KeyBind.Length; bind++ ) {
            InputKeyBinding binding = new InputKeyBinding( bind );
            result.Bindings[bind] = binding;

            switch ( bind ) {
                case KeyBind.DebugNetwork: binding.KeyboardKey1 = KeyCode.F2; binding.InputContext = InputContext.UtilityAnytime; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.Debug: binding.KeyboardKey1 = KeyCode.F3; binding.InputContext = InputContext.UtilityAnytime; binding.HappensEvenWhenTextboxVisible = true; break;
                // Outside developer mode this binding is filed under CurrentlyHidden, but F7 still
                // works in its input context because CheckKeys never looks at the visible context.
                case KeyBind.ToggleHueShiftingMode: binding.KeyboardKey1 = KeyCode.F7; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.ToggleGUI: binding.InputContext = InputContext.UtilityAnytime; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.ExportEventsSpreadsheet: binding.KeyboardKey1 = KeyCode.F8; binding.InputContext = InputContext.UtilityAnytime; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.Debug_IncrementKerningX: binding.KeyboardKey1 = KeyCode.Equals; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.Debug_DecrementKerningX: binding.KeyboardKey1 = KeyCode.Minus; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.HappensEvenWhenTextboxVisible = true; break;
                // Shares Equals with Debug_IncrementKerningX; when Shift and Equals are both held,
                // CheckKeys keeps only this shifted binding because its held keys include the
                // other's.
                case KeyBind.Debug_IncrementKerningY: binding.KeyboardKey1 = KeyCode.Equals; binding.KeyboardModifierKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.Debug_DecrementKerningY: binding.KeyboardKey1 = KeyCode.Minus; binding.KeyboardModifierKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.StartStopPerFrameDebugger: binding.KeyboardKey1 = KeyCode.F10; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.ToggleObserverMode: binding.KeyboardKey1 = KeyCode.G; binding.KeyboardModifierKey1 = KeyCode.LeftControl; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.NextFrameInPerFrameDebugger: binding.KeyboardKey1 = KeyCode.F11; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.DebugDoMemoryProfilingSample: binding.KeyboardKey1 = KeyCode.F9; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.MarkAllLocalMessagesAsNew: binding.KeyboardKey1 = KeyCode.BackQuote; binding.InputContext = InputContext.UtilityAnytime; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.TakeScreenshot: binding.KeyboardKey1 = KeyCode.F12; binding.InputContext = InputContext.UtilityAnytime; binding.HappensEvenWhenTextboxVisible = true; break;
                // Return is also Ingame_ConfirmOrAction's key; while one of the popups checked at
                // the top of CheckKeys is due to be drawn, Return goes to the popup and the step
                // ends before either binding is checked.
                case KeyBind.OpenChatPopup_UKB3: binding.KeyboardKey1 = KeyCode.Return; binding.InputContext = InputContext.InGameOrOnMultiplayerServer; binding.HappensEvenWhenTextboxVisible = true; binding.InputVisibleContext = InputVisibleContext.UtilityAnytime; break;
                case KeyBind.Debug_RegenerateGameAndMission: binding.KeyboardKey1 = KeyCode.K; binding.KeyboardModifierKey1 = KeyCode.LeftControl; binding.InputContext = InputContext.InGameOrOnMultiplayerServer; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; binding.InputVisibleContext = InputVisibleContext.UtilityAnytime; break;
                case KeyBind.DebugClearGraphicalEffects: binding.KeyboardKey1 = KeyCode.None; binding.InputContext = InputContext.InGameOrOnMultiplayerServer; binding.InputVisibleContext = InputVisibleContext.UtilityAnytime; break;
                case KeyBind.DebugReloadParticlePatterns: binding.KeyboardKey1 = KeyCode.F4; binding.KeyboardModifierKey1 = KeyCode.LeftControl; binding.InputContext = InputContext.UtilityAnytime; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.DebugReloadLanguageFiles: binding.KeyboardKey1 = KeyCode.F5; binding.KeyboardModifierKey1 = KeyCode.LeftControl; binding.InputContext = InputContext.UtilityAnytime; binding.HappensEvenWhenTextboxVisible = true; break;
                case KeyBind.OpenDebugMenu: binding.KeyboardKey1 = KeyCode.L; binding.InputContext = InputContext.UtilityAnytime; if ( Game.Instance.IsDeveloperMode == false ) binding.InputVisibleContext = InputVisibleContext.CurrentlyHidden; break;





                // Two plain keys per direction, so W or the up arrow alone fires it; extra held
                // keys such as Shift do not stop a binding without modifiers from passing the
                // keyboard test.
                case KeyBind.Ingame_MoveViewportUp: binding.KeyboardKey1 = KeyCode.W; binding.KeyboardKey2 = KeyCode.UpArrow; binding.InputContext = InputContext.UtilityAnytime; binding.InputVisibleContext = InputVisibleContext.InGameBasics; break;
                case KeyBind.Ingame_MoveViewportDown: binding.KeyboardKey1 = KeyCode.S; binding.KeyboardKey2 = KeyCode.DownArrow; binding.InputContext = InputContext.UtilityAnytime; binding.InputVisibleContext = InputVisibleContext.InGameBasics; break;
                case KeyBind.Ingame_MoveViewportRight: binding.KeyboardKey1 = KeyCode.D; binding.KeyboardKey2 = KeyCode.RightArrow; binding.InputContext = InputContext.UtilityAnytime; binding.InputVisibleContext = InputVisibleContext.InGameBasics; break;
                case KeyBind.Ingame_MoveViewportLeft: binding.KeyboardKey1 = KeyCode.A; binding.KeyboardKey2 = KeyCode.LeftArrow; binding.InputContext = InputContext.UtilityAnytime; binding.InputVisibleContext = InputVisibleContext.InGameBasics; break;
                // Each zoom direction pairs a key with a scroll-wheel axis; the axis is handled in
                // the axis pass of CheckKeys, the key in the keyboard pass.
                case KeyBind.SmoothZoomIn: binding.KeyboardKey1 = KeyCode.PageUp; binding.Axis = CustomAxis.ScrollwheelUp; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameBasics; break;
                case KeyBind.SmoothZoomOut: binding.KeyboardKey1 = KeyCode.PageDown; binding.Axis = CustomAxis.ScrollwheelDown; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameBasics; break;
                // LeftShift is bound as a main key rather than a modifier, so the binding counts
                // as held while shift is down; ZoomAtDoubleSpeed uses LeftControl the same way.
                case KeyBind.AddMovementWayPoints: binding.KeyboardKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.ZoomAtDoubleSpeed: binding.KeyboardKey1 = KeyCode.LeftControl; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameBasics; break;
                case KeyBind.HoldToPanViaMouse: binding.MouseKey = KeyCode.Mouse2; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameBasics; break;
                case KeyBind.OpenMenu: binding.KeyboardKey1 = KeyCode.Escape; binding.InputContext = InputContext.UtilityAnytime; binding.InputVisibleContext = InputVisibleContext.UtilityAnytime; break;
                // Escape also opens the menu above; both use UtilityAnytime, for which
                // GetInputContextRelationship gives None, so a held Escape keeps and logs both
                // OpenMenu and Cancel. Right mouse triggers Cancel too, through the mouse pass
                // that skips conflict checks.
                case KeyBind.Cancel: binding.KeyboardKey1 = KeyCode.Escape; binding.MouseKey = KeyCode.Mouse1; binding.InputContext = InputContext.UtilityAnytime; binding.InputVisibleContext = InputVisibleContext.UtilityAnytime; break;
                case KeyBind.Ingame_ConfirmOrAction: binding.KeyboardKey1 = KeyCode.Return; binding.InputContext = InputContext.UtilityAnytime; binding.InputVisibleContext = InputVisibleContext.UtilityAnytime; break;
                case KeyBind.Pause_UKB3: binding.KeyboardKey1 = KeyCode.Space; binding.KeyboardKey2 = KeyCode.P; binding.InputContext = InputContext.InGame; break;
                // On the macOS editor or player the default key is the left command key; on other
                // platforms it stays unbound.
                case KeyBind.SwapLeftAndRightMouseButtons: binding.InputContext = InputContext.UtilityAnytime; if ( Configuration.GetApplicationPlatform() == RuntimePlatform.OSXEditor || Configuration.GetApplicationPlatform() == RuntimePlatform.OSXPlayer ) binding.KeyboardKey1 = KeyCode.LeftApple; else binding.KeyboardKey1 = KeyCode.None; binding.InputVisibleContext = InputVisibleContext.UtilityAnytime; break;

                // Number-row keys 1 to 9 for the ability slots, all checked only while the InGame
                // context is active.
                case KeyBind.UseSpecialAbility1_UKB1: binding.KeyboardKey1 = KeyCode.Alpha1; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.UseSpecialAbility2_UKB1: binding.KeyboardKey1 = KeyCode.Alpha2; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.UseSpecialAbility3_UKB1: binding.KeyboardKey1 = KeyCode.Alpha3; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.UseSpecialAbility4_UKB1: binding.KeyboardKey1 = KeyCode.Alpha4; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.UseSpecialAbility5_UKB1: binding.KeyboardKey1 = KeyCode.Alpha5; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.UseSpecialAbility6_UKB1: binding.KeyboardKey1 = KeyCode.Alpha6; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.UseSpecialAbility7: binding.KeyboardKey1 = KeyCode.Alpha7; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.UseSpecialAbility8_UKB1: binding.KeyboardKey1 = KeyCode.Alpha8; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.UseSpecialAbility9_UKB1: binding.KeyboardKey1 = KeyCode.Alpha9; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;

                // Each power system uses a letter to raise and Shift plus the same letter to
                // lower. Holding Shift and Z makes both Increase (held [Z]) and Decrease (held
                // [LeftShift, Z]) pass the keyboard test; the specificity test in CheckKeys drops
                // Increase and keeps Decrease.
                case KeyBind.IncreaseWeaponSystemPower: binding.KeyboardKey1 = KeyCode.Z; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.DecreaseWeaponSystemPower: binding.KeyboardKey1 = KeyCode.Z; binding.KeyboardModifierKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.IncreaseShieldPower: binding.KeyboardKey1 = KeyCode.X; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.DecreaseShieldPower: binding.KeyboardKey1 = KeyCode.X; binding.KeyboardModifierKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.IncreaseEnginePower: binding.KeyboardKey1 = KeyCode.C; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.DecreaseEnginePower: binding.KeyboardKey1 = KeyCode.C; binding.KeyboardModifierKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;

                
                case KeyBind.ShowRanges_UKB1: binding.KeyboardKey1 = KeyCode.R; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                // Shift+Tab and Tab form the same kind of pair, so Shift+Tab cycles left without
                // also cycling right.
                case KeyBind.CycleWeaponLeft_UKB1: binding.KeyboardKey1 = KeyCode.Tab; binding.KeyboardModifierKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.CycleWeaponRight_UKB1: binding.KeyboardKey1 = KeyCode.Tab; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.CenterOnFlagship: binding.KeyboardKey1 = KeyCode.H; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.ShowShipDetailedStats: binding.KeyboardKey1 = KeyCode.I; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                // The brackets serve two pairs, combat speed here and solar map fast forward
                // below. All four use the InGame context, so the equal held keys meet a None
                // relationship and each bracket fires both binds of its pair; only the visible
                // context differs.
                case KeyBind.DecreaseSpeed_Combat_UKB2: binding.KeyboardKey1 = KeyCode.LeftBracket; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.IncreaseSpeed_Combat_UKB2: binding.KeyboardKey1 = KeyCode.RightBracket; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.FastForward_SolarMap_UKB1: binding.KeyboardKey1 = KeyCode.LeftBracket; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameSolarMap; break;
                case KeyBind.SuperFastForward_SolarMap_UKB1: binding.KeyboardKey1 = KeyCode.RightBracket; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameSolarMap; break;
                case KeyBind.PlayerAttackMode_Autofire_Combat_UKB1: binding.KeyboardKey1 = KeyCode.F; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.PlayerAttackMode_SelectedTargets_Combat_UKB1: binding.KeyboardKey1 = KeyCode.G; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                // LeftShift is also AddMovementWayPoints' key in the same context, so holding
                // shift alone reports both binds.
                case KeyBind.SelecteTargets_SelectMoreThanOne_Combat: binding.KeyboardKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.SelectedTargets_ClearAll_Combat: binding.KeyboardKey1 = KeyCode.E; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.SelectedTargets_SelectAllInRange_Combat: binding.KeyboardKey1 = KeyCode.E; binding.KeyboardModifierKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.PlayerAttackMode_TargetPoint_Combat_UKB1: binding.KeyboardKey1 = KeyCode.T; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.SkipMovementOrAttack_Combat: binding.KeyboardKey1 = KeyCode.Q; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                // M and Shift+M form a specificity pair like the power keys, so Shift+M toggles
                // the mode without also toggling the size.
                case KeyBind.ToggleMinimapSize: binding.KeyboardKey1 = KeyCode.M; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.ToggleMinimapMode: binding.KeyboardKey1 = KeyCode.M; binding.KeyboardModifierKey1 = KeyCode.LeftShift; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameCombat; break;
                case KeyBind.SolarMap_TogglePlanetOverlays: binding.KeyboardKey1 = KeyCode.Y; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameSolarMap; break;
                case KeyBind.SolarMap_TogglePlanetSidebar: binding.KeyboardKey1 = KeyCode.U; binding.InputContext = InputContext.InGame; binding.InputVisibleContext = InputVisibleContext.InGameSolarMap; break;
            }

            // A visible context still at Length is filled in from the input context: the three
            // in-game contexts map to InGameBasics, UtilityAnytime and the keyboard-menu context
            // map to UtilityAnytime, and any other context leaves it at Length.
            if ( binding.InputVisibleContext == InputVisibleContext.Length ) {
                switch ( binding.InputContext ) {
                    case InputContext.InGame:
                    case InputContext.InGameEvenWhileOnKeyboardNavigableMenu:
                    case InputContext.InGameOrOnMultiplayerServer:
                         binding.InputVisibleContext = InputVisibleContext.InGameBasics;
                         break;
                    case InputContext.UtilityAnytime:
                    case InputContext.OnKeyboardNavigableMenu:
                        binding.InputVisibleContext = InputVisibleContext.UtilityAnytime;
                        break;
                }
            }
            // Creates a group list on first use of each visible context and then appends, so each
            // binding sits in exactly one group.
            if ( !result.BindingsByVisibleContext.ContainsKey ( binding.InputVisibleContext ) ) result.BindingsByVisibleContext.Add ( binding.InputVisibleContext, new List<InputKeyBinding>() );
            result.BindingsByVisibleContext[binding.InputVisibleContext].Add ( binding );
        }

        return result;
    }
    #endregion

    /// <summary>
    /// Returns CustomAxis.None for an unknown bind instead of throwing.
    /// </summary>
    public CustomAxis GetCustomAxisForBinding( KeyBind Bind ) {
        if ( !Bindings.ContainsKey ( Bind ) ) return CustomAxis.None;
        return Bindings[Bind].Axis;
    }
    /// <summary>
    /// Falls back to 5 for an unknown bind, while a freshly made binding holds 10.
    /// </summary>
    public int GetCustomAxisNoiseCancelingIndexForBinding( KeyBind Bind ) {
        if ( !Bindings.ContainsKey ( Bind ) ) return 5;
        return Bindings[Bind].AxisNoiseCancelingIndex;
    }
    /// <summary>
    /// Overwrites every input slot of one binding from the arguments, creating the binding first if
    /// it is missing. The stored Prevent flags win over the arguments: with PreventNonMouseBinding
    /// the keyboard, pad and axis slots become None and the noise index 10; with
    /// PreventMouseBinding the mouse slot becomes None. Contexts and other flags are left as they
    /// are.
    /// </summary>
    public void ReassignBinding( KeyBind BindToReassign,
            KeyCode KeyboardKey1, KeyCode KeyboardKey2, KeyCode KeyboardModifierKey1, KeyCode KeyboardModifierKey2,
            KeyCode MouseKey, KeyCode JoystickKey, CustomAxis Axis, int AxisNoiseCancelingIndex) {
        InputKeyBinding binding = null;
        if ( !Bindings.ContainsKey ( BindToReassign ) ) {
            binding = new InputKeyBinding ( BindToReassign );
            // A new binding has both Prevent flags false, so every argument is stored for it.
            Bindings[BindToReassign] = binding;
        }

        // Read back after the optional insert, so new and existing bindings follow the same path
        // from here.
        binding = Bindings[BindToReassign];

        if ( binding.PreventNonMouseBinding ) {
            binding.KeyboardKey1 = KeyCode.None;
            binding.KeyboardKey2 = KeyCode.None;
            binding.KeyboardModifierKey1 = KeyCode.None;
            binding.KeyboardModifierKey2 = KeyCode.None;
        } else {
            binding.KeyboardKey1 = KeyboardKey1;
            binding.KeyboardKey2 = KeyboardKey2;
            binding.KeyboardModifierKey1 = KeyboardModifierKey1;
            binding.KeyboardModifierKey2 = KeyboardModifierKey2;
        }
        if ( binding.PreventMouseBinding ) binding.MouseKey = KeyCode.None;
        else binding.MouseKey = MouseKey;


        // Always true here, so every detected change writes a newline and the bind name before its
        // field entry.
        bool debug = true;
        // Compared before the assignment below, so the log records the requested value even when
        // PreventNonMouseBinding then stores None. Changing Cancel's pad key to JoystickButton2
        // appends a newline and 'Cancel:JoystickKey=>JoystickButton2'.
        if ( binding.JoystickKey != JoystickKey ) {
            if ( debug )
                tempReassignBindingBuffer.Add ( '\n' ).Add ( BindToReassign.ToString() );
            tempReassignBindingBuffer.Add( ":JoystickKey=>" ).Add ( JoystickKey.ToString() );
        }

        if ( binding.PreventNonMouseBinding )
            binding.JoystickKey = KeyCode.None;
        else
            binding.JoystickKey = JoystickKey;

        // Same change-then-assign pattern for the axis; the log shows the requested axis even if
        // None is then stored.
        if ( binding.Axis != Axis ) {
            if ( debug )
                tempReassignBindingBuffer.Add ( '\n' ).Add ( BindToReassign.ToString() );
            tempReassignBindingBuffer.Add( ":Axis=>" ).Add ( Axis.ToString() );
        }

        if ( binding.PreventNonMouseBinding )
            binding.Axis = CustomAxis.None;
        else
            binding.Axis = Axis;

        // Same pattern for the noise-canceling index, logged as its decimal text.
        if ( binding.AxisNoiseCancelingIndex != AxisNoiseCancelingIndex ) {
            if ( debug )
                tempReassignBindingBuffer.Add ( '\n' ).Add ( BindToReassign.ToString() );
            tempReassignBindingBuffer.Add( ":AxisNoiseCancelingIndex=>" ).Add ( AxisNoiseCancelingIndex.ToString() );
        }

        // 10 is the same value a new binding starts with.
        if ( binding.PreventNonMouseBinding )
            binding.AxisNoiseCancelingIndex = 10;
        else
            binding.AxisNoiseCancelingIndex = AxisNoiseCancelingIndex;
    }
    /// <summary>
    /// Runs one input step. The order matters: clear last step's key-downs, let a press wake a
    /// hidden GUI and end the step, route Return and Escape to open popups and end the step, then
    /// either fire bindings (CurrentMapping null) or capture input for rebinding. Firing goes
    /// through Game.Instance: LogKeyDown for each held binding, and OnKeyDownFirst only when its
    /// key went down on this frame.
    /// </summary>
    public void CheckKeys() {
        bool debugThisCall = false;
        // The short tags logged below mark how far a traced call got.
        if ( Game.Instance.DebugOutputOn && Game.Instance.IsDeveloperMode && DEBUGGING_KEYCODE != KeyCode.None && Input.GetKey ( DEBUGGING_KEYCODE ) )
            debugThisCall = true;
        if ( debugThisCall )
            ZenmevelDebugging.ZenmevelDebugLog ( "Detected DEBUGGING_KEYCODE:" + DEBUGGING_KEYCODE, Verbosity.Silent );

        // Done before any early return, so a step consumed by the GUI wake-up or a popup still
        // clears last step's key-downs.
        Game.Instance.ClearKeyDownsForBeginningOfNewStep();

        // With the GUI hidden, the first key press only brings it back; nothing else happens this
        // step, including that key's own binding.
        if ( !ZenmevelGUIManager.Instance.ShouldRenderAnyGUI && Input.anyKeyDown ) {
            ZenmevelGUIManager.Instance.ShouldRenderAnyGUI = true;
            return;
        }
        if ( debugThisCall ) ZenmevelDebugging.ZenmevelDebugLog ( "1b", Verbosity.Silent );

        // Switches pad button labels in GetKeyCodeText to controller names once any connected
        // pad's name contains 'XBOX 360'; this method only ever sets the flag to true.
        foreach ( string joystickName in Input.GetJoystickNames() ) {
            if ( joystickName.IndexOf ( "XBOX 360" ) >= 0 ) {
                IsCurrentlyXBox360LabelMode = true;
                break;
            }
        }

        // While any of these popups is due to be drawn, Return and Escape belong to it: the first
        // visible popup in this fixed order gets OK or Cancel, the key is marked active, and the
        // step ends so no binding sees the same press.
        if ( ChatPopup.Instance.ShouldBeDrawnNextGUIFrame || TextboxInputPopup.Instance.ShouldBeDrawnNextGUIFrame ||
                TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame || NewGameQuickStart.Instance.ShouldBeDrawnNextGUIFrame ||
                NewGameAdvancedStart.Instance.ShouldBeDrawnNextGUIFrame || SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame ) {
            if ( debugThisCall ) ZenmevelDebugging.ZenmevelDebugLog ( "1c", Verbosity.Silent );
            // There is no Return handler for the settings menu, so with only that menu up the
            // press is marked and the step still ends.
            if ( Input.GetKeyDown ( KeyCode.Return ) ) {
                if ( debugThisCall ) ZenmevelDebugging.ZenmevelDebugLog ( "1d", Verbosity.Silent );
                Game.Instance.ActiveKeyboardKeyCodes[(int)KeyCode.Return] = true;
                if ( ChatPopup.Instance.ShouldBeDrawnNextGUIFrame ) ChatPopup.Instance.ChatPopup_Send ( false );
                else if ( TextboxInputPopup.Instance.ShouldBeDrawnNextGUIFrame ) TextboxInputPopup.Instance.TextboxInputPopup_OK ( false );
                else if ( TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame ) TextboxInputPopupDark.Instance.TextboxInputPopupDark_OK ( false );
                else if ( NewGameQuickStart.Instance.ShouldBeDrawnNextGUIFrame ) NewGameQuickStart.Instance.NewGameQuickStart_OK ( false );
                else if ( NewGameAdvancedStart.Instance.ShouldBeDrawnNextGUIFrame ) NewGameAdvancedStart.Instance.NewGameAdvancedStart_OK ( false );
                return;
            }
            // Escape reaches the settings menu as a keyboard-navigation Cancel when no other popup
            // in the list is up.
            if ( Input.GetKeyDown ( KeyCode.Escape ) ) {
                if ( debugThisCall ) ZenmevelDebugging.ZenmevelDebugLog ( "1e", Verbosity.Silent );
                Game.Instance.ActiveKeyboardKeyCodes[(int)KeyCode.Escape] = true;
                if ( ChatPopup.Instance.ShouldBeDrawnNextGUIFrame ) ChatPopup.Instance.ChatPopup_Cancel ( false );
                else if ( TextboxInputPopup.Instance.ShouldBeDrawnNextGUIFrame ) TextboxInputPopup.Instance.TextboxInputPopup_Cancel ( false );
                else if ( TextboxInputPopupDark.Instance.ShouldBeDrawnNextGUIFrame ) TextboxInputPopupDark.Instance.TextboxInputPopupDark_Cancel ( false );
                else if ( NewGameQuickStart.Instance.ShouldBeDrawnNextGUIFrame ) NewGameQuickStart.Instance.NewGameQuickStart_Cancel ( false );
                else if ( NewGameAdvancedStart.Instance.ShouldBeDrawnNextGUIFrame ) NewGameAdvancedStart.Instance.NewGameAdvancedStart_Cancel ( false );
                else if ( SettingsMenu.Instance.ShouldBeDrawnNextGUIFrame ) SettingsMenu.Instance.HandleKeyboardNavigation ( KeyBind.Cancel );
                return;
            }
        }
        // Keys other than Return and Escape fall through to the normal handling below even while a
        // popup is up.
        if ( debugThisCall ) ZenmevelDebugging.ZenmevelDebugLog ( "1f", Verbosity.Silent );

        // Read once per step; the keyboard, mouse and pad passes below skip bindings without
        // HappensEvenWhenTextboxVisible while it is true.
        bool isTextboxOpen = ZenmevelGUIManager.Instance.GetHasOpenTextboxWindow();

        if ( CurrentMapping == null ) {
            if ( debugThisCall ) ZenmevelDebugging.ZenmevelDebugLog ( "1g", Verbosity.Silent );
            // Tells the game about any new press before bindings are checked, whether or not a
            // binding uses that key.
            if ( Input.anyKeyDown ) Game.Instance.OnAnyKeyDown();

            // Axis state is refreshed once, then each binding in an active context that has an
            // axis reports its status; this runs every step, even with nothing held and with a
            // textbox open.
            CustomAxisInternalData.CheckAllAxes();
            foreach ( KeyValuePair<KeyBind, InputKeyBinding> pair in Bindings ) {
                if ( !ActiveInputContexts[(int)pair.Value.InputContext] ) continue;
                if ( pair.Value.Axis != CustomAxis.None )
                    CustomAxisData.CheckStatusForKeyBind ( pair.Value.Axis, pair.Value.Bind, pair.Value.AxisNoiseCancelingIndex );
            }

            // The keyboard, mouse and pad pass runs only while some key or button is held or a GUI
            // element queued a bind last frame.
            if ( Input.anyKey || Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Count > 0 ) {
                // Both result lists are cleared at the start of each pass, so afterwards they hold
                // only this step's outcome.
                CheckKeys_keyboardBindingsToFire.Clear();
                CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Clear();

                // Each binding is tested in three stages: pad and mouse, which fire directly, then
                // the keyboard match, then conflict resolution against keyboard bindings already
                // accepted this step.
                foreach ( KeyValuePair<KeyBind, InputKeyBinding> pair in Bindings ) {
                    KeyBind bind = pair.Key;
                    InputKeyBinding binding = pair.Value;

                    bool debugThisBinding = false;
                    if ( debugThisCall && Game.Instance.DebugOutputOn && Game.Instance.IsDeveloperMode && DEBUGGING_KEYBIND != KeyBind.None && bind == DEBUGGING_KEYBIND )
                        debugThisBinding = true;
                    if ( debugThisBinding )
                        ZenmevelDebugging.ZenmevelDebugLog ( "Detected DEBUGGING_KEYBIND" + pair.Key, Verbosity.Silent );

                    // A textbox blocks bindings in every context, UtilityAnytime included, unless
                    // they set HappensEvenWhenTextboxVisible.
                    if ( isTextboxOpen && !binding.HappensEvenWhenTextboxVisible ) continue;
                    if ( debugThisBinding ) ZenmevelDebugging.ZenmevelDebugLog ( "2a", Verbosity.Silent );
                    if ( !ActiveInputContexts[(int)binding.InputContext] ) continue;
                    if ( debugThisBinding ) ZenmevelDebugging.ZenmevelDebugLog ( "2b", Verbosity.Silent );

                    // Pad buttons bypass conflict resolution: a held button logs the bind every
                    // step, and a button that went down this frame on any joystick also fires
                    // OnKeyDownFirst first.
                    if ( binding.JoystickKey != KeyCode.None && CheckInputForJoystickKey ( binding.JoystickKey ) ) {
                        if ( CheckInputForJoystickKeyDown ( binding.JoystickKey ) ) Game.Instance.OnKeyDownFirst ( bind, InputSource.Gamepad );
                        Game.Instance.LogKeyDown ( bind, InputSource.Gamepad, 1f );
                    }
                    // Mouse buttons work the same way and ignore keyboard overlaps, so a binding
                    // can be reported from mouse and keyboard in the same step.
                    if ( binding.MouseKey != KeyCode.None && Input.GetKey ( binding.MouseKey ) ) {
                        if ( Input.GetKeyDown ( binding.MouseKey ) ) Game.Instance.OnKeyDownFirst ( bind, InputSource.Mouse );
                        Game.Instance.LogKeyDown ( bind, InputSource.Mouse, 1f );
                    }

                    // A keyboard match needs KeyboardKey1 or KeyboardKey2 held and, below, every
                    // set modifier held. Unset modifiers need not be up, so a plain Z binding also
                    // matches while Shift and Z are held; the conflict pass settles that case.
                    if ( !( ( binding.KeyboardKey1 != KeyCode.None && CheckInputForKeyboardKey ( binding.KeyboardKey1 ) ) ||
                            ( binding.KeyboardKey2 != KeyCode.None && CheckInputForKeyboardKey ( binding.KeyboardKey2 ) ) ) )
                        continue;
                    if ( debugThisBinding ) ZenmevelDebugging.ZenmevelDebugLog ( "2c", Verbosity.Silent );
                    // Modifier checks also accept the opposite side's shift, control, alt or
                    // command key, through CheckInputForKeyboardKey.
                    if ( binding.KeyboardModifierKey1 != KeyCode.None && !CheckInputForKeyboardKey ( binding.KeyboardModifierKey1 ) ) continue;
                    if ( debugThisBinding ) ZenmevelDebugging.ZenmevelDebugLog ( "2d", Verbosity.Silent );
                    if ( binding.KeyboardModifierKey2 != KeyCode.None && !CheckInputForKeyboardKey ( binding.KeyboardModifierKey2 ) ) continue;
                    if ( debugThisBinding ) ZenmevelDebugging.ZenmevelDebugLog ( "2e", Verbosity.Silent );

                    // Held keys of this binding, compared below with the held keys of each
                    // candidate already accepted.
                    binding.FillDistinctKeyCodeListOperativeAtThisMoment ( CheckKeys_ListOfDistinctKeyCodesForBinding1 );
                    bool isOverriddenByContext = false;
                    bool isLessSpecific = false;
                    // Walks the accepted candidates backwards so RemoveAt(i) does not shift
                    // entries still to be visited.
                    for ( int i = CheckKeys_keyboardBindingsToFire.Count - 1; i >= 0; i-- ) {
                        InputKeyBinding other = CheckKeys_keyboardBindingsToFire[i].Value;
                        if ( other == null ) continue;
                        other.FillDistinctKeyCodeListOperativeAtThisMoment ( CheckKeys_ListOfDistinctKeyCodesForBinding2 );

                        bool overlaps = false;
                        // Set comparison on the held keys: equal sets count as an overlap left to
                        // the context rules, and a strict subset decides by specificity. With
                        // Shift and Z held, Increase has [Z] and Decrease [LeftShift, Z];
                        // whichever is met second, Increase loses, either removed here or marked
                        // less specific.
                        bool thisIsSubsetOfOther = Helper_GetIsListSubsetOfOther ( CheckKeys_ListOfDistinctKeyCodesForBinding1, CheckKeys_ListOfDistinctKeyCodesForBinding2 );
                        bool otherIsSubsetOfThis = Helper_GetIsListSubsetOfOther ( CheckKeys_ListOfDistinctKeyCodesForBinding2, CheckKeys_ListOfDistinctKeyCodesForBinding1 );
                        if ( thisIsSubsetOfOther || otherIsSubsetOfThis ) {
                            if ( thisIsSubsetOfOther && otherIsSubsetOfThis )
                                overlaps = true;
                            else if ( otherIsSubsetOfThis ) {
                                //the other one uses fewer keys, so this more specific one wins
                                CheckKeys_keyboardBindingsToFire.RemoveAt ( i );
                                // The removed bind is recorded as suppressed, and the scan goes on
                                // since other candidates may also be weaker than this binding.
                                CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Add ( other.Bind );
                                continue;
                            } else {
                                // This binding's held keys are a strict subset of the other's, so
                                // it loses and the scan stops.
                                isLessSpecific = true;
                                break;
                            }
                        }

                        // Neither held set contains the other; the configured keys and modifiers
                        // of both bindings are then compared field by field to decide whether they
                        // share a key.
                        if ( !overlaps ) {
                            overlaps = binding.KeyboardKey1 == other.KeyboardKey1 || binding.KeyboardKey1 == other.KeyboardModifierKey1 || binding.KeyboardKey1 == other.KeyboardModifierKey2 ||
                                other.KeyboardKey1 == binding.KeyboardKey1 || other.KeyboardKey1 == binding.KeyboardModifierKey1 || other.KeyboardKey1 == binding.KeyboardModifierKey2 ||
                                binding.KeyboardKey2 == other.KeyboardKey2 || binding.KeyboardKey2 == other.KeyboardModifierKey1 || binding.KeyboardKey2 == other.KeyboardModifierKey2 ||
                                other.KeyboardKey2 == binding.KeyboardKey2 || other.KeyboardKey2 == binding.KeyboardModifierKey1 || other.KeyboardKey2 == binding.KeyboardModifierKey2;
                        }

                        if ( overlaps ) {
                            // Relationship of this binding's context to the accepted one's: None
                            // keeps both, OverridedBy drops this binding, Overrides removes the
                            // accepted one.
                            switch ( GetInputContextRelationship ( binding.InputContext, other.InputContext ) ) {
                                case InputContextRelationship.None:
                                    // A continue inside a switch moves the enclosing for loop on
                                    // to the next candidate.
                                    continue;
                                case InputContextRelationship.OverridedBy:
                                    isOverriddenByContext = true;
                                    break;
                                case InputContextRelationship.Overrides:
                                    // This binding's context overrides the accepted one's, so that
                                    // one is removed and recorded, and the scan goes on.
                                    CheckKeys_keyboardBindingsToFire.RemoveAt ( i );
                                    CheckKeys_keyBindsSuppressedByOverridingSpecificityOrContextBindingThisCall.Add ( other.Bind );
                                    continue;
                            }
                            // The break inside the switch only leaves the switch; this one ends
                            // the scan once this binding is overridden.
                            if ( isOverriddenByContext ) break;
                        }
                    }

                    // Only a binding that neither lost on specificity nor was overridden joins the
                    // candidates, where later bindings in this pass can still remove it.
                    if ( isOverriddenByContext || isLessSpecific ) {
                        if ( debugThisBinding )
                            ZenmevelDebugging.ZenmevelDebugLog ( "2f:" + isOverriddenByContext + ":" + isLessSpecific, Verbosity.Silent );
                    } else
                        CheckKeys_keyboardBindingsToFire.Add ( pair );
                }

                // Every surviving keyboard binding is logged as held before any first-press calls
                // below.
                for ( int i = 0; i < CheckKeys_keyboardBindingsToFire.Count; i++ )
                    Game.Instance.LogKeyDown ( CheckKeys_keyboardBindingsToFire[i].Key, InputSource.Keyboard, 1f );

                // OnKeyDownFirst fires only when a main key went down this frame; a modifier
                // pressed last, such as Shift after Z is already down, logs Decrease as held
                // without a first-press call.
                for ( int i = 0; i < CheckKeys_keyboardBindingsToFire.Count; i++ ) {
                    KeyBind bindToFire = CheckKeys_keyboardBindingsToFire[i].Key;
                    InputKeyBinding bindingToFire = CheckKeys_keyboardBindingsToFire[i].Value;
                    if ( bindingToFire == null ) continue;
                    if ( bindingToFire.KeyboardKey1 != KeyCode.None && Input.GetKeyDown ( bindingToFire.KeyboardKey1 ) ) {
                        Game.Instance.ActiveKeyboardKeyCodes[(int)bindingToFire.KeyboardKey1] = true;
                        Game.Instance.OnKeyDownFirst ( bindToFire, InputSource.Keyboard );
                    }
                    // Skipped when both main keys are the same code, so one press cannot be
                    // reported twice through the same binding.
                    if ( bindingToFire.KeyboardKey2 != KeyCode.None && bindingToFire.KeyboardKey2 != bindingToFire.KeyboardKey1 && Input.GetKeyDown ( bindingToFire.KeyboardKey2 ) ) {
                        Game.Instance.ActiveKeyboardKeyCodes[(int)bindingToFire.KeyboardKey2] = true;
                        Game.Instance.OnKeyDownFirst ( bindToFire, InputSource.Keyboard );
                    }
                }

                // Binds queued by GUI elements fire as keyboard first presses without any key,
                // context or textbox checks, then the queue is emptied so each fires once.
                foreach ( KeyBind aliasBind in Game.Instance.KeyBindsActivatedByGUIAliasLastFrame )
                    Game.Instance.OnKeyDownFirst ( aliasBind, InputSource.Keyboard );
                Game.Instance.KeyBindsActivatedByGUIAliasLastFrame.Clear();
            }
        } else if ( Input.anyKeyDown ) {
            // Rebinding capture: a press on this step is written into the slot of CurrentMapping
            // chosen by CurrentMappingType.
            switch ( CurrentMappingType ) {
                case KeyBindMappingType.Keyboard1:
                case KeyBindMappingType.Keyboard2:
                case KeyBindMappingType.KeyboardModifier1:
                case KeyBindMappingType.KeyboardModifier2:
                    // With non-mouse binding prevented the press is ignored and capture keeps
                    // waiting.
                    if ( CurrentMapping.PreventNonMouseBinding ) return;
                    // Scans every code below Mouse0, which in Unity's KeyCode covers the keyboard
                    // keys; the first one down this frame is stored and the scan stops.
                    for ( KeyCode key = KeyCode.None; key < KeyCode.Mouse0; key++ ) {
                        if ( Input.GetKeyDown ( key ) ) {
                            Game.Instance.ActiveKeyboardKeyCodes[(int)key] = true;
                            switch ( CurrentMappingType ) {
                                case KeyBindMappingType.Keyboard1:
                                    CurrentMapping.KeyboardKey1 = key;
                                    EditInputBindingWindow.Instance.FinishMappingSelection();
                                    break;
                                case KeyBindMappingType.Keyboard2:
                                    CurrentMapping.KeyboardKey2 = key;
                                    EditInputBindingWindow.Instance.FinishMappingSelection();
                                    break;
                                case KeyBindMappingType.KeyboardModifier1:
                                    CurrentMapping.KeyboardModifierKey1 = key;
                                    EditInputBindingWindow.Instance.FinishMappingSelection();
                                    break;
                                case KeyBindMappingType.KeyboardModifier2:
                                    CurrentMapping.KeyboardModifierKey2 = key;
                                    EditInputBindingWindow.Instance.FinishMappingSelection();
                                    break;
                            }
                            break;
                        }
                    }
                    break;
                case KeyBindMappingType.Mouse:
                    if ( CurrentMapping.PreventMouseBinding ) return;
                    // The first of Mouse0 to Mouse6 that went down is stored and the step ends.
                    for ( KeyCode key = KeyCode.Mouse0; key <= KeyCode.Mouse6; key++ ) {
                        if ( Input.GetKeyDown ( key ) ) {
                            CurrentMapping.MouseKey = key;
                            EditInputBindingWindow.Instance.FinishMappingSelection();
                            return;
                        }
                    }
                    // Escape with no mouse button pressed clears the mouse slot, which is how this
                    // capture unbinds it.
                    if ( Input.GetKeyDown ( KeyCode.Escape ) ) {
                        CurrentMapping.MouseKey = KeyCode.None;
                        EditInputBindingWindow.Instance.FinishMappingSelection();
                    }
                    break;
                case KeyBindMappingType.JoystickOrAxis:
                    if ( CurrentMapping.PreventNonMouseBinding ) return;
                    // Scans the generic buttons and joysticks 1 to 3 as one range, which relies on
                    // those KeyCode values being contiguous. The match is stored in generic
                    // JoystickButtonN form and the axis slot is cleared, so this capture leaves a
                    // button or an axis, not both.
                    for ( KeyCode key = KeyCode.JoystickButton0; key <= KeyCode.Joystick3Button19; key++ ) {
                        if ( Input.GetKeyDown ( key ) ) {
                            CurrentMapping.JoystickKey = GetJoystickKeyCode ( key );
                            CurrentMapping.Axis = CustomAxis.None;
                            EditInputBindingWindow.Instance.FinishMappingSelection();
                            break;
                        }
                    }
                    break;
            }
        } else if ( CurrentMappingType == KeyBindMappingType.JoystickOrAxis ) {
            // No key went down this step; during pad capture a moved axis can be taken instead of
            // a button.
            if ( CurrentMapping.PreventNonMouseBinding ) return;
            CustomAxisInternalData.CheckAllAxes();
            // The first axis from CustomAxis.Left upward that reports activation with 0.5 passed
            // as the threshold is bound, and the pad button slot is cleared.
            for ( CustomAxis axis = CustomAxis.Left; axis < CustomAxis.Length; axis++ ) {
                if ( CustomAxisData.Lookup[(int)axis].GetIsCurrentlyActivated ( 0.5f ) ) {
                    CurrentMapping.JoystickKey = KeyCode.None;
                    CurrentMapping.Axis = axis;
                    EditInputBindingWindow.Instance.FinishMappingSelection();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// True when every key in List also appears in Other; an empty List counts as a subset of
    /// anything. Cost is List.Count times Other.Count comparisons.
    /// </summary>
    private bool Helper_GetIsListSubsetOfOther ( List<KeyCode> List, List<KeyCode> Other ) {
        for ( int i = 0; i < List.Count; i++ ) {
            KeyCode key = List[i];
            if ( !Other.Contains ( key ) )
                return false;
        }
        return true;
    }
    
    #region checking input
    /// <summary>
    /// Returns the four codes for one button number, generic plus joysticks 1 to 3, so a check
    /// accepts that button from any pad; for JoystickButton2 the array is JoystickButton2,
    /// Joystick1Button2, Joystick2Button2 and Joystick3Button2. Any non-joystick code gives null,
    /// so callers must pass a joystick button code.
    /// </summary>
    private KeyCode[] GetJoystickKeyCodeList ( KeyCode keyToCheck ) {
        switch ( keyToCheck ) {
            case (KeyCode.JoystickButton0):
            case (KeyCode.Joystick1Button0):
            case (KeyCode.Joystick2Button0):
            case (KeyCode.Joystick3Button0):
                // The first request for a button number allocates its array; later requests return
                // the same cached array.
                if ( keyCodeListByIndex[0] == null ) keyCodeListByIndex[0] = new KeyCode[] { KeyCode.JoystickButton0, KeyCode.Joystick1Button0, KeyCode.Joystick2Button0, KeyCode.Joystick3Button0 };
                return keyCodeListByIndex[0];
            case (KeyCode.JoystickButton1):
            case (KeyCode.Joystick1Button1):
            case (KeyCode.Joystick2Button1):
            case (KeyCode.Joystick3Button1):
                if ( keyCodeListByIndex[1] == null ) keyCodeListByIndex[1] = new KeyCode[] { KeyCode.JoystickButton1, KeyCode.Joystick1Button1, KeyCode.Joystick2Button1, KeyCode.Joystick3Button1 };
                return keyCodeListByIndex[1];
            case (KeyCode.JoystickButton2):
            case (KeyCode.Joystick1Button2):
            case (KeyCode.Joystick2Button2):
            case (KeyCode.Joystick3Button2):
                if ( keyCodeListByIndex[2] == null ) keyCodeListByIndex[2] = new KeyCode[] { KeyCode.JoystickButton2, KeyCode.Joystick1Button2, KeyCode.Joystick2Button2, KeyCode.Joystick3Button2 };
                return keyCodeListByIndex[2];
            case (KeyCode.JoystickButton3):
            case (KeyCode.Joystick1Button3):
            case (KeyCode.Joystick2Button3):
            case (KeyCode.Joystick3Button3):
                if ( keyCodeListByIndex[3] == null ) keyCodeListByIndex[3] = new KeyCode[] { KeyCode.JoystickButton3, KeyCode.Joystick1Button3, KeyCode.Joystick2Button3, KeyCode.Joystick3Button3 };
                return keyCodeListByIndex[3];
            case (KeyCode.JoystickButton4):
            case (KeyCode.Joystick1Button4):
            case (KeyCode.Joystick2Button4):
            case (KeyCode.Joystick3Button4):
                if ( keyCodeListByIndex[4] == null ) keyCodeListByIndex[4] = new KeyCode[] { KeyCode.JoystickButton4, KeyCode.Joystick1Button4, KeyCode.Joystick2Button4, KeyCode.Joystick3Button4 };
                return keyCodeListByIndex[4];
            case (KeyCode.JoystickButton5):
            case (KeyCode.Joystick1Button5):
            case (KeyCode.Joystick2Button5):
            case (KeyCode.Joystick3Button5):
                if ( keyCodeListByIndex[5] == null ) keyCodeListByIndex[5] = new KeyCode[] { KeyCode.JoystickButton5, KeyCode.Joystick1Button5, KeyCode.Joystick2Button5, KeyCode.Joystick3Button5 };
                return keyCodeListByIndex[5];
            case (KeyCode.JoystickButton6):
            case (KeyCode.Joystick1Button6):
            case (KeyCode.Joystick2Button6):
            case (KeyCode.Joystick3Button6):
                if ( keyCodeListByIndex[6] == null ) keyCodeListByIndex[6] = new KeyCode[] { KeyCode.JoystickButton6, KeyCode.Joystick1Button6, KeyCode.Joystick2Button6, KeyCode.Joystick3Button6 };
                return keyCodeListByIndex[6];
            case (KeyCode.JoystickButton7):
            case (KeyCode.Joystick1Button7):
            case (KeyCode.Joystick2Button7):
            case (KeyCode.Joystick3Button7):
                if ( keyCodeListByIndex[7] == null ) keyCodeListByIndex[7] = new KeyCode[] { KeyCode.JoystickButton7, KeyCode.Joystick1Button7, KeyCode.Joystick2Button7, KeyCode.Joystick3Button7 };
                return keyCodeListByIndex[7];
            case (KeyCode.JoystickButton8):
            case (KeyCode.Joystick1Button8):
            case (KeyCode.Joystick2Button8):
            case (KeyCode.Joystick3Button8):
                if ( keyCodeListByIndex[8] == null ) keyCodeListByIndex[8] = new KeyCode[] { KeyCode.JoystickButton8, KeyCode.Joystick1Button8, KeyCode.Joystick2Button8, KeyCode.Joystick3Button8 };
                return keyCodeListByIndex[8];
            case (KeyCode.JoystickButton9):
            case (KeyCode.Joystick1Button9):
            case (KeyCode.Joystick2Button9):
            case (KeyCode.Joystick3Button9):
                if ( keyCodeListByIndex[9] == null ) keyCodeListByIndex[9] = new KeyCode[] { KeyCode.JoystickButton9, KeyCode.Joystick1Button9, KeyCode.Joystick2Button9, KeyCode.Joystick3Button9 };
                return keyCodeListByIndex[9];
            case (KeyCode.JoystickButton10):
            case (KeyCode.Joystick1Button10):
            case (KeyCode.Joystick2Button10):
            case (KeyCode.Joystick3Button10):
                if ( keyCodeListByIndex[10] == null ) keyCodeListByIndex[10] = new KeyCode[] { KeyCode.JoystickButton10, KeyCode.Joystick1Button10, KeyCode.Joystick2Button10, KeyCode.Joystick3Button10 };
                return keyCodeListByIndex[10];
            case (KeyCode.JoystickButton11):
            case (KeyCode.Joystick1Button11):
            case (KeyCode.Joystick2Button11):
            case (KeyCode.Joystick3Button11):
                if ( keyCodeListByIndex[11] == null ) keyCodeListByIndex[11] = new KeyCode[] { KeyCode.JoystickButton11, KeyCode.Joystick1Button11, KeyCode.Joystick2Button11, KeyCode.Joystick3Button11 };
                return keyCodeListByIndex[11];
            case (KeyCode.JoystickButton12):
            case (KeyCode.Joystick1Button12):
            case (KeyCode.Joystick2Button12):
            case (KeyCode.Joystick3Button12):
                if ( keyCodeListByIndex[12] == null ) keyCodeListByIndex[12] = new KeyCode[] { KeyCode.JoystickButton12, KeyCode.Joystick1Button12, KeyCode.Joystick2Button12, KeyCode.Joystick3Button12 };
                return keyCodeListByIndex[12];
            case (KeyCode.JoystickButton13):
            case (KeyCode.Joystick1Button13):
            case (KeyCode.Joystick2Button13):
            case (KeyCode.Joystick3Button13):
                if ( keyCodeListByIndex[13] == null ) keyCodeListByIndex[13] = new KeyCode[] { KeyCode.JoystickButton13, KeyCode.Joystick1Button13, KeyCode.Joystick2Button13, KeyCode.Joystick3Button13 };
                return keyCodeListByIndex[13];
            case (KeyCode.JoystickButton14):
            case (KeyCode.Joystick1Button14):
            case (KeyCode.Joystick2Button14):
            case (KeyCode.Joystick3Button14):
                if ( keyCodeListByIndex[14] == null ) keyCodeListByIndex[14] = new KeyCode[] { KeyCode.JoystickButton14, KeyCode.Joystick1Button14, KeyCode.Joystick2Button14, KeyCode.Joystick3Button14 };
                return keyCodeListByIndex[14];
            case (KeyCode.JoystickButton15):
            case (KeyCode.Joystick1Button15):
            case (KeyCode.Joystick2Button15):
            case (KeyCode.Joystick3Button15):
                if ( keyCodeListByIndex[15] == null ) keyCodeListByIndex[15] = new KeyCode[] { KeyCode.JoystickButton15, KeyCode.Joystick1Button15, KeyCode.Joystick2Button15, KeyCode.Joystick3Button15 };
                return keyCodeListByIndex[15];
            case (KeyCode.JoystickButton16):
            case (KeyCode.Joystick1Button16):
            case (KeyCode.Joystick2Button16):
            case (KeyCode.Joystick3Button16):
                if ( keyCodeListByIndex[16] == null ) keyCodeListByIndex[16] = new KeyCode[] { KeyCode.JoystickButton16, KeyCode.Joystick1Button16, KeyCode.Joystick2Button16, KeyCode.Joystick3Button16 };
                return keyCodeListByIndex[16];
            case (KeyCode.JoystickButton17):
            case (KeyCode.Joystick1Button17):
            case (KeyCode.Joystick2Button17):
            case (KeyCode.Joystick3Button17):
                if ( keyCodeListByIndex[17] == null ) keyCodeListByIndex[17] = new KeyCode[] { KeyCode.JoystickButton17, KeyCode.Joystick1Button17, KeyCode.Joystick2Button17, KeyCode.Joystick3Button17 };
                return keyCodeListByIndex[17];
            case (KeyCode.JoystickButton18):
            case (KeyCode.Joystick1Button18):
            case (KeyCode.Joystick2Button18):
            case (KeyCode.Joystick3Button18):
                if ( keyCodeListByIndex[18] == null ) keyCodeListByIndex[18] = new KeyCode[] { KeyCode.JoystickButton18, KeyCode.Joystick1Button18, KeyCode.Joystick2Button18, KeyCode.Joystick3Button18 };
                return keyCodeListByIndex[18];
            case (KeyCode.JoystickButton19):
            case (KeyCode.Joystick1Button19):
            case (KeyCode.Joystick2Button19):
            case (KeyCode.Joystick3Button19):
                if ( keyCodeListByIndex[19] == null ) keyCodeListByIndex[19] = new KeyCode[] { KeyCode.JoystickButton19, KeyCode.Joystick1Button19, KeyCode.Joystick2Button19, KeyCode.Joystick3Button19 };
                return keyCodeListByIndex[19];
            default: return null;
        }
    }
    /// <summary>
    /// Folds a per-joystick button code to the generic code with the same number, for example
    /// Joystick2Button7 to JoystickButton7; generic and non-joystick codes come back unchanged.
    /// </summary>
    private KeyCode GetJoystickKeyCode ( KeyCode keyToCheck ) {
        switch ( keyToCheck ) {
            case (KeyCode.Joystick1Button0):
            case (KeyCode.Joystick2Button0):
            case (KeyCode.Joystick3Button0):
                keyToCheck = KeyCode.JoystickButton0;
                break;
            case (KeyCode.Joystick1Button1):
            case (KeyCode.Joystick2Button1):
            case (KeyCode.Joystick3Button1):
                keyToCheck = KeyCode.JoystickButton1;
                break;
            case (KeyCode.Joystick1Button2):
            case (KeyCode.Joystick2Button2):
            case (KeyCode.Joystick3Button2):
                keyToCheck = KeyCode.JoystickButton2;
                break;
            case (KeyCode.Joystick1Button3):
            case (KeyCode.Joystick2Button3):
            case (KeyCode.Joystick3Button3):
                keyToCheck = KeyCode.JoystickButton3;
                break;
            case (KeyCode.Joystick1Button4):
            case (KeyCode.Joystick2Button4):
            case (KeyCode.Joystick3Button4):
                keyToCheck = KeyCode.JoystickButton4;
                break;
            case (KeyCode.Joystick1Button5):
            case (KeyCode.Joystick2Button5):
            case (KeyCode.Joystick3Button5):
                keyToCheck = KeyCode.JoystickButton5;
                break;
            case (KeyCode.Joystick1Button6):
            case (KeyCode.Joystick2Button6):
            case (KeyCode.Joystick3Button6):
                keyToCheck = KeyCode.JoystickButton6;
                break;
            case (KeyCode.Joystick1Button7):
            case (KeyCode.Joystick2Button7):
            case (KeyCode.Joystick3Button7):
                keyToCheck = KeyCode.JoystickButton7;
                break;
            case (KeyCode.Joystick1Button8):
            case (KeyCode.Joystick2Button8):
            case (KeyCode.Joystick3Button8):
                keyToCheck = KeyCode.JoystickButton8;
                break;
            case (KeyCode.Joystick1Button9):
            case (KeyCode.Joystick2Button9):
            case (KeyCode.Joystick3Button9):
                keyToCheck = KeyCode.JoystickButton9;
                break;
            case (KeyCode.Joystick1Button10):
            case (KeyCode.Joystick2Button10):
            case (KeyCode.Joystick3Button10):
                keyToCheck = KeyCode.JoystickButton10;
                break;
            case (KeyCode.Joystick1Button11):
            case (KeyCode.Joystick2Button11):
            case (KeyCode.Joystick3Button11):
                keyToCheck = KeyCode.JoystickButton11;
                break;
            case (KeyCode.Joystick1Button12):
            case (KeyCode.Joystick2Button12):
            case (KeyCode.Joystick3Button12):
                keyToCheck = KeyCode.JoystickButton12;
                break;
            case (KeyCode.Joystick1Button13):
            case (KeyCode.Joystick2Button13):
            case (KeyCode.Joystick3Button13):
                keyToCheck = KeyCode.JoystickButton13;
                break;
            case (KeyCode.Joystick1Button14):
            case (KeyCode.Joystick2Button14):
            case (KeyCode.Joystick3Button14):
                keyToCheck = KeyCode.JoystickButton14;
                break;
            case (KeyCode.Joystick1Button15):
            case (KeyCode.Joystick2Button15):
            case (KeyCode.Joystick3Button15):
                keyToCheck = KeyCode.JoystickButton15;
                break;
            case (KeyCode.Joystick1Button16):
            case (KeyCode.Joystick2Button16):
            case (KeyCode.Joystick3Button16):
                keyToCheck = KeyCode.JoystickButton16;
                break;
            case (KeyCode.Joystick1Button17):
            case (KeyCode.Joystick2Button17):
            case (KeyCode.Joystick3Button17):
                keyToCheck = KeyCode.JoystickButton17;
                break;
            case (KeyCode.Joystick1Button18):
            case (KeyCode.Joystick2Button18):
            case (KeyCode.Joystick3Button18):
                keyToCheck = KeyCode.JoystickButton18;
                break;
            case (KeyCode.Joystick1Button19):
            case (KeyCode.Joystick2Button19):
            case (KeyCode.Joystick3Button19):
                keyToCheck = KeyCode.JoystickButton19;
                break;
        }
        return keyToCheck;
    }
    /// <summary>
    /// True if button N is held on any pad. The normalized generic code, not the pressed one, is
    /// marked in ActiveKeyboardKeyCodes, so a held Joystick3Button4 marks JoystickButton4.
    /// </summary>
    private bool CheckInputForJoystickKey ( KeyCode KeyCode ) {
        KeyCode = GetJoystickKeyCode ( KeyCode );
        KeyCode[] joystickKeysToCheck = GetJoystickKeyCodeList ( KeyCode );

        for ( int i = 0; i < joystickKeysToCheck.Length; i++ ) {
            if ( Input.GetKey ( joystickKeysToCheck[i] ) ) {
                Game.Instance.ActiveKeyboardKeyCodes[(int)KeyCode] = true;
                return true;
            }
        }

        return false;
    }
    /// <summary>
    /// Same lookup for a press on this frame; unlike the held check it marks nothing.
    /// </summary>
    private bool CheckInputForJoystickKeyDown(KeyCode KeyCode) {
        KeyCode = GetJoystickKeyCode ( KeyCode );

        KeyCode[] joystickKeysToCheck = GetJoystickKeyCodeList ( KeyCode );
        for ( int i = 0; i < joystickKeysToCheck.Length; i++ ) {
            if ( Input.GetKeyDown ( joystickKeysToCheck[i] ) ) return true;
        }

        return false;
    }
    /// <summary>
    /// Static so other code can share the left/right fallback and the ActiveKeyboardKeyCodes
    /// marking. With LeftShift asked and only RightShift down, the first GetKey fails, the switch
    /// picks RightShift, and RightShift's slot is marked before returning true.
    /// </summary>
    public static bool CheckInputForKeyboardKey(KeyCode KeyCode) {
        bool result = Input.GetKey(KeyCode);
        if ( result ) {
            Game.Instance.ActiveKeyboardKeyCodes[(int)KeyCode] = true;
            return true;
        }
        else {
            //we got here, and the left is not being pressed...but if we're detecting alt/shift/control, we're going
            //to also check the right, because these all work both ways.  But defaultly, we won't bother because the left takes
            //precedence, and so it can theoretically set up a situation where ALT 1 does 1, and then you hit right alt to do 2.
            //so we will only have this apply if the left one is false.  This prevents an enormous number of confusing situations.
            KeyCode stupidKeyboardKeyCodeDifference = KeyCode.None;
            switch ( KeyCode ) {
                case KeyCode.LeftAlt:
                    stupidKeyboardKeyCodeDifference = KeyCode.RightAlt;
                    break;
                case KeyCode.RightAlt:
                    stupidKeyboardKeyCodeDifference = KeyCode.LeftAlt;
                    break;
                case KeyCode.LeftControl:
                    stupidKeyboardKeyCodeDifference = KeyCode.RightControl;
                    break;
                case KeyCode.RightControl:
                    stupidKeyboardKeyCodeDifference = KeyCode.LeftControl;
                    break;
                case KeyCode.LeftShift:
                    stupidKeyboardKeyCodeDifference = KeyCode.RightShift;
                    break;
                case KeyCode.RightShift:
                    stupidKeyboardKeyCodeDifference = KeyCode.LeftShift;
                    break;
                case KeyCode.LeftApple:
                    stupidKeyboardKeyCodeDifference = KeyCode.RightApple;
                    break;
                case KeyCode.RightApple:
                    stupidKeyboardKeyCodeDifference = KeyCode.LeftApple;
                    break;
            }
            // Keys the switch does not pair, everything but the modifiers, end here as not held.
            if ( stupidKeyboardKeyCodeDifference == KeyCode.None )
                return false;
            bool result2 = Input.GetKey( stupidKeyboardKeyCodeDifference );
            if ( result2 )
                Game.Instance.ActiveKeyboardKeyCodes[(int)stupidKeyboardKeyCodeDifference] = true;

            return result2;
        }
    }
   #endregion
    #region convert key code to strings

    /// <summary>
    /// Shorthand for the Normal label with no display purpose.
    /// </summary>
    public static string GetKeyCodeText(KeyCode keyCode) {
        return GetKeyCodeText( keyCode, ResponseType.Normal, BindingDisplayPurpose.None );
    }
    /// <summary>
    /// Turns a key code into a label: a fixed set of keys get localized or shortened text, generic
    /// pad buttons get pad names, and everything else falls back to the enum name. ResponseType is
    /// compared with &gt;= Short, so Short and any later value take the short forms.
    /// </summary>
    public static string GetKeyCodeText(KeyCode keyCode, ResponseType ResponseType, BindingDisplayPurpose BindingDisplayPurpose ) {
        string result;
        int joystickNum;
        switch (keyCode) {
            case (KeyCode.LeftShift): return Language.Current.GetValue("LeftShiftLocalization");
            case (KeyCode.RightShift): return Language.Current.GetValue("RightShiftLocalization");
            case (KeyCode.Space): return Language.Current.GetValue("SpaceLocalization");
            case (KeyCode.Alpha0): return "0";
            case (KeyCode.Alpha1): return "1";
            case (KeyCode.Alpha2): return "2";
            case (KeyCode.Alpha3): return "3";
            case (KeyCode.Alpha4): return "4";
            case (KeyCode.Alpha5): return "5";
            case (KeyCode.Alpha6): return "6";
            case (KeyCode.Alpha7): return "7";
            case (KeyCode.Alpha8): return "8";
            case (KeyCode.Alpha9): return "9";
            // Keypad digits give the bare digit at Short or above, otherwise the localized
            // KeypadNumber pattern with the digit filled in.
            case (KeyCode.Keypad0): if ( ResponseType >= ResponseType.Short ) return "0"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 0 );
            case (KeyCode.Keypad1): if ( ResponseType >= ResponseType.Short ) return "1"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 1 );
            case (KeyCode.Keypad2): if ( ResponseType >= ResponseType.Short ) return "2"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 2 );
            case (KeyCode.Keypad3): if ( ResponseType >= ResponseType.Short ) return "3"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 3 );
            case (KeyCode.Keypad4): if ( ResponseType >= ResponseType.Short ) return "4"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 4 );
            case (KeyCode.Keypad5): if ( ResponseType >= ResponseType.Short ) return "5"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 5 );
            case (KeyCode.Keypad6): if ( ResponseType >= ResponseType.Short ) return "6"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 6 );
            case (KeyCode.Keypad7): if ( ResponseType >= ResponseType.Short ) return "7"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 7 );
            case (KeyCode.Keypad8): if ( ResponseType >= ResponseType.Short ) return "8"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 8 );
            case (KeyCode.Keypad9): if ( ResponseType >= ResponseType.Short ) return "9"; else return String.Format ( Language.Current.GetValue("KeypadNumber"), 9 );
            // Arrows give 'Up', 'Down', 'Right' or 'Left' at Short or above, otherwise the enum
            // name such as UpArrow.
            case (KeyCode.UpArrow): if ( ResponseType >= ResponseType.Short ) return "Up"; return keyCode.ToString();
            case (KeyCode.DownArrow): if ( ResponseType >= ResponseType.Short ) return "Down"; return keyCode.ToString();
            case (KeyCode.RightArrow): if ( ResponseType >= ResponseType.Short ) return "Right"; return keyCode.ToString();
            case (KeyCode.LeftArrow): if ( ResponseType >= ResponseType.Short ) return "Left"; return keyCode.ToString();
            // For the three main mouse buttons the ability-bar purpose takes precedence over
            // ResponseType.
            case (KeyCode.Mouse0): if ( BindingDisplayPurpose == global::BindingDisplayPurpose.AbilityBarMouseBind ) return Language.Current.GetValue("LClick"); if ( ResponseType >= ResponseType.Short ) return Language.Current.GetValue("LeftClick"); return Language.Current.GetValue("LeftMouseButton");
            case (KeyCode.Mouse1): if ( BindingDisplayPurpose == global::BindingDisplayPurpose.AbilityBarMouseBind ) return Language.Current.GetValue("RClick"); if ( ResponseType >= ResponseType.Short ) return Language.Current.GetValue("RightClick"); return Language.Current.GetValue("RightMouseButton");
            case (KeyCode.Mouse2): if ( BindingDisplayPurpose == global::BindingDisplayPurpose.AbilityBarMouseBind ) return Language.Current.GetValue("MClick"); if ( ResponseType >= ResponseType.Short ) return Language.Current.GetValue("MiddleClick"); return Language.Current.GetValue("MiddleMouseButton");
            // Extra mouse buttons are numbered from one: Mouse3 shows as button 4, up to Mouse6 as
            // 7.
            case (KeyCode.Mouse3): if ( ResponseType >= ResponseType.Short ) return String.Format ( Language.Current.GetValue("MouseClick"), 4 ); return String.Format ( Language.Current.GetValue("MouseButton"), 4 );
            case (KeyCode.Mouse4): if ( ResponseType >= ResponseType.Short ) return String.Format ( Language.Current.GetValue("MouseClick"), 5 ); return String.Format ( Language.Current.GetValue("MouseButton"), 5 );
            case (KeyCode.Mouse5): if ( ResponseType >= ResponseType.Short ) return String.Format ( Language.Current.GetValue("MouseClick"), 6 ); return String.Format ( Language.Current.GetValue("MouseButton"), 6 );
            case (KeyCode.Mouse6): if ( ResponseType >= ResponseType.Short ) return String.Format ( Language.Current.GetValue("MouseClick"), 7 ); return String.Format ( Language.Current.GetValue("MouseButton"), 7 );
            case (KeyCode.BackQuote): return Language.Current.GetValue("TildeLocalization");
            case (KeyCode.LeftApple): return Language.Current.GetValue("LeftAppleLocalization");
            case (KeyCode.RightApple): return Language.Current.GetValue("RightAppleLocalization");
        }
        
        // Only generic codes carry this prefix; per-joystick names such as Joystick1Button0 start
        // differently and come back as their enum names.
        result = keyCode.ToString();
        if ( result.StartsWith("JoystickButton") ) {
            result = result.Replace ( "JoystickButton", "" );
            try {
                // Convert.ToInt32 parses the remaining digits; if it throws, the catch keeps the
                // stripped string and the pad prefix is still added below.
                joystickNum = Convert.ToInt32 ( result );
                // In XBOX label mode buttons 0 to 9 get controller names, prefixed at Normal and
                // bare otherwise; higher numbers fall through to plain numbering.
                if ( IsCurrentlyXBox360LabelMode ) {
                    switch ( joystickNum ) {
                        case 0: if ( ResponseType == global::ResponseType.Normal ) return "XBOX A"; else return "A";
                        case 1: if ( ResponseType == global::ResponseType.Normal ) return "XBOX B"; else return "B";
                        case 2: if ( ResponseType == global::ResponseType.Normal ) return "XBOX X"; else return "X";
                        case 3: if ( ResponseType == global::ResponseType.Normal ) return "XBOX Y"; else return "Y";
                        case 4: if ( ResponseType == global::ResponseType.Normal ) return "XBOX LB"; else return "LB";
                        case 5: if ( ResponseType == global::ResponseType.Normal ) return "XBOX RB"; else return "RB";
                        case 6: if ( ResponseType == global::ResponseType.Normal ) return "XBOX Back"; else return "Back";
                        case 7: if ( ResponseType == global::ResponseType.Normal ) return "XBOX Start"; else return "Start";
                        case 8: if ( ResponseType == global::ResponseType.Normal ) return "Analog 1 Click"; else return "A1 Click";
                        case 9: if ( ResponseType == global::ResponseType.Normal ) return "Analog 2 Click"; else return "A2 Click";
                    }
                }
                // Shown one-based: JoystickButton4 becomes 5, giving 'Gamepad 5' at Normal or
                // 'GP5' at Short.
                result = (joystickNum+1).ToString();
            } catch { }

            // Other response types get only the number.
            if ( ResponseType == global::ResponseType.Normal ) return "Gamepad " + result;
            else if ( ResponseType == global::ResponseType.Short ) return "GP" + result;
        }
        return result;
    }

    #endregion
    #region context relationships

    /// <summary>
    /// Answers how a binding in Subject relates to an overlapping one in Object; CheckKeys passes
    /// the new candidate as Subject. The table is built for every pair on the first call, so any
    /// pair that reaches the exception in the inner method fails that first call whatever pair was
    /// asked.
    /// </summary>
    public static InputContextRelationship GetInputContextRelationship ( InputContext Subject, InputContext Object ) {
        if ( inputContextRelationships == null ) {
            inputContextRelationships = new InputContextRelationship[(int)InputContext.Length, (int)InputContext.Length];
            for ( int i = 0; i < (int)InputContext.Length; i++ ) {
                for ( int j = 0; j < (int)InputContext.Length; j++ )
                    inputContextRelationships[i, j] = GetInputContextRelationshipInner ( (InputContext)i, (InputContext)j );
            }
        }
        // Indexed by the enum values, which must lie below InputContext.Length.
        return inputContextRelationships[(int)Subject, (int)Object];
    }

    /// <summary>
    /// Defines rules only with Subject ordered before Object and mirrors the rest, so the results
    /// are antisymmetric: if A is OverridedBy B, then B Overrides A. Equal contexts never conflict.
    /// </summary>
    private static InputContextRelationship GetInputContextRelationshipInner ( InputContext Subject, InputContext Object ) {
        if ( Subject == Object ) return InputContextRelationship.None;

        else if ( Subject > Object ) {
            // Swaps the arguments and inverts the answer; None stays None.
            switch ( GetInputContextRelationshipInner( Object, Subject ) ) {
                case InputContextRelationship.None: return InputContextRelationship.None;
                case InputContextRelationship.OverridedBy: return InputContextRelationship.Overrides;
                case InputContextRelationship.Overrides: return InputContextRelationship.OverridedBy;
            }
        }
        
        //If we've gotten here, then we're going to be comparing a higher #'d to a lower #'d input context
        switch ( Subject ) {
            // At this point Subject is ordered before Object. UtilityAnytime coexists with the two
            // in-game contexts and the keyboard-menu context, and yields to every other context
            // ordered after it.
            case InputContext.UtilityAnytime:
                switch ( Object ) {
                    case InputContext.InGame:
                    case InputContext.InGameEvenWhileOnKeyboardNavigableMenu:
                    case InputContext.OnKeyboardNavigableMenu:
                        return InputContextRelationship.None;
                    default:
                        return InputContextRelationship.OverridedBy;
                }
            // Both in-game contexts yield to every context ordered after them, the keyboard menu
            // included; the two branches return the same value.
            case InputContext.InGame:
            case InputContext.InGameEvenWhileOnKeyboardNavigableMenu:
                switch ( Object ) {
                    case InputContext.OnKeyboardNavigableMenu:
                        return InputContextRelationship.OverridedBy;
                    default:
                        return InputContextRelationship.OverridedBy;
                }
            // The keyboard-menu context yields to every context ordered after it.
            case InputContext.OnKeyboardNavigableMenu:
                return InputContextRelationship.OverridedBy;
        }
        
        // Reached for a Subject not handled above; during table building this aborts the first
        // GetInputContextRelationship call.
        throw new Exception("Undefined result for GetInputContextRelationshipInner("+Subject.ToString()+","+Object.ToString()+")");
    }

    #endregion

    #region key bind diff checker

    /// <summary>
    /// Checks whether a binding matches the one for the same bind in
    /// Game.Instance.GameSettings.Bindings, slot by slot and flag by flag. The lookup uses the
    /// dictionary indexer, so a bind missing from the settings throws KeyNotFoundException.
    /// AxisNoiseCancelingIndex, PreventMouseBinding and PreventNonMouseBinding are not compared.
    /// </summary>
    public static bool GetIsThisEqualToTheBindingFor ( InputBindings.InputKeyBinding Binding, KeyBind Bind ) {
        InputBindings.InputKeyBinding current = Game.Instance.GameSettings.Bindings.Bindings[Bind];

        // Parsed as (Binding == null) != (current == null): one null and one not means different,
        // and both null means equal.
        if ( Binding == null != ( current == null ) ) return false;
        if ( Binding == null ) return true;

        if ( Binding.HappensEvenWhenTextboxVisible != current.HappensEvenWhenTextboxVisible ) return false;
        if ( Binding.InputContext != current.InputContext ) return false;
        if ( Binding.InputVisibleContext != current.InputVisibleContext ) return false;
        if ( Binding.JoystickKey != current.JoystickKey ) return false;
        if ( Binding.Axis != current.Axis ) return false;
        if ( Binding.KeyboardKey1 != current.KeyboardKey1 ) return false;
        if ( Binding.KeyboardKey2 != current.KeyboardKey2 ) return false;
        if ( Binding.KeyboardModifierKey1 != current.KeyboardModifierKey1 ) return false;
        if ( Binding.KeyboardModifierKey2 != current.KeyboardModifierKey2 ) return false;
        if ( Binding.MouseKey != current.MouseKey ) return false;
        if ( Binding.TriesToAutoCloseContextMenu != current.TriesToAutoCloseContextMenu ) return false;

        return true;
    }

    #endregion
}
