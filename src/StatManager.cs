/*
 * Fetches stat definitions over HTTP on the server and files each row into the static
 * RolePlayManager.currentRolePlay. It must therefore run after that object exists, as GetAllData
 * arranges. Rows of type "Stats" become StatData under a "0S"-prefixed id, and rows of type "Bar"
 * become BarData under a "0B"-prefixed id. LOADED turns true once the response is processed, and
 * GetAllData polls for it.
 */
using System.Collections;
using SimpleJSON;
using UnityEngine;
using Mirror;
using UnityEngine.Networking;

internal class StatManager : NetworkBehaviour
{
    public static StatManager statManager;
    public bool LOADED = false;

    void Start()
    {
        statManager = this;
    }

    [Server]
    public IEnumerator GetStatsData()
    {
        WWWForm form = new WWWForm();
        while (!DataConnector.dataConnector)
        {
            yield return null;
        }
        form.AddField("servername", DataConnector.dataConnector.mySQLserver);
        form.AddField("username", DataConnector.dataConnector.username);
        form.AddField("password", DataConnector.dataConnector.password);
        form.AddField("dbname", DataConnector.dataConnector.dbname);

        string url = DataConnector.dataConnector.http + "://" + DataConnector.dataConnector.api + "/unityPHP/StatsData.php";

        using (UnityWebRequest www = UnityWebRequest.Post(url, form))
        {
            yield return www.SendWebRequest();
            // On a failed request the coroutine ends with LOADED still false.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
                yield break;
            }
            else
            {
                var stats = (JSONArray)JSON.Parse(www.downloadHandler.text);

                for (int i = 0; i < stats.Count; i++)
                {
                    string _id = stats[i]["id"].Value;
                    string _name = stats[i]["name"].Value;
                    string _type = stats[i]["type"].Value;
                    // The order column must hold an integer string; otherwise int.Parse throws and
                    // the remaining rows are not added.
                    int _index = int.Parse(stats[i]["order"].Value);
                    string _color = stats[i]["color"].Value;
                    string _abr = stats[i]["shortName"].Value;
                    JSONObject _effect = stats[i]["effect"].AsObject;

                    if (_type == "Stats")
                    {
                        StatData statData = new StatData() { Id = "0S" + _id, Name = _name, Index = _index, Color = _color, Abr = _abr, OtherInfo = _effect};
                        // Dictionary.Add throws on a duplicate id, so a repeated id of the same
                        // type stops loading at that row.
                        RolePlayManager.currentRolePlay.StatDictionnary.Add(statData.Id, statData);
                    }
                    else if (_type == "Bar")
                    {
                        // The bar flags are read from the effect object, and a missing
                        // EntrainDeath or IsVisible key falls back to false. The whole effect
                        // object is still kept in OtherInfo.
                        BarData barData = new BarData() { Id = "0B" + _id, Name = _name, Index = _index, Color = _color, Abr = _abr, EntrainDeath = _effect.GetValueOrDefault("EntrainDeath",false).AsBool, IsVisible = _effect.GetValueOrDefault("IsVisible", false).AsBool, Icone = _effect.GetValueOrDefault("Icone", false), OtherInfo = _effect };
                        RolePlayManager.currentRolePlay.BarDictionnary.Add(barData.Id, barData);
                    }
                    else
                    {
                        // Any other type string stops the load by throwing, which leaves LOADED
                        // false.
                        throw new System.NotImplementedException("Unknown stat type: " + _type);
                    }
                }
            }
            LOADED = true;
        }
    }
}
