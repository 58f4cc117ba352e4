namespace Jalrinor.Ai.BehaviorTree.Nodes
{
    public abstract class AbsNode<TInput>
    {
        /// <summary>
        /// The action node to run for the input, or null when this branch has none.
        /// </summary>
        public abstract ActionNode<TInput> Evaluate(TInput input);
    }
}
