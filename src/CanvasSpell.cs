using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game HUD: its action buttons, panels and the money and time-unit counters.
/// </summary>
public class CanvasSpell : MonoBehaviour
{
    public static CanvasSpell canvasSpell;
    public Button button1;
    public Button button2;
    public Button button3;
    public Button button9;
    public Button button10;
    public GameObject InGameHud;
    public GameObject JobList;
    public GameObject mineUI;
    public TMP_Text money;
    public TMP_Text timeUnit;

    void Awake()
    {
        canvasSpell = this;
    }
}
