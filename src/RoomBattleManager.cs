using UnityEngine;

/// <summary>
/// Scene handle passed along with spawn requests; nothing else of it is used yet.
/// </summary>
public class RoomBattleManager : MonoBehaviour
{
    public static RoomBattleManager roomBattleManager;

    void Awake()
    {
        roomBattleManager = this;
    }
}
