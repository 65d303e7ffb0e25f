// Stand-in for Mirror's NetworkManager in host mode: starts and stops the host, adds the player, changes scenes, with the virtual callbacks in Mirror's order.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    /// <summary>
    /// This stub's base OnClientConnect adds the player directly, with no ready message and no
    /// autoCreatePlayer setting, unlike Mirror, where the client is marked ready and asks for a
    /// player only when autoCreatePlayer is set.
    /// </summary>
    public class NetworkManager : MonoBehaviour
    {
        public static NetworkManager singleton;
        public GameObject playerPrefab;
        public string offlineScene = "";
        public string onlineScene = "";
        private string loadingScene;

        public virtual void Awake()
        {
            if (singleton != null && singleton != this)
            {
                Destroy(gameObject);
                return;
            }
            singleton = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded -= SceneLoaded;
            SceneManager.sceneLoaded += SceneLoaded;
        }

        /// <summary>The singleton's end resets the network state (server and client stopped, nothing spawned).</summary>
        public virtual void OnDestroy()
        {
            if (!ReferenceEquals(singleton, this)) return;
            singleton = null;
            NetworkServer.Reset();
            NetworkClient.active = NetworkClient.isConnected = false;
            NetworkClient.connection = null;
        }

        public void StartHost()
        {
            if (NetworkServer.active)
            {
                Debug.LogWarning("Server already started.");
                return;
            }
            NetworkServer.active = true;
            OnStartServer();
            NetworkClient.active = true;
            NetworkClient.connection = new NetworkConnectionToClient();
            NetworkServer.SpawnObjects();
            OnStartHost();
            OnStartClient();
            NetworkClient.isConnected = true;
            OnServerConnect(NetworkClient.connection);
            OnClientConnect();
            if (!string.IsNullOrEmpty(onlineScene) && SceneManager.GetActiveScene().name != onlineScene) ServerChangeScene(onlineScene);
        }

        public void StopHost()
        {
            OnStopHost();
            StopClient();
            StopServer();
        }

        public void StopClient()
        {
            if (!NetworkClient.active) return;
            foreach (NetworkBehaviour b in NetworkServer.SpawnedBehaviours()) NetworkServer.Safe(b.OnStopClient);
            NetworkConnectionToClient conn = NetworkClient.connection;
            NetworkClient.active = NetworkClient.isConnected = false;
            NetworkClient.connection = null;
            OnClientDisconnect();
            if (NetworkServer.active) OnServerDisconnect(conn);
            OnStopClient();
            if (!NetworkServer.active) LoadOfflineScene();
        }

        public void StopServer()
        {
            if (!NetworkServer.active) return;
            NetworkServer.Shutdown();
            OnStopServer();
            NetworkServer.active = false;
            if (!NetworkClient.active) LoadOfflineScene();
        }

        /// <summary>Loads the scene; once it is up its objects are spawned, then OnServerSceneChanged and OnClientSceneChanged run.</summary>
        public void ServerChangeScene(string newSceneName)
        {
            if (string.IsNullOrEmpty(newSceneName))
            {
                Debug.LogError("ServerChangeScene empty scene name");
                return;
            }
            loadingScene = newSceneName;
            SceneManager.LoadScene(newSceneName);
        }

        private void LoadOfflineScene()
        {
            if (!string.IsNullOrEmpty(offlineScene)) SceneManager.LoadScene(offlineScene);
        }

        private static void SceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (NetworkServer.active) NetworkServer.SpawnObjects();
            NetworkManager manager = singleton;
            if (manager == null || manager.loadingScene != scene.name) return;
            manager.loadingScene = null;
            manager.OnServerSceneChanged(scene.name);
            if (NetworkClient.isConnected) manager.OnClientSceneChanged();
        }

        public virtual void OnStartServer() { }
        public virtual void OnStartHost() { }
        public virtual void OnStartClient() { }
        public virtual void OnServerConnect(NetworkConnectionToClient conn) { }

        /// <summary>Adds the client's player.</summary>
        public virtual void OnClientConnect()
        {
            OnServerAddPlayer(NetworkClient.connection);
        }

        /// <summary>Instantiates playerPrefab and makes it the connection's player.</summary>
        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            if (playerPrefab == null)
            {
                Debug.LogError("The PlayerPrefab is empty on the NetworkManager.");
                return;
            }
            // The player is instantiated at the prefab's own pose and keeps the clone's name,
            // unlike Mirror, which places it at GetStartPosition when there is one and renames it
            // with the connection id.
            NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab));
        }

        public virtual void OnServerSceneChanged(string sceneName) { }
        public virtual void OnClientSceneChanged() { }
        public virtual void OnClientDisconnect() { }

        /// <summary>Destroys the objects the connection owns.</summary>
        public virtual void OnServerDisconnect(NetworkConnectionToClient conn) => NetworkServer.DestroyPlayerForConnection(conn);

        public virtual void OnStopServer() { }
        public virtual void OnStopClient() { }
        public virtual void OnStopHost() { }
    }
}
