/// <summary>
/// Something the player can pick with a left click; Update, called each frame by the implementer,
/// turns a change of IsSelected into one Select or Deselect call.
/// </summary>
public interface ICanBeSelected
{
    bool IsSelected { get; set; }
    bool IsGlowing { get; set; }

    void Select();
    void Deselect();

    void Update()
    {
        if (IsSelected && !IsGlowing)
        {
            Select();
            IsGlowing = true;
        }
        else if (!IsSelected && IsGlowing)
        {
            Deselect();
            IsGlowing = false;
        }
    }
}
