/*
 * Holds the character panel and switches its tabs and stat pages. SwapTab and SwapPage hide every
 * object in their list and then show the one passed in. Start stores this instance in the static
 * field so other code can reach it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterGlobal : MonoBehaviour
{
    public static CharacterGlobal characterGlobal;
    public GameObject characterGlobalUI;
    [SerializeField] public List<GameObject> charachterInfoType = new List<GameObject>();
    [SerializeField] public List<GameObject> pageCharacterStat = new List<GameObject>();
    public CharacterGlobalScrollView characterGlobalScrollView;
    public BarScrollView characterBarScrollView;

    public void Start()
    {
        characterGlobal = this;
    }

    public void SwapTab(GameObject tabOpen)
    {
        foreach (GameObject go in charachterInfoType)
        {
            go.SetActive(false);
        }
        // Shown after the loop, so the chosen object stays visible even when it is in the list; an
        // object outside the list is shown alongside the others.
        tabOpen.SetActive(true);
    }

    public void SwapPage(GameObject tabOpen)
    {
        foreach (GameObject go in pageCharacterStat)
        {
            go.SetActive(false);
        }
        tabOpen.SetActive(true);
    }
}
