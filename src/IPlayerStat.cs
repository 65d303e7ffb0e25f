/// <summary>
/// Serializable stat exposing its StatType and whether modifiers may be applied.
/// </summary>
public interface IPlayerStat : ISerializable
{
    StatType StatType { get; }

    bool CanApplyModifiers { get; set; }

}
