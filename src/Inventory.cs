/*
 * Keeps the player's inventory as a list of entries, each pairing an item, a quantity and a slot,
 * and mirrors that list into slot objects under three category panels. ChangeItemInInventory adds,
 * updates or removes entries and then calls RefreshContent, which creates any missing item display
 * and pushes the item and quantity into it. Start stores the instance in the static inventory
 * field, which Slot uses when items are dragged between slots.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    [SerializeField] private GameObject inventoryUI;
    [SerializeField] private GameObject itemUI;

    public static Inventory inventory;
    
    [SerializeField]
    public List<ItemInInventory> content = new();
    public bool inInventory;
    /// <summary>
    /// Counts entries across all three categories together, so 24 resources fill it even while the
    /// equipment slots are empty.
    /// </summary>
    private const int inventorySize = 24;
    [SerializeField] public List<GameObject> inventoryType = new List<GameObject>();
    [SerializeField] private Transform inventoryRessourceParent;
    [SerializeField] private Transform inventoryEquipmentParent;
    [SerializeField] private Transform inventoryConsumableParent;
    
    // Equipment Slot:
    public Item helmet;
    public Item Chest;
    public Item Leg;
    public Item jewel;
    public Item ring;
    public Item hand1;
    public Item hand2;

    public void Start()
    {
        inventory = this;
        RefreshContent();
   
    }


    public bool IsFull()
    {
        return inventorySize == content.Count;
    }

    /// <summary>
    /// Sets an item's quantity. A quantity of 0 removes a stackable entry and destroys its item
    /// display; a new entry takes the first empty slot of its category panel, and none is added
    /// when that panel has no empty slot.
    /// </summary>
    public void ChangeItemInInventory(string itemId, int quantity)
    {
        Item item = RolePlayManager.currentRolePlay.FindItem(itemId);
        // Items are matched by reference against the role-play's FindItem result, and only the
        // first matching entry is used.
        ItemInInventory itemInInventory = content.Where(elem => elem.item == item).FirstOrDefault();
        // A non-stackable item already held falls to the else branch, so each call with a nonzero
        // quantity gives it another entry in a new slot.
        if (itemInInventory != null && item.IsStackable)
        {
            if (quantity == 0)
            {
                content.Remove(itemInInventory);
                // Returns before RefreshContent, since the remaining entries are unchanged.
                Destroy(itemInInventory.slot.itemUI);
                return;
            }
            else
                itemInInventory.quantity = quantity; // si item deja present alors ajouter ou mettre à jour quantity
        }
        else
        {
            // Zero for an item not held, or not stackable, changes nothing.
            if (quantity == 0)
                return;

            // If no empty slot is found, freeSlot keeps the last slot checked in that panel, and
            // stays null when the item matches none of the three categories: then no entry is added.
            Slot freeSlot = null;
            if (item is RessourceData)
            {
                foreach (Transform slot in inventoryRessourceParent)
                {
                    freeSlot = slot.GetComponent<Slot>();
                    if (freeSlot.itemUI == null)
                    {
                        break;
                    }
                }
            }
            if (item is EquipmentData)
            {
                foreach (Transform slot in inventoryEquipmentParent)
                {
                    freeSlot = slot.GetComponent<Slot>();
                    if (freeSlot.itemUI == null)
                    {
                        break;
                    }
                }
            }
            if (item is ConsumableData)
            {
                foreach (Transform slot in inventoryConsumableParent)
                {
                    freeSlot = slot.GetComponent<Slot>();
                    if (freeSlot.itemUI == null)
                    {
                        break;
                    }
                }
            }
            if (freeSlot == null || freeSlot.itemUI != null)
                return;
            ItemInInventory iii = new()
            {
                item = item,
                quantity = quantity,
                slot = freeSlot
            };
            // The slot gets its item display only in RefreshContent below, so until then the
            // chosen slot still reads as empty.
            content.Add(iii); 
        }
        RefreshContent();
    }

    public void CloseInventory()
    {
        inventoryUI.SetActive(false);
        inInventory = false;
    }

    /// <summary>
    /// Walks every entry, not only the changed one. Slots that already have a display keep it, so
    /// repeated calls don't duplicate displays.
    /// </summary>
    private void RefreshContent()
    {
        
        for(int i = 0; i < content.Count; i++)
        {
             Slot slot = content[i].slot;
             // Both the slot and its display hold the item. The display also points back at the
             // slot, so a drag can find the inventory entry through it.
             slot.item = content[i].item;
            if (slot.itemUI == null)
            {
                slot.itemUI = Instantiate(this.itemUI, slot.itemSlot);
                slot.itemUI.GetComponent<ItemUI>().slotOfItem = slot;
            }

            ItemUI itemUI = slot.itemUI.GetComponent<ItemUI>();
            itemUI.item = content[i].item;
            itemUI.LoadRessourceImage();

            // Equipment never shows a count: its quantity is kept but not displayed.
            if (content[i].item.TypeItem == TypeItem.Ressource || content[i].item.TypeItem == TypeItem.Consumable)
            {
                itemUI.ShowQuantity(content[i].quantity);
            }

        }
        
    }

    /// <summary>
    /// Hides every category tab, then shows the chosen one so it stays open even if it is in the
    /// list.
    /// </summary>
    public void SwapTab(GameObject tabOpen)
    {
        foreach (GameObject go in inventoryType)
        {
            go.SetActive(false);
        }
        tabOpen.SetActive(true);
    }
}
