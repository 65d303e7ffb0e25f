using UnityEngine;

/// <summary>
/// Places a bar prefab into a slot chosen by the bar's Index.
/// </summary>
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
        // Only indexes 1 and 2 are handled; any other index creates no UI and leaves
        // playerBar.barUI null.
        if (barData.Index == 1) 
        {
            GameObject barUiDisplaying = Instantiate(BarUI.gameObject, bar1);
            if(barUiDisplaying.TryGetComponent<BarUI>(out BarUI barUI)) 
            {
                // Links both ways so later value changes can refresh this bar's display.
                playerBar.barUI = barUI;
                barUI.playerBar = playerBar;
                barUI.barData = barData;
                barUI.LoadRessourceImage();
            }
        }
        if (barData.Index == 2)
        {
            GameObject barUiDisplaying = Instantiate(BarUI.gameObject, bar2);
            if (barUiDisplaying.TryGetComponent<BarUI>(out BarUI barUI))
            {
                playerBar.barUI = barUI;
                barUI.playerBar = playerBar;
                barUI.barData = barData;
                barUI.LoadRessourceImage();
            }
        }
    }

   
}
