/*
 * Loads the active roleplay on the server and hands it to clients over Mirror. On the server,
 * GetAllData builds the static currentRolePlay from a web request, then runs the item, job and
 * stat loaders that fill its dictionaries. It sets LOADED once all three report done. A client
 * calls AskRolePlayData and gets the whole roleplay back as a serialized string through a targeted
 * RPC.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Mirror;
using UnityEngine.Networking;

internal class RolePlayManager : NetworkBehaviour
{
    /// <summary>
    /// Set in Start, so it is null until this component has started; the setter of RolePlayData.Map
    /// uses it.
    /// </summary>
    public static RolePlayManager rolePlayManager;
    public static RolePlayData currentRolePlay;
    /// <summary>
    /// Set only by GetRolePlayData after currentRolePlay is built.
    /// </summary>
    private bool rolePlayDataLoaded = false;
    public bool LOADED = false;


    void Start()
    {
        rolePlayManager = this;
    }

    [Server]
    public IEnumerator GetAllData()
    {
        StartCoroutine(GetRolePlayData());
        // Wait for the coroutine to finish
        while (!rolePlayDataLoaded)
        {
            yield return null;
        }
        // The three loaders run side by side, and each one writes into currentRolePlay. They start
        // only after the wait above because that object must exist first.
        StartCoroutine(ItemManager.itemManager.GetAllItemsData());
        StartCoroutine(JobManager.jobManager.GetAllJobsData());
        StartCoroutine(StatManager.statManager.GetStatsData());

        // Wait for the coroutine to finish
        while (!ItemManager.itemManager.LOADED || !JobManager.jobManager.LOADED || !StatManager.statManager.LOADED)
        {
            yield return null;
        }
        LOADED = true;
    }

    [Server]
    public IEnumerator GetRolePlayData()
    {
        WWWForm form = new WWWForm();
        // Polls once per frame until the DataConnector instance exists, since every form field
        // below is read from it.
        while (!DataConnector.dataConnector)
        {
            yield return null;
        }
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);
        form.AddField("idRolePlay", 1);

        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/RolePlayData.php";

        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();
            // On failure the error is only logged, and rolePlayDataLoaded stays false.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {

                var rolePlays = (JSONArray)JSON.Parse(www.downloadHandler.text);

                // Exactly one row is accepted, and its id gets the "RP" prefix. The map goes into
                // the field, so building the object does not call SaveMap.
                if (rolePlays.Count == 1)
                {
                    string _id = "RP" + rolePlays[0]["id"].Value;
                    string _name = rolePlays[0]["name"].Value;
                    JSONObject _map = rolePlays[0]["map"].AsObject;
                    currentRolePlay = new RolePlayData() { Id = _id, Name = _name, map = _map, StatDictionnary = new Dictionary<string, StatData>(), BarDictionnary = new Dictionary<string, BarData>(), EquipementDictionnary = new Dictionary<string, IEquipment>(), ConsumableDictionnary = new Dictionary<string, IConsumable>(), RessourceDictionnary = new Dictionary<string, IRessource>(), JobDictionnary = new Dictionary<string, JobData>() };
                    rolePlayDataLoaded = true;
                }
                else
                {
                    throw new System.Exception("No or multiple RP found with id: 1");
                }
            }
        }
    }

    [ServerCallback]
    public void SaveMap(JSONObject map)
    {
        if (!NetworkServer.active)
        {
            return;
        }
        string idRolePlay = currentRolePlay.Id;
        // Strips the "RP" prefix; for example, "RP1" gives 1.
        int idRP = int.Parse(idRolePlay.Substring(2, idRolePlay.Length - 2));
        string escapedMap = map.ToString().Replace("\\", "\\\\").Replace("'", "''");
        string sql = "UPDATE RolePlayData SET map = '" + escapedMap + "' WHERE idRolePlay = " + idRP.ToString();
        DataConnector.dataConnector.ReadSQL(sql);
    }

    [Client]
    public IEnumerator AskRolePlayData()
    {
        // After one second the request is skipped if data is already loaded, as on a host where
        // GetAllData has set LOADED.
        yield return new WaitForSeconds(1f);
        if (!LOADED)
        {
            CmdAskRolePlayData(PlayerController.me);
        }
    }

    /// <summary>
    /// requiresAuthority is false, so any client may call this command. The reply goes only to the
    /// given player's connection.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdAskRolePlayData(PlayerController player)
    {

        TargetRpcSendAllItemsDataToPlayer(player.connectionToClient, ((ISerializable)currentRolePlay).Serialize());
    }

    [TargetRpc]
    public void TargetRpcSendAllItemsDataToPlayer(NetworkConnection target, string serializedJson)
    {
        currentRolePlay = (RolePlayData)ISerializable.Deserialize(serializedJson);
        LOADED = true;
    }
}
