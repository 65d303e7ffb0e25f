using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// A unit whose first authorized action founds a town on its hex and uses the settler up.
/// </summary>
public class Settler : Unit
{
    public List<UnitAction> unitAuthorizedActions;

    protected override void Awake()
    {
        base.Awake();
        unitAuthorizedActions = new List<UnitAction> { new UnitAction { action = CmdFoundTown } };
    }

    /// <summary>
    /// The town's hex and its neighbours take the civilization, which draws its borders around them.
    /// </summary>
    [Command]
    public void CmdFoundTown()
    {
        GameObject town = Instantiate(PrefabStorer.prefabStorer.Town, PositionOn(hex), Quaternion.identity);
        town.name = "Town " + hex.hexCoords.x + "," + hex.hexCoords.z;
        civilization.towns.Add(town);
        hex.EnableBorderInfluence(civilization);
        foreach (Vector3Int coords in HexGrid.grid.GetNeighboursFor(hex.hexCoords, new List<Direction> { Direction.All }))
        {
            HexGrid.grid.GetTileAt(coords).EnableBorderInfluence(civilization);
        }
        NetworkServer.Spawn(town, connectionToClient);

        rangeSystem.HideRange();
        hex.unitIn = null;
        civilization.units.Remove(this);
        NetworkServer.Destroy(gameObject);
    }
}
