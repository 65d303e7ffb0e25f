/*
 * Builds the stat list by creating one prefab per entry of the local player's stat dictionary
 * under the content transform, keeping each one in charachterStat. Each item gets the player's
 * stat and the stat definition with the same key from the current role-play, then refreshes once.
 */
using System.Collections.Generic;
using UnityEngine;
using static PlayerController;

public class CharacterGlobalScrollView : MonoBehaviour
{
    public bool statsReady;
    [SerializeField] private Transform scrollViewContentStat;
    public GameObject prefabCharactherStat;
    [SerializeField]
    public List<GameObject> charachterStat = new();
    private void Update()
    {
    }
    /// <summary>
    /// Nothing clears charachterStat or the content first, so a second call adds a second set of
    /// items.
    /// </summary>
    public void CreationStatList()
    {
        foreach(KeyValuePair<string, PlayerStats> stat in me.playerData.statsDictionnary)
        {
            GameObject prefabItem = Instantiate(prefabCharactherStat, scrollViewContentStat);
            charachterStat.Add(prefabItem);
            if (prefabItem.TryGetComponent<CharacterGlobalViewItem>(out CharacterGlobalViewItem CharacterGlobalViewItemInPrefab))
            {
                CharacterGlobalViewItemInPrefab.playerStats = stat.Value;
                CharacterGlobalViewItemInPrefab.statData = RolePlayManager.currentRolePlay.StatDictionnary[stat.Key];
                CharacterGlobalViewItemInPrefab.RefreshStatUi();
            }
        }
    }
}
