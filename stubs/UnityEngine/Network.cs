// Stand-in for the Unity engine's network (not the engine itself). A peer alone runs everything
// locally: RPCMode.All and Server run at once, Others reach nobody, buffered calls and
// instantiations are kept for whoever joins. Between two programs on this machine the same calls
// travel over loopback TCP (NetworkLink): clients talk to the server, which runs what is meant
// for it and passes the rest on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Send, Instantiate and DestroyPlayerObjects build a Message, run it on this peer through Run
    /// when the mode covers this peer, and hand it to NetworkLink through Route; Run then finds the
    /// target view by its id.
    /// </summary>
    public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

    /// <summary>
    /// There are only four modes here; Unity also has AllBuffered, which this stub does not offer.
    /// </summary>
    public enum RPCMode { Server, Others, All, OthersBuffered }

    public enum NetworkConnectionError { NoError, ConnectionFailed, CreateSocketOrThreadFailure }

    public struct NetworkPlayer
    {
        internal int id;

        internal NetworkPlayer(int id) { this.id = id; }

        /// <summary>
        /// This stub always gives the loopback address, whereas Unity gives the player's real
        /// address.
        /// </summary>
        public string ipAddress { get { return "127.0.0.1"; } }
        public int port { get { return Network.listenPort; } }

        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
        public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return id.ToString(); }
    }

    public class NetworkView : Behaviour
    {
        internal static int sceneViewCounter;

        internal int viewID;
        internal NetworkPlayer ownerPlayer;

        /// <summary>Scene views are numbered in the order the scene makes them, the same on every peer.</summary>
        public NetworkView()
        {
            viewID = ++sceneViewCounter;
        }

        public NetworkPlayer owner { get { return ownerPlayer; } }
        public bool isMine { get { return ownerPlayer == Network.player; } }

        public void RPC(string name, RPCMode mode, params object[] args) { Network.Send(this, name, mode, -1, args); }
        public void RPC(string name, NetworkPlayer target, params object[] args) { Network.Send(this, name, RPCMode.Server, target.id, args); }

        /// <summary>Runs the [RPC] method of that name on the scripts of this object.</summary>
        internal void Receive(string name, object[] args)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (!(component is MonoBehaviour)) continue;
                MethodInfo method = Engine.FindMethod(component.GetType(), name, args.Length);
                if (method != null && method.GetCustomAttribute<RPC>() != null)
                {
                    Engine.Call(component, name, args);
                    return;
                }
            }
            Debug.Log("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
        }
    }

    public static partial class Network
    {
        internal const int ServerId = 0;
        internal static int listenPort;
        private static int instantiateCounter;

        public static NetworkPeerType peerType = NetworkPeerType.Disconnected;
        public static NetworkPlayer player = new NetworkPlayer(ServerId);
        public static string natFacilitatorIP;
        public static int natFacilitatorPort;

        /// <summary>Listens on 127.0.0.1 only, whatever the caller's NAT settings.</summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            Network.listenPort = listenPort;
            if (!NetworkLink.Listen(connections, listenPort)) return NetworkConnectionError.CreateSocketOrThreadFailure;
            player = new NetworkPlayer(ServerId);
            peerType = NetworkPeerType.Server;
            return NetworkConnectionError.NoError;
        }

        /// <summary>Joins the host that MasterServer listed under this guid.</summary>
        public static NetworkConnectionError Connect(string guid)
        {
            peerType = NetworkPeerType.Connecting;
            if (NetworkLink.Connect(guid)) return NetworkConnectionError.NoError;
            peerType = NetworkPeerType.Disconnected;
            return NetworkConnectionError.ConnectionFailed;
        }

        public static void Disconnect()
        {
            NetworkLink.Close();
            MasterServer.UnregisterHost();
            peerType = NetworkPeerType.Disconnected;
            player = new NetworkPlayer(ServerId);
        }

        /// <summary>Makes the object here and on every peer, with one view id owned by this player.</summary>
        public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
        {
            // The group argument is ignored here, whereas Unity files the instantiation under that
            // group.
            GameObject original = prefab as GameObject ?? ((Component)prefab).gameObject;
            int viewID = (player.id + 1) * 100000 + (++instantiateCounter);
            Message message = Message.Instantiate(player.id, original.name, viewID, position, rotation);
            GameObject made = Make(message, original);
            Route(message, RPCMode.OthersBuffered);
            return made;
        }

        private static GameObject Make(Message message, GameObject original)
        {
            return Engine.Clone(original, message.Position, message.Rotation, copy =>
            {
                NetworkView view = copy.GetComponent<NetworkView>();
                if (view == null) return;
                view.viewID = message.ViewID;
                view.ownerPlayer = new NetworkPlayer(message.Sender);
            });
        }

        /// <summary>
        /// The group argument is ignored, so every buffered message of that player is removed,
        /// whereas Unity removes only those in the given group.
        /// </summary>
        public static void RemoveRPCs(NetworkPlayer player, int group) { NetworkLink.RemoveBuffered(player.id); }

        /// <summary>Destroys that player's network-instantiated objects here and on the other peers.</summary>
        public static void DestroyPlayerObjects(NetworkPlayer player)
        {
            Message message = Message.DestroyObjectsOf(player.id);
            Run(message);
            Route(message, RPCMode.Others);
        }

        internal static void Send(NetworkView view, string name, RPCMode mode, int target, object[] args)
        {
            Message message = Message.Call(player.id, view.viewID, name, args);
            if (target >= 0)
            {
                if (target == player.id) Run(message);
                else NetworkLink.SendTo(target, message);
                return;
            }
            if (mode == RPCMode.All || (mode == RPCMode.Server && peerType != NetworkPeerType.Client))
                Run(message);
            Route(message, mode);
        }

        /// <summary>Hands a message to the link unless this peer is alone.</summary>
        private static void Route(Message message, RPCMode mode)
        {
            if (peerType == NetworkPeerType.Server || peerType == NetworkPeerType.Client)
                NetworkLink.Route(message, mode);
            else if (mode == RPCMode.OthersBuffered)
                NetworkLink.Keep(message);
        }

        /// <summary>Runs what arrived since the last frame, in order.</summary>
        internal static void Poll() { NetworkLink.Poll(); }

        internal static void Run(Message message)
        {
            switch (message.Kind)
            {
                case MessageKind.Call:
                    NetworkView view = FindView(message.ViewID);
                    if (view != null) view.Receive(message.Name, message.Args);
                    else Debug.Log("View ID " + message.ViewID + " not found during lookup. Strange behaviour may occur");
                    break;
                case MessageKind.Instantiate:
                    GameObject prefab = Engine.FindPrefab(message.Name);
                    if (prefab != null) Make(message, prefab);
                    else Debug.Log("Network.Instantiate: no prefab named " + message.Name);
                    break;
                case MessageKind.DestroyObjectsOf:
                    foreach (Object found in Object.FindObjectsOfType(typeof(NetworkView)))
                    {
                        NetworkView owned = (NetworkView)found;
                        if (owned.ownerPlayer.id == message.Sender && owned.viewID > 100000) Object.Destroy(owned.gameObject);
                    }
                    break;
            }
        }

        private static NetworkView FindView(int viewID)
        {
            foreach (Object found in Object.FindObjectsOfType(typeof(NetworkView)))
                if (((NetworkView)found).viewID == viewID) return (NetworkView)found;
            return null;
        }
    }

    public class HostData
    {
        public bool useNat;
        public string gameType;
        public string gameName;
        public int connectedPlayers;
        public int playerLimit;
        public string guid;
    }
}
