/*
 * Keeps joined players in Players in the order they are added. The first one becomes party owner.
 * Each player's roles come from a form POST to the web API's PlayerData.php and are applied only
 * when exactly one record returns. StartGame moves the server to gameScene, where one civilization
 * is spawned per listed player. OnStopServer empties the list, so the next server starts counting
 * from zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mirror;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Host-side network manager: keeps the lobby's players, names each one with the login typed on the
/// login panel, gives the first one the party ownership and its roles from the database, and creates
/// one civilization per player once gameScene is up.
/// </summary>
public class MyNetworkManager : NetworkManager
{
    public static bool usedb = true;
    public static event Action ClientOnConnected;
    public static event Action ClientOnSceneLoaded;
    public List<PlayerController> Players = new List<PlayerController>();
    public string loginName;

    public override void OnClientConnect()
    {
        base.OnClientConnect();
        ClientOnConnected?.Invoke();
    }

    public override void OnClientSceneChanged()
    {
        base.OnClientSceneChanged();
        ClientOnSceneLoaded?.Invoke();
    }

    public override void OnServerAddPlayer(NetworkConnectionToClient conn)
    {
        base.OnServerAddPlayer(conn);
        PlayerController player = conn.identity.GetComponent<PlayerController>();
        Players.Add(player);
        // Each added player takes whatever loginName this manager holds at that moment.
        player.loginName = loginName;
        // Count is read after the Add, so it equals 1 only for the first player, for example the
        // host; a second player sees 2 and gets false.
        player.SetPartyOwner(Players.Count == 1);
        StartCoroutine(GiveRoles(player));
    }

    private IEnumerator GiveRoles(PlayerController player)
    {
        WWWForm form = new WWWForm();
        form.AddField("login", player.loginName);
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/PlayerData.php";
        using UnityWebRequest www = UnityWebRequest.Post(url, form);

        // Waits for the answer without blocking the frame; the player may leave meanwhile, hence
        // the null check below.
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            yield break;
        }
        // The "as" cast gives null when the reply's top level is not an array; zero rows or
        // several rows give no roles.
        JSONArray result = JSON.Parse(www.downloadHandler.text) as JSONArray;
        if (result != null && result.Count == 1 && player != null)
        {
            player.GiveRolesToPlayer(result[0]["roles"].AsArray);
        }
    }

    public override void OnStopServer()
    {
        base.OnStopServer();
        Players.Clear();
    }

    public void StartGame()
    {
        ServerChangeScene("gameScene");
    }

    public override void OnServerSceneChanged(string sceneName)
    {
        base.OnServerSceneChanged(sceneName);
        if (sceneName != "gameScene")
        {
            return;
        }
        foreach (PlayerController player in Players)
        {
            // Civilizations are spawned with no owning connection, named after each player in list
            // order.
            GameObject civilization = Instantiate(PrefabStorer.prefabStorer.civilization);
            civilization.GetComponent<Civilization>().playerName = player.loginName;
            NetworkServer.Spawn(civilization);
        }
    }
}
