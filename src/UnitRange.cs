using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A unit's reach: a breadth-first search over the grid that spends each hex's BFSConfig cost,
/// keeping for every reachable hex the hex it is best entered from, and the path last shown.
/// </summary>
public class UnitRange
{
    public Unit unit;
    public Dictionary<Vector3Int, Vector3Int> cameFrom = new Dictionary<Vector3Int, Vector3Int>();
    public List<Vector3Int> currentPath = new List<Vector3Int>();

    public UnitRange(Unit unit)
    {
        this.unit = unit;
    }

    /// <summary>
    /// Hexes without a cost (obstacles) and hexes holding a unit are never entered; a hex is
    /// queued again whenever a cheaper way to it is found.
    /// </summary>
    public void Search(Vector3Int start, BFSConfig config)
    {
        HexGrid grid = HexGrid.grid;
        cameFrom = new Dictionary<Vector3Int, Vector3Int>();
        Dictionary<Vector3Int, int> costSoFar = new Dictionary<Vector3Int, int> { { start, 0 } };
        Queue<Vector3Int> queue = new Queue<Vector3Int>();
        queue.Enqueue(start);
        while (queue.Count > 0)
        {
            Vector3Int current = queue.Dequeue();
            foreach (Vector3Int next in grid.GetNeighboursFor(current, new List<Direction> { Direction.All }))
            {
                Hex hex = grid.GetTileAt(next);
                if (hex.IsObstacle() || hex.unitIn != null || !config.hexCosts.TryGetValue(hex.hexType, out int cost))
                {
                    continue;
                }
                int newCost = costSoFar[current] + cost;
                if (newCost > config.movementPoints || (costSoFar.TryGetValue(next, out int oldCost) && oldCost <= newCost))
                {
                    continue;
                }
                costSoFar[next] = newCost;
                cameFrom[next] = current;
                queue.Enqueue(next);
            }
        }
    }

    public void ShowRange()
    {
        HideRange();
        Search(unit.hex.hexCoords, new BFSConfig { movementPoints = unit.movementPoints, hexCosts = unit.hexCosts });
        foreach (Vector3Int coords in cameFrom.Keys)
        {
            HexGrid.grid.GetTileAt(coords).EnableHightLightGreen();
        }
    }

    /// <summary>
    /// A hex selected meanwhile, or in the range of another selected unit, keeps its glow whatever
    /// order the selections change in.
    /// </summary>
    public void HideRange()
    {
        foreach (Vector3Int coords in cameFrom.Keys)
        {
            Hex hex = HexGrid.grid.GetTileAt(coords);
            hex.ResetHighlight();
            if (!hex.IsSelected && !Civilization.civilizations.Exists(c => c.units.Exists(u => u && u != unit && u.IsSelected && u.rangeSystem.cameFrom.ContainsKey(coords))))
            {
                hex.DisableHighlightGreen();
            }
        }
        cameFrom = new Dictionary<Vector3Int, Vector3Int>();
        currentPath = new List<Vector3Int>();
    }

    /// <summary>
    /// Marks the path to a reachable hex and remembers it; a hex out of reach leaves no path.
    /// </summary>
    public void ShowPath(Vector3Int coords)
    {
        currentPath = new List<Vector3Int>();
        foreach (Vector3Int reachable in cameFrom.Keys)
        {
            HexGrid.grid.GetTileAt(reachable).ResetHighlight();
        }
        for (Vector3Int step = coords; cameFrom.ContainsKey(step); step = cameFrom[step])
        {
            currentPath.Insert(0, step);
        }
        foreach (Vector3Int step in currentPath)
        {
            HexGrid.grid.GetTileAt(step).HighlightPath();
        }
    }
}
