/*
 * Shows a paged, sortable and filterable list of internet game servers and lets the player connect
 * to one. A request goes out with the current page, filters and sort order. Its callback parses
 * the reply into ServerEntryList, rebuilds the grid from it and sets the status message. The
 * request-pending flag blocks filters, retry and paging while a reply is outstanding, and makes
 * the status label blink. Every change of filter or sort restarts from page 0, while Previous and
 * Next move by one page.
 */
using System;
using System.Collections.Generic;
using System.Net;
using UnityEngine;

/// <summary>
/// This window contains the UI for finding a multiplayer game online.
/// </summary>
public class FindInternetGames : AbstractZenmevelWindow {
    /// <summary>
    /// Single shared instance. The constructor is private, so all access goes through this field.
    /// </summary>
    public static FindInternetGames Instance = new FindInternetGames();

    /// <summary>
    /// This is the page size, used to decide whether a Next page can exist and to compute the shown
    /// range. It is also passed as the pixel width of the Connect column and of the spacer label
    /// below the grid, so changing it changes that layout too.
    /// </summary>
    private const int MAX_HOSTS_PER_PAGE = 100;

    private FindInternetGames() { }

    /// <summary>
    /// Set once in SubclassInit. It selects grid width 730 instead of 910 and font size 11 instead
    /// of 14.
    /// </summary>
    private bool TryingToDisplayOnNarrowResolution = false;
    private ZenmevelLabel lblMessage = null;
    /// <summary>
    /// Entries for the current page only. StartDiscovery clears it and the web-service callback
    /// fills it. Its count drives Next visibility, the range label and the status message.
    /// </summary>
    private List<ServerEntryForFindInternetGames> ServerEntryList = new List<ServerEntryForFindInternetGames>();
    private ZenmevelGrid hostListGrid = null;
    private DateTime lastColorChangeTime = DateTime.Now;
    private ZenmevelButton pagingPreviousButton = null;
    private ZenmevelButton pagingNextButton = null;
    private ZenmevelLabel pagingStatusLabel = null;
    private ZenmevelToggle excludeRecordsWithNoRoomToggle = null;
    private ZenmevelToggle excludeRecordsWithDifferentVersionToggle = null;
    private ZenmevelTextbox serverNameFilterTextbox = null;
    /// <summary>
    /// The sort state sent with every request. SubclassPreShow resets it, and header clicks change
    /// it.
    /// </summary>
    private HostAdvertisementSortOption LastSortOption = HostAdvertisementSortOption.None;
    private Boolean LastSortUsingDescending = false;
    /// <summary>
    /// Localized yes/no texts, loaded lazily on the first grid refresh.
    /// </summary>
    private String gridCellYes = null;
    private String gridCellNo = null;
    private Color yesColor = ColorMath.LightGreen;
    private Color noColor = ColorMath.LightOrange;
    /// <summary>
    /// Set just before a request is sent and cleared in its callback. While true, the toggles, Try
    /// Again and paging ignore input, and SubclassPreRender blinks the message label.
    /// </summary>
    private Boolean GetInternetServersWaitingOnResult = false;
    /// <summary>
    /// Zero-based page of the latest request. Previous and Next step from it, and the range label
    /// multiplies it by the page size.
    /// </summary>
    private int GetInternetServersLastPageToLoad = 0;

    protected override void SubclassReinitializeForNewGame() { }

    protected override void SubclassInit() {
        int desiredWidth = 910;
        // For example, ActualWidth 960 is below 910 + 70 = 980, so the narrow layout is used.
        TryingToDisplayOnNarrowResolution = Game.Instance.ActualWidth < desiredWidth + 70;

        this.ToolbarText = Language.Current.GetValue("MultiplayerMenuFindInternet");

        this.lblMessage = AddLabel(400, 26, "");

        this.hostListGrid = AddZenmevelGrid(TryingToDisplayOnNarrowResolution ? 730 : desiredWidth, 300);
        {
            // The header is row 0. ClearHostListGrid clears from row 1, so the headers survive
            // every refresh.
            ZenmevelGridRow headerRow = hostListGrid.AddRow();
            headerRow.MinimumHeight = 20;
            headerRow.MaximumHeight = 60;
            AddHostListGridColumn(headerRow, "HostAdvertisement_Connect", HostAdvertisementSortOption.None, MAX_HOSTS_PER_PAGE);
            AddHostListGridColumn(headerRow, "HostAdvertisement_ServerName", HostAdvertisementSortOption.ServerName, 200);
            AddHostListGridColumn(headerRow, "HostAdvertisement_Players", HostAdvertisementSortOption.NumberOfConnectedPlayers, 80);
            AddHostListGridColumn(headerRow, "HostAdvertisement_TotalPlayerAccounts", HostAdvertisementSortOption.NumberOfPlayerAccounts, 80);
            AddHostListGridColumn(headerRow, "HostAdvertisement_TurnNumber", HostAdvertisementSortOption.TurnNumber, 80);
            AddHostListGridColumn(headerRow, "HostAdvertisement_Version", HostAdvertisementSortOption.GameVersion, 80);
        }

        AddLabel(MAX_HOSTS_PER_PAGE, 20, "");

        this.excludeRecordsWithNoRoomToggle = AddToggle(200, 20, Language.Current.GetValue("excludeRecordsWithNoRoomToggle"),
            delegate (bool newValue) {
                // Returning false while a request is pending reports the change as refused.
                // Otherwise a new request is sent.
                if (GetInternetServersWaitingOnResult == true)
                    return false;

                // StopDiscovery only sets the status message. StartDiscovery then clears the list
                // and requests page 0, because the new filter changes which records fall on each
                // page.
                StopDiscovery();
                StartDiscovery(0);
                return true;
            });

        this.excludeRecordsWithDifferentVersionToggle = AddToggle(200, 20, Language.Current.GetValue("excludeRecordsWithDifferentVersionToggle"),
            delegate (bool newValue) {
                if (GetInternetServersWaitingOnResult == true)
                    return false;

                StopDiscovery();
                StartDiscovery(0);
                return true;
            });

        this.BeginRow();
        {
            this.AddLabel(150, 20, Language.Current.GetValue("ServerNameFilter"));

            this.serverNameFilterTextbox = AddTextbox(200, 26, "");
            // The filter text is read only when GetInternetServers builds a request, so typing
            // alone does not refresh the list.
            serverNameFilterTextbox.MaxTextLength = 20;
        }
        this.EndRow();

        this.BeginRow();
        this.AddButton(80, 26, Language.Current.GetValue("Back"), ProcessClick_Back);
        this.AddLabel(20, 26, "");
        // Repeats the request with the current filters and sort, from page 0, unless a request is
        // pending.
        this.AddButton(80, 26, Language.Current.GetValue("TryAgain"), delegate (Boolean a) {
            if (GetInternetServersWaitingOnResult == false) {
                StopDiscovery();
                StartDiscovery(0);
            }
        });
        this.AddLabel(30, 20, "");
        this.pagingPreviousButton = AddButton(50, 26, Language.Current.GetValue("HostGrid_Previous"), delegate (Boolean a) {
            // Only moves back from a page above 0.
            if (GetInternetServersWaitingOnResult == false && GetInternetServersLastPageToLoad > 0) {
                StopDiscovery();
                StartDiscovery(GetInternetServersLastPageToLoad - 1);
            }
        });
        this.AddLabel(20, 26, "");
        this.pagingNextButton = AddButton(50, 26, Language.Current.GetValue("HostGrid_Next"), delegate (Boolean a) {
            // Next needs a full page (at least 100 entries) as the sign that more may exist, and
            // the page index is capped at Int16.MaxValue.
            if (GetInternetServersWaitingOnResult == false && GetInternetServersLastPageToLoad < Int16.MaxValue && ServerEntryList.Count >= MAX_HOSTS_PER_PAGE) {
                StopDiscovery();
                StartDiscovery(GetInternetServersLastPageToLoad + 1);
            }
        });
        this.EndRow();

        this.pagingStatusLabel = AddLabel(200, 26, "");

        this.SetFromControls();
        CenterWindow();
    }

    /// <summary>
    /// Adds a header cell and a matching fixed-width column, with minimum and maximum both equal to
    /// Width. For sortable columns, the header click sets the sort. Clicking the same column again
    /// flips between ascending and descending, and clicking a different column starts ascending.
    /// For example, clicking Players twice sorts by connected players descending. Each click
    /// restarts from page 0.
    /// </summary>
    private ZenmevelGridColumnDefinition AddHostListGridColumn(ZenmevelGridRow HeaderRow, String ColumnHeadLabelLocaKey,
        HostAdvertisementSortOption SortOption, int Width) {

        // Uses the same narrow/normal font size as the data rows.
        ZenmevelGridCell cell = HeaderRow.AddCell(Language.Current.GetValue(ColumnHeadLabelLocaKey), BitmapFontType.ZektonWhiteBold, TryingToDisplayOnNarrowResolution ? 11 : 14);
        cell.ForegoundColor = ColorMath.LightYellow;
        cell.BackgroundColor = Color.black;

        ZenmevelGridColumnDefinition columnDef = HeaderRow.Table.AddColumn();
        columnDef.MinimumWidth = Width;
        columnDef.MaximumWidth = Width;
        columnDef.PaddingWidth = 10;

        if (SortOption != HostAdvertisementSortOption.None) {
            cell.ClickDelegate = delegate (bool a) {
                if (LastSortOption == SortOption) LastSortUsingDescending = !this.LastSortUsingDescending;
                else                              this.LastSortUsingDescending = false;

                this.LastSortOption = SortOption;
                StopDiscovery();
                StartDiscovery(0);
            };
        }

        return columnDef;
    }

    /// <summary>
    /// Clears all data rows but keeps the header row. It also hides the paging controls until
    /// RefreshHostListGridFromData decides which to show.
    /// </summary>
    private void ClearHostListGrid() {
        hostListGrid.ClearRowCellContents(1, true);

        pagingStatusLabel.IsVisible = false;
        pagingNextButton.IsVisible = false;
        pagingPreviousButton.IsVisible = false;
    }

    /// <summary>
    /// Rebuilds one grid row per entry in ServerEntryList. Each row first gets a blank cell for
    /// every column. The cells are then filled in the same order the header columns were added, so
    /// any new column must be added in both places.
    /// </summary>
    private void RefreshHostListGridFromData() {
        ClearHostListGrid();

        // we need to use less space if we don't have room to display everything
        int FontSizeToDisplay = TryingToDisplayOnNarrowResolution ? 11 : 14;

        if (gridCellYes == null || gridCellNo == null) {
            gridCellYes = Language.Current.GetValue("HostListGridCellYes");
            gridCellNo = Language.Current.GetValue("HostListGridCellNo");
        }

        for (int i = 0; i < ServerEntryList.Count; i++) {
            ZenmevelGridRow row = hostListGrid.AddRow();
            row.MinimumHeight = 20;
            row.MaximumHeight = 200;
            for (int j = 0; j < hostListGrid.ColumnDefinitions.Count; j++)
                row.AddCell("", BitmapFontType.ZektonWhiteBold, FontSizeToDisplay);

            // Copying the entry into a per-iteration local lets each Connect delegate keep its own
            // row's entry, rather than reading the loop index after the loop ends.
            ServerEntryForFindInternetGames entryForDelegate = ServerEntryList[i];
            Int32 cellIndex = 0;

            row.Cells[cellIndex].Text = Language.Current.GetValue("Connect");
            // Checks run in this order: no entry, same public IP marker, version mismatch, then
            // full server. Only when all of these pass does it connect.
            row.Cells[cellIndex++].ClickDelegate = delegate (bool a) {
                if (entryForDelegate == null) {
                    Popup.Instance.Show(Language.Current.GetValue("NoServerSelected"), Language.Current.GetValue("MustSelectServer"), false, OptOutType.None);
                }
                else if (entryForDelegate.ServerName == "HadSamePublicIP") {
                    Popup.Instance.Show(Language.Current.GetValue("CannotConnectToServer"), Language.Current.GetValue("CannotConnectToServer_HadSamePublicIP"), false, OptOutType.None);
                }
                else if (entryForDelegate.GameVersion != Game._GameVersion) {
                    Popup.Instance.Show(Language.Current.GetValue("CannotConnectToServer"), Language.Current.GetValue("CannotConnectToServer_GameVersionMismatch"), false, OptOutType.None);
                }
                else if (entryForDelegate.CurrentConnectedPlayers >= entryForDelegate.MaxConnectedPlayers) {
                    Popup.Instance.Show(Language.Current.GetValue("CannotConnectToServer"), Language.Current.GetValue("CannotConnectToServer_ServerIsFull"), false, OptOutType.None);
                }
                else {
                    // Sets the final status message before the connection status window takes
                    // over.
                    StopDiscovery();
                    
                    ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;

                    int port = entryForDelegate.PortNumber;
                    // A negative advertised port falls back to the locally configured network
                    // port.
                    if (port < 0)
                        port = Game.Instance.GameSettings.NetworkPort;

                    NetworkClientWrapper.Instance.ConnectClient(entryForDelegate.ServerName, port);
                }
            };

            row.Cells[cellIndex++].Text = entryForDelegate.ServerMessage;
            row.Cells[cellIndex++].Text = entryForDelegate.CurrentConnectedPlayers.ToString() + "/" + entryForDelegate.MaxConnectedPlayers.ToString();
            row.Cells[cellIndex++].Text = entryForDelegate.TotalPlayerAccounts.ToString();
            row.Cells[cellIndex++].Text = entryForDelegate.TurnNumber.ToString();
            // The version is shown as its integer value divided by 1000 with three decimals. For
            // example, 1234 becomes "1.234".
            row.Cells[cellIndex++].Text = ((int)entryForDelegate.GameVersion / 1000f).ToString("0.000");
        }

        if (ServerEntryList.Count > 0) {
            pagingStatusLabel.IsVisible = true;
            // Next appears only when the page is full, matching the check in the Next button.
            pagingNextButton.IsVisible = (ServerEntryList.Count >= MAX_HOSTS_PER_PAGE);
            pagingPreviousButton.IsVisible = (GetInternetServersLastPageToLoad > 0);

            // The range is zero-based at the start. For example, page 2 with 37 entries gives
            // start 200 and end 237.
            int start = GetInternetServersLastPageToLoad * MAX_HOSTS_PER_PAGE;
            int end = start + ServerEntryList.Count;
            pagingStatusLabel.SetText(Language.Current.GetValue("HostGridShowing") + " " + start.ToString()
                + " " + Language.Current.GetValue("HostGridThrough") + " " + end.ToString(), pagingStatusLabel.FontType, 13);
        }
        else {
            pagingStatusLabel.IsVisible = false;
            pagingNextButton.IsVisible = false;
            pagingPreviousButton.IsVisible = false;
        }
    }

    /// <summary>
    /// The text shows the server's own value. The colour is green when it matches the local value
    /// and orange when it differs.
    /// </summary>
    private void AssignYesNoTextAndColorToCell(ZenmevelGridCell Cell, bool TheirValue, bool MyValue) {
        Cell.Text = (TheirValue ? gridCellYes : gridCellNo);
        Cell.ForegoundColor = (TheirValue == MyValue ? yesColor : noColor);
    }

    /// <summary>
    /// While a request is pending, the message label switches between AlmostWhite and LightYellow
    /// at most every 500 ms. Otherwise it is held at AlmostWhite. It always returns true.
    /// </summary>
    protected override bool SubclassPreRender() {
        if (GetInternetServersWaitingOnResult == true) {
            if ((DateTime.Now - lastColorChangeTime).TotalMilliseconds > 500) {
                lastColorChangeTime = DateTime.Now;

                if (lblMessage.InnerColor == ColorMath.AlmostWhite)
                    lblMessage.InnerColor = ColorMath.LightYellow;
                else
                    lblMessage.InnerColor = ColorMath.AlmostWhite;
            }
        }
        else {
            lblMessage.InnerColor = ColorMath.AlmostWhite;
        }
        return true;
    }

    /// <summary>
    /// Each time the window is shown, the sort is reset and page 0 is requested. The paging
    /// controls are then right-aligned with 10 px gaps. For example, with a window width of 950 and
    /// buttons 50 wide, Next sits at x 890 and Previous at x 830.
    /// </summary>
    protected override void SubclassPreShow() {
        LastSortOption = HostAdvertisementSortOption.None;
        LastSortUsingDescending = false;
        StartDiscovery(0);

        pagingNextButton.childBounds.x = this.Bounds.width - 10 - pagingNextButton.childBounds.width;
        pagingPreviousButton.childBounds.x = pagingNextButton.childBounds.xMin - 10 - pagingPreviousButton.childBounds.width;

        pagingStatusLabel.childBounds.x = this.Bounds.width - 10 - pagingStatusLabel.childBounds.width;
    }

    private void ProcessClick_Back (Boolean WasRightClick) {
        // Hides every window and then flags the multiplayer window to draw on the next frame.
        ZenmevelGUIManager.Instance.HideAllWindows();
        MultiplayerWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
    }

    /// <summary>
    /// Empties the grid and the list before requesting, so the old page is never shown alongside
    /// the new one.
    /// </summary>
    public void StartDiscovery(int StartingGridPage) {
        ClearHostListGrid();
        ServerEntryList.Clear();

        lblMessage.SetText(Language.Current.GetValue("FindingInternetServers"), BitmapFontType.ZektonWhiteBold, 13);

        GetInternetServers(StartingGridPage);
    }
    /// <summary>
    /// Does not cancel a request. It only sets the status message from the current list: red "none
    /// found" when the list is empty, otherwise "search complete".
    /// </summary>
    public void StopDiscovery() {
        if (ServerEntryList.Count == 0) {
            lblMessage.SetText(Language.Current.GetValue("NoServersFound"), BitmapFontType.ZektonWhiteBold, 13);
            lblMessage.InnerColor = ColorMath.LightRed;
        }
        else {
            lblMessage.SetText(Language.Current.GetValue("SearchComplete"), BitmapFontType.ZektonWhiteBold, 13);
            lblMessage.InnerColor = ColorMath.AlmostWhite;
        }
    }

    /// <summary>
    /// Records the page and sets the pending flag before sending. This way the paging buttons, the
    /// range label and the blinking all refer to this request.
    /// </summary>
    private void GetInternetServers(int PageToLoad) {
        GetInternetServersLastPageToLoad = PageToLoad;
        GetInternetServersWaitingOnResult = true;

        List<Pair<string, string>> valuesToPass = new List<Pair<string, string>>();
        valuesToPass.Add(Pair<String, String>.Create("StartingPage", PageToLoad.ToString()));
        valuesToPass.Add(Pair<String, String>.Create("ExcludeRecordsWithNoRoom", Configuration.WriteBool(excludeRecordsWithNoRoomToggle.GetIsOn())));
        valuesToPass.Add(Pair<String, String>.Create("ExcludeRecordsWithDifferentVersion", Configuration.WriteBool(excludeRecordsWithDifferentVersionToggle.GetIsOn())));
        valuesToPass.Add(Pair<String, String>.Create("ExcludeServerNamesNotContaining", serverNameFilterTextbox.GetText()));
        valuesToPass.Add(Pair<String, String>.Create("SortOption", LastSortOption.ToString()));
        valuesToPass.Add(Pair<String, String>.Create("SortUsingDescending", Configuration.WriteBool(LastSortUsingDescending)));
        // With latency simulation on, the request also carries a development-test flag.
        if (Game.Instance.GameSettings.SimulateLatency)
            valuesToPass.Add(Pair<String, String>.Create("IsDevelopmentTest", Configuration.WriteBool(true)));

        ZenmevelWebServices.Instance.InvokeWebService("BionicGetRecentHostAdvertisements", valuesToPass,
            delegate (String ResultData) {
                // The reply holds one server per line, with fields separated by '|'. In order, the
                // fields are: address, version, current players, max players, accounts, turn,
                // message and port. Lines with 10 or fewer fields are skipped, such as a trailing
                // empty line. A line that fails to parse is logged and skipped, and the other
                // lines are still added.
                lock (hostListGrid) {
                    ClearHostListGrid();

                    String[] results = ResultData.Split('\n');
                    foreach (String UniqueData in results) {
                        String[] unmungedData = UniqueData.Split('|');
                        if (unmungedData.Length > 10) {
                            try {
                                String ipAddressFromSplit;
                                if (unmungedData[0] == "SamePublicIPAsRequestor")
                                    ipAddressFromSplit = "HadSamePublicIP";
                                else
                                    ipAddressFromSplit = (new IPAddress((Int64)unchecked((UInt32)Convert.ToInt32(unmungedData[0])))).ToString();

                                GameVersion gameVersion = (GameVersion)Convert.ToInt16(unmungedData[1]);
                                short currPlayers = Convert.ToInt16(unmungedData[2]);
                                short maxPlayers = Convert.ToInt16(unmungedData[3]);
                                int totalPlayerAccounts = Convert.ToInt32(unmungedData[4]);
                                int turnNumber = Convert.ToInt32(unmungedData[5]);
                                String serverMessage = unmungedData[6];
                                int dataPort = Convert.ToInt32(unmungedData[7]);

                                // Plays one sound for each successfully parsed server.
                                Game.Instance.PlaySound("CivilizationLevelUp", SoundType.Interface);
                                
                                ServerEntryList.Add(new ServerEntryForFindInternetGames(ipAddressFromSplit, serverMessage, gameVersion,
                                        currPlayers, maxPlayers, totalPlayerAccounts, turnNumber, dataPort));
                            } catch (Exception ex) {
                                ZenmevelDebugging.ZenmevelDebugLog("Was Unable to parse this line as a server ad due to error; line: " + Environment.NewLine + UniqueData + Environment.NewLine + "error:" + ex.Message, Verbosity.Displayed);
                            }
                        } else {
                            //the last line in the data is just empty space
                        }
                    }//for each line in the results
                }
                // The flag is cleared before the refresh, so the paging controls and blinking see
                // the request as finished.
                GetInternetServersWaitingOnResult = false;

                RefreshHostListGridFromData();
                StopDiscovery();
            }
            );
    }
}

/// <summary>
/// Plain data for one advertised server. ServerName holds either a dotted IP address or the
/// same-public-IP marker, and the Connect button passes it straight to the network client.
/// </summary>
public class ServerEntryForFindInternetGames {
    public string ServerName; // the server's address
    public string ServerMessage; // the MOTD of the server 
    public GameVersion GameVersion; // the game version the server runs
    public short CurrentConnectedPlayers; // the number of players currently connected
    public short MaxConnectedPlayers; // the number players the server can have
    public int TotalPlayerAccounts; // the sum of all player accounts for this server
    public int TurnNumber; // what turn the game is on
    /// <summary>
    /// Not set by the constructor, so it keeps its default value of 0.
    /// </summary>
    public int TotalNumberOfUnlocks;
    public int PortNumber;

    public ServerEntryForFindInternetGames(string ServerName, string ServerMessage, GameVersion GameVersion, short CurrentConnectedPlayers, short MaxConnectedPlayers, int TotalPlayerAccounts, int TurnNumber, int PortNumber) {
        this.ServerName = ServerName;
        this.ServerMessage = ServerMessage;
        this.GameVersion = GameVersion;
        this.CurrentConnectedPlayers = CurrentConnectedPlayers;
        this.MaxConnectedPlayers = MaxConnectedPlayers;
        this.TotalPlayerAccounts = TotalPlayerAccounts;
        this.TurnNumber = TurnNumber;
        this.PortNumber = PortNumber;
    }

    public override int GetHashCode() {
        // Defers to object's default hash, so equality stays by reference.
        return base.GetHashCode();
    }
    /// <summary>
    /// Shown text is the address followed by the server message.
    /// </summary>
    public override string ToString() {
        return this.ServerName + " " + this.ServerMessage;
    }
}
