/*
 * Loads the server's item catalogue from a web API into the roleplay's resource, consumable and
 * equipment dictionaries. GetAllItemsData starts one coroutine per item kind. Each coroutine posts
 * the database connection fields from DataConnector to a PHP endpoint, parses a JSON array of
 * rows, builds one data object per row, adds it under a prefixed id, and then sets its own loaded
 * flag. Once all three flags are set, LOADED becomes true. The static itemManager field gives
 * other code the instance set in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Mirror;
using UnityEngine.Profiling;
using TMPro;
using JetBrains.Annotations;

public class ItemManager : NetworkBehaviour
{
    public static ItemManager itemManager;
    /// <summary>
    /// Each flag is set only after its whole response has been parsed and stored; a failed request
    /// leaves it false.
    /// </summary>
    private bool ResourcesLoaded;
    private bool EquipmentsLoaded;
    private bool ConsumablesLoaded;
    public bool LOADED = false;

    private void Start()
    {
        itemManager = this;
    }

    [Server]
    public IEnumerator GetAllItemsData()
    {
        yield return null;
        if (MyNetworkManager.usedb){      
            StartCoroutine(RessourceData());
            StartCoroutine(ConsumableData());
            StartCoroutine(EquipmentData());

            while (!ResourcesLoaded || !ConsumablesLoaded || !EquipmentsLoaded)
            {
                yield return null;
            }
            LOADED = true;
            Debug.Log("Items loaded !");

        }
        
        
    }

    [Server]
    public IEnumerator RessourceData()
    {
        // Polls each frame until DataConnector.dataConnector exists, since the form below reads
        // its fields.
        while (DataConnector.dataConnector == null) { yield return null; }

        WWWForm form = new WWWForm();
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        // The scheme and host come from the connector and are followed by the fixed
        // /unityPHP/ResourceData.php path.
        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/ResourceData.php";
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();

            // A failure only logs the error, and nothing is added.
            if (www.result != UnityEngine.Networking.UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
                
            }
            else
            {
                // The body must be a JSON array with one object per row; a response that is not an
                // array fails this cast.
                JSONArray s = (JSONArray)JSON.Parse(www.downloadHandler.text);
                for (int i = 0; i < s.Count; i++)
                {
                    // Ids get a kind prefix, so a resource row with id 12 is stored as 0R12; job
                    // ids likewise become 0J plus jobId.
                    string Id = "0R" + s[i]["id"].Value;
                    string Name = s[i]["name"].Value;
                    // int.Parse throws on a missing or non-numeric field, which stops this
                    // coroutine before its flag is set.
                    int Level = int.Parse(s[i]["level"].Value);
                    int Price = int.Parse(s[i]["price"].Value);
                    string Job = "0J" + s[i]["jobId"].Value;
                    string Color = s[i]["color"].Value;
                    JSONObject otherInfo = null;
                    string type = s[i]["type"].Value;
                    // The column holds an integer: any non-zero value, such as 1, gives true, and
                    // 0 gives false.
                    bool isCritical = System.Convert.ToBoolean(int.Parse(s[i]["isCritical"].Value));
                    string quality = s[i]["quality"].Value;

                    RessourceData RD = new RessourceData(Id, 0, Name, Level, Price, Job, Color, otherInfo, type, isCritical, quality);

                    // Add throws on an id that is already present, so loading twice into the same
                    // dictionary fails on the first repeated row.
                    RolePlayManager.currentRolePlay.RessourceDictionnary.Add(Id, RD);
                    
                }
                ResourcesLoaded = true;
            }
        }
        
    }

    [Server]
    public IEnumerator EquipmentData()
    {
        WWWForm form = new WWWForm();
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/EquipmentData.php";
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityEngine.Networking.UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                JSONArray s = (JSONArray)JSON.Parse(www.downloadHandler.text);
                for (int i = 0; i < s.Count; i++)
                {
                    // Rows are handled the same way as resources, but with the 0E prefix.
                    string Id = "0E" + s[i]["id"].Value;
                    string Job = "0J" + s[i]["jobId"].Value;
                    int Pod = int.Parse(s[i]["pod"].Value);
                    int Level = int.Parse(s[i]["level"].Value);
                    string Name = s[i]["name"].Value;
                    bool isCritical = System.Convert.ToBoolean(int.Parse(s[i]["isCritical"].Value));
                    string quality = s[i]["quality"].Value;
                    int Price = int.Parse(s[i]["price"].Value);
                    string Description = s[i]["description"].Value;
                    string Color = s[i]["color"].Value;
                    JSONObject otherInfo = s[i]["otherInfo"].AsObject;
                    string type = s[i]["type"].Value;
                    // Every equipment row gets EquipmentType.Weapon.
                    EquipmentType equipmentType = EquipmentType.Weapon;

                    IEquipment equipmentdata = new EquipmentData(Id, Job, Pod, Level, quality, isCritical, Name, Price, Description, Color, otherInfo, equipmentType);

                    RolePlayManager.currentRolePlay.EquipementDictionnary.Add(Id, equipmentdata);
                }
                EquipmentsLoaded = true;
            }
        }

    }

    [Server]
    public IEnumerator ConsumableData()
    {
        WWWForm form = new WWWForm();
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/ConsumableData.php";
        using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();

            if (www.result != UnityEngine.Networking.UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                JSONArray s = (JSONArray)JSON.Parse(www.downloadHandler.text);
                for (int i = 0; i < s.Count; i++)
                {
                    // Consumable ids use the 0C prefix, so ids of different kinds differ even when
                    // their row ids match.
                    string Id = "0C" + s[i]["id"].Value;
                    string Name = s[i]["name"].Value;
                    string Job = "0J" + s[i]["jobId"].Value;
                    // Every consumable row becomes a Potion.
                    TypeConsumable typeConsumable = TypeConsumable.Potion; 
                    int Level = int.Parse(s[i]["level"].Value);
                    string quality = s[i]["quality"].Value;
                    int Price = int.Parse(s[i]["price"].Value);
                    bool isCritical = System.Convert.ToBoolean(int.Parse(s[i]["isCritical"].Value));
                    string Color = s[i]["color"].Value;
                    string Description = s[i]["description"].Value;
                    // The effect column is kept as a JSON array; ConsumableData.UseItem reads each
                    // entry's Target and Effect from it.
                    JSONArray Effect = s[i]["effect"].AsArray;
                    JSONObject otherInfo = s[i]["otherInfo"].AsObject;
                    int Pod = int.Parse(s[i]["pod"].Value);
                    int PiCost = int.Parse(s[i]["piCost"].Value);
                    bool consume = System.Convert.ToBoolean(int.Parse(s[i]["consume"].Value));
                    bool isStackable = System.Convert.ToBoolean(int.Parse(s[i]["isStackable"].Value));


                    // The last argument is the quantity parameter, passed as 0.
                    IConsumable consumableData = new ConsumableData(Id, Name, Job, typeConsumable, Level, quality, Price, isCritical, Color, Description, Effect, otherInfo, Pod, PiCost, consume, isStackable, 0);

                    RolePlayManager.currentRolePlay.ConsumableDictionnary.Add(Id, consumableData);

                }
                ConsumablesLoaded = true;
            }
        }

    }



}
