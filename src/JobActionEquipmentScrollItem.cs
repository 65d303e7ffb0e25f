/*
 * Fills a row from the item held by ressourceImage, which must be set before either method runs.
 * ChangeRessourceName copies the item's name. CreationRessourceOfCraft scans every job's crafts
 * for the first one producing that item and adds one "Name : count" line per needed item.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Row for one craftable item: its name and one line per resource its craft needs. It removes itself
/// when the job screen is left.
/// </summary>
public class JobActionEquipmentScrollItem : MonoBehaviour
{
    public ItemUI ressourceImage;
    [SerializeField] private TMP_Text ressourceName;
    [SerializeField] private Transform craftRessourceContent;
    [SerializeField] private GameObject prefabCraftRessource;

    public void Start()
    {
        // DestroyThis unsubscribes before destroying, so the static event never calls a destroyed
        // row.
        JobUI.leaveJobUI += DestroyThis;
    }

    public void ChangeRessourceName()
    {
        ressourceName.text = ressourceImage.item.Name;
    }

    public void CreationRessourceOfCraft()
    {
        foreach (JobData job in RolePlayManager.currentRolePlay.JobDictionnary.Values)
        {
            foreach (CraftData craft in job.CraftOfJob)
            {
                if (craft.ItemId != ressourceImage.item.Id)
                {
                    continue;
                }
                foreach (KeyValuePair<string, int> needed in craft.ListOfItem)
                {
                    GameObject line = Instantiate(prefabCraftRessource, craftRessourceContent);
                    line.GetComponent<TMP_Text>().text = RolePlayManager.currentRolePlay.FindItem(needed.Key).Name + " : " + needed.Value;
                }
                // Stops at the first matching craft, so only one recipe is listed; an item with no
                // craft adds no lines.
                return;
            }
        }
    }

    public void DestroyThis()
    {
        JobUI.leaveJobUI -= DestroyThis;
        Destroy(gameObject);
    }
}
