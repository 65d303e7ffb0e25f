/*
 * Holds one equipment item's data as built by ItemManager from a database row. Unlike a consumable
 * it cannot be used, and its serializable list names the properties to save.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
public class EquipmentData : IEquipment, Item, ISerializable
{
    public string Id { get; set; }
    public string Job { get; set; }
    public int Pod { get; set; }
    public int Level { get; set; }
    public bool IsCritical { get; set; }
    public string Quality { get; set; }
    public string Name { get; set; }
    public int Price { get; set; }
    public string Description { get; set; }
    public string Color { get; set; }
    public JSONObject OtherInfo { get; set; }
    public JSONObject Enchant { get; set; }
    public bool IsStackable { get; set; }
    public TypeItem TypeItem { get { return TypeItem.Equipment; } }
    public EquipmentType EquipmentType { get; set; }

    /// <summary>
    /// A new list is built on each read; Job and Enchant are not in it.
    /// </summary>
    public List<string> SerializableAttributes
    {
        get
        {
            List<string> attributes = new List<string>()
            {
                    "Id",
                    "Pod",
                    "Level",
                    "IsCritical",
                    "Quality",
                    "Name",
                    "Price",
                    "Description",
                    "Color",
                    "OtherInfo",
                    "IsStackable",
                    "EquipmentType"
            };
            return attributes;
        }
    }

    public EquipmentData()
    {

    }


    /// <summary>
    /// IsStackable is set to false whatever the row holds, and Enchant is not set.
    /// </summary>
    public EquipmentData(string id, string job, int pod, int level, string quality, bool isCritical, string name, int price, string description, string color, JSONObject otherInfo, EquipmentType equipmentType)
    {
        Id = id;
        Job = job;
        Pod = pod;
        Level = level;
        Quality = quality;
        IsCritical = isCritical;
        Name = name;
        Price = price;
        Description = description;
        OtherInfo = otherInfo;
        Color = color;
        IsStackable = false;
        EquipmentType = equipmentType;
    }

    /// <summary>
    /// Equipment shares the Item interface with consumables, so every call here throws. Callers can
    /// tell equipment apart by TypeItem, which always returns Equipment.
    /// </summary>
    public void UseItem()
    {
        throw new System.Exception("this is not a consumable !");
    }
}
