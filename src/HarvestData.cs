/*
 * Holds one harvest entry for a job: the harvested item id, the job id, a raw JSON object of extra
 * info, bonus and success numbers, the critical item ids, and a time value. JobManager creates one
 * per harvest row and appends it to the matching job's RecoltOfJob list.
 */
using System.Collections.Generic;

public class HarvestData : ISerializable
{

    public string ItemId { get; set; }
    public string JobId { get; set; }
    /// <summary>
    /// Kept as the JSON object taken from the response row, without further parsing.
    /// </summary>
    public SimpleJSON.JSONObject OtherInfo { get; set; }
    public int Bonus { get; set; }
    public int Success { get; set; }
    public int SuccessLevel { get; set; }
    public List<string> HaveCritical { get; set; }
    public int TimeUnit {get;set;}
    /// <summary>
    /// Returns a new list on each read, naming the eight properties above.
    /// </summary>
    public List<string> SerializableAttributes { get {
        return new List<string>(){
                "ItemId",
                "JobId",
                "OtherInfo",
                "Bonus",
                "Success",
                "SuccessLevel",
                "HaveCritical",
                "TimeUnit"
            };
        } }

    public HarvestData() {
    }

    public HarvestData(string itemId, string jobId, SimpleJSON.JSONObject otherInfo, int bonus, int success, int successLevel, List<string> haveCritical, int timeUnit) {
        ItemId = itemId;
        JobId = jobId;
        OtherInfo = otherInfo;
        Bonus = bonus;
        Success = success;
        SuccessLevel = successLevel;
        HaveCritical = haveCritical;
        TimeUnit = timeUnit;
    }
}
