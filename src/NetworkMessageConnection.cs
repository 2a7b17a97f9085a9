using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

/// <summary>
/// One TCP connection of NetworkClientWrapper or NetworkServerWrapper. Each message travels as one
/// frame: the message type byte, the byte count of the UTF-8 text as a 4-byte little-endian
/// integer, then the text. It is only used from the main thread and never blocks on reading.
/// </summary>
public class NetworkMessageConnection
{
    /// <summary>
    /// UDP datagrams of the LAN host search: a client broadcasts the request and every listening
    /// host answers with the response followed by its message.
    /// </summary>
    public const string DiscoveryRequest = "ZenmevelHostDiscoveryRequest";
    public const string DiscoveryResponse = "ZenmevelHostDiscoveryResponse|";

    public readonly int ConnectionIndex;
    public bool IsClosed = false;
    public string CloseReason = "";

    private readonly TcpClient client;
    private readonly List<byte> receivedBytes = new List<byte>();
    private readonly byte[] readBuffer = new byte[65536];

    public NetworkMessageConnection( TcpClient Client, int ConnectionIndex )
    {
        this.client = Client;
        this.ConnectionIndex = ConnectionIndex;
        this.client.NoDelay = true;
        // A peer that stops reading makes a send fail after this long instead of hanging the game.
        this.client.SendTimeout = 10000;
    }

    public void Send( NetworkMessageType Type, string Message )
    {
        if ( this.IsClosed )
            return;
        byte[] text = Encoding.UTF8.GetBytes( Message ?? "" );
        byte[] frame = new byte[5 + text.Length];
        frame[0] = (byte)Type;
        frame[1] = (byte)text.Length;
        frame[2] = (byte)( text.Length >> 8 );
        frame[3] = (byte)( text.Length >> 16 );
        frame[4] = (byte)( text.Length >> 24 );
        Buffer.BlockCopy( text, 0, frame, 5, text.Length );
        try
        {
            this.client.GetStream().Write( frame, 0, frame.Length );
        }
        catch ( Exception e )
        {
            this.Close( e.Message );
        }
    }

    /// <summary>
    /// Takes in whatever has arrived and hands out the next whole message, if there is one. A
    /// connection the other side has closed is marked closed once no whole message is left.
    /// </summary>
    public bool TryReadMessage( out NetworkMessageType Type, out string Message )
    {
        Type = NetworkMessageType.None;
        Message = "";
        if ( this.IsClosed )
            return false;
        try
        {
            Socket socket = this.client.Client;
            while ( socket.Available > 0 )
            {
                int read = socket.Receive( this.readBuffer );
                for ( int i = 0; i < read; i++ )
                    this.receivedBytes.Add( this.readBuffer[i] );
            }
            if ( this.receivedBytes.Count >= 5 )
            {
                int length = this.receivedBytes[1] | this.receivedBytes[2] << 8 | this.receivedBytes[3] << 16 | this.receivedBytes[4] << 24;
                if ( this.receivedBytes.Count >= 5 + length )
                {
                    Type = (NetworkMessageType)this.receivedBytes[0];
                    Message = Encoding.UTF8.GetString( this.receivedBytes.GetRange( 5, length ).ToArray() );
                    this.receivedBytes.RemoveRange( 0, 5 + length );
                    return true;
                }
            }
            // Readable with nothing to read means the other side has closed the connection.
            if ( socket.Poll( 0, SelectMode.SelectRead ) && socket.Available == 0 )
                this.Close( "" );
        }
        catch ( Exception e )
        {
            this.Close( e.Message );
        }
        return false;
    }

    public void Close( string Reason )
    {
        if ( this.IsClosed )
            return;
        this.IsClosed = true;
        this.CloseReason = Reason;
        this.client.Close();
    }
}
