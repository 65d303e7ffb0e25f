/*
 * Holds a hex map's name, size and tile list as a ScriptableObject, with conversion to and from
 * SimpleJSON. LoadMap builds a fresh instance from JSON, filling defaults and skipping bad or
 * out-of-range tiles. ChangeTile edits or appends one tile. ToJson writes the same keys LoadMap
 * reads, so the two round-trip.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "MapData", menuName = "ScriptableObjects/MapDataScriptableObject", order = 1)]
public class MapDataScriptableObject : ScriptableObject
{
    public string mapName;
    public int width;
    public int height;
    public List<TileData> tiles;

    public static MapDataScriptableObject LoadMap(JSONObject json)
    {
        MapDataScriptableObject mapData = CreateInstance<MapDataScriptableObject>();
        // Missing keys fall back to "DefaultMap" and a 20 by 20 size, which the bounds check below
        // then uses.
        mapData.mapName = json.GetValueOrDefault("MapName", "DefaultMap");
        mapData.width = json.GetValueOrDefault("Width", 20);
        mapData.height = json.GetValueOrDefault("Height", 20);
        mapData.tiles = new List<TileData>();
        // With no Tiles key the loop runs over an empty array, and the map has no tiles.
        foreach (KeyValuePair<string, JSONNode> pair in json.GetValueOrDefault("Tiles", new JSONArray()).AsArray)
        {
            // A non-object entry gives null, so the first lookup throws into the empty catch and
            // the entry is skipped.
            JSONObject tileInfo = pair.Value as JSONObject;
            try
            {
                JSONObject coords = tileInfo["Coords"].AsObject;
                int x = coords["X"];
                int y = coords["Y"];
                // Parsed by enum name, matching what ToJson writes. An unknown name throws, and
                // the tile is skipped.
                HexType type = (HexType)System.Enum.Parse(typeof(HexType), tileInfo["Type"]);
                bool hasRoad = tileInfo.GetValueOrDefault("HasRoad", false);
                // A 20x20 map holds X and Y from 0 to 19, so a tile at (20, 0) or (-1, 0) is dropped.
                if (x < 0 || x >= mapData.width || y < 0 || y >= mapData.height)
                {
                    continue;
                }
                mapData.tiles.Add(new TileData
                {
                    coords = new Vector2Int(x, y),
                    type = type,
                    hasRoad = hasRoad
                });
            }
            catch
            {
            }

        }
        return mapData;
    }

    /// <summary>
    /// Finds the tile by coordinates with a linear scan, so coordinates are never duplicated. No
    /// bounds check is made against width and height.
    /// </summary>
    public void ChangeTile(Vector2Int coords, HexType type, bool hasRoad)
    {
        foreach (TileData tile in tiles)
        {
            if (tile.coords.x == coords.x && tile.coords.y == coords.y)
            {
                tile.type = type;
                tile.hasRoad = hasRoad;
                return;
            }
        }
        tiles.Add(new TileData
        {
            coords = coords,
            type = type,
            hasRoad = hasRoad
        });
    }

    public JSONObject ToJson()
    {
        JSONObject map = new();
        map.Add("MapName", mapName);
        map.Add("Width", width);
        map.Add("Height", height);
        JSONArray jsonTiles = new();
        foreach (TileData tile in tiles)
        {
            JSONObject tileInfo = new();
            JSONObject coords = new();
            coords.Add("X", tile.coords.x);
            coords.Add("Y", tile.coords.y);
            tileInfo.Add("Coords", coords);
            tileInfo.Add("Type", tile.type.ToString());
            // Written only when true; LoadMap reads a missing key as false.
            if (tile.hasRoad) tileInfo.Add("HasRoad", true);
            jsonTiles.Add(tileInfo);
        }
        map.Add("Tiles", jsonTiles);
        return map;
    }
}

[System.Serializable]
public class TileData
{
    public Vector2Int coords;
    public HexType type;
    public bool hasRoad;
}
