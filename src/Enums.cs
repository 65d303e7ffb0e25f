/*
 * Declares shared enumerations for hex directions and types, items, equipment and stats.
 */
using UnityEngine;

public enum Direction
{
    /// <summary>
    /// All is -1, outside the 0-5 range of single directions.
    /// </summary>
    All = -1,
    East = 0,
    SouthEast = 1,
    SouthWest = 2,
    West = 3,
    NorthWest = 4, 
    NorthEast= 5
   
}
public enum EquipmentType{
    Helmet,
    Chest,
    Leg,
    Jewel,
    Ring,
    Weapon
}

public enum HexType
{
    None,
    Default,
    Difficult,
    Water,
    Obstacle
}

public enum StatType
{
    Stat,
    Bar
}

public enum TypeConsumable
{
    Potion
}

public enum TypeItem
{
    Ressource,
    Equipment,
    Consumable
}
