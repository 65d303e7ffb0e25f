/*
 * Indexes every Hex in the scene by its offset coordinates and answers tile and neighbour lookups.
 * Start fills the dictionary before refreshing any tile's texture, so each hex's road calculation
 * sees all its neighbours. Neighbour offsets depend on whether the row (z) is odd or even, and
 * full six-neighbour lists are cached per tile.
 */
using Mono.Data.Sqlite;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HexGrid : MonoBehaviour
{
    /// <summary>
    /// Set by the first HexGrid to run Start; Hex reads the grid through this field.
    /// </summary>
    public static HexGrid grid = null;
    public Dictionary<Vector3Int, Hex> hexTileDict = new Dictionary<Vector3Int, Hex>();
    private Dictionary<Vector3Int, List<Vector3Int>> hexTileNeighboursDict = new Dictionary<Vector3Int, List<Vector3Int>>();
    /// <summary>
    /// Odd rows sit half a tile left (see Hex.ConvertOffsetToPosition), so their north and south
    /// neighbours use x-1 and x, while even rows use x and x+1.
    /// </summary>
    public static Dictionary<Direction, Vector3Int> directionsOffsetOdd = new Dictionary<Direction, Vector3Int>
    {
        { Direction.NorthWest, new Vector3Int(-1, 0, 1) },
        { Direction.NorthEast, new Vector3Int(0, 0, 1) },
        { Direction.East, new Vector3Int(1, 0, 0) },
        { Direction.SouthEast, new Vector3Int(0, 0, -1) },
        { Direction.SouthWest, new Vector3Int(-1, 0, -1) },
        { Direction.West, new Vector3Int(-1, 0, 0) },
    };

    public static Dictionary<Direction, Vector3Int> directionsOffsetEven = new Dictionary<Direction, Vector3Int>
    {
        { Direction.NorthWest, new Vector3Int(0, 0, 1) },
        { Direction.NorthEast, new Vector3Int(1, 0, 1) },
        { Direction.East, new Vector3Int(1, 0, 0) },
        { Direction.SouthEast, new Vector3Int(1, 0, -1) },
        { Direction.SouthWest, new Vector3Int(0, 0, -1) },
        { Direction.West, new Vector3Int(-1, 0, 0) },
    };

    public void Start()
    {
        if (HexGrid.grid == null)
            HexGrid.grid = this;

        foreach (var item in FindObjectsOfType<Hex>())
        {
            // When two hexes share coordinates, the last one found is kept.
            this.hexTileDict[item.hexCoords] = item;
        }

        foreach (var hex in hexTileDict.Values)
        {
            hex.RefreshTexture();
        }
    }

    /// <summary>
    /// Returns null when no tile has these coordinates.
    /// </summary>
    public Hex GetTileAt(Vector3Int hexCoordinates)
    {
        Hex value = null;
        this.hexTileDict.TryGetValue(hexCoordinates, out value);
        return value;
    }

    /// <summary>
    /// Récupère les voisins autour d'un point suivant les directions données.
    /// </summary>
    /// <param name="hexCoordinates"></param>
    /// <param name="directions"></param>
    /// <returns></returns>
    public List<Vector3Int> GetNeighboursFor(Vector3Int hexCoordinates, List<Direction> directions)
    {
        // An empty list, or one starting with All, asks for all six sides. Only existing tiles are
        // returned, and an unknown centre yields an empty list.
        bool isAll = false;
        if (directions.Count == 0 || directions.First() == Direction.All)
            isAll = true;

        if (!this.hexTileDict.ContainsKey(hexCoordinates))
            return new List<Vector3Int>();

        // Full lists are cached on first request, and the same list object is returned afterwards,
        // so callers share it.
        if (isAll && hexTileNeighboursDict.ContainsKey(hexCoordinates))
        {
            return hexTileNeighboursDict[hexCoordinates];
        }
        var neighbours = new List<Vector3Int>();

        var directionList = GetDirectionList(hexCoordinates.z, isAll ? new List<Direction> { Direction.All } : directions);

        foreach (var direction in directionList)
        {
            if (this.hexTileDict.ContainsKey(hexCoordinates + direction))
            {
                neighbours.Add(hexCoordinates + direction);
            }
        }

        if (isAll)
        {
            hexTileNeighboursDict.Add(hexCoordinates, neighbours);
        }
        return neighbours;
    }

    /// <summary>
    /// Any nonzero remainder, including -1 for negative odd rows, picks the odd table.
    /// Direction.All has no entry here.
    /// </summary>
    public static Vector3Int GetDirection(int Z, Direction direction)
    {
        if ((Z % 2) != 0)
        {
            return directionsOffsetOdd[direction];
        }
        return directionsOffsetEven[direction];
    }

    /// <summary>
    /// Stops at the first All and returns all six offsets for the row's parity, dropping directions
    /// collected before it. Example: z = 3 with {East, NorthWest} gives (1,0,0) and (-1,0,1).
    /// </summary>
    public static List<Vector3Int> GetDirectionList(int Z, List<Direction> directions)
    {
        var vectors = new List<Vector3Int>();

        foreach (var direction in directions)
        {
            if (direction == Direction.All)
            {
                return Z % 2 == 0 ? directionsOffsetEven.Values.ToList() : directionsOffsetOdd.Values.ToList();
            }
            vectors.Add(GetDirection(Z, direction));
        }

        return vectors;
    }

}
