/*
 * Holds one roleplay's definition: its id, its name, its map JSON and one dictionary per kind of
 * stat, item and job, keyed by prefixed ids. Setting Map also passes the new map to
 * RolePlayManager.SaveMap, but writing the public map field has no such side effect. FindItem and
 * FindStat route an id to the right dictionary by its first two characters.
 */
using System.Collections.Generic;
using SimpleJSON;


internal class RolePlayData : ISerializable
{
    public string Id
    {
        get;
        set;
    }
    public string Name
    {
        get;
        set;
    }
    /// <summary>
    /// Writing this field directly skips the SaveMap call, which is what the loader does when it
    /// builds the object.
    /// </summary>
    public JSONObject map;
    public JSONObject Map
    {
        get => map;
        set
        {
            map = value;
            RolePlayManager.rolePlayManager.SaveMap(value);
        }
    }
    public Dictionary<string, StatData> StatDictionnary
    {
        get;
        set;
    }
    public Dictionary<string, BarData> BarDictionnary
    {
        get;
        set;
    }
    public Dictionary<string, IRessource> RessourceDictionnary
    {
        get;
        set;
    }
    public Dictionary<string, IEquipment> EquipementDictionnary
    {
        get;
        set;
    }
    public Dictionary<string, IConsumable> ConsumableDictionnary
    {
        get;
        set;
    }
    public Dictionary<string, JobData> JobDictionnary
    {
        get;
        set;
    }

    public List<string> SerializableAttributes
    {
        get
        {
            List<string> attributes = new List<string>();
            attributes.Add("Id");
            attributes.Add("Name");
            attributes.Add("Map");
            attributes.Add("StatDictionnary");
            attributes.Add("BarDictionnary");
            attributes.Add("RessourceDictionnary");
            attributes.Add("EquipementDictionnary");
            attributes.Add("ConsumableDictionnary");
            attributes.Add("JobDictionnary");
            return attributes;
        }
    }

    /// <summary>
    /// For example, "0E12" has prefix "0E" and is looked up in EquipementDictionnary. An unknown id
    /// under a known prefix returns null, an unknown prefix throws ArgumentException, and an id
    /// shorter than two characters makes Substring throw.
    /// </summary>
    public Item FindItem(string itemId)
    {
        string itemType = itemId.Substring(0, 2);
        switch (itemType)
        {
            case "0R":
                return RessourceDictionnary.GetValueOrDefault(itemId);
            case "0E":
                return EquipementDictionnary.GetValueOrDefault(itemId);
            case "0C":
                return ConsumableDictionnary.GetValueOrDefault(itemId);
        }
        throw new System.ArgumentException("Invalid Item ID");
    }

    /// <summary>
    /// Uses the same prefix scheme as FindItem: "0S" ids come from StatDictionnary and "0B" ids
    /// from BarDictionnary, matching the prefixes StatManager adds.
    /// </summary>
    public IStat FindStat(string statId)
    {
        string statType = statId.Substring(0, 2);
        switch (statType)
        {
            case "0S":
                return StatDictionnary.GetValueOrDefault(statId);
            case "0B":
                return BarDictionnary.GetValueOrDefault(statId);
        }
        throw new System.ArgumentException("Invalid Stat ID");
    }
}
