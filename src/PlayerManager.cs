/*
 * Loads a player's saved state at login. The client asks the server, which posts one form per data
 * kind (info, resources, consumables, equipment, jobs, stats, bars) to web endpoints, parses each
 * JSON array into the player's PlayerData, and forwards the entries to the owning client through
 * target RPCs. Each kind has a loaded flag: the client's AskPlayerData waits for all seven, while
 * stats and bars alone gate UI creation and the modifier switch in UpdateStatsModifiers. On a host
 * the server and the local client share one PlayerData, so the RPC handlers check isServer to
 * avoid adding each entry twice.
 */
using System.Collections;
using System.Collections.Generic;
using Mirror;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerManager : NetworkBehaviour
{
    /// <summary>
    /// Set in Awake, so with several instances it refers to the one that woke last.
    /// </summary>
    public static PlayerManager playerManager;


    /// <summary>
    /// One flag per data kind, all on this component. Info, resources, consumables, equipment and
    /// jobs turn true only in their target RPCs on the client; stats and bars also turn true on the
    /// server right after their RPC is sent.
    /// </summary>
    private bool PlayerRessourcesLoaded;
    private bool PlayerConsumablesLoaded;
    private bool PlayerEquipmentsLoaded;
    private bool PlayerJobsLoaded;
    private bool PlayerInfoLoaded;
    private bool PlayerStatsLoaded;
    private bool PlayerBarLoaded;

    




    /// <summary>
    /// Set by UpdateStatsModifiers once stats and bars accept modifiers; nothing in this class sets
    /// it back to false.
    /// </summary>
    public bool LOADED;
 
    /// <summary>
    /// Handed to the local PlayerData in AskPlayerData, which uses it when UpdateHealthSlider runs.
    /// </summary>
    public Slider healthBar;

    /// <summary>
    /// Receives a CreateBarUi call for each visible bar in TargetRpcBarLoading.
    /// </summary>
    public BarUIList barUIList;

    void Awake()
    {
        playerManager = this;
    }


    /// <summary>
    /// Coroutine on the owning client: sends the load request, then polls once per frame until all
    /// seven flags are true before enabling modifiers. A fetch that ends early leaves its flag
    /// false and keeps this loop waiting.
    /// </summary>
    [Client]
    public IEnumerator AskPlayerData()
    {

        CmdGetPlayerData(PlayerController.me);
        // Assigned before any data arrives, so the slider is in place when UpdateStatsModifiers
        // calls UpdateHealthSlider.
        PlayerController.me.playerData.healthBar = healthBar;
        yield return null;

        while (  !PlayerRessourcesLoaded ||
                !PlayerConsumablesLoaded ||
                !PlayerEquipmentsLoaded ||
                !PlayerJobsLoaded ||
                !PlayerInfoLoaded ||
                !PlayerStatsLoaded ||
                !PlayerBarLoaded)
        {
            yield return null;
        }

        StartCoroutine(UpdateStatsModifiers(PlayerController.me.playerData));
    }

    /// <summary>
    /// All seven fetches start together and may finish in any order, which is why the dependent
    /// coroutines poll flags rather than run in sequence. Every fetch posts the DataConnector
    /// settings along with the login.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdGetPlayerData(PlayerController player, NetworkConnectionToClient sender = null)
    {
        // Mirror sets sender to the calling client's connection; a call made on the server itself has none.
        if (sender != null && sender != player.connectionToClient) return;
        // The waits below are for this player's stats and bars, not those of a player loaded before.
        PlayerStatsLoaded = PlayerBarLoaded = false;
        StartCoroutine(GetPlayerInfo(player));
        StartCoroutine(GetPlayerRessources(player));
        StartCoroutine(GetPlayerConsumables(player));
        StartCoroutine(GetPlayerEquipments(player));
        StartCoroutine(GetPlayerJobs(player));
        StartCoroutine(GetPlayerStats(player));
        StartCoroutine(GetPlayerBar(player));



        // On the server these two wait for the flags that GetPlayerStats and GetPlayerBar set on
        // the server side.
        StartCoroutine(CreatePlayerStatsUI());
        StartCoroutine(UpdateStatsModifiers(player.playerData));
    }

    /// <summary>
    /// Started on the server by the command and on the client by AskPlayerData, each with its own
    /// PlayerData, or with the same object on a host. It waits for stats and bars, switches on
    /// modifiers for every entry, refreshes sliders, then marks LOADED.
    /// </summary>
    public IEnumerator UpdateStatsModifiers(PlayerData playerData)
    {
        while(!PlayerBarLoaded || !PlayerStatsLoaded)
        {
            yield return null;
        }
        foreach (PlayerStats playerStats in playerData.statsDictionnary.Values)
        {
            playerStats.CanApplyModifiers = true;
        }

        foreach (PlayerBar playerBar in playerData.barDictionnary.Values)
        {
            playerBar.CanApplyModifiers = true;
            // Bars that received no UI in TargetRpcBarLoading have a null barUI and are skipped.
            if (playerBar.barUI != null) playerBar.barUI.UpdateBarSlider();
        }
        playerData.UpdateHealthSlider();

        LOADED = true;

    }

    #region PlayerInfo

    /// <summary>
    /// Each row overwrites money and timeUnit, so with several rows the last one wins. An empty or
    /// non-array response leaves both unchanged but still sends the loaded RPC.
    /// </summary>
    [Server]
    public IEnumerator GetPlayerInfo(PlayerController player)
    {

        WWWForm form = new WWWForm();
        form.AddField("login", player.loginName);

        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/PlayerData.php";
        using UnityWebRequest www = UnityWebRequest.Post(url, form);

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            // A failed request ends the coroutine here, before TargetRpcPlayerInfoLoaded, so the
            // client's flag stays false.
            Debug.Log(www.error);
            yield break;
        }


        else
        {
            var result = JSON.Parse(www.downloadHandler.text) as JSONArray;

            if (result != null)
            {

                for (int i = 0; i < result.Count; i++)
                {
                    // int.Parse throws FormatException on non-numeric text, which also ends the
                    // coroutine before the loaded RPC.
                    player.playerData.Networkmoney = int.Parse(result[i]["money"].Value);
                    player.playerData.NetworktimeUnit = int.Parse(result[i]["timeUnit"].Value);
                    
                }
            }
        }
        
        TargetRpcPlayerInfoLoaded(player.connectionToClient);

    }

    [TargetRpc]
    public void TargetRpcPlayerInfoLoaded(NetworkConnection target)
    {   
        PlayerInfoLoaded = true;
    }

    #endregion

    #region Ressources

    /// <summary>
    /// Each row becomes the key "0R" plus the parsed number; parsing drops leading zeros, so
    /// resourceId "007" with quantity 3 is stored as "0R7" → 3.
    /// </summary>
    [Server]
    public IEnumerator GetPlayerRessources(PlayerController player)
    {
        WWWForm form = new WWWForm();

        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        form.AddField("who", player.loginName);
        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/ResourcePlayer.php";
        using UnityWebRequest www = UnityWebRequest.Post(url, form);

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            yield break;
        }
        else
        {
            var result = JSON.Parse(www.downloadHandler.text) as JSONArray;

            if (result != null)
            {
                if (result.Count != 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        string id = "0R" + int.Parse(result[i]["resourceId"].Value);
                        int quantity = int.Parse(result[i]["quantity"].Value);
                        // Dictionary.Add throws if the key already exists, for example from
                        // duplicate rows or a second load into the same PlayerData, and that stops
                        // the loop.
                        player.playerData.ressourceDictionnary.Add(id, quantity);
                        TargetRpcPlayerRessourceQuantity(player.connectionToClient, id, quantity);
                    }
                }
            }

            // Sent even when the array is null or empty, so a player with no resources still
            // finishes loading.
            TargetRpcPlayerRessourcesLoaded(player.connectionToClient);
        }
    }

    /// <summary>
    /// On a host the server loop has already added the entry to the shared PlayerData, so only a
    /// remote client adds it here. A quantity of 0 is stored but never put in the inventory.
    /// </summary>
    [TargetRpc]
    public void TargetRpcPlayerRessourceQuantity(NetworkConnection target, string itemId, int quantity)
    {
        if (!target.identity.isServer)
        {
            PlayerController.me.playerData.ressourceDictionnary.Add(itemId, quantity);
        }
    
        if (quantity != 0)
        {
            Inventory.inventory.ChangeItemInInventory(itemId, quantity);
        }
    }
    [TargetRpc]
    public void TargetRpcPlayerRessourcesLoaded(NetworkConnection target)
    {
        PlayerRessourcesLoaded = true;
    }
    #endregion

    #region Consumables
    /// <summary>
    /// Same pattern as resources with the prefix "0C": consumableId 12 with quantity 0 becomes
    /// "0C12" → 0 and does not appear in the inventory.
    /// </summary>
    [Server]
    public IEnumerator GetPlayerConsumables(PlayerController player)
    {
        WWWForm form = new WWWForm();

        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        form.AddField("who", player.loginName);
        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/ConsumablePlayer.php";
        using UnityWebRequest www = UnityWebRequest.Post(url, form);

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            yield break;
        }
        else
        {
            var result = JSON.Parse(www.downloadHandler.text) as JSONArray;

            if (result != null)
            {
                if (result.Count != 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        string id = "0C" + int.Parse(result[i]["consumableId"].Value);
                        int quantity = int.Parse(result[i]["quantity"].Value);
                        player.playerData.consumableDictionnary.Add(id, quantity);
                        TargetRpcPlayerConsumableQuantity(player.connectionToClient, id, quantity);

                    }
                }
            }
            TargetRpcPlayerConsumableLoaded(player.connectionToClient);
        }

        
    }
    [TargetRpc]
    public void TargetRpcPlayerConsumableQuantity(NetworkConnection target, string consumableID, int quantity)
    {
        if (!target.identity.isServer)
        {
            PlayerController.me.playerData.consumableDictionnary.Add(consumableID, quantity);
        }

        if (quantity != 0)
        {
            Inventory.inventory.ChangeItemInInventory(consumableID, quantity);
        }
    }
    [TargetRpc]
    public void TargetRpcPlayerConsumableLoaded(NetworkConnection target)
    {
        PlayerConsumablesLoaded = true;
    }
    #endregion

    #region Equipments
    /// <summary>
    /// Equipment goes into a list, not a dictionary, so repeated ids are kept as separate entries.
    /// The enchant field is kept as a JSONObject, and each piece is serialized through
    /// ISerializable and sent in its own RPC.
    /// </summary>
    [Server]
    public IEnumerator GetPlayerEquipments(PlayerController player)
    {
        WWWForm form = new WWWForm();
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        form.AddField("who", player.loginName);
        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/EquipmentPlayer.php";

        using UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            yield break;
        }
        else
        {
            var result = JSON.Parse(www.downloadHandler.text) as JSONArray;

            if (result != null)
            {
                if (result.Count != 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        string id = "0E" + int.Parse(result[i]["equipmentId"].Value);
                        JSONObject enchant = result[i]["enchant"].AsObject;
                        PlayerEquipment equipmentData = new PlayerEquipment{
                            Id = id,
                            Enchant = enchant
                        };

                        player.playerData.equipmentList.Add(equipmentData);

                        TargetRpcPlayerEquipmentLoading(player.connectionToClient, ((ISerializable)equipmentData).Serialize());
                    }
                }
            }

            TargetRpcPlayerEquipmentsLoaded(player.connectionToClient);

        }
    }
    /// <summary>
    /// Deserialized on every side, but only a remote client appends it to the list. Each call adds
    /// exactly one to the inventory, so two rows with equipmentId 4 give "0E4" a count of 2.
    /// </summary>
    [TargetRpc]
    public void TargetRpcPlayerEquipmentLoading(NetworkConnection target, string serializedPlayerEquipment)
    {
        PlayerEquipment playerEquipment = (PlayerEquipment)ISerializable.Deserialize(serializedPlayerEquipment);
        if (!target.identity.isServer)
        {
            PlayerController.me.playerData.equipmentList.Add(playerEquipment);
        }
        Inventory.inventory.ChangeItemInInventory(playerEquipment.Id, 1);
    }
    [TargetRpc]
    public void TargetRpcPlayerEquipmentsLoaded(NetworkConnection target)
    {
        PlayerEquipmentsLoaded = true;
    }

    #endregion

    #region Jobs
    /// <summary>
    /// The login goes into the form twice, as "Login" and "who". Each row is keyed "0J" plus jobId
    /// and holds exp and level.
    /// </summary>
    [Server]
    public IEnumerator GetPlayerJobs(PlayerController player)
    {
        WWWForm form = new WWWForm();

        form.AddField("Login", player.loginName);

        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        form.AddField("who", player.loginName);
        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/JobPlayer.php";

        using UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            yield break;
        }
        else
        {
            var result = JSON.Parse(www.downloadHandler.text) as JSONArray;


            if (result != null)
            {
                if (result.Count != 0)
                {
                    for (int i = 0; i < result.Count; i++)
                    {
                        string id = "0J" + int.Parse(result[i]["jobId"].Value);
                        int exp = int.Parse(result[i]["exp"].Value);
                        int level = int.Parse(result[i]["level"].Value);

                        PlayerJob jobData = new PlayerJob
                        {
                            Id = id,
                            Exp = exp,
                            JobLevel = level,
                        };

                        player.playerData.JobDictionnary.Add(id, jobData);
                        
                        TargetRpcPlayerJobLoading(player.connectionToClient, ((ISerializable)jobData).Serialize());

                    }
                }
            }
            TargetRpcPlayerJobsLoaded(player.connectionToClient);
        }

    }
    /// <summary>
    /// Jobs change no inventory; the isServer check skips the add on a host for the same reason as
    /// resources.
    /// </summary>
    [TargetRpc]
    public void TargetRpcPlayerJobLoading(NetworkConnection target, string serializedPlayerJob)
    {
        PlayerJob playerJob = (PlayerJob)ISerializable.Deserialize(serializedPlayerJob);
        if (!target.identity.isServer)
        {
            PlayerController.me.playerData.JobDictionnary.Add(playerJob.Id, playerJob);
        }
    }
    [TargetRpc]
    public void TargetRpcPlayerJobsLoaded(NetworkConnection target)
    {
        PlayerJobsLoaded = true;
    }
    #endregion

    #region Stats

    /// <summary>
    /// statId is not parsed, so the raw text is kept: "07" becomes "0S07", unlike resource ids,
    /// which drop leading zeros. Each stat keeps a reference back to its PlayerData, and all stats
    /// travel in one RPC as a list.
    /// </summary>
    [Server]
    public IEnumerator GetPlayerStats(PlayerController player)
    {
        WWWForm form = new WWWForm();

        form.AddField("Login", player.loginName);

        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        form.AddField("who", player.loginName);
        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/PlayerStats.php";
        using UnityWebRequest www = UnityWebRequest.Post(url, form);

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            yield break;
        }


        var result = JSON.Parse(www.downloadHandler.text) as JSONArray;

        if (result != null)
        {
            List<string> serializedStats = new List<string>();

            for (int i = 0; i < result.Count; i++)
            {

                string stringId = "0S" + result[i]["statId"].Value;
                int baseValue = int.Parse(result[i]["base"].Value);
                int mj = int.Parse(result[i]["mj"].Value);
                int stuff = int.Parse(result[i]["stuff"].Value);
                int bonus = int.Parse(result[i]["bonus"].Value);
                int baseCheck = int.Parse(result[i]["baseCheck"].Value);
                int mjCheck = int.Parse(result[i]["mjCheck"].Value);
                int stuffCheck = int.Parse(result[i]["stuffCheck"].Value);
                int bonusCheck = int.Parse(result[i]["bonusCheck"].Value);


                PlayerStats playerStats = new PlayerStats
                {
                    Id = stringId,
                    Base = baseValue,
                    Mj = mj,
                    Stuff = stuff,
                    Bonus = bonus,
                    BaseCheck = baseCheck,
                    MjCheck = mjCheck,
                    StuffCheck = stuffCheck,
                    BonusCheck = bonusCheck,
                    playerData = player.playerData,
                };

                player.playerData.statsDictionnary.Add(stringId, playerStats);
                

                serializedStats.Add(((ISerializable)playerStats).Serialize());
            }

            TargetRpcStatLoading(player.connectionToClient, serializedStats);
            // Set on the server right after the send; TargetRpcStatLoading sets it on a remote
            // client. If the response is not an array, neither happens.
            PlayerStatsLoaded = true;
        }
               
    }

    /// <summary>
    /// On a host it returns before touching the flag, because the server has already filled the
    /// shared dictionary and set the flag on this same component.
    /// </summary>
    [TargetRpc]
    public void TargetRpcStatLoading(NetworkConnection target, List<string> serializedStats)
    {

        if (target.identity.isServer)
        {
            return;
        }

        foreach (string serializedStat in serializedStats)
        {
            PlayerStats playerStats = (PlayerStats)ISerializable.Deserialize(serializedStat);
            // The reference back to PlayerData is assigned to the client's own PlayerData after
            // deserializing.
            playerStats.playerData = PlayerController.me.playerData;
            PlayerController.me.playerData.statsDictionnary.Add(playerStats.Id, playerStats);
        }

        PlayerStatsLoaded = true;

    }

    /// <summary>
    /// Waits for both flags so the lists read filled dictionaries, then waits for the
    /// CharacterGlobal singleton to exist before building both scroll-view lists.
    /// </summary>
    public IEnumerator CreatePlayerStatsUI()
    {
        while (!PlayerStatsLoaded || !PlayerBarLoaded)
        {
            yield return null;
        }
        while (CharacterGlobal.characterGlobal == null)
        {
            yield return null;
        }
        CharacterGlobal.characterGlobal.characterGlobalScrollView.CreationStatList();
        CharacterGlobal.characterGlobal.characterBarScrollView.CreationStatList();
    }

    #endregion
    #region Bar
    /// <summary>
    /// Bar ids reuse the statId column with the prefix "0B". The four max parts are stored
    /// separately next to currentValue, and every bar goes out in a single RPC.
    /// </summary>
    public IEnumerator GetPlayerBar(PlayerController player)
    {
        WWWForm form = new WWWForm();

        form.AddField("Login", player.loginName);

        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        form.AddField("who", player.loginName);
        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/PlayerBar.php";
        using UnityWebRequest www = UnityWebRequest.Post(url, form);

        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            yield break;
        }

        var result = JSON.Parse(www.downloadHandler.text) as JSONArray;

        if (result != null)
        {
            List<string> serializedBars = new List<string>();

            for (int i = 0; i < result.Count; i++)
            {
                string id = "0B" + result[i]["statId"].Value;
                int currentValue = int.Parse(result[i]["currentValue"].Value);
                int maxBase = int.Parse(result[i]["baseMax"].Value);
                int maxMj = int.Parse(result[i]["mjMax"].Value);
                int maxStuff = int.Parse(result[i]["stuffMax"].Value);
                int maxBonus = int.Parse(result[i]["bonusMax"].Value);

                PlayerBar playerBar = new PlayerBar
                {
                    Id = id,
                    CurrentValue = currentValue,
                    MaxBase = maxBase,
                    MaxMj = maxMj,
                    MaxStuff = maxStuff,
                    MaxBonus = maxBonus,
                    playerData = player.playerData,
                };

                player.playerData.barDictionnary.Add(id, playerBar);

                serializedBars.Add(((ISerializable)playerBar).Serialize());
            }
            TargetRpcBarLoading(player.connectionToClient, serializedBars);
            PlayerBarLoaded = true;
        }

    }

    [TargetRpc]
    public void TargetRpcBarLoading(NetworkConnection target, List<string> serializedBars)
    {
        foreach (string serializedBar in serializedBars)
        {
            PlayerBar playerBar = (PlayerBar)ISerializable.Deserialize(serializedBar);

            // Looked up in the current roleplay's bar definitions; an unknown id gives null, so
            // the bar is stored but gets no UI.
            BarData barData = RolePlayManager.currentRolePlay.BarDictionnary.GetValueOrDefault(playerBar.Id, null);

            if (target.identity.isServer)
            {
                // On a host the deserialized copy is swapped for the server's instance, so the UI
                // is bound to the object the server keeps updating. The indexer relies on
                // GetPlayerBar having added this key first.
                playerBar = PlayerController.me.playerData.barDictionnary[playerBar.Id];
            }
            else
            {
                PlayerController.me.playerData.barDictionnary.Add(playerBar.Id, playerBar);
            }
            if (barData != null)
            {
                if(barData.IsVisible)
                {
                    barUIList.CreateBarUi(playerBar, barData);
                }
            }
        }

        // Set on every side, a host included, once all bars have been handled.
        PlayerBarLoaded = true;
        
    }

    
    #endregion

}
