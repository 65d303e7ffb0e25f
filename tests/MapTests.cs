/*
 * Drives a whole hosted game through Play's text commands and checks the lines of the "screen"
 * dump for hexes, units, civilizations and the camera, and the map JSON stored in the database.
 * Every test calls Play.Start first, which rebuilds the database and logs in, hosts and starts a
 * game, so no test depends on another's game. Lines, Hex and Glowing take a fresh dump on each
 * call and filter it by line prefix, so an assertion always sees the state left by the latest Run.
 * Settler and StoredMap bundle the click sequence and the database read that several tests repeat.
 */
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The map, selection, game-master edits, spawning, towns, moves, turns and camera, played from
/// the start; then the rules and refusals they rest on.
/// </summary>
public class MapTests
{
    private static string[] Lines(string start)
    {
        // The dump is requested again on each call, so two calls around a Run see different
        // states.
        return Play.Screen().Split('\n').Where(l => l.StartsWith(start)).ToArray();
    }

    private static string Hex(int x, int z)
    {
        // The trailing space after "x,z" keeps "hex 1,2" from also matching a line such as "hex
        // 1,20"; Single throws when the hex is missing or listed twice.
        return Lines("hex " + x + "," + z + " ").Single();
    }

    /// <summary>
    /// The hexes glowing in the colour, as "x,z".
    /// </summary>
    private static string[] Glowing(string colour = "00FF00")
    {
        // Split(' ')[1] is the "x,z" token because hex lines begin "hex x,z "; the default 00FF00
        // is the selection and range glow, and the movement tests pass FFFF00 for the path
        // preview.
        return Lines("hex ").Where(l => l.Contains(" glow #" + colour)).Select(l => l.Split(' ')[1]).ToArray();
    }

    private static MapDataScriptableObject StoredMap()
    {
        // Parses the stored map with the same loader the game uses, so assertions check what was
        // persisted rather than what is drawn.
        return MapDataScriptableObject.LoadMap(JSON.Parse(Play.Sql("SELECT map FROM RolePlayData WHERE idRolePlay = @id", ("@id", 1))).AsObject);
    }

    /// <summary>
    /// A settler of the player's on the hex, selected.
    /// </summary>
    private static void Settler(int x, int z)
    {
        // The first click selects the hex, "key b" spawns on it (a Settler when it is the first
        // unit there), and the second click selects that unit.
        Play.Run("hex " + x + " " + z + " left", "key b", "hex " + x + " " + z + " left");
    }

    [Fact]
    public void TheMapStandsWithItsTilesRoadTexturesAndSixHiddenBordersAHex()
    {
        Play.Start();
        string[] hexes = Lines("hex ");
        // The seeded map has 30 hexes, and before any town exists every hex has six borders, none
        // of them shown.
        Assert.Equal(30, hexes.Length);
        Assert.All(hexes, l => Assert.EndsWith(" borders 6", l));
        Assert.Equal("hex 3,0 Obstacle texture Plain turn 0 borders 6", Hex(3, 0));
        Assert.Equal("hex 0,4 Water texture Plain turn 0 borders 6", Hex(0, 4));
        // The road lines come out in screen order: both ends of row 2 use Road1, turned 180 and 0,
        // and the two middle hexes use Road5.
        Assert.Equal(new[]
        {
            "hex 1,2 Default road texture Road1 turn 180 borders 6", "hex 2,2 Default road texture Road5 turn 0 borders 6",
            "hex 3,2 Default road texture Road5 turn 0 borders 6", "hex 4,2 Default road texture Road1 turn 0 borders 6",
        }, hexes.Where(l => l.Contains(" road ")));
    }

    [Fact]
    public void SelectingGlowsAndSelectingAnotherStopsTheFirst()
    {
        Play.Start();
        Play.Run("hex 2 1 left");
        Assert.Equal(new[] { "2,1" }, Glowing());
        Play.Run("hex 3 3 left");
        Assert.Equal(new[] { "3,3" }, Glowing());
        Assert.Contains(" glow #00FF00 selected ", Hex(3, 3));

        // A selected settler makes its range glow: 3,1 is reachable, while the obstacle 3,0 stays
        // dark.
        Settler(2, 1);
        Assert.Equal(new[] { "unit Settler at 2,1 moves 3/3 selected glow #00FF00" }, Lines("unit "));
        Assert.Contains("3,1", Glowing());
        Assert.DoesNotContain("3,0", Glowing());
        // Clicking a hex while the unit is selected drops the unit's selection and glow, and only
        // the clicked hex glows.
        Play.Run("hex 3 1 left");
        Assert.Equal(new[] { "3,1" }, Glowing());
        Assert.Equal(new[] { "unit Settler at 2,1 moves 3/3" }, Lines("unit "));
    }

    [Fact]
    public void GameMasterEditsChangeTheHexAndItsNeighboursAndAreStored()
    {
        Play.Start();
        // "key m" turns 2,3 into an obstacle and "key r" puts a road on 3,1; the wait lets the
        // change reach the database. The road neighbours 2,2 and 3,2 then pick new textures
        // because they now connect to 3,1.
        Play.Run("hex 2 3 left", "key m", "hex 3 1 left", "key r", "wait");
        Assert.StartsWith("hex 2,3 Obstacle ", Hex(2, 3));
        Assert.StartsWith("hex 3,1 Default road texture Road2 turn 60 ", Hex(3, 1));
        Assert.StartsWith("hex 2,2 Default road texture Road6 turn 180 ", Hex(2, 2));
        Assert.StartsWith("hex 3,2 Default road texture Road7 turn 0 ", Hex(3, 2));
        MapDataScriptableObject map = StoredMap();
        Assert.Equal(HexType.Obstacle, map.tiles.Single(t => t.coords == new Vector2Int(2, 3)).type);
        Assert.True(map.tiles.Single(t => t.coords == new Vector2Int(3, 1)).hasRoad);

        // A new Host without ResetDatabase reloads the game from the stored map, so the edits must
        // survive the reload.
        Play.Host = new Host();
        Play.Run("type Canvas/Login/Name player", "click Canvas/Login/Host", "wait", "click Canvas/Lobby/StartGame", "wait");
        Assert.StartsWith("hex 2,3 Obstacle ", Hex(2, 3));
        Assert.StartsWith("hex 3,1 Default road texture Road2 turn 60 ", Hex(3, 1));
        Assert.StartsWith("hex 2,2 Default road texture Road6 turn 180 ", Hex(2, 2));

        // A second "key r" removes the road, and 2,2 returns to the straight Road5 at turn 0.
        Play.Run("hex 3 1 left", "key r", "wait");
        Assert.StartsWith("hex 3,1 Default texture Plain ", Hex(3, 1));
        Assert.StartsWith("hex 2,2 Default road texture Road5 turn 0 ", Hex(2, 2));
        Assert.False(StoredMap().tiles.Single(t => t.coords == new Vector2Int(3, 1)).hasRoad);
    }

    [Fact]
    public void WithoutTheGameMasterRoleEditsChangeNothing()
    {
        Play.Start("guest");
        string stored = Play.Sql("SELECT map FROM RolePlayData WHERE idRolePlay = @id", ("@id", 1));
        Play.Run("hex 2 3 left", "key m", "key r", "wait");
        Assert.StartsWith("hex 2,3 Default texture Plain ", Hex(2, 3));
        // With the guest login, the stored JSON must match the earlier text exactly, not just the
        // tile that was clicked.
        Assert.Equal(stored, Play.Sql("SELECT map FROM RolePlayData WHERE idRolePlay = @id", ("@id", 1)));
    }

    [Fact]
    public void SpawningGivesASettlerThenUnitsAndNothingOnAnOccupiedHexOrAnObstacle()
    {
        Play.Start();
        // A second "key b" on the occupied 2,1 and one on the obstacle 3,0 add nothing, so only
        // the first settler remains.
        Play.Run("hex 2 1 left", "key b", "key b", "hex 3 0 left", "key b");
        Assert.Equal(new[] { "unit Settler at 2,1 moves 3/3" }, Lines("unit "));
        // "key c" with the settler selected uses it up, and the HUD button then spawns a plain
        // Unit on 4,3, the only unit left.
        Play.Run("hex 2 1 left", "key c", "hex 4 3 left", "click Canvas/HUD/Button9");
        Assert.Equal(new[] { "unit Unit at 4,3 moves 3/3" }, Lines("unit "));
    }

    [Fact]
    public void FoundingATownDrawsTheBordersInTheCivilizationsColourAndUsesTheSettlerUp()
    {
        Play.Start();
        Settler(2, 1);
        Play.Run("click Canvas/HUD/Button10");
        Assert.Equal(new[] { "civilization player #3366FF towns Town 2,1" }, Lines("civilization "));
        Assert.Empty(Lines("unit "));
        // Founding on 2,1 claims its six neighbours, and each one shows only the sides that do not
        // face another hex of the town. For example, 1,0 hides the sides toward 1,1, 2,1 and 2,0
        // and shows the other three. The centre 2,1 is absent because none of its sides show.
        Assert.Equal(new[]
        {
            "1,0 W+SW+SE", "2,0 E+SW+SE", "1,1 NW+W+SW", "3,1 E+NE+SE", "1,2 NE+NW+W", "2,2 E+NE+NW",
        }, Lines("hex ").Where(l => l.Contains(" shown ")).Select(l => l.Split(' ')[1] + " " + l.Split(" shown ")[1].Replace(" #3366FF", "")));
        Assert.EndsWith(" #3366FF", Hex(1, 0));

        // "key c" on a selected unit that is not a settler founds nothing, and the unit stays
        // selected.
        Play.Run("hex 4 3 left", "key b", "hex 4 3 left", "key c");
        Assert.Equal(new[] { "unit Unit at 4,3 moves 3/3 selected glow #00FF00" }, Lines("unit "));
        Assert.Equal(new[] { "civilization player #3366FF towns Town 2,1" }, Lines("civilization "));
    }

    [Fact]
    public void MovingShowsThePathWhileHeldThenWalksItAroundTheObstacle()
    {
        Play.Start();
        Settler(2, 0);
        Play.Run("hex 4 0 hold");
        // Holding the button previews the path in yellow around the obstacle 3,0, listed in screen
        // order, while the unit stays put with full points.
        Assert.Equal(new[] { "4,0", "3,1", "4,1" }, Glowing("FFFF00"));
        Assert.Equal(new[] { "unit Settler at 2,0 moves 3/3 selected glow #00FF00" }, Lines("unit "));
        // The right click walks the path, spends all three points and clears both glows.
        Play.Run("hex 4 0 right");
        Assert.Equal(new[] { "unit Settler at 4,0 moves 0/3 selected glow #00FF00" }, Lines("unit "));
        Assert.Empty(Glowing("FFFF00"));
        Assert.Empty(Glowing());
    }

    [Fact]
    public void AHexTurnedIntoAnObstacleAfterThePathWasShownStopsTheWalkBeforeIt()
    {
        Play.Start();
        Settler(2, 0);
        Play.Run("hex 4 0 hold");
        // The command goes straight to the controller after the preview. It turns offset (4,0,1),
        // screen hex 4,1, into an obstacle; that hex is the middle of the walk 2,0, 3,1, 4,1, 4,0.
        PlayerController.me.CmdEditCell(new Vector3Int(4, 0, 1), HexType.Obstacle);
        Play.Run("hex 4 0 right");
        // The walk stops on 3,1 after one step, which costs one point. The target hex and the
        // start 2,0 are left empty.
        Assert.Equal(new[] { "unit Settler at 3,1 moves 2/3 selected glow #00FF00" }, Lines("unit "));
        Assert.Null(HexGrid.grid.GetTileAt(new Vector3Int(4, 0, 1)).unitIn);
        Assert.NotNull(HexGrid.grid.GetTileAt(new Vector3Int(3, 0, 1)).unitIn);
        Assert.Null(HexGrid.grid.GetTileAt(new Vector3Int(2, 0, 0)).unitIn);
    }

    [Fact]
    public void EndingTheTurnGivesTheMovementPointsBack()
    {
        Play.Start();
        Settler(2, 1);
        // A three-point move to 4,2 empties the points, so no range is shown until the turn ends.
        Play.Run("hex 4 2 right");
        Assert.Equal(new[] { "unit Settler at 4,2 moves 0/3 selected glow #00FF00" }, Lines("unit "));
        // "key n" ends the turn and restores 3/3; the range glow comes back, reaching 5,2.
        Play.Run("key n");
        Assert.Equal(new[] { "unit Settler at 4,2 moves 3/3 selected glow #00FF00" }, Lines("unit "));
        Assert.Contains("5,2", Glowing());
    }

    [Fact]
    public void CameraKeysMoveTurnAroundTheLookedAtPointAndTilt()
    {
        Play.Start();
        // Each movement key shifts the camera 0.3 units: z forward and s back along z, d and q
        // right and left along x.
        Play.Run("key z");
        Assert.Equal("camera at 5 12 -4.7 turned 60 0 0 view 0 0 1 1", Lines("camera ").Single());
        Play.Run("key d", "key s");
        Assert.Equal("camera at 5.3 12 -5 turned 60 0 0 view 0 0 1 1", Lines("camera ").Single());
        Play.Run("key q");
        Assert.Equal("camera at 5 12 -5 turned 60 0 0 view 0 0 1 1", Lines("camera ").Single());

        Transform camera = Camera.main.transform;
        // The point looked at is where the forward ray meets the ground plane y = 0: the distance
        // along the ray is the height divided by the downward part of the forward vector.
        Vector3 looked = camera.position + camera.forward * (camera.position.y / -camera.forward.y);
        Play.Run("key a", "key a");
        // Two "a" presses turn the camera 1.5 degrees about y (0.75 each). The camera orbits, so
        // the ground point it looks at stays within 0.01 of where it was.
        Assert.Contains(" turned 60 1.5 0 ", Lines("camera ").Single());
        Vector3 now = camera.position + camera.forward * (camera.position.y / -camera.forward.y);
        Assert.True((now - looked).magnitude < 0.01f);
        Play.Run("key e", "key e", "key p");
        // Two "e" presses undo the turn, and "p" tilts the pitch from 60 to 63.75.
        Assert.Equal("camera at 5 12 -5 turned 63.75 0 0 view 0 0 1 1", Lines("camera ").Single());
    }

    [Fact]
    public void SelectingAnotherUnitKeepsTheGlowOfItsWholeRange()
    {
        Play.Start();
        Settler(2, 1);
        Settler(4, 1);
        Play.Run("hex 2 1 left");
        // Reselecting the first settler must glow its whole range again, not a part left over from
        // the second selection. The list leaves out 2,1 itself, the occupied 4,1, the obstacle 3,0
        // and the water 0,4.
        Assert.Equal(new[]
        {
            "0,0", "1,0", "2,0", "0,1", "1,1", "3,1", "0,2", "1,2", "2,2", "3,2", "4,2", "0,3", "1,3", "2,3", "3,3", "4,3", "1,4", "2,4", "3,4",
        }, Glowing());
    }

    [Fact]
    public void BordersHideBetweenHexesOfOneCivilizationAndShowInEachColourBetweenTwo()
    {
        Play.Start();
        Settler(2, 1);
        Play.Run("key c");
        // Offset (3,0,2) is hex 3,2; it is added to the player's civilization directly, and the
        // red rival civilization gets 4,1.
        HexGrid.grid.GetTileAt(new Vector3Int(3, 0, 2)).EnableBorderInfluence(PlayerController.me.civilization);
        Civilization rival = Object.Instantiate(PrefabStorer.prefabStorer.civilization).GetComponent<Civilization>();
        rival.civColor = Color.red;
        HexGrid.grid.GetTileAt(new Vector3Int(4, 0, 1)).EnableBorderInfluence(rival);
        // One frame lets the borders redraw before they are read.
        Play.Run("frames 1");
        // A side between two hexes of one civilization stays hidden, while a side facing the rival
        // shows in each civilization's colour on its own hex. The rival's lone hex 4,1 shows all
        // six sides in red.
        Assert.EndsWith(" borders 6 shown E+NE+NW+SE #3366FF", Hex(3, 2));
        Assert.EndsWith(" borders 6 shown NE+NW #3366FF", Hex(2, 2));
        Assert.EndsWith(" borders 6 shown E+SE #3366FF", Hex(3, 1));
        Assert.EndsWith(" borders 6 shown E+NE+NW+W+SW+SE #FF0000", Hex(4, 1));
    }
}
