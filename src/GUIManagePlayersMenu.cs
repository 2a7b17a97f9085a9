/*
 * Lets the host rename or kick player accounts through a fixed grid of rows, where row i always
 * stands for World.Instance.AllPlayerAccounts[i]. SubclassInit builds the rows once, and
 * SubclassPreShow refreshes their text and visibility from the current accounts each time the
 * window opens. Save checks every entered name first, then queues one RenamePlayer ability for
 * each changed, disconnected account. Each kick goes through a confirm popup that hides this
 * window while it is up and brings it back on cancel. On a multiplayer client the window closes
 * itself every frame.
 */
using System;
using System.Collections.Generic;

public class ManagePlayersMenu : AbstractZenmevelWindow
{
    /// <summary>
    /// Holds one entry per row built in SubclassInit. A row's list index is also the account index
    /// used by Save, SubclassPreShow and that row's kick handler.
    /// </summary>
    private readonly List<ManagePlayersLineItem> lineItems = new List<ManagePlayersLineItem>();
    /// <summary>
    /// The constructor is private, so the static Instance is the only window. Dragging is turned
    /// off, and the game HUD is suppressed while the window is shown.
    /// </summary>
    private ManagePlayersMenu() : base()
    {
        this.AllowsDragging = false;
        this.SuppressesGameHUD = true;
    }
    protected override void SubclassReinitializeForNewGame()
    {
    }
    protected override void SubclassInit()
    {
        this.AddLabel(300, 20, Language.Current.GetValue("ManagePlayers"));
        this.AddLabel(300, 90, Language.Current.GetValue("ManagePlayersInstructions"));
        // The row count is fixed here from LastMaxConnectedPlayers. Accounts beyond that count
        // never get a row, and spare rows are hidden later in SubclassPreShow.
        for ( int i = 0; i < Game.Instance.GameSettings.LastMaxConnectedPlayers; i++)
        {
            this.BeginRow();
            lineItems.Add(new ManagePlayersLineItem(this, i));
            this.EndRow();
        }
        this.BeginRow();

        // An empty label 76 wide pads the button row on the left.
        this.AddLabel(76, 20, "");
        this.AddButton(100, 40, Language.Current.GetValue("Cancel"), delegate(bool alsoQueue)
        {
            this.ShouldBeDrawnNextGUIFrame = false;
        });
        this.AddButton(100, 40, Language.Current.GetValue("Save"), delegate(bool alsoQueue)
        {
            //Check for dupes and for renamed connected players
            bool foundDupes = false;
            bool foundRenamedConnectedPlayer = false;
            string originalName = "";
            string changedName = "";
            Dictionary<string, bool> seenNames = new Dictionary<string, bool>();
            // Both Save loops stop at the shorter of the row list and the account list, so hidden
            // spare rows are never read. Every row's text counts toward duplicates, even rows left
            // unchanged. For example, two rows that both read "Ann" set foundDupes.
            for (int i = 0; i < this.lineItems.Count && i < World.Instance.AllPlayerAccounts.Count; i++)
            {
                PlayerAccount account = World.Instance.AllPlayerAccounts[i];
                ManagePlayersLineItem line = this.lineItems[i];

                string enteredName = line.NameTextbox.GetText();
                if (seenNames.ContainsKey(enteredName)) foundDupes = true;
                seenNames[line.NameTextbox.GetText()] = true;

                //they can't be renaming a player that is connected
                if (foundRenamedConnectedPlayer || account.Username == enteredName || !account.DoNotReferenceOnClient_IsConnected)
                    continue;

                // Only the first renamed connected account is recorded for the popup. Later ones
                // are skipped by the foundRenamedConnectedPlayer test, but their names were still
                // checked for duplicates above.
                foundRenamedConnectedPlayer = true;
                originalName = account.Username;
                changedName = enteredName;
                // The textbox is put back to the stored username, so pressing Save again does not
                // trip over the same connected rename.
                line.NameTextbox.SetText(account.Username);
            }
            // Duplicates take priority over the connected-rename message. In either error case the
            // window stays open and no rename is queued.
            if (foundDupes)
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue("ManagePlayers_DupeNamesHeader"),
                    Language.Current.GetValue("ManagePlayers_DupeNamesText"));
            } else if (foundRenamedConnectedPlayer)
            {
                Game.Instance.ShowModelessPopup(Language.Current.GetValue("ManagePlayers_TriedToRenameConnectedPlayerHeader"),
                    String.Format(Language.Current.GetValue("ManagePlayers_TriedToRenameConnectedPlayerText"),
                    originalName, changedName));
            } else
            {
                for (int i = 0; i < this.lineItems.Count && i < World.Instance.AllPlayerAccounts.Count; i++)
                {
                    PlayerAccount account = World.Instance.AllPlayerAccounts[i];
                    ManagePlayersLineItem line = this.lineItems[i];

                    //they can't be renaming a player that is connected
                    if (account.DoNotReferenceOnClient_IsConnected)
                        continue;

                        string newName = line.NameTextbox.GetText();
                    if (newName == account.Username)
                        continue;

                    // Each changed name becomes its own queued RenamePlayer ability. The ability
                    // is keyed by the account's primary key, and nothing is renamed directly here.
                    QueuedAbilityUse ability = QueuedAbilityUse.Create(AbilityType.RenamePlayer);
                    ability.TargetPlayerAccountID = account.PlayerPrimaryKeyID;
                    ability.StringValueToActOn = newName;
                    Game.Instance.QueueAbilityUse(ability);
                }
                this.ShouldBeDrawnNextGUIFrame = false;
            }
        });
        this.EndRow();
        this.SetFromControls();
    }
    public override void PerformPreGUILogic()
    {
        // This runs before each GUI pass, so the window cannot stay open on a multiplayer client.
        if (Game.Instance.ProcessMode == ProcessMode.MultiplayerClient)
            this.ShouldBeDrawnNextGUIFrame = false;
    }
    protected override void SubclassPreShow()
    {
        for (int i = 0; i < this.lineItems.Count; i++)
        {
            ManagePlayersLineItem line = this.lineItems[i];
            // Rows at or past the account count are hidden and disabled. For example, with 3
            // accounts and 8 rows, rows 3 to 7 disappear.
            bool showLine = (i < World.Instance.AllPlayerAccounts.Count);
            line.NameTextbox.IsEnabled = line.NameTextbox.IsVisible = showLine;
            line.KickButton.IsEnabled = line.KickButton.IsVisible = showLine;
            if (showLine)
            {
                PlayerAccount account = World.Instance.AllPlayerAccounts[i];
                line.NameTextbox.SetText(account.Username);
                line.NameTextbox.IsEnabled = !account.DoNotReferenceOnClient_IsConnected;
                // This overrides the visibility set just above. The kick button shows only for
                // connected accounts other than the local player's own.
                line.KickButton.IsEnabled = line.KickButton.IsVisible =
                    account.DoNotReferenceOnClient_IsConnected && account.PlayerPrimaryKeyID != Game.Instance.LocalPlayerAccount.PlayerPrimaryKeyID;
            }
        }
    }
    protected override bool SubclassPreRender()
    {
        this.CenterWindow();

        return base.SubclassPreRender();
    }
    public static ManagePlayersMenu Instance = new ManagePlayersMenu();
}
/// <summary>
/// One row of the grid: a name textbox and a kick button added to the parent window's current row.
/// Index ties the button to the account at that position.
/// </summary>
public class ManagePlayersLineItem
{
    public readonly ZenmevelTextbox NameTextbox;
    public readonly ZenmevelButton KickButton;
    public ManagePlayersLineItem( AbstractZenmevelWindow ParentWindow, int Index )
    {
        this.NameTextbox = null;
        this.KickButton = null;

        this.NameTextbox = ParentWindow.AddTextbox(150, 27, "");
        this.KickButton = ParentWindow.AddButton(150, 26, Language.Current.GetValue("Kick"), delegate (bool alsoQueue)
        {
            // Index is resolved against the account list at click time, so the button acts on
            // whatever account sits at that position now. An out-of-range index or a disconnected
            // account makes the click do nothing.
            if (Index < 0 || Index >= World.Instance.AllPlayerAccounts.Count)
                return;
            PlayerAccount player = World.Instance.AllPlayerAccounts[Index];
            if (!player.DoNotReferenceOnClient_IsConnected)
                return;
            // The window is hidden while the confirmation is up. Confirming kicks the player and
            // leaves the window hidden; cancelling shows it again.
            ParentWindow.ShouldBeDrawnNextGUIFrame = false;

            ConfirmPopup.Instance.Show(Language.Current.GetValue("ConfirmKickHeader"),
                String.Format(Language.Current.GetValue("ConfirmKickContent"), player.Username),
                delegate (bool alsoQueue1)
                {
                    player.KickPlayer(false);
                    ParentWindow.ShouldBeDrawnNextGUIFrame = false;
                },
                delegate (bool alsoQueue2)
                {
                    ParentWindow.ShouldBeDrawnNextGUIFrame = true;
                }
            );
        });
        // Moves the kick button down one unit within its row.
        this.KickButton.childBounds.y += 1.0f;
    }
}
