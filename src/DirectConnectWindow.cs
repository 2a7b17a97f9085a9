using UnityEngine;

/// <summary>
/// Window where the user types a host's address and connects to it on the configured network
/// port. A single shared instance is reached through Instance.
/// </summary>
public class DirectConnectWindow : AbstractZenmevelWindow
{
    public static DirectConnectWindow Instance = new DirectConnectWindow();

    private ZenmevelTextbox txtHostAddress = null;

    private DirectConnectWindow()
    {
        this.AllowsDragging = false;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        ToolbarText = Language.Current.GetValue("MainMen_btnMultiPlayerServerDirectConnect");

        AddLabel(400, 20, Language.Current.GetValue("DirectConnect_HostAddress"));
        this.txtHostAddress = AddTextbox(400, 26, "");
        this.txtHostAddress.ShouldAlwaysBecomeActiveTextboxWhenVisible = true;

        AddLabel(20, 20, "");
        BeginRow();
        AddButton(98, 26, Language.Current.GetValue("Back"), delegate
        {
            ShouldBeDrawnNextGUIFrame = false;
            MultiplayerWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        });
        AddButton(98, 26, Language.Current.GetValue("Connect"), (a) => { HandleActualRequestToConnect(); });
        EndRow();
        SetFromControls();
    }

    protected override bool SubclassPreRender()
    {
        CenterWindow();
        return true;
    }

    private void HandleActualRequestToConnect()
    {
        string host = this.txtHostAddress.GetText().Trim();
        if (host == "")
        {
            Game.Instance.ShowModelessPopup(Language.Current.GetValue("NoServerSelected"), Language.Current.GetValue("MustSelectServer"));
            return;
        }

        // The connection status window takes over the screen while the client connects.
        ShouldBeDrawnNextGUIFrame = false;
        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        NetworkClientWrapper.Instance.ConnectClient(host, Game.Instance.GameSettings.NetworkPort);
    }
}
