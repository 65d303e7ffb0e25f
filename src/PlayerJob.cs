/*
 * Holds a player's experience and level in one job by id; SerializableAttributes names Id, Exp and
 * JobLevel in a new list on each read.
 */
using System.Collections.Generic;

public class PlayerJob : ISerializable
{
    public string Id { get; set; }
    public int Exp { get; set; }
    public int JobLevel { get; set; }

    public List<string> SerializableAttributes
    {
        get
        {
            return new List<string>()
            {
                "Id",
                "Exp",
                "JobLevel"
            };
        }
    }
}
