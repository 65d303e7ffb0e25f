/*
 * Groups a movement-point budget with a cost for each HexType value.
 */
using System.Collections.Generic;
using UnityEngine;

public struct BFSConfig
{
    public int movementPoints;
    public Dictionary<HexType, int> hexCosts;
}
