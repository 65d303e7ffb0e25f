/*
 * Builds the bar list by creating one prefab per entry of the local player's bar dictionary under
 * the content transform, keeping each one in barStat. Each item gets the bar definition with the
 * same key from the current role-play, then refreshes once.
 */
using System.Collections.Generic;
using UnityEngine;

public class BarScrollView : MonoBehaviour
{
    public bool barReady;
    [SerializeField] private Transform scrollViewContentbar;
    public GameObject prefabCharactherBar;
    [SerializeField]
    public List<GameObject> barStat = new();

    /// <summary>
    /// Nothing clears barStat or the content first, so a second call adds a second set of items.
    /// </summary>
    public void CreationStatList()
    {
        foreach (KeyValuePair<string, PlayerBar> bar in PlayerController.me.playerData.barDictionnary)
        {
            GameObject prefabItem = Instantiate(prefabCharactherBar, scrollViewContentbar);
            barStat.Add(prefabItem);
            if (prefabItem.TryGetComponent<BarScrollItem>(out BarScrollItem BarScrollItemInPrefab))
            {
                BarScrollItemInPrefab.barData = RolePlayManager.currentRolePlay.BarDictionnary[bar.Key];
                BarScrollItemInPrefab.playerBar = bar.Value;
                BarScrollItemInPrefab.RefreshStatUi();
            }
        }
    }
}
