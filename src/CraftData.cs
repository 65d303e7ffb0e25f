/*
 * Holds one craft recipe for a job: the crafted item id, the job id, bonus and success numbers,
 * the critical item ids, the required items with their quantities, and a time value. JobManager
 * builds it with the full constructor. The parameterless constructor leaves every reference null
 * and every number zero.
 */
using System.Collections.Generic;

public class CraftData : ISerializable
{

    public string ItemId { get; set; }
    public string JobId { get; set; }
    public int Bonus { get; set; }
    public int Success { get; set; }
    public int SuccessLevel { get; set; }
    public List<string> HaveCritical { get; set; }
    /// <summary>
    /// Keys are item ids and values are quantities. JobManager fills it from two-element [id,
    /// quantity] JSON arrays.
    /// </summary>
    public Dictionary<string, int> ListOfItem { get; set; }
    public int TimeUnit {get;set;}

    /// <summary>
    /// Builds a fresh list on every read, so a caller that changes it does not affect later reads.
    /// </summary>
    public List<string> SerializableAttributes { get {
        return new List<string>(){
                "ItemId",
                "JobId",
                "Bonus",
                "Success",
                "SuccessLevel",
                "HaveCritical",
                "ListOfItem",
                "TimeUnit"
            };
        } }

    public CraftData() {
    }

    public CraftData(string itemId, string jobId, int bonus, int success, int successLevel, List<string> haveCritical, Dictionary<string, int> listOfItem, int timeUnit) {
        ItemId = itemId;
        JobId = jobId;
        Bonus = bonus;
        Success = success;
        SuccessLevel = successLevel;
        HaveCritical = haveCritical;
        ListOfItem = listOfItem;
        TimeUnit = timeUnit;
    }
}
