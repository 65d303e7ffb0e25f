using System.Collections.Generic;
using Mirror;
using UnityEngine;

/// <summary>
/// A civilization's unit standing on a hex. Selected, it glows and shows the hexes it can reach;
/// Move walks the path last shown, spending each hex's cost from its movement points.
/// </summary>
public class Unit : NetworkBehaviour, ICanBeSelected
{
    public Hex hex;
    public Civilization civilization;
    public int movementPoints = 3;
    public int maxMovementPoints = 3;
    public Dictionary<HexType, int> hexCosts = new Dictionary<HexType, int>
    {
        { HexType.Default, 1 },
        { HexType.Difficult, 2 },
        { HexType.Water, 3 },
    };
    public UnitRange rangeSystem;
    private GlowHighlight highlight;

    public bool IsSelected { get; set; }

    public bool IsGlowing { get; set; }

    protected virtual void Awake()
    {
        highlight = GetComponent<GlowHighlight>();
        rangeSystem = new UnitRange(this);
    }

    protected void Update()
    {
        ((ICanBeSelected)this).Update();
    }

    public static Vector3 PositionOn(Hex hex)
    {
        return hex.getPosition() + new Vector3(0f, 1f, 0f);
    }

    public void Select()
    {
        highlight.ToggleGlow(true, highlight.originalMaterialDictionnary, highlight.glowMaterialDictionnary, highlight.originalGlowColor);
        rangeSystem.ShowRange();
    }

    public void Deselect()
    {
        highlight.ToggleGlow(false, highlight.originalMaterialDictionnary, highlight.glowMaterialDictionnary, highlight.originalGlowColor);
        rangeSystem.HideRange();
    }

    /// <summary>
    /// Each step is checked again, since the map may have changed since the path was shown; the
    /// walk stops at the first hex it cannot pay for or enter.
    /// </summary>
    public void Move()
    {
        if (!isOwned) { return; }

        foreach (Vector3Int coords in rangeSystem.currentPath)
        {
            Hex next = HexGrid.grid.GetTileAt(coords);
            if (next == null || next.IsObstacle() || next.unitIn != null || !hexCosts.TryGetValue(next.hexType, out int cost) || cost > movementPoints)
            {
                break;
            }
            movementPoints -= cost;
            hex.unitIn = null;
            next.unitIn = this;
            hex = next;
            transform.position = PositionOn(next);
        }
        rangeSystem.HideRange();
        if (IsSelected)
        {
            rangeSystem.ShowRange();
        }
    }
}
