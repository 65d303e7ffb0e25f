/*
 * Loads the game's shared data in two stages, on the host and then on each joining player. On the
 * host, Start runs the server load, which waits for the manager singletons and the role-play data
 * and then sets ServerDataLoaded. On each client, the scene-loaded event starts the client load. That
 * load waits for ServerDataLoaded and the local player, requests role-play data and, for
 * adventurers only, personal data, and refreshes the spell canvas once everything it waits on
 * reports LOADED.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using UnityEngine;

public class LoadingGame : NetworkBehaviour
{
    public static LoadingGame loadingGame;
    public int ServeurLoadDataCount;
    /// <summary>
    /// Only the server sets this; SyncVar copies it to clients, whose load coroutine polls it.
    /// </summary>
    [SyncVar]
    public bool ServerDataLoaded = false;
    public bool ClientDataLoaded;
    void Awake()
    {
        loadingGame = this;
        MyNetworkManager.ClientOnSceneLoaded += OnClientConnect;
    }
    void OnDestroy()
    {
        MyNetworkManager.ClientOnSceneLoaded -= OnClientConnect;
    }
    void Start()
    {
        if (netIdentity.isServer)
        {
            StartCoroutine(ServerLoadGame());
        }

    }

    IEnumerator WaitForSingletonStart()
    {
        // Polled once per frame until all five singletons exist, with no limit on the wait.
        while (DataConnector.dataConnector == null || RolePlayManager.rolePlayManager == null ||
                                                StatManager.statManager == null || ItemManager.itemManager == null ||
                                                JobManager.jobManager == null)
        {
            yield return null;
        }
    }

    #region server
    [Server]
    IEnumerator ServerLoadGame()
    {
        yield return WaitForSingletonStart();

        //charger les data de base des rp
        RolePlayManager rolePlayManager = RolePlayManager.rolePlayManager;
        StartCoroutine(rolePlayManager.GetAllData());
        
        // GetAllData runs as its own coroutine, so completion is detected only through LOADED.
        while (!rolePlayManager.LOADED)
        {
            yield return null;
        }

        ServerDataLoaded = true;
        Debug.Log("Server Data loaded !");
    }
    #endregion

    #region client
    void OnClientConnect()
    {
        StartCoroutine(ClientLoadGame());
    }
    [Client]
    IEnumerator ClientLoadGame()
    {
        yield return WaitForSingletonStart();
        while (!ServerDataLoaded || PlayerController.me == null || PlayerManager.playerManager == null || Inventory.inventory == null)
        {
            yield return null;
        }

        RolePlayManager rolePlayManager = RolePlayManager.rolePlayManager;
        StartCoroutine(rolePlayManager.AskRolePlayData());
        
        PlayerManager playerManager = PlayerManager.playerManager;
        // Only adventurers fetch personal data, and the display command waits until it is loaded.
        if (PlayerController.me.isAdventurer)
        {
            StartCoroutine(playerManager.AskPlayerData());

            while (!playerManager.LOADED)
            {
                yield return null;
            }
            SimpleDB.simpleDB.CommandToDisplay(PlayerController.me);
        }

        // The role-play request runs alongside the player request, so it is awaited only here,
        // before the spell canvas refresh.
        while (!rolePlayManager.LOADED)

        {
            yield return null;
        }

        Debug.Log("Player data loaded !");
        PlayerController.me.CanvasChangeSpell();
    }
    #endregion
}
