// Stand-in for Mirror's NetworkBehaviour, NetworkIdentity and connections, in host mode (server and local client in one process).
using UnityEngine;

namespace Mirror
{
    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>The identity on this object or the nearest parent; one is added to this object if there is none.</summary>
        public NetworkIdentity netIdentity
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    NetworkIdentity id = t.GetComponent<NetworkIdentity>();
                    if (id != null) return id;
                }
                return gameObject.AddComponent<NetworkIdentity>();
            }
        }

        public bool isServer => netIdentity.isServer;
        public bool isClient => netIdentity.isClient;
        public bool isClientOnly => isClient && !isServer;
        public bool isOwned => netIdentity.isOwned;
        public NetworkConnectionToClient connectionToClient => netIdentity.connectionToClient;

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStartLocalPlayer() { }
    }

    public sealed class NetworkIdentity : MonoBehaviour
    {
        /// <summary>The owner's connection: set by AddPlayerForConnection, Spawn with an owner, AssignClientAuthority.</summary>
        public NetworkConnectionToClient connectionToClient;

        public bool isServer => NetworkServer.active;
        public bool isClient => NetworkClient.active;
        public bool isOwned => connectionToClient != null && connectionToClient == NetworkClient.connection;
        public bool isLocalPlayer => NetworkClient.connection != null && NetworkClient.connection.identity == this;

        public bool AssignClientAuthority(NetworkConnectionToClient conn)
        {
            connectionToClient = conn;
            if (isOwned && NetworkClient.active)
            {
                foreach (NetworkBehaviour b in NetworkServer.Behaviours(this)) NetworkServer.Safe(b.OnStartAuthority);
            }
            return true;
        }

        internal static NetworkIdentity Of(GameObject go)
        {
            NetworkIdentity id = go.GetComponent<NetworkIdentity>();
            return id != null ? id : go.AddComponent<NetworkIdentity>();
        }
    }

    public abstract class NetworkConnection
    {
        /// <summary>The connection's player object.</summary>
        public NetworkIdentity identity;
    }

    public class NetworkConnectionToClient : NetworkConnection
    {
    }
}
