namespace RENNOTIA.Nullpoint.Actions
{
    /// <summary>
    /// An action that, when it overrides a deployed action, first needs the agent to leave
    /// deployment; ExitDeploy gives the action that does so.
    /// </summary>
    public interface IExitDeploy
    {
        CommandAction ExitDeploy(CommandAction currentAction);
    }
}
