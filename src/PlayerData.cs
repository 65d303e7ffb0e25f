/*
 * Holds one player's inventory, jobs, stats and bars in dictionaries keyed by string ids, and
 * lookups route on the id's two-character prefix. Money and time units are synced fields that
 * PlayerController copies into the spell canvas every frame.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

public class PlayerData : NetworkBehaviour
{
    #region Attributs
    public bool RessourceInJobInsertionFinish = false;
    #region Manages
    public Dictionary<string, int> ressourceDictionnary = new Dictionary<string, int>();
    public Dictionary<string, int> consumableDictionnary = new Dictionary<string, int>();
    public List<PlayerEquipment> equipmentList = new List<PlayerEquipment>();
    public Dictionary<string,PlayerJob> JobDictionnary = new Dictionary<string, PlayerJob>();

    public Slider healthBar;
    public Dictionary<string, PlayerStats> statsDictionnary = new Dictionary<string, PlayerStats>();
    public Dictionary<string, PlayerBar> barDictionnary = new Dictionary<string, PlayerBar>();
    public List<PlayerStats> statsList = new List<PlayerStats>();
    public int level = 0;

    [SyncVar] public int money = 0;
    [SyncVar] public int timeUnit = 0;
    /// <summary>
    /// Plain accessors over the synced money and timeUnit fields.
    /// </summary>
    public int Networkmoney { get => money; set => money = value; }
    public int NetworktimeUnit { get => timeUnit; set => timeUnit = value; }

    #endregion

    #endregion

    #region Messages


    public void Start()
    {
    }

    /// <summary>
    /// The cast to float makes the division fractional: 30 of 120 gives 0.25. A missing key throws
    /// KeyNotFoundException.
    /// </summary>
    public void UpdateHealthSlider()
    {
        healthBar.value = (float)barDictionnary["0B7"].CurrentValue / barDictionnary["0B7"].MaxTotal;
    }



    /// <summary>
    /// Fonction pour récupérer une quantité en fonction d'une id item donnée
    /// </summary>
    public int FindItemQuantity(string itemId)
    {
        // The first two characters choose the dictionary. An id shorter than two characters makes
        // Substring throw before the switch.
        string typeItem = itemId.Substring(0, 2);

        //Sélectionnons un dictionnaire en fonction de l'item recherché
        switch (typeItem)
        {
            case "0R":
                // An unknown id in a known category yields 0 rather than an error.
                return ressourceDictionnary.GetValueOrDefault(itemId, 0);
            case "0C":
                return consumableDictionnary.GetValueOrDefault(itemId, 0);

            default:
                throw new ArgumentException("Invalid Item ID");
        }
    }
    /// <summary>
    /// Works like FindItemQuantity but returns null for an unknown id, and throws for any prefix
    /// other than the stat and bar ones.
    /// </summary>
    public IPlayerStat FindPlayerStat(string statId)
    {
        string typeItem = statId.Substring(0, 2);

        //Sélectionnons un dictionnaire en fonction de l'item recherché
        switch (typeItem)
        {
            case "0S": return statsDictionnary.GetValueOrDefault(statId);
            case "0B": return barDictionnary.GetValueOrDefault(statId);
            default: throw new ArgumentException("Invalid Stat ID");

        }
    }
    #endregion
}
