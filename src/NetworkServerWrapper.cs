using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// The game's network host: a TCP listener on GameSettings.NetworkPort for the clients'
/// NetworkClientWrapper connections, and a UDP socket on the same port that answers their LAN
/// host search. CheckServer runs each frame on the main thread and hands what arrived to the
/// Game. Each connection gets its own index, never reused while the server runs.
/// </summary>
public class NetworkServerWrapper
{
    public static NetworkServerWrapper Instance = new NetworkServerWrapper();

    private TcpListener listener = null;
    private UdpClient discoveryListener = null;
    private readonly List<NetworkMessageConnection> connections = new List<NetworkMessageConnection>();
    private int nextConnectionIndex = 0;
    private int messagesSent = 0;
    private int messagesReceived = 0;
    private long charactersSent = 0;
    private long charactersReceived = 0;

    private NetworkServerWrapper()
    {
    }

    public bool IsServerRunning
    {
        get { return this.listener != null; }
    }

    public void StartServer()
    {
        int port = Game.Instance.GameSettings.NetworkPort;
        try
        {
            this.listener = new TcpListener( IPAddress.Any, port );
            this.listener.Start();
            this.discoveryListener = new UdpClient( port );
        }
        catch ( SocketException e )
        {
            this.ShutDown( false );
            ZenmevelGUIManager.Instance.AddLocalMessage( e.Message, ColorMath.LightRed );
        }
    }

    public void CheckServer()
    {
        if ( this.listener == null )
            return;

        while ( this.listener != null && this.listener.Pending() )
        {
            NetworkMessageConnection newConnection = new NetworkMessageConnection( this.listener.AcceptTcpClient(), this.nextConnectionIndex++ );
            this.connections.Add( newConnection );
            // Each new client is asked who it is; its answer is the login that ServerReceivingData
            // checks.
            this.Send( newConnection, NetworkMessageType.C_ReceiveRequestForCustomerID, "" );
        }

        NetworkMessageType type;
        string message;
        // A message handler may send to, or shut down, any connection, so the list is read by
        // index and the closed ones are taken out afterwards.
        for ( int i = 0; i < this.connections.Count; i++ )
        {
            NetworkMessageConnection connection = this.connections[i];
            while ( connection.TryReadMessage( out type, out message ) )
            {
                this.messagesReceived++;
                this.charactersReceived += message.Length;
                Game.Instance.ServerReceivingData( connection.ConnectionIndex, type, message );
            }
        }
        for ( int i = this.connections.Count - 1; i >= 0; i-- )
        {
            if ( !this.connections[i].IsClosed )
                continue;
            int connectionIndex = this.connections[i].ConnectionIndex;
            this.connections.RemoveAt( i );
            // The transport knows no player number; the game finds the account by connection.
            Game.Instance.ServerHasDisconnectedClient( -1, connectionIndex );
        }

        while ( this.discoveryListener != null && this.discoveryListener.Available > 0 )
        {
            IPEndPoint from = new IPEndPoint( IPAddress.Any, 0 );
            byte[] data;
            try
            {
                data = this.discoveryListener.Receive( ref from );
            }
            catch ( SocketException )
            {
                break;
            }
            if ( Encoding.UTF8.GetString( data ) != NetworkMessageConnection.DiscoveryRequest )
                continue;
            byte[] response = Encoding.UTF8.GetBytes( NetworkMessageConnection.DiscoveryResponse + Game.Instance.CurrentLocalPlayerProfile.ProfileName );
            try
            {
                this.discoveryListener.Send( response, response.Length, from );
            }
            catch ( SocketException ) { }
        }
    }

    /// <summary>
    /// Sends to every connected client. Over TCP every message arrives, in order, so IsUnreliable
    /// changes nothing.
    /// </summary>
    public void SendGlobalMessage( bool IsUnreliable, NetworkMessageType Type, string Message )
    {
        for ( int i = 0; i < this.connections.Count; i++ )
            this.Send( this.connections[i], Type, Message );
    }

    /// <summary>
    /// Sends to the client with this connection index; nothing is sent when none has it (the
    /// host's own account has -1).
    /// </summary>
    public void SendPerConnectionIndexMessage( bool IsUnreliable, NetworkMessageType Type, string Message, int ConnectionIndex )
    {
        for ( int i = 0; i < this.connections.Count; i++ )
        {
            if ( this.connections[i].ConnectionIndex == ConnectionIndex )
                this.Send( this.connections[i], Type, Message );
        }
    }

    /// <summary>
    /// Text to a client goes in the form Compressor.CompressStringGZip makes when optional, which
    /// Game.ClientReceivingData undoes; an empty message stays empty.
    /// </summary>
    private void Send( NetworkMessageConnection Connection, NetworkMessageType Type, string Message )
    {
        string text = Message == "" ? "" : Compressor.CompressStringGZip( Message, true );
        this.messagesSent++;
        this.charactersSent += text.Length;
        Connection.Send( Type, text );
    }

    /// <summary>
    /// Closes every connection and stops listening at once; the same whether or not the game is
    /// exiting to the OS.
    /// </summary>
    public void ShutDown( bool IsExitingToOS )
    {
        for ( int i = 0; i < this.connections.Count; i++ )
            this.connections[i].Close( "" );
        this.connections.Clear();
        if ( this.listener != null )
            this.listener.Stop();
        this.listener = null;
        if ( this.discoveryListener != null )
            this.discoveryListener.Close();
        this.discoveryListener = null;
    }

    public string GetPerformanceString()
    {
        string state = this.listener != null ? "Listening on port " + Game.Instance.GameSettings.NetworkPort + ", " + this.connections.Count + " connection(s)"
            : "Not listening";
        return state + "\nMessages sent: " + this.messagesSent + " (" + this.charactersSent + " characters)" +
            "\nMessages received: " + this.messagesReceived + " (" + this.charactersReceived + " characters)";
    }
}
