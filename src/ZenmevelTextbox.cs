/*
 * Single-line text input that draws as a sprite box with text while inactive, and becomes a Unity
 * IMGUI TextField or PasswordField while it is ZenmevelGUIManager.Instance.ActiveTextbox. OnInput
 * makes it active on a mouse-down inside the bounds saved by the last RenderNonGUI and drops focus
 * on a mouse-down elsewhere; an expanded dropdown blocks both. Render lets IMGUI edit a copy of
 * content and keeps IMGUI focus on the shared control name. It accepts the edit only if it passes
 * the ValidationType rules and MaxTextLength, and calls OnChangeDelegate when content changes.
 * Focus is one manager field, so only one textbox is active at a time.
 */
using System;
using UnityEngine;

    public class ZenmevelTextbox : AbstractZenmevelControl
    {
        #region Creation
        public ZenmevelTextbox()
        {
        }
        /// <summary>
        /// Sets content directly, with no validation and no OnChangeDelegate call.
        /// </summary>
        public void SetText(string NewText)
        {
            content = NewText;
        }
        #endregion Creation

        #region Properties
        /// <summary>
        /// For INTEGER the stored text is parsed again, so "007" returns "7" while "" and "-"
        /// return "0"; every other type returns content as stored.
        /// </summary>
        public string GetText()
        {
            //special case sanitiziation here
            if (ValidationType == ZenmevelTextboxValidationType.INTEGER)
            {
                int parsedNumber;
                if (Int32.TryParse(content, out parsedNumber))
                    return parsedNumber.ToString();
                else
                    return "0";
            }
            else if (ValidationType == ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT)
            {
                return content;
            }
            else
                return content;
        }
        public ZenmevelTextboxValidationType ValidationType
        {
            get { return validationType; }
            set { validationType = value; }
        }
        /// <summary>
        /// Called with this textbox each time an integer edit parses; a parsed value below the
        /// result is rejected. Null means no lower bound.
        /// </summary>
        public ZenmevelIntegerForTextboxDelegate MinimumValueDelegate
        {
            get { return minimumValueDelegate; }
            set { minimumValueDelegate = value; }
        }
        public ZenmevelIntegerForTextboxDelegate MaximumValueDelegate
        {
            get { return maximumValueDelegate; }
            set { maximumValueDelegate = value; }
        }
        #endregion Properties

        #region Methods
        public void SetFocus()
        {
            SetAsActiveTextbox();
        }
        #endregion Methods

        #region Instance Data
        /// <summary>
        /// Zero or less means no limit. NONE and SERIALIZATION_SAFE_TEXT drop any new text of
        /// MaxTextLength characters or more, while INTEGER ignores this limit.
        /// </summary>
        public int MaxTextLength = 0;

        /// <summary>
        /// RenderNonGUI saves this rect; OnInput hit-tests it and Render places the IMGUI field on
        /// it, so RenderNonGUI must run first.
        /// </summary>
        private Rect lastAdjustedScreenBounds;
        private string content = "";

        public bool IsPasswordField = false;

        private ZenmevelTextboxValidationType validationType = ZenmevelTextboxValidationType.NONE;
        private ZenmevelIntegerForTextboxDelegate minimumValueDelegate = null;
        private ZenmevelIntegerForTextboxDelegate maximumValueDelegate = null;
        
        public OnChangeDelegate OnChangeDelegate = null;

        /// <summary>
        /// Every textbox shares this IMGUI control name, which works only because a single textbox
        /// is active at a time.
        /// </summary>
        private static string CurrentActiveTextboxName = "onlytextbox";
        private bool ShouldSetFocusOnNextRender = false;
        /// <summary>
        /// Render moves the cursor to the end once per frame for this many frames; activation and
        /// regaining focus both set it to 20.
        /// </summary>
        private int SetCursorToEndOfControlOnNextNumberOfRenders = 0;

        /// <summary>
        /// When true, clicks outside do not drop focus, and Render takes focus back whenever no
        /// Popup is showing.
        /// </summary>
        public bool ShouldAlwaysBecomeActiveTextboxWhenVisible = false;
        #endregion Instance Data

        public override void OnPreShow()
        {
        }
        public override void OnInput(Vector3 MousePositionFromTopLeft)
        {
            // While a dropdown is open, this box gives up focus and ignores clicks.
            if (ZenmevelGUIManager.Instance.ExpandedDropdown != null)
            {
                if (ZenmevelGUIManager.Instance.ActiveTextbox == this)
                    ZenmevelGUIManager.Instance.ActiveTextbox = null;
                return; //we don't want to be taking input in this situation
            }

            if (lastAdjustedScreenBounds.Contains(MousePositionFromTopLeft))
            {
                if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                     ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown)
                {
                    if (ZenmevelGUIManager.Instance.ActiveTextbox != this)
                        SetAsActiveTextbox();
                }
            }
            else
            {
                if (!ShouldAlwaysBecomeActiveTextboxWhenVisible) //lose focus unless you want to steal it right back
                {
                    if (ZenmevelMouseInput.Instance.ExtendedUseEvent.isMouse &&
                             ZenmevelMouseInput.Instance.ExtendedUseEvent.type == EventType.MouseDown)
                    {
                        if (ZenmevelGUIManager.Instance.ActiveTextbox == this)
                            ZenmevelGUIManager.Instance.ActiveTextbox = null;
                    }
                }
            }

            // The mouseover check runs on every call, whether the mouse is inside or outside the
            // box.
            TryMouseoverEvent(lastAdjustedScreenBounds, MousePositionFromTopLeft, false);
        }
        public void SetAsActiveTextbox()
        {
            // The box returns early when it is already active or a dropdown is open, so the cursor
            // counter is not restarted.
            if (ZenmevelGUIManager.Instance.ActiveTextbox == this)
                return; //already active -- don't bug out
            if (ZenmevelGUIManager.Instance.ExpandedDropdown != null)
                return; //we don't want to be taking input in this situation

            // Setting the single manager field takes focus from whichever textbox held it before.
            ZenmevelGUIManager.Instance.ActiveTextbox = this;
            ShouldSetFocusOnNextRender = true;
            SetCursorToEndOfControlOnNextNumberOfRenders = 20;
        }
        public override void RenderNonGUI(UnityRenderer R, DrawLayer DrawLayer, Color DrawColor,
            Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
        {
            DelayedRenderer.RegisterControlForInputInLayer(DrawLayer, this);

            Rect bounds = GetBounds(ParentBounds);

            lastAdjustedScreenBounds = bounds;

            // Only the inactive box is drawn here; while active, Render's IMGUI field draws it
            // instead. The sprite is inset by 7 and 8 pixels, and a password shows one '*' per
            // character.
            if (ZenmevelGUIManager.Instance.ActiveTextbox != this)
            {
                R.Draw9PartSprite(Game.defTextbox, Mathf.RoundToInt(bounds.x + 7), Mathf.RoundToInt(bounds.y + 8),
                    Mathf.RoundToInt(bounds.width - 16), Mathf.RoundToInt(bounds.height - 16), true, DrawIn.ScreenUnits, DrawColor, DrawLayer);
                Game.Instance.renderer.DrawSpriteText(IsPasswordField ? new string('*', content.Length) : content,
                    (int)Mathf.Round(bounds.x + 6), (int)Mathf.Round(bounds.y - 2), 14f,
                    ColorMath.MenuTextColor * DrawColor, BitmapFontType.ZektonWhiteSmall, DrawIn.ScreenUnits, DrawLayer);
            }
        }
        public override void Render(Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft)
        {
            if (ZenmevelGUIManager.Instance.ActiveTextbox == this)
            {
                // Naming the field before creating it lets GetNameOfFocusedControl below recognize
                // it.
                GUI.SetNextControlName(CurrentActiveTextboxName);
                string oldText = content;
                string newText = "";
                if (IsPasswordField)
                    newText = GUI.PasswordField(lastAdjustedScreenBounds, content, '*');
                else
                {
                    newText = GUI.TextField(lastAdjustedScreenBounds, content);
                }

                // If IMGUI focus moved elsewhere, it is forced back and the 20-frame move to the
                // end starts again.
                string nameOfFocusedControl = GUI.GetNameOfFocusedControl();
                if (nameOfFocusedControl != CurrentActiveTextboxName)
                {
                    GUI.FocusControl(CurrentActiveTextboxName);
                    SetCursorToEndOfControlOnNextNumberOfRenders = 20;
                }

                ShouldSetFocusOnNextRender = false;
                if (SetCursorToEndOfControlOnNextNumberOfRenders > 0)
                {
                    // Takes the editor state of the control that has keyboard focus and puts its
                    // cursor at the end of the text.
                    TextEditor editor = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
                    if (editor != null)
                    {
                        editor.MoveTextEnd();
                    }
                    SetCursorToEndOfControlOnNextNumberOfRenders--;
                }

                // While disabled the edit is discarded and content stays the same, so the field
                // shows the old text again on the next frame.
                if (IsEnabled)
                {
                    switch (ValidationType)
                    {
                        case ZenmevelTextboxValidationType.NONE:
                            if (MaxTextLength > 0 && newText.Length >= MaxTextLength)
                                break;

                            content = newText;
                            break;
                        // "" and "-" are stored as they are and then fail the parse, so they stay.
                        // "0012" is stored as "12", while "12a", values out of int range, and
                        // values outside the delegate bounds leave content unchanged.
                        case ZenmevelTextboxValidationType.INTEGER:
                            //outside of integer validation, we need some special cases
                            if (newText == "")
                                content = "";
                            else if (newText == "-")
                                content = "-";

                            int parsedInt;
                            if (Int32.TryParse(newText, out parsedInt))
                            {
                                if (MinimumValueDelegate != null)
                                    if (parsedInt < MinimumValueDelegate(this))
                                        break; //don't change

                                if (MaximumValueDelegate != null)
                                    if (parsedInt > MaximumValueDelegate(this))
                                        break; //don't change

                                content = parsedInt.ToString();
                            }

                            break;
                        // Letters and digits, as judged by Char.IsLetterOrDigit, plus space, '-'
                        // and '_' are allowed. Any other character rejects the whole edit, so "my
                        // save" is accepted and "my.save" is not.
                        case ZenmevelTextboxValidationType.SERIALIZATION_SAFE_TEXT:
                            //MaxLength check
                            if (MaxTextLength > 0 && newText.Length >= MaxTextLength)
                                break;

                            //If a character is bad, reject the new line outright
                            bool rejectedDueToBadCharacter = false;
                            for (int i = 0; i < newText.Length; i++)
                            {
                                char checking = newText[i];
                                if (!Char.IsLetterOrDigit(checking))
                                {
                                    switch (checking)
                                    {
                                        case ' ':
                                        case '-':
                                        case '_':
                                            break; //these characters are fine
                                        default:
                                            rejectedDueToBadCharacter = true;
                                            break;
                                    }
                                }

                                // Scanning stops at the first bad character, since one is enough
                                // to reject the edit.
                                if (rejectedDueToBadCharacter)
                                    break;
                            }

                            if (!rejectedDueToBadCharacter)
                                content = newText;
                            break;
                    }
                }

                // The delegate gets the text from before the edit and the accepted text, and runs
                // only when validation actually changed content.
                if (oldText != content && this.OnChangeDelegate != null)
                {
                    this.OnChangeDelegate(oldText, content);
                }
            }
            else
            {
                // An inactive box with this flag takes focus on the next render in which no Popup
                // is shown.
                if ( ShouldAlwaysBecomeActiveTextboxWhenVisible &&
                     !Popup.Instance.ShouldBeDrawnNextGUIFrame )
                    SetAsActiveTextbox();
            }
        }
    }
