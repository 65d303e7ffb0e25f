/*
 * Shows one harvestable resource with the local player's quantity. Mine and Sell store this row in
 * JobManager.actualRessourceModified, refuse while that slot is filled, and send a command with
 * ressourceItem. Each row destroys itself when JobUI.leaveJobUI fires.
 */
using UnityEngine;
using TMPro;

public class JobActionRessourceScrollItem : MonoBehaviour
{
    [SerializeField] private TMP_Text ressourceName;
    [SerializeField] public TMP_Text ressourceNb;
    public GameObject ressourceUI;
    public string ressourceItem;
    public UnityEngine.UI.Image ressourceImage;
    public bool start = false;

    public void OnEnable()
    {
        // The first enable comes before Start sets this flag, so only later re-enables reread the
        // quantity.
        if (start == true)
        {
            Refresh();
        }
    }
    public void Start()
    {
        start = true; 
        // DestroyThis unsubscribes again, so the static event keeps no reference to a destroyed
        // row.
        JobUI.leaveJobUI += DestroyThis;
    }

    public void ChangeRessourceName(string name)
    {
        ressourceName.text = name;
    }
    public void ChangeRessourceNb(string nb)
    {
        ressourceNb.text = nb;
    }
    public void Mine()
    {
        Debug.Log("Mine");
        if ((PlayerController.me == null) || (JobManager.jobManager.actualRessourceModified!=null))
        {
            return;
        }
        Debug.Log("Mine2");
        JobManager.jobManager.actualRessourceModified = this;
        JobManager.jobManager.CmdHarvest(ressourceItem, PlayerController.me);


    }
    public void Sell()
    {
        if ((PlayerController.me == null) || (JobManager.jobManager.actualRessourceModified != null))
        {
            return;
        }
        // Like Mine, the row claims the shared slot before the command is sent, which blocks a
        // second Mine or Sell from any row while it is set.
        JobManager.jobManager.actualRessourceModified = this;
        JobManager.jobManager.CmdSellRessource(ressourceItem, PlayerController.me);
    }
    public void DestroyThis()
    {
        JobUI.leaveJobUI -= DestroyThis;
        Destroy(gameObject);

    }
    public void Refresh()
    {
        ressourceNb.text = PlayerController.me.playerData.FindItemQuantity(ressourceItem).ToString();
    }
}
