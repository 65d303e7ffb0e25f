/// <summary>
/// Serializable stat contract exposing a read-only StatType, either Stat or Bar.
/// </summary>
public interface IStat : ISerializable
{
    StatType StatType { get; }
}
