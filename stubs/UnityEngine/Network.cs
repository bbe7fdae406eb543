// A plain stand-in for the Unity engine: the network, over real TCP, one UTF-8 line a message.
// "PING" is answered with "PONG" and times the round trip; "RPC NAME" runs NAME. Player.Frame
// polls it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public enum NetworkPeerType
    {
        Disconnected,
        Server,
        Client
    }

    public enum RPCMode
    {
        /// <summary>
        /// Only All is defined here, unlike Unity, whose RPCMode also has Server, Others and the
        /// buffered modes.
        /// </summary>
        All
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class RPCAttribute : Attribute
    {
    }

    public struct NetworkPlayer
    {
        readonly string id;
        public readonly string ipAddress;

        internal NetworkPlayer(string id, string ipAddress)
        {
            this.id = id;
            this.ipAddress = ipAddress;
        }

        public override string ToString() { return id; }
    }

    public class NetworkView : Component
    {
        /// <summary>
        /// The args are never sent or passed on here, unlike Unity, which hands them to the called
        /// method on each receiver.
        /// </summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode == RPCMode.All) Network.Run(gameObject, name);
            Network.SendAll("RPC " + name);
        }
    }

    public static class Network
    {
        class Peer
        {
            public TcpClient tcp;
            public NetworkPlayer player;
            public string received = string.Empty;
            public DateTime pingSent;
            public int ping;
            public bool gone;
        }

        static TcpListener listener;
        static int maxConnections;
        static int lastId;
        static bool connected;
        static readonly List<Peer> peers = new List<Peer>();

        public static NetworkPeerType peerType { get; private set; }

        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }

        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }

        /// <summary>
        /// The id is always "0", even on a client, unlike Unity, where a client's own player has
        /// its own index.
        /// </summary>
        public static NetworkPlayer player { get { return new NetworkPlayer("0", LocalAddress()); } }

        public static NetworkPlayer[] connections { get { return peers.Select(p => p.player).ToArray(); } }

        /// <summary>
        /// Here useNat is ignored and no OnServerInitialized message is sent, unlike Unity, which
        /// sends it to scripts once the server is up.
        /// </summary>
        public static void InitializeServer(int connections, int listenPort, bool useNat)
        {
            TcpListener started = new TcpListener(IPAddress.Any, listenPort);
            started.Start();
            listener = started;
            maxConnections = connections;
            peerType = NetworkPeerType.Server;
        }

        /// <summary>
        /// This blocks for up to three seconds and on failure only logs an error, unlike Unity,
        /// which connects in the background, returns a NetworkConnectionError and sends
        /// OnFailedToConnect.
        /// </summary>
        public static void Connect(string IP, int remotePort)
        {
            TcpClient tcp = new TcpClient();
            try
            {
                if (!tcp.ConnectAsync(IP, remotePort).Wait(3000)) throw new TimeoutException("no answer");
            }
            catch (Exception e)
            {
                tcp.Dispose();
                Debug.LogError("Failed to connect to " + IP + ":" + remotePort + ": " + (e.InnerException ?? e).Message);
                return;
            }
            Open(tcp, "0");
            peerType = NetworkPeerType.Client;
            connected = true;
        }

        /// <summary>
        /// Every script hears OnDisconnectedFromServer while peerType still tells the side it was on.
        /// </summary>
        public static void Disconnect()
        {
            Close();
            if (peerType != NetworkPeerType.Disconnected) Player.Broadcast("OnDisconnectedFromServer");
            peerType = NetworkPeerType.Disconnected;
        }

        public static int GetLastPing(NetworkPlayer player)
        {
            Peer peer = peers.FirstOrDefault(p => p.player.ToString() == player.ToString());
            return peer != null ? peer.ping : 0;
        }

        internal static void Reset()
        {
            Close();
            peerType = NetworkPeerType.Disconnected;
        }

        static void Close()
        {
            if (listener != null) listener.Stop();
            listener = null;
            foreach (Peer peer in peers) peer.tcp.Close();
            peers.Clear();
            lastId = 0;
            connected = false;
        }

        internal static void Poll()
        {
            while (listener != null && listener.Pending())
            {
                TcpClient tcp = listener.AcceptTcpClient();
                // No OnPlayerConnected message is sent to the server's scripts here, unlike Unity.
                if (peers.Count < maxConnections) Open(tcp, (++lastId).ToString());
                else tcp.Close();
            }
            if (connected)
            {
                connected = false;
                Player.Broadcast("OnConnectedToServer");
            }
            foreach (Peer peer in peers.ToList())
            {
                Socket socket = peer.tcp.Client;
                if (peer.gone || socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0)
                {
                    peer.tcp.Close();
                    peers.Remove(peer);
                    if (isClient) Disconnect();
                    continue;
                }
                if (socket.Available == 0) continue;
                byte[] buffer = new byte[socket.Available];
                int read = socket.Receive(buffer);
                peer.received += Encoding.UTF8.GetString(buffer, 0, read);
                int end;
                while ((end = peer.received.IndexOf('\n')) >= 0)
                {
                    string line = peer.received.Substring(0, end).TrimEnd('\r');
                    peer.received = peer.received.Substring(end + 1);
                    Handle(peer, line);
                }
            }
        }

        static void Handle(Peer peer, string line)
        {
            if (line == "PING") Send(peer, "PONG");
            else if (line == "PONG") peer.ping = (int)(DateTime.UtcNow - peer.pingSent).TotalMilliseconds;
            else if (line.StartsWith("RPC "))
            {
                foreach (NetworkView view in Player.objects.Select(o => o.GetComponent<NetworkView>()).Where(v => v != null).ToList())
                {
                    Run(view.gameObject, line.Substring(4));
                }
            }
        }

        static void Open(TcpClient tcp, string id)
        {
            Peer peer = new Peer { tcp = tcp, player = new NetworkPlayer(id, ((IPEndPoint)tcp.Client.RemoteEndPoint).Address.MapToIPv4().ToString()) };
            peers.Add(peer);
            peer.pingSent = DateTime.UtcNow;
            Send(peer, "PING");
        }

        static void Send(Peer peer, string line)
        {
            if (peer.gone) return;
            byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
            try { peer.tcp.GetStream().Write(bytes, 0, bytes.Length); }
            catch (System.IO.IOException) { peer.gone = true; }
        }

        internal static void SendAll(string line)
        {
            foreach (Peer peer in peers) Send(peer, line);
        }

        /// <summary>
        /// Runs the [RPC] method of that name on the object's live scripts.
        /// </summary>
        internal static void Run(GameObject gameObject, string name)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.live).ToList())
            {
                MethodInfo method = Player.Find(behaviour.GetType(), name);
                if (method != null && method.IsDefined(typeof(RPCAttribute), true)) Player.Send(behaviour, name);
            }
        }

        static string LocalAddress()
        {
            foreach (NetworkInterface face in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (face.OperationalStatus != OperationalStatus.Up || face.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                foreach (UnicastIPAddressInformation address in face.GetIPProperties().UnicastAddresses)
                {
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork) return address.Address.ToString();
                }
            }
            return "127.0.0.1";
        }
    }
}
