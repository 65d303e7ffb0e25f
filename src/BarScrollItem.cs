/*
 * Shows one bar as "name : current / max", rebuilding the text every frame from the bar definition
 * and the player's bar values.
 */
using TMPro;
using UnityEngine;

public class BarScrollItem : MonoBehaviour
{
    public BarData barData;
    public PlayerBar playerBar;
    [SerializeField] private TextMeshProUGUI statText;

    private void Update()
    {
        RefreshStatUi();
    }

    public void RefreshStatUi()
    {
        statText.text = barData.Name + " : " + playerBar.CurrentValue.ToString() + " / " + playerBar.MaxTotal.ToString();
    }
}
