/*
 * Colors and fills one on-screen bar for a PlayerBar. BarUIList sets playerBar and barData first,
 * then LoadRessourceImage applies the colors and, for Life and Mana bars, an icon. UpdateBarSlider
 * redraws the fill from the bar's values.
 */
using UnityEngine;
using UnityEngine.UI;

public class BarUI : MonoBehaviour
{
    public Image icone;
    public PlayerBar playerBar;
    public BarData barData;
    public Image barSlider;
    public Image barBackground;
    public Image barConteneur;
    public Image Filler;
    
    /// <summary>
    /// barData.Color is applied first. Life and Mana then override the slider and container colors,
    /// and each takes a sprite by a fixed index from the same sheet.
    /// </summary>
    public void LoadRessourceImage()
    {
        ColorUtility.TryParseHtmlString("#" + barData.Color, out Color barColor);
        barSlider.color = barColor;
        ColorUtility.TryParseHtmlString("#444444", out Color backgroundColor);
        barBackground.color = backgroundColor;
        barConteneur.color = barColor;
        if (barData.Icone == "Life")
        {
            Sprite[] Hpsprite = Resources.LoadAll<Sprite>("2D Casual UI/Sprite/GUI_Base");
            icone.sprite = Hpsprite[20];
            ColorUtility.TryParseHtmlString("#DE6559", out Color color);
            barSlider.color = color;
            barBackground.color = backgroundColor;
            barConteneur.color = color;
        }
        if(barData.Icone == "Mana")
        {
            Sprite[] MPsprite = Resources.LoadAll<Sprite>("2D Casual UI/Sprite/GUI_Base");
            icone.sprite = MPsprite[26];
            ColorUtility.TryParseHtmlString("#34F3FF", out Color color);
            barSlider.color = color;
            barBackground.color = backgroundColor;
            barConteneur.color = color;
        }
        
        
    }

    public void UpdateBarSlider()
    {
        // The fill is current over MaxTotal, so 30 / 120 gives 0.25. Because the division is done
        // in float, a zero MaxTotal raises no exception.
        Filler.fillAmount = (float)playerBar.CurrentValue / playerBar.MaxTotal;
    }

    
}
