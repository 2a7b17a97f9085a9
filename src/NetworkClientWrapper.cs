using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

/// <summary>
/// The game's network client: one TCP connection to a host's NetworkServerWrapper, and the UDP
/// broadcast search for hosts on the local network. Connecting never blocks the game; CheckClient
/// and DiscoveryStatusCheck run each frame on the main thread and hand what arrived to the Game
/// and to FindLANGameWindow.
/// </summary>
public class NetworkClientWrapper
{
    public static NetworkClientWrapper Instance = new NetworkClientWrapper();

    /// <summary>
    /// How long a LAN search lasts; the request is sent again each second until then.
    /// </summary>
    private const int DISCOVERY_SECONDS = 10;

    /// <summary>
    /// Set by StartServerDiscovery; FindLANGameWindow clears it to stop the search.
    /// </summary>
    public bool IsDiscovering = false;
    public int LastPort = 0;

    private string lastHost = null;
    private TcpClient connectingClient = null;
    private Task connectTask = null;
    private NetworkMessageConnection connection = null;
    private UdpClient discoveryClient = null;
    private DateTime discoveryStarted = DateTime.Now;
    private int discoverySecondsReported = 0;
    private int messagesSent = 0;
    private int messagesReceived = 0;
    private long charactersSent = 0;
    private long charactersReceived = 0;

    private NetworkClientWrapper()
    {
    }

    public bool IsClientRunning
    {
        get { return this.connection != null || this.connectTask != null; }
    }

    public void ConnectClient( string Host, int Port )
    {
        this.ShutDown( false );
        this.lastHost = Host;
        this.LastPort = Port;
        this.connectingClient = new TcpClient();
        this.connectTask = this.connectingClient.ConnectAsync( Host, Port );
    }

    /// <summary>
    /// Connects again to the host and port of the last ConnectClient.
    /// </summary>
    public void TryReconnect( bool WasRightClick )
    {
        if ( this.lastHost == null )
            return;
        ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame = true;
        this.ConnectClient( this.lastHost, this.LastPort );
    }

    public void CheckClient()
    {
        if ( this.connectTask != null )
        {
            if ( !this.connectTask.IsCompleted )
                return;
            TcpClient client = this.connectingClient;
            Task task = this.connectTask;
            this.connectingClient = null;
            this.connectTask = null;
            if ( task.IsFaulted || task.IsCanceled )
            {
                client.Close();
                Game.Instance.ClientDisconnectedFromServer( task.Exception == null ? "" : task.Exception.GetBaseException().Message );
                return;
            }
            this.connection = new NetworkMessageConnection( client, 0 );
        }
        if ( this.connection == null )
            return;

        NetworkMessageType type;
        string message;
        // A message handler may shut the client down, which ends the loop.
        while ( this.connection != null && this.connection.TryReadMessage( out type, out message ) )
        {
            this.messagesReceived++;
            this.charactersReceived += message.Length;
            Game.Instance.ClientReceivingData( type, message );
        }
        if ( this.connection != null && this.connection.IsClosed )
        {
            string reason = this.connection.CloseReason;
            this.connection = null;
            Game.Instance.ClientDisconnectedFromServer( reason );
        }
    }

    public void SendMessageToServer( NetworkMessageType Type, string Message )
    {
        if ( this.connection == null )
            return;
        this.messagesSent++;
        this.charactersSent += Message.Length;
        this.connection.Send( Type, Message );
    }

    /// <summary>
    /// Drops the connection, or the attempt to connect, at once; the same whether or not the game
    /// is exiting to the OS.
    /// </summary>
    public void ShutDown( bool IsExitingToOS )
    {
        if ( this.connectingClient != null )
            this.connectingClient.Close();
        this.connectingClient = null;
        this.connectTask = null;
        if ( this.connection != null )
            this.connection.Close( "" );
        this.connection = null;
    }

    public void StartServerDiscovery()
    {
        this.CloseDiscovery();
        this.discoveryClient = new UdpClient( 0 );
        this.discoveryClient.EnableBroadcast = true;
        this.IsDiscovering = true;
        this.discoveryStarted = DateTime.Now;
        this.discoverySecondsReported = 0;
        this.SendDiscoveryRequest();
    }

    /// <summary>
    /// Asks every host on the local network, and one on this machine, to answer.
    /// </summary>
    private void SendDiscoveryRequest()
    {
        byte[] request = Encoding.UTF8.GetBytes( NetworkMessageConnection.DiscoveryRequest );
        int port = Game.Instance.GameSettings.NetworkPort;
        try
        {
            this.discoveryClient.Send( request, request.Length, new IPEndPoint( IPAddress.Broadcast, port ) );
        }
        catch ( SocketException ) { }
        try
        {
            this.discoveryClient.Send( request, request.Length, new IPEndPoint( IPAddress.Loopback, port ) );
        }
        catch ( SocketException ) { }
    }

    public void DiscoveryStatusCheck()
    {
        if ( this.discoveryClient == null )
            return;
        if ( !this.IsDiscovering )
        {
            this.CloseDiscovery();
            return;
        }
        while ( this.discoveryClient.Available > 0 )
        {
            IPEndPoint from = new IPEndPoint( IPAddress.Any, 0 );
            byte[] data;
            try
            {
                data = this.discoveryClient.Receive( ref from );
            }
            catch ( SocketException )
            {
                break;
            }
            string text = Encoding.UTF8.GetString( data );
            if ( text.StartsWith( NetworkMessageConnection.DiscoveryResponse ) )
                FindLANGameWindow.Instance.ShowFoundServer( from.Address.ToString(), text.Substring( NetworkMessageConnection.DiscoveryResponse.Length ) );
        }

        int elapsedSeconds = (int)( DateTime.Now - this.discoveryStarted ).TotalSeconds;
        if ( elapsedSeconds >= DISCOVERY_SECONDS )
        {
            FindLANGameWindow.Instance.StopDiscovery();
            this.CloseDiscovery();
        }
        else if ( elapsedSeconds > this.discoverySecondsReported )
        {
            this.discoverySecondsReported = elapsedSeconds;
            FindLANGameWindow.Instance.DiscoveryProgress( elapsedSeconds );
            FindLANGameWindow.Instance.UpdateMessageColor();
            this.SendDiscoveryRequest();
        }
    }

    private void CloseDiscovery()
    {
        if ( this.discoveryClient != null )
            this.discoveryClient.Close();
        this.discoveryClient = null;
    }

    public string GetPerformanceString()
    {
        string state = this.connection != null ? "Connected to " + this.lastHost + ":" + this.LastPort
            : this.connectTask != null ? "Connecting to " + this.lastHost + ":" + this.LastPort
            : "Not connected";
        return state + "\nMessages sent: " + this.messagesSent + " (" + this.charactersSent + " characters)" +
            "\nMessages received: " + this.messagesReceived + " (" + this.charactersReceived + " characters)";
    }
}
