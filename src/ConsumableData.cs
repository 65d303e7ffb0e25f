/*
 * Holds one consumable item's data, filled by ItemManager from a database row, and applies its
 * effects to the local player's bars. UseItem walks the Effects array and hands each Self effect
 * to ApplyEffectOnSelf. That method changes a bar in PlayerController.me.playerData, clamps it,
 * calls UpdateHealthSlider and, for visible bars, refreshes the bar's BarUI.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;
public class ConsumableData : IConsumable, Item, ISerializable
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Job { get; set; }
    public TypeConsumable TypeConsumable { get; set; }
    public TypeItem TypeItem { get { return TypeItem.Consumable; } }
    public int Level { get; set; }
    public string Quality { get; set; }
    public int Price { get; set; }
    public bool IsCritical { get; set; }
    public string Color { get; set; }
    public string Description { get; set; }
    public JSONArray Effects { get; set; }
    public JSONObject OtherInfo { get; set; }
    public int Pod { get; set; }
    public int PiCost { get; set; }
    public bool Consume { get; set; }
    public bool IsStackable { get; set; }

    /// <summary>
    /// Names of the properties to serialize; a new list is built on each read.
    /// </summary>
    public List<string> SerializableAttributes
    {
        get
        {
            List<string> attributes = new List<string>()
            {
                    "Id",
                    "Name",
                    "TypeConsumable",
                    "Level",
                    "Quality",
                    "Price",
                    "IsCritical",
                    "Color",
                    "Description",
                    "Effects",
                    "OtherInfo",
                    "Pod",
                    "PiCost",
                    "Consume",
                    "IsStackable"
                
            };
            return attributes;
        }
    }

    public ConsumableData()
    {

    }

    public ConsumableData(string id, string name, string job, TypeConsumable typeConsumable, int level, string quality, int price, bool isCritical, string color, string description, JSONArray effects, JSONObject otherInfo, int pod, int piCost, bool consume, bool isStackable, int quantity)
    {
        Id = id;
        Name = name;
        Job = job;
        TypeConsumable = typeConsumable;
        Level = level;
        Quality = quality;
        Price = price;
        IsCritical = isCritical;
        Color = color;
        Description = description;
        Effects = effects;
        OtherInfo = otherInfo;
        Pod = pod;
        PiCost = piCost;
        Consume = consume;
        IsStackable = isStackable;
    }
    /// <summary>
    /// Effects run in array order, and each entry must carry Target and Effect. A missing key, or
    /// any Target other than Self, throws, and effects earlier in the array stay applied. An empty
    /// array does nothing.
    /// </summary>
    public void UseItem()
    {
        foreach(KeyValuePair<string, JSONNode> effect in Effects)
        {
            JSONObject obj = (JSONObject)effect;
            if (obj.HasKey("Target") && obj.HasKey("Effect"))
            {
                if ((string)obj["Target"] == "Self")
                {
                    ApplyEffectOnSelf((JSONObject)obj["Effect"]);
                }
                else
                {
                    throw new System.NotSupportedException("Only the Self target is supported");
                }
            }
            else
            {
                throw new KeyNotFoundException("Missing Target or Effect data");
            }
        }
            
        
    }

    /// <summary>
    /// Value is a change, not a target: it is added to the bar's current value and clamped to
    /// 0..MaxTotal. With current 40 and max 100, a Value of 80 gives 100 and a Value of -50 gives
    /// 0. An unknown Attribute or a missing key throws KeyNotFoundException.
    /// </summary>
    public void ApplyEffectOnSelf(JSONObject effect)
    {
        if (effect.HasKey("Attribute") && effect.HasKey("Value"))
        {
            string statId = effect["Attribute"];
            int newValue = effect["Value"];
            Dictionary<string, PlayerBar> statDic = PlayerController.me.playerData.barDictionnary;
            if (statDic.ContainsKey(statId))
            {
                int oldValue = statDic[statId].CurrentValue;
                int maxValue = statDic[statId].MaxTotal;
                newValue = newValue + oldValue;
                if (newValue < 0) { newValue = 0; }
                if (newValue > maxValue) { newValue = maxValue; }
                statDic[statId].CurrentValue = newValue;
                // This refresh is called for whichever bar id was changed.
                PlayerController.me.playerData.UpdateHealthSlider();
                // Visibility comes from the roleplay's bar definition with the same id, not from
                // the player's own bar.
                if (RolePlayManager.currentRolePlay.BarDictionnary[statId].IsVisible)
                {
                    statDic[statId].barUI.UpdateBarSlider();
                }
            }
            else
            {
                throw new KeyNotFoundException("No attribute with id " + statId);
            }
        }
        else
        {
            throw new KeyNotFoundException("Missing Attribute or Value data");
        }
    }
}
