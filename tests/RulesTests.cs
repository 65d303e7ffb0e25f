/*
 * Tests the rules that need no hosted game: hex positions and neighbours, the choice of road
 * texture, loading and saving map JSON, stat modifiers, potion effects, serialization round trips
 * and id lookups. Engine.Reset runs before each test because xUnit builds a new instance per test,
 * and many of these tests assign statics such as HexGrid.grid and PlayerController.me. Tests build
 * GameObjects and components by hand and set the fields the code under test reads.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's rules that need no running game.
/// </summary>
public class RulesTests
{
    public RulesTests()
    {
        Engine.Reset();
    }

    [Fact]
    public void HexPositionsShiftOddRowsByHalfAHex()
    {
        // Columns are 2 units apart, so (2,0,0) lands at x 4. Odd rows move half a hex: column 3
        // on row 1 lands at x 5 instead of 6, and rows are 1.73 apart in z.
        Assert.Equal(new Vector3(4f, 0f, 0f), Hex.ConvertOffsetToPosition(new Vector3Int(2, 0, 0)));
        Assert.Equal(new Vector3(5f, 0f, 1.73f), Hex.ConvertOffsetToPosition(new Vector3Int(3, 0, 1)));
    }

    [Fact]
    public void NeighboursDependOnTheRowParity()
    {
        // The null values are enough, because GetNeighboursFor needs only the keys; the loops make
        // a 3x3 grid.
        HexGrid grid = new GameObject("grid").AddComponent<HexGrid>();
        for (int x = 0; x < 3; x++)
        {
            for (int z = 0; z < 3; z++)
            {
                grid.hexTileDict[new Vector3Int(x, 0, z)] = null;
            }
        }
        List<Direction> all = new List<Direction> { Direction.All };
        // On even row 0, the row above is at x and x+1, and the row below falls outside the grid,
        // so only four neighbours remain.
        Assert.Equal(new[] { new Vector3Int(1, 0, 1), new Vector3Int(2, 0, 1), new Vector3Int(2, 0, 0), new Vector3Int(0, 0, 0) },
            grid.GetNeighboursFor(new Vector3Int(1, 0, 0), all));
        // On odd row 1, the rows above and below are at x-1 and x. The order is NW, NE, E, SE, SW,
        // W.
        Assert.Equal(new[] { new Vector3Int(0, 0, 2), new Vector3Int(1, 0, 2), new Vector3Int(2, 0, 1), new Vector3Int(1, 0, 0), new Vector3Int(0, 0, 0), new Vector3Int(0, 0, 1) },
            grid.GetNeighboursFor(new Vector3Int(1, 0, 1), all));
        Assert.Equal(new[] { new Vector3Int(1, 0, 0) }, grid.GetNeighboursFor(new Vector3Int(1, 0, 1), new List<Direction> { Direction.SouthEast }));
        Assert.Empty(grid.GetNeighboursFor(new Vector3Int(5, 0, 5), all));
        // An empty direction list gives (2,1) and (1,2), the same in-grid neighbours in the same
        // order that All would give for (2,2).
        Assert.Equal(new[] { new Vector3Int(2, 0, 1), new Vector3Int(1, 0, 2) }, grid.GetNeighboursFor(new Vector3Int(2, 0, 2), new List<Direction>()));
        // Repeated calls return the same list instance, so a caller that changed it would change
        // every later result.
        Assert.Same(grid.GetNeighboursFor(new Vector3Int(1, 0, 0), all), grid.GetNeighboursFor(new Vector3Int(1, 0, 0), all));
        // A parity argument of -1 yields (0,0,-1) for SouthEast, the same offset that takes (1,1)
        // to (1,0).
        Assert.Equal(new Vector3Int(0, 0, -1), HexGrid.GetDirection(-1, Direction.SouthEast));
    }

    [Theory]
    [InlineData(new Direction[0], 0, 0)]
    [InlineData(new[] { Direction.East }, 1, 180)]
    [InlineData(new[] { Direction.East, Direction.SouthEast }, 2, 180)]
    [InlineData(new[] { Direction.East, Direction.SouthEast, Direction.NorthWest }, 7, 240)]
    [InlineData(new[] { Direction.East, Direction.SouthWest, Direction.NorthWest }, 9, 300)]
    [InlineData(new[] { Direction.East, Direction.SouthWest, Direction.West, Direction.NorthWest }, 10, 300)]
    [InlineData(new[] { Direction.SouthEast, Direction.SouthWest, Direction.NorthWest, Direction.NorthEast }, 11, 240)]
    [InlineData(new[] { Direction.East, Direction.SouthEast, Direction.SouthWest, Direction.NorthWest }, 12, 180)]
    [InlineData(new[] { Direction.East, Direction.SouthEast, Direction.SouthWest, Direction.West, Direction.NorthWest }, 13, 120)]
    [InlineData(new[] { Direction.East, Direction.SouthEast, Direction.SouthWest, Direction.West, Direction.NorthWest, Direction.NorthEast }, 14, 0)]
    public void RoadTextureAndTurnFollowTheRoadNeighbours(Direction[] roads, int texture, int turn)
    {
        // HexGrid.grid is set statically so that CalculateRoad can look up the centre's neighbours
        // through it.
        GameObject grid = new GameObject("grid");
        grid.SetActive(false);
        HexGrid.grid = grid.AddComponent<HexGrid>();
        Hex center = NewHex(new Vector3Int(1, 0, 1));
        // The centre sits on odd row 1, so each neighbour is placed with GetDirection(1, ...); All
        // is skipped because it is not one hex.
        foreach (Direction direction in Enum.GetValues(typeof(Direction)))
        {
            if (direction != Direction.All)
            {
                NewHex(new Vector3Int(1, 0, 1) + HexGrid.GetDirection(1, direction)).hasRoad = Array.IndexOf(roads, direction) >= 0;
            }
        }
        List<GameObject> textures = new List<GameObject>();
        // There are 15 textures, T0 to T14. For example, no road picks T0 unturned, a lone East
        // road picks T1 turned 180, and all six pick T14.
        for (int i = 0; i < 15; i++)
        {
            textures.Add(Engine.Prefab("T" + i));
        }
        center.CalculateRoad(textures);
        Engine.Frame();
        Assert.Equal("T" + texture + "(Clone)", center.CurrentTexture.name);
        // Rounding and % 360 make an angle read back as 360 or -0.0001 count as 0.
        Assert.Equal(turn, Mathf.RoundToInt(center.CurrentTexture.transform.rotation.eulerAngles.y) % 360);
    }

    private static Hex NewHex(Vector3Int coords)
    {
        GameObject go = new GameObject("hex");
        // The object stays inactive while its fields are set, so Unity's activation callbacks only
        // run after hexCoords, MainTransform and baseBorder have values.
        go.SetActive(false);
        go.AddComponent<GlowHighlight>();
        Hex hex = go.AddComponent<Hex>();
        hex.hexCoords = coords;
        hex.MainTransform = go.transform;
        hex.baseBorder = Engine.Prefab("border");
        hex.baseBorder.AddComponent<Border>();
        go.SetActive(true);
        HexGrid.grid.hexTileDict[coords] = hex;
        return hex;
    }

    [Fact]
    public void MapsLoadWithDefaultsBoundsAndRoundTrip()
    {
        // An empty object falls back to "DefaultMap", 20 by 20, with no tiles.
        MapDataScriptableObject empty = MapDataScriptableObject.LoadMap(new JSONObject());
        Assert.Equal(("DefaultMap", 20, 20, 0), (empty.mapName, empty.width, empty.height, empty.tiles.Count));

        MapDataScriptableObject map = MapDataScriptableObject.LoadMap(JSON.Parse(
            "{\"MapName\":\"m\",\"Width\":2,\"Height\":2,\"Tiles\":[" +
            "{\"Coords\":{\"X\":0,\"Y\":0},\"Type\":\"Water\",\"HasRoad\":true}," +
            "{\"Coords\":{\"X\":1,\"Y\":1},\"Type\":\"Default\"}," +
            "{\"Coords\":{\"X\":2,\"Y\":0},\"Type\":\"Default\"}," +
            "{\"Coords\":{\"X\":-1,\"Y\":0},\"Type\":\"Default\"}," +
            "{\"Coords\":{\"X\":0,\"Y\":1}}]}").AsObject);
        // Of the five tiles, (2,0) and (-1,0) lie outside the 2 by 2 bounds and (0,1) has no Type,
        // so only two are kept.
        Assert.Equal(2, map.tiles.Count);
        Assert.Equal((new Vector2Int(0, 0), HexType.Water, true), (map.tiles[0].coords, map.tiles[0].type, map.tiles[0].hasRoad));

        // Changing the existing (1,1) updates it in place at index 1, while the new (1,0) is
        // appended, making three tiles.
        map.ChangeTile(new Vector2Int(1, 1), HexType.Obstacle, true);
        map.ChangeTile(new Vector2Int(1, 0), HexType.Difficult, false);
        Assert.Equal(3, map.tiles.Count);
        Assert.Equal((HexType.Obstacle, true), (map.tiles[1].type, map.tiles[1].hasRoad));

        JSONObject json = map.ToJson();
        // The appended tile has no road, and a false HasRoad is left out of the JSON. The reloaded
        // map then writes identical text.
        Assert.False(json["Tiles"][2].HasKey("HasRoad"));
        Assert.Equal(json.ToString(), MapDataScriptableObject.LoadMap(json).ToJson().ToString());
    }

    [Fact]
    public void StatTotalsApplyStepModifiersOnceEnabled()
    {
        PlayerData playerData = Rpg.NewPlayer();
        PlayerStats strength = new PlayerStats { Id = "0S1", Base = 19, playerData = playerData };
        PlayerStats agility = new PlayerStats { Id = "0S2", Base = 4, Mj = 1, playerData = playerData };
        PlayerBar life = new PlayerBar { Id = "0B7", CurrentValue = 50, MaxBase = 100, MaxStuff = 20, playerData = playerData };
        playerData.statsDictionnary.Add("0S1", strength);
        playerData.statsDictionnary.Add("0S2", agility);
        playerData.barDictionnary.Add("0B7", life);
        // Total stays 0 until CanApplyModifiers is set.
        Assert.Equal(0, strength.Total);

        agility.CanApplyModifiers = true;
        strength.CanApplyModifiers = true;
        // Strength 19 gives 19/10 = 1 step of 5 on Life, so 100 + 20 + 5 = 125. It also gives 19/5
        // = 3 steps of 1 in Agility's ModifiersCheck, while Agility's Total stays Base plus Mj, 4
        // + 1 = 5.
        Assert.Equal((19, 5, 125), (strength.Total, agility.Total, life.MaxTotal));
        Assert.Equal(3, agility.ModifiersCheck);

        strength.Stuff = 12;
        // Stuff 12 raises Strength to 31, which gives 3 Life steps (135) and 6 Agility steps.
        Assert.Equal((31, 135, 6), (strength.Total, life.MaxTotal, agility.ModifiersCheck));
        strength.Bonus = -32;
        // Bonus -32 brings Strength to -1, which gives zero steps, so Life falls back to 120 and
        // the check to 0.
        Assert.Equal((-1, 120, 0), (strength.Total, life.MaxTotal, agility.ModifiersCheck));
    }

    [Fact]
    public void PotionsClampTheBarAndRefuseWhatTheyCannotApply()
    {
        PlayerData playerData = Rpg.NewPlayer();
        // Using a potion on "0B7" updates the health slider, and using one on "0B8" updates its
        // BarUI filler, so both must exist before any potion is used.
        playerData.healthBar = new GameObject("slider").AddComponent<Slider>();
        playerData.barDictionnary.Add("0B7", new PlayerBar { Id = "0B7", CurrentValue = 90, MaxBase = 100 });
        playerData.barDictionnary.Add("0B8", new PlayerBar { Id = "0B8", CurrentValue = 5, MaxBase = 10 });
        playerData.barDictionnary["0B8"].barUI = new GameObject("bar").AddComponent<BarUI>();
        playerData.barDictionnary["0B8"].barUI.playerBar = playerData.barDictionnary["0B8"];
        playerData.barDictionnary["0B8"].barUI.Filler = new GameObject("fill").AddComponent<Image>();

        // 90 + 25 is clamped to the maximum of 100, and the slider shows 1.
        Potion("0B7", 25).UseItem();
        Assert.Equal(100, playerData.barDictionnary["0B7"].CurrentValue);
        Assert.Equal(1f, playerData.healthBar.value);
        // A drop of 250 is clamped at 0.
        Potion("0B7", -250).UseItem();
        Assert.Equal(0, playerData.barDictionnary["0B7"].CurrentValue);
        // 5 + 3 is 8 of a maximum of 10, so the filler reads 0.8.
        Potion("0B8", 3).UseItem();
        Assert.Equal(0.8f, playerData.barDictionnary["0B8"].barUI.Filler.fillAmount, 3);

        // An unknown bar and a missing Effect or Attribute throw KeyNotFoundException, while a
        // Target other than "Self" throws NotSupportedException.
        Assert.Throws<KeyNotFoundException>(() => Potion("0B9", 1).UseItem());
        Assert.Throws<NotSupportedException>(() => Consumable("[{\"Target\":\"Other\",\"Effect\":{\"Attribute\":\"0B7\",\"Value\":1}}]").UseItem());
        Assert.Throws<KeyNotFoundException>(() => Consumable("[{\"Target\":\"Self\"}]").UseItem());
        Assert.Throws<KeyNotFoundException>(() => Consumable("[{\"Target\":\"Self\",\"Effect\":{\"Value\":1}}]").UseItem());
    }

    private static ConsumableData Potion(string bar, int value)
    {
        return Consumable("[{\"Target\":\"Self\",\"Effect\":{\"Attribute\":\"" + bar + "\",\"Value\":" + value + "}}]");
    }

    private static ConsumableData Consumable(string effects)
    {
        // Only Id and Effects are set; Effects is an array of {Target, Effect: {Attribute,
        // Value}}.
        return new ConsumableData { Id = "0C1", Effects = JSON.Parse(effects).AsArray };
    }

    [Fact]
    public void EverySerializableClassRoundTripsAndWhatCannotBeWrittenThrows()
    {
        RolePlayData rolePlay = Rpg.Data();
        PlayerData playerData = Rpg.NewPlayer();
        // Each object must deserialize to its own type and serialize to the same text again, the
        // role play with all its nested dictionaries included.
        ISerializable[] objects =
        {
            rolePlay,
            rolePlay.JobDictionnary["0J2"],
            new PlayerStats { Id = "0S1", Base = 3, Mj = 1, Stuff = 2, Bonus = 4, BaseCheck = 5, MjCheck = 6, StuffCheck = 7, BonusCheck = 8 },
            new PlayerBar { Id = "0B7", CurrentValue = 5, MaxBase = 10, MaxMj = 1, MaxStuff = 2, MaxBonus = 3 },
            new PlayerJob { Id = "0J2", Exp = 40, JobLevel = 3 },
            new PlayerEquipment { Id = "0E1", Enchant = JSON.Parse("{\"fire\":2}").AsObject },
        };
        foreach (ISerializable original in objects)
        {
            string serialized = original.Serialize();
            ISerializable copy = ISerializable.Deserialize(serialized);
            Assert.IsType(original.GetType(), copy);
            Assert.Equal(serialized, copy.Serialize());
        }
        // Spot checks that nested values survive the round trip: a consumable's name and a craft's
        // quantity.
        RolePlayData copied = (RolePlayData)ISerializable.Deserialize(((ISerializable)rolePlay).Serialize());
        Assert.Equal("Potion", copied.ConsumableDictionnary["0C1"].Name);
        Assert.Equal(2, copied.JobDictionnary["0J2"].CraftOfJob[0].ListOfItem["0R1"]);

        ISerializable missing = new Unwritable { SerializableAttributes = new List<string> { "Size" } };
        // Naming a property the class lacks throws FieldAccessException, with the CLR name of the
        // nested type, "RulesTests+Unwritable".
        Assert.Equal("Attribute Size not found in class RulesTests+Unwritable", Assert.Throws<FieldAccessException>(() => missing.Serialize()).Message);
        ISerializable ratio = new Unwritable { SerializableAttributes = new List<string> { "Ratio" } };
        // A double is not a kind Serialize can write, so it throws a plain Exception.
        Assert.Equal("Impossible to serialize object of class System.Double", Assert.Throws<Exception>(() => ratio.Serialize()).Message);
    }

    private class Unwritable : ISerializable
    {
        /// <summary>
        /// Lists the properties that Serialize writes.
        /// </summary>
        public List<string> SerializableAttributes { get; set; }
        public double Ratio { get; set; } = 0.5;
    }

    [Fact]
    public void LookupsGoByIdPrefix()
    {
        RolePlayManager.currentRolePlay = Rpg.Data();
        // FindItem covers the "0R" and "0E" ids, and an unknown "0C9" returns null rather than
        // throwing.
        Assert.Equal("Iron", RolePlayManager.currentRolePlay.FindItem("0R1").Name);
        Assert.Equal("Sword", RolePlayManager.currentRolePlay.FindItem("0E1").Name);
        Assert.Null(RolePlayManager.currentRolePlay.FindItem("0C9"));
        Assert.Equal("Life", ((BarData)RolePlayManager.currentRolePlay.FindStat("0B7")).Name);
        Assert.Equal("Strength", ((StatData)RolePlayManager.currentRolePlay.FindStat("0S1")).Name);
        // Asking for the wrong kind of id throws ArgumentException, such as a stat id given to
        // FindItem or a resource id given to FindStat.
        Assert.Equal("Invalid Item ID", Assert.Throws<ArgumentException>(() => RolePlayManager.currentRolePlay.FindItem("0S1")).Message);
        Assert.Equal("Invalid Stat ID", Assert.Throws<ArgumentException>(() => RolePlayManager.currentRolePlay.FindStat("0R1")).Message);

        PlayerData playerData = Rpg.NewPlayer();
        playerData.ressourceDictionnary.Add("0R1", 4);
        playerData.consumableDictionnary.Add("0C1", 2);
        playerData.statsDictionnary.Add("0S1", new PlayerStats { Id = "0S1" });
        // A resource the player lacks counts as 0, and an equipment id is refused by
        // FindItemQuantity.
        Assert.Equal((4, 0, 2), (playerData.FindItemQuantity("0R1"), playerData.FindItemQuantity("0R2"), playerData.FindItemQuantity("0C1")));
        Assert.Equal("Invalid Item ID", Assert.Throws<ArgumentException>(() => playerData.FindItemQuantity("0E1")).Message);
        Assert.Equal("0S1", ((PlayerStats)playerData.FindPlayerStat("0S1")).Id);
        // A bar id that is not among the player's stats returns null, while a resource id throws.
        Assert.Null(playerData.FindPlayerStat("0B7"));
        Assert.Equal("Invalid Stat ID", Assert.Throws<ArgumentException>(() => playerData.FindPlayerStat("0R1")).Message);
    }
}
