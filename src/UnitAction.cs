/// <summary>
/// One action a unit may take, such as a settler founding a town.
/// </summary>
public class UnitAction
{
    public System.Action action;

    public void ExecuteAction()
    {
        action();
    }
}
