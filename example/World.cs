/*
 * BuildWorld adds the map's objects to gameScene: a border model, the Hex prefab, and the Map with
 * its textures and MapBuilder. It also adds an inactive HexGrid, the prefabs for civilizations,
 * units, settlers and towns, and a RoomBattleManager. World.Print reads the state these produce at
 * run time through HexGrid.grid and Civilization.civilizations. It appends one line per hex
 * ordered by z then x, then each civilization with its units, then the camera.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirror;
using UnityEngine;

/// <summary>
/// The map's part of gameScene (map builder, hex grid, prefabs, blank tiles) and its printout.
/// </summary>
public static partial class Scenes
{
    private static void BuildWorld()
    {
        GameObject border = Model("Border");
        border.AddComponent<Border>();
        GameObject hexObject = Engine.Prefab("Hex");
        hexObject.layer = LayerMask.NameToLayer("Hex");
        // Hexes sit on the Hex layer with a flat collider, a layer the player's selection mask
        // includes; Piece gives units the Unit layer the same way.
        hexObject.AddComponent<BoxCollider>().size = new Vector3(1.9f, 0.2f, 1.6f);
        hexObject.AddComponent<GlowHighlight>();
        Hex hex = hexObject.AddComponent<Hex>();
        hex.baseBorder = border;
        hex.MainTransform = Go("Model", hexObject).transform;

        GameObject map = Go("Map");
        HexTexturesStorer textures = map.AddComponent<HexTexturesStorer>();
        textures.baseHexObject = hex;
        textures.textureWithoutRoad = Model("Plain");
        // Fifteen road models, Road0 to Road14, in index order.
        textures.texturesWithRoad = Enumerable.Range(0, 15).Select(i => Model("Road" + i)).ToList();
        MapBuilder mapBuilder = map.AddComponent<MapBuilder>();
        mapBuilder.plainTextures = textures;
        mapBuilder.hexGrid = Go("HexGrid", null, false).AddComponent<HexGrid>();

        PrefabStorer prefabs = Go("PrefabStorer").AddComponent<PrefabStorer>();
        prefabs.civilization = Engine.Prefab("Civilization");
        // This colour prints as #3366FF, since 0.2, 0.4 and 1 times 255 give 51, 102 and 255.
        prefabs.civilization.AddComponent<Civilization>().civColor = new Color(0.2f, 0.4f, 1f, 1f);
        prefabs.unit = Piece<Unit>("Unit");
        prefabs.settler = Piece<Settler>("Settler");
        prefabs.Town = Model("Town");
        Go("RoomBattleManager").AddComponent<RoomBattleManager>();
    }

    /// <summary>
    /// The Unit constraint lets Settler share this builder.
    /// </summary>
    private static GameObject Piece<T>(string name) where T : Unit
    {
        GameObject piece = Model(name);
        piece.layer = LayerMask.NameToLayer("Unit");
        piece.AddComponent<BoxCollider>().size = new Vector3(1f, 1.5f, 1f);
        piece.AddComponent<GlowHighlight>();
        piece.AddComponent<T>();
        return piece;
    }

    /// <summary>
    /// A blank placeholder for missing art: a renderer with a material named after it.
    /// </summary>
    private static GameObject Model(string name)
    {
        GameObject model = Engine.Prefab(name);
        model.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Standard")) { name = name };
        return model;
    }
}

public static class World
{
    public static void Print(StringBuilder screen)
    {
        // The second test uses Unity's bool conversion, which is also false for a grid whose
        // object has been destroyed.
        if (HexGrid.grid == null || !HexGrid.grid)
        {
            return;
        }
        // Destroyed hexes are skipped. Sorting by z then x prints one row at a time, for example
        // 0,0 then 1,0 then 0,1.
        foreach (Hex hex in HexGrid.grid.hexTileDict.Values.Where(h => h).OrderBy(h => h.hexCoords.z).ThenBy(h => h.hexCoords.x))
        {
            screen.Append("hex ").Append(hex.hexCoords.x).Append(',').Append(hex.hexCoords.z).Append(' ').Append(hex.hexType);
            if (hex.hasRoad)
            {
                screen.Append(" road");
            }
            if (hex.CurrentTexture)
            {
                // Instantiate appends (Clone) to names, so a copy of Road3 prints as Road3. The y
                // angle is rounded and then taken mod 360, so 359.6 prints as turn 0.
                screen.Append(" texture ").Append(hex.CurrentTexture.name.Replace("(Clone)", ""))
                    .Append(" turn ").Append(Mathf.RoundToInt(hex.CurrentTexture.transform.rotation.eulerAngles.y) % 360);
            }
            screen.Append(Glow(hex.gameObject));
            if (hex.IsSelected)
            {
                screen.Append(" selected");
            }
            screen.Append(Borders(hex));
            screen.Append('\n');
        }
        foreach (Civilization civilization in Civilization.civilizations)
        {
            // Destroyed towns and units are left out.
            screen.Append("civilization ").Append(civilization.playerName).Append(" #").Append(ColorUtility.ToHtmlStringRGB(civilization.civColor))
                .Append(" towns ").Append(string.Join(' ', civilization.towns.Where(t => t).Select(t => t.name))).Append('\n');
            foreach (Unit unit in civilization.units.Where(u => u))
            {
                // Each listed unit needs its hex set; CommandSpawnUnit sets it before adding the
                // unit to the list.
                screen.Append("unit ").Append(unit is Settler ? "Settler" : "Unit").Append(" at ").Append(unit.hex.hexCoords.x).Append(',').Append(unit.hex.hexCoords.z)
                    .Append(" moves ").Append(unit.movementPoints).Append('/').Append(unit.maxMovementPoints).Append(unit.IsSelected ? " selected" : "").Append(Glow(unit.gameObject)).Append('\n');
            }
        }
        Camera camera = Camera.main;
        Vector3 position = camera.transform.position;
        Vector3 angles = camera.transform.rotation.eulerAngles;
        // view prints the viewport rect as x, y, width and height, so a full-screen camera shows 0
        // 0 1 1.
        screen.Append("camera at ").Append(Numbers(position.x, position.y, position.z)).Append(" turned ").Append(Numbers(angles.x, angles.y, angles.z))
            .Append(" view ").Append(Numbers(camera.rect.x, camera.rect.y, camera.rect.width, camera.rect.height)).Append('\n');
    }

    private static string Numbers(params float[] values)
    {
        return string.Join(' ', values.Select(ScreenPrinter.Number));
    }

    /// <summary>
    /// The glow shown by the object's renderers: the colour of their glow material, if they show one.
    /// </summary>
    private static string Glow(GameObject shown)
    {
        // Every hex and piece built above carries a GlowHighlight, and this lookup depends on it
        // being there.
        GlowHighlight highlight = shown.GetComponent<GlowHighlight>();
        foreach (KeyValuePair<Renderer, Material[]> pair in highlight.glowMaterialDictionnary)
        {
            // A renderer counts as glowing when its first material is the same Material object as
            // the first glow material stored for it; the first such renderer supplies the colour.
            if (pair.Key && pair.Value.Length > 0 && pair.Key.materials[0] == pair.Value[0])
            {
                return " glow #" + ColorUtility.ToHtmlStringRGB(pair.Value[0].GetColor("_GlowColor"));
            }
        }
        return "";
    }

    /// <summary>
    /// How many border pieces the hex has, then the sides shown with the colours their materials show.
    /// </summary>
    private static string Borders(Hex hex)
    {
        // Sides in the order E, NE, NW, W, SW, SE, with names holding the label at the same index.
        Border[] borders = { hex.borderRight, hex.borderRightUp, hex.borderLeftUp, hex.borderLeft, hex.borderLeftDown, hex.borderRightDown };
        string[] names = { "E", "NE", "NW", "W", "SW", "SE" };
        int[] shown = Enumerable.Range(0, 6).Where(i => borders[i] && borders[i].gameObject.activeSelf).ToArray();
        string colours = string.Join(' ', shown.Select(i => "#" + ColorUtility.ToHtmlStringRGB(borders[i].GetComponent<Renderer>().material.GetColor("_BaseColor"))).Distinct());
        // The count is of distinct non-null pieces, so one piece covering two sides counts once.
        // For example, borderRight and borderRightUp pointing at one active red piece print
        // "borders 1 shown E+NE #FF0000".
        return " borders " + borders.Where(b => b).Distinct().Count() + (shown.Length > 0 ? " shown " + string.Join('+', shown.Select(i => names[i])) + " " + colours : "");
    }
}
