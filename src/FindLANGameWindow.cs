/*
 * A singleton menu window searches the LAN for game hosts through NetworkClientWrapper, lists each
 * host it finds as a selectable IP address, and connects to the chosen one. Each time the window
 * is shown, SubclassPreShow restarts discovery, which empties the list. Outside callers report
 * results through ShowFoundServer and DiscoveryProgress. The Connect button and a double-click
 * both go through HandleActualRequestToConnect, which stops discovery, hands the screen to
 * ConnectionStatusWindow and opens the connection. statusLabel and FoundHostsButtonSet only exist
 * after SubclassInit, so every public method needs init to have run first.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Net;

public class FindLANGameWindow : AbstractZenmevelWindow
{
    /// <summary>
    /// Created eagerly, and the constructor is private, so this is the only instance.
    /// </summary>
    public static FindLANGameWindow Instance = new FindLANGameWindow();

    /// <summary>
    /// Stays null until SubclassInit runs, yet StartDiscovery, StopDiscovery, UpdateMessageColor
    /// and DiscoveryProgress all dereference it.
    /// </summary>
    private ZenmevelLabel statusLabel = null;
    /// <summary>
    /// Items are parsed addresses, and each row's text is the item's ToString, set by the content
    /// delegate in SubclassInit.
    /// </summary>
    private ZenmevelButtonToggleSet<IPAddress> FoundHostsButtonSet = null;

    private FindLANGameWindow()
    {
        // The window cannot be dragged, and SubclassPreRender recenters it before rendering.
        this.AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        AddLabel(512, 256, "").Image = Game.gameLogo;

        this.AddLabel(20, 20, "");
        this.statusLabel = this.AddLabel(400, 20, "");

        // The click handler keeps the selection to a single host, and a double-click also
        // connects.
        this.FoundHostsButtonSet = this.AddButtonToggleSet<IPAddress>(400, 182, ZenmevelSize.Create(400, 26), null,
                                                                delegate (IPAddress Item, bool IsDoubleClick, bool IsRightClick)
                                                                {
                                                                    // If more than one host ended up selected, the
                                                                    // selection collapses to just the clicked host.
                                                                    if (this.FoundHostsButtonSet.SelectedItemCount > 1)
                                                                    {
                                                                        this.FoundHostsButtonSet.ClearSelection();
                                                                        this.FoundHostsButtonSet.AddSelectedItem(Item);
                                                                    }
                                                                    // HandleActualRequestToConnect refuses to connect
                                                                    // with an empty selection, so a double-click first
                                                                    // makes sure the clicked host is selected.
                                                                    if (IsDoubleClick)
                                                                    {
                                                                        if (this.FoundHostsButtonSet.SelectedItemCount == 0)
                                                                        {
                                                                            //If it's a double click and the set currently has 0 selected
                                                                            //items, add this one to the count.
                                                                            this.FoundHostsButtonSet.AddSelectedItem(Item);
                                                                        }
                                                                        HandleActualRequestToConnect();
                                                                    }

                                                                }, delegate (IPAddress Item)
                                                                {
                                                                    ZenmevelGUIContent content = ZenmevelGUIContent.GetNextFree();
                                                                    // The row shows the address in text form, for
                                                                    // example 10.0.0.2.
                                                                    content.Text = Item.ToString();
                                                                    return content;
                                                                });
        // The list starts empty, and StartDiscovery clears it again on every show.
        this.ClearServers();



        AddLabel(20, 20, "");
        BeginRow();
        // Back stops discovery, which writes the final status text, then hands display to
        // MultiplayerWindow.
        AddButton(98, 26, Language.Current.GetValue("Back"), delegate
        {
            StopDiscovery();
            ShouldBeDrawnNextGUIFrame = false;
            MultiplayerWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        // StopDiscovery writes a final status, but StartDiscovery replaces it straight away and
        // empties the host list.
        AddButton(98, 26, Language.Current.GetValue("TryAgain"), delegate
        {
            StopDiscovery();
            StartDiscovery();
        });
        AddButton(98, 26, Language.Current.GetValue("Connect"), (a) => { HandleActualRequestToConnect(); });
        EndRow();
        SetFromControls();
    } //SubclassInit

    protected override void SubclassPreShow()
    {
        // Every time the window is shown, a fresh search starts and earlier results are dropped.
        StartDiscovery();
    } //SubclassPreShow

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return true;
    }


    public void StartDiscovery()
    {
        // The list is emptied first, so the duplicate check in ShowFoundServer only compares hosts
        // from this run.
        ClearServers();
        statusLabel.SetText(Language.Current.GetValue("FindingLANServers"));
        NetworkClientWrapper.Instance.StartServerDiscovery();
        // Each start flips the colour: after a red NoServersFound status the label turns black,
        // and after a black SearchComplete status it turns dark green.
        UpdateMessageColor();
    }
    public void StopDiscovery()
    {
        // The final status depends only on whether any host reached the list, not on how long the
        // search ran.
        if (FoundHostsButtonSet.GetItems().Count == 0)
        {
            statusLabel.SetText(Language.Current.GetValue("NoServersFound"));
            statusLabel.InnerColor = ColorMath.Red;
        }
        else
        {
            statusLabel.SetText(Language.Current.GetValue("SearchComplete"));
            statusLabel.InnerColor = ColorMath.Black;
        }
        // Stopping only clears the wrapper's IsDiscovering flag; no other network call is made
        // here.
        NetworkClientWrapper.Instance.IsDiscovering = false;
    }
    public void UpdateMessageColor()
    {
        // Any colour other than black, including the red set by StopDiscovery, becomes black.
        if (statusLabel.InnerColor == ColorMath.Black)
            statusLabel.InnerColor = ColorMath.DarkGreen;
        else
            statusLabel.InnerColor = ColorMath.Black;
    }
    public void DiscoveryProgress(int ElapsedSeconds)
    {
        // Appends the elapsed seconds to the localized text, for example "<FindingLANServers text>
        // (5)".
        statusLabel.SetText(Language.Current.GetValue("FindingLANServers") + " (" + ElapsedSeconds + ")");
    }

    public void ClearServers()
    {
        this.FoundHostsButtonSet.ClearItems();
    }
    public void ShowFoundServer(string Server, string ServerMessage)
    {
        // Duplicates are spotted by comparing text, so a host is skipped only when Server matches
        // a stored address's ToString exactly.
        foreach (IPAddress inIP in this.FoundHostsButtonSet.GetItems())
        {
            if (Server == inIP.ToString()) return; //They just reported it more than once
        }

        // The sound plays only for hosts that are new to this run.
        Game.Instance.PlaySound("WinMission", SoundType.Interface);

        // IPAddress.Parse throws FormatException for text that is not an address, so Server must
        // be a valid address string.
        IPAddress foundIP = IPAddress.Parse(Server);

        this.FoundHostsButtonSet.AddItem(foundIP);
        // The first host found is selected automatically, so Connect works without a click; later
        // hosts leave the selection alone.
        if (this.FoundHostsButtonSet.GetItems().Count == 1)
        {
            this.FoundHostsButtonSet.ClearSelection();
            this.FoundHostsButtonSet.AddSelectedItem(foundIP);
        }
    }
    private void HandleActualRequestToConnect()
    {
        // With nothing selected, a popup explains why and the window stays open.
        if (FoundHostsButtonSet.SelectedItemCount == 0)
        {
            Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoServerSelected"), Language.Current.GetValue("MustSelectServer"));
            return;
        }
        // The selected items are copied into a list so the first one can be taken by index.
        List<IPAddress> targetList = new List<IPAddress>();
        targetList.AddRange(FoundHostsButtonSet.GetSelectedItems());

        IPAddress target = targetList[0];
        if (target == null) return;

        // Discovery is stopped before this window hides, then ConnectionStatusWindow is shown, and
        // only then does the client connect on the port from GameSettings.
        StopDiscovery();
        ShouldBeDrawnNextGUIFrame = false;
        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        NetworkClientWrapper.Instance.ConnectClient(target.ToString(), Game.Instance.GameSettings.NetworkPort);
    }
} //FindLANGameWindow
