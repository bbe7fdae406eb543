/*
 * Drives the network lobby through its menus with clicks and typing, while a real TCP socket on
 * port 25000 plays the other peer. Lobby builds the loader with a NetworkView and one-pixel button
 * parts, then runs one frame. Click follows each click with two frames, so the next screen is
 * drawn before it is checked. In the server test the test connects as the client and answers PING
 * with PONG; in the client test it listens and sends the StartGame call itself.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    static NetworkLoader Lobby()
    {
        Player.Clear();
        NetworkLoader lobby = Scene.Add<NetworkLoader>("Lobby");
        lobby.gameObject.AddComponent<NetworkView>();
        lobby.nextSceneID = 2;
        lobby.leftButtonPart = lobby.middleButtonPart = lobby.rightButtonPart = new Texture2D(1, 1) { name = "part" };
        Player.Frame();
        return lobby;
    }

    static void Click(float x, float y)
    {
        Player.Click(x, y);
        Player.Frame(2);
    }

    /// <summary>
    /// Skips lines until the wanted one and returns null if the stream ends first; the 5-second
    /// receive timeout set below bounds the wait.
    /// </summary>
    static string ReadLine(StreamReader reader, string wanted)
    {
        string line;
        while ((line = reader.ReadLine()) != null && line != wanted) { }
        return line;
    }

    [Fact]
    public void ServerListsItsPlayersAndStartsTheGameOnEveryPeer()
    {
        Lobby();
        // Create Server: the next screen shows the machine's own address and the Server role.
        Click(512, 230);
        Assert.True(Scene.Drew("Label [379.4 145.8 265.2 15.6] Provide IP address to your friends"));
        Assert.True(Scene.Drew("Label [358.4 230.4 307.2 76.8] " + Network.player.ipAddress));
        Assert.True(Scene.Drew("Label [51.2 537.6 307.2 76.8] Server"));

        using (TcpClient peer = new TcpClient("127.0.0.1", 25000))
        {
            StreamReader reader = new StreamReader(peer.GetStream());
            peer.ReceiveTimeout = 5000;
            Player.Frame();
            // The lobby pings the new connection, and the peer appears in the list, numbered 1 and
            // with its address, only after the PONG reply and three more frames.
            Assert.Equal("PING", reader.ReadLine());
            peer.GetStream().Write(System.Text.Encoding.UTF8.GetBytes("PONG\n"));
            Player.Frame(3);
            // The server is player 0 and the connected peer is 1.
            Assert.Equal(new[] { "0", "1" }, new[] { Network.player.ToString(), Network.connections[0].ToString() });
            Assert.Contains(Player.Drawn, l => l.EndsWith("] 1"));
            Assert.Contains(Player.Drawn, l => l.EndsWith("] 127.0.0.1"));

            // Start Game loads the level set in nextSceneID and sends the StartGame call down the
            // peer's socket.
            Player.Click(512, 537);
            Assert.Contains("Loaded level 2", Scene.Run(1));
            Assert.Equal("RPC StartGame", ReadLine(reader, "RPC StartGame"));

            // The back button disconnects and returns to the first menu.
            Click(920, 76);
            Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
            Assert.True(Scene.Drew("Label [389.12 153.6 184.32 153.6] Create Server"));
        }
    }

    [Fact]
    public void ClientJoinsTheTypedAddressAndLoadsTheGameTheServerStarts()
    {
        Lobby();
        TcpListener server = new TcpListener(IPAddress.Loopback, 25000);
        server.Start();
        try
        {
            // Join shows the address field with a preset value. Thirteen backspaces clear it
            // before the loopback address is typed.
            Click(512, 420);
            Assert.True(Scene.Drew("TextField [358.4 230.4 307.2 76.8] 192.168.9.175"));
            Click(512, 260);
            Player.Type(new string('\b', 13) + "127.0.0.1");
            Player.Frame();
            Assert.True(Scene.Drew("TextField [358.4 230.4 307.2 76.8] 127.0.0.1"));

            // Connect: the lobby shows the Client role and waits until the server sends "RPC
            // StartGame", which loads level 2.
            Click(512, 380);
            Assert.True(Scene.Drew("Label [375.5 145.8 273 15.6] Wait while server starting the game"));
            Assert.True(Scene.Drew("Label [51.2 537.6 307.2 76.8] Client"));
            using (TcpClient peer = server.AcceptTcpClient())
            {
                peer.GetStream().Write(System.Text.Encoding.UTF8.GetBytes("RPC StartGame\n"));
                Assert.Contains("Loaded level 2", Scene.Run(1));
            }
            // Closing the socket leaves the client disconnected, and the field keeps the typed
            // address.
            Player.Frame(2);
            Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
            Assert.True(Scene.Drew("TextField [358.4 230.4 307.2 76.8] 127.0.0.1"));

            // Connecting and then pressing the same spot again returns to the address prompt, and
            // the back button goes on to the first menu.
            Click(512, 380);
            Click(512, 380);
            Assert.True(Scene.Drew("Label [410.6 145.8 202.8 15.6] Put server IP address here"));
            Click(920, 76);
            Assert.True(Scene.Drew("Label [389.12 153.6 184.32 153.6] Create Server"));
        }
        finally
        {
            server.Stop();
        }
    }
}
