/*
 * Holds one plain stat loaded from the database: its display fields and its raw effect object in
 * OtherInfo. StatType is fixed to Stat. SerializableAttributes lists the six stored properties for
 * ISerializable and leaves out the computed StatType.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;


public class StatData : IStat, ISerializable
{
    public string Id
    {
        get;
        set;
    }
    public string Name
    {
        get;
        set;
    }
    public int Index
    {
        get;
        set;
    }
    public string Color
    {
        get;
        set;
    }
    public string Abr
    {
        get;
        set;
    }
    public JSONObject OtherInfo
    {
        get;
        set;
    }
    public StatType StatType => StatType.Stat;

    /// <summary>
    /// The list is rebuilt on each read, so a caller that changes it does not affect later reads.
    /// </summary>
    public List<string> SerializableAttributes
    {
        get
        {
            List<string> attributes = new List<string>();
            attributes.Add("Id");
            attributes.Add("Name");
            attributes.Add("Index");
            attributes.Add("Color");
            attributes.Add("Abr");
            attributes.Add("OtherInfo");
            return attributes;
        }
    }
}
