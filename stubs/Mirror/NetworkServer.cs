// Stand-in for Mirror's NetworkServer and NetworkClient in host mode: spawning, ownership and SyncVar hooks.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Mirror
{
    public static class NetworkClient
    {
        public static bool active;
        public static bool isConnected;
        /// <summary>The local connection; its identity is the local player.</summary>
        public static NetworkConnectionToClient connection;
    }

    public static class NetworkServer
    {
        public static bool active;
        internal static readonly List<NetworkIdentity> spawned = new List<NetworkIdentity>();

        // Last seen values of each spawned behaviour's hooked SyncVars; nothing weaves the setters, so
        // each Engine.LateFrame compares the fields with these and calls the hooks of the changed ones.
        static readonly Dictionary<NetworkBehaviour, object[]> seen = new Dictionary<NetworkBehaviour, object[]>(ReferenceEqualityComparer.Instance);
        static readonly Dictionary<Type, (FieldInfo field, MethodInfo hook)[]> hooks = new Dictionary<Type, (FieldInfo, MethodInfo)[]>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>Spawns the object: OnStartServer, then (host) OnStartClient, OnStartLocalPlayer and OnStartAuthority as they apply.</summary>
        public static void Spawn(GameObject obj, NetworkConnection ownerConnection = null)
        {
            if (!active)
            {
                Debug.LogWarning("SpawnObject for " + obj.name + ", NetworkServer is not active. Cannot spawn objects without an active server.");
                return;
            }
            NetworkIdentity id = NetworkIdentity.Of(obj);
            if (spawned.Contains(id)) return;
            if (ownerConnection != null) id.connectionToClient = ownerConnection as NetworkConnectionToClient;
            spawned.Add(id);
            Engine.LateFrame -= CheckSyncVars;
            Engine.LateFrame += CheckSyncVars;
            List<NetworkBehaviour> behaviours = Behaviours(id);
            foreach (NetworkBehaviour b in behaviours) seen[b] = Hooks(b.GetType()).Select(h => h.field.GetValue(b)).ToArray();
            foreach (NetworkBehaviour b in behaviours) Safe(b.OnStartServer);
            if (!NetworkClient.active) return;
            foreach (NetworkBehaviour b in behaviours)
            {
                Safe(b.OnStartClient);
                if (id.isLocalPlayer) Safe(b.OnStartLocalPlayer);
                if (id.isOwned) Safe(b.OnStartAuthority);
            }
        }

        public static bool AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            conn.identity = NetworkIdentity.Of(player);
            Spawn(player, conn);
            // This stub returns true even when the connection already has a player, and replaces
            // it; Mirror refuses that case and returns false.
            return true;
        }

        /// <summary>Unspawns (OnStopClient on the host, OnStopServer) and destroys the object.</summary>
        public static void Destroy(GameObject obj)
        {
            NetworkIdentity id = obj.GetComponent<NetworkIdentity>();
            if (id != null && spawned.Remove(id))
            {
                foreach (NetworkBehaviour b in Behaviours(id))
                {
                    if (NetworkClient.active) Safe(b.OnStopClient);
                    Safe(b.OnStopServer);
                    seen.Remove(b);
                }
            }
            UnityEngine.Object.Destroy(obj);
        }

        internal static void DestroyPlayerForConnection(NetworkConnectionToClient conn)
        {
            foreach (NetworkIdentity id in spawned.Where(i => i != null && i.connectionToClient == conn).ToList()) Destroy(id.gameObject);
            conn.identity = null;
        }

        /// <summary>Spawns the scene's active objects that hold a NetworkBehaviour and are not spawned yet.</summary>
        internal static void SpawnObjects()
        {
            spawned.RemoveAll(i => i == null);
            foreach (NetworkBehaviour b in UnityEngine.Object.FindObjectsOfType<NetworkBehaviour>())
            {
                // Only active objects are found here, and one holding any NetworkBehaviour gets an
                // identity added; Mirror's SpawnObjects also takes inactive scene objects that
                // carry a NetworkIdentity and activates them.
                if (b != null) Spawn(b.netIdentity.gameObject);
            }
        }

        internal static void Shutdown()
        {
            foreach (NetworkIdentity id in spawned.ToList())
            {
                if (id != null) Destroy(id.gameObject);
            }
            spawned.Clear();
            seen.Clear();
        }

        internal static void Reset()
        {
            active = false;
            spawned.Clear();
            seen.Clear();
        }

        internal static List<NetworkBehaviour> Behaviours(NetworkIdentity id) =>
            id.GetComponentsInChildren<NetworkBehaviour>(true).Where(b => b.netIdentity == id).ToList();

        internal static List<NetworkBehaviour> SpawnedBehaviours() =>
            spawned.Where(i => i != null).SelectMany(Behaviours).ToList();

        internal static void Safe(Action callback)
        {
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
            }
        }

        static (FieldInfo field, MethodInfo hook)[] Hooks(Type type)
        {
            if (hooks.TryGetValue(type, out var found)) return found;
            List<(FieldInfo, MethodInfo)> list = new List<(FieldInfo, MethodInfo)>();
            for (Type t = type; t != null && t != typeof(NetworkBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(All))
                {
                    string name = f.GetCustomAttribute<SyncVarAttribute>()?.hook;
                    if (string.IsNullOrEmpty(name)) continue;
                    MethodInfo hook = null;
                    for (Type m = type; hook == null && m != null; m = m.BaseType)
                    {
                        hook = m.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 2);
                    }
                    list.Add((f, hook));
                }
            }
            return hooks[type] = list.ToArray();
        }

        static void CheckSyncVars()
        {
            foreach (KeyValuePair<NetworkBehaviour, object[]> pair in seen.ToList())
            {
                NetworkBehaviour b = pair.Key;
                if (b == null)
                {
                    seen.Remove(b);
                    continue;
                }
                var fields = Hooks(b.GetType());
                for (int i = 0; i < fields.Length; i++)
                {
                    object old = pair.Value[i], now = fields[i].field.GetValue(b);
                    if (Equals(old, now)) continue;
                    pair.Value[i] = now;
                    // Hooks run here at the end of a frame, with the value seen a frame earlier as
                    // old: a field set twice in one frame fires once. In Mirror, the host's
                    // SyncVar setter calls the hook at once for each change.
                    if (fields[i].hook != null) Safe(() => fields[i].hook.Invoke(b, new[] { old, now }));
                }
            }
        }
    }
}
