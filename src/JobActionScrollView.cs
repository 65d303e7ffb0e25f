/*
 * Fills a job scroll view with one prefab per entry of a JobData: harvest entries become
 * JobActionRessourceScrollItem rows under scrollViewRessource, and craft entries become
 * JobActionEquipmentScrollItem rows under scrollViewEquipment. Each item is looked up by id in
 * RolePlayManager.currentRolePlay. Both methods do nothing when there is no local player, and they
 * add rows without clearing earlier ones.
 */
using System.Collections.Generic;
using Task1.DAO;
using TMPro;
using UnityEngine;

public class JobActionScrollView : MonoBehaviour
{
    
    [SerializeField]
    private Transform scrollViewRessource, scrollViewContent2, scrollViewEquipment;
    [SerializeField]
    private GameObject prefabJobRecolt, prefabJobCraft, prefabJobEquipment, prefabJobList;
    [SerializeField]
    private List<GameObject> JobActions;

    public void CreationJobActionRessource(JobData jobdata)
    {
        if (PlayerController.me != null)
        {
            Debug.Log("creation action recolte");
            foreach (HarvestData entree in jobdata.RecoltOfJob)
            {
                // An item that does not implement IRessource makes this cast throw.
                IRessource ressource = (IRessource)RolePlayManager.currentRolePlay.FindItem(entree.ItemId);
                string ressourName = ressource.Name.ToString();
                string ressourNb = PlayerController.me.playerData.FindItemQuantity(entree.ItemId).ToString();
                GameObject instantiatedPrefab = Instantiate(prefabJobRecolt, scrollViewRessource);
                // A prefab without the row component is still instantiated but left unconfigured.
                if (instantiatedPrefab.TryGetComponent(out JobActionRessourceScrollItem jobecrollItem))
                {
                    jobecrollItem.ressourceUI.GetComponent<ItemUI>().item = ressource;
                    jobecrollItem.ressourceUI.GetComponent<ItemUI>().LoadRessourceImage();

                    // Colors are stored without the leading '#'; for example "FF0000" becomes
                    // "#FF0000", red. The parse result is not used, only the out color.
                    ColorUtility.TryParseHtmlString("#" + ressource.Color, out Color color);
                    jobecrollItem.ressourceImage.color = color;
                    jobecrollItem.ChangeRessourceName(ressourName);
                    jobecrollItem.ChangeRessourceNb(ressourNb);
                    // The row's Mine, Sell and Refresh all use this id.
                    jobecrollItem.ressourceItem = entree.ItemId;
                }
            }
        }    
    }
    public void CreationJobActionEquipment(JobData jobdata)
    {
       
        if (PlayerController.me != null)
        {

            foreach (CraftData entree in jobdata.CraftOfJob)
            {
                Item ressource = RolePlayManager.currentRolePlay.FindItem(entree.ItemId);
              
                GameObject instantiatedPrefab = Instantiate(prefabJobEquipment, scrollViewEquipment);
                if (instantiatedPrefab.TryGetComponent(out JobActionEquipmentScrollItem jobecrollItem))
                {
                    // The item is assigned before ChangeRessourceName and CreationRessourceOfCraft
                    // run, which take no arguments and so work from what is set here.
                    jobecrollItem.ressourceImage.item = ressource;
                    jobecrollItem.ressourceImage.LoadRessourceImage();
                    jobecrollItem.ChangeRessourceName();
                    jobecrollItem.CreationRessourceOfCraft();
                  
                }
            }
        }    
    }
}
