/*
 * A leaf of the behaviour tree: Evaluate returns the node itself when its evaluater accepts the
 * input. That lets SelectorNode hand it to the tree, which then runs its ticker.
 */
using Jalrinor.Ai.BehaviorTree.Evaluaters;
using Jalrinor.Ai.BehaviorTree.Tickers;

namespace Jalrinor.Ai.BehaviorTree.Nodes
{
    /// <summary>
    /// A leaf: its evaluater chooses it, its ticker runs it.
    /// </summary>
    public class ActionNode<TInput> : AbsNode<TInput>
    {
        public AbsEvaluater<TInput> evaluater;

        public AbsTicker<TInput> ticker;

        /// <summary>
        /// Leaves ticker null, yet the tree's Choose calls ticker.Tick on a chosen node, so the
        /// ticker must be set before this node can be chosen.
        /// </summary>
        public ActionNode(AbsEvaluater<TInput> evaluater)
        {
            this.evaluater = evaluater;
        }

        public ActionNode(AbsEvaluater<TInput> evaluater, AbsTicker<TInput> ticker)
        {
            this.evaluater = evaluater;
            this.ticker = ticker;
        }

        public override ActionNode<TInput> Evaluate(TInput input)
        {
            return this.evaluater.Evaluate(input) ? this : null;
        }
    }
}
