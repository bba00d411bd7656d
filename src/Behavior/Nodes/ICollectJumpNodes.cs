namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// A node that gathers the jump nodes below it when the graph collects its nodes.
    /// </summary>
    public interface ICollectJumpNodes
    {
        void CollectJumpNodes();
    }
}
