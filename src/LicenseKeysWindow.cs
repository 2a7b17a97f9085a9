/*
 * A singleton window for entering one key string. When shown, it calls Game.Instance.CheckAudio on
 * the stored GameSettings.AudioCheck value and puts that value in its textbox. Save strips
 * whitespace from the typed text, stores it back into AudioCheck, calls CheckAudio on it, writes
 * the settings to disk and hides the window. Cancel only hides the window, and its label is
 * replaced on every show.
 */
using System;

public class LicenseKeysWindow : AbstractZenmevelWindow
{
    private LicenseKeysWindow()
    {
        // The window cannot be dragged, and SubclassPreRender also re-centers it on every frame.
        this.AllowsDragging = false;
    }
    protected override void SubclassReinitializeForNewGame()
    {

    }

    private ZenmevelTextbox licenseKeyTextbox = null;
    private ZenmevelButton cancelButton = null;

    public bool IsUpdateDisabled = false;
    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("LicenseKeysHeader");

        this.BeginRow();
        this.AddLabel(260, 26, Language.Current.GetValue("LicenseKeyMain"));
        this.licenseKeyTextbox = this.AddTextbox(300, 26, "");
        this.EndRow();

        // This empty 20×26 label only adds vertical space between the textbox row and the button
        // row.
        this.AddLabel(20, 26, "");
        this.BeginRow();
        // This empty label pads the start of the button row; the button x positions are
        // overwritten after SetFromControls anyway.
        this.AddLabel(150, 26, "");
        this.cancelButton = AddButton(150, 26, Language.Current.GetValue("Cancel"), delegate(bool a)
        {
            this.ShouldBeDrawnNextGUIFrame = false;
            return;
        });
        ZenmevelButton btnDone = AddButton(150, 26, Language.Current.GetValue("Save"), delegate(bool a)
        {
            string wPurchaseString = "";
            string wErrorString = "";
            // Only spaces, tabs, line feeds and carriage returns are removed, so " AB CD\r\n"
            // becomes "ABCD"; other whitespace characters are kept.
            string toCheck = this.licenseKeyTextbox.GetText().Replace(" ", "").Replace("\t", "").Replace("\n", "").Replace("\r", "");
            Game.Instance.GameSettings.AudioCheck  = toCheck;
            Game.Instance.CheckAudio(toCheck);

            if (wErrorString != "" || wPurchaseString != "")
            {
                string fullString = "";
                if (wPurchaseString != "")
                {
                    fullString += Language.Current.GetValue("LicenseKey_Succesful_Header") + "\n\n" + wPurchaseString + "\n\n" + Language.Current.GetValue("LicenseKey_Succesful_Suffix");

                }

                if (wErrorString != "")
                {
                    if (fullString != "") fullString += "\n\n\n\n";
                    fullString += Language.Current.GetValue("InvalidKeyT") + " " + Language.Current.GetValue("InvalidKeyMidfix") + "\n\n" + wErrorString + "\n\n" + Language.Current.GetValue("InvalidKey1") + "\n" + Language.Current.GetValue("InvalidKey2");
                }

                if (fullString != "")
                    Popup.Instance.Show("", fullString, false, OptOutType.None);
            }
            // The settings are written to disk on every Save click, after CheckAudio has run on
            // the new value.
            Game.Instance.GameSettings.SaveToDisk();

            if (wErrorString == "")//if something went wrong, stay open to fix it
            {
                this.ShouldBeDrawnNextGUIFrame = false;//success
            }
        });
        this.EndRow();

        // SetFromControls must run first so Bounds.width is final. For example, with a width of
        // 600 and 150-wide buttons, Save lands at x=450 and Cancel at 450-10-150=290.
        this.SetFromControls();
        btnDone.childBounds.x = this.Bounds.width - btnDone.childBounds.width;
        this.cancelButton.childBounds.x = btnDone.childBounds.x - 10 - this.cancelButton.childBounds.width;
    }
    protected override void SubclassPreShow()
    {
        // CheckAudio runs again with the saved value each time the window opens, before the
        // textbox is refilled from it.
        Game.Instance.CheckAudio(Game.Instance.GameSettings.AudioCheck);

        this.licenseKeyTextbox.SetText(Game.Instance.GameSettings.AudioCheck);
        this.licenseKeyTextbox.IsEnabled = true;
        // This overrides the "Cancel" text set in SubclassInit on every show, so the button's
        // label comes from the ContinueTrial entry.
        this.cancelButton.SetText(Language.Current.GetValue("ContinueTrial"));
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return base.SubclassPreRender();
    }

    /// <summary>
    /// Because the constructor is private, this static field holds the only instance.
    /// </summary>
    public static LicenseKeysWindow Instance = new LicenseKeysWindow();
}
