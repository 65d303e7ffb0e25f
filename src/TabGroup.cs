/*
 * Tab strip logic. Buttons register through Subscribe; hovering shows tabHover, selecting shows
 * tabActive, and every other tab goes back to tabIdle. Selecting a tab activates the objectToSwap
 * entry whose index equals the button's sibling index and deactivates the rest, so the two orders
 * must match.
 */
using System.Collections.Generic;
using UnityEngine;

public class TabGroup : MonoBehaviour
{
    public List<TabGroupButton> tabButtons;
    public Sprite tabIdle, tabHover, tabActive;
    public TabGroupButton selectedTab;
    public List<GameObject> objectToSwap;

    public void Subscribe(TabGroupButton button)
    {
        if (tabButtons==null)
        {
            tabButtons = new();
        }
        tabButtons.Add(button);
    }

    public void OnTabEnter(TabGroupButton button)
    {
        RestTabs();
        // The selected tab keeps its active sprite while the pointer is over it.
        if (selectedTab==null || button!=selectedTab)
        {
            button.backgroud.sprite = tabHover;
        }       
    }
    public void OnTabExit(TabGroupButton button)
    {
        RestTabs();
    }

    public void OnTabSelected(TabGroupButton button)
    {
        selectedTab = button;
        RestTabs();
        button.backgroud.sprite = tabActive;
        // For example, the third child (index 2) enables objectToSwap[2]; an index past the end of
        // the list enables nothing.
        int index = button.transform.GetSiblingIndex();
        for (int i = 0; i < objectToSwap.Count; i++)
        {
            if (i == index)
            {
                objectToSwap[i].SetActive(true);
            }
            else
            {
                objectToSwap[i].SetActive(false);
            }
        }
    }
    
    public void RestTabs()
    {
        foreach (TabGroupButton button in tabButtons)
        {
            if (selectedTab==null || button!=selectedTab)
            {
                button.backgroud.sprite = tabIdle;
            }
        }
    }
}
