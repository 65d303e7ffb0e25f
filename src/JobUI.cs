/*
 * Controls the job screens. Start publishes the instance as JobUI.jobUI. ChangeJobCanvas points
 * the shared canvas buttons at the job list and the inventory panel, and JobListConstructor hides
 * the in-game HUD and builds the list. LeaveJobUI raises leaveJobUI so spawned entries destroy
 * themselves, then hides both panels.
 */
using Task1.DAO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JobUI : MonoBehaviour
{
    [SerializeField] public TMP_Text title;
    [SerializeField] public JobActionScrollView jobRecoltScrollView;
    [SerializeField] public JobActionScrollView jobEquipmentScrollView;
    [SerializeField] public JobListScrollView jobListScrollView;
    public static JobUI jobUI;
    public GameObject JobAction;
    public GameObject JobList;
    public GameObject InventoryPanel;
    public static event System.Action leaveJobUI;

    public void Start()
    {
        jobUI = this;
      
    }
    public void ChangeJobCanvas()
    {
        CanvasSpell.canvasSpell.button2.image.sprite = Resources.Load<Sprite>("Action/Mine");
        JobData jobdata = RolePlayManager.currentRolePlay.JobDictionnary["0J2"];


        // AddListener appends, so each call to ChangeJobCanvas adds another handler to these
        // buttons.
        CanvasSpell.canvasSpell.button2.onClick.AddListener(JobListConstructor);
        CanvasSpell.canvasSpell.button1.onClick.AddListener(() =>
        {InventoryPanel.SetActive(true); });
       
        CanvasSpell.canvasSpell.button1.onClick.AddListener(() =>{ Inventory.inventory.inInventory = true; });

    }
    public void JobListConstructor()
    {
        CanvasSpell.canvasSpell.InGameHud.SetActive(false);
        CanvasSpell.canvasSpell.JobList.SetActive(true);
        jobListScrollView.CreationJobList();
    }
    public void LeaveJobUI()
    {
        // Raised before the panels are hidden; the null-conditional covers the case with no
        // subscribers.
        leaveJobUI?.Invoke();
        JobAction.SetActive(false);
        JobList.SetActive(false);

    }
}
