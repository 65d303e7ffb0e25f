/*
 * Holds an equipped item's id and enchantment JSON; SerializableAttributes lists both property
 * names in a new list on each read.
 */
using System.Collections.Generic;
using SimpleJSON;

public class PlayerEquipment : ISerializable
{
    public string Id { get; set; }
    public JSONObject Enchant { get; set; }

    public List<string> SerializableAttributes
    {
        get
        {
            return new List<string>()
            {
                "Id",
                "Enchant"
            };
        }
    }
}
