/*
 * Extends Item with resource data: level, price, job, type, quality and extra JSON info.
 */
using SimpleJSON;

public interface IRessource : Item
{
    int Level { get; set; }

    int Price { get; set; }

    string Job { get; set; }

    string Type { get; set; }

    bool IsCritical { get; set; }

    string Quality { get; set; }

    JSONObject OtherInfo { get; set; }
}
