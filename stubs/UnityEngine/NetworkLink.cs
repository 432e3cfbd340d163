// Stand-in for the Unity engine's network (not the engine itself): carries the network calls
// between programs on this machine over loopback TCP. The server keeps the buffered messages and
// replays them, in order, to a peer that joins, before anything newer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UnityEngine
{
    internal enum MessageKind : byte { Call, Instantiate, DestroyObjectsOf, Welcome }

    internal class Message
    {
        public MessageKind Kind;
        public int Sender;
        public int ViewID;
        public string Name = string.Empty;
        public object[] Args = new object[0];
        public Vector3 Position;
        public Quaternion Rotation;
        public RPCMode Mode;
        public int Target = -1;

        public static Message Call(int sender, int viewID, string name, object[] args)
        {
            return new Message { Kind = MessageKind.Call, Sender = sender, ViewID = viewID, Name = name, Args = args };
        }

        public static Message Instantiate(int sender, string prefabName, int viewID, Vector3 position, Quaternion rotation)
        {
            return new Message { Kind = MessageKind.Instantiate, Sender = sender, ViewID = viewID, Name = prefabName, Position = position, Rotation = rotation };
        }

        public static Message DestroyObjectsOf(int player) { return new Message { Kind = MessageKind.DestroyObjectsOf, Sender = player }; }

        public void Write(BinaryWriter writer)
        {
            writer.Write((byte)Kind);
            writer.Write(Sender);
            writer.Write(ViewID);
            writer.Write(Name);
            writer.Write((byte)Mode);
            writer.Write(Target);
            WriteVector(writer, Position);
            writer.Write(Rotation.x); writer.Write(Rotation.y); writer.Write(Rotation.z); writer.Write(Rotation.w);
            writer.Write(Args.Length);
            foreach (object arg in Args)
            {
                // Only int, float, string, Vector3 and NetworkPlayer arguments can be sent; the
                // engine's RPCs also carry Quaternion and NetworkViewID, which throw here.
                if (arg is int) { writer.Write((byte)0); writer.Write((int)arg); }
                else if (arg is float) { writer.Write((byte)1); writer.Write((float)arg); }
                else if (arg is string) { writer.Write((byte)2); writer.Write((string)arg); }
                else if (arg is Vector3) { writer.Write((byte)3); WriteVector(writer, (Vector3)arg); }
                else if (arg is NetworkPlayer) { writer.Write((byte)4); writer.Write(((NetworkPlayer)arg).id); }
                else throw new ArgumentException("RPC argument of unsupported type " + (arg == null ? "null" : arg.GetType().Name));
            }
            writer.Flush();
        }

        public static Message Read(BinaryReader reader)
        {
            Message message = new Message
            {
                Kind = (MessageKind)reader.ReadByte(), Sender = reader.ReadInt32(), ViewID = reader.ReadInt32(),
                Name = reader.ReadString(), Mode = (RPCMode)reader.ReadByte(), Target = reader.ReadInt32(), Position = ReadVector(reader),
                Rotation = new Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()),
            };
            message.Args = new object[reader.ReadInt32()];
            for (int i = 0; i < message.Args.Length; i++)
            {
                switch (reader.ReadByte())
                {
                    case 0: message.Args[i] = reader.ReadInt32(); break;
                    case 1: message.Args[i] = reader.ReadSingle(); break;
                    case 2: message.Args[i] = reader.ReadString(); break;
                    case 3: message.Args[i] = ReadVector(reader); break;
                    default: message.Args[i] = new NetworkPlayer(reader.ReadInt32()); break;
                }
            }
            return message;
        }

        private static void WriteVector(BinaryWriter writer, Vector3 v) { writer.Write(v.x); writer.Write(v.y); writer.Write(v.z); }
        private static Vector3 ReadVector(BinaryReader reader) { return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle()); }
    }

    internal static class NetworkLink
    {
        private class Peer
        {
            public int Id;
            public TcpClient Socket;
            public BinaryWriter Writer;
        }

        /// <summary>Something from another thread: a message, a peer that came, or one that went.</summary>
        private class Arrival
        {
            public Peer From;
            public Message Message;
            public bool Came;
            public bool Went;
        }

        private static readonly ConcurrentQueue<Arrival> arrivals = new ConcurrentQueue<Arrival>();
        private static readonly List<Peer> peers = new List<Peer>();
        private static readonly List<Message> buffered = new List<Message>();
        private static TcpListener listener;
        private static int nextPlayerId = 1;
        private static int generation;
        internal static int maxConnections;

        internal static bool Listen(int connections, int port)
        {
            Close();
            maxConnections = connections;
            try
            {
                // Only loopback is bound, so unlike the engine's server no other machine can
                // connect.
                listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
            }
            catch (SocketException)
            {
                listener = null;
                return false;
            }
            int mine = generation;
            TcpListener current = listener;
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient socket = current.AcceptTcpClient();
                        Peer peer = new Peer { Socket = socket, Writer = new BinaryWriter(socket.GetStream()) };
                        if (mine != generation) { socket.Close(); return; }
                        arrivals.Enqueue(new Arrival { From = peer, Came = true });
                        StartReading(peer, mine);
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return true;
        }

        /// <summary>The guid is "127.0.0.1:port"; only this machine is ever dialled.</summary>
        internal static bool Connect(string guid)
        {
            Close();
            try
            {
                int port = int.Parse(guid.Substring(guid.LastIndexOf(':') + 1));
                TcpClient socket = new TcpClient();
                socket.Connect(IPAddress.Loopback, port);
                Peer server = new Peer { Id = Network.ServerId, Socket = socket, Writer = new BinaryWriter(socket.GetStream()) };
                lock (peers) peers.Add(server);
                StartReading(server, generation);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void StartReading(Peer peer, int mine)
        {
            new Thread(() =>
            {
                try
                {
                    BinaryReader reader = new BinaryReader(peer.Socket.GetStream());
                    while (true) arrivals.Enqueue(new Arrival { From = peer, Message = Message.Read(reader) });
                }
                catch (Exception) { }
                if (mine == generation) arrivals.Enqueue(new Arrival { From = peer, Went = true });
            }) { IsBackground = true }.Start();
        }

        internal static void Close()
        {
            generation++;
            if (listener != null) listener.Stop();
            listener = null;
            lock (peers)
            {
                foreach (Peer peer in peers) peer.Socket.Close();
                peers.Clear();
            }
            buffered.Clear();
            Arrival stale;
            while (arrivals.TryDequeue(out stale)) { }
        }

        internal static void Keep(Message message) { buffered.Add(message); }

        internal static void RemoveBuffered(int player) { buffered.RemoveAll(m => m.Sender == player); }

        internal static void SendTo(int target, Message message)
        {
            message.Target = target;
            if (Network.peerType == NetworkPeerType.Client) Write(ServerPeer(), message);
            else Write(FindPeer(target), message);
        }

        /// <summary>From this peer: a client hands everything to the server, which passes it on.</summary>
        internal static void Route(Message message, RPCMode mode)
        {
            message.Mode = mode;
            message.Target = -1;
            if (Network.peerType == NetworkPeerType.Client)
            {
                Write(ServerPeer(), message);
                return;
            }
            if (mode == RPCMode.Server) return;
            if (mode == RPCMode.OthersBuffered) buffered.Add(message);
            foreach (Peer peer in Snapshot()) Write(peer, message);
        }

        /// <summary>Runs, in order, what arrived since the last frame.</summary>
        internal static void Poll()
        {
            Arrival arrival;
            while (arrivals.TryDequeue(out arrival))
            {
                if (arrival.Came) Welcome(arrival.From);
                else if (arrival.Went) Lost(arrival.From);
                else if (Network.peerType == NetworkPeerType.Server) Relay(arrival.From, arrival.Message);
                else Arrive(arrival.Message);
            }
        }

        private static void Welcome(Peer peer)
        {
            // A full server just closes the socket: the client's Connect has already succeeded, so
            // its reader fails, Lost runs and it gets OnDisconnectedFromServer, where the engine
            // raises OnFailedToConnect with TooManyConnectedPlayers.
            if (peers.Count >= maxConnections) { peer.Socket.Close(); return; }
            peer.Id = nextPlayerId++;
            lock (peers) peers.Add(peer);
            Write(peer, new Message { Kind = MessageKind.Welcome, Sender = peer.Id });
            foreach (Message message in buffered.ToArray()) Write(peer, message);
            MasterServer.UpdateHost(peers.Count);
            Engine.Broadcast("OnPlayerConnected", new NetworkPlayer(peer.Id));
        }

        private static void Lost(Peer peer)
        {
            lock (peers)
            {
                if (!peers.Remove(peer)) return;
            }
            if (Network.peerType == NetworkPeerType.Server)
            {
                MasterServer.UpdateHost(peers.Count);
                Engine.Broadcast("OnPlayerDisconnected", new NetworkPlayer(peer.Id));
            }
            else
            {
                Close();
                Network.peerType = NetworkPeerType.Disconnected;
                Engine.Broadcast("OnDisconnectedFromServer");
            }
        }

        /// <summary>On the server: run what is meant for it and pass the rest on, keeping buffered ones.</summary>
        private static void Relay(Peer from, Message message)
        {
            if (message.Target >= 0)
            {
                if (message.Target == Network.ServerId) Network.Run(message);
                else Write(FindPeer(message.Target), message);
                return;
            }
            Network.Run(message);
            if (message.Mode == RPCMode.Server) return;
            if (message.Mode == RPCMode.OthersBuffered || message.Kind == MessageKind.Instantiate)
                buffered.Add(message);
            foreach (Peer peer in Snapshot()) if (peer != from) Write(peer, message);
        }

        private static void Arrive(Message message)
        {
            if (message.Kind == MessageKind.Welcome)
            {
                Network.player = new NetworkPlayer(message.Sender);
                Network.peerType = NetworkPeerType.Client;
                Engine.Broadcast("OnConnectedToServer");
                return;
            }
            Network.Run(message);
        }

        private static Peer ServerPeer() { lock (peers) return peers.Count > 0 ? peers[0] : null; }
        private static Peer FindPeer(int id) { lock (peers) return peers.Find(p => p.Id == id); }
        private static List<Peer> Snapshot() { lock (peers) return new List<Peer>(peers); }

        private static void Write(Peer peer, Message message)
        {
            if (peer == null) return;
            try
            {
                message.Write(peer.Writer);
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }
    }
}
