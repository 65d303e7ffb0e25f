/*
 * Builds the job list. For each job the local player has, it looks up the job definition,
 * instantiates a JobListScrollItem under scrollViewContent2, fills in its name, level, color and
 * icon, and wires its button to open that job's actions. Nothing is built when there is no local
 * player.
 */
using System.Collections.Generic;
using Task1.DAO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JobListScrollView : MonoBehaviour
{
    [SerializeField]
    private Transform scrollViewContent2;
    [SerializeField]
    private GameObject prefabJobList;
    [SerializeField]
    private List<GameObject> JobActions;

 
  
    public void CreationJobList()
    {
        if (PlayerController.me != null)
        {
            foreach (KeyValuePair<string, PlayerJob> entry in PlayerController.me.playerData.JobDictionnary)
            {
                // The player's job key is looked up directly in the role-play's job table.
                JobData jobdata = RolePlayManager.currentRolePlay.JobDictionnary[entry.Key];
                string jobname = jobdata.Name.ToString();
                string jobLvl = entry.Value.JobLevel.ToString();
                GameObject instantiatedPrefab = Instantiate(prefabJobList, scrollViewContent2);
                if (instantiatedPrefab.TryGetComponent(out JobListScrollItem jobListscrollItem))
                {
                    jobListscrollItem.jobData = jobdata;
                    // Job colors are stored without the leading '#', so "00FF00" is parsed as
                    // "#00FF00", green.
                    ColorUtility.TryParseHtmlString("#" + jobdata.ColorJob, out Color color);
                    jobListscrollItem.colorImage.color = color;
                  
                    jobListscrollItem.LoadRessourceImage();
                    // The entry gets the scene's shared views and title from JobUI.jobUI, so
                    // JobUI.Start must already have run.
                    jobListscrollItem.jobRecoltScrollView = JobUI.jobUI.jobRecoltScrollView;
                    jobListscrollItem.jobEquipmentScrollView = JobUI.jobUI.jobEquipmentScrollView;
                    jobListscrollItem.title = JobUI.jobUI.title;
                    jobListscrollItem.ChangeJobName(jobname);
                    jobListscrollItem.ChangeJobLVL(jobLvl);
                    // jobdata and jobListscrollItem are locals of this iteration, so each button
                    // opens its own job.
                    jobListscrollItem.JobAction.onClick.AddListener(() => { jobListscrollItem.JobUIJobActionConstructor(jobdata); });



                }
            }
        }
    }
}
