/*
 * Extends Item with equipment data: equipment type, level, price, quality and JSON objects for
 * enchantments and extra info.
 */
using SimpleJSON;

public interface IEquipment : Item
{
    string Job { get; set; }

    int Pod { get; set; }

    int Level { get; set; }

    int Price { get; set; }

    string Description { get; set; }

    JSONObject OtherInfo { get; set; }

    JSONObject Enchant { get; set; }

    EquipmentType EquipmentType { get; set; }

    bool IsCritical { get; set; }

    string Quality { get; set; }
}
