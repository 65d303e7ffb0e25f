/*
 * Shows one stat as its name wrapped in a color tag built from the stat's Color, followed by the
 * player's total, refreshed every frame.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterGlobalViewItem : MonoBehaviour
{
    public StatData statData;
    public PlayerStats playerStats;
    [SerializeField] private TextMeshProUGUI statText;

    private void Update()
    {
        RefreshStatUi();

    }
    public void RefreshStatUi()
    {
        statText.text = "<color=#" + statData.Color + ">" + statData.Name + "</color> : " + playerStats.Total.ToString();
    }
}
