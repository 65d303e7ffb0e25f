using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the role play's map once it is loaded, then wakes the scene's HexGrid (kept inactive until
/// then) so that it gathers the new hexes. Game-master edits change a hex, refresh the textures that
/// read it and store the map.
/// </summary>
public class MapBuilder : MonoBehaviour
{
    public static MapBuilder mapbuilder;
    public HexTexturesStorer plainTextures;
    public HexGrid hexGrid;
    public MapDataScriptableObject mapData;

    void Awake()
    {
        mapbuilder = this;
    }

    void Start()
    {
        StartCoroutine(BuildMapWhenLoaded());
    }

    IEnumerator BuildMapWhenLoaded()
    {
        // On a client LOADED is set once the server's role play has been received.
        while (RolePlayManager.rolePlayManager == null || !RolePlayManager.rolePlayManager.LOADED || RolePlayManager.currentRolePlay == null)
        {
            yield return null;
        }
        BuildMap();
    }

    private void BuildMap()
    {
        mapData = MapDataScriptableObject.LoadMap(RolePlayManager.currentRolePlay.map);
        for (int x = 0; x < mapData.width; x++)
        {
            for (int y = 0; y < mapData.height; y++)
            {
                TileData tile = mapData.tiles.Find(t => t.coords.x == x && t.coords.y == y);
                Vector3Int coords = new Vector3Int(x, 0, y);
                GameObject hexObject = Instantiate(plainTextures.baseHexObject.gameObject, Hex.ConvertOffsetToPosition(coords), Quaternion.identity);
                hexObject.name = "Hex " + x + "," + y;
                hexObject.transform.SetParent(transform);
                Hex hex = hexObject.GetComponent<Hex>();
                hex.hexCoords = coords;
                hex.hexType = tile == null ? HexType.Default : tile.type;
                hex.hasRoad = tile != null && tile.hasRoad;
                hex.texturesStorer = plainTextures;
            }
        }
        // HexGrid.Start runs next frame and refreshes every texture, once all hexes exist.
        hexGrid.gameObject.SetActive(true);
    }

    public void ServerChangeHex(Vector3Int coords, HexType type)
    {
        Hex hex = HexGrid.grid.GetTileAt(coords);
        if (hex == null)
        {
            return;
        }
        ClientChangeHex(coords, type, hex.hasRoad);
        StoreTile(coords, type, hex.hasRoad);
    }

    public void ServerChangeRoad(Vector3Int coords)
    {
        Hex hex = HexGrid.grid.GetTileAt(coords);
        if (hex == null)
        {
            return;
        }
        ClientChangeHex(coords, hex.hexType, !hex.hasRoad);
        StoreTile(coords, hex.hexType, hex.hasRoad);
    }

    /// <summary>
    /// Runs on every client; in host mode that is this process. Road shapes read their neighbours,
    /// so a road change refreshes them too.
    /// </summary>
    public void ClientChangeHex(Vector3Int coords, HexType type, bool hasRoad)
    {
        Hex hex = HexGrid.grid.GetTileAt(coords);
        bool roadChanged = hex.hasRoad != hasRoad;
        hex.hexType = type;
        hex.hasRoad = hasRoad;
        hex.RefreshTexture();
        if (roadChanged)
        {
            foreach (Vector3Int neighbour in HexGrid.grid.GetNeighboursFor(coords, new List<Direction> { Direction.All }))
            {
                HexGrid.grid.GetTileAt(neighbour).RefreshTexture();
            }
        }
    }

    private void StoreTile(Vector3Int coords, HexType type, bool hasRoad)
    {
        mapData.ChangeTile(new Vector2Int(coords.x, coords.z), type, hasRoad);
        RolePlayManager.currentRolePlay.Map = mapData.ToJson();
    }
}
