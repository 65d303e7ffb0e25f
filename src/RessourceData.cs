/*
 * Describes one resource item: id, name, level, price, owning job, color, type, critical flag,
 * quality and extra JSON info. SerializableAttributes names the eleven stored properties. When a
 * unit is sold, the item's Price is the amount credited.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RessourceData : IRessource
{

	public string Id { get; set; }
    public bool IsStackable { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Always TypeItem.Ressource. It has no setter and is absent from SerializableAttributes.
    /// </summary>
    public TypeItem TypeItem { get { return TypeItem.Ressource; } }
    public int Level { get; set; }
    public int Price { get; set; }
    public string Job { get; set; }
    public string Color { get; set; }
    public string Type { get; set; }
    public bool IsCritical { get; set; }
    public string Quality { get; set; }
    public SimpleJSON.JSONObject OtherInfo { get; set; }
    public List<string> SerializableAttributes { get {
        return new List<string>(){
                "Id",
                "IsStackable",
                "Name",
                "Level",
                "Price",
                "Job",
                "Color",
                "Type",
                "IsCritical",
                "Quality",
                "OtherInfo"
            };
        } }

    public RessourceData() {
    }

	public RessourceData(string id, int quantity, string name, int level, int price, string job, string colorRessource, SimpleJSON.JSONObject otherInfo, string type, bool isCritical, string quality) {
        this.Id = id;
        this.Name = name;
        this.Level = level;
        this.Price = price;
        this.Job = job;
        this.Color = colorRessource;
        this.OtherInfo = otherInfo;
        this.Type = type;
        this.IsCritical = isCritical;
        this.Quality = quality;
        // Only this constructor marks the resource stackable; the parameterless one leaves
        // IsStackable false.
        this.IsStackable = true;
    }

    /// <summary>
    /// Resources cannot be used as items: every call throws.
    /// </summary>
    public void UseItem() {
        throw new System.Exception("this is not a consumable !");
    }
}
