/*
 * A job entry in the job list that shows the job's name, level, color and icon and keeps the
 * JobData it was built from. Pressing its JobAction button runs JobUIJobActionConstructor, which
 * swaps the list panel for the mine panel and asks the two shared JobActionScrollView instances to
 * build harvest and craft rows for this job. JobListScrollView hands in those views and the title
 * from JobUI.jobUI. The entry destroys itself when leaveJobUI fires.
 */
using Task1.DAO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class JobListScrollItem : MonoBehaviour
{
    [SerializeField] private TMP_Text jobName;
    [SerializeField] public TMP_Text jobLVL;
 
    public JobData jobData;
    public Image ressourceImage;
    public Image colorImage;


    public Button JobAction;

    [SerializeField] public TMP_Text title;
    [SerializeField] public JobActionScrollView jobRecoltScrollView;
    [SerializeField] public JobActionScrollView jobEquipmentScrollView;


    public void Start()
    {
        JobUI.leaveJobUI += DestroyThis;
    }
    public void ChangeJobName(string name)
    {
        jobName.text = name;
    }
    public void ChangeJobLVL(string nb)
    {
        jobLVL.text = nb;
    }

    public void JobUIJobActionConstructor(JobData jobData)
    {
        Debug.Log(jobData.Name);
        title.text = jobData.Name;
        // The list is hidden and the mine panel shown before rows are created. Rows go into the
        // shared views, which are not cleared here, so each press adds another set.
        CanvasSpell.canvasSpell.JobList.SetActive(false);
        CanvasSpell.canvasSpell.mineUI.SetActive(true);
        jobRecoltScrollView.CreationJobActionRessource(jobData);
        jobEquipmentScrollView.CreationJobActionEquipment(jobData);
    }
    public void LoadRessourceImage()
    {
        // Icon strings are matched exactly and case-sensitively; an unmatched icon leaves the
        // sprite unchanged. "Mine" loads from the Spell folder, every other case from Job.
        if (jobData.Icon == "Mine")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Spell/Mine");
        }
        else if (jobData.Icon == "Alchemist")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Job/alchemist");

        }
        else if (jobData.Icon == "BlackSmith")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Job/blackSmith");
        }
        else if (jobData.Icon == "Cook")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Job/cook");
        }
        else if (jobData.Icon == "Enchanter")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Job/enchanter");
        }
        else if (jobData.Icon == "Herbalist")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Job/herbalist");
        }
        else if (jobData.Icon == "Hunter")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Job/hunter");
        }
        else if (jobData.Icon == "Scultor")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Job/scultor");
        }
        else if (jobData.Icon == "Tailor")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Job/tailor");
        }
        else if (jobData.Icon == "Tanner")
        {
            ressourceImage.sprite = Resources.Load<Sprite>("Job/tanner");
        }

    }
    public void DestroyThis()
    {
        // Unsubscribing first keeps the static event from calling this entry after it is
        // destroyed.
        JobUI.leaveJobUI -= DestroyThis;
        Destroy(gameObject);

    }
}
