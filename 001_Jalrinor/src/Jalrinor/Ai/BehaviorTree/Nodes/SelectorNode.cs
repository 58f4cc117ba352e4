using System.Collections.Generic;

namespace Jalrinor.Ai.BehaviorTree.Nodes
{
    /// <summary>
    /// Chooses the first child, in the order they were added, that has a node to run.
    /// </summary>
    public class SelectorNode<TInput> : AbsNode<TInput>
    {
        private readonly List<AbsNode<TInput>> children = new List<AbsNode<TInput>>();

        public void AddChild(AbsNode<TInput> child)
        {
            this.children.Add(child);
        }

        public override ActionNode<TInput> Evaluate(TInput input)
        {
            for (int i = 0; i < this.children.Count; i++)
            {
                ActionNode<TInput> node = this.children[i].Evaluate(input);
                if (node != null)
                {
                    return node;
                }
            }
            return null;
        }
    }
}
