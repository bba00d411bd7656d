namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// A node that gathers the exit-condition nodes below it when the graph collects its nodes.
    /// </summary>
    public interface ICollectExitConditionNodes
    {
        void CollectExitConditionNodes();
    }
}
