/*
 * Loads job, harvest and craft definitions from a web endpoint on the server, and keeps players'
 * resource counts in step across server, client and database. GetAllJobsData starts the job
 * request and waits for it, because the harvest and craft loaders attach their rows to jobs looked
 * up by id. Those two loaders then run side by side, and LOADED becomes true once both have
 * finished. The commands run on the server: each changes the player's resource dictionary, tells
 * the owning client through a TargetRpc, and writes the new count to the database. The TargetRpcs
 * mirror the change on the client and refresh the inventory and the pending UI row held in
 * actualRessourceModified.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Mirror;

class JobManager : NetworkBehaviour
{

    /// <summary>
    /// Set to this instance in Start, so it stays null until Start has run.
    /// </summary>
    public static JobManager jobManager;

    /// <summary>
    /// Each flag is set only after its request succeeds and its rows are parsed. GetAllJobsData
    /// polls these flags once per frame.
    /// </summary>
    private bool JobsLoaded = false;
    private bool HarvestsLoaded = false;
    private bool CraftsLoaded = false;
    /// <summary>
    /// Becomes true only after jobs, harvests and crafts have all been loaded.
    /// </summary>
    public bool LOADED = false;

    /// <summary>
    /// The UI row whose count text the next add or remove TargetRpc refreshes. A refusal simply
    /// drops it, and each of these paths resets it to null.
    /// </summary>
    public JobActionRessourceScrollItem actualRessourceModified = null;
    
    void Start()
    {
        jobManager = this;
    }

    /// <summary>
    /// Coroutine meant for StartCoroutine that yields one frame at a time while it waits. The job
    /// request starts only when MyNetworkManager.usedb is true.
    /// </summary>
    [Server]
    public IEnumerator GetAllJobsData() {
        if(MyNetworkManager.usedb){
			StartCoroutine(JobDataCorroutine());
		}

		// Crafts and harvests must not start before the job dictionary is filled, since their rows
		// are matched to jobs by id and dropped when no job is found.
		while(!JobsLoaded){
			yield return null;
		}

		Debug.Log("Jobs loaded !");

		StartCoroutine(HarvestDataCorroutine());
        StartCoroutine(CraftDataCorroutine());


        // The two loaders run concurrently. Waiting on both flags lets either one finish first.
        while(!HarvestsLoaded || !CraftsLoaded){

        	yield return null;
        }
        LOADED = true;
        Debug.Log("Crafts and harvests loaded !");
    }

    public IEnumerator JobDataCorroutine() {
        // The form carries the connection settings from DataConnector. Each loader posts the same
        // four fields and differs only in the script path.
        WWWForm form = new WWWForm();
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        string URL = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api
                + "/unityPHP/JobData.php";
        using (UnityWebRequest www = UnityWebRequest.Post(URL, form)) {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success) {
                Debug.Log(www.error);
            } else {

                // The cast expects the response to be a JSON array of row objects.
                JSONArray jsonArray = (JSONArray)JSON.Parse(www.downloadHandler.text); //we have our raw data so we parse it
                    
                
                for (int i = 0; i < jsonArray.Count; ++i) //looping through the items in the array
                {

                    // Prefixes the numeric id with "0J" so the key matches the jobId that the
                    // craft and harvest loaders build the same way. For example, id 3 becomes
                    // "0J3".
                    string id = "0J" + (string)jsonArray[i]["id"];
                    string name = jsonArray[i]["name"].Value;
                    string colorJob = jsonArray[i]["color"].Value;
                    JSONObject attribute = jsonArray[i]["attribute"].AsObject;
                    string icon = jsonArray[i]["icon"].Value;

                    // Dictionary.Add throws on a repeated id, which ends this coroutine before
                    // JobsLoaded is set.
                    RolePlayManager.currentRolePlay.JobDictionnary.Add(id, new JobData(id, name, colorJob, attribute, icon));

                }

                JobsLoaded = true;
            }
        }

        yield break;

    }

    public IEnumerator CraftDataCorroutine() {
        WWWForm form = new WWWForm();
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        string URL = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api
                + "/unityPHP/CraftData.php";
        using (UnityWebRequest www = UnityWebRequest.Post(URL, form)) {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success) {
                Debug.Log(www.error);
            } else {

                JSONArray jsonArray = (JSONArray)JSON.Parse(www.downloadHandler.text); //we have our raw data so we parse it
                  
                
                for (int i = 0; i < jsonArray.Count; ++i) //looping through the items in the array
                {

                    // The item id is kept as sent. The job id gets the same "0J" prefix used for
                    // the job dictionary keys.
                    string itemId = (string)jsonArray[i]["itemId"];
                    string jobId = "0J" + (string)jsonArray[i]["jobId"];
                    // int.Parse throws on a missing or non-numeric field, which ends the coroutine
                    // before CraftsLoaded is set.
                    int bonus = int.Parse(jsonArray[i]["bonus"].Value);
                    int success = int.Parse(jsonArray[i]["success"].Value);
                    int successLevel = int.Parse(jsonArray[i]["successLevel"].Value);

                    List<string> haveCritical = new List<string>();
                    JSONObject criticalInfo = jsonArray[i]["criticalInfo"].AsObject;
                    int timeUnit = int.Parse(jsonArray[i]["timeUnit"].Value);

                    // A row without a criticalInfo object keeps an empty critical list. Otherwise
                    // each value under criticalItem is taken as an item id string.
                    if(criticalInfo!=null){
                    	foreach (JSONNode item in criticalInfo["criticalItem"].Values)
		                {
		                    
		                        string crititem = (string)item;

                        		haveCritical.Add(crititem);
		                }
                    }

                    JSONObject ListOfItem = jsonArray[i]["listOfItem"].AsObject;

                    Debug.Log(itemId + " :" + (string)ListOfItem);

                    Dictionary<string, int> listOfItem = new Dictionary<string, int>();
                    // Each entry under listOfItem is a two-element array [itemId, quantity]. For
                    // example, ["12","3"] adds key "12" with quantity 3. A repeated item id throws
                    // from Add.
                    foreach (KeyValuePair<string, JSONNode> item in ListOfItem["listOfItem"])
		                {

		                    	JSONArray pair = (JSONArray)item.Value;
		                    	string idItem = (string)pair[0];
		                    	int quantity = int.Parse((string)pair[1]);

		                    	listOfItem.Add(idItem, quantity);
		                }


		            JobData job;
                    // A row whose job id is not in the dictionary is skipped without any message.
                    RolePlayManager.currentRolePlay.JobDictionnary.TryGetValue(jobId, out job);
                    if(job != null){
 						job.CraftOfJob.Add(new CraftData(itemId, jobId, bonus, success, successLevel, haveCritical, listOfItem, timeUnit));


                    }



                }

                CraftsLoaded = true;
            }
        }

        yield break;

    }

    public IEnumerator HarvestDataCorroutine() {
        WWWForm form = new WWWForm();
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        string URL = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api
                + "/unityPHP/HarvestData.php";
        using (UnityWebRequest www = UnityWebRequest.Post(URL, form)) {
            yield return www.SendWebRequest();

            if (www.result != UnityWebRequest.Result.Success) {
                Debug.Log(www.error);
            } else {

                JSONArray jsonArray = (JSONArray)JSON.Parse(www.downloadHandler.text); //we have our raw data so we parse it
                    
                
                for (int i = 0; i < jsonArray.Count; ++i) //looping through the items in the array
                {

                    string itemId = (string)jsonArray[i]["itemId"];
                    string jobId = "0J" + (string)jsonArray[i]["jobId"];
                    // Kept as a raw JSON object on the HarvestData.
                    JSONObject otherInfo = jsonArray[i]["otherInfo"].AsObject;
                    int bonus = int.Parse(jsonArray[i]["bonus"].Value);
                    int success = int.Parse(jsonArray[i]["success"].Value);
                    int successLevel = int.Parse(jsonArray[i]["successLevel"].Value);

                    List<string> haveCritical = new List<string>();
                    JSONObject criticalInfo = jsonArray[i]["criticalInfo"].AsObject;
                    int timeUnit = int.Parse(jsonArray[i]["timeUnit"].Value);

                    if(criticalInfo!=null){
                    	foreach (JSONNode item in criticalInfo["criticalItem"].Values)
		                {
		                    
		                        string crititem = (string)item;

                        		haveCritical.Add(crititem);
		                }
                    }

                    // Same lookup as for crafts: harvest rows for unknown jobs are dropped.
                    JobData job;
                    RolePlayManager.currentRolePlay.JobDictionnary.TryGetValue(jobId, out job);
                    if(job != null){
 						job.RecoltOfJob.Add(new HarvestData(itemId, jobId, otherInfo, bonus, success, successLevel, haveCritical, timeUnit));



                    }

                }

                HarvestsLoaded = true;
            }
        }

        yield break;

    }

    /// <summary>
    /// Doubles backslashes and single quotes for use inside the single-quoted SQL literals built
    /// below. For example, it's becomes it''s. Null is returned as null.
    /// </summary>
    private static string EscapeSql(string value) {
        return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
    }


    /// <summary>
    /// The resource id must exist in RessourceDictionnary, or the indexer throws before any count
    /// changes.
    /// </summary>
    [Command(requiresAuthority=false)]
    public void CmdHarvest(string ressourceId, PlayerController player, NetworkConnectionToClient sender = null) {
        // Mirror sets sender to the calling client's connection; a call made on the server itself has none.
        if (sender != null && sender != player.connectionToClient) return;

        Debug.Log("CmdHarvest");
        int quantity = QuantityCalcul(player.playerData,RolePlayManager.currentRolePlay.RessourceDictionnary[ressourceId]);
        Debug.Log(quantity);
        // The first gain creates the entry and later gains add to it, so a roll of zero still
        // creates an entry holding 0.
        if (!player.playerData.ressourceDictionnary.ContainsKey(ressourceId)) {
            player.playerData.ressourceDictionnary.Add(ressourceId, quantity);
        } else {
            player.playerData.ressourceDictionnary[ressourceId] += quantity;
        }

        // The client receives only the delta, not the total, and applies it to its own copy.
        TargetRpcAddRessource(player.connectionToClient, ressourceId, quantity);



        int nbOfRessource = player.playerData.ressourceDictionnary[ressourceId];

        // The upsert stores the absolute total, so running it again sets the same value instead of
        // adding. A total of zero is not written. Substring(2, ...) drops the first two characters
        // of the id, so "ab17" is stored as "17".
        if (MyNetworkManager.usedb && nbOfRessource!=0) {
            string sql = "INSERT INTO RessourcePlayer (idPlayer, idRessource, quantity) VALUES (" + "'" +
                EscapeSql(player.loginName) + "', '" + EscapeSql(ressourceId.Substring(2, ressourceId.Length-2)) + "'," + nbOfRessource + ") ON DUPLICATE KEY UPDATE quantity = " + nbOfRessource;


            DataConnector.dataConnector.ReadSQL(sql);
        }
    }

    [TargetRpc]
    public void TargetRpcAddRessource(NetworkConnection target, string ressourceId, int quantity) {
        // On a host, the command has already changed the server's dictionary, so only a pure
        // client applies the delta here. The inventory and UI refresh run in both cases.
        if (!isServer) {
            if (!PlayerController.me.playerData.ressourceDictionnary.ContainsKey(ressourceId)) {
                PlayerController.me.playerData.ressourceDictionnary.Add(ressourceId, quantity);
            } else {
                PlayerController.me.playerData.ressourceDictionnary[ressourceId] += quantity;
            }

        }
        // Update inventory item quantity or add it
        Inventory.inventory.ChangeItemInInventory(ressourceId, PlayerController.me.playerData.ressourceDictionnary[ressourceId]);
        // The pending UI row shows the new total and is then released, so it receives only one
        // refresh.
        if (actualRessourceModified != null) {
            actualRessourceModified.ressourceNb.text = PlayerController.me.playerData.ressourceDictionnary[ressourceId].ToString();
            actualRessourceModified = null;
        }
    }

    /// <summary>
    /// Draws a roll with Random.Range(1, 100), which gives 1 to 99, against a fixed bonus of 50.
    /// Rolls above 50 return 0; otherwise the result is 1 plus the tens of the margin. A roll of 23
    /// gives 1 + 27/10 = 3, a roll of 50 gives 1, and a roll of 1 gives 5, the highest result.
    /// </summary>
    public int QuantityCalcul(PlayerData playerData, IRessource ressource) {
        int roll = UnityEngine.Random.Range(1, 100);
        int bonus = 50;
        if ((bonus - roll) < 0) {

            return 0;

        } else {

            return 1 + Mathf.FloorToInt((bonus - roll) / 10);

        }
    }

    [Command(requiresAuthority=false)]
    public void CmdSellRessource(string ressourceId, PlayerController player, NetworkConnectionToClient sender = null) {
        if (sender != null && sender != player.connectionToClient) return;
        // With less than one unit there is nothing to sell, so the client is told to drop its
        // pending UI row and no count or balance changes.
        if (player.playerData.FindItemQuantity(ressourceId) < 1) {
            TargetRpcRefuseAction(player.connectionToClient);
            return;
        }
        // Each call sells exactly one unit and credits that resource's Price from
        // RessourceDictionnary.
        player.playerData.ressourceDictionnary[ressourceId] -= 1;

        player.playerData.Networkmoney += RolePlayManager.currentRolePlay.RessourceDictionnary[ressourceId].Price;

        // The balance and the resource count are written in two separate statements, the balance
        // first.
        if (MyNetworkManager.usedb) {
            string sql = "Update Player Set money = " + player.playerData.money + " where login like '" +
            EscapeSql(player.loginName) + "'";
            DataConnector.dataConnector.ReadSQL(sql);
        }
        // Update personnal inventory
        TargetRpcAddRessource(player.connectionToClient, ressourceId, -1);

        int nbOfRessource = player.playerData.ressourceDictionnary[ressourceId];

        // Unlike a harvest, a count that drops to zero is still written.
        if (MyNetworkManager.usedb) {

            string sql = "INSERT INTO RessourcePlayer (idPlayer, idRessource, quantity) VALUES (" + "'" +
                EscapeSql(player.loginName) + "', '" + EscapeSql(ressourceId.Substring(2, ressourceId.Length-2)) + "'," + nbOfRessource + ") ON DUPLICATE KEY UPDATE quantity = " + nbOfRessource;


            DataConnector.dataConnector.ReadSQL(sql);

        }
    }

    [TargetRpc]
    public void TargetRpcRefuseAction(NetworkConnection target) {
        // A refusal only drops the pending UI row; no counts change on either side.
        actualRessourceModified = null;
    }
    [Command(requiresAuthority=false)]
    public void CmdRemoveRessource(string ressourceId, int quantity, PlayerController player, NetworkConnectionToClient sender = null) {
        if (sender != null && sender != player.connectionToClient) return;
        // Negative amounts are refused so a removal cannot add. Zero passes and only triggers the
        // client refresh and the database write. For example, holding 4 and removing 5 would give
        // -1 and is refused.
        if (quantity < 0 || player.playerData.FindItemQuantity(ressourceId) - quantity < 0) {
            TargetRpcRefuseAction(player.connectionToClient);
            return;
        }
        player.playerData.ressourceDictionnary[ressourceId] -= quantity;
        // Update inventory item quantity or add it
        TargetRpcRemoveRessource(player.connectionToClient, ressourceId, quantity);

        int nbOfRessource = player.playerData.ressourceDictionnary[ressourceId];

        if (MyNetworkManager.usedb) {

            string sql = "INSERT INTO RessourcePlayer (idPlayer, idRessource, quantity) VALUES (" + "'" +
                EscapeSql(player.loginName) + "', '" + EscapeSql(ressourceId.Substring(2, ressourceId.Length-2)) + "'," + nbOfRessource + ") ON DUPLICATE KEY UPDATE quantity = " + nbOfRessource;


            DataConnector.dataConnector.ReadSQL(sql);

        }

    }
    [TargetRpc]
    public void TargetRpcRemoveRessource(NetworkConnection target, string ressourceId, int quantity) {
        if (!isServer) {
            // Subtracts from an existing entry. The indexer throws if this client has no entry for
            // the resource.
            PlayerController.me.playerData.ressourceDictionnary[ressourceId] -= quantity;
        }
        Inventory.inventory.ChangeItemInInventory(ressourceId, PlayerController.me.playerData.ressourceDictionnary[ressourceId]);
        if (actualRessourceModified != null) {
            actualRessourceModified.ressourceNb.text = PlayerController.me.playerData.ressourceDictionnary[ressourceId].ToString();
            actualRessourceModified = null;
        }
    }
}
