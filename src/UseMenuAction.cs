/// <summary>
/// Concrete MenuAction subclass supplying the required Execute override; invoking it changes no
/// state.
/// </summary>
public class UseMenuAction : MenuAction
{
    public override void Execute()
    {

    }
}
