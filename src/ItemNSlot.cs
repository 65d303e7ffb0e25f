/*
 * Pairs each inventory entry with the slot that displays it, and lets a slot accept an item
 * dragged onto it. A drop onto an empty slot moves both the display and the inventory entry there.
 * Dropping equipment on an equipment slot adds its stat bonuses to the player.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemInInventory
{
    public Item item;
    public int quantity;
    public Slot slot;
}

public class Slot : MonoBehaviour, IDropHandler
{
    public Item item;
    
    public GameObject itemUI;
    [SerializeField] public Transform itemSlot;
    public bool equipmentSlot;
    public EquipmentType equipmentType;

    public void OnDrop(PointerEventData eventData)
    {
        // Only a slot with no child takes the drop; otherwise nothing changes.
        if (itemSlot.childCount == 0)
        {
            ItemUI itemUIOnMouse = eventData.pointerDrag.GetComponent<ItemUI>();
            itemUIOnMouse.parentAfterDrag = itemSlot;
            itemUI = itemUIOnMouse.gameObject;
            // Moves the inventory entry of the slot the item is dragged from, so with duplicates the
            // dragged one moves.
            Inventory.inventory.content.Where(elem => elem.slot == itemUIOnMouse.slotOfItem).FirstOrDefault().slot = this;
            itemUIOnMouse.slotOfItem = this;
            if ((itemUIOnMouse.item as IEquipment) is IEquipment e && equipmentSlot) {
                foreach (var bonus in e.OtherInfo["ItemBonus"]) {
                    // Only bonuses whose key starts with "0S" raise a base stat, and each key
                    // needs at least two characters for Substring.
                    if (bonus.Key.Substring(0, 2) == "0S")
                    {
                        PlayerController.me.playerData.statsDictionnary[bonus.Key].Base += bonus.Value.AsInt;
                    }
                }
            }
        }
    }
}
