/*
 * Builds a small in-memory role play for the rule tests: one job, two stats, two bars, one item
 * each of resource, equipment and consumable, all cross-referenced by ids. Each call of Data
 * returns a new object graph. NewPlayer installs that role play in RolePlayManager's statics and
 * creates a local PlayerController with its PlayerData, wiring them together so rule code that
 * reaches through those statics finds a player.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// A small role play and a local player, for the rules that need no running game.
/// </summary>
internal static class Rpg
{
    public static RolePlayData Data()
    {
        // The job "0J2" ties the items together: its harvest yields "0R1", and its craft of "0E1"
        // lists two "0R1", the quantity RulesTests reads back after a round trip.
        JobData miner = new JobData("0J2", "Miner", "AA8800", JSON.Parse("{\"tool\":\"pick\"}").AsObject, "Mine");
        miner.RecoltOfJob.Add(new HarvestData("0R1", "0J2", new JSONObject(), 1, 50, 1, new List<string> { "0R1" }, 2));
        miner.CraftOfJob.Add(new CraftData("0E1", "0J2", 0, 60, 2, new List<string>(), new Dictionary<string, int> { { "0R1", 2 } }, 3));
        return new RolePlayData
        {
            Id = "RP1",
            Name = "Test",
            map = JSON.Parse("{\"MapName\":\"m\",\"Width\":1,\"Height\":1,\"Tiles\":[]}").AsObject,
            StatDictionnary = new Dictionary<string, StatData>
            {
                { "0S1", new StatData { Id = "0S1", Name = "Strength", Index = 1, Color = "FF0000", Abr = "STR", OtherInfo = JSON.Parse("{\"StatModifiers\":[{\"StatId\":\"0B7\",\"Step\":10,\"Value\":5},{\"StatId\":\"0S2\",\"Step\":5,\"Value\":1}]}").AsObject } },
                { "0S2", new StatData { Id = "0S2", Name = "Agility", Index = 2, Color = "00FF00", Abr = "AGI" } },
            },
            BarDictionnary = new Dictionary<string, BarData>
            {
                { "0B7", new BarData { Id = "0B7", Name = "Life", Index = 1, Color = "FF0000", Icone = "Life" } },
                { "0B8", new BarData { Id = "0B8", Name = "Mana", Index = 2, Color = "0000FF", Icone = "Mana", IsVisible = true } },
            },
            RessourceDictionnary = new Dictionary<string, IRessource> { { "0R1", new RessourceData("0R1", 0, "Iron", 1, 5, "0J2", "888888", null, "Ore", false, "Common") } },
            EquipementDictionnary = new Dictionary<string, IEquipment> { { "0E1", new EquipmentData("0E1", "0J2", 3, 1, "Rare", false, "Sword", 40, "Sharp", "CCCCCC", JSON.Parse("{\"ItemBonus\":{\"0S1\":3}}").AsObject, EquipmentType.Weapon) } },
            ConsumableDictionnary = new Dictionary<string, IConsumable> { { "0C1", new ConsumableData("0C1", "Potion", "0J2", TypeConsumable.Potion, 1, "Common", 10, false, "FF00FF", "Heals", JSON.Parse("[{\"Target\":\"Self\",\"Effect\":{\"Attribute\":\"0B7\",\"Value\":25}}]").AsArray, new JSONObject(), 1, 2, true, true, 0) } },
            JobDictionnary = new Dictionary<string, JobData> { { "0J2", miner } },
        };
    }

    public static PlayerData NewPlayer()
    {
        // Overwrites RolePlayManager.currentRolePlay, RolePlayManager.rolePlayManager and
        // PlayerController.me, so each call replaces whatever player an earlier test left behind.
        RolePlayManager.currentRolePlay = Data();
        RolePlayManager.rolePlayManager = new GameObject("rolePlay").AddComponent<RolePlayManager>();
        GameObject player = new GameObject("player");
        PlayerController.me = player.AddComponent<PlayerController>();
        PlayerController.me.playerData = player.AddComponent<PlayerData>();
        return PlayerController.me.playerData;
    }
}
