    /// <summary>
    /// Groups the three controls of one binding row: a name label, a label describing the current
    /// bind, and a button that opens the bind editor. The constructor adds them to the given window
    /// and hides them. InitializeFromKeyBind fills the labels from a binding and shows the row, and
    /// Hide clears it again. The name label's tooltip and the button's click both read the fields
    /// set by the latest InitializeFromKeyBind call.
    /// </summary>
    public class InputBindingLineItemControlSet
    {
        public InputBindings.InputKeyBinding Binding = null;
        public ZenmevelLabel BindingNameLabel = null;
        public ZenmevelLabel CurrentBindDescriptionLabel = null;
        public ZenmevelButton OpenBindEditorWindowButton = null;

        private KeyBindData bindData = null;




        public InputBindingLineItemControlSet(AbstractZenmevelWindow ParentWindow)
        {
            this.OpenBindEditorWindowButton = ParentWindow.AddButton(100, 26, Language.Current.GetValue("EditInputBinding"), BitmapFontType.ZektonWhiteBold, (bool _) =>
            {
                // Set before the editor opens so the menu's next SubclassPreShow only redraws the
                // current page, keeping the player's tab and page instead of resetting them.
                InputBindingsMenu.Instance.SkipReinitializationOnNextPreShow = true;
                EditInputBindingWindow.Instance.Show(Binding);
            });
            this.BindingNameLabel = ParentWindow.AddLabel(400, 20, "", BitmapFontType.ZektonWhiteBold, 14);
            this.BindingNameLabel.SetMouseoverDelegate(() =>
            {
                // Reads bindData as set by the most recent InitializeFromKeyBind call.
                ZenmevelGUIManager.Instance.AddLineToNextTooltip(bindData.Description, TooltipLinePriorityType.Normal);
            });
            this.CurrentBindDescriptionLabel = ParentWindow.AddLabel(300, 20, "", BitmapFontType.ZektonWhiteBold, 14);
            this.CurrentBindDescriptionLabel.AllowedOverflowWidthBuffer = 0;
            // Rows start hidden and appear only once a binding is assigned to them.
            this.Hide();
        }

        public void InitializeFromKeyBind(InputBindings.InputKeyBinding Binding)
        {
            this.Binding = Binding;
            this.bindData = KeyBindData.GetDataForBind(this.Binding.Bind);
            // The three leading spaces indent the name within its label.
            this.BindingNameLabel.SetText("   " + this.bindData.Name);
            this.CurrentBindDescriptionLabel.SetText(this.Binding.GetHumanReadableDescription(false, false, BindingDisplayPurpose.None, false, ResponseType.Normal));

            Show();
        }

        public void Hide()
        {
            this.BindingNameLabel.IsVisible = false;
            this.CurrentBindDescriptionLabel.IsVisible = false;
            this.OpenBindEditorWindowButton.IsVisible = false;
        }
        private void Show()
        {
            this.BindingNameLabel.IsVisible = true;
            this.CurrentBindDescriptionLabel.IsVisible = true;
            this.OpenBindEditorWindowButton.IsVisible = true;
        }
    }
