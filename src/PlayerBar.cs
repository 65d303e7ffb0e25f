/*
 * Models a player's bars and stats. A bar's maximum is the sum of five parts, and one of them,
 * MaxModifiers, is moved by PlayerStats. A PlayerStats keeps a running Total that each part's
 * setter shifts by its own change. Every accepted Total change calls ApplyStatsModifiers, which
 * moves linked bars and stats by the whole steps crossed. Total stays put until CanApplyModifiers
 * is turned on.
 */
using System.Collections.Generic;
using UnityEngine;
public class PlayerBar : IPlayerStat, ISerializable
{
    public string Id { get; set; }
    public int CurrentValue { get; set; }
    public int MaxBase { get; set; }
    public int MaxMj { get; set; }
    public int MaxStuff { get; set; }
    public int MaxBonus { get; set; }
    public int MaxModifiers { get; set; }
    /// <summary>
    /// For example, base 100, Mj 0, stuff 20, bonus 5 and modifiers 10 give 135.
    /// </summary>
    public int MaxTotal
    {
        get { return MaxBase + MaxMj + MaxStuff + MaxBonus + MaxModifiers; }
    }
    public StatType StatType
    {
        get { return StatType.Bar; }
    }
    public bool CanApplyModifiers { get; set; }
    /// <summary>
    /// MaxModifiers is not listed; in this code it is only moved by
    /// PlayerStats.ApplyStatsModifiers.
    /// </summary>
    public List<string> SerializableAttributes
    {
        get
        {
            List<string> attributes = new List<string>() 
            { 
                "Id",
                "CurrentValue",
                "MaxBase",
                "MaxMj",
                "MaxStuff",
                "MaxBonus"
                
            };
            return attributes;
        }
    }

    public PlayerData playerData;
    public BarUI barUI;
}
public class PlayerStats : IPlayerStat, ISerializable
{
    private int _base;
    public int Base
    {
        get { return _base; }
        set
        {
            // Adds only the difference, so Base going from 10 to 15 adds 5 to Total. The field
            // changes even when Total ignores the write.
            Total += value - _base;
            _base = value;
        }
    }
    private int _mj;
    public int Mj
    {
        get { return _mj; }
        set
        {
            Total += value - _mj;
            _mj = value;
        }
    }
    private int _stuff;
    public int Stuff
    {
        get { return _stuff; }
        set
        {
            Total += value - _stuff;
            _stuff = value;
        }
    }
    private int _bonus;
    public int Bonus
    {
        get { return _bonus; }
        set
        {
            Total += value - _bonus;
            _bonus = value;
        }
    }


    private int _total;
    public int Total
    {
        get { return _total; }
        set
        {
            // While CanApplyModifiers is false the write is dropped, so Total falls behind its
            // parts. ApplyStatsModifiers runs before _total changes because it compares the old
            // total with the new one.
            if (!CanApplyModifiers) { return; }
            ApplyStatsModifiers(value);
            _total = value;
        }
    }

    public int BaseCheck { get; set; }
    public int ModifiersCheck { get; set; }
    public int MjCheck { get; set; }
    public int StuffCheck { get; set; }
    public int BonusCheck { get; set; }
    /// <summary>
    /// A separate sum; ModifiersCheck is moved by other stats' modifiers and is not serialized.
    /// </summary>
    public int TotalCheck
    {
        get 
        { return BaseCheck + ModifiersCheck + MjCheck + StuffCheck + BonusCheck; }
    }

    public PlayerData playerData;

    public string Id { get; set; }
    public StatType StatType
    {
        get { return StatType.Stat; }
    }

    private bool _canApplyModifiers;
    public bool CanApplyModifiers
    {
        get { return _canApplyModifiers; }
        set 
        {
            _canApplyModifiers = value;
            // Turning it on resyncs Total with its parts and applies modifiers for the gap from
            // the last applied total. Turning it on again with unchanged parts changes nothing.
            if (value)
            {
                Total = Base + Mj + Stuff + Bonus;
            }
        }
    }

    public List<string> SerializableAttributes
    {
        get
        {
            List<string> attributes = new List<string>() 
            { 
                "Id",
                "Base",
                "Mj",
                "Stuff",
                "Bonus",
                "BaseCheck",
                "MjCheck",
                "StuffCheck",
                "BonusCheck"
                
                
            };
            return attributes;
        }
    }

    /// <summary>
    /// Each modifier adds Value per whole Step of this stat's total, using integer division. With
    /// Step 10 and Value 5, going from 18 to 25 moves from step 1 to step 2 and adds 5, and going
    /// back removes it. A Step of 0 throws, a modifier missing a key or naming an unknown stat is
    /// skipped, and an Id missing from StatDictionnary throws.
    /// </summary>
    public void ApplyStatsModifiers( int newValue)
    {
        StatData data = RolePlayManager.currentRolePlay.StatDictionnary[Id];
        if (data.OtherInfo != null && data.OtherInfo.HasKey("StatModifiers"))
        {
            foreach (KeyValuePair<string, SimpleJSON.JSONNode> node in data.OtherInfo["StatModifiers"])
            {
                SimpleJSON.JSONObject obj = ((SimpleJSON.JSONObject)node);
                if (obj.HasKey("StatId") && obj.HasKey("Step") && obj.HasKey("Value"))
                {
                    string statId = obj["StatId"];
                    int step = obj["Step"].AsInt;
                    int value = obj["Value"].AsInt;
                    IPlayerStat stat = playerData.FindPlayerStat(statId);
                    if (stat != null)
                    {
                        if (stat.StatType == StatType.Bar)
                        {
                            PlayerBar bar = (PlayerBar)stat;
                            int oldStepValue = _total / step;
                            int newStepValue = newValue / step;
                            bar.MaxModifiers += (newStepValue - oldStepValue) * value;
                        }
                        else if (stat.StatType == StatType.Stat)
                        {
                            PlayerStats s = (PlayerStats)stat;
                            int oldStepValue = _total / step;
                            int newStepValue = newValue / step;
                            s.ModifiersCheck += (newStepValue - oldStepValue) * value;
                        }
                    }
                }
            }
        }
    }


}
