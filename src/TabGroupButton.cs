/*
 * Forwards pointer click, enter and exit on this image to its TabGroup. In Start it takes the
 * required Image as its background and registers with the group.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class TabGroupButton : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public TabGroup tabGroup;
    public Image backgroud;

  

    public void OnPointerClick(PointerEventData eventData)
    {
        tabGroup.OnTabSelected(this);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        tabGroup.OnTabEnter(this);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        tabGroup.OnTabExit(this);
    }
    void Start()
    {
        // RequireComponent guarantees this Image exists.
        backgroud = GetComponent<Image>();
        tabGroup.Subscribe(this);
    }
}
