/*
 * Extends the Item contract with consumable data: level, price, quality, a JSON array of effects,
 * extra JSON info and consumption flags.
 */
using SimpleJSON;

public interface IConsumable : Item
{
    string Job { get; set; }

    int Pod { get; set; }

    int Level { get; set; }

    int Price { get; set; }

    string Description { get; set; }

    TypeConsumable TypeConsumable { get; set; }

    JSONArray Effects { get; set; }

    JSONObject OtherInfo { get; set; }

    bool IsCritical { get; set; }

    string Quality { get; set; }

    int PiCost { get; set; }

    bool Consume { get; set; }
}
