/// <summary>
/// Builds a window offering three update choices: run the in-game update process, launch an
/// external updater, or cancel back to the main menu. Each time the window is about to show,
/// SubclassPreShow clears the old content, refreshes the updater variables, and adds a label and
/// three buttons in order. It then sets the window from those controls and centers it.
/// </summary>
public class UpdaterLaunchWindow : AbstractZenmevelWindow
{
    public static UpdaterLaunchWindow Instance = new UpdaterLaunchWindow();

    private UpdaterLaunchWindow()
    {
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        this.ToolbarText = Language.Current.GetValue("UpdateLaunchWindowH");
    }

    protected override void SubclassPreShow()
    {
        this.ClearAndResetWindowContent();
        Game.Instance.SetUpdaterVariables();
        
        this.AddLabel(450, 120, Language.Current.GetValue("UpdateLaunchWindowExplanation"), BitmapFontType.ZektonWhiteBoldForParagraphsTight, 13);
        this.AddButton(450, 26, Language.Current.GetValue("UpdateLaunchDownload"), (bool a) =>
        {
            Game.Instance.StartUpdateProcess();
        });

        this.AddButton(450, 26, Language.Current.GetValue("UpdateLaunchUpdater"), delegate (bool a)
        {
            // Refreshes the updater variables again at click time, so the launch uses current
            // values rather than those set when the window opened.
            Game.Instance.SetUpdaterVariables();
            Game.Instance.RunExternalUpdater(true);
        }).SetMouseoverDelegate(delegate
        {
            // Built on each mouseover, so the tooltip reflects the updater file and arguments as
            // they stand at that moment.
            ZenmevelGUIManager.Instance.AddLineToNextTooltip(Language.Current.GetValue("UpdatePackageMessage1") + Game.Instance.UpdaterFile + Game.Instance.UpdaterArguments + "\n\n" + Language.Current.GetValue("UpdatePackageMessage2"), TooltipLinePriorityType.Normal);
        });

        this.AddButton(450, 26, Language.Current.GetValue("Cancel"), delegate (bool a)
        {
            MainMenu.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        
        this.SetFromControls();
        this.CenterWindow();
    }
}
