using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The draggable picture of an item in a slot: it shows the item, its quantity and its tooltip, and
/// a click on a consumable uses it.
/// </summary>
public class ItemUI : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public Item item;
    public Slot slotOfItem;
    public Transform parentAfterDrag;
    public Image image;
    public TMP_Text quantity;
    private Slot slotBeforeDrag;

    public void LoadRessourceImage()
    {
        image.sprite = Resources.Load<Sprite>("Item/" + item.Name);
        ColorUtility.TryParseHtmlString("#" + item.Color, out Color color);
        image.color = color;
    }

    public void ShowQuantity(int nb)
    {
        quantity.text = nb.ToString();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        parentAfterDrag = transform.parent;
        slotBeforeDrag = slotOfItem;
        transform.SetParent(transform.root);
    }

    /// <summary>
    /// Slot.OnDrop may have changed parentAfterDrag and slotOfItem; the slot left behind is emptied.
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        transform.SetParent(parentAfterDrag);
        if (slotBeforeDrag != null && slotBeforeDrag != slotOfItem)
        {
            slotBeforeDrag.itemUI = null;
            slotBeforeDrag.item = null;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        string description = (item as IEquipment)?.Description ?? (item as IConsumable)?.Description;
        TooltipManager._instance.SetAndShowToolTip(string.IsNullOrEmpty(description) ? item.Name : item.Name + "\n" + description);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        TooltipManager._instance.HideToolTip();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (item.TypeItem == TypeItem.Consumable)
        {
            item.UseItem();
        }
    }
}
