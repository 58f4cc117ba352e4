using System.Collections;

namespace Jalrinor.Ai.BehaviorTree.Tickers
{
    /// <summary>
    /// Runs a state of the tree: Tick while its node is chosen, Transition when the tree leaves it for another node.
    /// </summary>
    public abstract class AbsTicker<TInput>
    {
        public abstract IEnumerator Tick(TInput input);

        public abstract IEnumerator Transition(TInput input);
    }
}
