namespace RENNOTIA.Behavior.Nodes
{
    /// <summary>
    /// A node that gathers the evaluation nodes below it when the graph collects its nodes.
    /// </summary>
    public interface ICollectEvaluationNodes
    {
        void CollectEvaluationNodes();
    }
}
