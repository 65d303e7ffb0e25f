/*
 * Places a BarUI copy into one of five slot transforms, chosen by the bar's index, and links it to
 * its PlayerBar.
 */
using UnityEngine;

public class BarUIList : MonoBehaviour
{
    public Transform bar1;
    public Transform bar2;
    public Transform bar3;
    public Transform bar4;
    public Transform bar5;

    
    public BarUI BarUI;
    
    public void CreateBarUi(PlayerBar playerBar, BarData barData)
    {
        // Indexes 1 to 5 go to bar1 to bar5; any other index creates no UI and leaves
        // playerBar.barUI null.
        if (barData.Index >= 1 && barData.Index <= 5)
        {
            Transform[] barSlots = { bar1, bar2, bar3, bar4, bar5 };
            // The copy is parented to the slot. Both links and barData are set before
            // LoadRessourceImage runs, because that method reads barData.
            GameObject barUiDisplaying = Instantiate(BarUI.gameObject, barSlots[barData.Index - 1]);
            if(barUiDisplaying.TryGetComponent<BarUI>(out BarUI barUI)) 
            {
                playerBar.barUI = barUI;
                barUI.playerBar = playerBar;
                barUI.barData = barData;
                barUI.LoadRessourceImage();
            }
        }
    }

   
}
