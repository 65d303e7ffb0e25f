using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// One player's civilization: its name, colour, units and towns. Its commands spawn units and end
/// the turn.
/// </summary>
public class Civilization : NetworkBehaviour
{
    public static List<Civilization> civilizations = new List<Civilization>();
    [SyncVar] public string playerName;
    public Color civColor;
    public List<Unit> units = new List<Unit>();
    public List<GameObject> towns = new List<GameObject>();

    private void Awake()
    {
        civilizations.Add(this);
    }

    private void OnDestroy()
    {
        civilizations.Remove(this);
    }

    /// <summary>
    /// A free hex gets a settler while the civilization has no town to found others from, a unit
    /// after.
    /// </summary>
    [Command]
    public void CommandSpawnUnit(Vector3Int coords, RoomBattleManager roomBattleManager)
    {
        Hex hex = HexGrid.grid.GetTileAt(coords);
        if (hex == null || hex.unitIn != null || hex.IsObstacle()) { return; }

        GameObject prefab = towns.Count == 0 ? PrefabStorer.prefabStorer.settler : PrefabStorer.prefabStorer.unit;
        GameObject unitObject = Instantiate(prefab, Unit.PositionOn(hex), Quaternion.identity);
        Unit unit = unitObject.GetComponent<Unit>();
        unit.civilization = this;
        unit.hex = hex;
        hex.unitIn = unit;
        units.Add(unit);
        NetworkServer.Spawn(unitObject, connectionToClient);
    }

    [Command]
    public void CmdEndTurn()
    {
        foreach (Unit unit in units)
        {
            unit.movementPoints = unit.maxMovementPoints;
            if (unit.IsGlowing)
            {
                unit.rangeSystem.ShowRange();
            }
        }
    }
}
